// The host's scene kit: builds objects in code, fills unset inspector references with blank
// placeholders, and finds objects by path (inactive included).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class SceneKit
{
    /// <summary>
    /// This assembly separates engine types from game types in AutoFill.
    /// </summary>
    static readonly Assembly engine = typeof(GameObject).Assembly;

    public static GameObject Go(string name, Transform parent = null, params Type[] components)
    {
        // A child of a RectTransform gets its own RectTransform. SetParent with false keeps the
        // default local position, rotation and scale.
        GameObject go = parent is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        foreach (Type t in components)
        {
            go.AddComponent(t);
        }
        return go;
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Go(name, parent, typeof(T)).GetComponent<T>();
    }

    public static void AutoFill(GameObject root)
    {
        foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
        {
            // Engine behaviours are skipped. Only game scripts get placeholders.
            if (mb.GetType().Assembly == engine)
            {
                continue;
            }
            // The walk goes up the base types until it reaches an engine type, so private fields
            // of game base classes are filled too.
            for (Type t = mb.GetType(); t.Assembly != engine; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    // Unity's serialization rule: public fields unless NonSerialized, private ones
                    // only with SerializeField.
                    bool shown = f.IsPublic ? !f.IsDefined(typeof(NonSerializedAttribute)) : f.IsDefined(typeof(SerializeField));
                    // Only null, concrete, reference-type engine fields get a placeholder. Fields
                    // already set or of game types are left alone.
                    if (!shown || ft.Assembly != engine || ft.IsValueType || ft.IsAbstract || f.GetValue(mb) != null)
                    {
                        continue;
                    }
                    if (ft == typeof(GameObject))
                    {
                        // The placeholder is a child of the behaviour's object, named after the
                        // field.
                        f.SetValue(mb, Go(f.Name, mb.transform));
                    }
                    else if (typeof(Component).IsAssignableFrom(ft))
                    {
                        f.SetValue(mb, Go(f.Name, mb.transform, ft).GetComponent(ft));
                    }
                    else if (ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null)
                    {
                        // Other engine classes are made through their parameterless constructor,
                        // private ones included. Those that are Unity objects take the field's
                        // name.
                        object blank = Activator.CreateInstance(ft, true);
                        if (blank is UnityEngine.Object o)
                        {
                            o.name = f.Name;
                        }
                        f.SetValue(mb, blank);
                    }
                }
            }
        }
    }

    public static GameObject Find(string path)
    {
        // Splits off only the root name: "Canvas/MainPanel/SlotPanel" gives "Canvas" and
        // "MainPanel/SlotPanel". Leading and trailing slashes are trimmed first.
        string[] parts = path.Trim('/').Split('/', 2);
        foreach (GameObject root in EngineHost.Roots())
        {
            // Transform.Find also reaches inactive children. If several roots share a name, the
            // first one whose child path resolves wins.
            Transform t = root.name != parts[0] ? null : parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
            if (t != null)
            {
                return t.gameObject;
            }
        }
        return null;
    }
}
