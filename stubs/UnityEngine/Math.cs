// Stand-in for the Unity engine's value types, with the members that src/ uses.
namespace UnityEngine
{
	public record struct Vector2(float x, float y);

	/// <summary>
	/// Record equality is exact here, while Unity's Vector3 == counts vectors within about 1e-5 as
	/// equal.
	/// </summary>
	public record struct Vector3(float x, float y, float z)
	{
		public Vector3(float x, float y) : this(x, y, 0f)
		{
		}

		public static Vector3 zero => new Vector3(0f, 0f, 0f);

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = t < 0f ? 0f : t > 1f ? 1f : t;
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public static float Distance(Vector3 a, Vector3 b) => (float)System.Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
	}

	public struct Quaternion
	{
		public static Quaternion identity => new Quaternion();
	}

	public record struct Color(float r, float g, float b, float a)
	{
		public static Color red => new Color(1f, 0f, 0f, 1f);
		public static Color white => new Color(1f, 1f, 1f, 1f);
	}

	public record struct Rect(float x, float y, float width, float height);

	public static class Mathf
	{
		public static float Abs(float f) => System.Math.Abs(f);
	}
}
