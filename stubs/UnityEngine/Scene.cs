// Stand-in for the Unity engine (not Unity): the scene's object list, the player loop and script calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Scene
	{
		/// Every live GameObject in creation order (registered assets too; see GameObject.inScene).
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		/// Instance methods of a script by name, public or private, taking zero or one parameter.
		static MethodInfo[] Methods(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) list.Add(m);
			return methodCache[(type, name)] = list.ToArray();
		}

		static MethodInfo Pick(MethodInfo[] ms, int paramCount)
		{
			foreach (MethodInfo m in ms) if (m.GetParameters().Length == paramCount) return m;
			return ms.Length > 0 ? ms[0] : null;
		}

		static void Invoke(object target, MethodInfo m, object arg)
		{
			try { m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null); }
			catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
			catch (ArgumentException e) { Console.Error.WriteLine(m.Name + ": " + e.Message); }
		}

		/// A lifecycle method (Awake, Start, Update, LateUpdate) when the script has one.
		internal static void Call(Component c, string name)
		{
			MethodInfo m = Pick(Methods(c.GetType(), name), 0);
			if (m != null && m.GetParameters().Length == 0) Invoke(c, m, null);
		}

		/// SendMessage on one object: every script with the method; true when any had it.
		internal static bool Send(GameObject go, string name, object arg, bool hasArg)
		{
			bool got = false;
			foreach (Component c in go.components.ToArray())
			{
				if (c is not MonoBehaviour || c.destroyed) continue;
				MethodInfo m = Pick(Methods(c.GetType(), name), hasArg ? 1 : 0);
				if (m == null) continue;
				got = true;
				Invoke(c, m, arg);
			}
			return got;
		}

		static bool Live(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy && b.gameObject.inScene;

		internal static void Frame(float dt)
		{
			Time.deltaTime = dt;
			Time.time += dt;
			Time.realtimeSinceStartup += dt;
			var scripts = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				if (go.inScene)
					foreach (Component c in go.components)
						if (c is MonoBehaviour b) scripts.Add(b);
			foreach (MonoBehaviour b in scripts)
				if (!b.started && Live(b)) { b.started = true; Call(b, "Start"); }
			foreach (MonoBehaviour b in scripts)
				if (b.started && Live(b)) Call(b, "Update");
			foreach (MonoBehaviour b in scripts)
				if (b.started && Live(b)) Call(b, "LateUpdate");
			FlushDestroys();
		}

		internal static void FlushDestroys()
		{
			Object[] list = pendingDestroy.ToArray();
			pendingDestroy.Clear();
			foreach (Object o in list) Object.DestroyImmediate(o);
		}
	}
}
