// Stand-in of ShareSDK for Unity (cn.sharesdk.unity3d): a plain replacement that lets the project's code run; not the real library.
// No QQ or WeChat client is on this PC: IsClientValid is false, authorisation holds nothing, and every share
// or user-info request is answered Fail with "分享服务不可用" through the matching handler (on the frame loop).
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
	public enum PlatformType
	{
		Unknown = 0,
		SinaWeibo = 1,
		QZone = 6,
		WeChat = 22,
		WeChatMoments = 23,
		QQ = 24,
		WeChatFavorites = 37
	}

	public enum ResponseState
	{
		Begin = 0,
		Success = 1,
		Fail = 2,
		Cancel = 3
	}

	public class ContentType
	{
		public const int Auto = 0;
		public const int Text = 1;
		public const int Image = 2;
		public const int Webpage = 4;
	}

	public class ShareContent
	{
		public Hashtable content = new Hashtable();

		public void SetText(string text) { content["text"] = text; }
		public void SetTitle(string title) { content["title"] = title; }
		public void SetTitleUrl(string url) { content["titleUrl"] = url; }
		public void SetUrl(string url) { content["url"] = url; }
		public void SetImageUrl(string url) { content["imageUrl"] = url; }
		public void SetImagePath(string path) { content["imagePath"] = path; }
		public void SetSite(string site) { content["site"] = site; }
		public void SetSiteUrl(string url) { content["siteUrl"] = url; }
		public void SetShareType(int type) { content["type"] = type; }
	}

	public class ShareSDK : MonoBehaviour
	{
		public const string Unavailable = "分享服务不可用";

		public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

		public EventHandler authHandler;
		public EventHandler shareHandler;
		public EventHandler showUserHandler;

		public string appKey;
		public string appSecret;

		// What the last request asked and how it was answered (the host's log; tests read it).
		public static int requestCount;
		public static string lastRequest;
		public static string lastAnswer;

		int reqID;

		public bool IsClientValid(PlatformType type)
		{
			return false;
		}

		public bool IsAuthorized(PlatformType type)
		{
			return false;
		}

		public Hashtable GetAuthInfo(PlatformType type)
		{
			return new Hashtable();
		}

		public int Authorize(PlatformType type)
		{
			return Answer("Authorize", type, authHandler);
		}

		public int GetUserInfo(PlatformType type)
		{
			return Answer("GetUserInfo", type, showUserHandler);
		}

		public int ShareContent(PlatformType type, ShareContent content)
		{
			return Answer("ShareContent", type, shareHandler);
		}

		public int ShowPlatformList(PlatformType[] platforms, ShareContent content, int x, int y)
		{
			return Answer("ShowPlatformList", PlatformType.Unknown, shareHandler);
		}

		public int ShowShareContentEditor(PlatformType type, ShareContent content)
		{
			return Answer("ShowShareContentEditor", type, shareHandler);
		}

		int Answer(string request, PlatformType type, EventHandler handler)
		{
			int id = ++reqID;
			requestCount++;
			lastRequest = request;
			lastAnswer = Unavailable;
			Debug.Log("ShareSDK." + request + ": " + Unavailable);
			Hashtable data = new Hashtable();
			data["error_code"] = -1;
			data["error_msg"] = Unavailable;
			data["msg"] = Unavailable;
			if (handler != null)
				EngineHost.Post(() => handler(id, ResponseState.Fail, type, data));
			return id;
		}
	}
}
