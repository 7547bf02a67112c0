// Stand-in of UnityEngine (Unity's engine API): a plain replacement that lets the project's code run; not the real library.
// Time, Application, Screen, SystemInfo, Debug, Input and their enums. A desktop player: no input, no display.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		static float s_TimeScale = 1f;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }
		public static float timeSinceLevelLoad { get { return time - s_LevelLoadTime; } }
		internal static float s_LevelLoadTime;
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = Math.Max(0f, value); } }

		internal static void Advance(float dt)
		{
			if (dt < 0) dt = 0;
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			realtimeSinceStartup += dt;
			deltaTime = dt * s_TimeScale;
			time += deltaTime;
		}
		internal static void ResetClock()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0;
			frameCount = 0; s_TimeScale = 1f; s_LevelLoadTime = 0; fixedDeltaTime = 0.02f;
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20, PS4 = 25, XboxOne = 27, tvOS = 31, Switch = 32
	}
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	internal enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Application
	{
		/// <summary>
		/// Always WindowsPlayer here, whatever system runs the code; Unity reports the platform the
		/// player actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return false; } }
		/// <summary>
		/// A fixed "1.0.0" in this stub, where Unity returns the version set in the project's
		/// player settings.
		/// </summary>
		public static string version { get { return "1.0.0"; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }

		static string Sub(string name) { string p = Path.Combine(EngineHost.DataFolder, name); Directory.CreateDirectory(p); return p.Replace('\\', '/'); }
		public static string persistentDataPath { get { return Sub("persistent"); } }
		public static string streamingAssetsPath { get { return Sub("StreamingAssets"); } }
		public static string dataPath { get { return Sub("Data"); } }

		/// <summary>
		/// Unity hands the URL to the system to open; this stub only records it in
		/// EngineHost.OpenedUrls and logs it.
		/// </summary>
		public static void OpenURL(string url) { lock (EngineHost.OpenedUrls) EngineHost.OpenedUrls.Add(url); Debug.Log("OpenURL: " + url); }
		public static void Quit() { Quit(0); }
		/// <summary>
		/// Unity closes the player on Quit; here Quit only sets EngineHost.QuitRequested and sends
		/// OnApplicationQuit to behaviours that are awake and not destroyed, and a second call
		/// returns at once.
		/// </summary>
		public static void Quit(int exitCode)
		{
			if (EngineHost.QuitRequested) return;
			EngineHost.QuitRequested = true;
			foreach (var mb in EngineHost.s_Behaviours.ToArray()) if (mb.m_Awoken && !mb.m_Destroyed) Messages.Call(mb, "OnApplicationQuit");
		}

		internal static void ResetState() { targetFrameRate = -1; runInBackground = false; }
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class Screen
	{
		/// <summary>
		/// A fixed 1334 by 750 screen, changed only by SetResolution, where Unity reports the real
		/// display size.
		/// </summary>
		const int W = 1334, H = 750;
		public static int width { get; private set; } = W;
		public static int height { get; private set; } = H;
		public static bool fullScreen { get; set; }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
		internal static void ResetState()
		{
			width = W; height = H; fullScreen = false; orientation = ScreenOrientation.LandscapeLeft; sleepTimeout = SleepTimeout.SystemSetting;
			autorotateToPortrait = autorotateToPortraitUpsideDown = false; autorotateToLandscapeLeft = autorotateToLandscapeRight = true;
		}
	}

	public static class SystemInfo
	{
		// stable per data folder: each player/test data folder is one device
		public static string deviceUniqueIdentifier
		{
			get
			{
				string f = Path.Combine(EngineHost.DataFolder, "device-id");
				try
				{
					if (File.Exists(f)) { string s = File.ReadAllText(f).Trim(); if (s.Length > 0) return s; }
					string id = Guid.NewGuid().ToString("N");
					File.WriteAllText(f, id);
					return id;
				}
				catch (IOException) { return "standin-device"; }
			}
		}
		public static string deviceModel { get { return "PC"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}

	public static class Debug
	{
		static void Write(LogType type, object message)
		{
			string s = message == null ? "Null" : (message is Object o && !o ? "null" : message.ToString());
			string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ";
			Console.Error.WriteLine(prefix + s);
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		/// <summary>
		/// The context object is ignored in every overload here; in the Unity editor it links the
		/// message to that object.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
		public static void LogFormat(Object context, string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
		public static void LogWarningFormat(Object context, string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
		public static void LogErrorFormat(Object context, string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
		public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
		public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message); }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Home = 278, End = 279, PageUp = 280, PageDown = 281, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	// no input device: nothing is ever pressed or touched
	public static class Input
	{
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool anyKey { get { return false; } }
		public static int touchCount { get { return 0; } }
	}
}
