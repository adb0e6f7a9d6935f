// Stands in for the Unity engine, which can't run here: its value types and maths.
using System;

namespace UnityEngine
{
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float _r, float _g, float _b) : this(_r, _g, _b, 1)
		{
		}

		public Color(float _r, float _g, float _b, float _a)
		{
			r = _r;
			g = _g;
			b = _b;
			a = _a;
		}

		public static Color white {
			get { return new Color(1, 1, 1); }
		}

		public static Color black {
			get { return new Color(0, 0, 0); }
		}

		// Exact comparison, so that it agrees with the Dictionary keys.
		public static bool operator ==(Color _lhs, Color _rhs)
		{
			// Unity's Color == lets very small differences count as equal; this one compares
			// exactly.
			return _lhs.r == _rhs.r && _lhs.g == _rhs.g && _lhs.b == _rhs.b && _lhs.a == _rhs.a;
		}

		public static bool operator !=(Color _lhs, Color _rhs)
		{
			return !(_lhs == _rhs);
		}

		public override bool Equals(object _other)
		{
			return _other is Color color && this == color;
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(r, g, b, a);
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float _x, float _y, float _z)
		{
			x = _x;
			y = _y;
			z = _z;
		}

		public static Vector3 zero {
			get { return new Vector3(0, 0, 0); }
		}

		public static Vector3 one {
			get { return new Vector3(1, 1, 1); }
		}

		public static Vector3 operator +(Vector3 _lhs, Vector3 _rhs)
		{
			return new Vector3(_lhs.x + _rhs.x, _lhs.y + _rhs.y, _lhs.z + _rhs.z);
		}
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float _x, float _y)
		{
			x = _x;
			y = _y;
		}
	}

	public static class Mathf
	{
		public static float Abs(float _value)
		{
			return Math.Abs(_value);
		}
	}
}
