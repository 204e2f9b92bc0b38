// Stands in for Unity's value types and math helpers: Vector2, Vector3, Color, Rect, Mathf, Random, AnimationCurve.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public partial struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 one => new Vector2(1, 1);
		public static Vector2 Scale(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
	}

	[Serializable]
	public partial struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) : this(x, y, 0) { }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}

	[Serializable]
	public partial struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1, 1);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}

	[Serializable]
	public partial struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }
		public Vector2 size => new Vector2(width, height);
		public float xMin => x;
		public float yMin => y;
		public float xMax => x + width;
		public float yMax => y + height;
	}

	public partial struct Mathf
	{
		public static float Sqrt(float f) => (float)Math.Sqrt(f);
		public static int Min(int a, int b) => Math.Min(a, b);
		public static float Min(float a, float b) => Math.Min(a, b);
		public static int Max(int a, int b) => Math.Max(a, b);
		public static float Max(float a, float b) => Math.Max(a, b);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => Clamp(v, 0, 1);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
	}

	public static partial class Random
	{
		static readonly System.Random s_Random = new System.Random();
		/// <summary>
		/// NextDouble is always below 1, so max itself is never returned, whereas Unity's float
		/// Range can return max.
		/// </summary>
		public static float Range(float min, float max) => min + (max - min) * (float)s_Random.NextDouble();
		public static int Range(int min, int max) => max <= min ? min : s_Random.Next(min, max);
	}

	[Serializable]
	public partial struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	/// <summary>A curve through its keys, read with straight lines between them.</summary>
	[Serializable]
	public partial class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
			=> new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		/// <summary>
		/// Unity interpolates between keys with their tangents, so its results match this only
		/// where a curve's tangents make straight segments, as those from Linear do.
		/// </summary>
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0;
			for (int i = 1; i < keys.Length; i++)
				if (time < keys[i].time)
				{
					Keyframe k0 = keys[i - 1], k1 = keys[i];
					return time <= k0.time ? k0.value : Mathf.Lerp(k0.value, k1.value, (time - k0.time) / (k1.time - k0.time));
				}
			return keys[keys.Length - 1].value;
		}
	}
}
