// Scene set-up helpers: create objects, set serialized fields by reflection, load data tables.
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Builds scenes in code. Obj and Add create objects under an optional parent, Set and Get access
/// fields by name, including private ones of base classes, and Table loads a ScriptableObject from
/// JSON under the project root found once by Root.
/// </summary>
public static class SceneKit
{
    const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // Passing false keeps the object's local transform as created rather than preserving its
        // world position.
        if (parent != null) go.transform.SetParent(parent, false);
        if (!active) go.SetActive(false);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        var go = Obj(name, parent, active);
        // If the new object already carries a T, that one is returned instead of adding another.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    static FieldInfo Find(Type t, string field)
    {
        // DeclaredOnly plus this walk is needed because GetField on a derived type does not return
        // private fields declared in a base class; the nearest declaration wins.
        for (; t != null; t = t.BaseType)
        {
            var f = t.GetField(field, Flags);
            if (f != null) return f;
        }
        return null;
    }

    public static void Set(object target, string field, object value)
    {
        var f = Find(target.GetType(), field)
            ?? throw new MissingFieldException(target.GetType().Name, field);
        f.SetValue(target, value);
    }

    public static object Get(object target, string field)
    {
        var f = Find(target.GetType(), field)
            ?? throw new MissingFieldException(target.GetType().Name, field);
        return f.GetValue(target);
    }

    static string Source([System.Runtime.CompilerServices.CallerFilePath] string path = "") => path;

    static string _root;
    public static string Root
    {
        get
        {
            if (_root != null) return _root;
            var d = new DirectoryInfo(AppContext.BaseDirectory);
            while (d != null && !File.Exists(Path.Combine(d.FullName, "Game.csproj"))) d = d.Parent;
            if (d == null) d = new DirectoryInfo(Path.GetDirectoryName(Source())).Parent;
            _root = d?.FullName ?? throw new DirectoryNotFoundException("no folder holding Game.csproj above " + AppContext.BaseDirectory);
            return _root;
        }
    }

    // IncludeFields as the tables are plain serialized fields; objects with non-public constructors are made by reflection.
    static readonly JsonSerializerOptions Json = new JsonSerializerOptions
    {
        IncludeFields = true,
        TypeInfoResolver = new System.Text.Json.Serialization.Metadata.DefaultJsonTypeInfoResolver
        {
            Modifiers =
            {
                ti =>
                {
                    // Each concrete class without a factory gets one that calls
                    // Activator.CreateInstance with nonPublic true, so private parameterless
                    // constructors work.
                    if (ti.Kind == System.Text.Json.Serialization.Metadata.JsonTypeInfoKind.Object && ti.CreateObject == null
                        && !ti.Type.IsAbstract && !ti.Type.IsValueType)
                    {
                        var t = ti.Type;
                        ti.CreateObject = () => Activator.CreateInstance(t, true);
                    }
                }
            }
        }
    };

    public static T Table<T>(string name) where T : ScriptableObject
    {
        // Table<T>("items") reads data/items.json under Root. A file holding only null yields an
        // empty instance, and the object is named after the table.
        var text = File.ReadAllText(Path.Combine(Root, "data", name + ".json"));
        var t = (T)JsonSerializer.Deserialize(text, typeof(T), Json);
        if (t == null) t = (T)Activator.CreateInstance(typeof(T), true);
        t.name = name;
        return t;
    }
}
