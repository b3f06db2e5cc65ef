// Stand-in for the Unity engine's UnityEngine.Resources: registered assets, files under Resources/, blank art.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object asset;
			if (Engine.assets.TryGetValue(path, out asset)) return asset;
			return (Object)File(path) ?? (path.StartsWith("Sounds/") ? Placeholder(typeof(AudioClip), path) : null);
		}

		public static T Load<T>(string path) where T : Object
		{
			Object asset;
			if (Engine.assets.TryGetValue(path, out asset)) return asset as T;
			if (typeof(T) == typeof(TextAsset)) return File(path) as T;
			Type t = typeof(T);
			bool art = t == typeof(Sprite) || t == typeof(AudioClip) || t == typeof(Font) || t == typeof(Material);
			// A missing sprite, clip, font or material gives a shared blank placeholder here,
			// where Unity's Resources.Load gives null.
			return art ? (T)Placeholder(t, path) : null;
		}

		static TextAsset File(string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string[] found = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*") : new string[0];
			if (found.Length == 0) return null;
			TextAsset asset = new TextAsset(System.IO.File.ReadAllText(found[0]));
			asset.name = Path.GetFileName(path);
			return asset;
		}

		static Object Placeholder(Type type, string path)
		{
			Object o;
			string key = type.Name + ":" + path;
			if (!placeholders.TryGetValue(key, out o))
			{
				placeholders[key] = o = (Object)Activator.CreateInstance(type);
				o.name = path;
			}
			return o;
		}
	}
}
