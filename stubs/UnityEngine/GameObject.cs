// Stand-in for the Unity engine (not Unity): GameObject — components, activity, lookup, messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfField = true;
		internal bool asset; // registered with Host.Register: kept out of the scene

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false)
		{
			var t = new Transform();
			t.go = this;
			components.Add(t);
		}

		internal GameObject(string name, bool unused)
		{
			this.name = name;
			Scene.objects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public Renderer renderer => GetComponent<Renderer>();
		public AudioSource audio => GetComponent<AudioSource>();

		public bool activeSelf => activeSelfField;
		public bool active { get => activeSelfField; set => SetActive(value); }
		public bool activeInHierarchy => activeSelfField && (transform.parentField is null || transform.parentField.gameObject.activeInHierarchy);
		/// <summary>
		/// Only the flag changes here; Unity also calls OnEnable or OnDisable on the scripts of the
		/// object and its children.
		/// </summary>
		public void SetActive(bool value) => activeSelfField = value;

		/// In the scene: not destroyed and not under a registered asset.
		internal bool inScene
		{
			get
			{
				if (destroyed) return false;
				for (Transform t = transform; t is not null; t = t.parentField)
					if (t.gameObject.asset) return false;
				return true;
			}
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Scene.objects)
				if (go.name == name && go.activeInHierarchy && go.inScene) return go;
			return null;
		}

		public T AddComponent<T>() where T : Component
		{
			var c = (T)Activator.CreateInstance(typeof(T), true);
			c.go = this;
			SetSerializationDefaults(c);
			components.Add(c);
			// Awake runs at once even when the object is inactive; Unity waits until the object is
			// active, and follows Awake with OnEnable.
			if (c is MonoBehaviour) Scene.Call(c, "Awake");
			return c;
		}

		/// Null public (or [SerializeField]) strings become "" and null arrays empty, as a scene load gives them.
		static void SetSerializationDefaults(Component c)
		{
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null || f.GetValue(c) != null) continue;
					if (f.FieldType == typeof(string)) f.SetValue(c, "");
					else if (f.FieldType.IsArray && f.FieldType.GetArrayRank() == 1)
						f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				}
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t) return t;
			return default;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (c.GetType().Name == type) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var r = new List<T>();
			foreach (Component c in components) if (c is T t) r.Add(t);
			return r.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default;
		}

		/// Self first, then the children depth-first in child order.
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var r = new List<T>();
			void Walk(GameObject go)
			{
				if (!includeInactive && !go.activeInHierarchy) return;
				foreach (Component c in go.components) if (c is T t) r.Add(t);
				foreach (Transform child in go.transform.children) Walk(child.gameObject);
			}
			Walk(this);
			return r.ToArray();
		}

		public void SendMessage(string methodName) => Report(methodName, Scene.Send(this, methodName, null, false));
		public void SendMessage(string methodName, object value) => Report(methodName, Scene.Send(this, methodName, value, true));
		public void BroadcastMessage(string methodName) => Report(methodName, Broadcast(methodName, null, false));
		public void BroadcastMessage(string methodName, object value) => Report(methodName, Broadcast(methodName, value, true));

		bool Broadcast(string methodName, object value, bool hasValue)
		{
			bool got = Scene.Send(this, methodName, value, hasValue);
			foreach (Transform child in transform.children.ToArray())
				if (child.gameObject.activeSelf && !child.destroyed) got |= child.gameObject.Broadcast(methodName, value, hasValue);
			return got;
		}

		static void Report(string methodName, bool received)
		{
			if (!received) Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
		}

		internal void DestroyTree()
		{
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyTree();
			foreach (Component c in components) { if (c is MonoBehaviour && !c.destroyed) Scene.Call(c, "OnDestroy"); c.destroyed = true; }
			transform.parentField?.children.Remove(transform);
			destroyed = true;
			Scene.objects.Remove(this);
		}
	}
}
