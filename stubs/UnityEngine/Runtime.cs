// Stand-in for the Unity engine: time, input, camera, what is drawn and played, and quitting.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float time => (float)Engine.clock;
    }

    public enum KeyCode
    {
        W,
        Space,
        Escape,
        Mouse0,
        Joystick1Button1,
        Joystick1Button2
    }

    public static class Input
    {
        public static Vector3 mousePosition => Engine.mouse;

        public static bool GetKey(KeyCode key) => Engine.keys.Contains(key);

        // Only on the first frame the key is held
        public static bool GetKeyDown(KeyCode key) => GetKey(key) && !Engine.heldKeys.Contains(key);

        public static float GetAxisRaw(string axisName) => Engine.axes.GetValueOrDefault(axisName);

        /// <summary>
        /// Any button other than 0 gives false in this stub, unlike Unity, where 1 and 2 read the
        /// right and middle mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && GetKey(KeyCode.Mouse0);
    }

    // Orthographic
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public int pixelWidth = 1920, pixelHeight = 1080;

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            return new Vector3(
                centre.x + (position.x - 0.5f) * 2 * orthographicSize * pixelWidth / pixelHeight,
                centre.y + (position.y - 0.5f) * 2 * orthographicSize,
                centre.z + position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
    }

    public static class GUI
    {
        /// <summary>
        /// Only records the text in Engine.drawn; Unity draws the label on screen.
        /// </summary>
        public static void Label(Rect position, string text) => Engine.drawn.Add("label " + text);
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawLine(Vector3 from, Vector3 to) => Engine.drawn.Add($"line {from} {to}");

        public static void DrawSphere(Vector3 center, float radius) => Engine.drawn.Add($"sphere {center} {radius}");
    }

    public class AudioSource : Behaviour
    {
        public void Play() => Engine.drawn.Add("sound " + gameObject.name);
    }

    public class Sprite : Object
    {
    }

    public static class Application
    {
        public static void Quit() => Engine.quit = true;
    }
}
