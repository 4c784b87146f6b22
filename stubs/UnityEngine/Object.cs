// Stand-in for the Unity engine: objects, game objects, components and behaviours, with Unity's
// null for a destroyed object. Only what the game's scripts and the example host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;
        internal virtual bool Dead => destroyed;

        /// <summary>As in Unity, a destroyed object equals null.</summary>
        public static bool operator ==(Object a, Object b) =>
            (a is null || a.Dead) ? (b is null || b.Dead) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        internal Object Copy() => (Object)MemberwiseClone();

        public static GameObject Instantiate(GameObject original) =>
            Engine.Clone(original, null, original.transform.position, original.transform.rotation);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation,
            Transform parent) => Engine.Clone(original, parent, position, rotation);
        /// <summary>Takes effect at the end of the frame, or t seconds later.</summary>
        public static void Destroy(GameObject obj, float t = 0f) => Engine.Destroy(obj, t);
        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.Active().SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, asset, kept;
        public string tag = "Untagged";
        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        /// <summary>A prefab marked as an asset is outside the scene, and so are its children.</summary>
        public bool activeInHierarchy => active && !destroyed &&
            (transform.parent == null ? !asset : transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            AddComponent(typeof(Transform));
            foreach (var type in components)
            {
                AddComponent(type);
            }
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            if (component is Transform replacement)
            {
                components.Remove(transform);
                transform = replacement;
            }
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>Activating a never-active object wakes it; deactivating stops its coroutines.</summary>
        public void SetActive(bool value)
        {
            // Only Awake and the stopping of coroutines happen here. Unlike Unity, OnEnable and
            // OnDisable are never sent.
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy)
            {
                Engine.Wake(this);
            }
            else if (was && !activeInHierarchy)
            {
                Engine.Sweep();
            }
        }

        /// <summary>Finds an active object by name, or by a "Parent/Child" path.</summary>
        public static GameObject Find(string name)
        {
            var path = name.Split('/');
            return Engine.Active().FirstOrDefault(g => Matches(g.transform, path, path.Length - 1));
        }

        static bool Matches(Transform t, string[] path, int i) =>
            t != null && t.name == path[i] && (i == 0 || Matches(t.parent, path, i - 1));
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal override bool Dead => gameObject.destroyed;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public static void print(object message) => Debug.Log(message);
        /// <summary>Runs to the first yield at once.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
        public void StopAllCoroutines() => Engine.StopRoutines(this);
        /// <summary>
        /// Built on a coroutine, so StopAllCoroutines cancels it too, while in Unity only
        /// CancelInvoke does.
        /// </summary>
        public void Invoke(string methodName, float time) => StartCoroutine(Later(methodName, time));

        IEnumerator Later(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Send(this, methodName);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        /// <summary>
        /// Each transform keeps its own rotation. Unlike Unity, a parent's rotation does not carry
        /// over to its children.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        /// <summary>The world position: the parent's position plus the local one.</summary>
        public Vector3 position
        {
            // The parent's rotation and scale are ignored here, unlike Unity, where a child's
            // world position turns and scales with its parent.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        /// <summary>Setting it keeps the world position, as in Unity.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public int GetSiblingIndex() => parentTransform == null ? 0 : parentTransform.children.IndexOf(this);
        public void Rotate(float xAngle, float yAngle, float zAngle) =>
            rotation.eulerAngles += new Vector3(xAngle, yAngle, zAngle);

        internal IEnumerable<Transform> Subtree() =>
            new[] { this }.Concat(children.ToList().SelectMany(c => c.Subtree()));
    }

    public class RectTransform : Transform
    {
    }

    public class Coroutine
    {
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}
