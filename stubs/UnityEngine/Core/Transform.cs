// Stand-in for the Unity engine (UnityEngine.Transform, RectTransform): the hierarchy with real position/rotation/scale math.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;

        internal Transform()
        {
        }

        internal virtual void CopyLocalValues(Transform other)
        {
            _localPosition = other._localPosition;
            _localRotation = other._localRotation;
            _localScale = other._localScale;
        }

        internal void CopyFrom(Transform other)
        {
            CopyLocalValues(other);
            _parent = other._parent;
            _children.AddRange(other._children);
            foreach (Transform child in _children)
            {
                child._parent = this;
            }
            if ((object)_parent != null)
            {
                _parent._children[_parent._children.IndexOf(other)] = this;
            }
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while ((object)t._parent != null)
                {
                    t = t._parent;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return _children.Count; }
        }

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 position
        {
            get { return (object)_parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { localPosition = (object)_parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)_parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { localRotation = (object)_parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return (object)_parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, _parent))
            {
                return;
            }
            for (Transform t = p; (object)t != null; t = t._parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot make a transform a child of itself.");
                    return;
                }
            }
            RectTransform rectTransform = this as RectTransform;
            Vector2 anchored = (object)rectTransform != null ? rectTransform.anchoredPosition : Vector2.zero;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            if ((object)_parent != null)
            {
                _parent._children.Remove(this);
            }
            _parent = p;
            if ((object)p != null)
            {
                p._children.Add(this);
                if (p.gameObject._isAsset != gameObject._isAsset)
                {
                    SetAssetFlag(p.gameObject._isAsset);
                }
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = (object)p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
            }
            else if ((object)rectTransform != null)
            {
                rectTransform.anchoredPosition = anchored;
            }
            EngineLoop.RefreshActive(gameObject);
        }

        private void SetAssetFlag(bool isAsset)
        {
            gameObject._isAsset = isAsset;
            foreach (Transform child in _children)
            {
                child.SetAssetFlag(isAsset);
            }
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= _children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return _children[index];
        }

        public int GetSiblingIndex()
        {
            return (object)_parent == null ? EngineLoop.RootIndex(this) : _parent._children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if ((object)_parent == null)
            {
                return;
            }
            List<Transform> list = _parent._children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; (object)t != null; t = t._parent)
            {
                if (ReferenceEquals(t, parent))
                {
                    return true;
                }
            }
            return false;
        }

        public Transform Find(string n)
        {
            if (n == null)
            {
                return null;
            }
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform child in current._children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if ((object)next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public IEnumerator GetEnumerator()
        {
            return _children.ToArray().GetEnumerator();
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 r = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
            return (object)_parent == null ? r : _parent.TransformPoint(r);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = (object)_parent == null ? p : _parent.InverseTransformPoint(p);
            local = Quaternion.Inverse(_localRotation) * (local - _localPosition);
            return new Vector3(Div(local.x, _localScale.x), Div(local.y, _localScale.y), Div(local.z, _localScale.z));
        }

        public void Rotate(Vector3 axis, float angle)
        {
            Rotate(axis, angle, Space.Self);
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self)
            {
                localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);
            }
            else
            {
                rotation = Quaternion.AngleAxis(angle, axis) * rotation;
            }
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 0f)
            {
                rotation = Quaternion.LookRotation(d, worldUp);
            }
        }
    }

    public sealed class RectTransform : Transform
    {
        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 _sizeDelta = new Vector2(100f, 100f);
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);

        internal override void CopyLocalValues(Transform other)
        {
            base.CopyLocalValues(other);
            RectTransform rt = other as RectTransform;
            if ((object)rt != null)
            {
                _anchorMin = rt._anchorMin;
                _anchorMax = rt._anchorMax;
                _sizeDelta = rt._sizeDelta;
                _pivot = rt._pivot;
            }
        }

        private Rect ParentRect
        {
            get
            {
                RectTransform p = _parent as RectTransform;
                if ((object)p != null)
                {
                    return p.rect;
                }
                return new Rect(-Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height);
            }
        }

        private Vector2 AnchorReference
        {
            get
            {
                Rect pr = ParentRect;
                Vector2 a = new Vector2(_anchorMin.x + (_anchorMax.x - _anchorMin.x) * _pivot.x, _anchorMin.y + (_anchorMax.y - _anchorMin.y) * _pivot.y);
                return new Vector2(pr.xMin + pr.width * a.x, pr.yMin + pr.height * a.y);
            }
        }

        public Vector2 anchorMin
        {
            get { return _anchorMin; }
            set { Vector2 ap = anchoredPosition; _anchorMin = value; anchoredPosition = ap; }
        }

        public Vector2 anchorMax
        {
            get { return _anchorMax; }
            set { Vector2 ap = anchoredPosition; _anchorMax = value; anchoredPosition = ap; }
        }

        public Vector2 pivot
        {
            get { return _pivot; }
            set { _pivot = value; }
        }

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 reference = AnchorReference;
                return new Vector2(_localPosition.x - reference.x, _localPosition.y - reference.y);
            }
            set
            {
                Vector2 reference = AnchorReference;
                localPosition = new Vector3(value.x + reference.x, value.y + reference.y, _localPosition.z);
            }
        }

        public Rect rect
        {
            get
            {
                Rect pr = ParentRect;
                Vector2 size = new Vector2(pr.width * (_anchorMax.x - _anchorMin.x) + _sizeDelta.x, pr.height * (_anchorMax.y - _anchorMin.y) + _sizeDelta.y);
                return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
            }
        }
    }

    public class UnityException : Exception
    {
        public UnityException()
        {
        }

        public UnityException(string message)
            : base(message)
        {
        }
    }
}
