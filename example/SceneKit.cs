/*
 * Builds scene objects for the scene builders and fills component fields the way a loaded scene
 * would hold them. Obj makes a named object, optionally parented and inactive. Add attaches a
 * component and applies the builder's settings. For script components only, it then replaces null
 * data fields with empty values and gives still-null public engine references a new child object
 * or asset. Prefab hands an object on to EngineHost.
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Helpers the scene builders use: objects, components with their fields filled as a scene holds them, prefabs.
public static class SceneKit
{
    /// <summary>
    /// Types from this assembly count as engine types, which tells engine components and references
    /// apart from script types.
    /// </summary>
    static readonly Assembly Engine = typeof(GameObject).Assembly;

    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the new object's local position, rotation and scale instead of its
        // world values.
        if (parent != null) go.transform.SetParent(parent, false);
        if (!active) go.SetActive(false);
        return go;
    }

    // AddComponent, then the builder's settings, then what the engine's serializer and the scene would give.
    public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        T c = go.AddComponent<T>();
        if (set != null) set(c);
        if (typeof(T).Assembly == Engine) return c; // only the scripts' fields are filled
        // This runs after set, so values the builder assigned are kept and only fields still null
        // get filled.
        FillData(c, 0);
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Value-type fields box to non-null and are skipped, as are fields that FillData just
            // filled.
            if (f.IsInitOnly || f.GetValue(c) != null) continue;
            object v = Fill(go, f.FieldType, f.Name);
            if (v != null) f.SetValue(c, v);
        }
        return c;
    }

    public static GameObject Prefab(GameObject go)
    {
        return EngineHost.MakePrefab(go);
    }

    // Null arrays, lists, strings and [Serializable] classes get empty ones, as the serializer does (nested too).
    static void FillData(object o, int depth)
    {
        // Depth starts at 0 on the component, so a class nesting its own type still gets instances
        // down to depth 5, but their fields stay null.
        if (o == null || depth > 4) return;
        foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.IsInitOnly) continue;
            Type t = f.FieldType;
            object v = f.GetValue(o);
            if (v == null)
            {
                if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)) v = Activator.CreateInstance(t);
                else if (t == typeof(string)) v = "";
                else if (IsData(t)) v = Activator.CreateInstance(t);
                if (v != null) f.SetValue(o, v);
            }
            if (v == null || t == typeof(string)) continue;
            // Only list elements that already exist are recursed into, because a list created
            // above is empty.
            if (IsData(t)) FillData(v, depth + 1);
            else if (v is IList list && !(v is UnityEngine.Object))
                foreach (object e in list) if (e != null && IsData(e.GetType())) FillData(e, depth + 1);
        }
    }

    static bool IsData(Type t)
    {
        // These checks (concrete, [Serializable], public parameterless constructor, not an engine
        // object, delegate or core-library type) make Activator.CreateInstance in FillData
        // succeed.
        return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsArray && t != typeof(string) && !typeof(UnityEngine.Object).IsAssignableFrom(t)
            && !typeof(Delegate).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null
            && t.Assembly != typeof(object).Assembly;
    }

    // A still-empty engine reference: a child named after the field carrying it, or a new asset.
    static object Fill(GameObject go, Type t, string name)
    {
        if (t == typeof(GameObject)) return Obj(name, go.transform);
        if (t == typeof(Transform) || t == typeof(RectTransform)) return Obj(name, go.transform).transform;
        // Script types and engine types that are not components or the listed assets stay null.
        if (t.Assembly != Engine || t.IsAbstract) return null;
        if (typeof(Component).IsAssignableFrom(t))
        {
            if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
            GameObject child = Obj(name, go.transform);
            Component c = child.GetComponent(t) ?? child.AddComponent(t);
            // A Button also gets an Image and a child Text, so it has a graphic and a label.
            if (t == typeof(Button))
            {
                if (child.GetComponent<Image>() == null) child.AddComponent<Image>();
                Obj("Text", child.transform).AddComponent<Text>();
            }
            return c;
        }
        if (t == typeof(AudioClip) || t == typeof(Sprite) || t == typeof(Texture) || t == typeof(Texture2D) || t == typeof(Material))
        {
            UnityEngine.Object a = NewAsset(t);
            if (a != null) a.name = name;
            return a;
        }
        return null;
    }

    static UnityEngine.Object NewAsset(Type t)
    {
        ConstructorInfo best = null;
        // Takes the constructor with the fewest parameters, private ones included; on a tie the
        // first one found is kept.
        foreach (ConstructorInfo ci in t.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            if (best == null || ci.GetParameters().Length < best.GetParameters().Length) best = ci;
        if (best == null) return null;
        ParameterInfo[] ps = best.GetParameters();
        object[] args = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
            args[i] = ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
        return (UnityEngine.Object)best.Invoke(args);
    }
}
