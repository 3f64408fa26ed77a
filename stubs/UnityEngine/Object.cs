// Stand-in for the game engine (UnityEngine), which cannot run here: objects, components and the
// loaded scene, with only what the scripts and the host call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public virtual string name { get; set; }

		public static T FindObjectOfType<T>() where T : Object {
			return Scene.objects.SelectMany(o => o.components).OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// A component comes back as a copy on a new GameObject; anything else as a copy with its own values.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object {
			Object clone = original.Clone();
			if(clone is Component copy) {
				new GameObject(original.name + "(Clone)").Add(copy);
			}
			else {
				clone.name = original.name + "(Clone)";
			}
			return (T)clone;
		}

		protected virtual Object Clone() {
			return (Object)MemberwiseClone();
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			Scene.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}

		public static GameObject Find(string name) {
			return Scene.objects.FirstOrDefault(o => o.name == name);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Scene.objects.Where(o => o.tag == tag).ToArray();
		}

		internal void Add(Component c) {
			c.gameObject = this;
			// A UI element's transform is a RectTransform.
			if(c is UI.Graphic && !(transform is RectTransform)) {
				transform = new RectTransform { gameObject = this };
			}
			components.Add(c);
			Scene.Wake(c);
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform {
			get { return gameObject.transform; }
		}

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component {
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
	}

	/// <summary>
	/// The loaded scene, and the engine's calls into the scripts' own Awake, Start and Update.
	/// </summary>
	public static class Scene {
		public static List<GameObject> objects = new List<GameObject>();
		// Components added while a scene is built, woken in that order once all its objects exist.
		static List<Component> asleep;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static void Load(Action build) {
			objects = new List<GameObject>();
			asleep = new List<Component>();
			build();
			List<Component> waking = asleep;
			asleep = null;
			waking.ForEach(c => Send(c, "Awake"));
		}

		/// <summary>
		/// One frame: Start for each script that has not started, then Update for every one.
		/// </summary>
		public static void Update() {
			List<MonoBehaviour> live = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
			foreach(MonoBehaviour m in live.Where(m => !m.started)) {
				m.started = true;
				Send(m, "Start");
			}
			live.ForEach(m => Send(m, "Update"));
		}

		internal static void Wake(Component c) {
			if(asleep != null) {
				asleep.Add(c);
			}
			else {
				Send(c, "Awake");
			}
		}

		static void Send(Component c, string method) {
			if(!methods.TryGetValue((c.GetType(), method), out MethodInfo m)) {
				m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				methods[(c.GetType(), method)] = m;
			}
			m?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}
}
