// Stand-in of UnityEngine.SceneManagement (Unity's engine API): a plain replacement that lets the project's code run; not the real library.
// Scenes are the builders that the host registered (EngineHost.RegisterScene); a load acts at the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	[Serializable]
	public struct Scene : IEquatable<Scene>
	{
		internal int m_Handle;
		internal Scene(int handle) { m_Handle = handle; }
		internal int handle { get { return m_Handle; } }
		internal SceneManager.SceneData Data { get { return SceneManager.DataOf(m_Handle); } }

		public string name { get { return Data?.name; } }
		/// <summary>
		/// The path is built from the name here; Unity gives the scene asset's real path.
		/// </summary>
		public string path { get { var d = Data; return d == null ? null : "Assets/Scenes/" + d.name + ".unity"; } }
		public int buildIndex { get { return Data?.buildIndex ?? -1; } }
		public bool isLoaded { get { return Data?.loaded ?? false; } }
		public bool IsValid() { return Data != null; }
		public int rootCount { get { return GetRootGameObjects().Length; } }
		public GameObject[] GetRootGameObjects()
		{
			int h = m_Handle;
			return EngineHost.SceneRoots().Where(g => g.scene.m_Handle == h).ToArray();
		}
		public void GetRootGameObjects(List<GameObject> rootGameObjects) { rootGameObjects.Clear(); rootGameObjects.AddRange(GetRootGameObjects()); }
		public int GetHandle() { return m_Handle; }

		public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
		public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
		public bool Equals(Scene o) { return m_Handle == o.m_Handle; }
		public override bool Equals(object o) { return o is Scene s && s.m_Handle == m_Handle; }
		public override int GetHashCode() { return m_Handle; }
	}

	public static class SceneManager
	{
		internal class SceneData { public int handle; public string name; public int buildIndex; public bool loaded; }
		static readonly Dictionary<int, SceneData> s_Data = new Dictionary<int, SceneData>();
		static int s_NextHandle;
		internal static Scene s_Active;
		internal static Scene s_DontDestroyScene;
		internal static int s_BuildingHandle;

		static SceneManager() { ResetScenes(); }

		internal static void ResetScenes()
		{
			s_Data.Clear();
			s_NextHandle = 0;
			s_DontDestroyScene = NewSceneData("DontDestroyOnLoad", -1);
			s_Active = NewSceneData("", -1);   // the empty scene before the first load
			s_BuildingHandle = 0;
			sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
		}
		static Scene NewSceneData(string name, int index)
		{
			var d = new SceneData { handle = ++s_NextHandle, name = name, buildIndex = index, loaded = true };
			s_Data[d.handle] = d;
			return new Scene(d.handle);
		}
		internal static Scene NewScene(string name, int index) { return NewSceneData(name, index); }
		internal static SceneData DataOf(int handle) { s_Data.TryGetValue(handle, out SceneData d); return d; }
		internal static Scene ByHandle(int handle) { return new Scene(handle); }

		internal static void RaiseUnloaded(Scene old)
		{
			var d = old.Data;
			if (d == null || !d.loaded) return;
			d.loaded = false;
			var h = sceneUnloaded;
			if (h != null) EngineHost.Guard(() => h(old));
		}
		internal static void RaiseLoaded(Scene s, LoadSceneMode mode) { var h = sceneLoaded; if (h != null) EngineHost.Guard(() => h(s, mode)); }
		internal static void RaiseActiveChanged(Scene a, Scene b) { var h = activeSceneChanged; if (h != null) EngineHost.Guard(() => h(a, b)); }

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		public static int sceneCount { get { return s_Data.Values.Count(d => d.loaded && d.buildIndex >= 0); } }
		public static int sceneCountInBuildSettings { get { return EngineHost.SceneCount; } }
		public static Scene GetActiveScene() { return s_Active; }
		public static bool SetActiveScene(Scene scene) { if (!scene.isLoaded) return false; Scene old = s_Active; s_Active = scene; if (old != scene) RaiseActiveChanged(old, scene); return true; }
		public static Scene GetSceneAt(int index) { var l = s_Data.Values.Where(d => d.loaded && d.buildIndex >= 0).ToList(); return index >= 0 && index < l.Count ? new Scene(l[index].handle) : default(Scene); }
		/// <summary>
		/// Only the name is compared here; Unity also accepts the scene's path.
		/// </summary>
		public static Scene GetSceneByName(string name) { var d = s_Data.Values.LastOrDefault(x => x.loaded && x.name == name && x.buildIndex >= 0); return d != null ? new Scene(d.handle) : default(Scene); }
		public static Scene GetSceneByBuildIndex(int buildIndex) { var d = s_Data.Values.LastOrDefault(x => x.loaded && x.buildIndex == buildIndex); return d != null ? new Scene(d.handle) : default(Scene); }

		static int IndexOf(string sceneName)
		{
			int i = EngineHost.SceneIndex(sceneName);
			if (i < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
			return i;
		}
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { int i = IndexOf(sceneName); if (i >= 0) EngineHost.QueueLoad(i, mode, false); }
		public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { EngineHost.QueueLoad(sceneBuildIndex, mode, false); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { int i = IndexOf(sceneName); return i >= 0 ? EngineHost.QueueLoad(i, mode, true) : null; }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return EngineHost.QueueLoad(sceneBuildIndex, mode, true); }

		/// <summary>
		/// Nothing is checked here before the roots are destroyed, not even whether the scene is
		/// the last one loaded; Unity refuses to unload the last loaded scene.
		/// </summary>
		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			var op = new AsyncOperation();
			EngineHost.Post(() =>
			{
				foreach (var root in scene.GetRootGameObjects()) Object.DestroyImmediate(root);
				RaiseUnloaded(scene);
				op.Finish();
			});
			return op;
		}
		public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
		public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { return UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex)); }
	}
}
