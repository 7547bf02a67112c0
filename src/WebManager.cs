/*
 * Sends hall requests to the web service and turns each reply into updates of the shared user and
 * system-config data, then notifies whichever dialogs are open. The three Send methods build a
 * POST to url plus a service name and return an enumerator; Post runs the request and passes the
 * reply text, or null on failure, to a callback that parses it with ParseHallData. A null parse
 * result goes to OnNetError; otherwise JSON hall replies go through HandleWebReply, form-posted
 * encyclopaedia replies through HandleBoardReply, and verification-code replies through
 * HandleCodeReply. Each handler branches on the service or path name and treats result 0 as
 * success.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// 网页服务：把 WebSendMessage 组好的请求 POST 到 url/服务名，解析返回的 HallData，
/// 更新 UserData / SystemConfigData，并通知各界面
/// </summary>
public class WebManager
{
    /// <summary>
    /// 网页服务地址（启动时设置）
    /// </summary>
    public static string url = "http://127.0.0.1:5080";

    /// <summary>
    /// Created on the first call to Instance and shared afterwards, so reJoinRoomByNative and
    /// bAutoLoginDone persist for the whole run.
    /// </summary>
    private static WebManager instance = null;

    public string loginType = "1";
    /// <summary>
    /// When true, the next successful JoinRoomService reply is handed to
    /// NetManager.HandleRoomJoinNative instead of connecting to the room; every room-entry failure
    /// path resets it to false.
    /// </summary>
    public bool reJoinRoomByNative = false;
    public CodeType codeType = CodeType.SendCode;

    // 每次启动只用保存的账号自动登录一次
    private bool bAutoLoginDone = false;

    /// <summary>
    /// WebManager is a plain object rather than a MonoBehaviour, so the enumerators it returns must
    /// be started as coroutines by some component.
    /// </summary>
    public static WebManager Instance()
    {
        if (instance == null)
        {
            instance = new WebManager();
        }
        return instance;
    }

    #region 请求
    /// <summary>
    /// The body is sent as JSON and parsed again when the reply arrives, so handlers can read
    /// values such as page, nickname or goodsid that the reply itself does not carry. The request
    /// object is built when this is called, but nothing is sent until the returned enumerator is
    /// run.
    /// </summary>
    public IEnumerator SendWebRequest(string jsonBody, string serviceName)
    {
        return Post(UnityWebRequest.Post(url + "/" + serviceName, jsonBody, "application/json"), serviceName, text =>
        {
            HallData hallData = ParseHallData(text);
            if (hallData == null)
            {
                // A failed request and an unparseable reply take the same path: a generic network
                // message plus service-specific cleanup.
                OnNetError(serviceName);
                return;
            }
            HandleWebReply(serviceName, JsonMapper.ToObject(jsonBody), hallData);
        });
    }

    /// <summary>
    /// Board replies are form-posted. The raw reply text is parsed a second time so the
    /// encyclopaedia and fight panels get the whole JSON, and tag chooses which list a
    /// GetBoardGamesInfo page goes to.
    /// </summary>
    public IEnumerator SendBoardWebRequest(WWWForm form, string path, string tag)
    {
        return Post(UnityWebRequest.Post(url + "/" + path, form), path, text =>
        {
            HallData hallData = ParseHallData(text);
            if (hallData == null)
            {
                OnNetError(path);
                return;
            }
            HandleBoardReply(path, tag, hallData, JsonMapper.ToObject(text));
        });
    }

    public IEnumerator SendCodeRequest(WWWForm form, string codeService)
    {
        // A null parse result is passed straight on, so HandleCodeReply reports the network
        // failure itself instead of going through OnNetError.
        return Post(UnityWebRequest.Post(url + "/" + codeService, form), codeService, text => HandleCodeReply(codeService, ParseHallData(text)));
    }

    /// <summary>
    /// 发出请求，把返回的文本交给 onReply（失败时为 null）
    /// </summary>
    private IEnumerator Post(UnityWebRequest request, string serviceName, System.Action<string> onReply)
    {
        string text = null;
        // The using block disposes the request before onReply runs, so the text is read out first;
        // onReply is called exactly once, with null for any non-success result.
        using (request)
        {
            yield return request.SendWebRequest();
            if (request.result == UnityWebRequest.Result.Success)
            {
                text = request.downloadHandler.text;
            }
            else
            {
                Debug.LogWarning(serviceName + " error: " + request.error);
            }
        }
        onReply(text);
    }

    private void HandleCodeReply(string codeService, HallData hallData)
    {
        // A null reply, from a failed request or non-JSON text, counts as failure just like a
        // non-zero result, so the dialog still gets a failure call.
        bool bSuccess = hallData != null && hallData.result == 0;
        if (hallData == null)
        {
            CommonFunc.ShowMessage("网络连接失败，请稍后再试", 0f, null);
        }
        else if (!bSuccess && !string.IsNullOrEmpty(hallData.message))
        {
            CommonFunc.ShowMessage(hallData.message, 0f, null);
        }

        VerificationCodeDlg dlg = FindVerificationCodeDlg();
        if (dlg == null)
        {
            return;
        }
        // Only CheckCode is a code submission; any other service name is handled as a request for
        // a new code.
        if (codeService == "CheckCode")
        {
            if (bSuccess)
            {
                dlg.CommitVerificationCodeSuccess();
            }
            else
            {
                dlg.CommitVerificationCodeFailed();
            }
        }
        else
        {
            if (bSuccess)
            {
                dlg.GetVerificationCodeSuccess();
            }
            else
            {
                dlg.GetVerificationCodeFailed();
            }
        }
    }

    private HallData ParseHallData(string text)
    {
        // Empty or non-JSON text yields null, which every caller treats as a network error.
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }
        JsonData root;
        try
        {
            root = JsonMapper.ToObject(text);
        }
        catch (JsonException e)
        {
            Debug.LogWarning("reply is not json: " + e.Message);
            return null;
        }
        // HallData is filled field by field rather than mapped, so each field gets its own default
        // when its key is missing.
        HallData hallData = new HallData();
        // A missing result defaults to -1, so a reply without one is never taken as success; the
        // paging fields default to 0.
        hallData.result = Int(root, "result", -1);
        hallData.message = Str(root, "message");
        hallData.page = Int(root, "page");
        hallData.total = Int(root, "total");
        hallData.totalPage = Int(root, "totalPage");
        // data keeps the raw JsonData, whether object, array or scalar, and is null when absent,
        // which the readers below accept.
        hallData.data = Has(root, "data") ? root["data"] : null;
        return hallData;
    }

    private void OnNetError(string serviceName)
    {
        CommonFunc.ShowMessage("网络连接失败，请稍后再试", 0f, null);
        // Only login and room entry need extra cleanup. Login tells the login dialog it failed;
        // room entry clears reJoinRoomByNative and closes the join loading dialog so the screen is
        // not left waiting. Other services only show the message.
        switch (serviceName)
        {
            case "LoginService":
                {
                    LoginDlg loginDlg = FindLoginDlg();
                    if (loginDlg != null)
                    {
                        loginDlg.LoginXMPPFailed();
                    }
                }
                break;
            case "JoinRoomService":
            case "FastJoinRoomService":
            case "CreateRoomService":
                reJoinRoomByNative = false;
                CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eJoinRoom);
                break;
        }
    }
    #endregion

    #region 网页服务返回
    private void HandleWebReply(string service, JsonData request, HallData hallData)
    {
        // User data is updated first so the windows that HallReplies refreshes read the new
        // values.
        HandleUserReply(service, request, hallData);
        // 大厅、账号、个人页各窗口的刷新
        HallReplies.AfterReply(service, hallData);
    }

    private void HandleUserReply(string service, JsonData request, HallData hallData)
    {
        NetManager netManager = NetManager.Instance();
        UserData userData = netManager.userData;
        JsonData data = hallData.data;
        // These three groups are handled before the shared failure branch, because their own
        // handlers deal with failure (login, room entry) or ignore it (system config).
        bool bSuccess = hallData.result == 0;

        switch (service)
        {
            case "GetSysConfigService":
                if (bSuccess)
                {
                    RecvSysConfig(data);
                }
                return;
            case "LoginService":
            case "RegisterService":
                // Login and registration share one handler, and both replies are read as the user
                // record.
                RecvLogin(request, hallData);
                return;
            case "JoinRoomService":
            case "FastJoinRoomService":
            case "CreateRoomService":
                // Join, fast join and create all return room data and end in the same connect
                // step.
                RecvEnterRoom(service, request, hallData);
                return;
        }

        // Any other failed service shows the server message, if there is one; only ReadyService
        // and CreatePayOrderService get extra cleanup, and no user data is changed.
        if (!bSuccess)
        {
            if (!string.IsNullOrEmpty(hallData.message))
            {
                CommonFunc.ShowMessage(hallData.message, 0f, null);
            }
            switch (service)
            {
                case "ReadyService":
                    CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);
                    break;
                case "CreatePayOrderService":
                    {
                        ChargeInfoDlg chargeInfoDlg = FindChargeInfoDlg();
                        if (chargeInfoDlg != null)
                        {
                            chargeInfoDlg.CreatePayOrderServiceFailure();
                        }
                    }
                    break;
            }
            return;
        }

        switch (service)
        {
            case "GetRoomListService":
                {
                    // Page 1, or a request with no page, starts a fresh list, and later pages are
                    // merged in. A non-array data adds nothing, but the hall is still refreshed
                    // with totalPage.
                    if (Int(request, "page", 1) == 1)
                    {
                        userData.roomItemDataList.Clear();
                    }
                    for (int i = 0; data != null && data.IsArray && i < data.Count; i++)
                    {
                        userData.UpdateRoomItemDataInRoomList(ReadRoomItemData(data[i]));
                    }
                    HallDlg hallDlg = FindComponent<HallDlg>("Canvas/Hall");
                    if (hallDlg != null)
                    {
                        hallDlg.RefreshRooms(hallData.totalPage);
                    }
                }
                break;
            case "CheckUserInRoomService":
                if (UIRootManager.Instance != null)
                {
                    // A positive roomid means the user is still in a room, so startup resumes it
                    // with the room data; 0 or a missing id gives a normal start.
                    if (Int(data, "roomid") > 0)
                    {
                        UIRootManager.Instance.AfterCheckStart(ReadRoomData(data));
                    }
                    else
                    {
                        UIRootManager.Instance.NormalStart();
                    }
                }
                break;
            case "GetLookerListService":
                {
                    List<RoomLookerData> lookers = ReadList<RoomLookerData>(data);
                    WatchSubDlg watchSubDlg = FindComponent<WatchSubDlg>("Canvas/Room/Watch");
                    if (watchSubDlg != null)
                    {
                        watchSubDlg.ShowLookerData(lookers);
                    }
                }
                break;
            case "InviteRecentService":
                {
                    // The cooldown is 60 seconds when absent. It is stored with the current real
                    // time so elapsed time can later be measured against it.
                    float coolDown = Int(data, "cooldown", 60);
                    userData.callRoomMemberCoolDownTime = coolDown;
                    userData.callRoomMemberRealTime = Time.realtimeSinceStartup;
                    RoomDlg roomDlg = FindComponent<RoomDlg>("Canvas/Room");
                    if (roomDlg != null)
                    {
                        roomDlg.CalledRoomMember(coolDown);
                    }
                }
                break;
            case "InviteUserService":
                CommonFunc.ShowMessage("邀请已发送", 0f, null);
                break;
            case "QueryRecentOnlineUsers":
                {
                    List<RecentOnlineUserBean> beans = ReadList<RecentOnlineUserBean>(data);
                    for (int i = 0; i < beans.Count; i++)
                    {
                        // Each bean is wrapped before being stored, since
                        // UpdateRecentOnlineUsersData takes the wrapper type.
                        XPRecentOnlineUserBean xpBean = new XPRecentOnlineUserBean();
                        xpBean.bean = beans[i];
                        userData.UpdateRecentOnlineUsersData(xpBean);
                    }
                }
                break;
            case "QueryUserInfoService":
                // A request without targetuserid is taken as one for the current user; replies
                // about other users change nothing here.
                if (Int(request, "targetuserid", userData.userid) == userData.userid)
                {
                    FillUserData(data);
                    MainUI_PersonalDlg personalDlg = FindPersonalDlg();
                    if (personalDlg != null)
                    {
                        personalDlg.Refresh(userData);
                    }
                }
                break;
            case "ModifyNicknameService":
                {
                    // The new name comes from the request, not the reply. An open NicknameChange
                    // window is given the name to apply; otherwise it is written to userData
                    // directly. The reply data only updates the wallet.
                    NicknameChangeDlg nicknameChangeDlg = FindPopWindow<NicknameChangeDlg>("NicknameChange");
                    if (nicknameChangeDlg != null)
                    {
                        nicknameChangeDlg.ModifyNickName(Str(request, "nickname"));
                    }
                    else
                    {
                        userData.nickname = Str(request, "nickname");
                    }
                    UpdateWallet(data);
                }
                break;
            case "ModifyIconService":
                {
                    // The icon URL is likewise taken from the request, then shown on the personal
                    // page if that page exists.
                    userData.iconurl = Str(request, "iconurl");
                    UpdateWallet(data);
                    MainUI_PersonalDlg personalDlg = FindPersonalDlg();
                    if (personalDlg != null)
                    {
                        personalDlg.RefreshAvatar(userData.iconurl);
                    }
                }
                break;
            case "ModifyPwdService":
                CommonFunc.ShowMessage("密码修改成功", 0f, null);
                break;
            case "ForgetPwdService":
                {
                    CommonFunc.ShowMessage("密码重置成功，请重新登录", 0f, null);
                    FindPwdDlg findPwdDlg = FindPopWindow<FindPwdDlg>("FindPwd");
                    if (findPwdDlg != null)
                    {
                        findPwdDlg.OnClick_Close();
                    }
                }
                break;
            case "BindPhonenumService":
                // The bound number comes from the request; the reply data is not read.
                userData.phonenum = Str(request, "phonenum");
                CommonFunc.ShowMessage("绑定成功", 0f, null);
                break;
            case "SendLouderService":
            case "SendGiftService":
            case "KickUserService":
            case "BuyGoodsService":
            case "ActiveAchievement":
                // These services only move currency, so only the wallet fields present in the
                // reply are applied.
                UpdateWallet(data);
                break;
            case "StoneToGoldExchangeService":
                UpdateWallet(data);
                CommonFunc.ShowMessage("兑换成功", 0f, null);
                break;
            case "ShareRewardService":
                UpdateWallet(data);
                // The reward amount shown comes from the system config, not from this reply.
                CommonFunc.ShowMessage(string.Format("分享成功，获得{0}金币", netManager.systemConfigData.shareRewardGold), 0f, null);
                break;
            case "GetGiftListService":
                {
                    List<GiftItemData> gifts = ReadList<GiftItemData>(data);
                    for (int i = 0; i < gifts.Count; i++)
                    {
                        userData.UpdateGiftItemData(gifts[i]);
                    }
                    // FindObjectOfType searches the whole scene for an active gift dialog instead
                    // of using a fixed path.
                    GiftDlg giftDlg = UnityEngine.Object.FindObjectOfType<GiftDlg>();
                    if (giftDlg != null)
                    {
                        giftDlg.Refresh();
                    }
                }
                break;
            case "GetGoodsListService":
                {
                    List<GoodsData> goods = ReadList<GoodsData>(data);
                    for (int i = 0; i < goods.Count; i++)
                    {
                        // Goods are merged into the existing list without clearing it, unlike the
                        // owned goods below, which are rebuilt from scratch.
                        userData.UpdateGoodsData(goods[i]);
                    }
                }
                break;
            case "GetMyGoodsListService":
                {
                    List<GoodsData> goods = ReadList<GoodsData>(data);
                    userData.myGoodsDataList.Clear();
                    for (int i = 0; i < goods.Count; i++)
                    {
                        userData.UpdateMyGoodsData(goods[i]);
                    }
                }
                break;
            case "UpdateGoodsUseService":
                {
                    // The worn flags are reset before the requested goods gets the request's
                    // isused value. The worn URL list is replaced only when the reply includes
                    // one.
                    userData.ResetAllMyGoodsDataWearedStatus();
                    GoodsData goodsData = userData.GetMyGoodsDataByid(Int(request, "goodsid"));
                    if (goodsData != null)
                    {
                        goodsData.isweared = Bool(request, "isused");
                    }
                    if (Has(data, "wearedUrlList"))
                    {
                        userData.wearedUrlList.Clear();
                        userData.wearedUrlList.AddRange(ReadList<string>(data["wearedUrlList"]));
                    }
                }
                break;
            case "GetChargeInfoService":
                {
                    List<ChargeInfoData> charges = ReadList<ChargeInfoData>(data);
                    for (int i = 0; i < charges.Count; i++)
                    {
                        userData.UpdateChargeInfoData(charges[i]);
                    }
                    ChargeInfoDlg chargeInfoDlg = FindChargeInfoDlg();
                    if (chargeInfoDlg != null)
                    {
                        chargeInfoDlg.ShowChargeInfo();
                    }
                }
                break;
            case "CreatePayOrderService":
                {
                    ChargeInfoDlg chargeInfoDlg = FindChargeInfoDlg();
                    if (chargeInfoDlg != null)
                    {
                        chargeInfoDlg.CreatePayOrderServiceSuccess(Str(data, "orderString"));
                    }
                }
                break;
            case "BuyGameService":
                {
                    // The reply carries the new gold and stone totals, which overwrite the wallet
                    // instead of the price being subtracted here. A reply that fails to map
                    // changes nothing.
                    BuyGameResultData result = To<BuyGameResultData>(data);
                    if (result != null)
                    {
                        userData.gold = result.gold;
                        userData.diamond = result.stone;
                        SetGameUnlocked(result.gameid);
                        CommonFunc.ShowMessage(string.Format("{0}解锁成功", result.gamename), 0f, null);
                    }
                }
                break;
            case "GetUserGameRecordService":
                {
                    // Same paging rule as the room list: page 1 or no page clears, and later pages
                    // append in arrival order.
                    if (Int(request, "page", 1) == 1)
                    {
                        userData.recordItemDataList.Clear();
                    }
                    userData.recordItemDataList.AddRange(ReadList<RecordItemData>(data));
                }
                break;
            case "GetGameCostItems":
                // Stored for BuyGameReport, which subtracts this cost locally; a reply without the
                // field gives 0.
                userData.buyRecordDiamondCost = Int(data, "buyRecordDiamondCost");
                break;
            case "BuyGameReport":
                {
                    userData.replayNetMsgList.Clear();
                    userData.replayNetMsgList.AddRange(ReadList<string>(data));
                    // 录像的第一条是开局前的房间玩家（101）：回放里的玩家由它重建
                    NetManager.Instance().netRecvMsg.RecvMessageInGame(userData.replayNetMsgList[0]);
                    // The diamonds are taken off locally using the cost from GetGameCostItems,
                    // because this handler reads no wallet from the reply. bGoBackLogin records
                    // whether the replay was started from the Login scene.
                    userData.diamond -= userData.buyRecordDiamondCost;
                    ReplayDlg.bGoBackLogin = SceneManager.GetActiveScene().name == "Login";
                    CommonFunc.ReplayStart();
                }
                break;
            case "GetGameSortedListService":
                {
                    List<RankItemData> rankList;
                    // sorttype 1 selects meiliRankItemDataList, 2 selects scoreRankItemDataList,
                    // and any other value, including a missing one read as 0, selects
                    // battleInfoRankItemDataList. The chosen list is cleared before the page is
                    // merged in.
                    switch (Int(request, "sorttype"))
                    {
                        case 1:
                            rankList = userData.meiliRankItemDataList;
                            break;
                        case 2:
                            rankList = userData.scoreRankItemDataList;
                            break;
                        default:
                            rankList = userData.battleInfoRankItemDataList;
                            break;
                    }
                    rankList.Clear();
                    List<RankItemData> items = ReadList<RankItemData>(data);
                    for (int i = 0; i < items.Count; i++)
                    {
                        userData.UpdateRankItemData(items[i], rankList);
                    }
                }
                break;
            case "GetAllUserHonor":
                {
                    userData.titleItemDataList.Clear();
                    // Titles and achievements are replaced wholesale on each reply rather than
                    // merged.
                    userData.titleItemDataList.AddRange(ReadList<TitleItemData>(data));
                    TitleDlg titleDlg = FindComponent<TitleDlg>("Canvas/TitleOption");
                    if (titleDlg != null)
                    {
                        titleDlg.Refresh();
                    }
                }
                break;
            case "ActiveUserHonor":
                userData.title = Str(data, "title");
                break;
            case "GetAllUserAchievement":
                userData.achievementItemDataList.Clear();
                userData.achievementItemDataList.AddRange(ReadList<AchievementItemData>(data));
                break;
        }
    }

    private void RecvSysConfig(JsonData data)
    {
        NetManager netManager = NetManager.Instance();
        SystemConfigData config = netManager.systemConfigData;
        // Every field is overwritten, so a key missing from the reply resets its field to 0, empty
        // text or false instead of keeping the old value; updateInfo becomes null when absent.
        config.version = Int(data, "version");
        config.trumpetServer = Str(data, "trumpetServer");
        config.trumpetPort = Int(data, "trumpetPort");
        config.changeNickNameCost = Int(data, "changeNickNameCost");
        config.changeIconCost = Int(data, "changeIconCost");
        config.createRoomNoPwdCost = Int(data, "createRoomNoPwdCost");
        config.createRoomPwdCost = Int(data, "createRoomPwdCost");
        config.sendTrumpetCost = Int(data, "sendTrumpetCost");
        config.kickUserCost = Int(data, "kickUserCost");
        config.stoneExGoldRate = Int(data, "stoneExGoldRate");
        config.isOpenGame = Bool(data, "isOpenGame");
        config.notification = Str(data, "notification");
        config.officialWebsite = Str(data, "officialWebsite");
        config.shareRewardGold = Int(data, "shareRewardGold");
        config.updateInfo = Has(data, "updateInfo") ? To<UpdateInfo>(data["updateInfo"]) : null;

        // 系统喇叭，没有喇叭在播放时开始播放
        netManager.netLouder.sysLouder = config.notification;
        if (NetLouder.playingTweener == null || !NetLouder.playingTweener.IsPlaying())
        {
            netManager.netLouder.PlayLouder();
        }

        if (UIRootManager.Instance != null)
        {
            MainPanelDlg mainPanelDlg = UIRootManager.Instance.transMainPanel.GetComponent<MainPanelDlg>();
            // isOpenGame shows or hides the Fight page of the main panel on each config reply.
            if (config.isOpenGame)
            {
                mainPanelDlg.ShowPanel(MainPage.Fight);
            }
            else
            {
                mainPanelDlg.HidePanel(MainPage.Fight);
            }
            if (config.updateInfo != null)
            {
                // A non-null updateInfo asks the UI root to create its update prompt.
                UIRootManager.Instance.CreatUpdate();
            }
        }

        // 游客启动时用保存的账号自动登录
        if (netManager.userData.userid <= 0 && !bAutoLoginDone)
        {
            // The flag is set before sending, so later config replies in the same run, while still
            // logged out, do not start another background login.
            bAutoLoginDone = true;
            WebSendMessage.Instance().SendLoginInBackground();
        }
    }

    private void RecvLogin(JsonData request, HallData hallData)
    {
        LoginDlg loginDlg = FindLoginDlg();
        if (hallData.result != 0)
        {
            CommonFunc.ShowMessage(string.IsNullOrEmpty(hallData.message) ? "登录失败" : hallData.message, 0f, null);
            if (loginDlg != null)
            {
                loginDlg.LoginXMPPFailed();
            }
            return;
        }

        // ResetData runs before FillUserData, so the reply is applied to a reset record rather
        // than on top of the previous account.
        NetManager.Instance().userData.ResetData();
        FillUserData(hallData.data);

        // A missing logintype counts as 1. For any other type with an empty nickname, the nickname
        // window opens and the method stops, so no XMPP login starts from this reply.
        int logintype = Int(request, "logintype", 1);
        // 第三方账号第一次登录，先设置昵称
        if (logintype != 1 && string.IsNullOrEmpty(NetManager.Instance().userData.nickname) && loginDlg != null)
        {
            loginDlg.PopSetNicknameWindow();
            return;
        }

        if (loginDlg != null)
        {
            loginDlg.LoginXMPP();
        }
        else
        {
            // With no login dialog, as in the background login, only the notification client is
            // connected, using the trumpet server and port from the last system config.
            SystemConfigData config = NetManager.Instance().systemConfigData;
            NetManager.Instance().XMPPNotificationClientConnect(config.trumpetServer, config.trumpetPort, NetManager.Instance().NotificationConnectCallback);
        }
    }

    private void RecvEnterRoom(string service, JsonData request, HallData hallData)
    {
        NetManager netManager = NetManager.Instance();
        if (hallData.result != 0)
        {
            // Clearing the flag here keeps a failed rejoin from diverting a later successful join.
            reJoinRoomByNative = false;
            CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eJoinRoom);
            CommonFunc.ShowMessage(string.IsNullOrEmpty(hallData.message) ? "加入房间失败" : hallData.message, 0f, null);
            return;
        }

        RoomData roomData = ReadRoomData(hallData.data);
        // Room data is stored before any branch, so both the native rejoin path and the XMPP
        // connect below see it.
        netManager.userData.UpdateRoomData(roomData);

        // 加入房间前的再次验证
        if (reJoinRoomByNative && service == "JoinRoomService")
        {
            reJoinRoomByNative = false;
            netManager.HandleRoomJoinNative();
            return;
        }

        // 机器房（人数上限为 1）
        bool bRobotRoom = service == "CreateRoomService" && Int(request, "maxnum") == 1;
        if (roomData.gameid == (int)GameType.MrJack)
        {
            MrJack_GameDefaultManager.Instance.isRobotRoom = bRobotRoom;
        }
        if (roomData.gameid == (int)GameType.Duel)
        {
            Duel_Game.runMode = bRobotRoom ? Duel_RunMode.AI : Duel_RunMode.ONLINE;
        }
        // The room connection goes to the host and port taken from the reply.
        netManager.XMPPConnect(roomData.host, roomData.port);
    }
    #endregion

    #region 桌游百科返回
    private void HandleBoardReply(string path, string tag, HallData hallData, JsonData json)
    {
        UserData userData = NetManager.Instance().userData;
        JsonData data = hallData.data;
        if (hallData.result != 0)
        {
            if (!string.IsNullOrEmpty(hallData.message))
            {
                CommonFunc.ShowMessage(hallData.message, 0f, null);
            }
            // A failed unlock check also notifies the invite dialog, so it gets the same failure
            // call as a locked game.
            if (path == "encyclopaedia/CheckGameUnlocked")
            {
                ReceiveInviteDlg receiveInviteDlg = FindReceiveInviteDlg();
                if (receiveInviteDlg != null)
                {
                    receiveInviteDlg.CheckGameUnlockedFailure();
                }
            }
            return;
        }

        switch (path)
        {
            case "encyclopaedia/GetBoardGameInner":
                {
                    HallDlg hallDlg = FindComponent<HallDlg>("Canvas/Hall");
                    if (hallDlg != null)
                    {
                        hallDlg.GetBoardGameInnerRequestSuccess(json);
                    }
                }
                break;
            case "encyclopaedia/RecommendBoardGame":
                if (UIRootManager.Instance != null)
                {
                    // Transform.Find also finds the details page while it is inactive, so it
                    // receives the recommendations even when hidden.
                    Transform trans = UIRootManager.Instance.transReUseUI.Find("GameDetailsDlg");
                    if (trans != null)
                    {
                        trans.GetComponent<GameDetailsDlg>().RefreshRecommend(json);
                    }
                }
                break;
            case "encyclopaedia/GetBoardGameInfo":
                {
                    // A reply that does not map to GameItemData leaves the previous DescribeData
                    // in place.
                    GameItemData gameItemData = To<GameItemData>(data);
                    if (gameItemData != null)
                    {
                        userData.DescribeData = gameItemData;
                    }
                }
                break;
            case "encyclopaedia/GetBoardGamesInfo":
                {
                    // The tag "Fight" routes the page to fightList and anything else to
                    // encyclopediaList. Page is read from the reply, not the request, and page 1
                    // or none clears the list first.
                    bool bFight = tag == "Fight";
                    List<GameItemData> list = bFight ? userData.fightList : userData.encyclopediaList;
                    if (Int(data, "page", 1) == 1)
                    {
                        list.Clear();
                    }
                    // Items sit under a content key; without it the page adds nothing, but the
                    // panel is still refreshed with the raw JSON.
                    List<GameItemData> items = Has(data, "content") ? ReadList<GameItemData>(data["content"]) : new List<GameItemData>();
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (bFight)
                        {
                            userData.UpdateFightGameItemData(items[i]);
                        }
                        else
                        {
                            userData.UpdateGameItemData(items[i]);
                        }
                    }
                    // Without the UI root the lists are still updated, but the raw JSON is neither
                    // cached nor shown.
                    if (UIRootManager.Instance == null)
                    {
                        break;
                    }
                    if (bFight)
                    {
                        userData.fightJsonData = json;
                        Transform trans = UIRootManager.Instance.transMainPanel.Find("UpPanel/Fight");
                        if (trans != null)
                        {
                            trans.GetComponent<FightDlg>().ShowGameList(json);
                        }
                    }
                    else
                    {
                        userData.encyclopediaJsonData = json;
                        Transform trans = UIRootManager.Instance.transMainPanel.Find("UpPanel/Encyclopedia");
                        if (trans != null)
                        {
                            trans.GetComponent<EncyclopediaDlg>().ShowGameList(json);
                        }
                    }
                }
                break;
            case "encyclopaedia/GetGameUnlockCost":
                {
                    GameUnlockCostData costData = To<GameUnlockCostData>(data);
                    if (costData != null && UIRootManager.Instance != null)
                    {
                        // gameid is copied to a local so both callbacks send it; 1 buys with gold
                        // and 2 with stones, the same codes UnlockGameDlg uses for its own
                        // fallbacks.
                        int gameid = costData.gameid;
                        UIRootManager.Instance.CreatUnlockGameDlg(costData,
                            () => { WebSendMessage.Instance().SendBuyGameService(gameid, 1); },
                            () => { WebSendMessage.Instance().SendBuyGameService(gameid, 2); });
                    }
                }
                break;
            case "encyclopaedia/CheckGameUnlocked":
                {
                    ReceiveInviteDlg receiveInviteDlg = FindReceiveInviteDlg();
                    if (receiveInviteDlg != null)
                    {
                        // A missing unlocked flag reads as false and is handled as a locked game.
                        if (Bool(data, "unlocked"))
                        {
                            receiveInviteDlg.CheckGameUnlockedSuccess();
                        }
                        else
                        {
                            receiveInviteDlg.CheckGameUnlockedFailure();
                        }
                    }
                }
                break;
        }
    }
    #endregion

    #region 数据
    private void FillUserData(JsonData data)
    {
        // A null or non-object value leaves the user record unchanged.
        if (data == null || !data.IsObject)
        {
            return;
        }
        UserData userData = NetManager.Instance().userData;
        // Only userid keeps its current value when missing. The other scalars fall back to 0 or
        // empty text, while the lists and pushData are replaced only when their key is present.
        userData.userid = Int(data, "userid", userData.userid);
        userData.nickname = Str(data, "nickname");
        userData.title = Str(data, "title");
        userData.iconurl = Str(data, "iconurl");
        userData.phonenum = Str(data, "phonenum");
        userData.gold = Int(data, "gold");
        userData.diamond = Int(data, "diamond");
        userData.meili = Int(data, "meili");
        userData.level = Int(data, "level");
        userData.exp = Int(data, "exp");
        userData.total_game_number = Int(data, "total_game_number");
        userData.win_game_num = Int(data, "win_game_num");
        userData.lose_game_num = Int(data, "lose_game_num");
        userData.leave_game_num = Int(data, "leave_game_num");

        if (Has(data, "wearedUrlList"))
        {
            userData.wearedUrlList.Clear();
            userData.wearedUrlList.AddRange(ReadList<string>(data["wearedUrlList"]));
        }
        if (Has(data, "gamedataList"))
        {
            userData.gamedataList.Clear();
            userData.gamedataList.AddRange(ReadList<UserGameData>(data["gamedataList"]));
        }
        if (Has(data, "goods"))
        {
            userData.myGoodsDataList.Clear();
            userData.myGoodsDataList.AddRange(ReadList<GoodsData>(data["goods"]));
        }
        if (Has(data, "pushData"))
        {
            userData.pushData = To<PushData>(data["pushData"]);
        }
    }

    private void UpdateWallet(JsonData data)
    {
        UserData userData = NetManager.Instance().userData;
        // Only keys present in the reply are applied, so a reply carrying just gold leaves diamond
        // and meili as they were.
        if (Has(data, "gold"))
        {
            userData.gold = Int(data, "gold");
        }
        if (Has(data, "diamond"))
        {
            userData.diamond = Int(data, "diamond");
        }
        if (Has(data, "meili"))
        {
            userData.meili = Int(data, "meili");
        }
    }

    private void SetGameUnlocked(int gameid)
    {
        UserData userData = NetManager.Instance().userData;
        // gamedataList is matched on gameid, while DescribeData and fightList are matched on
        // gameLaunchId; every match is marked, not only the first.
        for (int i = 0; i < userData.gamedataList.Count; i++)
        {
            if (userData.gamedataList[i].gameid == gameid)
            {
                userData.gamedataList[i].unlocked = true;
            }
        }
        if (userData.DescribeData != null && userData.DescribeData.gameLaunchId == gameid)
        {
            userData.DescribeData.unLocked = true;
        }
        for (int i = 0; i < userData.fightList.Count; i++)
        {
            if (userData.fightList[i].gameLaunchId == gameid)
            {
                userData.fightList[i].unLocked = true;
            }
        }
    }

    private RoomItemData ReadRoomItemData(JsonData data)
    {
        RoomItemData roomItemData = new RoomItemData();
        // Missing numeric fields become 0 and missing text fields empty, so a partial room entry
        // still yields an item.
        roomItemData.roomid = Int(data, "roomid");
        roomItemData.nowNum = Int(data, "nowNum");
        roomItemData.maxNum = Int(data, "maxNum");
        roomItemData.gameMode = Int(data, "gameMode");
        roomItemData.timeOut = Int(data, "timeOut");
        roomItemData.status = Int(data, "status");
        roomItemData.title = Str(data, "title");
        roomItemData.password = Str(data, "password");
        return roomItemData;
    }

    private RoomData ReadRoomData(JsonData data)
    {
        RoomData roomData = new RoomData();
        // gameid falls back to the user's current game, and roomid to -1, when the reply lacks
        // them.
        roomData.gameid = Int(data, "gameid", NetManager.Instance().userData.gameid);
        roomData.roomid = Int(data, "roomid", -1);
        roomData.nowNum = Int(data, "nowNum");
        roomData.maxNum = Int(data, "maxNum");
        roomData.gameMode = Int(data, "gameMode");
        roomData.timeOut = Int(data, "timeOut");
        roomData.status = Int(data, "status");
        roomData.port = Int(data, "port");
        roomData.title = Str(data, "title");
        roomData.chatid = Str(data, "chatid");
        roomData.host = Str(data, "host");
        roomData.domain = Str(data, "domain");
        roomData.nickName = Str(data, "nickName");
        roomData.chatService = Str(data, "chatService");
        roomData.password = Str(data, "password");
        roomData.rtmpServer = Str(data, "rtmpServer");
        return roomData;
    }

    private static T To<T>(JsonData data) where T : class
    {
        if (data == null)
        {
            return null;
        }
        try
        {
            // The JsonData is serialised back to text so LitJson can map it onto T by member name;
            // a null input or a mapping error gives null, with a warning.
            return JsonMapper.ToObject<T>(data.ToJson());
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("reply data of " + typeof(T).Name + ": " + e.Message);
            return null;
        }
    }

    private static List<T> ReadList<T>(JsonData data)
    {
        List<T> list = new List<T>();
        // A null or non-array input gives an empty list, never null, so callers can loop or
        // AddRange without a check.
        if (data == null || !data.IsArray)
        {
            return list;
        }
        for (int i = 0; i < data.Count; i++)
        {
            // Strings are taken with ToString instead of being mapped. An item that fails to map
            // is logged and skipped, so three entries with one bad item give a list of two.
            if (typeof(T) == typeof(string))
            {
                list.Add((T)(object)data[i].ToString());
                continue;
            }
            try
            {
                list.Add(JsonMapper.ToObject<T>(data[i].ToJson()));
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("reply item of " + typeof(T).Name + ": " + e.Message);
            }
        }
        return list;
    }

    private static bool Has(JsonData data, string key)
    {
        // A key whose value is JSON null counts as absent, so each reader falls back to its
        // default for it.
        return data != null && data.IsObject && data.Contains(key) && data[key] != null;
    }

    private static int Int(JsonData data, string key, int def = 0)
    {
        if (!Has(data, key))
        {
            return def;
        }
        JsonData value = data[key];
        // Numbers of any JSON kind are narrowed to int: 2.9 becomes 2 and true becomes 1. Other
        // values are parsed as text, so "42" gives 42 and "abc" gives def.
        if (value.IsInt)
        {
            return (int)value;
        }
        if (value.IsLong)
        {
            return (int)(long)value;
        }
        if (value.IsDouble)
        {
            return (int)(double)value;
        }
        if (value.IsBoolean)
        {
            return (bool)value ? 1 : 0;
        }
        int result;
        return int.TryParse(value.ToString(), out result) ? result : def;
    }

    private static string Str(JsonData data, string key)
    {
        if (!Has(data, key))
        {
            return string.Empty;
        }
        JsonData value = data[key];
        // Non-string values come back as their JSON text, so the number 5 becomes "5". A missing
        // key gives an empty string, never null.
        return value.IsString ? (string)value : value.ToJson();
    }

    private static bool Bool(JsonData data, string key)
    {
        if (!Has(data, key))
        {
            return false;
        }
        JsonData value = data[key];
        if (value.IsBoolean)
        {
            return (bool)value;
        }
        // Non-boolean values are true when they read as a non-zero number or are the text "true";
        // 1 and "1" give true, while 0 and "no" give false.
        return Int(data, key) != 0 || value.ToString() == "true";
    }
    #endregion

    #region 查找界面
    private static T FindComponent<T>(params string[] paths) where T : Component
    {
        // Paths are tried in order, and the first active object carrying T wins. GameObject.Find
        // does not see inactive objects, unlike the Transform.Find lookups below.
        for (int i = 0; i < paths.Length; i++)
        {
            GameObject go = GameObject.Find(paths[i]);
            if (go != null)
            {
                T component = go.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
        }
        return null;
    }

    private static T FindPopWindow<T>(string name) where T : Component
    {
        if (UIRootManager.Instance == null)
        {
            return null;
        }
        // Transform.Find searches below the pop-up root by name or path and also returns inactive
        // children.
        Transform trans = UIRootManager.Instance.transPopWindow.Find(name);
        return trans != null ? trans.GetComponent<T>() : null;
    }

    private static LoginDlg FindLoginDlg()
    {
        if (UIRootManager.Instance == null)
        {
            return null;
        }
        Transform trans = UIRootManager.Instance.transReUseUI.Find("Login");
        return trans != null ? trans.GetComponent<LoginDlg>() : null;
    }

    private static MainUI_PersonalDlg FindPersonalDlg()
    {
        if (UIRootManager.Instance == null)
        {
            return null;
        }
        Transform trans = UIRootManager.Instance.transMainPanel.Find("UpPanel/Personal");
        return trans != null ? trans.GetComponent<MainUI_PersonalDlg>() : null;
    }

    private static ChargeInfoDlg FindChargeInfoDlg()
    {
        // The shop page is tried first, then the personal page, then the pop-up layer.
        ChargeInfoDlg dlg = FindComponent<ChargeInfoDlg>("Canvas/Shop/ImageCharge", "Canvas/Personal/ImageCharge");
        if (dlg == null)
        {
            dlg = FindPopWindow<ChargeInfoDlg>("ImageCharge");
        }
        return dlg;
    }

    private static ReceiveInviteDlg FindReceiveInviteDlg()
    {
        // The invite dialog may sit directly under the canvas or in the pop-up layer, so both
        // places are checked.
        ReceiveInviteDlg dlg = FindComponent<ReceiveInviteDlg>("Canvas/ReceiveInviteDlg");
        if (dlg == null)
        {
            dlg = FindPopWindow<ReceiveInviteDlg>("ReceiveInviteDlg");
        }
        return dlg;
    }

    private static VerificationCodeDlg FindVerificationCodeDlg()
    {
        GameObject root = GameObject.Find("Canvas/UIRoot");
        // GetComponentInChildren skips inactive objects by default, so a hidden code dialog is not
        // found and only the message is shown.
        return root != null ? root.GetComponentInChildren<VerificationCodeDlg>() : null;
    }
    #endregion
}
