// Stand-in for the Unity engine's Mathf, Random, Color, Color32, Rect, Bounds, Ray and LayerMask.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Exp(float p) { return (float)Math.Exp(p); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Repeat(float t, float length) { return Clamp(t - Floor(t / length) * length, 0f, length); }
		public static float PingPong(float t, float length) { t = Repeat(t, length * 2f); return length - Math.Abs(t - length); }
	}

	public static class Random
	{
		static System.Random rng = new System.Random();

		/// <summary>
		/// Never returns 1 here, because NextDouble stays below 1. Unity's Random.value can return
		/// both 0 and 1.
		/// </summary>
		public static float value { get { return (float)rng.NextDouble(); } }
		/// <summary>
		/// The upper end is never reached in this stub, while Unity's float Range includes both
		/// ends. With min and max both 2, the result is still exactly 2.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static Vector3 onUnitSphere
		{
			get
			{
				Vector3 v;
				do { v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); } while (v.sqrMagnitude > 1f || v.sqrMagnitude < 1e-4f);
				return v.normalized;
			}
		}
	}

	[Serializable]
	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }

		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color clear { get { return new Color(0, 0, 0, 0); } }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color green { get { return new Color(0, 1, 0, 1); } }
		public static Color blue { get { return new Color(0, 0, 1, 1); } }
		public static Color yellow { get { return new Color(1, 0.92156863f, 0.015686275f, 1); } }
		public static Color cyan { get { return new Color(0, 1, 1, 1); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }

		public static Color Lerp(Color x, Color y, float t) { t = Mathf.Clamp01(t); return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t); }

		public static Color operator +(Color x, Color y) { return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a); }
		public static Color operator -(Color x, Color y) { return new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a); }
		public static Color operator *(Color x, float d) { return new Color(x.r * d, x.g * d, x.b * d, x.a * d); }
		public static Color operator /(Color x, float d) { return new Color(x.r / d, x.g / d, x.b / d, x.a / d); }
		/// <summary>
		/// Every channel must match exactly in this stub. Unity's Color == instead compares the
		/// colors as four-component vectors and counts them equal when their squared distance is
		/// below about 1e-10.
		/// </summary>
		public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
		public static bool operator !=(Color x, Color y) { return !(x == y); }
		public override bool Equals(object o) { return o is Color && this == (Color)o; }
		public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() ^ b.GetHashCode() ^ a.GetHashCode(); }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	[Serializable]
	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
	}

	[Serializable]
	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public float xMin { get { return x; } set { width += x - value; x = value; } }
		public float yMin { get { return y; } set { height += y - value; y = value; } }
		public float xMax { get { return x + width; } set { width = value - x; } }
		public float yMax { get { return y + height; } set { height = value - y; } }
		public bool Contains(Vector2 p) { return p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax; }
		public bool Contains(Vector3 p) { return Contains((Vector2)p); }
		public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}

	[Serializable]
	public struct Bounds
	{
		Vector3 c, e;
		public Bounds(Vector3 center, Vector3 size) { c = center; e = size * 0.5f; }

		public Vector3 center { get { return c; } set { c = value; } }
		public Vector3 size { get { return e * 2f; } set { e = value * 0.5f; } }
		public Vector3 extents { get { return e; } set { e = value; } }
		public Vector3 min { get { return c - e; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return c + e; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 mn, Vector3 mx) { e = (mx - mn) * 0.5f; c = mn + e; }
		public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }
		public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
		public void Expand(float amount) { e += Vector3.one * (amount * 0.5f); }
		public bool Intersects(Bounds o)
		{
			return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
		}
		public float SqrDistance(Vector3 p)
		{
			Vector3 d = Vector3.Max(Vector3.Max(min - p, p - max), Vector3.zero);
			return d.sqrMagnitude;
		}
		public bool IntersectRay(Ray ray, out float distance)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i], lo = min[i], hi = max[i];
				if (Math.Abs(d) < 1e-8f)
				{
					if (o < lo || o > hi) { distance = 0f; return false; }
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			distance = Math.Max(tmin, 0f);
			return tmax >= Math.Max(tmin, 0f);
		}
		public override string ToString() { return "Center: " + c + ", Extents: " + e; }
	}

	public struct Ray
	{
		Vector3 o, d;
		public Ray(Vector3 origin, Vector3 direction) { o = origin; d = direction.normalized; }
		public Vector3 origin { get { return o; } set { o = value; } }
		public Vector3 direction { get { return d; } set { d = value.normalized; } }
		public Vector3 GetPoint(float distance) { return o + d * distance; }
	}

	[Serializable]
	public struct LayerMask
	{
		// The project's layers, as the tag manager of the game would list them.
		static readonly string[] names = {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"HUD", "Overlay", "InBag", "OnConveyor", "Perspective", "Background", "Grocery", "Bag" };

		int mask;
		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int i) { LayerMask m = new LayerMask(); m.mask = i; return m; }

		/// <summary>
		/// Only indices 0 to 15 can come back. Any name not in the list gives -1, the same value
		/// Unity gives for an unknown layer name.
		/// </summary>
		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
	}
}
