// Stand-in for the Unity engine, not the engine itself: its value types and small static services,
// with only the members the project calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 up { get { return new Vector2(0, 1); } }
		public static Vector2 down { get { return new Vector2(0, -1); } }
		public static Vector2 left { get { return new Vector2(-1, 0); } }
		public static Vector2 right { get { return new Vector2(1, 0); } }
		public float sqrMagnitude { get { return x * x + y * y; } }

		public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 Lerp (Vector2 a, Vector2 b, float t) { return Vector3.Lerp(a, b, t); }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
		}

		/// <summary>
		/// Writes each component in full, unlike Unity, which rounds each one to a fixed number of
		/// decimals.
		/// </summary>
		public override string ToString () { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	// Kept as Euler angles, which is all a tween needs to turn between two.
	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion identity { get { return new Quaternion(); } }
		public static Quaternion Euler (float x, float y, float z) { return new Quaternion { eulerAngles = new Vector3(x, y, z) }; }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
		public static Color magenta { get { return new Color(1, 0, 1); } }
	}

	public static class Mathf
	{
		public static float Abs (float f) { return Math.Abs(f); }
		// 1 for 0 too, as in the engine.
		public static float Sign (float f) { return f >= 0 ? 1 : -1; }
		public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Clamp01 (float f) { return Math.Clamp(f, 0, 1); }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		// The upper bound is excluded.
		public static int Range (int min, int max) { return random.Next(min, max); }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public enum KeyCode { UpArrow, DownArrow, LeftArrow, RightArrow }

	public static class Input
	{
		static KeyCode? pressed, down;

		public static bool GetKeyDown (KeyCode key) { return down == key; }

		// The engine's part: a key pressed now is down during the next frame.
		public static void PressKey (KeyCode key) { pressed = key; }

		internal static void NextFrame ()
		{
			down = pressed;
			pressed = null;
		}
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine("log: " + message); }
		public static void LogError (object message) { Console.WriteLine("error: " + message); }
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Fixed at 1 unless set, unlike Unity, where a camera's aspect follows the width over the
		/// height of the view it draws to.
		/// </summary>
		public float aspect = 1f;
	}

	public class HideInInspector : Attribute { }

	public static class PlayerPrefs
	{
		/// <summary>
		/// The values live in a plain text file of key=value lines that is read on first use,
		/// unlike Unity, which keeps them in a platform store such as the registry on Windows.
		/// </summary>
		static string _path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Cards", "prefs.txt");
		static Dictionary<string, int> values;

		// The file the values are kept in; setting it reads them from there again, as a new launch does.
		public static string path {
			get { return _path; }
			set { _path = value; values = null; }
		}

		static Dictionary<string, int> Values {
			get {
				if (values == null) {
					values = File.Exists(_path)
						? File.ReadAllLines(_path).Select(line => line.Split('=')).ToDictionary(kv => kv[0], kv => int.Parse(kv[1]))
						: new Dictionary<string, int>();
				}
				return values;
			}
		}

		public static int GetInt (string key, int defaultValue = 0) { return Values.TryGetValue(key, out int value) ? value : defaultValue; }
		public static void SetInt (string key, int value) { Values[key] = value; }

		public static void Save ()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
			File.WriteAllLines(_path, Values.Select(kv => kv.Key + "=" + kv.Value));
		}
	}
}
