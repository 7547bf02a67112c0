// Stand-in of UnityEngine (Unity's engine API): a plain replacement that lets the project's code run; not the real library.
// EngineHost: the host's entry points (frame loop, scene and prefab registration, posting from other threads) and
// the bookkeeping behind GameObject/Component life (activation, messages, destruction, scene loads).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		// ---- state ----
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();      // live scene objects (not assets)
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
		static readonly List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
		static readonly Dictionary<string, Func<GameObject>> s_Prefabs = new Dictionary<string, Func<GameObject>>();
		internal static readonly Dictionary<string, GameObject> s_PrefabAssets = new Dictionary<string, GameObject>();
		static readonly List<PendingLoad> s_PendingLoads = new List<PendingLoad>();
		internal static int s_SceneBuilding;   // >0 while a scene builder runs: messages are deferred
		internal static int s_AssetBuilding;   // >0 while a prefab builder runs: objects are assets
		internal static int s_Phase;           // 1 while end-of-frame coroutines run
		static bool s_InFrame;
		static string s_DataFolder;

		class InvokeEntry { public MonoBehaviour mb; public string name; public float due; public float rate; }
		class PendingLoad { public int index; public LoadSceneMode mode; public AsyncOperation op; }

		/// <summary>Exceptions thrown by the game's messages, coroutines and posted actions (also logged to standard error).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();
		/// <summary>URLs passed to Application.OpenURL.</summary>
		public static readonly List<string> OpenedUrls = new List<string>();
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }
		/// <summary>Stand-ins in this assembly hook their own reset here (PlayerPrefs, DOTween, ...).</summary>
		internal static event Action ResetHooks;

		public static string DataFolder
		{
			get
			{
				if (s_DataFolder == null) s_DataFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "engine-standin-data");
				System.IO.Directory.CreateDirectory(s_DataFolder);
				return s_DataFolder;
			}
			set { s_DataFolder = value; }
		}

		public static void RegisterScene(string name, Action build)
		{
			int i = s_Scenes.FindIndex(p => p.Key == name);
			if (i >= 0) s_Scenes[i] = new KeyValuePair<string, Action>(name, build);
			else s_Scenes.Add(new KeyValuePair<string, Action>(name, build));
		}
		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			s_Prefabs[path] = build;
			s_PrefabAssets.Remove(path);
		}
		public static void Post(Action action) { if (action != null) s_Posted.Enqueue(action); }
		/// <summary>The application goes to the background (true) or comes back (false): OnApplicationPause to every active component, as Unity sends it.</summary>
		public static void ApplicationPause(bool pause)
		{
			foreach (var mb in Snapshot()) if (mb.m_Awoken && mb.isActiveAndEnabled) Messages.SendTo(mb, "OnApplicationPause", pause);
		}

		public static List<GameObject> SceneRoots() { return s_Objects.Where(g => g.m_Transform.m_Parent == null).ToList(); }

		public static void Reset()
		{
			foreach (var root in SceneRoots()) DestroyNow(root);
			foreach (var a in s_PrefabAssets.Values) DestroyNow(a);
			s_Objects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_DestroyQueue.Clear();
			while (s_Posted.TryDequeue(out _)) { }
			s_Scenes.Clear(); s_Prefabs.Clear(); s_PrefabAssets.Clear(); s_PendingLoads.Clear();
			Resources.ClearPlaceholders();
			s_SceneBuilding = 0; s_AssetBuilding = 0; s_Phase = 0; s_InFrame = false;
			Time.ResetClock();
			SceneManager.ResetScenes();
			Exceptions.Clear(); OpenedUrls.Clear(); QuitRequested = false;
			Application.ResetState();
			Screen.ResetState();
			try
			{
				Type dt = Type.GetType("DG.Tweening.DOTween");
				dt?.GetMethod("Clear", new[] { typeof(bool) })?.Invoke(null, new object[] { true });
			}
			catch (Exception e) { Debug.LogException(e); }
			ResetHooks?.Invoke();
		}

		// ---- the frame ----
		public static void RunFrame(float deltaTime)
		{
			if (s_InFrame) throw new InvalidOperationException("RunFrame called from inside a frame");
			s_InFrame = true;
			try
			{
				Time.Advance(deltaTime);
				// posted actions (those present at the start of the frame)
				int n = s_Posted.Count;
				for (int i = 0; i < n && s_Posted.TryDequeue(out Action a); i++) Guard(a);
				// pending scene loads
				ProcessSceneLoads();
				// Start of new components (Awake/OnEnable ran when they were added, or after the scene build)
				RunStarts();
				// FixedUpdate runs exactly once per frame here, whatever deltaTime is, and no
				// physics step follows; Unity runs it zero or more times per frame at its fixed
				// timestep.
				foreach (var mb in Snapshot()) if (mb.m_Started && mb.isActiveAndEnabled) Messages.Call(mb, "FixedUpdate");
				foreach (var mb in Snapshot()) if (mb.m_Started && mb.isActiveAndEnabled) Messages.Call(mb, "Update");
				RunCoroutines(false);
				RunInvokes();
				foreach (var mb in Snapshot()) if (mb.m_Started && mb.isActiveAndEnabled) Messages.Call(mb, "LateUpdate");
				s_Phase = 1;
				RunCoroutines(true);
				s_Phase = 0;
				RunDestroys();
			}
			finally { s_Phase = 0; s_InFrame = false; }
		}

		static MonoBehaviour[] Snapshot() { return s_Behaviours.ToArray(); }

		internal static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Report(e); }
		}
		internal static void Report(Exception e)
		{
			if (e is System.Reflection.TargetInvocationException t && t.InnerException != null) e = t.InnerException;
			Exceptions.Add(e);
			Debug.LogException(e);
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (var mb in Snapshot())
				{
					if (mb.m_Started || !mb.m_Awoken || mb.m_Destroyed || !mb.isActiveAndEnabled) continue;
					mb.m_Started = true; any = true;
					object r = Messages.Call(mb, "Start");
					if (r is System.Collections.IEnumerator it && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) mb.StartCoroutine(it);
				}
				if (!any) break;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var co in s_Coroutines.ToArray())
			{
				if (co.m_Done) continue;
				if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy) { co.Stop(); continue; }
				if (co.IsReady(endOfFrame)) co.Step();
			}
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
		{
			s_Invokes.Add(new InvokeEntry { mb = mb, name = name, due = Time.time + time, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string name) { s_Invokes.RemoveAll(e => e.mb == (object)mb && (name == null || e.name == name)); }
		internal static bool IsInvoking(MonoBehaviour mb, string name) { return s_Invokes.Any(e => e.mb == (object)mb && (name == null || e.name == name)); }
		static void RunInvokes()
		{
			foreach (var e in s_Invokes.ToArray())
			{
				if (!s_Invokes.Contains(e)) continue;
				if (e.mb.m_Destroyed) { s_Invokes.Remove(e); continue; }
				if (Time.time < e.due) continue;
				if (e.rate < 0) s_Invokes.Remove(e);
				else e.due = e.rate > 0 ? e.due + e.rate : Time.time + 1e-6f;
				if (!Messages.SendTo(e.mb, e.name, null, true))
					Debug.LogError("Trying to Invoke method: " + e.mb.GetType().Name + "." + e.name + " couldn't be called.");
			}
		}

		// ---- object life ----
		internal static void OnGameObjectCreated(GameObject go)
		{
			if (s_AssetBuilding > 0) { go.m_IsAsset = true; return; }
			s_Objects.Add(go);
			go.m_SceneHandle = SceneManager.s_BuildingHandle != 0 ? SceneManager.s_BuildingHandle : SceneManager.s_Active.handle;
		}

		internal static Component AddComponent(GameObject go, Type t)
		{
			if (!Object.IsNativeAlive(go)) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
			if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface)
			{
				Debug.LogError("AddComponent asking for invalid type " + t);
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(t))
			{
				if (t == typeof(RectTransform) && !(go.m_Transform is RectTransform)) ReplaceWithRectTransform(go);
				return go.m_Transform;
			}
			if (t.IsDefined(typeof(DisallowMultipleComponent), true) && go.GetComponent(t) != null)
			{
				Debug.LogWarning("Can't add component '" + t.Name + "' to " + go.name + " because such a component is already added to the game object!");
				return null;
			}
			foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && !req.IsAbstract && go.GetComponent(req) == null) AddComponent(go, req);
			Component c = NewComponent(go, t);
			if (c is MonoBehaviour mb && !go.m_IsAsset && s_SceneBuilding == 0 && go.activeInHierarchy) AwakeAndEnable(mb);
			return c;
		}

		// a component attached without messages
		internal static Component NewComponent(GameObject go, Type t)
		{
			var c = (Component)Activator.CreateInstance(t, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (c is MonoBehaviour mb && !go.m_IsAsset) s_Behaviours.Add(mb);
			return c;
		}

		static void ReplaceWithRectTransform(GameObject go)
		{
			Transform old = go.m_Transform;
			var rt = new RectTransform();
			rt.m_GameObject = go;
			rt.m_Parent = old.m_Parent;
			rt.CopyStateFrom(old);
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
			foreach (var ch in old.m_Children) { ch.m_Parent = rt; rt.m_Children.Add(ch); }
			old.m_Children.Clear();
			go.m_Components[go.m_Components.IndexOf(old)] = rt;
			go.m_Transform = rt;
			old.m_Destroyed = true;
			// in a builder, what already hangs under it becomes UI as well
			if (s_SceneBuilding > 0 || s_AssetBuilding > 0)
				foreach (var ch in rt.m_Children.ToArray())
					if (!(ch is RectTransform)) ReplaceWithRectTransform(ch.m_GameObject);
		}

		internal static void AwakeAndEnable(MonoBehaviour mb)
		{
			if (mb.m_Destroyed || mb.m_GameObject.m_IsAsset || !mb.m_GameObject.activeInHierarchy) return;
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Messages.Call(mb, "Awake");
			}
			if (mb.m_Enabled && !mb.m_EnabledCalled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
			{
				mb.m_EnabledCalled = true;
				Messages.Call(mb, "OnEnable");
			}
		}
		static void Disable(MonoBehaviour mb)
		{
			if (!mb.m_EnabledCalled) return;
			mb.m_EnabledCalled = false;
			Messages.Call(mb, "OnDisable");
		}

		// runs Awake/OnEnable for a tree that became active (children in hierarchy order)
		internal static void ActivateTree(GameObject go)
		{
			if (go.m_IsAsset || go.m_Destroyed || !go.activeInHierarchy) return;
			foreach (var c in go.m_Components.ToArray()) if (c is MonoBehaviour mb) AwakeAndEnable(mb);
			foreach (var ch in go.m_Transform.m_Children.ToArray())
				if (ch.m_GameObject.m_ActiveSelf) ActivateTree(ch.m_GameObject);
		}
		// runs OnDisable for a tree that became inactive, and stops its coroutines
		static void DeactivateTree(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb) { Disable(mb); mb.StopAllCoroutines(); }
			foreach (var ch in go.m_Transform.m_Children.ToArray())
				if (ch.m_GameObject.m_ActiveSelf) DeactivateTree(ch.m_GameObject);
		}

		internal static void OnActiveChanged(GameObject go, bool nowActive)
		{
			if (go.m_IsAsset) return;
			// in a scene build new objects wait for the end of the build; objects already running are disabled at once
			if (!nowActive) DeactivateTree(go);
			else if (s_SceneBuilding == 0) ActivateTree(go);
		}
		internal static void OnParentChanged(Transform t, bool wasActive)
		{
			GameObject go = t.m_GameObject;
			// a builder's object placed under a UI object becomes a UI object, as objects under a Canvas are in a scene
			if ((s_SceneBuilding > 0 || s_AssetBuilding > 0) && t.m_Parent is RectTransform && !(t is RectTransform)) ReplaceWithRectTransform(go);
			if (go.m_IsAsset) return;
			bool now = go.activeInHierarchy;
			if (now && !wasActive && s_SceneBuilding == 0) ActivateTree(go);
			else if (!now && wasActive) DeactivateTree(go);
		}
		internal static void OnEnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || b.m_GameObject == null || b.m_GameObject.m_IsAsset) return;
			if (!b.m_GameObject.activeInHierarchy) return;
			if (!b.m_Enabled) Disable(mb);
			else if (s_SceneBuilding == 0) AwakeAndEnable(mb);
		}

		// ---- destruction ----
		internal static void ScheduleDestroy(Object obj, float t)
		{
			s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
		}
		static void RunDestroys()
		{
			var due = s_DestroyQueue.Where(p => p.Value <= Time.time).ToList();
			s_DestroyQueue.RemoveAll(p => p.Value <= Time.time);
			foreach (var p in due) if (Object.IsNativeAlive(p.Key)) DestroyNow(p.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.IsNativeAlive(obj)) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) DeactivateTree(go);
				if (go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
				go.m_Transform.m_Parent = null;
				DestroyTree(go);
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed.");
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					Disable(mb);
					mb.StopAllCoroutines();
					if (mb.m_Awoken) Messages.Call(mb, "OnDestroy");
					CancelInvoke(mb, null);
					s_Behaviours.Remove(mb);
				}
				c.m_GameObject?.m_Components.Remove(c);
				c.m_Destroyed = true;
			}
			else obj.m_Destroyed = true;
		}
		static void DestroyTree(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb)
				{
					mb.StopAllCoroutines();
					if (mb.m_Awoken && !go.m_IsAsset) Messages.Call(mb, "OnDestroy");
					CancelInvoke(mb, null);
					s_Behaviours.Remove(mb);
				}
			foreach (var ch in go.m_Transform.m_Children.ToArray()) DestroyTree(ch.m_GameObject);
			foreach (var c in go.m_Components) c.m_Destroyed = true;
			go.m_Destroyed = true;
			s_Objects.Remove(go);
		}

		// ---- scenes ----
		internal static int SceneIndex(string name)
		{
			int i = s_Scenes.FindIndex(p => p.Key == name);
			if (i < 0 && name != null && name.Contains("/")) i = s_Scenes.FindIndex(p => p.Key == System.IO.Path.GetFileNameWithoutExtension(name));
			return i;
		}
		internal static int SceneCount { get { return s_Scenes.Count; } }
		internal static string SceneName(int index) { return index >= 0 && index < s_Scenes.Count ? s_Scenes[index].Key : null; }
		internal static AsyncOperation QueueLoad(int index, LoadSceneMode mode, bool async)
		{
			if (index < 0 || index >= s_Scenes.Count)
			{
				Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return null;
			}
			var op = async ? new AsyncOperation() : null;
			s_PendingLoads.Add(new PendingLoad { index = index, mode = mode, op = op });
			return op;
		}
		static void ProcessSceneLoads()
		{
			foreach (var p in s_PendingLoads.ToArray())
			{
				// An async load here completes all at once at the start of the first frame that
				// allows activation; until then progress holds at 0.9, as in Unity, but there are
				// no earlier progress values, whereas Unity spreads the load over several frames.
				if (p.op != null && !p.op.allowSceneActivation) { p.op.m_Progress = 0.9f; continue; }
				s_PendingLoads.Remove(p);
				LoadNow(p.index, p.mode);
				p.op?.Finish();
			}
		}
		static void LoadNow(int index, LoadSceneMode mode)
		{
			string name = s_Scenes[index].Key;
			Scene old = SceneManager.s_Active;
			if (mode == LoadSceneMode.Single)
			{
				foreach (var root in SceneRoots()) if (!root.m_DontDestroy) DestroyNow(root);
				s_DestroyQueue.RemoveAll(p => !Object.IsNativeAlive(p.Key));
				SceneManager.RaiseUnloaded(old);
			}
			Scene scene = SceneManager.NewScene(name, index);
			if (mode == LoadSceneMode.Single) SceneManager.s_Active = scene;
			SceneManager.s_BuildingHandle = scene.handle;
			s_SceneBuilding++;
			try { s_Scenes[index].Value?.Invoke(); }
			catch (Exception e) { Report(e); }
			finally { s_SceneBuilding--; SceneManager.s_BuildingHandle = 0; }
			Time.s_LevelLoadTime = Time.time;
			foreach (var root in SceneRoots()) ActivateTree(root);
			SceneManager.RaiseLoaded(scene, mode);
			if (mode == LoadSceneMode.Single) SceneManager.RaiseActiveChanged(old, scene);
		}

		internal static Scene SceneOf(GameObject go)
		{
			if (go.m_IsAsset) return default(Scene);
			GameObject root = go.m_Transform.root.m_GameObject;
			if (root.m_DontDestroy) return SceneManager.s_DontDestroyScene;
			return SceneManager.ByHandle(root.m_SceneHandle);
		}

		// ---- lookup ----
		internal static IEnumerable<GameObject> AllSceneObjects()
		{
			foreach (var root in SceneRoots())
				foreach (var g in root.SelfAndDescendants(true)) yield return g;
		}
		internal static int RootIndex(Transform t) { return SceneRoots().IndexOf(t.m_GameObject); }

		internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
		{
			foreach (var g in AllSceneObjects())
			{
				if (!includeInactive && !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (var c in g.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static GameObject FindGameObject(string path)
		{
			if (string.IsNullOrEmpty(path)) return null;
			bool rooted = path.StartsWith("/");
			string[] parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return null;
			foreach (var g in AllSceneObjects())
			{
				if (g.name != parts[parts.Length - 1] || !g.activeInHierarchy) continue;
				Transform t = g.m_Transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--)
				{
					t = t.m_Parent;
					ok = t != null && t.m_GameObject.name == parts[i];
				}
				if (ok && rooted && t.m_Parent != null) ok = false;
				if (ok) return g;
			}
			return null;
		}

		static readonly Dictionary<string, Type> s_TypeCache = new Dictionary<string, Type>();
		internal static Type FindTypeByName(string name)
		{
			lock (s_TypeCache)
			{
				if (s_TypeCache.TryGetValue(name, out Type t)) return t;
				foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = asm.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
					t = types.FirstOrDefault(x => x.FullName == name) ?? types.FirstOrDefault(x => x.Name == name);
					if (t != null) break;
				}
				if (t != null) s_TypeCache[name] = t;
				return t;
			}
		}
		internal static bool TypeNameMatches(Type t, string name) { return t.Name == name || t.FullName == name; }

		// ---- prefab assets ----
		internal static bool HasPrefab(string path) { return s_Prefabs.ContainsKey(path); }
		internal static List<string> PrefabPaths() { return s_Prefabs.Keys.ToList(); }
		internal static GameObject PrefabAsset(string path)
		{
			if (s_PrefabAssets.TryGetValue(path, out GameObject go) && Object.IsNativeAlive(go)) return go;
			if (!s_Prefabs.TryGetValue(path, out Func<GameObject> build)) return null;
			s_AssetBuilding++;
			try { go = build(); }
			catch (Exception e) { Report(e); go = null; }
			finally { s_AssetBuilding--; }
			if (go != null)
			{
				MarkAsset(go);
				s_PrefabAssets[path] = go;
			}
			return go;
		}
		static void MarkAsset(GameObject go)
		{
			if (!go.m_IsAsset)
			{
				go.m_IsAsset = true;
				s_Objects.Remove(go);
				foreach (var c in go.m_Components) if (c is MonoBehaviour mb) s_Behaviours.Remove(mb);
			}
			foreach (var ch in go.m_Transform.m_Children) MarkAsset(ch.m_GameObject);
		}
	}
}
