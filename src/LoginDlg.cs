/*
 * Drives the login dialog: account/password login, saved-credential auto login, and QQ/WeChat
 * login through ShareSDK user-info callbacks, each ending in WebSendMessage.SendLoginService.
 * Entered credentials stay in fields until LoginXMPP persists them to PlayerPrefs, connects the
 * notification client and starts GangSDK, or until PopSetNicknameWindow hands them to a nickname
 * dialog. OnDisable wipes those fields and the input boxes, so anything that needs them must run
 * before the dialog is deactivated. transCall's name decides which main-panel view comes back when
 * the dialog closes or the connection callback fires, using MainPanelDlg.shown.
 */
using System;
using System.Collections;
using GangSDKUnity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using cn.sharesdk.unity3d;

public class LoginDlg : MonoBehaviour
{
	/// <summary>
	/// Resolved in Start from the scene object named GlobalListener; its ShareSDK instance and
	/// GangSDK callbacks are used here.
	/// </summary>
	GlobalListener globalListener;
	string thirdLogin_nickname;
	/// <summary>
	/// Sex code sent with third-party logins: 1 and 2 come from the platform's gender value, 0 for
	/// anything else.
	/// </summary>
	int thirdSex;
	string thirdLogin_userid;
	/// <summary>
	/// Credentials of the latest login attempt; userLogintype is the type as a string, "1" for
	/// account login, "2" for QQ and "3" for WeChat as set in this class.
	/// </summary>
	string userAccount;
	string userPassword;
    string userLogintype;
	/// <summary>
	/// Panel that opened the dialog; its name selects what OnClick_Return and connectCallback show
	/// again. When null, both skip that step, and connectCallback also leaves the dialog open.
	/// </summary>
	public Transform transCall;
	
	void Awake ()
	{
 
	}

