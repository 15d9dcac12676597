// Stand-in for the Unity engine: Mathf, Random and the value types (vectors, Quaternion, Color, Rect, Bounds, Ray, RaycastHit, LayerMask, Matrix4x4).
using System;
using System.Globalization;

namespace UnityEngine;

public static class Mathf
{
	public static bool Approximately(float a, float b)
	{
		return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f);
	}

	public static float Abs(float f) { return Math.Abs(f); }
	public static int Abs(int value) { return Math.Abs(value); }
	public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
	public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
	public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
	public static float Lerp(float from, float to, float t) { return from + (to - from) * Clamp01(t); }
	public static float InverseLerp(float from, float to, float value) { return from != to ? Clamp01((value - from) / (to - from)) : 0f; }
	public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
	public static int FloorToInt(float f) { return (int)Math.Floor(f); }

	public static float SmoothStep(float from, float to, float t)
	{
		t = Clamp01(t);
		t = -2f * t * t * t + 3f * t * t;
		return to * t + from * (1f - t);
	}
}

public static class Random
{
	/// <summary>
	/// The seed cannot be set here, unlike in Unity's Random, so a sequence of Range results cannot
	/// be repeated from run to run.
	/// </summary>
	static System.Random generator = new System.Random();

	// min inclusive, max exclusive (min when max <= min).
	public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
}

public struct Vector2
{
	public float x, y;

	public Vector2(float x, float y) { this.x = x; this.y = y; }

	public static Vector2 zero { get { return new Vector2(0f, 0f); } }
	public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
	public Vector2 normalized { get { float m = magnitude; return m > 1E-05f ? new Vector2(x / m, y / m) : zero; } }

	public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
	public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
	public static bool operator ==(Vector2 a, Vector2 b) { float dx = a.x - b.x, dy = a.y - b.y; return dx * dx + dy * dy < 9.99999944E-11f; }
	public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
	public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }

	public override bool Equals(object other) { return other is Vector2 && x.Equals(((Vector2)other).x) && y.Equals(((Vector2)other).y); }
	public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
	public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
}

public struct Vector3
{
	public float x, y, z;

	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

	public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
	public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
	public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
	public float sqrMagnitude { get { return x * x + y * y + z * z; } }

	public static Vector3 Lerp(Vector3 from, Vector3 to, float t)
	{
		t = Mathf.Clamp01(t);
		return new Vector3(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t);
	}

	/// <summary>
	/// This is internal here, so code outside this assembly cannot call it, whereas Unity's
	/// Vector3.Scale is public.
	/// </summary>
	internal static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
	internal static Vector3 Divide(Vector3 a, Vector3 b) { return new Vector3(b.x != 0f ? a.x / b.x : 0f, b.y != 0f ? a.y / b.y : 0f, b.z != 0f ? a.z / b.z : 0f); }

	public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
	public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

	public override bool Equals(object other) { return other is Vector3 && x.Equals(((Vector3)other).x) && y.Equals(((Vector3)other).y) && z.Equals(((Vector3)other).z); }
	public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
	public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
}

public struct Vector4
{
	public float x, y, z, w;

	public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

	public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
}

public struct Quaternion
{
	public float x, y, z, w;

	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

	public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

	public static Quaternion operator *(Quaternion a, Quaternion b)
	{
		return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	}

	/// <summary>
	/// This is internal here, whereas Unity's Quaternion.Inverse is public.
	/// </summary>
	internal static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

	public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
}

public struct Color
{
	public float r, g, b, a;

	public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

	public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
	public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
	public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
	public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
	public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
	public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }

	public static implicit operator Vector4(Color c) { return new Vector4(c.r, c.g, c.b, c.a); }
	public static implicit operator Color(Vector4 v) { return new Color(v.x, v.y, v.z, v.w); }

	public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
}

public struct Rect
{
	float m_X, m_Y, m_Width, m_Height;

	public Rect(float left, float top, float width, float height) { m_X = left; m_Y = top; m_Width = width; m_Height = height; }

	public float x { get { return m_X; } set { m_X = value; } }
	public float y { get { return m_Y; } set { m_Y = value; } }
	public float width { get { return m_Width; } set { m_Width = value; } }
	public float height { get { return m_Height; } set { m_Height = value; } }
	/// <summary>
	/// xMin, yMin, xMax and yMax are read-only here, whereas in Unity setting one of them moves
	/// that edge of the rect.
	/// </summary>
	public float xMin { get { return m_X; } }
	public float yMin { get { return m_Y; } }
	public float xMax { get { return m_X + m_Width; } }
	public float yMax { get { return m_Y + m_Height; } }

	public void Set(float left, float top, float width, float height) { m_X = left; m_Y = top; m_Width = width; m_Height = height; }

	public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_X, m_Y, m_Width, m_Height); }
}

public struct Bounds
{
	Vector3 m_Center, m_Extents;

	public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

	public Vector3 center { get { return m_Center; } set { m_Center = value; } }
	public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
	public Vector3 min { get { return m_Center - m_Extents; } }
	public Vector3 max { get { return m_Center + m_Extents; } }

	public override string ToString() { return "Center: " + m_Center + ", Extents: " + m_Extents; }
}

public struct Ray
{
	Vector3 m_Origin, m_Direction;

	public Ray(Vector3 origin, Vector3 direction)
	{
		m_Origin = origin;
		float m = direction.magnitude;
		m_Direction = m > 1E-05f ? direction * (1f / m) : Vector3.zero;
	}

	public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
	/// <summary>
	/// The setter stores the value as given, so a direction set here may not be of unit length,
	/// whereas Unity's Ray normalizes a direction on assignment just as the constructor does.
	/// </summary>
	public Vector3 direction { get { return m_Direction; } set { m_Direction = value; } }
}

public struct RaycastHit
{
	public Collider collider { get; internal set; }
	public Vector3 point { get; internal set; }
}

public struct LayerMask
{
	int m_Mask;

	public int value { get { return m_Mask; } set { m_Mask = value; } }

	public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
	public static implicit operator LayerMask(int intVal) { LayerMask m = new LayerMask(); m.m_Mask = intVal; return m; }
}

public struct Matrix4x4
{
	public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;

	public override string ToString()
	{
		return string.Format(CultureInfo.InvariantCulture,
			"{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n{4:F5}\t{5:F5}\t{6:F5}\t{7:F5}\n{8:F5}\t{9:F5}\t{10:F5}\t{11:F5}\n{12:F5}\t{13:F5}\t{14:F5}\t{15:F5}\n",
			m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33);
	}
}
