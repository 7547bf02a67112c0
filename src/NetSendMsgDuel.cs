/*
 * Sends Duel moves to the room. Each public method fills a body dictionary with its own fields and
 * hands it to SendMsg together with its message code. SendMsg drops every message while the game
 * runs in replay or guide mode. Otherwise it stamps the local userid as playerId and passes the
 * body to NetSendMessage.SendRoomMessage.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 机械枭雄发给服务器的消息，以 MessageBaseBean 的格式在房间里发送
/// </summary>
public class NetSendMsgDuel
{
    public NetSendMsgDuel()
    {
    }

    private void SendMsg(int code, Dictionary<string, object> body)
    {
        // 录像和新手引导不向服务器发送消息
        if (Duel_Game.runMode == Duel_RunMode.PLAY_VEDIO || Duel_Game.runMode == Duel_RunMode.GUIDE)
        {
            return;
        }
        // The caller's dictionary is modified in place, and any playerId a caller set is
        // overwritten here.
        body["playerId"] = NetManager.Instance().userData.userid;
        NetSendMessage.SendRoomMessage(code, body);
    }

    // 请求断线重连数据
    public void Send_RequestRecover()
    {
        // Recovery carries no fields of its own, only the playerId that SendMsg adds;
        // NetSendMessage.Send_RequestRecover calls this for Duel games.
        SendMsg(MsgCode_Duel.CODE_CONNECTED_DATA_SYN_START, new Dictionary<string, object>());
    }

    // 选择奇观卡完成
    public void Send_SelectWonderCardComplete(int[] cardNos, int turn)
    {
        Dictionary<string, object> body = new Dictionary<string, object>();
        // The whole array is stored as one value and becomes a JSON array when LitJson serializes
        // the body.
        body["cardNo"] = cardNos;
        body["turn"] = turn;
        SendMsg(MsgCode_Duel.CODE_SELECT_WONDERCARD_START, body);
    }

    // 选择桌面时代卡牌：0 建造，1 弃牌换金币，2 作为奇观的基石
    public void Send_SelectEraCard(int eraCard, int wonderCard, int actionType)
    {
        Dictionary<string, object> body = new Dictionary<string, object>();
        body["eraCard"] = eraCard;
        body["wonderCard"] = wonderCard;
        // actionType takes the 0/1/2 codes from the comment above, and wonderCard is sent with
        // every action type.
        body["actionType"] = actionType;
        SendMsg(MsgCode_Duel.CODE_SELECT_ERACARD_START, body);
    }

    // 选择成就卡
    public void Send_SelectDevelopCard(int develop)
    {
        Dictionary<string, object> body = new Dictionary<string, object>();
        body["develop"] = develop;
        SendMsg(MsgCode_Duel.CODE_SELECT_DEVELOPSIGN_START, body);
    }

    // 摧毁对手一张卡牌 (cardNo = -1 表示没有可摧毁的卡牌)
    public void Send_AbandonOppoHandCard(int rivalId, int cardNo, int abandonType)
    {
        Dictionary<string, object> body = new Dictionary<string, object>();
        body["rivalId"] = rivalId;
        body["cardNo"] = cardNo;
        body["abandonType"] = abandonType;
        SendMsg(MsgCode_Duel.CODE_SELECT_ABANDON_OPPO_ERACARD_START, body);
    }

    // 免费建造弃牌堆中的卡牌 (eraCard = -1 表示弃牌堆没有卡牌)
    public void Send_BuildAbandonCard(int eraCard)
    {
        Dictionary<string, object> body = new Dictionary<string, object>();
        body["eraCard"] = eraCard;
        SendMsg(MsgCode_Duel.CODE_SELECT_ABANDON_ERACARD_BUILD_START, body);
    }

    // 选择新时代的先手玩家
    public void Send_ConfirmNewEraPlayerStart(int playerId)
    {
        Dictionary<string, object> body = new Dictionary<string, object>();
        body["startPlayerId"] = playerId;
        SendMsg(MsgCode_Duel.CODE_CONFIRM_NEWEAR_PLAYER_START, body);
    }

    // 认输
    public void Send_AdmitGameDefeat()
    {
        // Conceding, like recovery, sends a body that holds only playerId.
        SendMsg(MsgCode_Duel.CODE_ADMIT_GAME_DEFEAT, new Dictionary<string, object>());
    }
}
