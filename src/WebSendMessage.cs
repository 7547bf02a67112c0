/*
 * Keeps one persistent object that turns game actions into server requests and runs a three-minute
 * idle check while the player sits in a game room. Each Send method fills a LitJson object with
 * its own fields, passes it to GenBaseRequestData to add the version, client, user, game, device
 * and channel fields, and starts WebManager's request coroutine with the resulting JSON and a
 * service name. Coroutines run on this object, which survives scene loads, so requests keep
 * running across scene changes. The two unlock methods instead post a form through the scene
 * Canvas's CanvasController. CheckUserSuspended, ShowSuspendedDlg and StopCheckUserSuspended share
 * one pending Invoke.
 */
using UnityEngine;
using UnityEngine.Networking;
using LitJson;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WebSendMessage : MonoBehaviour {
	
	/// <summary>
	/// Set by the first Awake; Instance() returns null until that has happened.
	/// </summary>
	private static WebSendMessage instance = null;
	public static WebSendMessage Instance()
	{
		return instance;
	}

	/// <summary>
	/// The first copy becomes the singleton and is kept across scene loads; any copy that wakes
	/// later, for example when a scene holding one is loaded again, destroys itself.
	/// </summary>
	void Awake()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
		}
		else if(instance != this){
			Destroy (gameObject); 
			return;
		}
	}

	/// <summary>
	/// Logs in again with the saved account, password and login type; "defaultValue" marks a
	/// missing key, so nothing is sent unless all three were saved.
	/// </summary>
	public void SendLoginInBackground()
	{
		string strAccount = PlayerPrefs.GetString ("account", "defaultValue");
		string strPws = PlayerPrefs.GetString ("password", "defaultValue");
		string strLogintype = PlayerPrefs.GetString ("logintype", "defaultValue");
		if (strAccount != "defaultValue" && strPws != "defaultValue" && strLogintype != "defaultValue") {
			// The saved login type must be an integer string, since int.Parse throws on any other
			// text.
			int logintype = int.Parse (strLogintype);
			Instance ().SendLoginService (strAccount, strPws, logintype, 0);
		}
	}

	public void StopCheckUserSuspended()
	{
		CancelInvoke ("ShowSuspendedDlg");
	}

	/// <summary>
	/// Restarts the idle timer only while the player is in a room (roomid above 0), in the game
	/// scene and listed as a room member. Each call cancels the pending check and schedules a new
	/// one, so the dialog appears only after 180 seconds with no further call.
	/// </summary>
	public void CheckUserSuspended()
	{
		if (NetManager.Instance ().userData.curRoomData.roomid > 0 
			&& CommonFunc.IsInGameScene ()
			&& NetManager.Instance ().userData.GetCurRoomMemberData () != null
		   ) {
			CancelInvoke ("ShowSuspendedDlg");
			float delay = 180.0f;
			Invoke ("ShowSuspendedDlg", delay);
		}
	}

	/// <summary>
	/// The room conditions are checked again when the timer fires, since the player may have left
	/// the room during the delay.
	/// </summary>
	void ShowSuspendedDlg()
	{
		if (NetManager.Instance ().userData.curRoomData.roomid > 0 
			&& CommonFunc.IsInGameScene ()
			&& NetManager.Instance ().userData.GetCurRoomMemberData () != null
		   ) 
		{
			Transform traCanvas = GameObject.Find ("Canvas").transform;
			// Only one idle dialog exists at a time; if one is already under Canvas nothing more
			// is created.
			if (traCanvas.Find ("CheckUserSuspend") != null) {
				return;
			}
			var loadFab =  Resources.Load<GameObject> ("Prefabs/UI/CheckUserSuspend");
			GameObject window = GameObject.Instantiate (loadFab);
			window.name = "CheckUserSuspend";
			window.transform.SetParent (traCanvas, false);
		}
	}

	/// <summary>
	/// Adds the shared fields to the caller's object and serializes it, overwriting any key of the
	/// same name the caller set. userid is added only when above 0, so requests sent before login
	/// carry no userid.
	/// </summary>
	public string GenBaseRequestData(JsonData jsonData)
	{
		jsonData["version"] = NetManager.Instance().systemConfigData.version;
		jsonData["clienttype"] = NetDefine.GetClientType();
		if(NetManager.Instance().userData.userid>0){
			jsonData["userid"] = NetManager.Instance().userData.userid;
		}
		jsonData["gameid"] = NetManager.Instance().userData.gameid;
		jsonData["udid"] = SystemInfo.deviceUniqueIdentifier;
		jsonData["channel"] = CommonFunc.GetChannel ();
		return LitJson.JsonMapper.ToJson(jsonData);
	}

	/// <summary>
	/// The password is passed through MD5Encrypt.Encrypt here, so callers pass the plain text, as
	/// SendLoginInBackground does with the saved value.
	/// </summary>
	public void SendLoginService(string userAccount, string userPassword, int logintype, int sex)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["username"] = userAccount;
		jsonData ["sex"] = sex;
		jsonData ["password"] = MD5Encrypt.Encrypt (userPassword);
		jsonData ["fromtype"] = NetDefine.GetClientType ();
		jsonData ["logintype"] = logintype;

		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance ().SendWebRequest (strData, "LoginService"));
	}

	/// <summary>
	/// Requests one page of 18 rooms; roomclassid is written as a long.
	/// </summary>
	public void SendGetRoomListService(int page)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["roomclassid"] = 0L;
		jsonData ["page"] = page;
		jsonData ["limit"] = 18;

		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance ().SendWebRequest (strData, "GetRoomListService"));
	}

	public void SendFastJoinRoomService()
	{
		JsonData jsonData = new JsonData ();
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance ().SendWebRequest (strData, "FastJoinRoomService"));
	}

	/// <summary>
	/// roomid is a long here, unlike the int room ids of the seat and ready requests.
	/// </summary>
	public void SendJoinRoomService(long roomid, string pwd)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["roomid"] = roomid;
		jsonData ["password"] = pwd;

		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance ().SendWebRequest (strData, "JoinRoomService"));
	}

	public void SendShareRewardService()
	{
		JsonData jsonData = new JsonData ();
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance ().SendWebRequest (strData, "ShareRewardService"));
	}

	public void SendGetUserRoomInfoService(int targetUserid)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["targetuserid"] = targetUserid;
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance ().SendWebRequest (strData, "GetUserRoomInfoService"));
	}

	/// <summary>
	/// userid is set here as well; when it is above 0 GenBaseRequestData writes the same value
	/// again, and when it is 0 this explicit value is still sent.
	/// </summary>
	public void SendUserSpeakService(bool bPublish)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["roomid"] = NetManager.Instance().userData.curRoomData.roomid;
		jsonData ["userid"] = NetManager.Instance().userData.userid;
		jsonData ["status"] = bPublish;
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance ().SendWebRequest (strData, "UserSpeakService"));
	}

	public void SendGetGiftListService()
	{
		JsonData jsonData = new JsonData ();
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance ().SendWebRequest (strData, "GetGiftListService"));
	}

	/// <summary>
	/// Also used by ChargeInfoDlg after a successful payment to reload the player's own data.
	/// </summary>
	public void SendQueryUserInfoService(int targetUserid)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["targetuserid"] = targetUserid;
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance ().SendWebRequest (strData, "QueryUserInfoService"));
	}

	public void SendUpdateGoodsUseService(int id, bool isused)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["goodsid"] = id;
		jsonData ["isused"] = isused;
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance ().SendWebRequest (strData, "UpdateGoodsUseService"));
	}

	public void SendBuyGoodsService(int goodsid, int goodsnum)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["goodsid"] = goodsid;
		jsonData ["goodsnum"] = goodsnum;
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance ().SendWebRequest (strData, "BuyGoodsService"));
	}

	public void SendGetMyGoodsListService()
	{
		JsonData jsonData = new JsonData ();
		jsonData ["goodsclassid"] = 0;
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance ().SendWebRequest (strData, "GetMyGoodsListService"));
	}

	public void SendGetChargeInfoService()
	{
		JsonData jsonData = new JsonData ();
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance ().SendWebRequest (strData, "GetChargeInfoService"));
	}

	public void SendGetGoodsListService()
	{
		JsonData jsonData = new JsonData ();
		jsonData ["goodsclassid"] = 0;
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance ().SendWebRequest (strData, "GetGoodsListService"));
	}

	public void SendRegisterService(string username, string password, string nickname, int logintype, int sex)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["username"] = username;
		jsonData ["password"] = MD5Encrypt.Encrypt(password);
		jsonData ["nickname"] = nickname;
		jsonData ["sex"] = sex;
		jsonData ["logintype"] = logintype;
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance ().SendWebRequest (strData, "RegisterService"));
	}

	/// <summary>
	/// isSeat true asks to sit down and false to stand up, using the same service.
	/// </summary>
	public void SendSeatService(int roomid, bool isSeat)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["roomid"] = roomid;
		jsonData ["isseat"] = isSeat;
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance ().SendWebRequest (strData, "SeatService"));
	}

	public void SendReadyService(int roomid, bool isReady)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["roomid"] = roomid;
		jsonData ["isready"] = isReady;
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance ().SendWebRequest (strData, "ReadyService"));
	}
		
	/// <summary>
	/// Overload for a bot: always sends isready true and adds isbot.
	/// </summary>
	public void SendReadyService(int roomid)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["isready"] = true;
		jsonData ["roomid"] = roomid;
		jsonData ["isbot"] = true;
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance ().SendWebRequest (strData, "ReadyService"));
	}

	public void SendGetLookerListService(int roomid)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["roomid"] = roomid;
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance().SendWebRequest (strData, "GetLookerListService"));
	}

	/// <summary>
	/// Requests one page of 10 game records.
	/// </summary>
	public void SendGetUserGameRecordService(int page)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["page"] = page;
		jsonData ["limit"] = 10;
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance().SendWebRequest (strData, "GetUserGameRecordService"));
	}

	public void SendBuyGameReport(int recordID)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["recordid"] = recordID;
		jsonData ["costtype"] = 2;
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance().SendWebRequest (strData, "BuyGameReport"));
	}

	public void SendGetGameCostItems()
	{
		JsonData jsonData = new JsonData ();
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance().SendWebRequest (strData, "GetGameCostItems"));
	}

	public void SendGetGameSortedListService(int rankType)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["sorttype"] = rankType;
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance().SendWebRequest (strData, "GetGameSortedListService"));
	}

	public void SendModifyNicknameService(string strNickname)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["nickname"] = strNickname;
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance().SendWebRequest (strData, "ModifyNicknameService"));
	}

	/// <summary>
	/// The service name is "SendLouderService", with the Send prefix kept.
	/// </summary>
	public void SendLouderService(string message)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["message"] = message;

		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance().SendWebRequest (strData, "SendLouderService"));
	}

	/// <summary>
	/// Goes to "SendGiftService" and takes the room from the current room data, so it is meant for
	/// use inside a room.
	/// </summary>
	public void SendSendGiftService(int giftid, int targetUserid)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["giftid"] = giftid;
		jsonData ["targetuserid"] = targetUserid;
		jsonData ["roomid"] = NetManager.Instance().userData.curRoomData.roomid;
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance().SendWebRequest (strData, "SendGiftService"));
	}

	/// <summary>
	/// The room is taken from the current room data, not passed in.
	/// </summary>
	public void SendKickUserService(int kickuserid)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["roomid"] = NetManager.Instance().userData.curRoomData.roomid;
		jsonData ["kickuserid"] = kickuserid;
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance().SendWebRequest (strData, "KickUserService"));
	}

	/// <summary>
	/// Skipped entirely while the notification client is not connected, so no request is made and
	/// no reply comes.
	/// </summary>
	public void SendCheckUserInRoomService()
	{
		if (NetManager.Instance ().IsNotificationClientConnected () == false) {
			return;
		}
		JsonData jsonData = new JsonData ();
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance().SendWebRequest (strData, "CheckUserInRoomService"));
	}

	/// <summary>
	/// The new password is hashed like the login password; the phone number and check code are sent
	/// as given.
	/// </summary>
	public void SendForgetPwdService(string strMobileNum, string strPwd, string checkcode)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["phonenum"] = strMobileNum;
		jsonData ["newpwd"] = MD5Encrypt.Encrypt(strPwd);
		jsonData ["checkcode"] = checkcode;
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance().SendWebRequest (strData, "ForgetPwdService"));
	}

	public void SendGetSysConfigService()
	{
		JsonData jsonData = new JsonData ();
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance().SendWebRequest (strData, "GetSysConfigService"));
	}

	/// <summary>
	/// Room creation always sends roomclassid 0 (as a long) and gamemode 0; only name, size, round
	/// time and password come from the caller.
	/// </summary>
	public void SendCreateRoomService(string strRoomName, int maxMemberCount, int roundTime, string strRoomPwd)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["title"] = strRoomName;
		jsonData ["roomclassid"] = 0L;
		jsonData ["maxnum"] = maxMemberCount;
		jsonData ["timeout"] = roundTime;
		jsonData ["gamemode"] = 0;
		jsonData ["password"] = strRoomPwd;
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance().SendWebRequest (strData, "CreateRoomService"));
	}

	/// <summary>
	/// Creates the payment order that ChargeInfoDlg.Pay asks for; paytype 1 or 2 matches the SDK
	/// choice made there.
	/// </summary>
	public void SendCreatePayOrderService(int paytype, int chargeid, int paymoney)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["paytype"] = paytype;
		jsonData ["chargeid"] = chargeid;
		jsonData ["paymoney"] = paymoney;
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance().SendWebRequest (strData, "CreatePayOrderService"));
	}

	/// <summary>
	/// Both the old and the new password are hashed before sending.
	/// </summary>
	public void SendModifyPwdService(string strOld, string strNew)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["oldpwd"] = MD5Encrypt.Encrypt(strOld);
		jsonData ["newpwd"] = MD5Encrypt.Encrypt(strNew);
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance().SendWebRequest (strData, "ModifyPwdService"));
	}

	public void SendBindPhonenumService(string phoneNum, string checkcode)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["phonenum"] = phoneNum;
		jsonData ["checkcode"] = checkcode;
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance().SendWebRequest (strData, "BindPhonenumService"));
	}

	public void SendModifyIconService(string url)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["iconurl"] = url;
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance().SendWebRequest (strData, "ModifyIconService"));
	}

	public void SendQueryRecentOnlineUsers()
	{
		JsonData jsonData = new JsonData ();
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance().SendWebRequest (strData, "QueryRecentOnlineUsers"));
	}

	/// <summary>
	/// targetUserids is sent as one string, so any list of users must already be joined by the
	/// caller; the service name is "InviteUserService".
	/// </summary>
	public void SendInviteUsers(string targetUserids, string nickname, string gamename, int roomid, string password, string roomname, int invitetype)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["targetuserids"] = targetUserids;
		jsonData ["nickname"] = nickname;
		jsonData ["gamename"] = gamename;
		jsonData ["roomid"] = roomid;
		jsonData ["password"] = password;
		jsonData ["roomname"] = roomname;
		jsonData ["invitetype"] = invitetype;
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance().SendWebRequest (strData, "InviteUserService"));
	}

	public void SendUpdateInviteStateService(int inviteid, int invitestate)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["inviteid"] = inviteid;
		jsonData ["invitestate"] = invitestate;
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance().SendWebRequest (strData, "UpdateInviteStateService"));
	}

	/// <summary>
	/// Only sent when logged in (userid above 0).
	/// </summary>
	public void SendChangeActiveService(bool bPause)
	{
		if (NetManager.Instance ().userData.userid > 0) {
			JsonData jsonData = new JsonData ();
			// actived is 1 when bPause is true and 0 when it is false.
			jsonData ["actived"] = bPause ? 1 : 0;
			string strData = GenBaseRequestData (jsonData);
			StartCoroutine (WebManager.Instance ().SendWebRequest (strData, "ChangeActiveService"));
		}
	}

	/// <summary>
	/// Uses a form post through the scene's CanvasController instead of WebManager; with no Canvas
	/// or no controller the request is silently not sent.
	/// </summary>
	public void SendGetGameUnlockCost(int boardGameId)
	{
		WWWForm form = new WWWForm();
		form.AddField("boardGameId", boardGameId);
		GameObject objCanvas = GameObject.Find("Canvas");
		if (objCanvas != null) {
			CanvasController cc = objCanvas.GetComponent<CanvasController> ();
			if (cc != null) {
				cc.GetComponent<CanvasController> ().SendBoardWebRequest (form, "encyclopaedia/GetGameUnlockCost", null);
			}
		}
	}

	/// <summary>
	/// Same route as SendGetGameUnlockCost, adding the user id to the form.
	/// </summary>
	public void SendCheckGameUnlocked(int boardGameId)
	{
		WWWForm form = new WWWForm();
		form.AddField("boardGameId", boardGameId);
		form.AddField("userId", NetManager.Instance().userData.userid);
		GameObject objCanvas = GameObject.Find("Canvas");
		if (objCanvas != null) {
			CanvasController cc = objCanvas.GetComponent<CanvasController> ();
			if (cc != null) {
				cc.GetComponent<CanvasController> ().SendBoardWebRequest (form, "encyclopaedia/CheckGameUnlocked", null);
			}
		}
	}

	public void SendStoneToGoldExchangeService(int stonenum)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["stonenum"] = stonenum;
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance().SendWebRequest (strData, "StoneToGoldExchangeService"));
	}

	/// <summary>
	/// gameid is sent under the key "gamelaunchid".
	/// </summary>
	public void SendBuyGameService(int gameid, int buytype)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["gamelaunchid"] = gameid;
		jsonData ["buytype"] = buytype;
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance().SendWebRequest (strData, "BuyGameService"));
	}

	/// <summary>
	/// Same fields as SendInviteUsers but without target users, sent to "InviteRecentService".
	/// </summary>
	public void SendInviteRecentService(string nickname, string gamename, int roomid, string password, string roomname, int invitetype)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["nickname"] = nickname;
		jsonData ["gamename"] = gamename;
		jsonData ["roomid"] = roomid;
		jsonData ["password"] = password;
		jsonData ["roomname"] = roomname;
		jsonData ["invitetype"] = invitetype;

		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance().SendWebRequest (strData, "InviteRecentService"));
	}

	/// <summary>
	/// Service names for the honor and achievement requests have no "Service" suffix.
	/// </summary>
	public void SendGetAllUserHonorService()
	{
		JsonData jsonData = new JsonData ();
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance().SendWebRequest (strData, "GetAllUserHonor"));
	}

	public void SendActiveUserHonorService(int honorid)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["honorid"] = honorid;

		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance().SendWebRequest (strData, "ActiveUserHonor"));
	}

	public void SendGetAllUserAchievementService()
	{
		JsonData jsonData = new JsonData ();
		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance().SendWebRequest (strData, "GetAllUserAchievement"));
	}

	public void SendActiveAchievementService(int achievementid)
	{
		JsonData jsonData = new JsonData ();
		jsonData ["achievementid"] = achievementid;

		string strData = GenBaseRequestData (jsonData);
		StartCoroutine (WebManager.Instance().SendWebRequest (strData, "ActiveAchievement"));
	}
}
