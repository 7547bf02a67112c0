// Stand-in of UnityEngine (Unity's engine API): a plain replacement that lets the project's code run; not the real library.
// Resources: the prefabs the host registered (EngineHost.RegisterPrefab), else a blank placeholder named after the path.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<(string, Type), Object> s_Placeholders = new Dictionary<(string, Type), Object>();
		internal static void ClearPlaceholders() { s_Placeholders.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			Type t = systemTypeInstance ?? typeof(Object);
			if (EngineHost.HasPrefab(path) && (t == typeof(Object) || t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)))
			{
				GameObject go = EngineHost.PrefabAsset(path);
				if (go == null) return null;
				if (typeof(Component).IsAssignableFrom(t)) return go.GetComponent(t);
				return go;
			}
			// A path with nothing registered gives a placeholder here; Unity's Load returns null
			// for a missing asset.
			return Placeholder(path, t);
		}

		// missing art: a blank asset of the asked type, named after the path; the same one for the same path
		static Object Placeholder(string path, Type t)
		{
			if (t == typeof(Object)) t = typeof(GameObject);
			if (s_Placeholders.TryGetValue((path, t), out Object o) && Object.IsNativeAlive(o)) return o;
			string name = path.Split('/').Last();
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
				Debug.LogWarning("Resources.Load: nothing registered at '" + path + "'; a blank " + t.Name + " stands in");
			if (t == typeof(GameObject)) o = AssetObject(name);
			else if (typeof(Component).IsAssignableFrom(t))
			{
				if (t.IsAbstract) return null;
				GameObject go = AssetObject(name);
				o = EngineHost.AddComponent(go, t);
			}
			else if (t == typeof(Sprite) || t == typeof(Texture2D) || t == typeof(Texture))
			{
				var tex = new Texture2D(100, 100) { name = name };
				o = t == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f)) : tex;
			}
			else if (t == typeof(AudioClip)) o = AudioClip.Create(name, 44100, 1, 44100, false);
			else if (t == typeof(TextAsset)) o = new TextAsset("");
			else if (t == typeof(Material)) o = new Material(Shader.Find("Standard"));
			else if (t == typeof(Shader)) o = Shader.Find(name);
			else if (t == typeof(Font)) o = new Font(name);
			else if (!t.IsAbstract && t.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				o = (Object)Activator.CreateInstance(t, true);
			else return null;
			o.name = name;
			s_Placeholders[(path, t)] = o;
			return o;
		}
		static GameObject AssetObject(string name)
		{
			EngineHost.s_AssetBuilding++;
			try { return new GameObject(name); }
			finally { EngineHost.s_AssetBuilding--; }
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string prefix = string.IsNullOrEmpty(path) ? "" : path.TrimEnd('/') + "/";
			var list = new List<Object>();
			foreach (string p in EngineHost.PrefabPaths())
				if (p == path || p.StartsWith(prefix))
				{
					Object o = Load(p, systemTypeInstance);
					if (o != null && systemTypeInstance.IsInstanceOfType(o)) list.Add(o);
				}
			return list.ToArray();
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			var list = EngineHost.FindObjects(type, true).ToList();
			foreach (var a in EngineHost.s_PrefabAssets.Values)
				if (Object.IsNativeAlive(a))
					foreach (var g in a.SelfAndDescendants(true))
					{
						if (type.IsInstanceOfType(g)) list.Add(g);
						list.AddRange(g.m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)));
					}
			list.AddRange(s_Placeholders.Values.Where(o => Object.IsNativeAlive(o) && type.IsInstanceOfType(o) && !list.Contains(o)));
			return list.ToArray();
		}
		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray(); }
		/// <summary>
		/// Does nothing here; Unity unloads the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		/// <summary>
		/// The operation is already finished when returned here; Unity's unload runs
		/// asynchronously.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
	}
}
