// Engine stand-in: the core object model (Object, GameObject, Component, Behaviour, MonoBehaviour).
// No rendering: objects, components and their life-cycle messages only, run by World (CoreWorld.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        // Destroyed objects compare equal to null and are false as a bool, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static Object Instantiate(Object original) { return World.Instantiate(original, null, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return World.Instantiate(original, null, position, rotation); }
        public static Object Instantiate(Object original, Transform parent) { return World.Instantiate(original, parent, null, null); }
        public static T Instantiate<T>(T original) where T : Object { return (T)World.Instantiate(original, null, null, null); }

        public static void Destroy(Object obj) { World.Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { World.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { World.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            Transform t = go.transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            foreach (var c in World.ActiveComponents()) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var c in World.ActiveComponents()) if (c is T t) list.Add(t);
            return list.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, kept, inWorld;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            // Every object gets a RectTransform here, so GetComponent<RectTransform>() finds one
            // on any object; in Unity a new GameObject has a plain Transform unless a
            // RectTransform is asked for.
            var t = new RectTransform();
            t.gameObject = this;
            components.Add(t);
            inWorld = true;
            World.roots.Add(this);
            foreach (var type in types) if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            World.ActivationChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (r != null && GetComponent(r) == null) AddComponent(r);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (inWorld && !World.Building && activeInHierarchy) World.Wake(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (!c.destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.components) if (!c.destroyed && c is T t) list.Add(t);
            foreach (var child in go.transform.children) Collect(child.gameObject, includeInactive, list);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        // Calls the named method (private too) on every MonoBehaviour of this object that has it.
        public void SendMessage(string methodName, object value = null)
        {
            // An object with no behaviour that has the method gets no call and no error here;
            // Unity's SendMessage, whose default options require a receiver, logs an error then.
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) World.Call(mb, methodName, value);
        }

        public static GameObject Find(string name)
        {
            // Only the exact name is compared, so a path such as Parent/Child matches nothing
            // unless an object bears that name; Unity reads a name containing '/' as a path
            // through the hierarchy.
            foreach (var go in World.ActiveObjects()) if (go.name == name) return go;
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject?.name; } set { gameObject.name = value; } }
        public bool CompareTag(string t) { return gameObject.CompareTag(t); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }

        // Called once a frame on components of active objects (Behaviours only while enabled).
        protected internal virtual void EngineUpdate() { }
        // Called on a copy made by Instantiate, after its fields were copied: give it its own collections.
        protected internal virtual void OnCloned() { }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, enabledCalled, started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (gameObject != null && gameObject.inWorld && !World.Building && gameObject.activeInHierarchy)
                {
                    if (value) World.Wake(this); else World.Disable(this);
                }
            }
        }
        public bool isActiveAndEnabled { get { return isEnabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// The routine starts even on an inactive object, running to its first yield at once and
        /// being dropped at the next frame's coroutine pass; Unity refuses to start a coroutine on
        /// an inactive object and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return World.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = World.FindMethod(GetType(), methodName);
            if (m == null) return null;
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return World.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(string methodName) { World.StopCoroutines(this, c => c.methodName == methodName); }
        public void StopCoroutine(IEnumerator routine) { World.StopCoroutines(this, c => c.Root == routine); }
        public void StopCoroutine(Coroutine routine) { World.StopCoroutines(this, c => c == routine); }
        public void StopAllCoroutines() { World.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { World.invokes.Add(new World.PendingInvoke { owner = this, method = methodName, due = World.time + time }); }
        public void CancelInvoke() { World.invokes.RemoveAll(i => ReferenceEquals(i.owner, this)); }
        public void CancelInvoke(string methodName) { World.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName); }
        public bool IsInvoking() { return World.invokes.Exists(i => ReferenceEquals(i.owner, this)); }
        public bool IsInvoking(string methodName) { return World.invokes.Exists(i => ReferenceEquals(i.owner, this) && i.method == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal string methodName;
        internal IEnumerator Root;
        internal bool done;
        internal double waitUntil = double.NegativeInfinity;
        internal bool realtime;
        internal Coroutine waitFor;
        internal int steppedFrame = -1;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
