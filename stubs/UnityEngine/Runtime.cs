// Stand-in for the Unity engine (not Unity): time, input, platform, screen, preferences, log, sound and particle data.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// Simulated time: advanced only by Host.Frame.
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
	}

	public static class Random
	{
		internal const int Seed = 12345;
		/// <summary>
		/// The seed is fixed, so every run draws the same sequence; Unity seeds its generator
		/// differently at each start.
		/// </summary>
		internal static System.Random rng = new System.Random(Seed);
		public static float value => (float)rng.NextDouble();
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		internal static readonly bool[] buttons = new bool[3];
		internal static Touch[] touchList = new Touch[0];
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetMouseButton(int button) => button >= 0 && button < buttons.Length && buttons[button];
		public static int touchCount => touchList.Length;
		public static Touch[] touches => (Touch[])touchList.Clone();
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsWebPlayer, WindowsEditor, LinuxPlayer }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>
		/// Always LinuxPlayer in this stub, unlike Unity, which reports the platform actually
		/// running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1024 by 768 here, whereas Unity reports the real screen or window size.
		/// </summary>
		public static int width => 1024;
		public static int height => 768;
		public static Resolution currentResolution => new Resolution { width = width, height = height };
	}

	/// Kept in memory only.
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static void SetInt(string key, int value) => ints[key] = value;
		public static bool HasKey(string key) => ints.ContainsKey(key);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message is null ? "Null" : message.ToString());
		/// <summary>
		/// Draws nothing in this stub; Unity shows the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
	}

	/// Emission state only; no particles exist. Plays from creation, as "play on awake" does.
	public class ParticleSystem : Component
	{
		public bool enableEmission { get; set; } = true;
		public bool isPlaying { get; private set; } = true;
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void Clear() { }
	}

	public class AudioClip : Object
	{
		public AudioClip() { }
		public AudioClip(string name) { this.name = name; }
	}

	/// Playback state only; nothing is heard.
	public class AudioSource : Behaviour
	{
		public float pitch = 1f;
		public float volume = 1f;
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void PlayOneShot(AudioClip clip) { }
	}
}
