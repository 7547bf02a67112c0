/*
 * Sends the two Carcassonne room messages: a placed tile with its flag, and the final scores
 * computed locally from CCS_Data.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 卡卡颂发送协议
/// </summary>
public class NetSendMsgCarcassonne
{
    /// <summary>
    /// 放好图块与旗帜：roundData 为 "userid,tileID,x,y,direct,seq"（与 220 相同）
    /// </summary>
    public void Send_GameRoundPrepareEnd(CCS_TileController tc)
    {
        JsonData body = new JsonData();
        body["userid"] = NetManager.Instance().userData.userid;
        // Six comma-separated integers in a fixed order; for example, userid 7 and tile 12 at
        // (3,-1) with direction 2 and flag 0 give "7,12,3,-1,2,0".
        body["roundData"] = string.Join(",", new int[] { NetManager.Instance().userData.userid, tc.GetTileID(), tc.GetIndexX(), tc.GetIndexY(), tc.GetDirect(), tc.GetFlagSeq() });
        NetSendMessage.SendRoomMessage(MsgCode_CCS.GAME_ROUND_PREPARE_END, body);
    }

    /// <summary>
    /// 牌已发完：本地算出的各玩家得分
    /// </summary>
    public void Send_GameEnd()
    {
        CCS_MsgGameEnd msg = new CCS_MsgGameEnd();
        msg.action = MsgCode_CCS.GAME_END;
        List<CCS_Player> players = CCS_Data.Instance().playerList;
        msg.count = players.Count;
        foreach (CCS_Player player in players)
        {
            msg.data.Add(new CCS_MsgGameEnd.ScoreData(player.userid, player.iconurl, player.score));
        }
        msg.SortList();
        // The winner is the nickname of whichever player SortList leaves first; with no players it
        // is an empty string.
        msg.winner = msg.data.Count > 0 ? CCS_Data.Instance().playerList.Find(p => p.userid == msg.data[0].userid).nickname : string.Empty;
        // Round-tripping through JSON turns the message object into JsonData for the envelope.
        NetSendMessage.SendRoomMessage(MsgCode_CCS.GAME_END, JsonMapper.ToObject(JsonMapper.ToJson(msg)));
    }
}
