// Stands in for Unity's serializer: which fields are serialized, Instantiate's field copy with reference remapping, defaults after scene load, and the cached message lookup.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Assembly s_stubs = typeof(Object).Assembly;
        static readonly HashSet<Type> s_core = new HashSet<Type> { typeof(Object), typeof(GameObject), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject) };
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_serializable = new Dictionary<Type, bool>();
        const BindingFlags Decl = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static bool IsProjectType(Type t) => t.Assembly != s_stubs;
        public static object NewInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        /// <summary>The fields Unity would serialize. Project types: public or [SerializeField], not
        /// [NonSerialized]/readonly, of a serializable type. Stand-in types (their state is native in
        /// Unity): every field of a serializable type, whatever its visibility.</summary>
        public static FieldInfo[] Fields(Type type)
        {
            if (s_fields.TryGetValue(type, out var r)) return r;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (s_core.Contains(t)) continue;
                bool project = IsProjectType(t);
                foreach (var f in t.GetFields(Decl))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (project && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (IsSerializable(f.FieldType)) list.Add(f);
                }
            }
            return s_fields[type] = list.ToArray();
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static Type Element(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        public static bool IsSerializable(Type t)
        {
            if (s_serializable.TryGetValue(t, out var r)) return r;
            s_serializable[t] = false; // guards recursion
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) r = true;
            else if ((t.IsArray && t.GetArrayRank() == 1) || IsList(t))
            {
                var e = Element(t);
                r = !e.IsArray && !IsList(e) && IsSerializable(e);
            }
            else if (t.IsValueType) r = t.Assembly == s_stubs || (IsUserSerializable(t) && !t.IsGenericType);
            else r = IsUserSerializable(t) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t);
            return s_serializable[t] = r;
        }
        static bool IsUserSerializable(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System");
        static bool IsPlainSerializableClass(Type t) => !t.IsValueType && t != typeof(string) && !t.IsArray && !IsList(t) && !typeof(Object).IsAssignableFrom(t) && IsSerializable(t);

        // ---- Instantiate ----
        public static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }
        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map != null && map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (t.IsArray)
            {
                var a = (Array)v; var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return n;
            }
            if (IsList(t))
            {
                var l = (IList)v; var n = (IList)Activator.CreateInstance(t);
                foreach (var e in l) n.Add(CopyValue(e, map, depth));
                return n;
            }
            if (t.IsValueType && t.Assembly == s_stubs) return v;
            if (depth >= 7) return null;
            var copy = NewInstance(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        // ---- Defaults as after Unity's deserialization ----
        /// <summary>Null serialized fields of a project component: string → "", list/array → empty,
        /// [Serializable] class → new instance; with placeholders, art references get blank stand-ins.</summary>
        public static void FillDefaults(object target, bool placeholders, int depth = 0)
        {
            foreach (var f in Fields(target.GetType()))
            {
                if (!IsProjectType(f.DeclaringType)) continue;
                var v = f.GetValue(target);
                if (v != null)
                {
                    if (IsPlainSerializableClass(v.GetType()) && depth < 7) FillDefaults(v, placeholders, depth + 1);
                    continue;
                }
                // A [HideInInspector] field can't be set in a scene, so it keeps null there: no placeholder.
                var nv = DefaultFor(f.FieldType, f.Name, placeholders && !f.IsDefined(typeof(HideInInspector), true), depth);
                if (nv != null) f.SetValue(target, nv);
            }
        }
        static object DefaultFor(Type t, string name, bool placeholders, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t)) return Activator.CreateInstance(t);
            if (typeof(Object).IsAssignableFrom(t)) return placeholders ? Placeholder(t, name) : null;
            if (IsPlainSerializableClass(t) && depth < 7)
            {
                var inst = NewInstance(t);
                FillDefaults(inst, placeholders, depth + 1);
                return inst;
            }
            return null;
        }

        /// <summary>A blank stand-in for missing art or a scene widget: a new active root GameObject named
        /// after the field carrying the component, or a blank asset. Project types are never made.</summary>
        public static Object Placeholder(Type t, string name)
        {
            // Unity leaves an unassigned reference null and makes no object for it; this stub
            // instead builds a new root GameObject, a component on one, or a bare asset, named
            // after the field.
            if (IsProjectType(t) || t.IsAbstract) return null;
            if (t == typeof(GameObject)) return new GameObject(name) { _placeholder = true };
            if (typeof(Component).IsAssignableFrom(t))
            {
                var go = new GameObject(name, t == typeof(RectTransform), true) { _placeholder = true };
                return t == typeof(Transform) || t == typeof(RectTransform) ? go.transform : go.AddComponent(t);
            }
            var o = (Object)NewInstance(t);
            o.name = name;
            return o;
        }
    }

    /// <summary>Per-type cache of the script's message methods (most-derived declaration, any visibility).</summary>
    internal sealed class ScriptInfo
    {
        static readonly Dictionary<Type, ScriptInfo> s_cache = new Dictionary<Type, ScriptInfo>();
        readonly Type _type;
        readonly Dictionary<string, MethodInfo[]> _byName = new Dictionary<string, MethodInfo[]>();
        public readonly MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy;

        public static ScriptInfo Get(Type t)
        {
            if (!s_cache.TryGetValue(t, out var i)) s_cache[t] = i = new ScriptInfo(t);
            return i;
        }
        ScriptInfo(Type t)
        {
            _type = t;
            Awake = Find0("Awake"); OnEnable = Find0("OnEnable"); Start = Find0("Start"); Update = Find0("Update");
            LateUpdate = Find0("LateUpdate"); OnDisable = Find0("OnDisable"); OnDestroy = Find0("OnDestroy");
        }
        MethodInfo Find0(string n) { foreach (var m in Methods(n)) if (m.GetParameters().Length == 0) return m; return null; }

        public MethodInfo[] Methods(string name)
        {
            if (_byName.TryGetValue(name, out var r)) return r;
            var list = new List<MethodInfo>();
            for (var t = _type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
                    if (!list.Exists(x => SameParams(x, m))) list.Add(m); // a more derived declaration wins
                }
            return _byName[name] = list.ToArray();
        }
        static bool SameParams(MethodInfo a, MethodInfo b)
        {
            var pa = a.GetParameters(); var pb = b.GetParameters();
            return pa.Length == pb.Length && (pa.Length == 0 || pa[0].ParameterType == pb[0].ParameterType);
        }
        /// <summary>The overload SendMessage would call: one parameter accepting the value, else none.</summary>
        readonly Dictionary<(string, Type), (MethodInfo, bool)> _messages = new Dictionary<(string, Type), (MethodInfo, bool)>();
        /// <summary>Cached ForMessage: the method and whether it takes the value.</summary>
        public MethodInfo ForMessage(string name, object value, out bool takesValue)
        {
            var key = (name, value?.GetType());
            if (!_messages.TryGetValue(key, out var r))
            {
                var m = ForMessage(name, value);
                _messages[key] = r = (m, m != null && m.GetParameters().Length == 1);
            }
            takesValue = r.Item2;
            return r.Item1;
        }
        public MethodInfo ForMessage(string name, object value)
        {
            MethodInfo zero = null, one = null;
            foreach (var m in Methods(name))
            {
                var ps = m.GetParameters();
                if (ps.Length == 0) zero ??= m;
                else if (one == null && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) one = m;
            }
            return one ?? zero;
        }
    }
}
