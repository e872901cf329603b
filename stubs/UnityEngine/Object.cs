// Stands in for UnityEngine.Object: destroyed-is-null comparison, name, Instantiate (deep copy), DestroyImmediate, DontDestroyOnLoad.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        internal readonly int _id = ++s_nextId;
        internal bool _destroyed;
        string _name = "";

        public virtual string name { get => _name; set => _name = value ?? ""; }
        public int GetInstanceID() => _id;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && _destroyed;
        }
        public override int GetHashCode() => _id;
        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, true, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, false, position, rotation);
        public static Object Instantiate(Object original) => Clone(original, null, true, null, null);

        // Copies the object, its children and components (serialized fields; references that point
        // inside the copied hierarchy are remapped into the copy), then places it and wakes it.
        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // Assets (Material, Sprite, ScriptableObject, ...): a field-by-field copy.
                var copy = (Object)Serialization.NewInstance(original.GetType());
                Serialization.CopyFields(original, copy, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var order = new List<GameObject>();
            GameObject root = CloneTree(srcGo, map, order);
            root.name = srcGo.name + "(Clone)";
            foreach (var kv in map)
                if (kv.Key is Component c && !(c is Transform)) Serialization.CopyFields(c, kv.Value, map);
            Transform rt = root.transform, st = srcGo.transform;
            if (parent != null)
            {
                rt.SetParentRaw(parent); // the copy keeps the original's local values
                if (worldStays && !pos.HasValue)
                {
                    rt.position = st.position; rt.rotation = st.rotation;
                    Vector3 ls = st.lossyScale, ps = parent.lossyScale;
                    rt._ls = new Vector3(ps.x != 0 ? ls.x / ps.x : 0, ps.y != 0 ? ls.y / ps.y : 0, ps.z != 0 ? ls.z / ps.z : 0);
                }
            }
            else
            {
                rt._lp = st.position; rt._lr = st.rotation;
            }
            if (pos.HasValue) rt.position = pos.Value;
            if (rot.HasValue) rt.rotation = rot.Value;
            foreach (var go in order) EngineHost.Created(go);
            foreach (var go in order)
                foreach (var c in go.components.ToArray()) EngineHost.Attach(c);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> order)
        {
            var go = new GameObject(src.name, src.transform is RectTransform, false);
            order.Add(go);
            map[src] = go;
            go._activeSelf = src._activeSelf; go._layer = src._layer; go._tag = src._tag;
            Transform s = src.transform, d = go.transform;
            map[s] = d;
            d._lp = s._lp; d._lr = s._lr; d._ls = s._ls;
            if (s is RectTransform sr) Serialization.CopyFields(sr, d, null);
            foreach (var c in src.components)
            {
                if (c is Transform || c._destroyed) continue;
                var nc = (Component)Serialization.NewInstance(c.GetType());
                nc._gameObject = go;
                if (c is Behaviour b) ((Behaviour)nc)._enabled = b._enabled;
                if (c is Animator an) ((Animator)nc)._clock.CopyEvents(an._clock);
                else if (c is Animation am) ((Animation)nc)._clock.CopyEvents(am._clock);
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in s._children)
            {
                var cc = CloneTree(child.gameObject, map, order);
                cc.transform.SetParentRaw(d);
            }
            return go;
        }

        // ---- Destroy ----
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) EngineHost.DestroyNow((GameObject)obj); }

        /// <summary>The live components of type T on active objects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only components are searched, so a T that is not a Component, such as GameObject,
            // gives an empty array here; Unity also finds active GameObjects this way.
            var l = new System.Collections.Generic.List<T>();
            foreach (var c in EngineHost.Live<Component>())
                if (c is T t && c.gameObject.activeInHierarchy) l.Add(t);
            return l.ToArray();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go._dontDestroy = true;
        }
    }
}
