// Stand-in of the Unity engine, not Unity itself: vectors, rotations about z, colours and math helpers.
using System;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public float magnitude { get { return (float) Math.Sqrt(x * x + y * y); } }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		// Approximate, as in Unity: equal when the difference is under 1e-5.
		public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public float magnitude { get { return (float) Math.Sqrt(x * x + y * y + z * z); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp(t, 0f, 1f); }

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
			Vector3 to = target - current;
			float dist = to.magnitude;
			return dist <= maxDistanceDelta || dist == 0f ? target : current + to / dist * maxDistanceDelta;
		}

		// Turns the direction along the arc between a and b while the length goes linearly.
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t) {
			t = Mathf.Clamp(t, 0f, 1f);
			float la = a.magnitude, lb = b.magnitude;
			if (la < 1e-6f || lb < 1e-6f) {
				return Lerp(a, b, t);
			}
			Vector3 ua = a / la, ub = b / lb;
			double angle = Math.Acos(Mathf.Clamp(ua.x * ub.x + ua.y * ub.y + ua.z * ub.z, -1f, 1f));
			if (angle < 1e-4) {
				return Lerp(a, b, t);
			}
			Vector3 dir = ua * (float) (Math.Sin((1 - t) * angle) / Math.Sin(angle)) + ub * (float) (Math.Sin(t * angle) / Math.Sin(angle));
			return dir * (la + (lb - la) * t);
		}

	}

	// Rotations about z only, which is all a 2D game turns about.
	public struct Quaternion {
		float m_z;

		public static Quaternion identity { get { return new Quaternion(); } }
		// eulerAngles.z runs 0 to 360.
		public Vector3 eulerAngles { get { return new Vector3(0f, 0f, ((m_z % 360f) + 360f) % 360f); } }

		/// <summary>
		/// Only the z angle is kept; x and y are ignored, unlike Unity, where Euler builds a full
		/// three-axis rotation.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z) { return new Quaternion { m_z = z }; }

		// Along the shorter way round.
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
			float delta = ((b.m_z - a.m_z) % 360f + 540f) % 360f - 180f;
			return Euler(0f, 0f, a.m_z + delta * Mathf.Clamp(t, 0f, 1f));
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
	}

	public static class Mathf {
		public const float PI = (float) Math.PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Cos(float f) { return (float) Math.Cos(f); }
		public static int Min(int a, int b) { return Math.Min(a, b); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }

		// Eases towards target like a critically damped spring over about smoothTime, never overshooting.
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime) {
			float dt = Time.deltaTime;
			smoothTime = Math.Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime;
			float x = omega * dt;
			float decay = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = current - target;
			float temp = (currentVelocity + omega * change) * dt;
			currentVelocity = (currentVelocity - omega * temp) * decay;
			float output = target + (change + temp) * decay;
			if (target - current > 0f == output > target) {
				output = target;
				currentVelocity = 0f;
			}
			return output;
		}
	}

	public static class Random {
		/// <summary>
		/// The seed is fixed at 0, so every run draws the same sequence, unlike Unity, whose
		/// generator starts from a seed that differs between runs.
		/// </summary>
		internal static System.Random s_random = new System.Random(0);

		// max excluded
		public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }
		/// <summary>
		/// NextDouble stays below 1, so max is never returned here, unlike Unity's float Range,
		/// which includes max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float) s_random.NextDouble() * (max - min); }
	}
}
