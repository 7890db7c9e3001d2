// Stand-in for the Unity engine's value types and static services (maths, random, logging, application,
// PlayerPrefs kept in a file, JSON, web requests). Only the members the game and the example call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? new Vector2(x / m, y / m) : zero; } }
		public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public override string ToString() { return $"({x:0.##}, {y:0.##})"; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public override string ToString() { return $"({x:0.##}, {y:0.##})"; }
	}

	public struct Quaternion
	{
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color green { get { return new Color(0, 1, 0); } }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static float Sign(float f) { return f >= 0 ? 1 : -1; }
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static void InitState(int seed) { random = new System.Random(seed); }
		/// <summary>The maximum is excluded.</summary>
		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve() : this(new Keyframe[0]) { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		/// <summary>Straight between the keys, held flat beyond the first and last.</summary>
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
					return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
			return keys[keys.Length - 1].value;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine("log: " + message); }
		public static void LogError(object message)
		{
			Console.WriteLine("error: " + (message is Exception e ? e.GetType().Name + ": " + e.Message.Replace("\n", " ") : message));
		}
	}

	public static class Application
	{
		public static string companyName { get; set; } = "DefaultCompany";
		public static string productName { get; set; } = "Game";
		public static void OpenURL(string url) { Console.WriteLine("url: " + url); }
		public static void Quit()
		{
			Console.WriteLine("quit");
			PlayerPrefs.Save();
			EngineHost.HasQuit = true;
		}
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
	}

	public static class Input
	{
		/// <summary>Set by the host.</summary>
		public static Vector3 mousePosition { get; set; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public static class RemoteSettings
	{
		/// <summary>There is no remote settings service here: the default comes back.</summary>
		public static int GetInt(string key, int defaultValue) { return defaultValue; }
	}

	/// <summary>Kept in a file of "key=value" lines, written on Save (and at quit).</summary>
	public class PlayerPrefs
	{
		static Dictionary<string, int> values;
		static string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ld43-prefs.txt");

		/// <summary>Set by the host before the game starts.</summary>
		public static string FilePath { get { return file; } set { file = value; values = null; } }

		static Dictionary<string, int> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(file)
						? File.ReadAllLines(file).Select(l => l.Split('=')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => int.Parse(p[1]))
						: new Dictionary<string, int>();
				return values;
			}
		}

		internal static void Reload() { values = null; }
		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out int v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void Save()
		{
			string dir = Path.GetDirectoryName(Path.GetFullPath(file));
			Directory.CreateDirectory(dir);
			File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class JsonUtility
	{
		/// <summary>Reads public fields; bad JSON throws.</summary>
		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json)) throw new ArgumentException("JSON parse error: The document is empty.");
			return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
		}
	}
}

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		public string text { get; internal set; } = "";
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation { }

	/// <summary>A real HTTP GET; the engine's frames stand still while it runs.</summary>
	public class UnityWebRequest
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		string url;
		public DownloadHandler downloadHandler { get; } = new DownloadHandler();

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri }; }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			try
			{
				downloadHandler.text = client.GetAsync(url).Result.Content.ReadAsStringAsync().Result;
			}
			catch (Exception e)
			{
				Console.WriteLine("request failed: " + e.GetBaseException().Message);
			}
			return new UnityWebRequestAsyncOperation { isDone = true };
		}
	}
}
