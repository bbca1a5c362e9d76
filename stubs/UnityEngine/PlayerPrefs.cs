// Stand-in for Unity's UnityEngine.PlayerPrefs: int/float/string values kept in the file PlayerPrefs.json under
// Application.persistentDataPath, written on every change and read again after Host.Reset or a path change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;
		static string s_LoadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		internal static void ClearCache()
		{
			s_Values = null;
			s_LoadedFrom = null;
		}

		static Dictionary<string, object> Values
		{
			get {
				string path = FilePath;
				if (s_Values == null || s_LoadedFrom != path) {
					s_Values = new Dictionary<string, object>();
					s_LoadedFrom = path;
					if (File.Exists(path)) {
						var root = JsonNode.Parse(File.ReadAllText(path)).AsObject();
						foreach (var pair in (JsonObject)root["int"]) {
							s_Values[pair.Key] = pair.Value.GetValue<int>();
						}
						foreach (var pair in (JsonObject)root["float"]) {
							s_Values[pair.Key] = pair.Value.GetValue<float>();
						}
						foreach (var pair in (JsonObject)root["string"]) {
							s_Values[pair.Key] = pair.Value.GetValue<string>();
						}
					}
				}
				return s_Values;
			}
		}

		static void Write()
		{
			var ints = new JsonObject();
			var floats = new JsonObject();
			var strings = new JsonObject();
			foreach (var pair in Values) {
				if (pair.Value is int i) {
					ints[pair.Key] = i;
				}
				else if (pair.Value is float f) {
					floats[pair.Key] = f;
				}
				else {
					strings[pair.Key] = (string)pair.Value;
				}
			}
			var root = new JsonObject { ["int"] = ints, ["float"] = floats, ["string"] = strings };
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
		}

		/// <summary>
		/// Every change rewrites the whole file at once, while Unity keeps changes in memory until
		/// Save is called or the application quits; DeleteKey writes at once too.
		/// </summary>
		static void Set(string key, object value)
		{
			Values[key] = value;
			Write();
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out object value) && value is int i ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return Values.TryGetValue(key, out object value) && value is float f ? f : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out object value) && value is string s ? s : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value); }

		public static void SetFloat(string key, float value) { Set(key, value); }

		public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key)) {
				Write();
			}
		}

		public static void Save() { Write(); }
	}
}
