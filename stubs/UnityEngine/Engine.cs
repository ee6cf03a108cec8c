// Stand-in for the Unity engine: the frame loop, the scenes and what the host feeds and reads.
// These members are not Unity's; the host (play/) and the tests use them in the Unity player's place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static class Engine
    {
        // Build settings: each scene's name and the method that makes its objects
        public static readonly List<(string name, Action build)> scenes = new();
        public static readonly List<GameObject> objects = new();

        // Device state, set by the host
        public static readonly HashSet<KeyCode> keys = new();
        public static readonly Dictionary<string, float> axes = new();
        public static readonly Dictionary<string, Vector2> controls = new();
        public static Vector3 mouse;

        // What the last frame drew and played, and whether Application.Quit was called
        public static readonly List<string> drawn = new();
        public static bool quit;

        internal static double clock;
        internal static int scene, nextScene = -1;
        internal static readonly List<(Object obj, double due)> pending = new();
        internal static readonly List<InputAction> actions = new();
        internal static HashSet<KeyCode> heldKeys = new();
        static HashSet<string> heldControls = new();
        static readonly List<Routine> routines = new();
        static readonly List<(GameObject, GameObject)> touches = new();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double due;
        }

        // Starts the player afresh on the given scene
        public static void Start(int index)
        {
            clock = 0;
            Time.timeScale = 1;
            quit = false;
            Release();
            Load(index);
        }

        // Lets go of every key, axis and control, so that the next ones held are new presses
        public static void Release()
        {
            keys.Clear();
            axes.Clear();
            controls.Clear();
            heldKeys.Clear();
            heldControls.Clear();
        }

        // Takes a prefab and its children out of the scene, as an asset
        public static void Asset(GameObject prefab)
        {
            objects.Remove(prefab);
            foreach (Transform child in prefab.transform.children)
            {
                Asset(child.gameObject);
            }
        }

        public static void Frame()
        {
            drawn.Clear();
            Wake();
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.awake && !b.started && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (InputAction action in actions.ToArray())
            {
                if (action.path != null && controls.ContainsKey(action.path) && !heldControls.Contains(action.path))
                {
                    action.Perform();
                }
            }
            if (Time.timeScale > 0)
            {
                // One FixedUpdate and one physics step run per frame, and each frame lasts 0.02
                // seconds times timeScale. Unity instead runs FixedUpdate at its own fixed
                // interval, zero or more times per rendered frame; at timeScale 0 neither runs, as
                // in Unity.
                Send("FixedUpdate");
                Step(0.02f * Time.timeScale);
                foreach (var (a, b) in touches.ToArray())
                {
                    Contact(a, b);
                }
                touches.Clear();
            }
            clock = Math.Round(clock + 0.02 * Time.timeScale, 9);
            // No LateUpdate is ever sent, unlike Unity, which runs it after Update and the
            // coroutines.
            Send("Update");
            foreach (Routine routine in routines.ToArray())
            {
                if (clock >= routine.due)
                {
                    Resume(routine);
                }
            }
            Send("OnGUI");
            // OnDrawGizmos is sent every frame here, though Unity calls it only in the editor,
            // never in a player.
            Send("OnDrawGizmos");
            foreach (var destroy in pending.ToArray())
            {
                if (destroy.due <= clock)
                {
                    pending.Remove(destroy);
                    Kill(destroy.obj);
                }
            }
            heldKeys = new HashSet<KeyCode>(keys);
            heldControls = new HashSet<string>(controls.Keys);
            if (nextScene >= 0)
            {
                Load(nextScene);
            }
        }

        // Two objects touch once, in the next physics step
        public static void Touch(GameObject a, GameObject b) => touches.Add((a, b));

        // Trigger messages where either collider is a trigger, else collisions
        static void Contact(GameObject a, GameObject b)
        {
            if (a.destroyed || b.destroyed)
            {
                return;
            }
            Collider2D colliderA = a.GetComponent<Collider2D>(), colliderB = b.GetComponent<Collider2D>();
            if (colliderA.isTrigger || colliderB.isTrigger)
            {
                Tell(a, "OnTriggerEnter2D", colliderB);
                Tell(b, "OnTriggerEnter2D", colliderA);
            }
            else
            {
                Tell(a, "OnCollisionEnter2D", new Collision2D(b, a));
                Tell(b, "OnCollisionEnter2D", new Collision2D(a, b));
            }
        }

        static void Load(int index)
        {
            foreach (GameObject o in objects.ToArray())
            {
                Kill(o);
            }
            objects.Clear();
            pending.Clear();
            routines.Clear();
            actions.Clear();
            touches.Clear();
            scene = index;
            nextScene = -1;
            scenes[index].build();
            Wake();
        }

        // Awake and OnEnable for the new behaviours of active objects
        internal static void Wake()
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.awake && b.gameObject.activeInHierarchy)
                {
                    b.awake = true;
                    Call(b, "Awake");
                    if (b.enabled)
                    {
                        Call(b, "OnEnable");
                    }
                }
            }
        }

        static MonoBehaviour[] Behaviours() => objects.SelectMany(o => o.GetComponents<MonoBehaviour>()).ToArray();

        static void Send(string message)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started && b.enabled && b.gameObject.activeInHierarchy)
                {
                    Call(b, message);
                }
            }
        }

        static void Tell(GameObject o, string message, object argument)
        {
            foreach (MonoBehaviour b in o.GetComponents<MonoBehaviour>())
            {
                Call(b, message, argument);
            }
        }

        // Calls a script's message by name, as Unity does; an exception is logged and the frame goes on
        static void Call(MonoBehaviour b, string message, params object[] arguments)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo method))
            {
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(type, message)] = method;
            }
            try
            {
                method?.Invoke(b, arguments);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        /// <summary>
        /// Moves bodies but detects no contacts; OnTriggerEnter2D and OnCollisionEnter2D come only
        /// from Touch, where Unity's physics finds overlaps itself.
        /// </summary>
        static void Step(float dt)
        {
            foreach (GameObject o in objects.ToArray())
            {
                Rigidbody2D rb = o.GetComponent<Rigidbody2D>();
                if (rb == null || !o.activeInHierarchy)
                {
                    continue;
                }
                if (rb.bodyType == RigidbodyType2D.Dynamic)
                {
                    rb.linearVelocityY -= 9.81f * rb.gravityScale * dt;
                }
                o.transform.position += (Vector3)(rb.linearVelocity * dt);
            }
        }

        internal static void Run(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Resume(routine);
        }

        // Runs a coroutine to its next yield; it ends with its behaviour
        static void Resume(Routine routine)
        {
            bool more = false;
            if (!routine.owner.destroyed && routine.owner.gameObject.activeInHierarchy)
            {
                try
                {
                    more = routine.body.MoveNext();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                }
            }
            if (!more)
            {
                routines.Remove(routine);
                return;
            }
            routine.due = clock + ((routine.body.Current as WaitForSeconds)?.seconds ?? 0);
        }

        // Destroys an object with its children, or one component, with OnDisable and OnDestroy
        static void Kill(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject o)
            {
                o.transform.SetParent(null, false);
                foreach (Transform child in o.transform.children.ToArray())
                {
                    Kill(child.gameObject);
                }
                foreach (Component c in o.GetComponents<Component>())
                {
                    Kill(c);
                }
                objects.Remove(o);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b && b.awake)
                {
                    if (b.enabled)
                    {
                        Call(b, "OnDisable");
                    }
                    Call(b, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }
    }
}