	void Start ()
	{
        // GameObject.Find returns null when no active object has this name, and GetComponent would
        // then throw.
        globalListener = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
		ShareSDK ss = globalListener.sharesdk;
		// On mobile, a third-party button is hidden when ShareSDK reports that platform's client
		// is not valid; on other platforms both buttons stay and their handlers only show a
		// notice.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			if (!ss.IsClientValid(PlatformType.QQ))
			{
				transform.Find ("LoginPanel/ButtonQQLogin").gameObject.SetActive (false);
			}
			if (!ss.IsClientValid(PlatformType.WeChat))
			{
				transform.Find ("LoginPanel/ButtonWeChatLogin").gameObject.SetActive (false);
			}
		}


	}

    //重置用户上一次登录账号密码
    public void ResetAccountAndPwd()
    {
		// Credentials from the current attempt take priority: each non-empty field overwrites its
		// stored value before the stored set is read back.
		if (!string.IsNullOrEmpty(userAccount)) {
			PlayerPrefs.SetString ("account", userAccount);
		}
		if (!string.IsNullOrEmpty(userPassword)) {
			PlayerPrefs.SetString ("password", userPassword);
		}
		if (!string.IsNullOrEmpty(userLogintype)) {
			PlayerPrefs.SetString ("logintype", userLogintype);
		}

        // "defaultValue" marks a missing key; auto login runs only when all three keys exist.
        string tempaccount = PlayerPrefs.GetString("account", "defaultValue");
        string temppwd = PlayerPrefs.GetString("password", "defaultValue");
        string templogintype = PlayerPrefs.GetString("logintype", "defaultValue");
        if (tempaccount != "defaultValue" && temppwd != "defaultValue" && templogintype != "defaultValue")
        {
            InputField accountif = transform.Find("LoginPanel/AccountLine/Account").GetComponent<InputField>();
            InputField passwordif = transform.Find("LoginPanel/PasswordLine/Password").GetComponent<InputField>();
            // Only type "1" shows the stored account; "2" and "3" show a fixed label because the
            // stored account is then the platform user id. Any other type leaves the account box
            // unchanged.
            if (templogintype.Equals("1"))
            {
                accountif.text = tempaccount;
            }
            else if (templogintype.Equals("3"))
            {
                accountif.text = "微信登录";
            }
            else if (templogintype.Equals("2"))
            {
                accountif.text = "QQ登录";
            }
            
            passwordif.text = temppwd;
            // int.Parse throws on a non-numeric stored type. Sex is always 0 on this path, so a
            // stored WeChat session "3" logs in again with sex 0.
            OnClick_Login(int.Parse(templogintype), tempaccount, temppwd, 0);
        }
    }
	
	//获得用户信息回调函数
	void OnGetUserInfoResultHandler (int reqID, ResponseState state, PlatformType type, Hashtable result)
	{
		// On success with data, fills the third-party id, nickname and sex, then logs in with type
		// 2 for QQ or 3 for WeChat; an empty success result only logs the authorization.
		if (state == ResponseState.Success)
			
		{
			
			if (result != null && result.Count > 0)
				
			{
				if (type == PlatformType.WeChat)
				{
					// The WeChat id is the unionid; nickname and sex are read only when it is
					// present. Convert.ToInt32 turns a missing sex into 0, so 2 gives thirdSex 2
					// while 0 or any unexpected value gives 0.
					if ( (string)result ["unionid"] != null)
					{
						if ( (string)result ["unionid"] != null)
						{
							thirdLogin_userid = (string)result ["unionid"];
						}
						string niceName = (string)result ["nickname"];
						if (niceName != null)
						{
							thirdLogin_nickname = niceName;
						}
						int wxSex = Convert.ToInt32(result ["sex"]);
						Debug.Log("wxsex "+wxSex);
						if (wxSex == 1)
						{
							thirdSex = 1;
						}else if (wxSex == 2)
						{
							thirdSex = 2;
						}else
						{
							thirdSex = 0;
						}
					}

				}
				else if (type == PlatformType.QQ)
				{
					// QQ id and nickname come from different sources by client type: type 2 reads
					// userID and userName from the auth info, type 1 reads the nickname from the
					// result and uid from the auth info; other client types set neither.
					Hashtable userR = globalListener.sharesdk.GetAuthInfo(PlatformType.QQ);
					string qqSex = (string)result ["gender"];
					if (qqSex == "男") {
						thirdSex = 1;
					} else if (qqSex == "女") {
						thirdSex = 2;
					} else {
						thirdSex = 0;
					}
					Debug.Log("qqsex "+qqSex);
					switch(NetDefine.GetClientType())
					{
					case 2 :
						if ((string)userR ["userID"] != null) {
							thirdLogin_userid = (string)userR ["userID"];
						}
						string normalNickName = (string)userR ["userName"];
						if (normalNickName != null) {
							thirdLogin_nickname = normalNickName;
						}
						break;
					case 1 :
						string androidNickName = (string)result ["nickname"];
						if (androidNickName != null)
						{
						thirdLogin_nickname = androidNickName;
						}
						if ((string)userR ["uid"] != null) {
							thirdLogin_userid = (string)userR ["uid"];
						}
						break;
					}

				}
				else
				{
					// Unknown platforms stop here, so no login request is sent.
					print ("PlatformType unknown");
					return;
				}
				
				// thirdLogin_userid is cleared in OnDisable, so this sees an id set since the
				// dialog was last enabled. Unknown platforms returned above, so tempLogintype here
				// is always 2 or 3.
				if (thirdLogin_userid != null)
				{
					int tempLogintype = 0;
					if (type == PlatformType.QQ)
					{
						tempLogintype = 2;
					}else if (type == PlatformType.WeChat)
					{
						tempLogintype = 3;
					}

					userAccount = thirdLogin_userid;
					// Third-party logins send a fixed password; the fields keep it so LoginXMPP
					// can save it and ResetAccountAndPwd can replay the login.
					userPassword = "123456";
				    userLogintype = tempLogintype.ToString();
					// Only the login type is saved at once; account and password reach PlayerPrefs
					// later in LoginXMPP.
					PlayerPrefs.SetString( "logintype", tempLogintype.ToString());
					WebSendMessage.Instance().SendLoginService(thirdLogin_userid,"123456",tempLogintype,thirdSex);
				}
			}
			else
				
			{
				print("authorize success !Platform :" + type);
			}
		}
		else
			
			if (state == ResponseState.Fail)
			
		{
			// Failure details use different keys per client type; client types other than 1 and 2
			// print nothing.
			switch(NetDefine.GetClientType())
			{
			case 1 :
				print("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);
				break;
			case 2 :
				
				print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
				break;
			}
			
		}
		else if (state == ResponseState.Cancel)
		{
			print ("cancel !");
		}
	}
 
 
	//登录相关


	public void OnClick_Login()
	{
		// Reads both input boxes, shows a message and stops if either is empty, otherwise logs in
		// with type 1 and sex 0.
		string strAccount = transform.Find("LoginPanel/AccountLine/Account").GetComponent<InputField>().text;
		string strPwd = transform.Find("LoginPanel/PasswordLine/Password").GetComponent<InputField>().text;
		if (strAccount.Length == 0)
		{
			CommonFunc.ShowMessage("用户名不可为空",0,null);
			return;
		}
		if (strPwd.Length == 0)
		{
			CommonFunc.ShowMessage("密码不可为空",0,null);
			return;
		}
		OnClick_Login(1,strAccount,strPwd,0);
    }

    /// <summary>
    /// 登录
    /// </summary>
    /// <param name="logintype">如果为2表示qq第三方直接登录，如果为3则表示微信第三方直接登录</param>
    public void OnClick_Login(int logintype,string account,string password,int sex)
    {
        // Keeping the attempt in fields lets LoginXMPP persist it later and lets
        // PopSetNicknameWindow pass it on.
        WebManager.Instance().loginType = logintype.ToString();
        userAccount = account;
        userPassword = password;
        userLogintype = logintype.ToString();
        WebSendMessage.Instance().SendLoginService(userAccount, userPassword,logintype,sex);
    }

    public void OnClick_QQLogin()
    {
		CommonFunc.ShowMessage("电脑版本暂不支持QQ登陆！", 0,null);
    }
	
	public void OnClick_WechatLogin()
	{
		CommonFunc.ShowMessage("电脑版本暂不支持微信登陆！", 0,null);
	}
    /// <summary>
    /// 点击创建账号
    /// </summary>
	public void OnClick_Register()
	{
		UIRootManager.Instance.CreatRegist (transform);
    }
    /// <summary>
    /// 点击忘记密码
    /// </summary>
	public void OnClick_ForgetPassword()
	{
		UIRootManager.Instance.CreatFindPwd ();
	}
	
	
	public void OnClick_Return()
	{
		// Personal and Gang restore the tab remembered in MainPanelDlg.shown; NotificationDlg
		// reactivates the caller; Fight only activates the remembered upper page without changing
		// the bottom buttons. Other names just close the dialog.
		if (transCall != null)
		{
			switch (transCall.name)
			{
			case "Personal":
			{
				MainPanelDlg mp = UIRootManager.Instance.transMainPanel.GetComponent<MainPanelDlg>();
				mp.ExchangePanel(MainPanelDlg.shown);
				break;
			}
			case "Gang":
			{
				MainPanelDlg mp = UIRootManager.Instance.transMainPanel.GetComponent<MainPanelDlg>();
				mp.ExchangePanel(MainPanelDlg.shown);
				break;
			}
			case "NotificationDlg":
			{
				transCall.gameObject.SetActive(true);
				break;
			}
			case "Fight":
			{

				MainPanelDlg mp = UIRootManager.Instance.transMainPanel.GetComponent<MainPanelDlg>();
				mp.ShowUpPanelChild(MainPanelDlg.shown);

				break;
			}
		
			}

		}
		// Deactivating triggers OnDisable, which clears the inputs and credential fields.
		gameObject.SetActive(false);
	}

	void OnDisable()
    {
		// Runs on every disable, so a reopened dialog starts empty and a later ResetAccountAndPwd
		// relies on PlayerPrefs alone. thirdLogin_nickname and thirdSex are kept.
		InputField accountif = transform.Find("LoginPanel/AccountLine/Account").GetComponent<InputField>();
		InputField passwordif = transform.Find("LoginPanel/PasswordLine/Password").GetComponent<InputField>();
		accountif.text = string.Empty;
		passwordif.text = string.Empty; 
		userAccount = null;
		userPassword = null;
		userLogintype = null;
		thirdLogin_userid = null;
    }
    #region 感赞SDK相关的代码
    public void LoginXMPP()
    {
        // Credentials are saved only as a complete set, and before Connect, whose callback can
        // deactivate the dialog and wipe the fields.
        if (!string.IsNullOrEmpty(userAccount) && !string.IsNullOrEmpty(userPassword) && !string.IsNullOrEmpty(userLogintype))
        {
            PlayerPrefs.SetString("account", userAccount);
            PlayerPrefs.SetString("password", userPassword);
            PlayerPrefs.SetString("logintype", userLogintype);
        }
        Connect();
        InitGangSDK();
        // With the UI root present, the encyclopedia and fight pages reload and the Fight tab
        // button is shown or hidden by systemConfigData.isOpenGame.
        if (UIRootManager.Instance != null)
        {
            Transform enccyclopediaTrans = UIRootManager.Instance.transMainPanel.Find("UpPanel/Encyclopedia");
            if (enccyclopediaTrans != null)
            {
                enccyclopediaTrans.GetComponent<EncyclopediaDlg>().DelayReloadData();
            }
            Transform fightTrans = UIRootManager.Instance.transMainPanel.Find("UpPanel/Fight");
            if (fightTrans != null)
            {
                fightTrans.GetComponent<FightDlg>().DelayReloadData();
            }
            

            if (!NetManager.Instance().systemConfigData.isOpenGame)
            {
                UIRootManager.Instance.transMainPanel.GetComponent<MainPanelDlg>().HidePanel(MainPage.Fight);
            }
            else
            {
                UIRootManager.Instance.transMainPanel.GetComponent<MainPanelDlg>().ShowPanel(MainPage.Fight);
            }
        }

        //处理登录成功后是否有带推送数据
        if (NetManager.Instance().userData.pushData != null)
        {

			// Pending push data is handled here unless the active scene is Splash.
			if (SceneManager.GetActiveScene().name != "Splash") 
			{
				SplashCtrl.HandlePushData (NetManager.Instance ().userData.pushData);
			}
        }
    }

    public void LoginXMPPFailed()
    {
        // Only closes the loading dialog; fields and PlayerPrefs stay unchanged.
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);
    }
    private void Connect()
	{
		CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);
		// Host and port come from NetManager's system config; connectCallback runs with the
		// connected client.
		NetManager.Instance().XMPPNotificationClientConnect(NetManager.Instance().systemConfigData.trumpetServer, NetManager.Instance().systemConfigData.trumpetPort, connectCallback);
	}

	private void connectCallback(XMPP.XMPPClient client)
	{
		CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);
		NetManager.Instance().NotificationConnectCallback(client);

        // NetManager receives the client before this check, so a null transCall still completes
        // the connection but leaves the dialog open.
        if (transCall == null)
        {
            return;
        }
        switch (transCall.name)
		{
		// Same return routes as OnClick_Return plus GameDetailsDlg; Fight also highlights the
		// Fight bottom button, and NotificationDlg reactivates the main panel too.
		case "GameDetailsDlg":
		{
                transCall.gameObject.SetActive(true); 
                break;
		}
		case "Personal":
		{
			MainPanelDlg mp = UIRootManager.Instance.transMainPanel.GetComponent<MainPanelDlg> ();
			mp.ExchangePanel(MainPanelDlg.shown);
			break;
		}
		case "Fight":
		{

			MainPanelDlg mp = UIRootManager.Instance.transMainPanel.GetComponent<MainPanelDlg> ();
			mp.ShowUpPanelChild(MainPanelDlg.shown);
			mp.ShowBottomBtnByIndex ((int)MainPage.Fight);
			break;
		}
		case "NotificationDlg":
		{
			UIRootManager.Instance.transMainPanel.gameObject.SetActive(true);
			transCall.gameObject.SetActive(true); 
			break;
		}
		}

		gameObject.SetActive(false);
		
	}

	public void InitGangSDK()
	{

        // 初始化 社群 SDK, 传入参数是社群SDK分配的 app_id
        // 登录游戏成功后进行本方法初始化，不能放在应用程序初始化时
        GangSDK.init("YOUR_GANGSDK_APP_ID");
        if (CommonFunc.IsiPhoneX)//iphonx
        {
            GangSDK.fixiPhoneX();//设置ios社群小刘海适配 
        }
       
        //调用社群 SDK 登录, 社群SDK将根据 userID 自动分配.
        // 参数列表:
        // userID : 用户端自己的(须全局唯一), 此用户方面的 userID
        // userDisplayName: 用户昵称, 可选参数, 设为 null 将不进行社群 SDK 昵称设定
        // userAvatarURL: 用户头像 URL/128x128 px ， 可选参数, 设为 null 将不进行社群 SDK 头像设定
        // layer: 用户级别等数字, 可选参数 , 默认设为 0 ， 此值与是否导流没有关系
        // userInfoKeys: 用户信息 ， 可选参数, 这 3 个值将保存在“社群 SDK 管理平台后台”的数据统计模块下的玩家统计界面, 有pay_way, diamond ,gold 三个关键字，
        // diamond，gold皆为数字 ，默认为0
        // onLoginSuccess: 回调函数， 登录成功后进行回调
        // onFailure： 回调函数，登录失败后进行回调

        UserData userData = NetManager.Instance().userData;
        // userid becomes a string by appending an empty string; results arrive through
        // GlobalListener's callbacks. MainPanelDlg calls this method again when isGangSDKInit is
        // false.
        GangSDK.login(userData.userid + "", userData.nickname, userData.iconurl,
       userData.level, null, null, GlobalListener.GangSDKLoginSuccessCallback, GlobalListener.GangSDKLoginFailureCallback);
        GlobalListener.InitGangCallBack();
            
            
    }
	
	public void PopSetNicknameWindow()
	{
		// Must run before the dialog is disabled, since OnDisable nulls the account, password and
		// type copied here; the nickname box is prefilled only with a non-empty third-party
		// nickname.
		SetNicknameDlg dlg= UIRootManager.Instance.CreatSetNickname();
		dlg.userAccount = userAccount;
		dlg.userPwd = userPassword;
		dlg.thirdLoginName = thirdLogin_nickname;
		dlg.logintype = userLogintype;
		dlg.thirdSex = thirdSex;
		if (!string.IsNullOrEmpty(thirdLogin_nickname))
		{
			dlg.nicknameInputF.text = thirdLogin_nickname;
		}
	}

    #endregion
}
