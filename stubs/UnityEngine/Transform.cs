// Stands in for UnityEngine.Transform and RectTransform: hierarchy, local/world position, rotation, scale, sibling order.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 _lp;
        internal Quaternion _lr = Quaternion.identity;
        internal Vector3 _ls = Vector3.one;
        internal Transform _parent;
        internal List<Transform> _children = new List<Transform>();

        public Vector3 localPosition { get => _lp; set => _lp = value; }
        public Quaternion localRotation { get => _lr; set => _lr = value; }
        public Vector3 localScale { get => _ls; set => _ls = value; }
        public Vector3 localEulerAngles { get => _lr.eulerAngles; set => _lr = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => _parent == null ? _lp : _parent.TransformPoint(_lp);
            set => _lp = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? _lr : _parent.rotation * _lr;
            set => _lr = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        /// <summary>
        /// Scales multiply per axis and rotation is ignored; Unity's lossyScale comes from the
        /// world matrix, so under a rotated, non-uniformly scaled parent it differs from this
        /// product.
        /// </summary>
        public Vector3 lossyScale => _parent == null ? _ls : Vector3.Scale(_parent.lossyScale, _ls);

        public Vector3 TransformPoint(Vector3 p)
        {
            for (var t = this; t != null; t = t._parent)
                p = t._lp + t._lr * new Vector3(t._ls.x * p.x, t._ls.y * p.y, t._ls.z * p.z);
            return p;
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (_parent != null) p = _parent.InverseTransformPoint(p);
            p = Quaternion.Inverse(_lr) * (p - _lp);
            return new Vector3(D(p.x, _ls.x), D(p.y, _ls.y), D(p.z, _ls.z));
        }
        static float D(float a, float b) => b == 0 ? 0 : a / b;

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
        /// <summary>
        /// Only direct children are searched, by exact name, so a path such as "a/b" gives null
        /// here; Unity's Transform.Find also follows a slash-separated path down the hierarchy.
        /// </summary>
        public Transform Find(string n)
        {
            foreach (var c in _children) if (c.name == n) return c;
            return null;
        }
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t._parent) if (t == p) return true; return false; }
        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p == _parent) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Cannot make a transform a child of itself or of its own child."); return; }
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                if (p != null) { var ps = p.lossyScale; _ls = new Vector3(D(ws.x, ps.x), D(ws.y, ps.y), D(ws.z, ps.z)); }
                else _ls = ws;
            }
            if (_gameObject != null && _gameObject._registered) EngineHost.HierarchyChanged(_gameObject);
        }
        // Moves the transform under p (last sibling) without touching its local values or sending messages.
        internal void SetParentRaw(Transform p)
        {
            Siblings()?.Remove(this);
            _parent = p;
            if (p != null) p._children.Add(this);
            else if (_gameObject != null && _gameObject._registered) EngineHost.roots.Add(this);
        }
        List<Transform> Siblings() => _parent != null ? _parent._children : (_gameObject != null && _gameObject._registered ? EngineHost.roots : null);

        public int GetSiblingIndex() { var s = Siblings(); return s == null ? 0 : s.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            var s = Siblings(); if (s == null) return;
            s.Remove(this);
            s.Insert(index < 0 ? 0 : index > s.Count ? s.Count : index, this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() { var s = Siblings(); if (s != null) SetSiblingIndex(s.Count); }

        internal void ReplaceWithRect()
        {
            var r = new RectTransform { _gameObject = _gameObject, _lp = _lp, _lr = _lr, _ls = _ls, _parent = _parent, _children = _children };
            foreach (var c in _children) c._parent = r;
            var s = Siblings();
            if (s != null) s[s.IndexOf(this)] = r;
            var comps = _gameObject.components;
            comps[comps.IndexOf(this)] = r;
            _gameObject._transform = r;
            _destroyed = true;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
    }
}
