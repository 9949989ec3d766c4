// Stand-in for the Unity engine (not the engine itself): its objects, components and scripts, and the
// messages that it sends them. Engine.cs runs the frames; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		// Copies the original's object with a copy of each component, at that position, and wakes the copy.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = ((Component)original).gameObject;
			GameObject copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
			copy.components.Clear();
			foreach (Component c in source.components)
			{
				Component k = (Component)c.MemberwiseClone();
				k.gameObject = copy;
				copy.components.Add(k);
			}
			copy.transform.position = position;
			Engine.Wake(copy);
			return copy.components[source.components.IndexOf((Component)original)];
		}

		// The object is gone at the end of the frame.
		public static void Destroy(Object obj)
		{
			Engine.Doomed.Add((GameObject)obj);
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.Objects.Add(this);
		}

		public bool activeSelf { get; private set; } = true;
		public Transform transform => (Transform)components[0];

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			activeSelf = value;
			if (Engine.Objects.Contains(this)) Engine.Send(this, value ? "OnEnable" : "OnDisable");
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		internal Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(string type) => components.Find(c => c.GetType().Name == type);
		public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();
		public bool CompareTag(string tag) => this.tag == tag;

		// Calls the method, public or private, on each script of the object.
		public void SendMessage(string methodName, object value = null)
		{
			if (!Engine.Send(this, methodName, value)) Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Objects.Where(g => g.activeSelf && g.tag == tag).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public AudioSource audio => GetComponent<AudioSource>();
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public Component GetComponent(string type) => gameObject.GetComponent(type);
		public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
	}

	// Position is the world position; parent is a reference only.
	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Transform parent;
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		// Runs to the first yield at once, then a step a frame.
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext()) Engine.Coroutines.Add((this, routine));
		}
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}
}
