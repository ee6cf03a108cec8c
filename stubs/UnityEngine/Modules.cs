// Stand-in for the Unity engine: the UI, Audio, SceneManagement and InputSystem modules.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
    }

    public class Slider : Behaviour
    {
        /// <summary>
        /// A plain field: setting it neither clamps to a range nor runs onValueChanged, as Unity's
        /// Slider does.
        /// </summary>
        public float value;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> exposed = new();

        // The asset, with its exposed parameters at 0 dB
        public AudioMixer(params string[] parameters)
        {
            foreach (string parameter in parameters)
            {
                exposed[parameter] = 0;
            }
        }

        public bool SetFloat(string name, float value)
        {
            if (!exposed.ContainsKey(name))
            {
                return false;
            }
            exposed[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => exposed.TryGetValue(name, out value);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    // Loads at the end of the frame
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.scene, name = Engine.scenes[Engine.scene].name };

        public static void LoadScene(int sceneBuildIndex) => Engine.nextScene = sceneBuildIndex;

        public static void LoadScene(string sceneName) => LoadScene(Engine.scenes.FindIndex(s => s.name == sceneName));
    }
}

namespace UnityEngine.InputSystem
{
    // Reads the control at its binding path while enabled
    public class InputAction : IDisposable
    {
        public struct CallbackContext
        {
        }

        internal readonly string path;
        bool enabled;

        public event Action<CallbackContext> performed;

        public InputAction(string name = null, string binding = null) => path = binding;

        public void Enable()
        {
            if (!enabled)
            {
                Engine.actions.Add(this);
            }
            enabled = true;
        }

        public void Disable()
        {
            Engine.actions.Remove(this);
            enabled = false;
        }

        public void Dispose() => Disable();

        public T ReadValue<T>() where T : struct => enabled && path != null && Engine.controls.TryGetValue(path, out Vector2 value) ? (T)(object)value : default;

        internal void Perform() => performed?.Invoke(new CallbackContext());
    }
}
