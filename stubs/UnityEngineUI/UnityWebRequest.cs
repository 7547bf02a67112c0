// Stand-in of UnityEngine.Networking (UnityWebRequest, its handlers and async operation): a plain replacement that lets the
// project's code run; not the real library. Real HTTP through System.Net.Http; the reply is taken in on the frame loop
// (EngineHost.Post), so a coroutine that yields the request resumes on a frame, as in Unity.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
	}

	public class UnityWebRequest : IDisposable
	{
		public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

		public const string kHttpVerbGET = "GET";
		public const string kHttpVerbHEAD = "HEAD";
		public const string kHttpVerbPOST = "POST";
		public const string kHttpVerbPUT = "PUT";
		public const string kHttpVerbCREATE = "CREATE";
		public const string kHttpVerbDELETE = "DELETE";

		static readonly HttpClient s_Client = new HttpClient(new SocketsHttpHandler { UseCookies = false }) { Timeout = Timeout.InfiniteTimeSpan };

		readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		Dictionary<string, string> m_ResponseHeaders;
		CancellationTokenSource m_Cancel;
		UnityWebRequestAsyncOperation m_Operation;
		bool m_Sent;

		public string url { get; set; }
		public Uri uri { get { return new Uri(url); } set { url = value.AbsoluteUri; } }
		public string method { get; set; } = kHttpVerbGET;
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }
		public CertificateHandler certificateHandler { get; set; }
		public bool disposeDownloadHandlerOnDispose { get; set; } = true;
		public bool disposeUploadHandlerOnDispose { get; set; } = true;
		public bool disposeCertificateHandlerOnDispose { get; set; } = true;
		/// <summary>Seconds; 0 = no time limit.</summary>
		public int timeout { get; set; }
		public bool chunkedTransfer { get; set; }
		public bool useHttpContinue { get; set; } = true;
		/// <summary>
		/// Stored but never read: redirects follow HttpClient's own default limit, unlike Unity,
		/// where this sets the most redirects the request follows.
		/// </summary>
		public int redirectLimit { get; set; } = 32;
		public long responseCode { get; private set; }
		public string error { get; private set; }
		public Result result { get; private set; } = Result.InProgress;
		public bool isDone { get; private set; }
		public bool isNetworkError { get { return result == Result.ConnectionError; } }
		public bool isHttpError { get { return result == Result.ProtocolError; } }
		public bool isModifiable { get { return !m_Sent; } }
		/// <summary>
		/// While the request runs, this stub reports a fixed 0.5, and uploadProgress does the same.
		/// Unity instead gives the fraction transferred so far.
		/// </summary>
		public float downloadProgress { get { return isDone ? 1f : (m_Sent ? 0.5f : -1f); } }
		public float uploadProgress { get { return isDone ? 1f : (m_Sent ? 0.5f : -1f); } }
		public ulong downloadedBytes { get { return downloadHandler != null && downloadHandler.data != null ? (ulong)downloadHandler.data.Length : 0UL; } }
		public ulong uploadedBytes { get { return isDone && uploadHandler != null && uploadHandler.data != null ? (ulong)uploadHandler.data.Length : 0UL; } }

		public UnityWebRequest() { }
		public UnityWebRequest(string url) { this.url = url; }
		public UnityWebRequest(Uri uri) { this.uri = uri; }
		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
		{
			this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
		}

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }
		public static UnityWebRequest Delete(string uri) { return new UnityWebRequest(uri, kHttpVerbDELETE); }
		public static UnityWebRequest Head(string uri) { return new UnityWebRequest(uri, kHttpVerbHEAD); }
		public static UnityWebRequest Put(string uri, byte[] bodyData)
		{
			return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
		}
		public static UnityWebRequest Put(string uri, string bodyData) { return Put(uri, Encoding.UTF8.GetBytes(bodyData ?? "")); }

		/// <summary>As Unity's Post(uri, string): the string is URL-escaped and sent as application/x-www-form-urlencoded.</summary>
		public static UnityWebRequest Post(string uri, string postData)
		{
			byte[] data = string.IsNullOrEmpty(postData) ? null : Encoding.UTF8.GetBytes(EscapeURL(postData));
			return PostBytes(uri, data, "application/x-www-form-urlencoded");
		}
		/// <summary>As Unity 2022's Post(uri, string, contentType): the string is sent as it is.</summary>
		public static UnityWebRequest Post(string uri, string postData, string contentType)
		{
			return PostBytes(uri, Encoding.UTF8.GetBytes(postData ?? ""), contentType);
		}
		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			UnityWebRequest r = PostBytes(uri, formData != null ? formData.data : null, null);
			if (formData != null) foreach (KeyValuePair<string, string> h in formData.headers) r.SetRequestHeader(h.Key, h.Value);
			return r;
		}
		public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
		{
			WWWForm form = new WWWForm();
			if (formFields != null) foreach (KeyValuePair<string, string> f in formFields) form.AddField(f.Key, f.Value);
			return Post(uri, form);
		}

		static UnityWebRequest PostBytes(string uri, byte[] data, string contentType)
		{
			UploadHandlerRaw up = data != null && data.Length > 0 ? new UploadHandlerRaw(data) : null;
			if (up != null && contentType != null) up.contentType = contentType;
			return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), up);
		}

		public static string EscapeURL(string s) { return WWW.EscapeURL(s); }
		public static string UnEscapeURL(string s) { return WWW.UnEscapeURL(s); }

		public void SetRequestHeader(string name, string value)
		{
			if (m_Sent) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot modify headers");
			m_Headers[name] = value;
		}
		public string GetRequestHeader(string name) { string v; return m_Headers.TryGetValue(name, out v) ? v : null; }
		public string GetResponseHeader(string name) { string v; return m_ResponseHeaders != null && m_ResponseHeaders.TryGetValue(name, out v) ? v : null; }
		public Dictionary<string, string> GetResponseHeaders() { return m_ResponseHeaders; }

		[Obsolete("Use SendWebRequest")]
		public AsyncOperation Send() { return SendWebRequest(); }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (m_Sent) throw new InvalidOperationException("UnityWebRequest has already been sent");
			m_Sent = true;
			m_Operation = new UnityWebRequestAsyncOperation { webRequest = this };
			m_Cancel = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
			HttpRequestMessage msg;
			try
			{
				msg = BuildMessage();
			}
			catch (Exception e)
			{
				Complete(0, null, null, "Cannot resolve destination host", Result.ConnectionError);
				return m_Operation;
			}
			Task.Run(() => Run(msg, m_Cancel.Token));
			return m_Operation;
		}

		HttpRequestMessage BuildMessage()
		{
			HttpRequestMessage msg = new HttpRequestMessage(new HttpMethod(method), url);
			if (uploadHandler != null && uploadHandler.data != null)
			{
				ByteArrayContent content = new ByteArrayContent(uploadHandler.data);
				string ct = GetRequestHeader("Content-Type") ?? uploadHandler.contentType ?? "application/octet-stream";
				content.Headers.TryAddWithoutValidation("Content-Type", ct);
				msg.Content = content;
			}
			foreach (KeyValuePair<string, string> h in m_Headers)
			{
				if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) continue;
				if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
					msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
			}
			return msg;
		}

		async Task Run(HttpRequestMessage msg, CancellationToken token)
		{
			try
			{
				using (HttpResponseMessage resp = await s_Client.SendAsync(msg, token).ConfigureAwait(false))
				{
					byte[] body = method == kHttpVerbHEAD ? new byte[0] : await resp.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
					Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					foreach (var h in resp.Headers) headers[h.Key] = string.Join(", ", h.Value);
					foreach (var h in resp.Content.Headers) headers[h.Key] = string.Join(", ", h.Value);
					int code = (int)resp.StatusCode;
					bool httpError = code >= 400;
					string err = httpError ? "HTTP/1.1 " + code + " " + resp.ReasonPhrase : null;
					EngineHost.Post(() => Complete(code, body, headers, err, httpError ? Result.ProtocolError : Result.Success));
				}
			}
			catch (OperationCanceledException)
			{
				string err = m_Aborted ? "Request aborted" : "Request timeout";
				EngineHost.Post(() => Complete(0, null, null, err, Result.ConnectionError));
			}
			catch (Exception e)
			{
				string err = e is HttpRequestException ? "Cannot connect to destination host" : e.Message;
				EngineHost.Post(() => Complete(0, null, null, err, Result.ConnectionError));
			}
			finally
			{
				msg.Dispose();
			}
		}

		bool m_Aborted;

		/// <summary>Takes the reply in (on the frame loop) and marks the request and its operation done.</summary>
		void Complete(long code, byte[] body, Dictionary<string, string> headers, string err, Result res)
		{
			if (isDone) return;
			responseCode = code;
			m_ResponseHeaders = headers;
			error = err;
			result = res;
			if (downloadHandler != null) downloadHandler.Receive(body ?? new byte[0], headers);
			isDone = true;
			if (m_Operation != null) m_Operation.Finish();
		}

		public void Abort()
		{
			if (isDone || !m_Sent) return;
			m_Aborted = true;
			if (m_Cancel != null) m_Cancel.Cancel();
		}

		public void Dispose()
		{
			if (m_Sent && !isDone && m_Cancel != null) { m_Aborted = true; m_Cancel.Cancel(); }
			// disposeCertificateHandlerOnDispose is never read and the certificate handler is
			// never disposed here, unlike Unity, which disposes it when that flag is set.
			if (disposeDownloadHandlerOnDispose && downloadHandler != null) downloadHandler.Dispose();
			if (disposeUploadHandlerOnDispose && uploadHandler != null) uploadHandler.Dispose();
		}
	}

	public class CertificateHandler : IDisposable
	{
		/// <summary>
		/// This stub never calls this method, so HTTPS certificate checking stays with HttpClient's
		/// defaults. Unity instead asks this method to accept or reject the server certificate when
		/// a handler is set.
		/// </summary>
		protected virtual bool ValidateCertificate(byte[] certificateData) { return true; }
		public void Dispose() { }
	}

	public class DownloadHandler : IDisposable
	{
		byte[] m_Data;
		Dictionary<string, string> m_Headers;

		public bool isDone { get; private set; }
		public byte[] data { get { return GetData(); } }
		public string text { get { return GetText(); } }
		/// <summary>
		/// Fixed null in this stub, unlike Unity, where a failure inside the download handler gives
		/// its message here.
		/// </summary>
		public string error { get { return null; } }

		protected virtual byte[] GetData() { return m_Data; }
		protected virtual string GetText()
		{
			byte[] d = GetData();
			return d == null ? null : Encoding.UTF8.GetString(d);
		}

		internal void Receive(byte[] body, Dictionary<string, string> headers)
		{
			m_Data = body;
			m_Headers = headers;
			isDone = true;
			CompleteContent();
		}

		protected virtual void CompleteContent() { }
		public virtual void Dispose() { }
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
		public static string GetContent(UnityWebRequest www) { return www.downloadHandler != null ? www.downloadHandler.text : null; }
	}

	/// <summary>Loads the reply into a Texture2D (Texture2D.LoadImage: the size is read from the PNG/JPEG header; pixels are not decoded).</summary>
	public sealed class DownloadHandlerTexture : DownloadHandler
	{
		Texture2D m_Texture;
		public DownloadHandlerTexture() { }
		/// <summary>
		/// The readable argument is ignored in this stub, while Unity uses it to decide whether the
		/// texture's pixels can be read from script.
		/// </summary>
		public DownloadHandlerTexture(bool readable) { }
		public Texture2D texture { get { if (m_Texture == null && isDone) m_Texture = WWW.MakeTexture(data); return m_Texture; } }
		public static Texture2D GetContent(UnityWebRequest www) { DownloadHandlerTexture h = www.downloadHandler as DownloadHandlerTexture; return h != null ? h.texture : null; }
	}

	public static class UnityWebRequestTexture
	{
		public static UnityWebRequest GetTexture(string uri) { return GetTexture(uri, false); }
		public static UnityWebRequest GetTexture(string uri, bool nonReadable)
		{
			return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(!nonReadable), null);
		}
	}

	public class UploadHandler : IDisposable
	{
		internal byte[] m_Data;
		public byte[] data { get { return m_Data; } }
		public string contentType { get; set; }
		/// <summary>
		/// Fixed 0 in this stub, unlike Unity, which reports how much of the body has been sent.
		/// </summary>
		public float progress { get { return 0; } }
		public virtual void Dispose() { }
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { m_Data = data; contentType = "application/octet-stream"; }
	}
}
