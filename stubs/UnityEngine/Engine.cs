// Stand-in for the Unity engine's frame loop and scene loading (not the engine itself), run by the host
// in play/ and by the tests: Run(frames) plays frames of 1/30 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Engine
	{
		public static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<GameObject> Doomed = new List<GameObject>();
		internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> Coroutines = new List<(MonoBehaviour, IEnumerator)>();
		internal static AsyncOperation Pending;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static string Scene { get; private set; }

		// The script's method of that name, public or private, as SendMessage finds it.
		public static MethodInfo Method(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo m))
			{
				methods[(type, name)] = m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == name);
			}
			return m;
		}

		internal static bool Send(GameObject go, string name, object value = null)
		{
			bool found = false;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray()) found |= Call(b, name, value);
			return found;
		}

		// Calls the script's method of that name, if it has one.
		static bool Call(MonoBehaviour b, string name, object value = null)
		{
			MethodInfo m = Method(b.GetType(), name);
			m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
			return m != null;
		}

		internal static void Wake(GameObject go)
		{
			if (!go.activeSelf) return;
			Send(go, "Awake");
			Send(go, "OnEnable");
		}

		static void Kill(GameObject go)
		{
			if (go.activeSelf) Send(go, "OnDisable");
			Send(go, "OnDestroy");
			Coroutines.RemoveAll(c => c.owner.gameObject == go);
		}

		static MonoBehaviour[] Scripts(GameObject go)
		{
			return go.activeSelf ? go.components.OfType<MonoBehaviour>().Where(b => b.enabled).ToArray() : new MonoBehaviour[0];
		}

		public static void Run(int frames)
		{
			for (int f = 0; f < frames; f++)
			{
				Input.NextFrame();
				if (Pending != null)
				{
					AsyncOperation op = Pending;
					Pending = null;
					foreach (GameObject go in Objects.ToArray()) Kill(go);
					Objects.Clear();
					Doomed.Clear();
					Scene = op.scene;
					Scenes.Build(Scene);
					foreach (GameObject go in Objects.ToArray()) Wake(go);
					op.isDone = true;
				}
				GameObject[] snapshot = Objects.ToArray();
				foreach (GameObject go in snapshot)
				{
					foreach (MonoBehaviour b in Scripts(go))
					{
						if (b.started) continue;
						b.started = true;
						Call(b, "Start");
					}
				}
				foreach (GameObject go in snapshot)
				{
					foreach (MonoBehaviour b in Scripts(go)) if (b.started) Call(b, "Update");
				}
				foreach (var c in Coroutines.ToArray())
				{
					if (!(c.routine.Current is AsyncOperation wait && !wait.isDone) && !c.routine.MoveNext()) Coroutines.Remove(c);
				}
				foreach (GameObject go in Doomed.ToArray()) if (Objects.Remove(go)) Kill(go);
				Doomed.Clear();
			}
		}
	}

	public static class Application
	{
		// At the start of the next frame the scene's objects are destroyed and the named scene is built.
		public static AsyncOperation LoadLevelAsync(string name) => Engine.Pending = new AsyncOperation { scene = name };
	}

	public class AsyncOperation
	{
		internal string scene;
		public bool isDone;
		public float progress => isDone ? 1f : 0f;
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime => timeScale / 30f;
	}

	public enum KeyCode { A, D, Escape, S, W }

	// A key that the host presses is down, and up, for the one next frame.
	public static class Input
	{
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		public static void Press(KeyCode key) => pressed.Add(key);
		internal static void NextFrame()
		{
			down = pressed;
			pressed = new HashSet<KeyCode>();
		}
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => down.Contains(key);
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static int seed { set { random = new System.Random(value); } }
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public enum ScreenOrientation { Portrait }

	public static class Screen
	{
		public static ScreenOrientation orientation;
		public static int width = 720;
		public static int height = 1280;
	}

	// Kept in memory, and in the file that the host names.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		static string file;
		static T Get<T>(string key, T missing) => prefs.TryGetValue(key, out object v) && v is T t ? t : missing;
		public static int GetInt(string key) => Get(key, 0);
		public static float GetFloat(string key) => Get(key, 0f);
		public static string GetString(string key) => Get(key, "");
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value);
		public static bool HasKey(string key) => prefs.ContainsKey(key);
		public static void DeleteAll() => prefs.Clear();

		// The host names the file that keeps the prefs between runs, as a phone does: read now, written on each Set.
		public static void Open(string path)
		{
			file = path;
			if (!File.Exists(path)) return;
			foreach (string[] p in JsonSerializer.Deserialize<string[][]>(File.ReadAllText(path)))
			{
				prefs[p[1]] = p[0] == "Int32" ? int.Parse(p[2]) : p[0] == "Single" ? float.Parse(p[2], CultureInfo.InvariantCulture) : p[2];
			}
		}

		static void Set(string key, object value)
		{
			prefs[key] = value;
			if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(prefs.Select(p => new[] { p.Value.GetType().Name, p.Key, Convert.ToString(p.Value, CultureInfo.InvariantCulture) })));
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
	}

	public static class Resources
	{
		public static Object Load(string path, Type type) => Scenes.Prefab(path).GetComponent(type.Name);
	}

	// Stand-in for the game's Android activity and its billing: each call is recorded as text for the
	// host to show, and buyItem answers unpaid (nothing is bought, no result comes back).
	public class AndroidJavaObject
	{
		public static readonly List<string> Calls = new List<string>();
		public void Call(string methodName, params object[] args) => Calls.Add(methodName + "(" + string.Join(", ", args) + ")");
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
		}

		public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new() => new T();
	}
}
