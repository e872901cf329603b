// The player's host: registers the scene set-ups, loads the title and runs typed command lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Drives the game from text. Start passes one save folder to Application.SetPaths, registers the
/// two scene set-ups, centres the pointer, loads the title scene and takes one step. Command splits
/// a typed line into a verb, a target and an optional rest. It then either feeds synthetic input
/// followed by EngineHost.Step calls, or reaches into live components by reflection. Targets
/// written as Type or Type#i are resolved by Find, which Click, SetField and GetField all share,
/// and their errors are caught in Command so a bad line does not end the session.
/// </summary>
public static class Host
{
    const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static void Start(string saveDir)
    {
        Directory.CreateDirectory(saveDir);
        Application.SetPaths(saveDir, saveDir);
        SceneManager.Register("TitleScene", TitleScene.Setup);
        SceneManager.Register("GameScene", GameScene.Setup);
        Input.HostMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f)); // the pointer rests mid-screen
        // LoadScene names a scene registered just above, so the registrations must come first.
        SceneManager.LoadScene("TitleScene");
        EngineHost.Step(1 / 60f);
    }

    // Runs one typed line; false on `quit`.
    public static bool Command(string line)
    {
        // Splitting into at most three parts keeps the rest of the line whole in parts[2], so "set
        // Menu.title Hello there" yields "set", "Menu.title" and "Hello there"; a null line is
        // treated as empty.
        var parts = (line ?? "").Trim().Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines whose first word starts with # do nothing and keep the session
        // running.
        if (parts.Length == 0 || parts[0].StartsWith("#")) return true;
        // A missing word, such as "click" with no target, throws IndexOutOfRangeException from
        // parts[1] and is printed by the catch below with the offending line.
        try
        {
            switch (parts[0].ToLowerInvariant())
            {
                case "quit":
                case "exit":
                    return false;
                case "click":
                    Click(parts[1], parts.Length > 2 ? parts[2] : null);
                    break;
                case "key":
                {
                    // Key names match KeyCode ignoring case. The press and the release are each
                    // followed by a step, so the key is down for one step and up for the next.
                    var k = (KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true);
                    Input.HostKey(k, true);
                    EngineHost.Step(1 / 60f);
                    Input.HostKey(k, false);
                    EngineHost.Step(1 / 60f);
                    break;
                }
                case "mouse":
                {
                    // This is re-split without the three-part limit because the command takes up
                    // to four words. For example, "mouse 100 200 down" moves to (100, 200),
                    // presses button 0 and steps once, while any other action word, or none, only
                    // moves.
                    var a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    var pos = new Vector3(F(a[1]), F(a[2]), 0f);
                    Input.HostMousePosition(pos);
                    string act = a.Length > 3 ? a[3].ToLowerInvariant() : "move";
                    if (act == "down") Input.HostMouseButton(0, true);
                    else if (act == "up") Input.HostMouseButton(0, false);
                    EngineHost.Step(1 / 60f);
                    break;
                }
                case "wheel":
                    Input.HostAxis("Wheel", F(parts[1])); // one notch for a frame
                    EngineHost.Step(1 / 60f);
                    break;
                case "wait":
                    EngineHost.Run(F(parts[1]));
                    break;
                case "scene":
                    Console.WriteLine("scene: " + SceneManager.ActiveScene);
                    break;
                case "set":
                    SetField(parts[1], parts.Length > 2 ? parts[2] : "");
                    break;
                case "get":
                    Console.WriteLine(parts[1] + " = " + Show(GetField(parts[1])));
                    break;
                default:
                    Console.WriteLine("unknown command: " + parts[0] + "  (click Type[#i].Method [arg] | key Name | mouse X Y down|up|move | wheel N | wait S | set Type[#i].inputField|slider value | get Type[#i].field | scene | quit)");
                    break;
            }
        }
        catch (Exception e)
        {
            // An exception out of the game's own handler is logged like the engine logs one; a bad command is just printed.
            if (e is TargetInvocationException t && t.InnerException != null) Debug.LogException(t.InnerException);
            else Console.WriteLine("[" + line.Trim() + "] " + e.GetType().Name + ": " + e.Message);
        }
        return true;
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same under every machine locale; a comma decimal
    /// such as "0,5" fails.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // "Type", "Type#i" (i = 0-based index among the live components of that class, in creation order).
    public static Component Find(string spec)
    {
        // "Button#2" gives index 2 and spec "Button"; a non-numeric suffix throws FormatException
        // from int.Parse.
        int index = -1;
        int hash = spec.IndexOf('#');
        if (hash >= 0)
        {
            index = int.Parse(spec.Substring(hash + 1));
            spec = spec.Substring(0, hash);
        }
        // Exact class-name matches win, and subclasses are matched by a base type's name only when
        // there are none. The index i counts in the order EngineHost.Live yields.
        var all = EngineHost.Live<Component>().Where(c => c != null && c.GetType().Name == spec).ToList();
        if (all.Count == 0)
            all = EngineHost.Live<Component>().Where(c => c != null && IsA(c.GetType(), spec)).ToList();
        if (all.Count == 0) throw new Exception("no live component " + spec);
        if (index >= 0)
        {
            if (index >= all.Count) throw new Exception(spec + "#" + index + ": only " + all.Count + " live");
            return all[index];
        }
        // The first active one; a button may also call into a hidden panel (as a uGUI listener can), so else the first live one.
        return all.FirstOrDefault(c => c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled)) ?? all[0];
    }

    /// <summary>
    /// Checks the type itself and then each base type by short name, without namespace.
    /// </summary>
    static bool IsA(Type t, string name)
    {
        for (; t != null; t = t.BaseType) if (t.Name == name) return true;
        return false;
    }

    static (Component, string) Split(string spec)
    {
        // LastIndexOf makes only the final segment the member, and the rest, including any #i,
        // goes to Find: "Menu#1.Open" gives Find("Menu#1") and "Open".
        int dot = spec.LastIndexOf('.');
        if (dot < 0) throw new Exception("expected Type.Member, got " + spec);
        return (Find(spec.Substring(0, dot)), spec.Substring(dot + 1));
    }

    static void Click(string spec, string arg)
    {
        var (target, name) = Split(spec);
        int argc = arg == null ? 0 : 1;
        MethodInfo m = null;
        // Walking declared-only methods from the concrete class upward picks the most derived
        // method with the right name and arity, including private ones in base classes. Among
        // same-arity overloads the first found is used, and only methods with zero or one
        // parameter can be clicked.
        for (var t = target.GetType(); t != null && m == null; t = t.BaseType)
            m = t.GetMethods(Flags | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
        if (m == null) throw new Exception(target.GetType().Name + " has no method " + name + " with " + argc + " parameter(s)");
        // The single argument string is converted to the parameter's type by Parse.
        var args = argc == 0 ? null : new[] { Parse(arg, m.GetParameters()[0].ParameterType) };
        m.Invoke(target, args);
        EngineHost.Step(1 / 60f);
    }

    static object Parse(string s, Type t)
    {
        // bool.Parse accepts true or false in any case, and enums match by name ignoring case.
        // Other types go through Convert.ChangeType, which throws when it cannot convert.
        if (t == typeof(string)) return s;
        if (t == typeof(int)) return int.Parse(s, CultureInfo.InvariantCulture);
        if (t == typeof(float)) return F(s);
        if (t == typeof(double)) return double.Parse(s, CultureInfo.InvariantCulture);
        if (t == typeof(bool)) return bool.Parse(s);
        if (t.IsEnum) return Enum.Parse(t, s, true);
        return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    static FieldInfo Field(Type t, string name)
    {
        // DeclaredOnly with a walk over base types is needed because GetField on a derived type
        // does not return private fields declared in its bases. The nearest declaration wins, and
        // null means no class in the chain declares it.
        for (; t != null; t = t.BaseType)
        {
            var f = t.GetField(name, Flags | BindingFlags.DeclaredOnly);
            if (f != null) return f;
        }
        return null;
    }

    // `set Type.field value`: a field holding a widget sets the widget's text (InputField, Text) or value (Scrollbar, Slider);
    // otherwise the field itself gets the parsed value.
    static void SetField(string spec, string value)
    {
        var (target, name) = Split(spec);
        var f = Field(target.GetType(), name) ?? throw new Exception(target.GetType().Name + " has no field " + name);
        // Only what a user can type or drag: an input field's text, a slider's or scrollbar's value.
        var cur = f.GetValue(target);
        // A string text property is looked up first, then a float value property, so "set
        // Menu.volume 0.5" sets a slider to 0.5. Fields holding anything other than the three
        // widget types throw.
        var p = cur is InputField || cur is Slider || cur is Scrollbar
            ? cur.GetType().GetProperty("text", typeof(string)) ?? cur.GetType().GetProperty("value", typeof(float)) : null;
        if (p == null) throw new Exception(name + " is not an input field, slider or scrollbar");
        p.SetValue(cur, Parse(value, p.PropertyType));
    }

    // `get A.b.c`: A is a live component (Type or Type#i) or a type, namespaced or not (static members); then fields/properties.
    static object GetField(string spec)
    {
        var parts = spec.Split('.');
        string first = parts[0].Split('#')[0];
        object cur = null;
        Type t = null;
        int next = 1;
        // When no live component has exactly the first segment's class name, longer dotted
        // prefixes are tried as type names first: for "A.B.C" it tries "A.B", then "A". The whole
        // spec is never tried, so at least one member segment always remains.
        if (!EngineHost.Live<Component>().Any(c => c != null && c.GetType().Name == first))
            for (int k = parts.Length - 1; k >= 1 && t == null; k--)
            {
                string name = string.Join(".", parts, 0, k);
                // Assembly.GetType needs the full name, so a namespaced type must be written out
                // with its namespace.
                t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(x => x != null);
                next = k;
            }
        // With no type found, the first segment, including any #i, is resolved as a live component
        // by Find.
        if (t == null) { cur = Find(parts[0]); t = cur.GetType(); next = 1; }
        for (int i = next; i < parts.Length; i++)
        {
            // "name[i]" indexes an array or list.
            string member = parts[i];
            int index = -1, br = member.IndexOf('[');
            // "items[3]" gives index 3 and member "items".
            if (br > 0) { index = int.Parse(member.Substring(br + 1).TrimEnd(']')); member = member.Substring(0, br); }
            var flags = Flags | BindingFlags.Static;
            // Instance fields anywhere in the chain come first, then fields of t including static
            // ones, then properties; for a static member cur is still null, which GetValue needs.
            var f = Field(t, member) ?? t.GetField(member, flags);
            if (f != null) cur = f.GetValue(cur);
            else
            {
                var p = t.GetProperty(member, flags) ?? throw new Exception(t.Name + " has no member " + member);
                cur = p.GetValue(cur);
            }
            // An indexed value must implement IList. A null at any step ends the walk with null,
            // and t follows the runtime type so later members are found on the actual object's
            // class.
            if (cur != null && index >= 0) cur = ((System.Collections.IList)cur)[index];
            if (cur == null) return null;
            t = cur.GetType();
        }
        return cur;
    }

    static string Show(object v)
    {
        // The order matters. Strings are quoted, and any object with a string text property prints
        // that text rather than its name. Other components print name and active state,
        // collections print recursively as [a, b], and numbers use the invariant culture.
        if (v == null) return "null";
        if (v is string s) return "\"" + s + "\"";
        var textProp = v.GetType().GetProperty("text", typeof(string));
        if (textProp != null) return "\"" + textProp.GetValue(v) + "\"";
        if (v is Component c) return c.name + (c.gameObject.activeInHierarchy ? " (active)" : " (inactive)");
        if (v is System.Collections.IEnumerable e)
            return "[" + string.Join(", ", e.Cast<object>().Select(Show)) + "]";
        if (v is GameObject go) return go.name + (go.activeInHierarchy ? " (active)" : " (inactive)");
        return Convert.ToString(v, CultureInfo.InvariantCulture);
    }
}
