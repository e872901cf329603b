// Stands in for UnityEngine.GameObject: components, activity (activeSelf/activeInHierarchy), layer, tag, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true, _dontDestroy, _placeholder, _registered, _destroying;
        internal int _layer;
        internal string _tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, true) { }
        public GameObject(string name, params Type[] components) : this(name, false, true)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool rect, bool register)
        {
            this.name = name;
            _transform = rect ? new RectTransform() : new Transform();
            _transform._gameObject = this;
            components.Add(_transform);
            if (register) EngineHost.Created(this);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = _transform; t != null; t = t._parent)
                    if (!t._gameObject._activeSelf) return false;
                return !_destroyed;
            }
        }
        public void SetActive(bool value)
        {
            if (_activeSelf == value || _destroyed) return;
            _activeSelf = value;
            EngineHost.HierarchyChanged(this);
        }
        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31 and reports an error for
        /// any other value.
        /// </summary>
        public int layer { get => _layer; set => _layer = value; }
        /// <summary>
        /// Any string is accepted and null becomes "Untagged"; Unity rejects a tag that is not
        /// defined in its Tag Manager and throws.
        /// </summary>
        public string tag { get => _tag; set => _tag = value ?? "Untagged"; }
        public bool isStatic { get; set; }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(_transform is RectTransform)) _transform.ReplaceWithRect();
                return _transform;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            var c = (Component)Serialization.NewInstance(type);
            c._gameObject = this;
            components.Add(c);
            if (!EngineHost.Loading && Serialization.IsProjectType(type)) Serialization.FillDefaults(c, false);
            EngineHost.Attach(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t && !c._destroyed) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c._destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (var c in components) if (c is T t && !c._destroyed) l.Add(t);
            return l.ToArray();
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            var own = GetComponent<T>();
            if (own != null) return own;
            foreach (var ch in _transform._children)
            {
                var r = ch._gameObject.GetComponentInChildren<T>(includeInactive);
                if (r != null) return r;
            }
            return default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(this, l, includeInactive);
            return l.ToArray();
        }
        static void Collect<T>(GameObject g, List<T> l, bool inactive)
        {
            if (!inactive && !g.activeInHierarchy) return;
            l.AddRange(g.GetComponents<T>());
            foreach (var ch in g._transform._children) Collect(ch._gameObject, l, inactive);
        }

        /// <summary>Calls the method (any visibility, 0 or 1 parameter) on every MonoBehaviour of the object, enabled or not.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // If no component has the method, nothing happens here, whereas Unity's default
            // RequireReceiver option logs an error.
            if (_destroyed) return;
            foreach (var c in components.ToArray())
            {
                if (c._destroyed || !(c is MonoBehaviour mb)) continue;
                var mi = mb.Info.ForMessage(methodName, value, out bool takesValue);
                if (mi != null) EngineHost.Invoke(mb, mi, takesValue ? new[] { value } : null);
            }
        }
    }
}
