// Stand-in of GangSDKUnity (the community "社群" SDK): a plain replacement that lets the project's code run; not the real library.
// There is no community service on this PC client: init is noted, login reports the service unavailable
// through the failure callback, start opens nothing.
using System.Collections.Generic;
using UnityEngine;

namespace GangSDKUnity
{
	public delegate void GangLoginSuccessCallback();
	public delegate void GangFailureCallback();

	public class GangFriendBean
	{
		public string friendid;
		public string iconurl;
		public string nickname;
	}

	public static class GangSDK
	{
		public const string Unavailable = "社群服务不可用";

		public static string appId;
		public static bool IsLoggedIn { get { return false; } }

		public static void init(string appid)
		{
			appId = appid;
		}

		public static void fixiPhoneX()
		{
		}

		public static void login(string userID, string userDisplayName, string userAvatarURL, int layer,
			Dictionary<string, string> userInfoKeys, Dictionary<string, string> extra,
			GangLoginSuccessCallback onLoginSuccess, GangFailureCallback onFailure)
		{
			Debug.Log("GangSDK.login: " + Unavailable);
			if (onFailure != null)
				onFailure();
		}

		public static void start()
		{
			Debug.Log("GangSDK.start: " + Unavailable);
		}
	}
}
