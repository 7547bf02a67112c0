/*
 * Central entry point for the lobby UI. An object at Canvas/UIRoot holds the container transforms
 * and dialog prefabs, and the Creat methods pass the right container and prefab to each dialog's
 * static factory. The class also decides how a chosen game starts. AfterCheckStart sends rooms of
 * another game to a check dialog. NormalStart records the launch game, sets the room member
 * counts, and then loads either a one-time guide through the Switch scene or the Hall scene.
 */
using Mr_Jack;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// 游戏UI容器管理器
/// </summary>
public class UIRootManager : MonoBehaviour
{
    /// <summary>
    /// 静态公共属性
    /// </summary>
    private static UIRootManager instance;

    #region 公共属性
    public Transform transMainPanel;
    public Transform transReUseUI;
    public Transform transPopWindow;

    public GameObject prefabLogin;
    public GameObject prefabGameDetailsDlg;
    public GameObject prefabSearchDlg;
    public GameObject prefabConfirmDlg;
    public GameObject prefabRegist;
    public GameObject prefabUpdate;
    public GameObject prefabSetup;

    public GameObject prefabNickNameChange;
    public GameObject prefabAvatarChange;
    public GameObject prefabFindPwd;
    public GameObject prefabNotification;

    public GameObject prefabWebViewDlg;
    public GameObject prefabSetTitle;
    public GameObject prefabNickname;

    public GameObject prefabBindPhoneSetPwd;
    public GameObject prefabCheckInOtherGameDlg;
    public GameObject prefabUnlockGameDlg;
    #endregion

    /// <summary>
    /// 公共访问器
    /// </summary>
    public static UIRootManager Instance
    {
        get
        {
            // The scene lookup repeats on every access until the object is found; while
            // Canvas/UIRoot is absent the getter returns null.
            if (instance == null)
            {
                lock (lockHelper)
                {
                    if (instance == null)
                    {
                        GameObject obj = GameObject.Find("Canvas/UIRoot");
                        // Comparing with false uses UnityEngine.Object's bool conversion, so a
                        // null object and a destroyed object both count as missing.
                        if (obj == false)
                        {
                            return null;
                        }

                        instance = obj.GetComponent<UIRootManager>();
                    }

                    return instance;
                }
            }

            return instance;
        }
    }

    internal void CreatSearchDlg(int type)
    {
        SearchDlg.CreatSearchDlg(transMainPanel, transReUseUI, prefabSearchDlg, type);
    }

    internal void CreatGameDetailsDlg()
    {
        GameDetailsDlg.CreatGameDetailsDlg(transMainPanel, transReUseUI, prefabGameDetailsDlg);
    }

    internal Transform CreatLogin(Transform creatTrans)
    {
        Debug.Log("CreatLogin : " + creatTrans.name);
        // The login dialog is reused rather than instantiated: it is found under the reuse
        // container, moved to the front with SetAsLastSibling, and given the transform that opened
        // it.
        GameObject go = instance.transReUseUI.transform.Find("Login").gameObject;
        go.SetActive(true);
        go.transform.SetAsLastSibling();

        go.GetComponent<LoginDlg>().transCall = creatTrans;

        return go.transform;
    }

    internal SetNicknameDlg CreatSetNickname()
    {
        return SetNicknameDlg.CreatSetNickname(transPopWindow, prefabNickname);
    }

    internal void CreatConfirmDlg(string label, ConfirmDlg.ConfirmAction callback)
    {
        ConfirmDlg.CreatConfirmDlg(prefabConfirmDlg, label, callback);
    }

    internal void CreatUnlockGameDlg(GameUnlockCostData data, UnlockGameDlg.GoldAction callback,UnlockGameDlg.StoneAction cancelCallBack)
    {
        UnlockGameDlg.CreatUnlockDlg(prefabUnlockGameDlg, data, callback,cancelCallBack);
    }

    internal void CreatRegist(Transform creatTrans)
    {
        RegisterDlg.CreatRegistDlg(creatTrans, transReUseUI, prefabRegist);
    }

    internal void CreatUpdate()
    {
        EncyclopediaDlg.CreateUpdateDlg(transPopWindow, prefabUpdate);
    }

    internal void CreatSetup(Transform creatTrans)
    {
        SetupDlg.CreatSetupDlg(creatTrans, transReUseUI, prefabSetup);
    }

    internal void CreatUpdateNickName()
    {
        // The nickname change dialog opens only once the system config has arrived, since its cost
        // comes from there; otherwise the call does nothing.
        if (NetManager.Instance().systemConfigData != null)
        {
            int changeNickNameCost = NetManager.Instance().systemConfigData.changeNickNameCost;
            NicknameChangeDlg.CreatNicknameChangeDlg(transPopWindow, prefabNickNameChange, changeNickNameCost);
        }
    }

    internal void CreatFindPwd()
    {
        FindPwdDlg.CreatFindPwd(transPopWindow, prefabFindPwd);
    }
  
    internal void CreatBindPwd()
    {
        GameObject go = Instantiate(prefabBindPhoneSetPwd);
        go.name = "BindPhoneSetPwdDlg";

        // Passing false to SetParent keeps the prefab's local layout instead of preserving its
        // world position.
        go.transform.SetParent(Instance.transPopWindow, false);
    }

    internal void CreatSetTitle()
    {
        SetTitleDlg.CreatSetTitle(transPopWindow, prefabSetTitle);
    }

    internal void CreatWebView(Transform transcall, string url,string title)
    {
        WebViewDlg_New.CreatWebView(transcall, url, title, prefabWebViewDlg, transReUseUI);
    }

