// Stand-in for the Unity engine's value types: Vector3, Color, Color32, Rect, Resolution, Mathf and KeyCode.
using System;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }

		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }

		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y + z * z); } }

		/// <summary>
		/// There is no clamping here, so t outside 0..1 extrapolates. Unity's Lerp clamps t to that
		/// range.
		/// </summary>
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t)
		{
			return a + (b - a) * t;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator * (Vector3 a, float d)
		{
			return new Vector3 (a.x * d, a.y * d, a.z * d);
		}

		// Approximate, as in Unity.
		public static bool operator == (Vector3 a, Vector3 b)
		{
			return (a - b).magnitude < 1e-5f;
		}

		public static bool operator != (Vector3 a, Vector3 b)
		{
			return !(a == b);
		}

		/// <summary>
		/// Equality here is approximate, unlike Unity, where Equals compares the components
		/// exactly.
		/// </summary>
		public override bool Equals (object o)
		{
			return o is Vector3 && this == (Vector3)o;
		}

		public override int GetHashCode ()
		{
			return x.GetHashCode () ^ y.GetHashCode () ^ z.GetHashCode ();
		}

		public override string ToString ()
		{
			return string.Format ("({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color (1, 1, 1); } }

		public override string ToString ()
		{
			return string.Format ("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32 (byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color (Color32 c)
		{
			return new Color (c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}

		/// <summary>
		/// There is no clamping here, so a component above 1 or below 0 gives an unspecified byte.
		/// Unity clamps each component to 0..1 first.
		/// </summary>
		public static implicit operator Color32 (Color c)
		{
			return new Color32 ((byte)Math.Round (c.r * 255), (byte)Math.Round (c.g * 255), (byte)Math.Round (c.b * 255), (byte)Math.Round (c.a * 255));
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public bool Contains (Vector3 point)
		{
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}

		public override string ToString ()
		{
			return string.Format ("(x:{0}, y:{1}, width:{2}, height:{3})", x, y, width, height);
		}
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Mathf
	{
		public static float PingPong (float t, float length)
		{
			// For negative t the remainder is negative, so results fall outside 0..length. Unity's
			// PingPong stays in range.
			float r = t % (2 * length);
			return length - Math.Abs (r - length);
		}

		public static int FloorToInt (float f)
		{
			return (int)Math.Floor (f);
		}
	}

	/// <summary>
	/// The values here run from 0 in order, unlike Unity, where each key has its own code (Space is
	/// 32).
	/// </summary>
	public enum KeyCode
	{
		None,
		Space,
		Escape,
		Alpha1,
		Alpha2,
		Alpha3,
		Alpha4
	}
}
