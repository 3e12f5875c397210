// Stand-in for the Unity engine's transforms, maths and plain value types. Rotations are about z
// only, as every caller's are.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum Space { World, Self }

	public class Transform : Component {
		internal Vector3 lp, ls = Vector3.one;
		internal float lr;
		internal Transform up;
		internal List<Transform> children = new List<Transform>();

		public Transform parent {
			get => up;
			set {
				up?.children.Remove(this);
				up = value;
				value?.children.Add(this);
			}
		}
		public Transform GetChild(int index) => children[index];

		float angle => (up == null ? 0f : up.angle) + lr;

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Vector3 position {
			get => up == null ? lp : up.point(lp);
			set {
				if (up == null) {
					lp = value;
				} else {
					Vector3 d = turn(value - up.position, -up.angle), s = up.lossyScale;
					lp = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
				}
			}
		}
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 lossyScale {
			get {
				Vector3 s = up == null ? Vector3.one : up.lossyScale;
				return new Vector3(s.x * ls.x, s.y * ls.y, s.z * ls.z);
			}
		}
		public Vector3 localEulerAngles { get => new Vector3(0f, 0f, wrap(lr)); set => lr = value.z; }
		public Vector3 eulerAngles { get => new Vector3(0f, 0f, wrap(angle)); set => lr = value.z - (up == null ? 0f : up.angle); }
		public Quaternion rotation { get => new Quaternion { z = angle }; set => eulerAngles = new Vector3(0f, 0f, value.z); }
		public Vector3 right => TransformDirection(Vector3.right);

		public Vector3 TransformDirection(Vector3 direction) => turn(direction, angle);
		public void Translate(Vector3 translation) => position += TransformDirection(translation);
		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) => lr += zAngle;

		internal Vector3 point(Vector3 local) {
			Vector3 s = lossyScale;
			return position + turn(new Vector3(local.x * s.x, local.y * s.y, local.z * s.z), angle);
		}

		static Vector3 turn(Vector3 v, float degrees) {
			float r = degrees * MathF.PI / 180f, c = MathF.Cos(r), s = MathF.Sin(r);
			return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
		}

		static float wrap(float degrees) => (degrees % 360f + 360f) % 360f;
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition;
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0f, 0f);
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public override string ToString() => $"({x:0.00}, {y:0.00})";
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0f, 0f, 0f);
		public static Vector3 one => new Vector3(1f, 1f, 1f);
		public static Vector3 right => new Vector3(1f, 0f, 0f);
		public static Vector3 left => new Vector3(-1f, 0f, 0f);
		public static Vector3 forward => new Vector3(0f, 0f, 1f);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public static float Distance(Vector3 a, Vector3 b) {
			Vector3 d = a - b;
			return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}
		public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}

	public struct Quaternion {
		internal float z;
		public static Quaternion AngleAxis(float angle, Vector3 axis) => new Quaternion { z = axis.z < 0f ? -angle : angle };
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1f, 1f, 1f, 1f);
	}

	public struct Color32 {
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		public static implicit operator Color32(Color c) => new Color32((byte)MathF.Round(c.r * 255f), (byte)MathF.Round(c.g * 255f), (byte)MathF.Round(c.b * 255f), (byte)MathF.Round(c.a * 255f));
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Bounds {
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 min => center - size * 0.5f;
		public Vector3 max => center + size * 0.5f;
	}

	public static class Mathf {
		public const float Rad2Deg = 57.29578f;
		public static float Abs(float f) => Math.Abs(f);
		public static float Atan2(float y, float x) => MathF.Atan2(y, x);
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static void InitState(int seed) => random = new System.Random(seed);
		public static int Range(int min, int max) => min < max ? random.Next(min, max) : min;
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Time {
		public static float time;
		public static float deltaTime = 1f / 60f;
		public static float fixedDeltaTime = 0.02f;
	}

	public static class Screen {
		public static int width = 1920, height = 1080;
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Application {
		public static void OpenURL(string url) => Console.WriteLine("[url] " + url);
	}

	/// <summary>Values kept in a file so that they last from one launch to the next; set path to use another file.</summary>
	public static class PlayerPrefs {
		static string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt";
		static Dictionary<string, string> values;

		public static string path {
			get => file;
			set {
				file = value;
				values = null;
			}
		}

		static Dictionary<string, string> all {
			get {
				if (values == null) {
					values = new Dictionary<string, string>();
					if (System.IO.File.Exists(file)) {
						foreach (string line in System.IO.File.ReadAllLines(file)) {
							int i = line.IndexOf('=');
							if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
						}
					}
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) => int.TryParse(GetString(key), out int v) ? v : defaultValue;
		public static void SetInt(string key, int value) => SetString(key, value.ToString());
		public static string GetString(string key, string defaultValue = "") => all.TryGetValue(key, out string v) ? v : defaultValue;

		public static void SetString(string key, string value) {
			all[key] = value;
			var lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in all) lines.Add(pair.Key + "=" + pair.Value);
			System.IO.File.WriteAllLines(file, lines);
		}
	}
}
