// Stand-in of UnityEngine.PlayerPrefs: a plain replacement that lets the project's code run; not the real library.
// The values live in PlayerPrefs.json in EngineHost.DataFolder (written at each change and on Save; read when first used and
// again whenever the folder changes or the engine is reset). With no folder set they are kept in memory only.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public class PlayerPrefsException : System.Exception
	{
		public PlayerPrefsException(string error) : base(error) { }
	}

	public class PlayerPrefs
	{
		static readonly object s_Lock = new object();
		static Dictionary<string, object> s_Values;
		static string s_Folder;

		static PlayerPrefs()
		{
			// after a reset the values are read again from the (new) folder
			EngineHost.ResetHooks += () => { lock (s_Lock) s_Values = null; };
		}

		/// <summary>The values of the current data folder, loaded if the folder changed.</summary>
		static Dictionary<string, object> Values
		{
			get
			{
				string folder = EngineHost.DataFolder;
				if (s_Values == null || folder != s_Folder)
				{
					s_Folder = folder;
					s_Values = Load(folder);
				}
				return s_Values;
			}
		}

		static string FilePath(string folder) { return string.IsNullOrEmpty(folder) ? null : Path.Combine(folder, "PlayerPrefs.json"); }

		static Dictionary<string, object> Load(string folder)
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			string path = FilePath(folder);
			if (path == null || !File.Exists(path)) return values;
			try
			{
				JsonObject root = JsonNode.Parse(File.ReadAllText(path)) as JsonObject;
				if (root == null) return values;
				foreach (KeyValuePair<string, JsonNode> kv in root)
				{
					JsonObject entry = kv.Value as JsonObject;
					if (entry == null) continue;
					if (entry.ContainsKey("i")) values[kv.Key] = entry["i"].GetValue<int>();
					else if (entry.ContainsKey("f")) values[kv.Key] = entry["f"].GetValue<float>();
					else if (entry.ContainsKey("s")) values[kv.Key] = entry["s"].GetValue<string>();
				}
			}
			catch (System.Exception e)
			{
				Debug.LogWarning("PlayerPrefs: cannot read " + path + ": " + e.Message);
			}
			return values;
		}

		static void Write()
		{
			string path = FilePath(s_Folder);
			if (path == null || s_Values == null) return;
			JsonObject root = new JsonObject();
			foreach (KeyValuePair<string, object> kv in s_Values)
			{
				JsonObject entry = new JsonObject();
				if (kv.Value is int) entry["i"] = (int)kv.Value;
				else if (kv.Value is float) entry["f"] = (float)kv.Value;
				else entry["s"] = (string)kv.Value;
				root[kv.Key] = entry;
			}
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
		}

		static void Set(string key, object value)
		{
			lock (s_Lock) { Values[key] = value; Write(); }
		}

		static T Get<T>(string key, T defaultValue)
		{
			lock (s_Lock)
			{
				object v;
				return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
			}
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static bool HasKey(string key) { lock (s_Lock) return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { lock (s_Lock) { if (Values.Remove(key)) Write(); } }
		public static void DeleteAll() { lock (s_Lock) { Values.Clear(); Write(); } }
		public static void Save() { lock (s_Lock) { Dictionary<string, object> v = Values; Write(); } }
	}
}
