// Stand-in for the Unity engine (UnityEngine.Rect): an axis-aligned 2D rectangle.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Rect : IEquatable<Rect>
    {
        private float _x;
        private float _y;
        private float _width;
        private float _height;

        public Rect(float x, float y, float width, float height)
        {
            _x = x;
            _y = y;
            _width = width;
            _height = height;
        }

        public float width { get { return _width; } set { _width = value; } }
        public float height { get { return _height; } set { _height = value; } }

        public Vector2 position
        {
            get { return new Vector2(_x, _y); }
            set { _x = value.x; _y = value.y; }
        }

        public Vector2 size
        {
            get { return new Vector2(_width, _height); }
            set { _width = value.x; _height = value.y; }
        }

        public float xMin
        {
            get { return Math.Min(_x, _x + _width); }
            set { float old = xMax; _x = value; _width = old - _x; }
        }

        public float yMin
        {
            get { return Math.Min(_y, _y + _height); }
            set { float old = yMax; _y = value; _height = old - _y; }
        }

        public float xMax
        {
            get { return Math.Max(_x, _x + _width); }
            set { _width = value - _x; }
        }

        public float yMax
        {
            get { return Math.Max(_y, _y + _height); }
            set { _height = value - _y; }
        }

        public bool Equals(Rect other)
        {
            return _x == other._x && _y == other._y && _width == other._width && _height == other._height;
        }

        public override bool Equals(object other) { return other is Rect && Equals((Rect)other); }
        public override int GetHashCode() { return _x.GetHashCode() ^ (_width.GetHashCode() << 2) ^ (_y.GetHashCode() >> 2) ^ (_height.GetHashCode() >> 1); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", _x, _y, _width, _height);
        }
    }
}
