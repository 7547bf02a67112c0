/*
 * Runs the hall screen that lists rooms and starts games. Each time it is enabled, it resets
 * paging and schedules a first-page room list request a quarter second later. RefreshRooms then
 * takes the reported total page count, updates the paging state and rebuilds the scroll view.
 * Start routes the entry once, in priority order, into a quick join, joining a stored room, the
 * record screen or an already current room. The rule link is cached per game id in the user data
 * list, and it is only requested over the web when that slot is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;
[RequireComponent (typeof(LoopScrollRect))]
[DisallowMultipleComponent]
public class HallDlg : MonoBehaviour {
    /// <summary>
    /// Next page number to request. It is reset to 1 on enable and on a clearing refresh, and
    /// recomputed from the loaded item count in RefreshRooms.
    /// </summary>
    int page;
    /// <summary>
    /// Cleared once a page beyond the reported total is asked for; it then blocks non-clearing
    /// refreshes until the next reset.
    /// </summary>
    bool canBeLoadMore;
    public int clickedRoomID;
    public float lastClickTime;
    [SerializeField]
    GameObject ruleIntroducePrefab;
    string ruleUrl = null;

    void OnEnable()
    {
        page = 1;
        canBeLoadMore = true;
        // Invoked by name after a delay; RefreshRoomList re-checks activeSelf because the object
        // may be hidden before the call fires.
        Invoke("RefreshRoomList",0.25f);
        if(NetManager.Instance().netLouder.HallLouderReady && NetManager.Instance().netLouder.RoomLouderReady)
        {
            NetManager.Instance().netLouder.PlayLouder();
        }
    }

    void Start () 
    {
        Canvas.ForceUpdateCanvases();
        NetManager.Instance().netRecvMsg.ResetAllRecv();

        WebSendMessage.Instance().StopCheckUserSuspended();
        RefreshGameName();
        SendGetBoardGameInnerRequest(NetManager.Instance().userData.gameid);
        
        // The checks run in this order and the first match returns, so a player coming back from a
        // game quick-joins even if other mode flags are set. The jump, record and join flags are
        // each cleared before they are acted on.
        if(NetManager.Instance().userData.bIsPlaying)//是否是从游戏界面返回的大厅
        {
            OnClick_Quick();
            return;
        }
        if(NetManager.Instance().jumpMode)
        {
            NetManager.Instance().jumpMode = false;
            RequestEnterRoomByJump();
            return;
        }
        if(NetManager.Instance().enterRecordMode)
        {
            NetManager.Instance().enterRecordMode = false;
            ShowRecordDlg();
            return;
        }
        if(NetManager.Instance().joinRoomMode)
        {
            NetManager.Instance().joinRoomMode = false;

            OnClick_Quick();
            return;
        }
        if (NetManager.Instance().userData.curRoomData.roomid > 0)
        {
            NetManager.Instance().userData.ClearOffLineRoomMember();
            EnterRoom();
            // Find works here because EnterRoom has just activated the Room object; this refreshes
            // the room again after EnterRoom's own refresh.
            GameObject target = GameObject.Find("Canvas/Room");
            RoomDlg roomDlg = target.GetComponent<RoomDlg>();
            roomDlg.RefreshRoom();
            return;
        }
    }

    //获取桌游规则地址
    void SendGetBoardGameInnerRequest(int gameid)
    {
        // Accepts only ids 1 to 6 that also fit in the cached list, which is indexed from zero;
        // for example, gameid 3 reads slot 2 and needs at least three entries.
        if(gameid <= 0 || gameid >= 7 || gameid > NetManager.Instance().userData.gameRuleUrlList.Count)
        {
            return;
        }
        string url = NetManager.Instance().userData.gameRuleUrlList[gameid-1];
        if (string.IsNullOrEmpty(url))
        {
            WWWForm form = new WWWForm();
            form.AddField("version", Application.version);
            form.AddField("boardGameId", gameid);

            // No callback is passed; GetBoardGameInnerRequestSuccess is the method that stores a
            // response's link into ruleUrl and the cache.
            StartCoroutine(WebManager.Instance().SendBoardWebRequest(form, "encyclopaedia/GetBoardGameInner", null));
        }
        else
        {
            ruleUrl = url;
        }
    }

    public void GetBoardGameInnerRequestSuccess(JsonData data)
    {
        ruleUrl = (string)data["data"]["gameRuleUrl"];
        int gameid = NetManager.Instance().userData.gameid;
        // Writes the cache slot for the current game, so a later Start uses the link without
        // another request.
        NetManager.Instance().userData.gameRuleUrlList[gameid-1] = ruleUrl;
    }

    void RefreshRoomList()
    {
        if (gameObject.activeSelf)
        {
            SendFreshRoomList(true);
        }
    }

    public void SendFreshRoomList(bool isClear)
    {
        if(isClear)
        {
            page = 1;
            canBeLoadMore = true;
        }

        // Only reached with isClear false, since a clear sets this flag to true just above.
        if(!canBeLoadMore)
        {
            CommonFunc.ShowMessage("没有更多房间了",0f, null);
            return;
        }

        RefreshRoomRequest();
    }

    public void RefreshRoomRequest()
    {
        // Requests the stored page without changing it; page only advances in RefreshRooms.
        WebSendMessage.Instance().SendGetRoomListService(page);

    }
    
    public void OnClick_Rule()
    {
        AudioManager.Instance().PlayBtnClick();
        if (string.IsNullOrEmpty(ruleUrl))
        {
            CommonFunc.ShowMessage("未获取到链接，请退出重试",0f, null);
            return;
        }
        Transform Canvas = GameObject.Find("Canvas").transform;
        Transform dlg = Canvas.Find("RuleIntroduce");
        if (dlg != null)
        {
            // The previous instance is destroyed immediately, so the new one is the only child
            // named RuleIntroduce.
            DestroyImmediate(dlg.gameObject);
        }
        GameObject obj = Instantiate(ruleIntroducePrefab);
        obj.name = "RuleIntroduce";
        obj.GetComponent<WebViewDlg_New>().Url = ruleUrl;
        obj.GetComponent<WebViewDlg_New>().transCall = this.transform;
        // SetParent with false keeps the prefab's local layout rather than its world position;
        // after that, the hall hides itself.
        obj.transform.SetParent(Canvas, false);
        this.gameObject.SetActive(false);
    }

    public void OnClick_Share()
    {
        AudioManager.Instance().PlayBtnClick();
        GlobalListener global_listener = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
        global_listener.ShareSDK_Invite();
    }

    public void OnClick_CreatRoom()
    {
        AudioManager.Instance().PlayBtnClick();

        Transform Canvas = GameObject.Find("Canvas").transform;
        Transform dlg = Canvas.Find("CreateRoom");
        dlg.gameObject.SetActive(true);
    }

    public void OnClick_AIGame()
    {
        AudioManager.Instance().PlayBtnClick();
        // Enum.ToObject does not validate the id, so an undefined id matches no case and the click
        // does nothing; the Manila case is also empty. Carcassonne, Stones and Bricks go through
        // the Switch scene, with their static settings and callbacks set before the load. MrJack
        // and Duel create a room on the server instead.
        switch ((GameType)System.Enum.ToObject(typeof(GameType),NetManager.Instance().userData.gameid))
        {
            case GameType.Carcassonne:
            {
                SwitchScene.nextSceneName = "Carcassonne";
                SwitchScene.beforeLoadAction = CarcassonneBeforeLoad;
                SwitchScene.completeAction = CarcassonneLoadComplete;
                SceneManager.LoadScene("Switch");
            }break;
            case GameType.Manila:
            {
            }break;
            case GameType.Stones:
            {
                SwitchScene.nextSceneName = "Stones";
                SwitchScene.beforeLoadAction = StonesBeforeLoad;
                SceneManager.LoadScene("Switch");
            }break;
            case GameType.Bricks:
                {
                    Bricks.GameSettingControl.Instance().mode = GameMode.Single;
                    Bricks.GameSettingControl.Instance().playerNum = 2;
                    SwitchScene.nextSceneName = "Bricks";
                    SceneManager.LoadScene("Switch");
                }break;
            case GameType.MrJack:
            {
                RequestMrJackAIGame();
            }break;
            case GameType.Duel:
            {
                RequestDuelAIGame();
            }break;
        }
    }

    void CarcassonneBeforeLoad()
    {
        CCS_Data.Instance().runMode = CCS_RunMode.AI;
        CCS_Data.Instance().netControllClickable = true;
    }

    void CarcassonneLoadComplete(AsyncOperation oper)
    {
        // The AI game starts only if netRecvMsg.ccs is set when loading completes.
        if (NetManager.Instance().netRecvMsg.ccs != null)
        {
            NetManager.Instance().netRecvMsg.ccs.RootGameStart();
        }
    }

    void StonesBeforeLoad()
    {
        Stones.GameRuleSetting.instance().mode = GameMode.Single;
        Stones.GameRuleSetting.instance().gameRule = Stones.DataResources.instance().player2Mode;
    }

    void RequestMrJackAIGame()
    {
        WebSendMessage.Instance().SendCreateRoomService("机器房", 1, 0, string.Empty);
    }

    void RequestDuelAIGame()
    {
        // Same request as the MrJack one, except for the third argument.
        WebSendMessage.Instance().SendCreateRoomService("机器房", 1, 45, string.Empty);
    }

    public void OnClick_Quick()
    {
        AudioManager.Instance().PlayBtnClick();
        WebSendMessage.Instance().SendFastJoinRoomService();
    }

    public void SendCanJoinService(int roomid, string pwd)
    {
        WebSendMessage.Instance().SendJoinRoomService(roomid, pwd);

    }

    public void OnClick_CloseAskInputPwd()
    {
        transform.Find("AskInputPwd").gameObject.SetActive(false);
    }

    public void OnClick_EnterPwdRoom()
    {
        OnClick_CloseAskInputPwd();

        // Reads the displayed Text child of the input field, not the InputField component.
        Transform tempTrans = transform.Find("AskInputPwd/ImageBG/InputField/Text");
        string inputPwd = tempTrans.GetComponent<Text>().text;

        // Looks clickedRoomID up in the locally cached room list; a missing entry means the room
        // is no longer listed.
        RoomItemData roomItemData = NetManager.Instance().userData.GetRoomItemDataByID(clickedRoomID);
        if (roomItemData == null)
        {
            CommonFunc.ShowMessage("此房间已销毁，无法加入", 0f, null);
            return;
        }

        // The password is checked against the cached room data before any request is sent. A room
        // with a nonzero status is joined in watch mode.
        if (roomItemData.password == inputPwd)
        {
            NetManager.Instance().watchMode = roomItemData.status != 0;
            SendCanJoinService(clickedRoomID, inputPwd);
        }
        else
        {
            CommonFunc.ShowMessage("密码错误", 0f, null);
        }
    }

    public void OnClick_ConfirmReturnGame()
    {
        AudioManager.Instance().PlayBtnClick();
        GameObject askReturn = GameObject.Find("Canvas/Hall/AskReturnGame");
        askReturn.SetActive(false);
    }

    public void OnClick_CancelReturnGame()
    {
        AudioManager.Instance().PlayBtnClick();
        GameObject askReturn = GameObject.Find("Canvas/Hall/AskReturnGame");
        askReturn.SetActive(false);
    }

    public void OnClick_ReturnNews()
    {
        NetManager.Instance().RequestLeaveRoom();
        NetManager.Instance().joinRoomMode = true;
        // When HallDlg.Start next runs, the joinRoomMode flag set here routes it to a quick join.
        SceneManager.LoadScene("Login");
    }

    public void OnClick_ImageTrump()
    {
        if (!NetManager.Instance().systemConfigData.isOpenGame)
        {

        }
        Transform Canvas = GameObject.Find("Canvas").transform;
        Canvas.Find("NotificationDlg").gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the bottom bar and the hall, then shows and refreshes the Room screen and sets its
    /// title from curRoomData.
    /// </summary>
    public void EnterRoom()
    {
        Transform Canvas = GameObject.Find("Canvas").transform;
        Transform hallDlg = Canvas.Find("HallBottom");
        hallDlg.gameObject.SetActive(false);
        gameObject.SetActive(false);

        Transform roomDlg = Canvas.Find("Room");
        roomDlg.gameObject.SetActive(true);
        RoomDlg roomDlgCom = roomDlg.GetComponent<RoomDlg>();
        roomDlgCom.RefreshRoom();
        
        RoomData roomData = NetManager.Instance().userData.curRoomData;
        RoomDlg roomdlg = roomDlg.GetComponent<RoomDlg>();
        roomdlg.RefreshRoomTitle(roomData.title);
    }

    public void RefreshRooms(int totalPage)
    {
        
        Transform tempTrans = transform.Find("ScrollView");

        List<RoomItemData> uiDataList = NetManager.Instance().userData.roomItemDataList;

        if(page == 1)
        {
            canBeLoadMore = true;
        }
        // A page beyond the reported total ends loading and leaves the list untouched. For
        // example, page 3 with totalPage 2 sets canBeLoadMore false and returns. Page 1 is never
        // rejected.
        if(totalPage < page && page > 1)
        {
            canBeLoadMore = false;
            return;
        }

        if(uiDataList.Count >= 0)
        {
            // The next page is derived from how many items are loaded: 20 items give 20 / 18 + 1 =
            // 2, and 36 items give 3.
            page = uiDataList.Count / 18 + 1;
        }
        else
        {
            page = 1;
        }

        // The loop scroll view is given the new item count and rebuilt from the shared list.
        tempTrans.GetComponent<LoopVerticalScrollRect>().totalCount = uiDataList.Count;
        tempTrans.GetComponent<SG.InitOnStart>().Refresh();
        
    }

    void RefreshGameName()
    {
        GameType gametype = (GameType)NetManager.Instance().userData.gameid;
        // The sprite path uses the enum name, for example GameTitle/titleCarcassonne. An id with
        // no enum name yields its digits instead; Resources.Load then returns null and the title
        // image is cleared.
        string titleAssets = string.Format("GameTitle/title{0}",gametype.ToString());
        Sprite realTitleSP = Resources.Load<Sprite>(titleAssets);

        Transform ImageName = transform.Find("Top/ImageBG/ImageTitle");
        ImageName.GetComponent<Image>().sprite = realTitleSP;
    }

    private void RequestEnterRoomByJump()
    {
        // Uses the room id and password already stored in curRoomData.
        int roomID = NetManager.Instance().userData.curRoomData.roomid;
        string pwdStr = NetManager.Instance().userData.curRoomData.password;
        SendCanJoinService(roomID, pwdStr);
    }

    private void ShowRecordDlg()
    {
        gameObject.SetActive(false);
        Transform Canvas = GameObject.Find("/Canvas").transform;

        // HallBottom界面切换至个人战绩页面
        Transform bottomDlg = Canvas.Find("HallBottom");
        // Setting ShowingPage runs the bottom bar's page switch, which shows the personal page and
        // hides the bottom bar when the page changes.
        bottomDlg.GetComponent<HallBottomDlg>().ShowingPage = HallPageEnum.personal;

        //Personal界面隐藏，其他界面打开后需要返回个人界面隐藏
        Transform personalDlg = Canvas.Find("Personal");
        personalDlg.gameObject.SetActive(false);

        // RecordInfo界面显示
        Transform recordInfoDlg = Canvas.Find("RecordInfo");
        recordInfoDlg.gameObject.SetActive(true);
    }
}
