// Stand-in for the Unity engine (not Unity): Object — names, destroyed-equals-null, Instantiate, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool destroyed;

		public string name { get => GetName(); set => SetName(value); }
		internal virtual string GetName() => _name;
		internal virtual void SetName(string value) => _name = value;

		internal static bool IsNull(Object o) => o is null || o.destroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o) || o is null && destroyed;
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name + " (" + GetType().FullName + ")";

		/// Destroyed at the end of the current (or next) frame.
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj)) Scene.pendingDestroy.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			if (obj is GameObject go) go.DestroyTree();
			else if (obj is Transform) Console.Error.WriteLine("Can't destroy Transform component of " + obj.name);
			else if (obj is Component c) { if (c is MonoBehaviour) Scene.Call(c, "OnDestroy"); c.destroyed = true; c.gameObject.components.Remove(c); }
			else obj.destroyed = true;
		}

		/// <summary>
		/// Does nothing in this stub; in Unity it keeps a root object alive when a new scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static Object Instantiate(Object original) => Clone(original, false, default, default);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, true, position, rotation);

		/// Deep copy of the original's GameObject and its children; every component copied field
		/// by field, references into the copied hierarchy pointed at the copies.
		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is Material m) return new Material(m);
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
			// Only a Material, GameObject or component can be copied here; Unity's Instantiate
			// also clones other objects, such as a Mesh or a Texture.
			if (srcRoot is null) throw new ArgumentException("Cannot instantiate " + original.GetType().Name);

			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var copies = new List<Component>();
			GameObject CopyTree(GameObject src)
			{
				var go = new GameObject(src.name, false);
				go.activeSelfField = src.activeSelfField;
				map[src] = go;
				foreach (Component c in src.components)
				{
					var cc = (Component)c.MemberwiseClone();
					map[c] = cc;
					go.components.Add(cc);
					copies.Add(cc);
					if (cc is MonoBehaviour mb) mb.started = false;
				}
				foreach (Transform child in src.transform.children) CopyTree(child.gameObject);
				return go;
			}
			GameObject root = CopyTree(srcRoot);

			// Fields through the class hierarchy; Transform's parent/children lists are remapped too.
			foreach (Component cc in copies)
			{
				for (Type t = cc.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object v = f.GetValue(cc), r = Remap(v, map);
						if (!ReferenceEquals(v, r)) f.SetValue(cc, r);
					}
				if (cc is Renderer rd) rd.CopyMaterials();
			}

			Transform rt = root.transform, st = srcRoot.transform;
			rt.parentField = null;
			rt.localPosition = place ? position : st.position;
			rt.localRotation = place ? rotation : st.rotation;
			rt.localScale = st.localScale;
			root.name = srcRoot.name + "(Clone)";

			foreach (Component cc in copies)
				if (cc is MonoBehaviour && !cc.destroyed) Scene.Call(cc, "Awake");
			return map[original];
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out Object r) ? r : v;
			if (v is Array a && a.Rank == 1)
			{
				var c = (Array)a.Clone();
				if (typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
					for (int i = 0; i < c.Length; i++) c.SetValue(Remap(c.GetValue(i), map), i);
				return c;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var c = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) c.Add(Remap(e, map));
				return c;
			}
			return v;
		}
	}
}
