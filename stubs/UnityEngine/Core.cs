/*
 * Stand-in for the Unity engine (UnityEngine): objects, components, the transform hierarchy and
 * the MonoBehaviour lifecycle (Awake, OnEnable/OnDisable, Start, Update, Invoke, coroutines).
 * Not Unity itself: only the members that the game, tweety and the example host call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        /// <summary>
        /// This does nothing here, whereas Unity keeps the object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>The scene's components of that type, in the order they were made.</summary>
        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            return Host.objects.Where(o => includeInactive || o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)NewComponent(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform));
            Host.objects.Add(this);
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
            }
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Host.Refresh(transform);
        }

        public bool CompareTag(string tagToCompare) { return tag == tagToCompare; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component component = NewComponent(type);
            Host.Refresh(transform);
            return component;
        }

        private Component NewComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found) return found;
            }
            return default(T);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
    }

    /// <summary>Position without rotation: a child's world position is its parent's plus its local one.</summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent { get; private set; }
        public int childCount { get { return children.Count; } }

        public Vector3 position
        {
            // The parent's scale is not applied here, whereas in Unity a child's offset is scaled
            // and rotated by its parents. A flipped x scale therefore never mirrors the positions
            // of children.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            if (parent != null) parent.children.Remove(this);
            parent = newParent;
            if (parent != null) parent.children.Add(this);
            if (worldPositionStays) position = world;
            Host.Refresh(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set { isEnabled = value; if (this is MonoBehaviour behaviour) behaviour.UpdateState(); }
        }

        public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, isOn, started;

        // Awake the first time the object is active in the hierarchy, then OnEnable/OnDisable on each change.
        internal void UpdateState()
        {
            if (destroyed || Host.loading) return;
            if (gameObject.activeInHierarchy && !awoken)
            {
                awoken = true;
                Host.Send(this, "Awake");
            }
            bool on = isActiveAndEnabled;
            if (on != isOn)
            {
                isOn = on;
                Host.Send(this, on ? "OnEnable" : "OnDisable");
            }
        }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Host.invocations.Add(new Host.Invocation { target = this, method = methodName, time = Time.time + time, repeatRate = repeatRate });
        }

        public void CancelInvoke(string methodName) { Host.invocations.RemoveAll(i => i.target == this && i.method == methodName); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            if (coroutine.Step()) Host.coroutines.Add(coroutine);
            return coroutine;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;

        // Runs to the next yield; a yielded AsyncOperation holds the routine until it is done.
        internal bool Step()
        {
            // Any yielded value other than an unfinished AsyncOperation moves on at the next step.
            // So a yielded nested Coroutine or IEnumerator is not waited for, whereas Unity waits
            // for it to finish.
            if (routine.Current is AsyncOperation operation && !operation.isDone) return true;
            try
            {
                return routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
        }
    }

    public class AsyncOperation
    {
        internal Func<bool> done;
        public bool isDone { get { return done(); } }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}
