/*
 * Sends Manila moves to the current room. Most methods start from NewBody, which holds the
 * sender's userid and seat number, then add their own fields. They pass the result with a Manila
 * message code to SendMsg, which forwards it unchanged to NetSendMessage.SendRoomMessage. Recovery
 * alone builds a body with just userid. Arrays and the ship map are built as explicit JSON arrays
 * and objects, so null input still sends an empty container.
 */
using System.Collections.Generic;
using LitJson;
using Manila;

/// <summary>
/// 马尼拉游戏发送协议：消息包 {code, fromserver, body(JSON文本), timestamp} 发到当前房间
/// </summary>
public class NetSendMsgManila
{
    public NetSendMsgManila()
    {

    }

    /// <summary>
    /// 请求恢复数据
    /// </summary>
    public void Send_RequestRecover()
    {
        JsonData body = new JsonData();
        body["userid"] = NetManager.Instance().userData.userid;
        SendMsg(MsgCode_Manila.CODE_DATA_SYN, body);
    }

    /// <summary>
    /// 竞选港务局长出价(isskip 放弃)
    /// </summary>
    public void Send_BidDirectorPlayerFinish(int price, bool isskip)
    {
        JsonData body = NewBody();
        body["price"] = price;
        // isskip true marks a pass, and the price is sent as given either way.
        body["isskip"] = isskip;
        SendMsg(MsgCode_Manila.CODE_BID_DIRECTOR_PLAYER_FINISH, body);
    }

    /// <summary>
    /// 港务局长购买股票(-1,true 放弃)
    /// </summary>
    public void Send_BuyStockComplete(int stockflag, bool isskip)
    {
        JsonData body = NewBody();
        body["stockflag"] = stockflag;
        body["isskip"] = isskip;
        SendMsg(MsgCode_Manila.CODE_BUY_STOCK_COMPLETE, body);
    }

    /// <summary>
    /// 选择上船的三种货物
    /// </summary>
    public void Send_SelectStockComplete(int[] goodids)
    {
        JsonData body = NewBody();
        // ToJsonArray copies every id in order, whatever the array's length.
        body["goodids"] = ToJsonArray(goodids);
        SendMsg(MsgCode_Manila.CODE_SELECT_STOCK_COMPLETE, body);
    }

    /// <summary>
    /// 设置三条船的起始位置
    /// </summary>
    public void Send_SetShipPointComplete(int[] steps)
    {
        JsonData body = NewBody();
        body["steps"] = ToJsonArray(steps);
        SendMsg(MsgCode_Manila.CODE_SET_SHIP_POINT_COMPLETE, body);
    }

    /// <summary>
    /// 放置仆从(0,0,true 放弃)
    /// </summary>
    public void Send_PutPartnerComplete(int positionflag, int coinnum, bool isskip)
    {
        JsonData body = NewBody();
        body["positionflag"] = positionflag;
        body["coinnum"] = coinnum;
        body["isskip"] = isskip;
        SendMsg(MsgCode_Manila.CODE_PUT_PARTNER_COMPLETE, body);
    }

    /// <summary>
    /// 抵押股票
    /// </summary>
    public void Send_LoanStart(List<StockData> stocks)
    {
        JsonData body = NewBody();
        // The stock list is serialized and parsed back, which turns each StockData into a JSON
        // object inside the body.
        body["stocks"] = JsonMapper.ToObject(JsonMapper.ToJson(stocks));
        SendMsg(MsgCode_Manila.CODE_LOAN_START, body);
    }

    /// <summary>
    /// 领航员移动船只(position 0小1大，steps可为负)
    /// </summary>
    public void Send_NavigatorMoveShipComplete(int position, int[] steps)
    {
        JsonData body = NewBody();
        body["position"] = position;
        body["steps"] = ToJsonArray(steps);
        SendMsg(MsgCode_Manila.CODE_FORWARD_COMPLETE, body);
    }

    /// <summary>
    /// 海盗登船(toposition -1,false 不登船)
    /// </summary>
    public void Send_PirateBoardComplete(int position, int toposition, bool isboarding)
    {
        JsonData body = NewBody();
        body["position"] = position;
        body["toposition"] = toposition;
        body["isboarding"] = isboarding;
        SendMsg(MsgCode_Manila.CODE_PIRATE_BOARD_COMPLETE, body);
    }

    /// <summary>
    /// 海盗抢劫：船号 -> true 进港 / false 进修理厂
    /// </summary>
    public void Send_PirateRobberyComplete(Dictionary<string, bool> shipToPort)
    {
        JsonData body = NewBody();
        JsonData ships = new JsonData();
        // Setting the object type first means a null or empty map still sends ships as {}.
        ships.SetJsonType(JsonType.Object);
        if (shipToPort != null)
        {
            foreach (KeyValuePair<string, bool> item in shipToPort)
            {
                // Keys are ship numbers as strings; for example, {"0": true, "2": false} sends
                // ship 0 to port and ship 2 to the repair yard.
                ships[item.Key] = item.Value;
            }
        }
        body["ships"] = ships;
        SendMsg(MsgCode_Manila.CODE_PIRATE_ROBBERY_COMPLETE, body);
    }

    private JsonData NewBody()
    {
        JsonData body = new JsonData();
        body["userid"] = NetManager.Instance().userData.userid;
        // The seat number is read at every send rather than stored in this sender.
        body["seatnum"] = MNL_MainGame.GetUserselfSeatnum();
        return body;
    }

    private JsonData ToJsonArray(int[] values)
    {
        JsonData array = new JsonData();
        // Declaring the array type up front is what makes a null or empty input come out as [] in
        // the message.
        array.SetJsonType(JsonType.Array);
        if (values != null)
        {
            foreach (int v in values)
            {
                array.Add(v);
            }
        }
        return array;
    }

    private void SendMsg(int code, JsonData body)
    {
        NetSendMessage.SendRoomMessage(code, body);
    }
}