    internal void CreatReceiveInviteDlg(string username1, string password1, int gameid1, int roomid1, int inviteid1)
    {
        ReceiveInviteDlg.CreatReceiveInviteDlg(transPopWindow, username1, password1, gameid1, roomid1, inviteid1);
    }

    public void CreatNotificationDlg()
    {
        // Both the config and its isOpenGame flag are required; without them no notification
        // dialog is created.
        if (NetManager.Instance().systemConfigData != null && NetManager.Instance().systemConfigData.isOpenGame)
        {
            int trumpetCost = NetManager.Instance().systemConfigData.sendTrumpetCost;
            NotificationDlg.CreatNotification(transPopWindow, prefabNotification, trumpetCost);
        }
    }

    public void CreateCheckInOtherGame(RoomData item)
    {
        CheckInOtherGameDlg.CreateDlg(transPopWindow, prefabCheckInOtherGameDlg, item);
    }
    
    public MainPage GetActivePanel()
    {
        // Returns the MainPage named by the first active child of UpPanel. Encyclopedia is
        // returned instead when that child's name does not parse as a MainPage, or when no child
        // is active.
        Transform panel = transMainPanel.transform.Find("UpPanel");
        foreach (Transform item in panel)
        {
            if (item.gameObject.activeSelf)
            {
                try
                {
                    return (MainPage)Enum.Parse(typeof(MainPage), item.gameObject.name);
                }
                catch (Exception)
                {
                    return MainPage.Encyclopedia;
                }
            }
        }

        return MainPage.Encyclopedia;
    }

    public void AfterCheckStart(RoomData item)
    {
        // A room whose game differs from the launch game goes to the check dialog, with record
        // mode turned off first; a room of the launch game starts directly.
        if (item.gameid != NetManager.Instance().userData.DescribeData.gameLaunchId)
        {
            NetManager.Instance().enterRecordMode = false;
            UIRootManager.Instance.CreateCheckInOtherGame(item);
        }
        else
        {
            NormalStart();
        }
    }

    public void NormalStart()
    {
        // The launch game and its icon become the current game, and the active lobby page is
        // stored in MainPanelDlg.startPage before any scene load.
        NetManager.Instance().userData.gameid = NetManager.Instance().userData.DescribeData.gameLaunchId;
        NetManager.Instance().userData.gameIcon = NetManager.Instance().userData.DescribeData.gameIcon;

        MainPanelDlg.startPage = UIRootManager.Instance.GetActivePanel();

        // The two MemberCount entries are set per game. For example, Manila gets 3 and 5, MrJack
        // and Duel get 2 and 2, and unlisted games fall back to 2 and 4.
        switch ((GameType)NetManager.Instance().userData.gameid)
        {
            case GameType.Carcassonne:
                CreateRoomDlg.MemberCount[0] = 2;
                CreateRoomDlg.MemberCount[1] = 5;
                break;
            case GameType.Manila:
                CreateRoomDlg.MemberCount[0] = 3;
                CreateRoomDlg.MemberCount[1] = 5;
                break;
            case GameType.Stones:
                CreateRoomDlg.MemberCount[0] = 2;
                CreateRoomDlg.MemberCount[1] = 4;
                break;
            case GameType.MrJack:
            case GameType.Duel:
                CreateRoomDlg.MemberCount[0] = 2;
                CreateRoomDlg.MemberCount[1] = 2;
                break;
            default:
                CreateRoomDlg.MemberCount[0] = 2;
                CreateRoomDlg.MemberCount[1] = 4;
                break;
        }

        // Each guide branch sets and saves its PlayerPrefs flag before loading, so the Stones,
        // Bricks and Duel guides run only once on this install. Later starts, and all other games,
        // load Hall directly.
        if (NetManager.Instance().userData.gameid == (int)GameType.Stones && PlayerPrefs.GetInt("StonesGuide", 0) == 0)
        {
            PlayerPrefs.SetInt("StonesGuide", 1);
            PlayerPrefs.Save();
            SwitchScene.nextSceneName = "Stones";

            Stones.GameRuleSetting.instance().mode = GameMode.Guide;
            UnityEngine.SceneManagement.SceneManager.LoadScene("Switch");
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Bricks && PlayerPrefs.GetInt("BricksGuide", 0) == 0)
        {
            PlayerPrefs.SetInt("BricksGuide", 1);
            PlayerPrefs.Save();
            SwitchScene.nextSceneName = "Bricks";
            Bricks.GameSettingControl.Instance().mode = GameMode.Guide;
            UnityEngine.SceneManagement.SceneManager.LoadScene("Switch");
        }
        else if (NetManager.Instance().userData.gameid == (int)GameType.Duel && PlayerPrefs.GetInt("DuelGuide", 0) == 0)
        {
            PlayerPrefs.SetInt("DuelGuide", 1);
            PlayerPrefs.Save();
            SwitchScene.nextSceneName = "Duel";
            // Only Duel registers hooks: ResetBeforeLoadDuelScene switches Duel to guide mode, and
            // DuelSceneLoadComplete, which receives the load's AsyncOperation, starts the guide.
            SwitchScene.beforeLoadAction = ResetBeforeLoadDuelScene;
            SwitchScene.completeAction = DuelSceneLoadComplete;
            SceneManager.LoadScene("Switch");
        }
        else
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Hall");
        }
    }

    public void ResetBeforeLoadDuelScene()
    {
        Duel_Game.runMode = Duel_RunMode.GUIDE;
        Duel_Game.gameScenceFine = true;
    }

    public void DuelSceneLoadComplete(AsyncOperation asyncOperation)
    {
        Duel_Guide.Instance().StartGuide();
    }

    /// <summary>
    /// Static initialisation creates this lock before Instance is first read, even though it is
    /// declared at the end of the class.
    /// </summary>
    private static readonly object lockHelper = new object();
}
