// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour (object model, activation,
// component lookup, destruction). Not Unity's code; only the members the game uses.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Object
    {
        static int nextId;
        internal int instanceId = NewId();
        internal bool destroyed;
        string objName = "";

        internal static int NewId() => ++nextId;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => objName;
        internal virtual void SetName(string value) { objName = value; }
        public int GetInstanceID() => instanceId;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => (object)o == null || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
                EngineHost.destroyQueue.Add((obj, Time.time + t));
        }

        public static void DestroyImmediate(Object obj) => DestroyNow(obj);

        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj))
                return;
            if (obj is GameObject go)
            {
                go.DestroyTree();
                Transform p = go.transform.parentT;
                if (p != null)
                    p.children.Remove(go.transform);
            }
            else if (obj is Transform)
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c)
            {
                c.go.components.Remove(c);
                c.DestroyComponent();
            }
            else
                obj.destroyed = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (GameObject go in EngineHost.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                    continue;
                if (go is T g)
                    list.Add(g);
                foreach (Component c in go.components)
                    if (c is T t)
                        list.Add(t);
            }
            return list.ToArray();
        }
    }

    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal bool inScene;
        string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, typeof(Transform), true) { }

        public GameObject(string name, params Type[] components)
            : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform), true)
        {
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t))
                    AddComponent(t);
        }

        internal GameObject(string name, Type transformType, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            var tr = (Transform)Activator.CreateInstance(transformType, true);
            tr.go = this;
            components.Add(tr);
            if (inScene)
                EngineHost.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is kept as the layer here, while Unity accepts only 0 to 31 and reports an error
        /// for other values.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws for a tag not
        /// defined in the tag manager.
        /// </summary>
        public string tag { get => tagName; set => tagName = value; }
        public bool activeSelf => selfActive;

        public bool activeInHierarchy
        {
            get
            {
                if (!selfActive || destroyed)
                    return false;
                Transform p = transform.parentT;
                return p == null ? inScene : p.go.activeInHierarchy;
            }
        }

        [Obsolete("use activeSelf/SetActive")]
        public bool active { get => activeInHierarchy; set => SetActive(value); }

        public void SetActive(bool value)
        {
            if (selfActive == value)
                return;
            selfActive = value;
            Refresh();
        }

        // Brings the messages of this object and its children in line with their active state.
        internal void Refresh()
        {
            if (EngineHost.building || destroyed)
                return;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb)
                    mb.RefreshState();
            foreach (Transform child in transform.children.ToArray())
                child.go.Refresh();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform))
                    transform.ConvertToRect();
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            c.OnCreated();
            if (c is MonoBehaviour mb)
            {
                Cloner.FillEmpty(mb);
                EngineHost.behaviours.Add(mb);
                if (!EngineHost.building)
                    mb.RefreshState();
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t)
                    list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            foreach (Component c in go.components)
                if (c is T t)
                    list.Add(t);
            foreach (Transform child in go.transform.children)
                Collect(child.go, includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentT)
            {
                T c = t.go.GetComponent<T>();
                if (c != null && t.go.activeInHierarchy)
                    return c;
            }
            return default;
        }

        // Name, or a path "A/B/C" (a leading '/' means A is a root); active objects only.
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in EngineHost.objects)
            {
                if (go.destroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1])
                    continue;
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i > 0 && t.parentT != null && t.parentT.name == parts[i - 1])
                {
                    t = t.parentT;
                    i--;
                }
                if (i == 0 && (!name.StartsWith("/") || t.parentT == null))
                    return go;
            }
            return null;
        }

        internal void DestroyTree()
        {
            foreach (Transform child in transform.children.ToArray())
                child.go.DestroyTree();
            foreach (Component c in components.ToArray())
                c.DestroyComponent();
            destroyed = true;
        }
    }

    public partial class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        internal override string GetName() => go.name;
        internal override void SetName(string value) { go.name = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);

        // Called when the component is added to an object (AddComponent or Instantiate).
        internal virtual void OnCreated() { }

        internal virtual void DestroyComponent()
        {
            destroyed = true;
        }
    }

    public partial class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                if (this is MonoBehaviour mb && !EngineHost.building)
                    mb.RefreshState();
            }
        }

        public bool isActiveAndEnabled => isEnabled && go.activeInHierarchy;
    }
}
