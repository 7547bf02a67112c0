/*
 * Receives each JSON message from the game connection and either handles it here or forwards it to
 * the receiver object for the current game. RecvMessageInGame parses the message, drops messages
 * the filter rejects, and handles room-level codes itself: cancel, data sync, player list, ready,
 * kick, voice, gifts, server bubbles, room status and chat. GAME_START fills static SwitchScene
 * fields and loads the "Switch" scene; GameSceneLoadComplete runs as the completion callback.
 * Other messages go to the per-game receiver that Init creates for
 * NetManager.Instance().userData.gameid. A message that arrives while that receiver is null only
 * raises bMessageCache, and Init then resets the game settings and asks the server for the room
 * status. All these steps share state through NetManager.Instance(): userData, isInRecoverStatus,
 * netSendMsg and netRecvMsg.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one receiver field per supported game. Init clears all of them and then creates only the
/// receiver for the current gameid, so at most one is non-null after Init.
/// </summary>
public class NetRecvMessage
{
    // 收到卡卡颂协议存储
    public NetRecvMsgCarcassonne ccs;
    // 收到马尼拉协议存储
    public NetRecvMsgManila manila;
    // 收到石头计划协议存储
    public NetRecvMsgStones stones;
    //收到双城之战协议存储
    public NetRecvMsgBricks bricks;
    //收到夏洛克吉克二恶人协议存储
    public NetRecvMsgMrJack mrJack;
    //收到机械枭雄协议存储
    public NetRecvMsgDuel duel;

    // 消息是否需要缓存
    private bool bMessageCache;

    /// <summary>
    /// All receiver fields start null, so game messages are not routed until Init has run.
    /// </summary>
    public NetRecvMessage() { }

    /// <summary>
    /// 游戏通讯消息入口
    /// </summary>
    /// <param name="message"></param>
    public void RecvMessageInGame(string message)
    {
        // The envelope is parsed first, and its body string is parsed again further down only if
        // it looks like JSON. No exception is caught here, so a parse failure propagates to the
        // caller.
        MessageBaseBean msg = JsonMapper.ToObject<MessageBaseBean>(message);

        //非服务器发送且非聊天消息且当前游戏不是杰克先生的，都不处理，不用提示
        if (!msg.fromserver
            && msg.code != MsgCode.CHAT_IN_ROOM
            && NetManager.Instance().userData.gameid != (int)GameType.MrJack)
        {
            // Example: a message with fromserver false and code READY, while the current game is
            // Carcassonne, is dropped here. Chat messages, and every message while the current
            // game is MrJack, pass even when they did not come from the server.
            return;
        }

        //解散游戏
        if (msg.code == MsgCode.DESTROY)
        {
            // DESTROY and CANCEL_GAME are checked before the body is examined. After either one,
            // no other handler runs.
            Recv_Destroy();
            return;
        }
        //取消游戏
        else if (msg.code == MsgCode.CANCEL_GAME)
        {
            Recv_CancelGame();
            return;
        }

        // This is a cheap test that the body is a JSON object or array. A body such as "ok" skips
        // the switch entirely. A code listed in the switch whose body fails this test is not
        // handled there; it falls through to the GAME_START check and the per-game routing below.
        if (!string.IsNullOrEmpty(msg.body) 
            && (msg.body.IndexOf(':') >= 0 || msg.body.IndexOf('[') >= 0))
        {
            JsonData jsonData = JsonMapper.ToObject(msg.body);
            switch (msg.code)
            {
                case MsgCode.DATA_SYNC://断线重连
                    {
                        // The raw message is passed along as well, because the Stones and Bricks
                        // receivers consume the unparsed string.
                        Recv_DataSync(message, msg, jsonData);
                    }
                    return;
                case MsgCode.FLUSH_PLAYER://刷新房间内玩家
                    {
                        Recv_FlushRoomPlayers(jsonData);
                    }
                    return;
                case MsgCode.READY:
                    {
                        Recv_ReadyService(jsonData);
                    }
                    return;
                case MsgCode.KICK://踢人
                    {
                        Recv_Kick(jsonData);
                    }
                    return;
                case MsgCode.PUBLISH://是否听新人说话开关
                    {
                        Recv_Publish(jsonData);
                    }
                    return;
                case MsgCode.SEND_GIFT://收到礼物
                    {
                        Recv_SendGift(jsonData);
                    }
                    return;
                case MsgCode.SHOW_SERVERMSG://返回服务端提示信息
                    {
                        Recv_ShowServerMsg(jsonData);
                    }
                    return;
                case MsgCode.ALREADY_IN_GAME://返回已在房间

                    // ALREADY_IN_GAME is consumed with no action, so it never reaches a per-game
                    // receiver.
                    return;
                case MsgCode.CHECK_ROOM_STATUS_SERVER://从棋盘返回系统时，服务端主动给的信息，服务端告诉用户此房间已解散或者END
                    {
                        Recv_CheckRoomStatus(jsonData);
                    }
                    return;
                case MsgCode.CHAT_IN_ROOM:
                    {
                        Recv_ChatInRoom(jsonData);
                    }
                    return;
            }
         } // end of if (!string.IsNullOrEmpty(msg.body)

        //开始游戏
        if (msg.code == MsgCode.GAME_START)
        {
            // Voice streaming is stopped before any scene switch starts. The game to start is
            // taken from userData.gameid, not from the message.
            StopVoice();
            switch ((GameType)NetManager.Instance().userData.gameid)
            {
                case GameType.Carcassonne://卡卡颂
                    {
                        Recv_StartCarcassonne();
                    }
                    return;
                case GameType.Manila:
                    {
                        Recv_StartManila();
                    }
                    return;
                case GameType.Stones://石头计划
                    {
                        Recv_StartGameStones();
                    }
                    return;
                case GameType.Bricks://双城之战
                    {
                        Recv_StartGameBricks();
                    }
                    return;
                case GameType.MrJack://夏洛克杰克二恶人
                    {
                        Recv_StartGameMrJack();
                    }
                    return;
                case GameType.Duel:
                    {
                        Recv_StartDuel();
                    }
                    return;
            }
        }

        
        //卡卡颂
        if (NetManager.Instance().userData.gameid == (int)GameType.Carcassonne)
        {
            // Carcassonne is tested before isInRecoverStatus, so its messages are still delivered
            // during recovery. Messages for every other game fall into the empty branch below and
            // are dropped until Recv_DataSync clears the flag.
            if (ccs != null)
            {
                ccs.RecvMessageInGame(msg);
            }
            else
            {
                // Only the fact that a message arrived is recorded; the message itself is not
                // stored. Init later reacts to this flag.
                bMessageCache = true;
            }
        }
        else if (NetManager.Instance().isInRecoverStatus)
        {

        }
        //收到马尼拉游戏消息
        else if (NetManager.Instance().userData.gameid == (int)GameType.Manila)
        {
            if (manila != null)
            {
                manila.RecvMessageInGame(msg);
            }
            else
            {
                bMessageCache = true;
            }

        }
        //收到石头计划游戏消息--只有游戏消息--
        else if (NetManager.Instance().userData.gameid == (int)GameType.Stones)
        {
            if (stones != null)
            {
                // Stones and Bricks receivers take the raw string, while the other receivers take
                // the parsed envelope.
                stones.RecvMsgInGame(message);
            }
            else
            {
                bMessageCache = true;
            }
        }
        //双城之战
        else if (NetManager.Instance().userData.gameid == (int)GameType.Bricks)
        {
            if (bricks != null)
            {
                bricks.RecvMessageInGame(message);
            }
            else
            {
                bMessageCache = true;
            }
        }
        //夏洛克福尔摩斯二恶人
        else if (NetManager.Instance().userData.gameid == (int)GameType.MrJack)
        {
            if (mrJack != null)
            {
                mrJack.RecvMessageInGame(msg);
            }
            else
            {
                bMessageCache = true;
            }
        }
        //机械枭雄
        else if (NetManager.Instance().userData.gameid == (int)GameType.Duel)
        {
            if (duel != null)
            {
                duel.RecvMessageInGame(msg);
            }
            else
            {
                bMessageCache = true;
            }
        }

    }

    /// <summary>
    /// Because ResetAllRecv clears every field first, the null checks below always pass, and each
    /// call builds a fresh receiver for the current gameid.
    /// </summary>
    public void Init()
    {
        ResetAllRecv();

        switch ((GameType)NetManager.Instance().userData.gameid)
        {
            case GameType.Carcassonne:
                if (ccs == null)
                {
                    ccs = new NetRecvMsgCarcassonne();
                }
                break;
            case GameType.Manila://马尼拉
                if (manila == null)
                {
                    manila = new NetRecvMsgManila();
                }

                // Manila's receiver is linked to the MNL_MainGame component on the scene object
                // named "Game". If Init runs before that object exists, no callback is set.
                GameObject manilaGo = GameObject.Find("Game");
                if (manilaGo != null)
                {
                    Manila.MNL_MainGame mainGame = manilaGo.GetComponent<Manila.MNL_MainGame>();
                    if (mainGame != null)
                    {
                        manila.setNetRecvMessageCallback(mainGame);
                    }
                }

                break;
            case GameType.Stones://石头计划
                if (stones == null)
                {
                    stones = new NetRecvMsgStones();
                }
                break;
            case GameType.Bricks://双城之战
                if (bricks == null)
                {
                    bricks = new NetRecvMsgBricks();
                }
                break;
            case GameType.MrJack://夏洛克福尔摩斯和二恶人
                if (mrJack == null)
                {
                    mrJack = new NetRecvMsgMrJack();
                }
                break;
            case GameType.Duel://机械枭雄
                if (duel == null)
                {
                    duel = new NetRecvMsgDuel();
                }

                // Duel is wired the same way as Manila, through the Duel_Game component on the
                // object named "Game".
                GameObject duelGo = GameObject.Find("Game");
                if (duelGo != null)
                {
                    Duel_Game duelGame = duelGo.GetComponent<Duel_Game>();
                    if (duelGame != null)
                    {
                        duel.setNetRecvMessageCallback(duelGame);
                    }
                }
                break;
        }

        //游戏消息缓存处理
        if (bMessageCache)
        {
            // This runs when a game message arrived while no receiver existed. The static game
            // settings are reset for online play, and the server is asked to re-check the room.
            // Its CHECK_ROOM_STATUS_SERVER reply then either re-sends the request or returns to
            // the Hall.
            Debug.Log("Deal message Cache ");
            bMessageCache = false;
            NetManager.Instance().netRecvMsg.ResetBeforeLoadGameScene();
            //联系服务端，让服务端着重刷新【这种状态只有在同时游戏切换操作的时候会出现】
            NetManager.Instance().netSendMsg.Send_CheckRoomStatus(null);

            // This clears the load-complete callback that the start handlers assign, so
            // GameSceneLoadComplete is not kept pending after the cache is handled.
            SwitchScene.completeAction = null;
        }
    }

    /// <summary>
    /// 重置所有接收协议
    /// </summary>
    public void ResetAllRecv()
    {
        // Only the references are dropped here. Nothing is called on the old receivers.
        ccs = null;
        manila = null;
        stones = null;
        bricks = null;
        mrJack = null;
        duel = null;
    }

    #region 数据同步
    /// <summary>
    /// The userid may arrive as a string or as a number. For example, "userid":"42" and "userid":42
    /// both give 42, while a non-numeric string makes int.Parse throw. A sync addressed to another
    /// user is ignored; a body without userid applies to this client. The receiver for the current
    /// game must already exist, because Carcassonne, Stones, MrJack and Bricks are dereferenced
    /// without a null check.
    /// </summary>
    private void Recv_DataSync(string message, MessageBaseBean msg, JsonData jsonData)
    {
        if (jsonData.Keys.Contains("userid"))
        {
            int iUserID;

            if (jsonData["userid"].GetJsonType() == JsonType.String)
            {
                iUserID = int.Parse((string)jsonData["userid"]);
            }
            else
            {
                iUserID = (int)jsonData["userid"];
            }

            if (iUserID != NetManager.Instance().userData.userid)
            {
                // Returning here leaves isInRecoverStatus set, so messages for non-Carcassonne
                // games keep being dropped.
                return;
            }
        }

        switch ((GameType)NetManager.Instance().userData.gameid)
        {
            //卡卡颂
            case GameType.Carcassonne:
                ccs.Recv_RecoverData(jsonData);
                break;
            //马尼拉
            case GameType.Manila:
                Recv_RecoverManila(msg);
                break;
            //石头计划
            case GameType.Stones:
                stones.RecvMsgInGame(message);
                break;
            //夏洛克
            case GameType.MrJack:
                mrJack.Recv_RecoverData(jsonData);
                break;
            //机械枭雄
            case GameType.Duel:
                Recv_RecoverDuel(msg);
                break;
            //双城之战
            case GameType.Bricks:
                bricks.RecvMessageInGame(message);
                break;
        }

        // The flag is cleared after any sync addressed to this user, even when the gameid matched
        // no case above. This re-enables routing for the other games in RecvMessageInGame.
        NetManager.Instance().isInRecoverStatus = false;
    }
    #endregion

    #region 刷新房间内玩家信息
    /// <summary>
    /// 刷新房间内玩家信息
    /// </summary>
    /// <param name="message"></param>
    private void Recv_FlushRoomPlayers(JsonData jsonData)
    {
        // The member list is emptied, then rebuilt entry by entry through UpdateRoomMemberData.
        // Players missing from playerlist therefore disappear from the list.
        List<RoomMemberData> memberList = NetManager.Instance().userData.roomMemberDataList;

        memberList.Clear();

        // The value stays -1 when no speakuserid is sent. That -1 is passed to the voice
        // controller and to the recovery bookkeeping.
        int userid = -1;
        if (jsonData.Contains("speakuserid") && jsonData["speakuserid"] != null)
        {
            userid = (int)jsonData["speakuserid"];
        }

        // playerlist is required, unlike the optional fields below, which are guarded with
        // Contains and null checks.
        JsonData jdPlayerList = jsonData["playerlist"];

        for (int i = 0; i < jdPlayerList.Count; i++)
        {
            RoomMemberData roomMemberData = new RoomMemberData();

            roomMemberData.userid = (int)(jdPlayerList[i]["userid"]);
            roomMemberData.nickName = (string)jdPlayerList[i]["nickname"];
            roomMemberData.iconUrl = (string)jdPlayerList[i]["iconurl"];
            roomMemberData.seatNum = (int)jdPlayerList[i]["seatnum"];
            roomMemberData.readyStatus = (bool)jdPlayerList[i]["isready"];
            // The server sends isonline, which is stored inverted as offLine.
            roomMemberData.offLine = !(bool)jdPlayerList[i]["isonline"];

            if (jdPlayerList[i].Contains("title") && jdPlayerList[i]["title"] != null)
            {
                roomMemberData.title = (string)jdPlayerList[i]["title"];
            }

            // Duplicate skin URLs are skipped, so ["a","a","b"] yields [a, b].
            if (jdPlayerList[i].Contains("skinurl") && jdPlayerList[i]["skinurl"] != null) 
            {
                JsonData cacheSkinUrlData = jdPlayerList[i]["skinurl"];
                for (int m = 0; m < cacheSkinUrlData.Count; m++) 
                {
                    string skinUrl = (string)cacheSkinUrlData[m];
                    if (!roomMemberData.skinUrlList.Contains(skinUrl))
                    {
                        roomMemberData.skinUrlList.Add(skinUrl);
                    }
                }
            }

            // Other players get a blank UserGameData. The local player reuses the stored profile
            // for the current game, and one is created and registered in gamedataList if it is
            // missing. As a result, the level, exp and standings below update the local profile in
            // place.
            if (roomMemberData.userid != NetManager.Instance().userData.userid)
            {
                roomMemberData.userGameData = new UserGameData();
            }
            else
            {
                roomMemberData.userGameData = NetManager.Instance().userData.GetCurUserGameData();

                if (roomMemberData.userGameData == null)
                {
                    UserGameData ugd = new UserGameData();
                    ugd.gameid = NetManager.Instance().userData.gameid;
                    ugd.gamename = CommonFunc.GetCurGameChineseName();
                    roomMemberData.userGameData = ugd;
                    NetManager.Instance().userData.gamedataList.Add(ugd);
                }
            }

            if (jdPlayerList[i].Contains("level") && jdPlayerList[i]["level"] != null)
            {
                roomMemberData.userGameData.level = (int)jdPlayerList[i]["level"];
            }

            if (jdPlayerList[i].Contains("exp") && jdPlayerList[i]["exp"] != null)
            {
                roomMemberData.userGameData.exp = (int)jdPlayerList[i]["exp"];
            }

            if (jdPlayerList[i].Contains("standings") && jdPlayerList[i]["standings"] != null)
            {
                roomMemberData.userGameData.standings = (int)jdPlayerList[i]["standings"];
            }

            NetManager.Instance().userData.UpdateRoomMemberData(roomMemberData);
        }//end of for

        // In a game scene, the current game's receiver is told to refresh, if it exists. Outside a
        // game scene, the room dialog is refreshed instead, when it is present.
        if (CommonFunc.IsInGameScene())
        {
            switch ((GameType)NetManager.Instance().userData.gameid)
            {
                case GameType.Carcassonne:
                    if (ccs != null)
                    {
                        ccs.RefreshMemberStatus();
                    }
                    break;
                case GameType.Manila:
                    if (manila != null)
                    {
                        manila.RecvFlushRoomPlayers();
                    }
                    break;
                case GameType.Stones:
                    if (stones != null)
                    {
                        stones.RecvFlushPlayersStatu();
                    }
                    break;
                case GameType.MrJack:
                    if (mrJack != null)
                    {
                        mrJack.RefreshMemberStatus();
                    }
                    break;
                case GameType.Bricks:
                    if (bricks != null)
                    {
                        bricks.RecvFlushPlayersStatu();
                    }
                    break;
                case GameType.Duel:
                    if (duel != null)
                    {
                        duel.RecvFlushRoomPlayers();
                    }
                    break;
            }
        }
        else
        {
            GameObject roomGameObject = GameObject.Find("Canvas/Room");

            if (roomGameObject != null)
            {
                RoomDlg roomDlg = roomGameObject.GetComponent<RoomDlg>();

                roomDlg.RefreshRoom();
            }
        }


        // The voice controller receives the speaking user's id, or -1 when none was sent.
        GameObject voiceGo = GameObject.Find("Canvas");
        if (voiceGo != null)
        {
            VoiceController voiceController = voiceGo.GetComponent<VoiceController>();
            if (voiceController != null)
            {
                voiceController.UpdateStatus(userid);
            }
        }

        RestoreSpeakUserIDForRecover(userid);
    }

    /// <summary>
    /// This only acts during recovery. Example with local user 7: a speaker id of 12 stores 12,
    /// while a speaker id of 7 stores -1, so the local user is never recorded as the remote
    /// speaker.
    /// </summary>
    private void RestoreSpeakUserIDForRecover(int userid)
    {
        if (!NetManager.Instance().isInRecoverStatus)
        {
            return;
        }

        if (NetManager.Instance().userData.userid != userid)
        {
            NetManager.Instance().userData.recoverSpeakUserID = userid;
        }
        else
        {
            NetManager.Instance().userData.recoverSpeakUserID = -1;
        }
    }
    #endregion

    #region 准备服务器返回
    /// <summary>
    /// 准备服务器返回
    /// </summary>
    private void Recv_ReadyService(JsonData jsonData)
    {
        // The loading dialog is closed because the ready request has been answered.
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);

        int userid = (int)(jsonData["userid"]);
        bool isReady = (bool)jsonData["isready"];

        // An unknown userid leaves every status unchanged, but the room dialog is still refreshed.
        RoomMemberData roomMemberData = NetManager.Instance().userData.GetRoomMemberDataByUserID(userid);

        if (roomMemberData != null)
        {
            roomMemberData.readyStatus = isReady;
        }

        GameObject roomGameObject = GameObject.Find("Canvas/Room");

        if (roomGameObject != null)
        {
            RoomDlg roomDlg = roomGameObject.GetComponent<RoomDlg>();

            roomDlg.RefreshRoom();
        }
    }
    #endregion

    #region 踢人
    /// <summary>
    /// 踢人
    /// </summary>
    /// <param name="jsonData"></param>
    private void Recv_Kick(JsonData jsonData)
    {
        // Only a kick aimed at the local user is acted on. Inside the room dialog, it shows the
        // kicked message and returns through the dialog. Otherwise it shows the idle notice, and
        // its callback leaves the room, stops streaming and loads Login.
        int userid = (int)(jsonData["userid"]);

        if (userid == NetManager.Instance().userData.userid)
        {
            GameObject roomGameObject = GameObject.Find("Canvas/Room");

            if (roomGameObject != null)
            {
                RoomDlg roomDlg = roomGameObject.GetComponent<RoomDlg>();
                if (roomDlg != null)
                {
                    CommonFunc.ShowMessage("您已经被踢出房间", 0f, null);
                    roomDlg.OnClick_Return();
                    return;
                }
            }

            CommonFunc.ShowMessage("系统检测到你长时间未操作，将你踢出了房间", 0f, () =>
            {
                NetManager.Instance().RequestLeaveRoom();
                VoiceController voiceController = GameObject.Find("Canvas").GetComponent<VoiceController>();
                if (voiceController != null) { voiceController.StopRtmp(); }
                UnityEngine.SceneManagement.SceneManager.LoadScene("Login");
            });
        }
    }
    #endregion

    #region 发言控制
    /// <summary>
    /// 发言控制
    /// </summary>
    /// <param name="jsonData"></param>
    private void Recv_Publish(JsonData jsonData)
    {
        // Both userid and status are required keys. The pair is handed to the voice controller,
        // which decides whether that user is heard.
        int userid = (int)(jsonData["userid"]);

        bool isPublish = (bool)jsonData["status"];   // 是否允许听

        GameObject goVoice = GameObject.Find("Canvas");
        if (goVoice != null)
        {
            VoiceController voiceController = goVoice.GetComponent<VoiceController>();

            if (voiceController != null)
            {
                voiceController.HandlePlay(userid , isPublish);
            }
        }
    }
    #endregion

    #region 收到礼物
    /// <summary>
    /// The body is serialized back to JSON and then mapped onto ReceiveGiftData. In a game scene it
    /// goes to the current game's animation. Outside a game scene it is only shown when the active
    /// scene is Hall.
    /// </summary>
    private void Recv_SendGift(JsonData jsonData)
    {
        if (jsonData != null)
        {
            //通用-收到礼物数据
            ReceiveGiftData receiveGiftData = JsonMapper.ToObject<ReceiveGiftData>(jsonData.ToJson());
            if (CommonFunc.IsInGameScene())
            {
                switch ((GameType)NetManager.Instance().userData.gameid)
                {
                    case GameType.Carcassonne:
                        {
                            ReceiveGift_Carcassonne(receiveGiftData);
                        }
                        break;
                    case GameType.Manila:
                        {
                            ReceiveGift_Manila(receiveGiftData);
                        }
                        break;
                    case GameType.Stones:
                        {
                            ReceiveGift_Stones(receiveGiftData);
                        }
                        break;
                    case GameType.Bricks:
                        {
                            ReceiveGift_Bricks(receiveGiftData);
                        }
                        break;
                    case GameType.MrJack:
                        {
                            ReceiveGift_MrJack(receiveGiftData);
                        }
                        break;
                    case GameType.Duel:
                        {
                            ReceiveGift_Duel(receiveGiftData);
                        }
                        break;
                }
            }
            else
            {
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Hall")
                {
                    ReceiveGift_Hall(receiveGiftData);
                }
            }
        }
    }
    #endregion

    #region 服务端通知客户端显示气泡
    private void Recv_ShowServerMsg(JsonData jsonData)
    {
        // An empty or missing content string shows nothing.
        string content = (string)jsonData["content"];

        if (string.IsNullOrEmpty(content))
        {
            return;
        }

        CommonFunc.ShowMessage(content, 0f, null);

    }
    #endregion

    #region 确认房间状态（仅限玩家离开当前游戏的时候收到的协议）
    /// <summary>
    /// 确认房间状态
    /// </summary>
    /// <param name="jsonData"></param>
    private void Recv_CheckRoomStatus(JsonData jsonData)
    {
        // Only a status addressed to the local player is handled; ids of zero or less are ignored
        // as well. A roomstatus of 1 re-sends the pending request. Any other value shows the end
        // notice, and its callback loads the Hall.
        int playerid = (int)(jsonData["playerid"]);

        if (playerid <= 0 //忽略其他玩家的消息
            || playerid != NetManager.Instance().userData.userid)
        {
            return;
        }

        int roomstatus = (int)(jsonData["roomstatus"]);

        //如果房间状态有效
        if (roomstatus == 1)
        {
            //重连
            NetManager.Instance().ResendRequest();
        }
        //房间状态END
        else
        {
            CommonFunc.ShowMessage("游戏已结束", 0f, () =>
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("Hall");
            });
        }
    }
    #endregion

    #region 聊天信息
    /// <summary>
    /// 聊天信息
    /// </summary>
    /// <param name="jsonData"></param>
    private void Recv_ChatInRoom(JsonData jsonData)
    {
        // A chat message needs both a user name and content, otherwise it is dropped without being
        // stored.
        string userName = (string)jsonData["username"];
        if (string.IsNullOrEmpty(userName))
        {
            return;
        }

        string content = (string)jsonData["content"];
        if (string.IsNullOrEmpty(content))
        {
            return;
        }

        ChatItemData chatItemData = new ChatItemData();
        chatItemData.userName = userName;
        chatItemData.content = content;

        NetManager.Instance().userData.chatItemDataList.Add(chatItemData);

        // The history is capped at 20 entries. The 21st message removes the oldest, so the list
        // keeps the latest 20.
        if (NetManager.Instance().userData.chatItemDataList.Count > 20)
        {
            // 第一个
            NetManager.Instance().userData.chatItemDataList.RemoveAt(0);
        }

        // Each scene keeps its chat panel at a different path. A scene not listed here leaves
        // chatGo null, which only raises the red dot.
        string activeSceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        GameObject chatGo = null;

        switch (activeSceneName)
        {
            case "Hall":
                chatGo = GameObject.Find("Canvas/Room/Chat");
                break;
            case "Carcassonne":
            case "Manila":
            case "Duel":
                chatGo = GameObject.Find("Canvas/Chat");
                break;
            case "Stones":
                chatGo = GameObject.Find("Canvas/Root/Chat");
                break;
            case "MrJack":
                chatGo = GameObject.Find("UIMain/Camera/Canvas/PanelMain/PanelPopupTip/Chat");
                break;
            case "Bricks":
                chatGo = GameObject.Find("Root/UILayer/Canvas/Chat");
                break;
        }

        // activeSelf checks only the panel's own flag. When the panel is closed or cannot be
        // found, the red dot is shown instead of adding the item to the panel.
        if (chatGo != null && chatGo.activeSelf)
        {
            ChatDlg chatDlg = chatGo.GetComponent<ChatDlg>();
            chatDlg.AddNewChatItem(chatItemData);
        }
        else
        {
            SetNotificationVisible(true);
        }
    }
    #endregion

    #region 显示隐藏提示红点
    /// <summary>
    /// The red dot is found under its active parent, so a hidden dot can be shown again. A scene not
    /// listed here is ignored.
    /// </summary>
    public void SetNotificationVisible(bool visible)
    {
        // The scene names here match those in Recv_ChatInRoom, so each chat panel has a matching
        // chat button.
        switch (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name)
        {
            case "Hall":
                SetChildActive("Canvas/Room/ButtonChat", "ImageNotification", visible);
                break;
            case "Carcassonne":
                SetChildActive("Canvas/GameBottom/ButtonChat", "ImageNotification", visible);
                break;
            case "Manila":
                SetChildActive("Canvas/ButtonChat", "ImageNotification", visible);
                break;
            case "Duel":
                SetChildActive("Canvas/PanelPlayerSelfInfo/ButtonChat", "ImageNotification", visible);
                break;
            case "Stones":
                SetChildActive("Canvas/Root/PlayersLayer/ButtonChat", "ImageNotification", visible);
                break;
            case "MrJack":
                SetChildActive("UIMain/Camera/Canvas/PanelMain/PanelPopupTip/ButtonChat", "ImageNotification", visible);
                break;
            case "Bricks":
                SetChildActive("Root/UILayer/Canvas/ButtonChat", "ImageNotification", visible);
                break;
        }
    }

    /// <summary>
    /// A missing parent or a missing child makes this call a no-op.
    /// </summary>
    private void SetChildActive(string parentPath, string childName, bool visible)
    {
        GameObject parent = GameObject.Find(parentPath);
        Transform child = parent != null ? parent.transform.Find(childName) : null;
        if (child != null)
        {
            child.gameObject.SetActive(visible);
        }
    }
    #endregion

    #region 主动解散房间
    /// <summary>
    /// 主动解散房间
    /// </summary>
    private void Recv_CancelGame()
    {
        Debug.LogFormat("Recv_CancelGame: name[{0}], isloaded[{1}]" , UnityEngine.SceneManagement.SceneManager.GetActiveScene().name , UnityEngine.SceneManagement.SceneManager.GetActiveScene().isLoaded);

        // Inside a loaded Switch scene, the return to the Hall goes through its
        // SwitchCanvasController. Any other scene shows the abort notice and loads Hall from the
        // callback.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().isLoaded
            && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Switch")
        {
            GameObject switchGo = GameObject.Find("Main Camera");
            if (switchGo != null)
            {
                SwitchCanvasController switchCanvasController = switchGo.GetComponent<SwitchCanvasController>();

                if (switchCanvasController != null)
                {
                    switchCanvasController.ReturnHall();
                }
            }
        }
        else
        {
            CommonFunc.ShowMessage("游戏异常，已终止", 1f, () => 
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("Hall");
            });
        }
    }
    #endregion

    #region 各游戏：收到礼物：开始播放动画
    /// <summary>
    /// In every ReceiveGift_ method, a gift whose userid is the local user plays the sender-side
    /// animation, and any other userid plays the receive animation.
    /// </summary>
    private void ReceiveGift_Carcassonne(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null) { return; }

        GameObject cvs = GameObject.Find("Canvas");
        Transform gt = cvs.transform.Find("GameTop");
        if (receiveGiftData.userid == NetManager.Instance().userData.userid)
        {
            gt.GetComponent<CCS_GameTopDlg>().StartCarcassonneSendGiftAnim(receiveGiftData);
        }
        else
        {
            gt.GetComponent<CCS_GameTopDlg>().PlayCarcassonneGiftAnim(receiveGiftData);
        }
    }

    private void ReceiveGift_Manila(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null) { return; }

        if (receiveGiftData.userid == NetManager.Instance().userData.userid)
        {
            GameObject gDlg = GameObject.Find("Canvas/ImageGift");
            if (gDlg != null)
            {
                GiftDlg giftDlg = gDlg.GetComponent<GiftDlg>();
                if (giftDlg != null)
                {
                    giftDlg.StartManilaSendGiftAnim(receiveGiftData);
                }
            }
        }
        else
        {
            GameObject mneGameObject = GameObject.Find("Game");

            if (mneGameObject != null)
            {
                Manila.MNL_MainGame manilaDlg = mneGameObject.GetComponent<Manila.MNL_MainGame>();
                if (manilaDlg != null)
                {
                    manilaDlg.PlayManilaGiftAnim(receiveGiftData);
                }
            }
        }
    }

    private void ReceiveGift_Stones(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null) { return; }

        GameObject rootGo = GameObject.Find("Canvas/Root");
        if (rootGo != null)
        {
            Stones.StonesGame rootDlg = rootGo.GetComponent<Stones.StonesGame>();
            if (rootDlg != null)
            {
                if (receiveGiftData.userid == NetManager.Instance().userData.userid)
                {
                    rootDlg.PlaySendGift(receiveGiftData);
                }
                else
                {
                    rootDlg.PlayStonesGiftAnim(receiveGiftData);
                }
            }
        }
    }

    private void ReceiveGift_MrJack(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null) { return; }

        // MrJack reaches its map through the manager singleton, not through a scene lookup.
        MrJack_Map mrJackMap = MrJack_GameDefaultManager.Instance._mapScript;
        if (receiveGiftData.userid == NetManager.Instance().userData.userid)
        {
            mrJackMap.GetComponent<MrJack_Map>().StartMrJackSendGiftAnim(receiveGiftData);
        }
        else
        {
            mrJackMap.GetComponent<MrJack_Map>().PlayMrJackGiftAnim(receiveGiftData);
        }
    }

    private void ReceiveGift_Duel(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null) { return; }

        if (receiveGiftData.userid == NetManager.Instance().userData.userid)
        {
            GameObject gDlg = GameObject.Find("Canvas/ImageGift");
            if (gDlg != null)
            {
                GiftDlg giftDlg = gDlg.GetComponent<GiftDlg>();
                if (giftDlg != null)
                {
                    giftDlg.StartDuelSendGiftAnim(receiveGiftData);
                }
            }
        }
        else
        {
            GameObject duelGo = GameObject.Find("Game");

            if (duelGo != null)
            {
                Duel_Game duelGame = duelGo.GetComponent<Duel_Game>();
                if (duelGame != null)
                {
                    duelGame.PlayDuelGiftAnim(receiveGiftData);
                }
            }
        }
    }

    private void ReceiveGift_Bricks(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null) { return; }

        GameObject rootGo = GameObject.Find("Root");
        if (rootGo != null)
        {
            Bricks.GameControl brdGameControl = rootGo.GetComponent<Bricks.GameControl>();
            if (brdGameControl != null)
            {
                if (receiveGiftData.userid == NetManager.Instance().userData.userid)
                {
                    brdGameControl.PlaySendGift(receiveGiftData);
                }
                else
                {
                    brdGameControl.PlayBricksGiftAnim(receiveGiftData);
                }
            }
        }
    }

    private void ReceiveGift_Hall(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null) { return; }

        GameObject roomGameObject = GameObject.Find("Canvas/Room");
        if (roomGameObject != null)
        {
            RoomDlg roomDlg = roomGameObject.GetComponent<RoomDlg>();
            if (roomDlg != null)
            {
                roomDlg.PlayGiftAnim(receiveGiftData);
            }
        }
    }
    #endregion

    #region 服务端发送的解散房间
    private void Recv_Destroy()
    {
    }
    #endregion
    // 停止语音推流
    private void StopVoice()
    {

        // Without a Canvas object, or without a VoiceController on it, nothing is stopped.
        GameObject canvasGo = GameObject.Find("Canvas");
        if (canvasGo == null)
        {
            return;
        }

        VoiceController voiceController = canvasGo.GetComponent<VoiceController>();

        if (voiceController != null) { voiceController.StopRtmp(); }

    }


    #region 游戏开始
    //某个游戏开始前调用----重置
    public void ResetBeforeLoadGameScene()
    {
        // MrJack keeps no static settings that need resetting before load; Carcassonne's run mode
        // follows watchMode, so a watcher's scene starts in Watch mode.
        switch ((GameType)NetManager.Instance().userData.gameid)
        {
            //卡卡颂
            case GameType.Carcassonne:
                CCS_Data.Instance().runMode = NetManager.Instance().watchMode ? CCS_RunMode.Watch : CCS_RunMode.Net;
                break;

            // 马尼拉
            case GameType.Manila:
                {
                    // Online play uses GameMode.Online; the replay path below uses
                    // GameMode.History.
                    ResetBeforeLoadManila(GameMode.Online);
                }
                break;

            // 石头计划
            case GameType.Stones:
                {
                    ResetBeforeLoadStones(GameMode.Online);
                }
                break;

            //双城之战
            case GameType.Bricks:
                {
                    ResetBeforeLoadBricks(GameMode.Online);
                }
                break;

            //夏洛克杰克和二恶人
            case GameType.MrJack:
                break;

            //机械枭雄
            case GameType.Duel:
                {
                    ResetBeforeLoadDuel();
                }
                break;
        }
    }
    /// <summary>
    /// 重放开始前调用----重置
    /// </summary>
    public void ResetBeforeLoadReplay()
    {
        // Replay counterpart of ResetBeforeLoadGameScene. Carcassonne and MrJack need nothing
        // here, and Duel switches to its video run mode.
        switch ((GameType)NetManager.Instance().userData.gameid)
        {
            //卡卡颂
            case GameType.Carcassonne:
                break;

            // 马尼拉
            case GameType.Manila:
                {
                    ResetBeforeLoadManila(GameMode.History);
                }
                break;

            //石头计划
            case GameType.Stones:
                {
                    ResetBeforeLoadStones(GameMode.History);
                }
                break;

            //双城之战
            case GameType.Bricks:
                {
                    ResetBeforeLoadBricks(GameMode.History);
                }
                break;

            //夏洛克杰克和二恶人
            case GameType.MrJack:
                break;

            //机械枭雄
            case GameType.Duel:
                {
                    ResetBeforeLoadDuelReplay(GameMode.History);
                }
                break;
        }
    }

    #region 卡卡颂
    private void Recv_StartCarcassonne()
    {
        // Carcassonne sets no beforeLoadAction here. Its load-complete step calls
        // ccs.NetGameStart, so ccs must exist by then.
        SwitchScene.nextSceneName = "Carcassonne";
        SwitchScene.completeAction = GameSceneLoadComplete;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Switch");
    }
    #endregion

    #region 马尼拉

    /// <summary>
    /// 开始马尼拉游戏
    /// </summary>
    private void Recv_StartManila()
    {
        SwitchScene.nextSceneName = "Manila";
        SwitchScene.beforeLoadAction = ResetBeforeLoadGameScene;
        SwitchScene.completeAction = GameSceneLoadComplete;

        UnityEngine.SceneManagement.SceneManager.LoadScene("Switch");
    }

    /// <summary>
    /// 马尼拉的静态变量重置
    /// </summary>
    /// <param name="mode"></param>
    private void ResetBeforeLoadManila(GameMode mode)
    {
        // Static settings are read by the Manila scene, so they are written before it loads.
        Manila.MNL_MainGame.mode = mode;
        Manila.MNL_MainGame.gameScenceFine = true;
    }
    #endregion

    #region 公共部分




    /// <summary>
    /// 游戏场景加载完毕
    /// </summary>
    /// <param name="asyncOperation"></param>
    private void GameSceneLoadComplete(AsyncOperation asyncOperation)
    {
        // Only Carcassonne needs a start call after loading, and ccs must already have been
        // created by Init.
        switch ((GameType)NetManager.Instance().userData.gameid)
        {
            //卡卡颂
            case GameType.Carcassonne:
                {
                    ccs.NetGameStart(false);
                }
                break;
        }

        //如果在房间列表（自己在房间里面），则发送-已经进入游戏
        if (NetManager.Instance().userData.GetRoomMemberDataByUserID(NetManager.Instance().userData.userid) != null)
        {
            // The server is told the local user has entered the game only when that user is in the
            // room member list.
            NetManager.Instance().netSendMsg.Send_AlreadyInGame();
        }
    }
    #endregion
    #region 数据重连

    private void Recv_RecoverManila(MessageBaseBean msg)
    {
        // The receiver is reached through NetManager's netRecvMsg, not through this instance's own
        // field.
        NetManager.Instance().netRecvMsg.manila.RecvMessageInGame(msg);
    }
    #endregion
    #endregion

    #region 石头计划
    /// <summary>
    /// 开始石头计划游戏
    /// </summary>
    private void Recv_StartGameStones()
    {
        SwitchScene.nextSceneName = "Stones";
        SwitchScene.beforeLoadAction = ResetBeforeLoadGameScene;
        SwitchScene.completeAction = GameSceneLoadComplete;

        UnityEngine.SceneManagement.SceneManager.LoadScene("Switch");
    }

    private void ResetBeforeLoadStones(GameMode mode)
    {
        // The current room's id, title, player counts and timeout are copied into a new RoomBean
        // for the Stones rules singleton.
        Stones.GameRuleSetting.instance().mode = mode;
        Stones.GameRuleSetting.instance().room = new Stones.RoomBean
        {
            roomid = NetManager.Instance().userData.curRoomData.roomid,
            title = NetManager.Instance().userData.curRoomData.title,
            nownum = NetManager.Instance().userData.curRoomData.nowNum,
            maxnum = NetManager.Instance().userData.curRoomData.maxNum,
            timeout = NetManager.Instance().userData.curRoomData.timeOut
        };
    }
    #endregion

    #region 双城之战
    /// <summary>
    /// 开始双城之战游戏
    /// </summary>
    private void Recv_StartGameBricks()
    {
        SwitchScene.nextSceneName = "Bricks";
        SwitchScene.beforeLoadAction = ResetBeforeLoadGameScene;
        SwitchScene.completeAction = GameSceneLoadComplete;

        UnityEngine.SceneManagement.SceneManager.LoadScene("Switch");
    }

    private void ResetBeforeLoadBricks(GameMode mode)
    {
        Bricks.GameSettingControl.Instance().mode = mode;
        Bricks.GameSettingControl.Instance().title = NetManager.Instance().userData.curRoomData.title;
        // The Bricks player count is taken from the room's maximum, not from its current number.
        Bricks.GameSettingControl.Instance().playerNum = NetManager.Instance().userData.curRoomData.maxNum;
        Bricks.GameSettingControl.Instance().timeout = NetManager.Instance().userData.curRoomData.timeOut;
    }
    #endregion

    #region 夏洛克
    /// <summary>
    /// 开始夏洛克游戏
    /// </summary>
    private void Recv_StartGameMrJack()
    {
        // Only a member of the room loads the MrJack scene. Anyone else gets the notice, leaves
        // the room and is sent to the Hall.
        RoomMemberData rmd = NetManager.Instance().userData.GetRoomMemberDataByUserID(NetManager.Instance().userData.userid);
        if (rmd != null)
        {
            SwitchScene.nextSceneName = "MrJack";
            SwitchScene.completeAction = GameSceneLoadComplete;

            UnityEngine.SceneManagement.SceneManager.LoadScene("Switch");
        }
        else
        {
            //观战
            CommonFunc.ShowMessage("杰克先生暂不支持观战，已退回到大厅", 0f, null);

            NetManager.Instance().RequestLeaveRoom();
            UnityEngine.SceneManagement.SceneManager.LoadScene("Hall");
        }
    }
    #endregion

    #region 机械枭雄
    /// <summary>
    /// 开始机械枭雄游戏
    /// </summary>
    private void Recv_StartDuel()
    {
        SwitchScene.nextSceneName = "Duel";
        SwitchScene.beforeLoadAction = ResetBeforeLoadGameScene;
        SwitchScene.completeAction = GameSceneLoadComplete;

        UnityEngine.SceneManagement.SceneManager.LoadScene("Switch");
    }

    #region 显示数据重连
    private void Recv_RecoverDuel(MessageBaseBean msg)
    {
        NetManager.Instance().netRecvMsg.duel.RecvMessageInGame(msg);
    }
    #endregion

    private void ResetBeforeLoadDuelReplay(GameMode mode)
    {
        // The mode argument is not read; replays always use PLAY_VEDIO.
        Duel_Game.gameScenceFine = true;
        Duel_Game.runMode = Duel_RunMode.PLAY_VEDIO;
    }

    private void ResetBeforeLoadDuel()
    {
        Duel_Game.gameScenceFine = true;
        // A room with a maximum of 1 player runs against AI; any other maximum, for example 2,
        // runs online.
        if (NetManager.Instance().userData.curRoomData.maxNum == 1)
        {
            Duel_Game.runMode = Duel_RunMode.AI;
        }
        else
        {
            Duel_Game.runMode = Duel_RunMode.ONLINE;
        }
    }
    #endregion

}
