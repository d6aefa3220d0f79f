// Stand-in for the Unity engine (not Unity): Component, Behaviour, MonoBehaviour and script attributes.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go.transform;
		internal override string GetName() => go.name;
		internal override void SetName(string value) => go.name = value;
		public Renderer renderer => go.renderer;
		public AudioSource audio => go.audio;
		public bool active => go.active;

		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(string type) => go.GetComponent(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName) => go.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
		public void BroadcastMessage(string methodName) => go.BroadcastMessage(methodName);
		public void BroadcastMessage(string methodName, object value) => go.BroadcastMessage(methodName, value);
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain flag here: setting it calls nothing, while Unity runs OnEnable or OnDisable on a
		/// MonoBehaviour when it changes.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
