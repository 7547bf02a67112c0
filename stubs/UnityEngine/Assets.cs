// Stand-in of UnityEngine (Unity's engine API): a plain replacement that lets the project's code run; not the real library.
// Assets that only keep state: textures, sprites, materials, shaders, fonts, audio clips, text assets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }

	public class Texture : Object
	{
		internal int m_Width, m_Height;
		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public int anisoLevel { get; set; } = 1;
		public Vector2 texelSize { get { return new Vector2(m_Width > 0 ? 1f / m_Width : 0, m_Height > 0 ? 1f / m_Height : 0); } }
	}

	public sealed class Texture2D : Texture
	{
		// a 1x1 white PNG, the bytes of every encoded picture here
		static readonly byte[] s_Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");
		Color[] m_Pixels;
		public TextureFormat format { get; private set; }
		/// <summary>
		/// Always 1, even with mipChain true; Unity then reports the whole mip chain.
		/// </summary>
		public int mipmapCount { get { return 1; } }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { m_Width = width; m_Height = height; format = textureFormat; }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain) { }
		public static Texture2D whiteTexture { get { return new Texture2D(4, 4) { name = "white" }; } }
		/// <summary>
		/// Its pixels read white, because Pixels() fills every fresh buffer with white; Unity's
		/// blackTexture is black.
		/// </summary>
		public static Texture2D blackTexture { get { return new Texture2D(4, 4) { name = "black" }; } }

		// reads the size of a PNG or JPEG; the pixels are not decoded
		public bool LoadImage(byte[] data) { return LoadImage(data, false); }
		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			if (data == null || data.Length == 0) return false;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			}
			else if (data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < data.Length)
				{
					if (data[i] != 0xFF) { i++; continue; }
					byte m = data[i + 1];
					int len = (data[i + 2] << 8) | data[i + 3];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
					{
						m_Height = (data[i + 5] << 8) | data[i + 6];
						m_Width = (data[i + 7] << 8) | data[i + 8];
						break;
					}
					i += 2 + len;
				}
			}
			else { m_Width = 8; m_Height = 8; }
			m_Pixels = null;
			return true;
		}
		public bool LoadRawTextureData(byte[] data) { return true; }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		/// <summary>
		/// makeNoLongerReadable is ignored, so pixel reads keep working; Unity stops allowing them.
		/// </summary>
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int width, int height) { m_Width = width; m_Height = height; m_Pixels = null; return true; }
		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { this.format = format; return Resize(width, height); }
		Color[] Pixels() { if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height) { m_Pixels = new Color[Math.Max(0, m_Width * m_Height)]; for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = Color.white; } return m_Pixels; }
		/// <summary>
		/// A coordinate outside the texture gives Color.clear; Unity clamps or repeats it by the
		/// wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) { var p = Pixels(); int i = y * m_Width + x; return i >= 0 && i < p.Length ? p[i] : Color.clear; }
		public void SetPixel(int x, int y, Color color) { var p = Pixels(); int i = y * m_Width + x; if (i >= 0 && i < p.Length) p[i] = color; }
		public Color[] GetPixels() { return (Color[])Pixels().Clone(); }
		public void SetPixels(Color[] colors) { if (colors != null && colors.Length == m_Width * m_Height) m_Pixels = (Color[])colors.Clone(); }
		public Color32[] GetPixels32() { var p = Pixels(); var r = new Color32[p.Length]; for (int i = 0; i < p.Length; i++) r[i] = p[i]; return r; }
		public void SetPixels32(Color32[] colors) { if (colors == null) return; var p = Pixels(); for (int i = 0; i < p.Length && i < colors.Length; i++) p[i] = colors[i]; }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		public byte[] EncodeToPNG() { return (byte[])s_Png.Clone(); }
		/// <summary>
		/// Returns PNG bytes and ignores quality; Unity encodes a JPEG.
		/// </summary>
		public byte[] EncodeToJPG() { return (byte[])s_Png.Clone(); }
		public byte[] EncodeToJPG(int quality) { return (byte[])s_Png.Clone(); }
		/// <summary>
		/// Always zeros at 4 bytes a pixel, whatever the format or the pixels set; Unity returns
		/// the texture's real data.
		/// </summary>
		public byte[] GetRawTextureData() { return new byte[m_Width * m_Height * 4]; }
	}

	public sealed class Sprite : Object
	{
		Texture2D m_Texture;
		Rect m_Rect;
		Vector2 m_Pivot;
		float m_PixelsPerUnit = 100f;
		Vector4 m_Border;

		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }
		public Rect textureRect { get { return m_Rect; } }
		public Vector2 textureRectOffset { get { return Vector2.zero; } }
		public Vector2 pivot { get { return m_Pivot; } }
		public float pixelsPerUnit { get { return m_PixelsPerUnit; } }
		public Vector4 border { get { return m_Border; } }
		public bool packed { get { return false; } }
		/// <summary>
		/// Centered at the origin whatever the pivot; Unity shifts the bounds by the pivot.
		/// </summary>
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0)); } }
		public Texture2D associatedAlphaSplitTexture { get { return null; } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f, Vector4.zero); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot, pixelsPerUnit, Vector4.zero); }
		static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, Vector4 border)
		{
			if (texture == null) return null;
			return new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = pivot, m_PixelsPerUnit = pixelsPerUnit, m_Border = border, name = texture.name };
		}
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
		/// <summary>
		/// Never null, even for an unknown name; Unity returns null then.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static int PropertyToID(string name) { lock (s_Ids) { if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1; return id; } }
		public bool isSupported { get { return true; } }
		public int renderQueue { get { return 2000; } }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { if (source != null) { shader = source.shader; foreach (var p in source.m_Props) m_Props[p.Key] = p.Value; name = source.name; } }
		internal Material() { }
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		T Get<T>(string n, T def) { return m_Props.TryGetValue(n, out object v) && v is T t ? t : def; }
		/// <summary>
		/// True for any name; Unity gives false for properties the shader lacks.
		/// </summary>
		public bool HasProperty(string name) { return true; }
		public void SetFloat(string name, float value) { m_Props[name] = value; }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetInt(string name, int value) { m_Props[name] = (float)value; }
		public int GetInt(string name) { return (int)Get(name, 0f); }
		public void SetColor(string name, Color value) { m_Props[name] = value; }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetVector(string name, Vector4 value) { m_Props[name] = value; }
		public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
		public void SetTexture(string name, Texture value) { m_Props[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void EnableKeyword(string keyword) { }
		public void DisableKeyword(string keyword) { }
	}

	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font(fontname) { fontSize = size }; }
		public static string[] GetOSInstalledFontNames() { return new[] { "Arial" }; }
		public int fontSize { get; set; } = 14;
		public bool dynamic { get { return true; } }
		public int lineHeight { get { return fontSize + 2; } }
		public Material material { get; set; }
		public string[] fontNames { get; set; } = new string[0];
		public bool HasCharacter(char c) { return true; }
		public void RequestCharactersInTexture(string characters) { }
		public void RequestCharactersInTexture(string characters, int size) { }
		public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
	}


	public sealed class AudioClip : Object
	{
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
		public int samples { get; private set; }
		public int channels { get; private set; } = 1;
		public int frequency { get; private set; } = 44100;
		public bool LoadAudioData() { return true; }
		public bool UnloadAudioData() { return true; }
		/// <summary>
		/// Leaves data untouched but returns true; Unity fills it with the clip's samples.
		/// </summary>
		public bool GetData(float[] data, int offsetSamples) { return true; }
		public bool SetData(float[] data, int offsetSamples) { return true; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
		}
	}

	public class TextAsset : Object
	{
		readonly string m_Text;
		readonly byte[] m_Bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Text = text ?? ""; m_Bytes = System.Text.Encoding.UTF8.GetBytes(m_Text); }
		public string text { get { return m_Text; } }
		public byte[] bytes { get { return m_Bytes; } }
		public override string ToString() { return m_Text; }
	}
}
