/*
 * Handles server messages for the tile-laying game. RecvMessageInGame parses the JSON body and
 * routes each message code to a handler. The handlers update the shared CCS_Data singleton, the
 * CCS_TilesMgr on TileRoot and Canvas dialogs looked up by name. Two counters hold the last dealt
 * tile index and the last placed tile index: a deal that arrives out of order triggers
 * NetManager.RecoverGame, and a repeated placement is dropped. An accepted deal is stored in the
 * roundCard fields and applied by GoGameRoundCard_RefreshUI. While a fly animation flag is set, it
 * is instead deferred by invoking a tile-manager method after a delay. Recovery rebuilds the
 * record list from a delimited string and restarts the board.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;

public class NetRecvMsgCarcassonne
{
    /// <summary>
    /// -1 means no deal has been seen since the last start or game end, so the next deal is
    /// accepted whatever its index.
    /// </summary>
    private int net_roundCardTileIndex = -1;     //服务器发来的下一块牌的索引
    /// <summary>
    /// -1 until the first placement; a placement whose index equals this value is ignored as a
    /// duplicate.
    /// </summary>
    private int net_roundEndTileIndex = -1;      //临时记录服务器那边放牌的索引
    public NetRecvMsgCarcassonne()
	{
	}

    /// <summary>
    /// Setting -1 here makes the next GoGameRoundCard accept any index as its starting point.
    /// </summary>
    public void SetNetRecvTileIndex(int index) {
        net_roundCardTileIndex = index;
    }

    public int GetNetRecvTileIndex() {
        return net_roundCardTileIndex;
    }

    /// <summary>
    /// While NetManager is in recovery, every code except RECOVER_DATA is dropped, so round
    /// messages cannot reach a board that has not been rebuilt yet. The body is parsed once for all
    /// handlers, but MSG_ERROR gets the raw string. Codes not listed here are ignored.
    /// </summary>
    public void RecvMessageInGame(MessageBaseBean msg)
    {
        if (NetManager.Instance().isInRecoverStatus) {
            if (msg.code != MsgCode_CCS.RECOVER_DATA) {
                return;
            }
        }
        JsonData data = JsonMapper.ToObject(msg.body);
        switch (msg.code)
        {
            case MsgCode_CCS.MSG_ERROR:
                Recv_ErrorMsg(msg.body);
                break;
            case MsgCode_CCS.GAME_ROUND_CRAD:
                Recv_GameRoundCard(data);
                break;
            case MsgCode_CCS.GAME_ROUND_END:
                Recv_GameRoundEnd(data);
                break;
            case MsgCode_CCS.RECOVER_DATA:
                Recv_RecoverData(data);
                break;
            case MsgCode_CCS.SHOW_SCORE:
                Recv_ShowScores(data);
                break;
            case MsgCode_CCS.LAST_IS_WINNER:
                Recv_LastIsWinner();
                break;
        }
    }

    private void Recv_ErrorMsg(string strMsg)
    {

    }


    /// <summary>
    /// Resets state for a new game, then picks the run mode. In replay mode, or when the local user
    /// is not a room member, the client only watches; otherwise it plays over the network. The tile
    /// manager is started last.
    /// </summary>
    public void NetGameStart(bool bInReplayMode = false)
    {
        NetManager.Instance().userData.ResetRoomMemberReadyStatus();    //服务器那边直接开始下一次游戏了。而自己的准备状态还没重置过

        // Both counters return to -1, so the first deal of the new game is accepted whatever its
        // index.
        net_roundCardTileIndex = -1;
        net_roundEndTileIndex = -1;

        CCS_Data.Instance().ResetAllRecordData();
        if (bInReplayMode) {
            CCS_Data.Instance().runMode = CCS_RunMode.Watch;
        } else {
            RoomMemberData roomMemberData = NetManager.Instance().userData.GetRoomMemberDataByUserID(NetManager.Instance().userData.userid) ;
            if (roomMemberData != null) {
                CCS_Data.Instance().runMode = CCS_RunMode.Net;
            } else {
                CCS_Data.Instance().runMode = CCS_RunMode.Watch;
            }            
        }        

        RootGameStart();

    }

    /// <summary>
    /// Starts the board through CCS_TilesMgr on TileRoot and does nothing if TileRoot is not in the
    /// scene. GoRecoverData also calls this after loading records.
    /// </summary>
    public void RootGameStart()
    {
        GameObject gameObjTileRoot = GameObject.Find("TileRoot");
        if (gameObjTileRoot)
        {
            CCS_TilesMgr tilesMgr = gameObjTileRoot.GetComponent<CCS_TilesMgr>();
            tilesMgr.GameStart();
        }
    }

    /// <summary>
    /// roundCard has the form userid,tileIndex,tileID; for example 12,0,7 deals tile 7 as deal 0 to
    /// user 12. A tileID of -1 means the deck is exhausted and leads to GoGameEnd. Deal index 0 is
    /// the first deal, which also closes the loading dialog.
    /// </summary>
    void Recv_GameRoundCard(JsonData data)
    {
        GameObject gameObjTileRoot = GameObject.Find("TileRoot");
        if (gameObjTileRoot)
        {
            CCS_TilesMgr tilesMgr = gameObjTileRoot.GetComponent<CCS_TilesMgr>();
            // The waiting indicator is hidden for every deal, including the end-of-deck one.
            tilesMgr.SetVisibleWaitingForOthers(false);
        }

        string roundCard = (string)data["roundCard"];
        string[] subString = roundCard.Split(',');
        // A roundCard with any other number of fields is reported and the message is dropped.
        if (subString.Length != 3) {
            CommonFunc.ShowMessage("GameRoundEnd, roundCard not correct");
            Debug.LogWarning("GameRoundCard, roundCard not correct");
            return;
        }
        int userid = int.Parse(subString[0]);
        int tileIndex = int.Parse(subString[1]);
        int tileID = int.Parse(subString[2]);

        if (tileID != -1) {
            GoGameRoundCard(userid, tileIndex, tileID);    
            if (tileIndex == 0) {
                CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);   //第一次发牌，关闭加载页面
            }
        } else {
            GoGameEnd();
        }        
    }

    /// <summary>
    /// Validates a deal before storing it. The first deal after a reset sets the counter. Each
    /// later deal must be exactly one higher: with local 4, deal 5 is accepted, but deal 7 shows a
    /// sync notice and calls RecoverGame after it. A rejected deal leaves the counter unchanged.
    /// </summary>
    public void GoGameRoundCard(int userid, int tileIndex, int tileID) {
        if (net_roundCardTileIndex == -1) {
            net_roundCardTileIndex = tileIndex;
        } else {
            if (tileIndex - net_roundCardTileIndex != 1) {  //不按顺序下一张牌，说明自己的游戏数据落后了
                string str = string.Format("Server send card index:{0}, localIndex:{1}, tileID:{2}",
                    tileIndex, net_roundCardTileIndex, tileID);
                Debug.LogWarning(str);
                CommonFunc.ShowMessage("正在同步最新游戏数据", 0.5f, () => {
                    NetManager.Instance().RecoverGame();
                });
                return;
            }
            net_roundCardTileIndex = tileIndex;
        }

        GameObject gameObjTileRoot = GameObject.Find("TileRoot");
        if (gameObjTileRoot != null) {
            CCS_TilesMgr tilesMgr = gameObjTileRoot.GetComponent<CCS_TilesMgr>();
            // The tile count must exceed the deal index: with 10 tiles, index 10 or more means the
            // local board is behind, so recovery runs instead.
            if (tilesMgr.GetAllTileCount() <= tileIndex) {
                string str = string.Format(">>>Server send card index:{0}, localIndex:{1}, tileID:{2}",
                    tileIndex, tilesMgr.GetAllTileCount()-1, tileID);
                Debug.LogWarning(str);
                CommonFunc.ShowMessage("正在同步最新游戏数据", 0.5f, () => {
                    NetManager.Instance().RecoverGame();
                });
                return;
            }
        }

        // The deal is kept in fields so GoGameRoundCard_RefreshUI can apply it now or when it is
        // called later, after the animation.
        this.roundCard_userid = userid;
        this.roundCard_tileIndex = tileIndex;
        this.roundCard_tileID = tileID;
        // Without TileRoot the deal is stored but the UI is not refreshed.
        if (gameObjTileRoot != null)
        {
            CCS_TilesMgr tilesMgr = gameObjTileRoot.GetComponent<CCS_TilesMgr>();
            // A positive m_nAnimFlagFly defers the refresh. The flag divided by 10 is the Invoke
            // delay in seconds, so 5 gives 0.5 s. The flag is then reset to 0, so the next deal is
            // not deferred unless it is set again.
            if (tilesMgr.m_nAnimFlagFly > 0)
            {
                float delayTime = (float)tilesMgr.m_nAnimFlagFly / 10;
                tilesMgr.Invoke("GameRoundCardAfterAnim", delayTime);
                tilesMgr.m_nAnimFlagFly = 0;
            }
            else
            {
                GoGameRoundCard_RefreshUI();
            }
        }
    }

    /// <summary>
    /// Last accepted deal, written by GoGameRoundCard and read by GoGameRoundCard_RefreshUI.
    /// </summary>
    int roundCard_userid;
    int roundCard_tileIndex;
    int roundCard_tileID;

    /// <summary>
    /// Applies the stored deal. It resets the countdown, shows 70 minus the deal index as the tile
    /// count (index 5 shows 65), marks whose turn it is and begins the board round with the tile
    /// ID. Each dialog is skipped if it is not found.
    /// </summary>
    public void GoGameRoundCard_RefreshUI() {
        int userid = this.roundCard_userid;
        int tileIndex = this.roundCard_tileIndex;
        int tileID = this.roundCard_tileID;

        GameObject objGameBottom = GameObject.Find("Canvas/GameBottom");
        if (objGameBottom != null)
        {
            var bottomDlg = objGameBottom.GetComponent<CCS_GameBottomDlg>();
            bottomDlg.ResetCountdownTime();
            bottomDlg.RefreshTileCount(70 - tileIndex);
        }
        GameObject gameObjTopDlg = GameObject.Find("Canvas/GameTop");
        if (gameObjTopDlg)
        {
            CCS_GameTopDlg gameTopDlg = gameObjTopDlg.GetComponent<CCS_GameTopDlg>();
            gameTopDlg.UpdateWhoAct(userid);
        }

        GameObject gameObjTileRoot = GameObject.Find("TileRoot");
        if (gameObjTileRoot)
        {
            CCS_TilesMgr tilesMgr = gameObjTileRoot.GetComponent<CCS_TilesMgr>();
            tilesMgr.Net_GameBeginRound(tileID);
        }

        // The turn sound plays only when the deal goes to the local user and an audio manager
        // exists.
        if (userid == NetManager.Instance().userData.userid && CCS_AudioManager.Instance() != null) {
            CCS_AudioManager.Instance().PlayExfSound(AudioType.your_round);
        }

        // Usage is counted only for tile IDs 0 to 23; any other ID is skipped so the array index
        // stays in that range.
        if (tileID >= 0 && tileID < 24) {
            CCS_Data.Instance().usedTileIDArray[tileID]++;
        }

        // Watchers can never click; a network player can click only on their own deal.
        if (CCS_Data.Instance().runMode == CCS_RunMode.Watch)
        {
            CCS_Data.Instance().SetClickable(false);
        }
        else
        {
            CCS_Data.Instance().SetClickable(userid == NetManager.Instance().userData.userid ? true : false);
        }
        
    }

    /// <summary>
    /// Finishes the game once the deck is exhausted. If the fly flag is set, GameEndAfterAnim is
    /// invoked on the tile manager after flag/10 seconds. Otherwise only a network player sends the
    /// game-end request, so a watcher sends nothing. Without TileRoot nothing happens.
    /// </summary>
    void GoGameEnd()
    {
        GameObject gameObjTileRoot = GameObject.Find("TileRoot");
        if (gameObjTileRoot != null)
        {
            CCS_TilesMgr tilesMgr = gameObjTileRoot.GetComponent<CCS_TilesMgr>();
            if (tilesMgr.m_nAnimFlagFly > 0)
            {
                float delayTime = (float)tilesMgr.m_nAnimFlagFly / 10;
                tilesMgr.Invoke("GameEndAfterAnim", delayTime);
                tilesMgr.m_nAnimFlagFly = 0;
            }
            else
            {
                if (CCS_Data.Instance().runMode == CCS_RunMode.Net)
                {
                    NetManager.Instance().netSendMsg.ccs.Send_GameEnd();
                }
            }
        }


        
    }

    /// <summary>
    /// Greys out and hides the bottom buttons before a server placement is applied.
    /// </summary>
    private void ResetBottomBtn(){
		GameObject gameObjBottomBtns = GameObject.Find("Canvas/GameBottom");
		if (gameObjBottomBtns != null) {
			CCS_GameBottomDlg bottomBtns = gameObjBottomBtns.GetComponent<CCS_GameBottomDlg>();
			bottomBtns.SetBtnsGrey(true);
            bottomBtns.SetBtnsVisible(false, 1);
		}
    }

    /// <summary>
    /// roundData has the form userid,tileID,x,y,direct,seq; for example 12,7,3,-1,2,0 places tile 7
    /// at (3,-1) with direction 2 and flag sequence 0. gameRound is passed on as the tile index,
    /// and cardover as the final-round flag.
    /// </summary>
    void Recv_GameRoundEnd(JsonData data)
    {
        ResetBottomBtn();

		int gameRound = (int)data["gameRound"];
		bool cardover = (bool)data["cardover"];
        string roundData = (string)data["roundData"];
        string[] subString = roundData.Split(',');
        // Any other field count shows a message and skips the placement, although the buttons were
        // already reset.
        if (subString.Length != 6) {
            CommonFunc.ShowMessage("GameRoundEnd, roundData not correct");
            return;
        }
        int userid = int.Parse(subString[0]);
        int tileID = int.Parse(subString[1]);
        int indexX = int.Parse(subString[2]);
        int indexY = int.Parse(subString[3]);
        int direct = int.Parse(subString[4]);
        int seq = int.Parse(subString[5]);

        GoGameRoundEnd(userid, gameRound, tileID, indexX, indexY, direct, seq, cardover);
    }

	//gameRound(发了第几张牌), tileID(这张牌的ID), index:(x,y)(牌在桌上的位置), --direct(牌的朝向（0-3）), seq(要放的旗子的序列)
    void GoGameRoundEnd(int userid, int tileIndex, int tileID, int indexX, int indexY, int direct, int seq, bool bFinalRound)
    {
        // The index is recorded before the board is touched. A placement that returns early below
        // still counts as handled, so a repeat of it is ignored.
        if (tileIndex == net_roundEndTileIndex) {   //如果和上一条协议相同，忽略
            return;
        }
        net_roundEndTileIndex = tileIndex;

        //如果是本地新放的牌，实际上不会走到这一段，因为之前一定会走到IsClickForTile，那里已经设置cur_index+1了
        //如果本地设置了连环放牌，cur_index直接设置为-1，就会走到这里了，这样保证游戏可继续正常进行
        GameObject gameObjTileRoot = GameObject.Find("TileRoot");
        if (gameObjTileRoot)
        {
            CCS_TilesMgr tilesMgr = gameObjTileRoot.GetComponent<CCS_TilesMgr>();
            // When there is no live NewTile, the placement is built from the back tile at (x,y).
            // The flag colour comes from the matching entry in playerList, or stays None if the
            // userid is absent.
            if (!tilesMgr.NewTile) {
                CCS_BackTileController tile = tilesMgr.GetBackTile(indexX, indexY);
                if (tile == null) {
                    return;   //这种情况不会走到，因为发牌协议还没走
                }

                FlagColor flagColor = FlagColor.None;
                for (int i = 0; i < CCS_Data.Instance().playerList.Count; ++i) {
                    if (CCS_Data.Instance().playerList[i].userid == userid) {
                        flagColor = CCS_Data.Instance().playerList[i].flagColor;
                        break;
                    }
                }

                // The tile ID is set before AddTile, and tilesMgr.NewTile is read right after
                // AddTile and configured as the placed tile: position, rotation, flag and border.
                tilesMgr.Net_SetCurTileID(tileID);
                tilesMgr.AddTile(tile.gameObject);
                CCS_TileController newTile = tilesMgr.NewTile.GetComponent<CCS_TileController>();
                newTile.SetIndex(indexX, indexY);
                newTile.Net_RotateTile(direct);
                newTile.Net_PlaceFlag(seq, flagColor);
                // The member's index in the room list is passed to PlaceBorder.
                int rank = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(userid);
                newTile.PlaceBorder(rank);
                tilesMgr.Net_PlusCurTileIndex();    //这个自增1

                bool bNeedMove = (userid == NetManager.Instance().userData.userid) ? false : true;
                if (bNeedMove) {    //CCS_TilesMgr中的IsClickForTile中已处理真人玩家放牌后的镜头移动了
                    tilesMgr.MoveCamera();
                }
                
                tilesMgr.CalcLastRoundData(bFinalRound);
            }
            else
            {                
                // When a NewTile already exists and seq is -1, the tile is moved onto the server's
                // back tile, its rotation is reset and then applied, and its flag is removed
                // before it is confirmed. Any other seq leaves the tile as it is. The border, tile
                // index, camera and round data are updated in both cases.
                CCS_BackTileController tile = tilesMgr.GetBackTile(indexX, indexY);
                if (tile == null) {
                    return;
                }

                CCS_TileController newTileController = tilesMgr.NewTile.GetComponent<CCS_TileController>();
                if (seq == -1)
                {
                    tilesMgr.ResetNewTilePos(tile.transform.position);
                    newTileController.SetIndex(indexX, indexY);
                    newTileController.ResetRotate();
                    newTileController.Net_RotateTile(direct);
                    newTileController.DestroyFlag();
                    newTileController.ConfirmTile();
                }
                
                int rank = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(userid);
                newTileController.PlaceBorder(rank);
                tilesMgr.Net_PlusCurTileIndex();    //这个自增1
                tilesMgr.MoveCamera();   //非人类玩家放牌，移动镜头看清楚，如果人类玩家放了非法牌，通过这个协议来校正
                tilesMgr.CalcLastRoundData(bFinalRound);
            }
        }

        // This runs even when TileRoot is missing, so the bottom buttons are always hidden after a
        // placement message.
        GameObject objGameBottom = GameObject.Find("Canvas/GameBottom");
        if (objGameBottom != null)
        {
            var bottomDlg = objGameBottom.GetComponent<CCS_GameBottomDlg>();
            bottomDlg.SetBtnsVisible(false, 0);
        }
        
    }

    /// <summary>
    /// Applies a recovery snapshot only if it is addressed to this user. The deal in roundCard
    /// (userid,tileIndex,tileID) is saved into CCS_Data. The run mode is chosen by room membership,
    /// and the record string is loaded. The recovery flag is cleared last; a foreign userid or a
    /// malformed roundCard returns before that point, so other codes stay blocked.
    /// </summary>
    public void Recv_RecoverData(JsonData data)
    {
        int userid = (int)data["userid"];
        if (userid != NetManager.Instance().userData.userid) {
            return;
        }

        string roundCard = (string)data["roundCard"];
        string[] subString = roundCard.Split(',');
        if (subString.Length != 3) {
            CommonFunc.ShowMessage("RecoverData, roundCard not correct");
            return;
        }
        CCS_Data.Instance().recoverCurUserid = int.Parse(subString[0]);
        CCS_Data.Instance().recoverCurTileIndex = int.Parse(subString[1]);
        CCS_Data.Instance().recoverCurTileID = int.Parse(subString[2]);

        RoomMemberData roomMemberData = NetManager.Instance().userData.GetRoomMemberDataByUserID(userid);
        if (roomMemberData != null) {
            CCS_Data.Instance().runMode = CCS_RunMode.Net;
        } else {    //自己不是玩家，则只能以观众身份重回游戏
            CCS_Data.Instance().runMode = CCS_RunMode.Watch;
        }

        string recoverData = (string)data["data"];
        GoRecoverData(recoverData);

        NetManager.Instance().isInRecoverStatus = false;
        return;
    }

    /// <summary>
    /// Rebuilds recordDataList from records separated by ';', each of the form
    /// userid,tileID,x,y,direct,seq, then restarts the board. For example,
    /// 1,3,0,0,0,-1;2,5,1,0,1,2; yields two records. Any string containing "empty" loads the Hall
    /// scene instead. Empty segments, such as after a trailing ';', are skipped. A segment with
    /// fewer than six fields stops parsing without restarting, keeping the records read so far.
    /// </summary>
    private void GoRecoverData(string recoverData) {
        if (recoverData.Contains("empty")) {
            SceneManager.LoadScene("Hall");
            return;
        }

        List<CCS_RecordData> recordDataList = CCS_Data.Instance().recordDataList;
        recordDataList.Clear();
        string[] strGameRecordList = recoverData.Split(';');
        foreach (var strRecord in strGameRecordList)
        {
            if (strRecord.Length == 0) {
                continue;
            }
            string[] subString = strRecord.Split(',');
            if (subString.Length < 6) {
                return;
            }
            CCS_RecordData recordData = new CCS_RecordData();
            recordData.userid = int.Parse(subString[0]);
            recordData.tileID = int.Parse(subString[1]);
            recordData.indexX = int.Parse(subString[2]);
            recordData.indexY = int.Parse(subString[3]);
            recordData.direct = int.Parse(subString[4]);
            recordData.seq = int.Parse(subString[5]);
            recordDataList.Add(recordData);                        
        }

        RootGameStart();
    }

    /// <summary>
    /// Updates room member data from the players array. The local user is always marked online, and
    /// others are offline when onLine is 0. It returns if players is null.
    /// </summary>
    void Recv_ObserverPlayers(JsonData jsonData) {
        if (jsonData["players"] == null) {
            return;
        }
        JsonData players = jsonData["players"];
        for (int i = 0; i < players.Count; ++i) {
            RoomMemberData roomMemberData = new RoomMemberData();
            roomMemberData.nickName = (string)players[i]["nickname"];
            roomMemberData.userid = (int)players[i]["userid"];
            roomMemberData.iconUrl = (string)players[i]["avatarurl"];
            roomMemberData.level = (int)players[i]["level"];
            if (roomMemberData.userid == NetManager.Instance().userData.userid) {
                roomMemberData.offLine = false;
            } else {
                roomMemberData.offLine = ((int)players[i]["onLine"] == 0 ? true : false);
            }
            NetManager.Instance().userData.UpdateRoomMemberData(roomMemberData);
        }
    }


    /// <summary>
    /// Builds the end-of-game results. The winner field holds one userid, or several separated by
    /// commas for a shared win, and each becomes a nickname. Every score entry adds exp and
    /// standing to that member's game data if the member is known. Gold is credited only to the
    /// local user, whose awards are also kept. Names, avatars and scores are listed after SortList,
    /// so the three lists share the sorted order.
    /// </summary>
    void Recv_ShowScores(JsonData data)
    {
        int count = (int)data["count"];
        // A count of 0 or less means there are no results, so nothing changes and no dialog is
        // shown.
        if (count <= 0) {
            return;
        }

        List<string> winnerNameList = new List<string>();
        List<string> nameList = new List<string>();
        List<string> urlList = new List<string>();
        List<int> scoreList = new List<int>();

        string winnerUserid = (string)data["winner"];
        if (winnerUserid.IndexOf(',') > -1) {   //多人共同胜利
            string[] winners = winnerUserid.Split(',');
            for (int i = 0; i < winners.Length; ++i) {
                string strWinnerName = NetManager.Instance().userData.GetNickNameByUserid(int.Parse(winners[i]) );
                winnerNameList.Add(strWinnerName);
            }
        } else {    //一个人独赢
            int useridWinner = int.Parse(winnerUserid);            
            string strWinnerName = NetManager.Instance().userData.GetNickNameByUserid(useridWinner);
            winnerNameList.Add(strWinnerName);
        }

        JsonData jsonScores = data["data"];
        int exp = 0;        //自己可能获得经验
        int gold = 0;       //自己可能获得金币
        int standing = 0;   //自己可能获得的名次值（最终经验 = 排名经验 + 名次值*倍率）

        CCS_MsgGameEnd msgDataList = new CCS_MsgGameEnd();   //名外排序，因为如果名次一样，需要确定在排行榜上的名次
        for (int i = 0; i < jsonScores.Count; ++i) {
            int userid = (int)jsonScores[i]["userid"];
            int score = (int)jsonScores[i]["score"];
            int awardGold = (int)jsonScores[i]["gold"];
            int awardExp = (int)jsonScores[i]["exp"];
            int awardStanding = (int)jsonScores[i]["standing"];

            CCS_MsgGameEnd.ScoreData scoreData = new CCS_MsgGameEnd.ScoreData();
            scoreData.userid = userid;
            scoreData.url = NetManager.Instance().userData.GetAvatarUrlByUserid(userid);
            scoreData.score = score;
            msgDataList.data.Add(scoreData);

            RoomMemberData member = NetManager.Instance().userData.GetRoomMemberDataByUserID(userid);
            if (member != null)
            {
                member.userGameData.exp += awardExp;
                member.userGameData.standings += awardStanding;
            }

            if (userid == NetManager.Instance().userData.userid) {
                NetManager.Instance().userData.gold += awardGold;
                exp = awardExp;
                gold = awardGold;
                standing = awardStanding;
            }
        }

		// The awards are in the order experience, gold, standing; all stay 0 if the local user has
		// no score entry.
		List<int> awards = new List<int>();
		awards.Add(exp);
		awards.Add(gold);
		awards.Add(standing);

        msgDataList.SortList();
        for (int i = 0; i < msgDataList.data.Count; ++i) {            
            string name = NetManager.Instance().userData.GetNickNameByUserid(msgDataList.data[i].userid);            
            nameList.Add(name);
            urlList.Add(msgDataList.data[i].url);
            scoreList.Add(msgDataList.data[i].score);
        }

        // The game is marked over before the dialog opens; watchers then leave the room
        // automatically.
        CCS_Data.Instance().bGameOver = true;

        ShowScores(winnerNameList, nameList, urlList, scoreList, awards);

        if (CCS_Data.Instance().runMode == CCS_RunMode.Watch)
        {
            NetManager.Instance().RequestLeaveRoom();
        }     
    }


    /// <summary>
    /// Transform.Find also finds inactive children, so the hidden GameEnd dialog can be located and
    /// activated. Both tile counters are reset even if Canvas or the dialog is missing, so the next
    /// game's first deal is accepted.
    /// </summary>
    private void ShowScores(List<string> winnerNameList, List<string> nameList, List<string> urlList, 
        List<int> scoreList,List<int> awards)
    {
        GameObject objCanvas = GameObject.Find("Canvas");
        if (objCanvas != null) {
            Transform transGameEnd = objCanvas.transform.Find("GameEnd");
            if (transGameEnd != null) {
                transGameEnd.gameObject.SetActive(true);
                CCS_GameEndDlg gameEndDlg = transGameEnd.GetComponent<CCS_GameEndDlg>();
                gameEndDlg.RefreshScore(winnerNameList, nameList, urlList, scoreList, awards);
                gameEndDlg.MoveInsideAnim();
                transGameEnd.GetComponent<CCS_GameEndDlg>().ResetData();
            }
        }
        //游戏结束，当前轮牌归0
        this.net_roundCardTileIndex = -1;       
        this.net_roundEndTileIndex = -1;
    }

    /// <summary>
    /// Every receiver shows a win notice, but only a network player sends the game-end request.
    /// </summary>
    void Recv_LastIsWinner() {
        CommonFunc.ShowMessage("其他玩家掉线时间过长，您赢得了胜利", 1f);
        if (CCS_Data.Instance().runMode == CCS_RunMode.Net) {
            NetManager.Instance().netSendMsg.ccs.Send_GameEnd();
        }
    }

    //观察者：观察玩家
    void Recv_ObserverData(JsonData data) {
        // Works like Recv_RecoverData but always in watch mode. It also refreshes the watched
        // players' member data and leaves the recovery flag unchanged.
        int userid = (int)data["userid"];
        if (NetManager.Instance().userData.userid != userid) {
            return;
        }

        string roundCard = (string)data["roundCard"];
        string[] subString = roundCard.Split(',');
        if (subString.Length != 3) {
            CommonFunc.ShowMessage("ObserverData, roundCard not correct");
            return;
        }
        CCS_Data.Instance().recoverCurUserid = int.Parse(subString[0]);
        CCS_Data.Instance().recoverCurTileIndex = int.Parse(subString[1]);
        CCS_Data.Instance().recoverCurTileID = int.Parse(subString[2]);

        CCS_Data.Instance().runMode = CCS_RunMode.Watch;

        //处理观察的玩家数据
        Recv_ObserverPlayers(data);

        string recoverData = (string)data["data"];
        GoRecoverData(recoverData);        
    }

    /// <summary>
    /// Redraws the offline markers in the top dialog, if that dialog is present.
    /// </summary>
    public void RefreshMemberStatus() {
        GameObject gameObjTopDlg = GameObject.Find("Canvas/GameTop");
        if (gameObjTopDlg) {
            CCS_GameTopDlg gameTopDlg = gameObjTopDlg.GetComponent<CCS_GameTopDlg>();
            gameTopDlg.RefreshAllMembersOffLine();
        }
    }


    /// <summary>
    /// Handles a start that did not go ahead: it closes loading, hides the waiting indicator and
    /// shows StartGameFailDlg under Canvas. Each step is skipped if its object is missing.
    /// </summary>
    private void Recv_GameCancel() {
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);

        GameObject gameObjTileRoot = GameObject.Find("TileRoot");
        if (gameObjTileRoot)
        {
            CCS_TilesMgr tilesMgr = gameObjTileRoot.GetComponent<CCS_TilesMgr>();
            tilesMgr.SetVisibleWaitingForOthers(false);
        }

        GameObject objCanvas = GameObject.Find("Canvas");
        if (objCanvas == null) {
            return;
        }

        Transform transStartGameFail = objCanvas.transform.Find("StartGameFailDlg");
        if (transStartGameFail != null) {
            transStartGameFail.gameObject.SetActive(true);
        }
    }
}
