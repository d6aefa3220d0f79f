// Stand-in for the Unity engine (not Unity): the host's part — frames, pointer, assets, reset (not Unity API).
namespace UnityEngine
{
	public static class Host
	{
		/// One player-loop frame of dt seconds: Start (first time), Update, LateUpdate, then pending destroys.
		public static void Frame(float dt) => Scene.Frame(dt);

		/// Mouse button 0 held or not at screenPos; one touch there while down, none while up.
		public static void Pointer(bool down, Vector2 screenPos)
		{
			Input.buttons[0] = down;
			Input.mousePosition = screenPos;
			Input.touchList = down ? new[] { new Touch { position = screenPos } } : new Touch[0];
		}

		/// Resources.Load(path) returns the asset; a GameObject (or a component's) and its children
		/// leave the scene: not updated, not found, until a copy is instantiated.
		public static void Register(string path, Object asset)
		{
			Resources.registered[path] = asset;
			GameObject go = asset as GameObject ?? (asset as Component)?.gameObject;
			if (go is not null) go.asset = true;
		}

		/// Empty scene, no assets, released pointer, time 0, no preferences, Random reseeded.
		public static void Clear()
		{
			foreach (GameObject go in Scene.objects.ToArray()) if (!go.destroyed) go.DestroyTree();
			Scene.objects.Clear();
			Scene.pendingDestroy.Clear();
			Resources.registered.Clear();
			Resources.cache.Clear();
			Pointer(false, Vector2.zero);
			Time.deltaTime = Time.time = Time.realtimeSinceStartup = 0f;
			PlayerPrefs.ints.Clear();
			Random.rng = new System.Random(Random.Seed);
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}
}
