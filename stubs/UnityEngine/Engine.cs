// Stand-in for the Unity engine, not the engine: the player loop that the console host drives, one frame a
// call, with scenes, lifecycle messages, coroutines, the mouse and keys (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The loaded scene's objects; prefabs are not among them.</summary>
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool loading;
        internal static long frame;
        internal static double time => frame * 0.02;
        internal static Vector3 mouse;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static string sceneToLoad;

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        static bool mousePressed, mouseReleased;
        static GameObject held;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public bool done, endOfFrame;
            public long readyFrame;
            public double readyTime;
        }

        /// <summary>The builder makes the scene's objects, as a scene file would, when the scene loads.</summary>
        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Starts the player afresh on the named scene.</summary>
        public static void Boot(string scene)
        {
            frame = 0;
            keysPressed.Clear();
            mousePressed = mouseReleased = false;
            Application.quitRequested = false;
            Load(scene);
        }

        /// <summary>A prefab: an object outside the scene, which only Instantiate brings in.</summary>
        public static GameObject Prefab(string name) => new GameObject(name, false);

        public static void MouseDown(Vector2 point)
        {
            mouse = point;
            mousePressed = true;
        }

        public static void MouseMove(Vector2 point) => mouse = point;

        public static void MouseUp() => mouseReleased = true;

        public static void KeyDown(KeyCode key) => keysPressed.Add(key);

        /// <summary>Runs one frame; input, such as a UI button's call, runs after the mouse, before Update.</summary>
        public static void Frame(Action input = null)
        {
            frame++;
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            keysDown.UnionWith(keysPressed);
            keysPressed.Clear();
            Mouse();
            if (input != null)
            {
                Guard(input);
            }
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started))
            {
                if (behaviour.gameObject.activeInHierarchy)
                {
                    Send(behaviour, "Update");
                }
            }
            Resume(r => !r.endOfFrame && frame >= r.readyFrame && time >= r.readyTime - 1e-6);
            Resume(r => r.endOfFrame);
            foreach (GameObject gameObject in doomed)
            {
                Kill(gameObject);
            }
            doomed.Clear();
            if (sceneToLoad != null)
            {
                Load(sceneToLoad);
            }
            keysDown.Clear();
        }

        static IEnumerable<MonoBehaviour> Behaviours() => Object.FindObjectsOfType<MonoBehaviour>();

        /// <summary>OnMouseDown goes to the nearest object (smallest z) whose collider holds the pointer,
        /// OnMouseDrag to it every later frame while held, OnMouseUp on release.</summary>
        static void Mouse()
        {
            if (mousePressed)
            {
                mousePressed = false;
                held = Object.FindObjectsOfType<Collider2D>()
                    .Where(c => Vector2.Distance(c.transform.position, mouse) <= c.radius)
                    .OrderBy(c => c.transform.position.z).FirstOrDefault()?.gameObject;
                SendAll(held, "OnMouseDown");
            }
            else if (mouseReleased)
            {
                mouseReleased = false;
                SendAll(held, "OnMouseUp");
                held = null;
            }
            else
            {
                SendAll(held, "OnMouseDrag");
            }
        }

        static void SendAll(GameObject gameObject, string message)
        {
            if (gameObject && gameObject.activeInHierarchy)
            {
                gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, message));
            }
        }

        /// <summary>Calls a lifecycle or mouse message if the behaviour has it; an exception is logged, as the
        /// engine does, and the game goes on.</summary>
        static void Send(MonoBehaviour behaviour, string message)
        {
            (Type, string) key = (behaviour.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            }
            if (method != null)
            {
                Guard(() => method.Invoke(behaviour, null));
            }
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError(e is TargetInvocationException ? e.InnerException : e);
            }
        }

        /// <summary>Awake for each behaviour of an active object that has not woken yet.</summary>
        internal static void Awake(GameObject gameObject)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
        }

        internal static void Destroy(GameObject gameObject) => doomed.Add(gameObject);

        static void Kill(GameObject gameObject)
        {
            gameObject.destroyed = true;
            objects.Remove(gameObject);
            gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(StopCoroutines);
        }

        /// <summary>Destroys the loaded scene's objects, builds the named scene, then wakes its active objects.</summary>
        static void Load(string scene)
        {
            sceneToLoad = null;
            objects.ToList().ForEach(Kill);
            routines.Clear();
            doomed.Clear();
            held = null;
            loading = true;
            try
            {
                scenes[scene]();
            }
            finally
            {
                loading = false;
            }
            objects.ToList().ForEach(Awake);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
        }

        /// <summary>A running routine stops too once it yields.</summary>
        internal static void StopCoroutines(MonoBehaviour owner) => routines.Where(r => r.owner == owner).ToList().ForEach(r => r.done = true);

        /// <summary>Null resumes on the next frame, WaitForSeconds once that much game time has passed,
        /// WaitForEndOfFrame at the end of the frame.</summary>
        static void Step(Routine routine)
        {
            bool more = false;
            Guard(() => more = routine.body.MoveNext());
            if (!more || routine.done)
            {
                routine.done = true;
                return;
            }
            object yielded = routine.body.Current;
            routine.endOfFrame = yielded is WaitForEndOfFrame;
            routine.readyFrame = frame + 1;
            routine.readyTime = yielded is WaitForSeconds wait ? time + wait.seconds : 0;
        }

        static void Resume(Func<Routine, bool> due)
        {
            foreach (Routine routine in routines.Where(r => !r.done && due(r)).ToList())
            {
                if (!routine.done)
                {
                    Step(routine);
                }
            }
            routines.RemoveAll(r => r.done);
        }
    }
}
