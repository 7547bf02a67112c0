/*
 * Holds the data of one match in a process-wide singleton: run mode, players with their colours
 * and scores, counts of played tiles by ID, and the move records used to rebuild the board after a
 * reconnect. Players come from the room members, from the local user plus a computer player, or
 * from a plain list of userids. PlayRecordData replays the records through CCS_TilesMgr and then
 * hands the resumed turn to the network message handler.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 卡卡颂一局的数据：模式、玩家、已发的图块、断线恢复的记录
/// </summary>
public class CCS_Data
{
    private static CCS_Data instance;

    public CCS_RunMode runMode;
    /// <summary>
    /// The click handlers for tiles, empty cells and flag borders check this flag. Set it through
    /// SetClickable so the bottom hint stays in step.
    /// </summary>
    public bool netControllClickable;
    public bool bGameOver;
    public CCS_Player curPlayer;
    public List<CCS_Player> playerList = new List<CCS_Player>();
    /// <summary>
    /// Indexed by tile ID, it counts how many of each tile have been played; PlayRecordData adds
    /// one for each replayed record.
    /// </summary>
    public int[] usedTileIDArray = new int[24];
    public List<CCS_RecordData> recordDataList = new List<CCS_RecordData>();
    public int recoverCurUserid;
    public int recoverCurTileIndex = -1;
    public int recoverCurTileID = -1;
    public CCS_TileInfoMgr tileInfoMgr = new CCS_TileInfoMgr();

    public static CCS_Data Instance()
    {
        if (instance == null)
        {
            instance = new CCS_Data();
        }
        return instance;
    }

    /// <summary>
    /// 新的一局（模式与断线恢复记录保留）
    /// </summary>
    public void ResetData()
    {
        bGameOver = false;
        curPlayer = null;
        // netControllClickable also stays as it was. The play counts get a fresh array instead of
        // being cleared in place.
        playerList.Clear();
        usedTileIDArray = new int[24];
    }

    public void ResetAllRecordData()
    {
        recordDataList.Clear();
        recoverCurUserid = 0;
        recoverCurTileIndex = -1;
        recoverCurTileID = -1;
    }

    /// <summary>
    /// 洗好的牌堆（不含起始图块）
    /// </summary>
    public void InitNewTilemap(out int[] tileIndexList)
    {
        List<int> list = new List<int>();
        // Each tile ID is repeated tileCountArray[id] times; for example, counts {2, 1} give {0,
        // 0, 1} before the shuffle.
        for (int id = 0; id < tileInfoMgr.tileCountArray.Length; id++)
        {
            for (int n = 0; n < tileInfoMgr.tileCountArray[id]; n++)
            {
                list.Add(id);
            }
        }
        // This is a Fisher-Yates shuffle. The integer upper bound of Random.Range is exclusive, so
        // using i + 1 lets element i stay where it is.
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            int t = list[i];
            list[i] = list[j];
            list[j] = t;
        }
        tileIndexList = list.ToArray();
    }

    /// <summary>
    /// 场景里的断线恢复：地图上已有的图块不再重算（PlayRecordData 跳过它们），其得分留在同一玩家身上
    /// </summary>
    public void InitPlayersFromNet()
    {
        // The old list is copied before it is cleared so that scores can be looked up by userid. A
        // member who was not in the old list starts at 0.
        List<CCS_Player> oldList = new List<CCS_Player>(playerList);
        playerList.Clear();
        curPlayer = null;
        List<RoomMemberData> members = NetManager.Instance().userData.roomMemberDataList;
        for (int i = 0; i < members.Count; i++)
        {
            // The colour comes from the member's position in the room list, so member i gets the
            // FlagColor with value i.
            CCS_Player player = NewPlayer(members[i].userid, (FlagColor)i, members[i].nickName, members[i].iconUrl);
            CCS_Player oldPlayer = oldList.Find(p => p.userid == player.userid);
            if (oldPlayer != null)
            {
                player.score = oldPlayer.score;
            }
            if (player.userid == NetManager.Instance().userData.userid)
            {
                curPlayer = player;
            }
        }
    }

    /// <summary>
    /// 人机：玩家蓝色，电脑紫色
    /// </summary>
    public void InitPlayersFromAI()
    {
        playerList.Clear();
        UserData userData = NetManager.Instance().userData;
        curPlayer = NewPlayer(userData.userid, FlagColor.Blue, userData.nickname, userData.iconurl);
        // The computer gets a userid different from the local one: 1 when the local id is 0,
        // otherwise 0.
        NewPlayer(userData.userid == 0 ? 1 : 0, FlagColor.Purple, "聪明的电脑", string.Empty);
    }

    public void InitPlayers(int curUserid, List<int> useridList)
    {
        // curPlayer is not cleared here, so it keeps its earlier value when curUserid is not in
        // the list.
        playerList.Clear();
        for (int i = 0; i < useridList.Count; i++)
        {
            CCS_Player player = NewPlayer(useridList[i], (FlagColor)i, string.Empty, string.Empty);
            if (player.userid == curUserid)
            {
                curPlayer = player;
            }
        }
    }

    private CCS_Player NewPlayer(int userid, FlagColor color, string nickname, string iconurl)
    {
        CCS_Player player = new CCS_Player();
        player.userid = userid;
        player.flagColor = color;
        player.nickname = nickname;
        player.iconurl = iconurl;
        playerList.Add(player);
        return player;
    }

    public FlagColor GetFlagColor(int userid)
    {
        foreach (CCS_Player player in playerList)
        {
            if (player.userid == userid)
            {
                return player.flagColor;
            }
        }
        // A userid that is not among the players gives None.
        return FlagColor.None;
    }

    public void SetClickable(bool clickable)
    {
        netControllClickable = clickable;
        GameObject gameBottom = GameObject.Find("Canvas/GameBottom");
        if (gameBottom != null)
        {
            gameBottom.GetComponent<CCS_GameBottomDlg>().UpdateHintBG(clickable, "轮到你了，请放置图块");
        }
    }

    /// <summary>
    /// 断线恢复：按记录重新摆好地图，然后从当前的发牌继续
    /// </summary>
    public void PlayRecordData()
    {
        if (recordDataList.Count == 0)
        {
            return;
        }
        CCS_TilesMgr mgr = GameObject.Find("TileRoot").GetComponent<CCS_TilesMgr>();
        UserData userData = NetManager.Instance().userData;
        foreach (CCS_RecordData rec in recordDataList)
        {
            // Cells that already hold a tile are skipped. For the other records the round is begun
            // and the play count raised before the empty cell is looked up, so a record without a
            // cell still counts.
            if (mgr.GetTile(rec.indexX, rec.indexY) != null)
            {
                continue;
            }
            mgr.Net_GameBeginRound(rec.tileID);
            usedTileIDArray[rec.tileID]++;
            CCS_BackTileController back = mgr.GetBackTile(rec.indexX, rec.indexY);
            if (back == null)
            {
                continue;
            }
            mgr.Net_SetCurTileID(rec.tileID);
            // The placement is replayed in the same order as a live turn: tile ID, tile on the
            // empty cell, grid index, rotation, flag (a negative seq places none), then the border
            // marker for the player's room rank.
            mgr.AddTile(back.gameObject);
            CCS_TileController tc = mgr.NewTile.GetComponent<CCS_TileController>();
            tc.SetIndex(rec.indexX, rec.indexY);
            tc.Net_RotateTile(rec.direct);
            tc.Net_PlaceFlag(rec.seq, GetFlagColor(rec.userid));
            tc.PlaceBorder(userData.GetIndexOfRoomMemberDataByUserID(rec.userid));
            mgr.Net_PlusCurTileIndex();
            mgr.CalcLastRoundData(false);
            // 恢复时不播放结算动画，得分直接加上
            foreach (FlagData fd in mgr.needDelFlagDataList)
            {
                fd.tileFlagData.tc.DestroyFlag();
                mgr.RefreshUIPlayerScore(fd.flagColor, fd.score);
            }
            // The list and the fly counter are emptied here so that the next record starts from
            // nothing.
            mgr.needDelFlagDataList.Clear();
            mgr.m_nAnimFlagFly = 0;
        }
        mgr.RefreshFlagCount();
        NetRecvMsgCarcassonne ccs = NetManager.Instance().netRecvMsg.ccs;
        // The network handler gets one less than the resumed tile index before the resumed card is
        // dealt.
        ccs.SetNetRecvTileIndex(recoverCurTileIndex - 1);
        ccs.GoGameRoundCard(recoverCurUserid, recoverCurTileIndex, recoverCurTileID);
    }

    public void Destroy()
    {
        // The next call to Instance builds a new object with empty lists and default recovery
        // values.
        instance = null;
    }
}
