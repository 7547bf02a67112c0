// Stand-in of UnityEngine.WWW and UnityEngine.WWWForm: a plain replacement that lets the project's code run; not the real library.
// WWW does real HTTP through UnityWebRequest (System.Net.Http); it is done on a frame, so a coroutine may yield it.
// A form posts application/x-www-form-urlencoded (multipart/form-data once binary data is added).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly UnityWebRequest m_Request;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form != null ? form.data : null, form != null ? form.headers : null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			bool post = postData != null;
			m_Request = new UnityWebRequest(url, post ? UnityWebRequest.kHttpVerbPOST : UnityWebRequest.kHttpVerbGET,
				new DownloadHandlerBuffer(), post ? new UploadHandlerRaw(postData) { contentType = "application/x-www-form-urlencoded" } : null);
			if (headers != null) foreach (KeyValuePair<string, string> h in headers) m_Request.SetRequestHeader(h.Key, h.Value);
			m_Request.SendWebRequest();
		}

		public string url { get; private set; }
		public bool isDone { get { return m_Request.isDone; } }
		/// <summary>
		/// Fixed 0.5 until the request is done in this stub, while Unity's WWW reports the fraction
		/// transferred.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0.5f; } }
		public float uploadProgress { get { return isDone ? 1f : 0.5f; } }
		public int bytesDownloaded { get { byte[] b = bytes; return b != null ? b.Length : 0; } }
		public override bool keepWaiting { get { return !isDone; } }

		/// <summary>null when the request succeeded (an HTTP error status is an error, as in Unity).</summary>
		public string error { get { return isDone ? m_Request.error : null; } }
		public byte[] bytes { get { return isDone && m_Request.downloadHandler != null ? m_Request.downloadHandler.data ?? new byte[0] : new byte[0]; } }
		public string text { get { return isDone && m_Request.downloadHandler != null ? m_Request.downloadHandler.text ?? "" : ""; } }
		public Dictionary<string, string> responseHeaders
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				if (isDone && m_Request.GetResponseHeaders() != null) foreach (var kv in m_Request.GetResponseHeaders()) h[kv.Key.ToUpperInvariant()] = kv.Value;
				// The status line holds only the code, e.g. "HTTP/1.1 200", without the reason
				// phrase that Unity's WWW adds after it.
				if (isDone && m_Request.responseCode > 0) h["STATUS"] = "HTTP/1.1 " + m_Request.responseCode;
				return h;
			}
		}

		Texture2D m_Texture;
		/// <summary>A texture of the downloaded image (a placeholder: the stand-in does not decode pixels).</summary>
		public Texture2D texture { get { if (m_Texture == null) m_Texture = MakeTexture(bytes); return m_Texture; } }
		/// <summary>
		/// Returns the very same texture as texture in this stub, unlike Unity, where this one
		/// cannot be read from script.
		/// </summary>
		public Texture2D textureNonReadable { get { return texture; } }
		public void LoadImageIntoTexture(Texture2D texture) { if (texture != null) texture.LoadImage(bytes); }

		internal static Texture2D MakeTexture(byte[] data)
		{
			Texture2D t = new Texture2D(2, 2);
			if (data != null && data.Length > 0) t.LoadImage(data);
			return t;
		}

		public void Dispose() { m_Request.Dispose(); }

		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
		public static string EscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			if (s == "") return "";
			return HttpEncode(e.GetBytes(s));
		}
		public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }
		/// <summary>
		/// The encoding argument is ignored, because WebUtility.UrlDecode always decodes as UTF-8.
		/// Unity decodes with the given encoding.
		/// </summary>
		public static string UnEscapeURL(string s, Encoding e) { return s == null ? null : WebUtility.UrlDecode(s); }

		/// <summary>Form escaping as Unity's: space as '+', other bytes outside [A-Za-z0-9-_.*] as %XX (upper case).</summary>
		internal static string HttpEncode(byte[] bytes)
		{
			StringBuilder sb = new StringBuilder();
			foreach (byte b in bytes)
			{
				char c = (char)b;
				if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
				else if (c == ' ') sb.Append('+');
				else sb.Append('%').Append(((int)b).ToString("X2"));
			}
			return sb.ToString();
		}
	}

	public class WWWForm
	{
		readonly List<string> m_Names = new List<string>();
		readonly List<byte[]> m_Values = new List<byte[]>();
		readonly List<string> m_FileNames = new List<string>();
		readonly List<string> m_Types = new List<string>();
		readonly string m_Boundary = "----StandInBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);
		bool m_Multipart;

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
		public void AddField(string fieldName, string value, Encoding e)
		{
			m_Names.Add(fieldName);
			m_Values.Add(e.GetBytes(value ?? ""));
			m_FileNames.Add(null);
			m_Types.Add("text/plain; charset=\"" + e.WebName + "\"");
		}
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			m_Multipart = true;
			m_Names.Add(fieldName);
			m_Values.Add(contents ?? new byte[0]);
			m_FileNames.Add(fileName ?? fieldName + ".dat");
			m_Types.Add(mimeType ?? "application/octet-stream");
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				MemoryStream ms = new MemoryStream();
				if (m_Multipart)
				{
					for (int i = 0; i < m_Names.Count; i++)
					{
						StringBuilder sb = new StringBuilder();
						sb.Append("--").Append(m_Boundary).Append("\r\n");
						sb.Append("Content-Type: ").Append(m_Types[i]).Append("\r\n");
						sb.Append("Content-disposition: form-data; name=\"").Append(m_Names[i]).Append('"');
						if (m_FileNames[i] != null) sb.Append("; filename=\"").Append(m_FileNames[i]).Append('"');
						sb.Append("\r\n\r\n");
						byte[] head = Encoding.UTF8.GetBytes(sb.ToString());
						ms.Write(head, 0, head.Length);
						ms.Write(m_Values[i], 0, m_Values[i].Length);
						ms.Write(new byte[] { 13, 10 }, 0, 2);
					}
					byte[] tail = Encoding.UTF8.GetBytes("--" + m_Boundary + "--\r\n");
					ms.Write(tail, 0, tail.Length);
				}
				else
				{
					for (int i = 0; i < m_Names.Count; i++)
					{
						string pair = (i > 0 ? "&" : "") + WWW.HttpEncode(Encoding.UTF8.GetBytes(m_Names[i])) + "=" + WWW.HttpEncode(m_Values[i]);
						byte[] b = Encoding.UTF8.GetBytes(pair);
						ms.Write(b, 0, b.Length);
					}
				}
				return ms.ToArray();
			}
		}
	}
}
