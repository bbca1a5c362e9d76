// Stand-in for Unity's UnityEngine.Resources and TextAsset: assets the host registers under a path, else text/bytes
// files under Application.dataPath/Resources (path + "", ".txt", ".bytes" or ".json"); anything else is null.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		public TextAsset(string text)
		{
			m_Bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
		}

		internal TextAsset(string name, byte[] bytes)
		{
			m_Name = name;
			m_Bytes = bytes;
		}

		public byte[] bytes { get { return m_Bytes; } }

		public string text
		{
			get {
				using (var reader = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true)) {
					return reader.ReadToEnd();
				}
			}
		}

		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
		static readonly string[] s_Extensions = { "", ".txt", ".bytes", ".json" };

		internal static void Register(string path, Object asset) { s_Assets[path] = asset; }

		internal static void Clear() { s_Assets.Clear(); }

		public static T Load<T>(string path) where T : Object
		{
			if (s_Assets.TryGetValue(path, out Object asset) && asset != null) {
				if (asset is T t) {
					return t;
				}
				if (asset is GameObject go && typeof(Component).IsAssignableFrom(typeof(T))) {
					return go.GetComponent<T>();
				}
				return null;
			}
			// Only text assets come from disk; Unity also loads textures, sprites and other assets
			// from Resources.
			if (typeof(T) == typeof(TextAsset) || typeof(T) == typeof(Object)) {
				string basePath = Path.Combine(Application.dataPath, "Resources", path);
				foreach (string extension in s_Extensions) {
					if (File.Exists(basePath + extension)) {
						return (T)(Object)new TextAsset(Path.GetFileName(path), File.ReadAllBytes(basePath + extension));
					}
				}
			}
			return null;
		}
	}
}
