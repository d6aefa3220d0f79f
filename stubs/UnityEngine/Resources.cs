// Stand-in for the Unity engine (not Unity): Resources.Load from registered assets and files, TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using StbImageSharp;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; }
		public string text => Encoding.UTF8.GetString(bytes);
		internal TextAsset(byte[] bytes) { this.bytes = bytes; }
		public override string ToString() => text;
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".bmp", ".psd" };

		/// A registered asset, else the file under Resources/ whose path without extension is `path`
		/// (images decode to Texture2D, anything else is a TextAsset); null when nothing matches.
		public static Object Load(string path)
		{
			if (registered.TryGetValue(path, out Object asset)) return asset;
			if (cache.TryGetValue(path, out Object cached)) return cached;
			string root = Path.Combine(AppContext.BaseDirectory, "Resources");
			string dir = Path.GetDirectoryName(Path.Combine(root, path));
			if (!Directory.Exists(dir)) return null;
			string[] files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				if (Path.GetFileNameWithoutExtension(file) != Path.GetFileName(path)) continue;
				byte[] data = File.ReadAllBytes(file);
				Object loaded;
				if (Array.IndexOf(imageExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0)
				{
					ImageResult img = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
					loaded = new Texture2D(img.Width, img.Height, img.Data);
				}
				else loaded = new TextAsset(data);
				loaded.name = Path.GetFileName(path);
				return cache[path] = loaded;
			}
			return null;
		}
	}
}
