// Stand-in of UnityEngine (Unity's engine API): a plain replacement that lets the project's code run; not the real library.
// Components that only keep the state the code reads: camera, audio, animation, canvas, renderers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{

	// no projection: screen and world points are the same (x, y), as for an orthographic camera at the origin
	public sealed class Camera : Behaviour
	{
		public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); } }
		public static Camera current { get { return main; } }
		public static Camera[] allCameras { get { return EngineHost.FindObjects(typeof(Camera), false).Cast<Camera>().Where(c => c.enabled).ToArray(); } }
		public static int allCamerasCount { get { return allCameras.Length; } }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float depth { get; set; }
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		/// <summary>
		/// The setter ignores the value, so aspect always follows the screen; in Unity setting it
		/// overrides the ratio.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } set { } }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0);
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		/// <summary>
		/// Always the full screen, ignoring rect and the setter; Unity derives it from rect.
		/// </summary>
		public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } set { } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
		public Vector3 WorldToViewportPoint(Vector3 position) { return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z); }
		public Vector3 ViewportToWorldPoint(Vector3 position) { return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z); }
		public Vector3 ScreenToViewportPoint(Vector3 position) { return WorldToViewportPoint(position); }
		public Vector3 ViewportToScreenPoint(Vector3 position) { return ViewportToWorldPoint(position); }
		public void Render() { }
	}

	public sealed class AudioSource : Behaviour
	{
		bool m_Playing, m_Paused;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		/// <summary>
		/// Only Play and Stop reset it, and it never advances during playback as Unity's does.
		/// </summary>
		public float time { get; set; }
		public int priority { get; set; } = 128;
		public float spatialBlend { get; set; }
		public bool ignoreListenerPause { get; set; }
		public bool isPlaying { get { return m_Playing && !m_Paused && clip != null && isActiveAndEnabled; } }
		public void Play() { if (clip != null) { m_Playing = true; m_Paused = false; time = 0; } }
		public void Play(ulong delay) { Play(); }
		/// <summary>
		/// The delay is ignored and playback starts at once; Unity waits the delay first.
		/// </summary>
		public void PlayDelayed(float delay) { Play(); }
		public void PlayScheduled(double time) { Play(); }
		/// <summary>
		/// Plays nothing and leaves isPlaying as it was; Unity plays the clip once over the current
		/// sound.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { m_Playing = false; m_Paused = false; time = 0; }
		public void Pause() { m_Paused = true; }
		public void UnPause() { m_Paused = false; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	// keeps parameters and the last state played; no animation runs
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
		string m_State;
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public bool isInitialized { get { return true; } }
		public static int StringToHash(string name) { unchecked { int h = 0; foreach (char c in name) h = h * 31 + c; return h; } }
		T Get<T>(string n) { return m_Params.TryGetValue(n, out object v) && v is T t ? t : default(T); }
		public void SetInteger(string name, int value) { m_Params[name] = value; }
		public int GetInteger(string name) { return Get<int>(name); }
		public void SetFloat(string name, float value) { m_Params[name] = value; }
		/// <summary>
		/// dampTime and deltaTime are ignored and the value is set at once; Unity moves toward it
		/// over time.
		/// </summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { m_Params[name] = value; }
		public float GetFloat(string name) { return Get<float>(name); }
		public void SetBool(string name, bool value) { m_Params[name] = value; }
		public bool GetBool(string name) { return Get<bool>(name); }
		public void SetTrigger(string name) { m_Params[name] = true; }
		public void ResetTrigger(string name) { m_Params.Remove(name); }
		public void Play(string stateName) { m_State = stateName; }
		public void Play(string stateName, int layer) { m_State = stateName; }
		public void Play(string stateName, int layer, float normalizedTime) { m_State = stateName; }
		public void CrossFade(string stateName, float normalizedTransitionDuration) { m_State = stateName; }
		public void Rebind() { m_Params.Clear(); m_State = null; }
		/// <summary>
		/// Advances nothing; in Unity this steps the animator by deltaTime.
		/// </summary>
		public void Update(float deltaTime) { }
	}


	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
		public float planeDistance { get; set; } = 100f;
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public bool overrideSorting { get; set; }
		public bool pixelPerfect { get; set; }
		public float scaleFactor { get; set; } = 1f;
		public float referencePixelsPerUnit { get; set; } = 100f;
		public int targetDisplay { get; set; }
		public bool isRootCanvas { get { var p = transform.parent; return p == null || p.GetComponentInParent<Canvas>() == null; } }
		public Canvas rootCanvas { get { Canvas r = this; for (Transform t = transform.parent; t != null; t = t.parent) { var c = t.GetComponent<Canvas>(); if (c != null) r = c; } return r; } }
		public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
		public static void ForceUpdateCanvases() { }
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
		public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return blocksRaycasts; }
	}

	public sealed class CanvasRenderer : Component
	{
		Color m_Color = Color.white;
		float m_Alpha = 1f;
		public bool cull { get; set; }
		public bool cullTransparentMesh { get; set; }
		public int materialCount { get; set; }
		public int absoluteDepth { get { return 0; } }
		public bool hasMoved { get { return false; } }
		public void SetColor(Color color) { m_Color = color; }
		public Color GetColor() { return m_Color; }
		public void SetAlpha(float alpha) { m_Alpha = alpha; }
		public float GetAlpha() { return m_Alpha; }
		public void SetMaterial(Material material, int index) { }
		public void SetMaterial(Material material, Texture texture) { }
		public void SetTexture(Texture texture) { }
		public void SetAlphaTexture(Texture texture) { }
		public void Clear() { }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; }
		/// <summary>
		/// The same object as material; in Unity, reading material makes an instance of the shared
		/// one.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { material = value; } }
		/// <summary>
		/// Only the first entry is kept; Unity keeps every material.
		/// </summary>
		public Material[] materials { get { return material != null ? new[] { material } : new Material[0]; } set { material = value != null && value.Length > 0 ? value[0] : null; } }
		public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		/// <summary>
		/// Zero size at the position; Unity sizes the bounds by the rendered geometry.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}


	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
		public Vector2 size { get; set; } = Vector2.one;
	}

	public sealed class ScreenCapture
	{
		public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 1); }
		// writes a blank picture: there is no display
		public static void CaptureScreenshot(string filename, int superSize)
		{
			try
			{
				string dir = System.IO.Path.GetDirectoryName(filename);
				if (!string.IsNullOrEmpty(dir)) System.IO.Directory.CreateDirectory(dir);
				System.IO.File.WriteAllBytes(filename, new Texture2D(1, 1).EncodeToPNG());
			}
			catch (Exception e) { Debug.LogException(e); }
		}
		public static Texture2D CaptureScreenshotAsTexture() { return CaptureScreenshotAsTexture(1); }
		public static Texture2D CaptureScreenshotAsTexture(int superSize) { int s = Math.Max(1, superSize); return new Texture2D(Screen.width * s, Screen.height * s); }
	}

	// every host answers at once (loopback world): done, 1 ms
	public sealed class Ping
	{
		public Ping(string address) { ip = address; }
		public string ip { get; private set; }
		public bool isDone { get { return true; } }
		public int time { get { return 1; } }
		public void DestroyPing() { }
	}
}
