// Stand-in for the Unity engine: PlayerPrefs, kept in a plain text file (Host.prefsFile) that lasts
// between runs; one key a line: type, key and value separated by tabs.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string loadedFrom;
		static readonly Dictionary<string, KeyValuePair<char, string>> values = new Dictionary<string, KeyValuePair<char, string>>();

		static Dictionary<string, KeyValuePair<char, string>> Values()
		{
			if (loadedFrom == Host.prefsFile) return values;
			loadedFrom = Host.prefsFile;
			values.Clear();
			if (File.Exists(loadedFrom))
				foreach (string line in File.ReadAllLines(loadedFrom))
				{
					string[] parts = line.Split('\t');
					if (parts.Length == 3 && parts[0].Length == 1) values[parts[1]] = new KeyValuePair<char, string>(parts[0][0], parts[2]);
				}
			return values;
		}

		static void Set(string key, char type, string value)
		{
			Values()[key] = new KeyValuePair<char, string>(type, value);
			// Writes the whole file on every change, whereas Unity keeps changes in memory until
			// Save or quitting.
			Save();
		}

		static string Get(string key, char type)
		{
			return Values().TryGetValue(key, out var v) && v.Key == type ? v.Value : null;
		}

		public static bool HasKey(string key) { return Values().ContainsKey(key); }

		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }

		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }

		public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			string v = Get(key, 'i');
			return v != null ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static float GetFloat(string key) { return GetFloat(key, 0f); }

		public static float GetFloat(string key, float defaultValue)
		{
			string v = Get(key, 'f');
			return v != null ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }

		public static void DeleteKey(string key)
		{
			if (Values().Remove(key)) Save();
		}

		public static void DeleteAll()
		{
			Values().Clear();
			Save();
		}

		public static void Save()
		{
			var lines = new List<string>();
			// Tabs and line breaks in string values become spaces, so such strings read back
			// changed, unlike in Unity.
			foreach (var pair in Values()) lines.Add(pair.Value.Key + "\t" + pair.Key + "\t" + pair.Value.Value.Replace('\t', ' ').Replace('\n', ' '));
			string dir = Path.GetDirectoryName(Path.GetFullPath(Host.prefsFile));
			Directory.CreateDirectory(dir);
			File.WriteAllLines(Host.prefsFile, lines);
		}
	}
}
