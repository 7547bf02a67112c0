/*
 * Builds and sends room-level messages and keeps a sender for the current game. Init must run once
 * the game id is known: it clears all four sender fields, creates only the one that matches
 * userData.gameid, and registers Send_RequestRecover as both the recover request and the watch
 * request. Every send, including those of the per-game senders, ends in SendRoomMessage, which
 * wraps the body in the common envelope.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 房间内发送的协议（聊天、确认房间状态、已进入游戏、请求恢复数据），以及各游戏自己的发送协议
/// </summary>
public class NetSendMessage
{
    // 卡卡颂发送协议
    public NetSendMsgCarcassonne ccs;
    // 马尼拉发送协议
    public NetSendMsgManila manila;
    // 机械枭雄发送协议
    public NetSendMsgDuel duel;
    // 杰克先生发送协议
    public NetSendMsgMrJack mrJack;

    public NetSendMessage() { }

    /// <summary>
    /// 按当前游戏重建发送协议，并登记断线恢复时的请求
    /// </summary>
    public void Init()
    {
        // Clearing first means a sender left from a previous game is never reused; a game id
        // outside the four cases leaves every field null.
        ccs = null;
        manila = null;
        duel = null;
        mrJack = null;

        switch ((GameType)NetManager.Instance().userData.gameid)
        {
            case GameType.Carcassonne:
                ccs = new NetSendMsgCarcassonne();
                break;
            case GameType.Manila:
                manila = new NetSendMsgManila();
                break;
            case GameType.MrJack:
                mrJack = new NetSendMsgMrJack();
                break;
            case GameType.Duel:
                duel = new NetSendMsgDuel();
                break;
        }

        NetManager.Instance().InitRecoverRequest(Send_RequestRecover);
        // 观战者请求的也是自己的游戏数据：不是玩家的，按观众恢复
        NetManager.Instance().InitWatchRequest(Send_RequestRecover);
    }

    /// <summary>
    /// 确认房间状态，服务端回复 113
    /// </summary>
    public void Send_CheckRoomStatus(AsyncOperation asyncOperation)
    {
        JsonData body = new JsonData();
        body["userid"] = NetManager.Instance().userData.userid;
        body["roomid"] = NetManager.Instance().userData.curRoomData.roomid;
        SendRoomMessage(MsgCode.CHECK_ROOM_STATUS_CLIENT, body);
    }

    /// <summary>
    /// 已进入游戏场景
    /// </summary>
    public void Send_AlreadyInGame()
    {
        JsonData body = new JsonData();
        body["userid"] = NetManager.Instance().userData.userid;
        SendRoomMessage(MsgCode.ALREADY_IN_GAME, body);
    }

    /// <summary>
    /// 房间聊天
    /// </summary>
    public void Send_ChatMsg(string text)
    {
        JsonData body = new JsonData();
        body["username"] = NetManager.Instance().userData.nickname;
        body["content"] = text;
        SendRoomMessage(MsgCode.CHAT_IN_ROOM, body);
    }

    /// <summary>
    /// 断线重连后房间仍在游戏中（113 roomstatus 1）：请求恢复游戏数据，服务端回复 100（卡卡颂 212）
    /// </summary>
    public void Send_RequestRecover()
    {
        // Manila and Duel use their own recover codes and send nothing if Init did not create
        // their sender. MrJack sends nothing here. Every other game id, Carcassonne included,
        // falls through to DATA_SYNC.
        switch ((GameType)NetManager.Instance().userData.gameid)
        {
            case GameType.Manila:
                if (manila != null)
                {
                    manila.Send_RequestRecover();
                }
                return;
            case GameType.Duel:
                if (duel != null)
                {
                    duel.Send_RequestRecover();
                }
                return;
            case GameType.MrJack:
                // 杰克先生的房间消息由客户端互相转发，不能发同步码
                return;
        }
        JsonData body = new JsonData();
        body["userid"] = NetManager.Instance().userData.userid;
        SendRoomMessage(MsgCode.DATA_SYNC, body);
    }

    public static void SendRoomMessage(int code, object body)
    {
        Dictionary<string, object> msg = new Dictionary<string, object>();
        msg.Add("code", code);
        msg.Add("fromserver", false);
        // The body is serialized on its own and stored as a string, so it travels as JSON text
        // inside the outer JSON; a body with userid 7 becomes the string {"userid":7}.
        msg.Add("body", JsonMapper.ToJson(body));
        // The timestamp is UTC Unix time in milliseconds.
        msg.Add("timestamp", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
        NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(msg));
    }
}
