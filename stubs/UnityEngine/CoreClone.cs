// Stand-in for the Unity engine (UnityEngine): Object.Instantiate (deep copy of a hierarchy with remapped references)
// and the never-null serialized lists of scripts. Not Unity's code; only the members the game uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        public static T Instantiate<T>(T original) where T : Object => Cloner.Clone(original, null, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            Cloner.Clone(original, parent, worldPositionStays);
    }

    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly Assembly engine = typeof(Object).Assembly;

        public static T Clone<T>(T original, Transform parent, bool worldStays) where T : Object
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject src = original is Component oc ? oc.gameObject : original as GameObject;
            if (src == null)
            {
                var copy = (Object)CopyValue(original, map, true);
                copy.instanceId = Object.NewId();
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var pairs = new List<(Component, Component)>();
            GameObject root = CloneTree(src, map, pairs);
            foreach ((Component from, Component to) in pairs)
                CopyFields(from, to, from.GetType(), map);
            root.name = src.name + "(Clone)";
            Transform t = root.transform;
            if (parent != null)
            {
                t.parentT = parent;
                parent.children.Add(t);
            }
            if (worldStays || parent == null)
                t.SetPositionAndRotation(src.transform.position, src.transform.rotation);
            root.Refresh();
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var dst = new GameObject(src.name, src.transform.GetType(), true) { selfActive = src.selfActive, layer = src.layer, tag = src.tag };
            Transform st = src.transform, dt = dst.transform;
            dt.localPos = st.localPos;
            dt.localRot = st.localRot;
            dt.localScl = st.localScl;
            map[src] = dst;
            map[st] = dt;
            pairs.Add((st, dt));
            foreach (Component c in src.components)
            {
                if (c is Transform)
                    continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = dst;
                dst.components.Add(n);
                n.OnCreated();
                map[c] = n;
                pairs.Add((c, n));
                if (c is Behaviour b)
                    ((Behaviour)n).isEnabled = b.isEnabled;
                if (n is MonoBehaviour mb)
                    EngineHost.behaviours.Add(mb);
            }
            foreach (Transform child in st.children)
            {
                GameObject d = CloneTree(child.go, map, pairs);
                d.transform.parentT = dt;
                dt.children.Add(d.transform);
            }
            return dst;
        }

        // Engine types copy all their state; the game's scripts copy what Unity serializes (public or [SerializeField]).
        static List<FieldInfo> CopiedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out List<FieldInfo> list))
                return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                && t != typeof(Transform) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (!f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                        && (t.Assembly == engine || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serialized(f.FieldType)))
                        list.Add(f);
            fieldCache[type] = list;
            return list;
        }

        // The field types Unity serializes for a script (no dictionaries, interfaces, decimals, non-[Serializable] classes).
        static bool Serialized(Type t)
        {
            // Nested containers such as a List of Lists or an array of arrays pass this check and
            // get copied, while Unity serializes no such nested container types.
            if (t.IsArray)
                return Serialized(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Serialized(t.GetGenericArguments()[0]);
            // A struct declared outside System namespaces passes here even without [Serializable],
            // while Unity serializes a script's custom struct field only when the struct carries
            // [Serializable].
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || !(t.Namespace ?? "").StartsWith("System") && !t.IsGenericType && (t.IsValueType || t.IsSerializable && !t.IsAbstract);
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in CopiedFields(type))
                f.SetValue(to, CopyValue(f.GetValue(from), map, false));
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool cloneObject)
        {
            if (v == null || v is string || v is Delegate || v.GetType().IsValueType)
                return v;
            if (map.TryGetValue(v, out object mapped))
                return mapped;
            Type t = v.GetType();
            if (v is Object && !cloneObject)
                return v;
            if (v is Array a)
            {
                Type et = t.GetElementType();
                var na = Array.CreateInstance(et, typeof(Delegate).IsAssignableFrom(et) ? 0 : a.Length);
                for (int i = 0; i < na.Length; i++)
                    na.SetValue(CopyValue(a.GetValue(i), map, false), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                if (!typeof(Delegate).IsAssignableFrom(t.GetGenericArguments()[0]))
                    foreach (object e in (IList)v)
                        nl.Add(CopyValue(e, map, false));
                return nl;
            }
            if (t.Assembly == typeof(object).Assembly || t.Namespace?.StartsWith("System") == true)
                return v;
            // The map sends every later reference to this same object to this one copy, so two
            // fields that shared a plain object still share one copy; Unity's Instantiate gives
            // each serialized field its own copy unless [SerializeReference] is used.
            object copy = memberwiseClone.Invoke(v, null);
            map[v] = copy;
            CopyFields(v, copy, t, map);
            return copy;
        }

        // Unity never leaves a serialized list, array or string of a script null.
        internal static void FillEmpty(MonoBehaviour mb)
        {
            if (mb.GetType().Assembly == engine)
                return;
            foreach (FieldInfo f in CopiedFields(mb.GetType()))
            {
                if (f.GetValue(mb) != null)
                    continue;
                Type ft = f.FieldType;
                if (ft.IsArray)
                    f.SetValue(mb, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(mb, Activator.CreateInstance(ft));
                else if (ft == typeof(string))
                    f.SetValue(mb, "");
            }
        }
    }
}
