/*
 * Drives the game from standard input. Main starts scene 0 and prints the screen. Then, for each
 * line, Run releases all input, applies the line's tokens and steps its frame count, and the
 * screen is printed again. This repeats until input ends or the game quits. Key, axis and control
 * tokens last only for that line's frames. Click, slide and touch act at once, through reflection
 * or a queued contact, and Screen turns the active objects, the drawn lines and the mixer into one
 * text block.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the Unity player's part: loads the scenes, runs frames with the input of each line of
/// standard input ("N token...") and prints the screen after each line.
/// </summary>
public static class Host
{
    public static void Main()
    {
        Start(0);
        Console.Write(Screen());
        string line;
        // Quit is tested before each read, so once a line's frames set Engine.quit, no further
        // line is read.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Run(line);
            Console.Write(Screen());
        }
    }

    public static void Start(int scene)
    {
        Scenes.Register();
        Engine.Start(scene);
    }

    // Runs N frames with the line's keys, pointer, axes and controls held, after its clicks, slides and touches
    public static void Run(string line)
    {
        string[] tokens = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank line, or one whose first token is not an integer, is reported and runs nothing,
        // its tokens included.
        if (tokens.Length == 0 || !int.TryParse(tokens[0], out int frames))
        {
            Console.Error.WriteLine("a line starts with a number of frames: " + line);
            return;
        }
        // The mouse is not cleared here, so its position carries over to later lines until a mouse
        // token sets it again.
        Engine.Release();
        foreach (string token in tokens.Skip(1))
        {
            try
            {
                if (!Apply(token))
                {
                    Console.Error.WriteLine("unknown token: " + token);
                }
            }
            catch (Exception e)
            {
                // Reflection wraps an invoked method's exception, so the inner message is shown;
                // the rest of the line still applies.
                Console.Error.WriteLine(token + ": " + (e.InnerException ?? e).Message);
            }
        }
        // With 0 frames the tokens apply but no frame runs, so only clicks and slides take effect
        // at once.
        for (int i = 0; i < frames && !Engine.quit; i++)
        {
            Engine.Frame();
        }
    }

    static bool Apply(string token)
    {
        int equals = token.IndexOf('=');
        if (equals < 0)
        {
            if (token.StartsWith('<'))
            {
                Engine.controls[token] = new Vector2(1, 0);
                return true;
            }
            // IsDefined rejects numeric text that TryParse would accept as a KeyCode, so only
            // defined member names count as keys.
            bool known = Enum.TryParse(token, out KeyCode key) && Enum.IsDefined(key);
            if (known)
            {
                Engine.keys.Add(key);
            }
            return known;
        }
        // Only the first '=' splits, so "slide=Type.field=0.5" gives name slide and value
        // Type.field=0.5.
        string name = token[..equals], value = token[(equals + 1)..];
        switch (name)
        {
            case "mouse":
                Engine.mouse = Pair(value);
                return true;
            case "Horizontal":
            case "Horizontal2":
                Engine.axes[name] = Number(value);
                return true;
            case "click":
            {
                string[] parts = value.Split('.');
                Component component = Find(parts[0]);
                // For "click=Type.Method", the first active component whose type is named Type
                // runs its public parameterless Method.
                component.GetType().GetMethod(parts[1]).Invoke(component, null);
                return true;
            }
            case "slide":
            {
                int dot = value.IndexOf('.'), at = value.IndexOf('=');
                Component component = Find(value[..dot]);
                Slider slider = (Slider)component.GetType().GetField(value[(dot + 1)..at]).GetValue(component);
                slider.value = Number(value[(at + 1)..]);
                // Setting value alone runs nothing, so the method wired in Scenes.sliderChanged is
                // called; a slider that was never wired throws.
                Scenes.sliderChanged[slider]();
                return true;
            }
            case "touch":
            {
                string[] names = value.Split(',');
                // The touch waits for the next frame whose timeScale is above 0, even across
                // lines, unless a scene load clears it.
                Engine.Touch(Active().First(o => o.name == names[0]), Active().First(o => o.name == names[1]));
                return true;
            }
        }
        // Any other name starting with '<' is a control held at the given value, e.g.
        // "<Gamepad>/rightStick=0,-1".
        if (name.StartsWith('<'))
        {
            Engine.controls[name] = Pair(value);
            return true;
        }
        return false;
    }

    static GameObject[] Active() => Engine.objects.Where(o => o.activeInHierarchy).ToArray();

    static Component Find(string typeName) => Active().SelectMany(o => o.GetComponents<Component>()).First(c => c.GetType().Name == typeName);

    /// <summary>
    /// Invariant culture keeps '.' as the decimal point whatever the machine's locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static Vector2 Pair(string text)
    {
        string[] parts = text.Split(',');
        return new Vector2(Number(parts[0]), Number(parts[1]));
    }

    // Time, scene, state, pause, the active objects, what the last frame drew and played, the mixer
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        string state = GameManager.instance == null ? "none" : GameManager.instance.state.ToString();
        screen.AppendLine($"time {Time.time:F2} scene {SceneManager.GetActiveScene().name} state {state} paused {PauseMenu.isPaused} timeScale {Time.timeScale}");
        foreach (GameObject o in Active())
        {
            Transform t = o.transform;
            string path = o.name;
            for (Transform p = t.parent; p != null; p = p.parent)
            {
                path = p.gameObject.name + "/" + path;
            }
            screen.Append($"  {path} {t.position}");
            // Rotation, scale, body, radius and disabled behaviours are printed only when present
            // or not at their defaults.
            if (t.rotation.eulerAngles.z != 0)
            {
                screen.Append($" rot {t.rotation.eulerAngles.z:F1}");
            }
            if (!t.localScale.Equals(Vector3.one))
            {
                screen.Append($" scale {t.localScale}");
            }
            Rigidbody2D rb = o.GetComponent<Rigidbody2D>();
            if (rb != null)
            {
                screen.Append($" v {rb.linearVelocity} {rb.bodyType} gravity {rb.gravityScale}");
            }
            CircleCollider2D circle = o.GetComponent<CircleCollider2D>();
            if (circle != null)
            {
                screen.Append($" radius {circle.radius}");
            }
            foreach (Behaviour b in o.GetComponents<Behaviour>().Where(b => !b.enabled))
            {
                screen.Append(b is Image ? " hidden" : $" {b.GetType().Name} off");
            }
            screen.AppendLine();
        }
        foreach (string drawn in Engine.drawn)
        {
            screen.AppendLine("  " + drawn);
        }
        screen.Append("  mixer");
        foreach (string parameter in new[] { "MasterVol", "MusicVol", "SFXVol" })
        {
            Scenes.mixer.GetFloat(parameter, out float value);
            screen.Append($" {parameter} {value}");
        }
        return screen.AppendLine().ToString();
    }
}
