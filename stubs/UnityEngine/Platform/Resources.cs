// Stand-in for the Unity engine: Resources.Load from src/Resources as copied next to the built assembly.
// Text files come back as TextAsset, .prefab files as GameObject (read by PrefabLoader); art files (.wav,
// .png, .mat) are blank placeholders named after the path.
// A path with no file gives null, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; } = "";
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type type)
		{
			if (path == null) return null;
			string file = FindFile(path);
			if (file == null) return null;
			string key = file + "|" + type.Name;
			if (loaded.TryGetValue(key, out Object cached) && cached) return cached;
			Object asset = Read(file, Path.GetFileNameWithoutExtension(file), type);
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) asset = go.GetComponent(type);
			if (asset != null && !type.IsInstanceOfType(asset)) asset = null;
			if (asset != null) loaded[key] = asset;
			return asset;
		}

		static string FindFile(string path)
		{
			string full = Path.Combine(Host.resourcesPath, path);
			string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			if (File.Exists(full)) return full;
			string[] files = Directory.GetFiles(dir, name + ".*");
			Array.Sort(files, StringComparer.Ordinal);
			return Array.Find(files, f => Path.GetFileNameWithoutExtension(f) == name);
		}

		static Object Read(string file, string name, Type type)
		{
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".prefab": return PrefabLoader.Load(file);
				case ".wav": return new AudioClip { name = name };
				case ".png":
					return type == typeof(Sprite) ? new Sprite { name = name } : (Object)new Texture2D(1, 1) { name = name };
				case ".mat": return new Material((Shader)null) { name = name };
				default: return new TextAsset { name = name, text = File.ReadAllText(file) };
			}
		}
	}
}
