// Stand-in for the Unity engine: the player loop, and the few things a host needs that Unity's
// API has no call for (register scenes, run frames, mark prefabs, set the mouse, reset for tests).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each Frame advances the clock by this fixed step and runs exactly one FixedUpdate and
        /// one Update, so Run(1) is 50 frames. In Unity the frame time varies, and FixedUpdate may
        /// run zero or several times per frame.
        /// </summary>
        public const float FrameTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static int activeScene = -1, pendingScene = -1;
        static float time;
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(GameObject target, float due)> destroys = new List<(GameObject, float)>();
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float due;
            public bool stopped;
        }

        /// <summary>Scenes take build indexes in the order they are registered.</summary>
        public static void RegisterScene(string name, Action build) => scenes.Add((name, build));

        /// <summary>Takes a prefab out of the scene: it stays only to be instantiated.</summary>
        public static GameObject Asset(GameObject prefab)
        {
            prefab.asset = true;
            return prefab;
        }

        public static void Mouse(bool held, float x)
        {
            Input.held = held;
            Input.mousePosition = new Vector3(x, 0f, 0f);
        }

        /// <summary>Forgets every object, scene, coroutine and the clock.</summary>
        public static void Reset()
        {
            objects.ForEach(g => g.destroyed = true);
            objects.Clear();
            scenes.Clear();
            routines.Clear();
            destroys.Clear();
            touching.Clear();
            activeScene = pendingScene = -1;
            time = 0f;
            Input.held = Input.wasHeld = false;
        }

        public static void Run(float seconds)
        {
            for (int frame = 0; frame < Math.Round(seconds / FrameTime); frame++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            if (pendingScene >= 0)
            {
                Load();
            }
            foreach (var behaviour in Behaviours().Where(b => !b.started && b.isActiveAndEnabled))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            Each("FixedUpdate");
            Triggers();
            Each("Update");
            foreach (var routine in routines.ToList().Where(r => !r.stopped && r.due <= time + 1e-4f))
            {
                Step(routine);
            }
            routines.RemoveAll(r => r.stopped);
            foreach (var destroy in destroys.ToList().Where(d => d.due <= time + 1e-4f))
            {
                destroys.Remove(destroy);
                Kill(destroy.target);
            }
            time += FrameTime;
            Input.wasHeld = Input.held;
        }

        internal static List<GameObject> Active() => objects.Where(g => g.activeInHierarchy).ToList();

        static List<MonoBehaviour> Behaviours() =>
            Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static void Each(string message)
        {
            foreach (var behaviour in Behaviours().Where(b => b.started && b.isActiveAndEnabled))
            {
                Send(behaviour, message);
            }
        }

        /// <summary>Calls a message by name, private ones too; an error is logged, as Unity does.</summary>
        internal static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            var key = (behaviour.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                messages[key] = method = key.Item1.GetMethod(message,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        /// <summary>Awake on every active behaviour below this object that has not woken yet.</summary>
        internal static void Wake(GameObject root)
        {
            foreach (var behaviour in root.transform.Subtree().Where(t => t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components.OfType<MonoBehaviour>()).ToList())
            {
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
            }
        }

        static void Load()
        {
            int index = pendingScene;
            pendingScene = -1;
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("The scene is not in the build settings");
                return;
            }
            foreach (var root in objects.Where(g => g.transform.parent == null && !g.kept).ToList())
            {
                Kill(root);
            }
            touching.Clear();
            activeScene = index;
            scenes[index].build();
            foreach (var root in objects.Where(g => g.transform.parent == null).ToList())
            {
                Wake(root);
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            Step(routine);
            if (!routine.stopped)
            {
                routines.Add(routine);
            }
            return new Coroutine();
        }

        static void Step(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routine.stopped = true;
            }
            routine.due = time + (routine.body.Current is WaitForSeconds wait ? wait.seconds : FrameTime / 2f);
        }

        internal static void StopRoutines(MonoBehaviour owner) =>
            routines.ForEach(r => r.stopped |= ReferenceEquals(r.owner, owner));

        /// <summary>Stops the coroutines of deactivated and destroyed objects.</summary>
        internal static void Sweep() => routines.ForEach(r => r.stopped |= !r.owner.gameObject.activeInHierarchy);

        internal static void Destroy(GameObject target, float delay) => destroys.Add((target, time + delay));

        static void Kill(GameObject target)
        {
            target.transform.parent?.children.Remove(target.transform);
            foreach (var t in target.transform.Subtree())
            {
                t.gameObject.destroyed = true;
                objects.Remove(t.gameObject);
            }
            Sweep();
        }

        /// <summary>OnTriggerEnter to both objects when two boxes, one a trigger, begin to overlap.</summary>
        static void Triggers()
        {
            // Only box colliders are checked and only OnTriggerEnter is sent. Unlike Unity, no
            // Rigidbody is needed, and OnTriggerStay and OnTriggerExit never arrive.
            var boxes = Object.FindObjectsOfType<BoxCollider>();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Length; i++)
            {
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    var pair = (boxes[i], boxes[j]);
                    if ((pair.Item1.isTrigger || pair.Item2.isTrigger) && pair.Item1.Overlaps(pair.Item2)
                        && now.Add(pair) && !touching.Contains(pair))
                    {
                        Tell(pair.Item1, pair.Item2);
                        Tell(pair.Item2, pair.Item1);
                    }
                }
            }
            touching = now;
        }

        static void Tell(Collider self, Collider other)
        {
            foreach (var behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Send(behaviour, "OnTriggerEnter", other);
            }
        }

        /// <summary>Clones the hierarchy with its components' fields; references to objects inside it
        /// point at the copies. The clone wakes at once.</summary>
        internal static GameObject Clone(GameObject original, Transform parent, Vector3 position, Quaternion rotation)
        {
            // Every field is copied, private and non-serialized ones included, whereas Unity's
            // Instantiate copies only serialized fields.
            var copies = new Dictionary<Object, Object>();
            var clone = Copy(original.transform, null, copies);
            clone.name = original.name + "(Clone)";
            foreach (var component in copies.Values.OfType<Component>().Where(c => !(c is Transform)))
            {
                for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public
                        | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(component) is Object value && copies.TryGetValue(value, out var copy))
                        {
                            field.SetValue(component, copy);
                        }
                    }
                }
            }
            clone.transform.parent = parent;
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Wake(clone);
            return clone;
        }

        static GameObject Copy(Transform source, Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source.name) { tag = source.tag, active = source.gameObject.activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = source.localPosition;
            copy.transform.rotation = source.rotation;
            copy.transform.localScale = source.localScale;
            copies[source.gameObject] = copy;
            copies[source] = copy.transform;
            foreach (var component in source.gameObject.components.Where(c => !(c is Transform)))
            {
                var twin = (Component)component.Copy();
                twin.gameObject = copy;
                if (twin is MonoBehaviour behaviour)
                {
                    behaviour.awoken = behaviour.started = false;
                }
                copy.components.Add(twin);
                copies[component] = twin;
            }
            foreach (var child in source.children)
            {
                Copy(child, copy.transform, copies);
            }
            return copy;
        }
    }
}
