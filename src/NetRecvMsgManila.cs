/*
 * Turns a Manila message into a call on the callback. RecvMessageInGame parses the body and picks
 * the handler by message code. It reads each field through helpers that return a default when the
 * field is missing, null or of another type. The callback is set with setNetRecvMessageCallback,
 * and until then every message is dropped. GetReplayMessageDelayTime gives the replay pause for
 * each code. The static helpers turn LitJson values of mixed types into ints, bools, objects and
 * lists.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Manila;

/// <summary>
/// 马尼拉游戏接收协议：按消息号解析消息体，交给 NetRecvMsgManilaCallback(MNL_MainGame) 处理。
/// 断线恢复时 MNL_MainGame.GameRestore 重建的消息体只带 seatnum/timeout 等少数字段，
/// 缺少的字段按“什么都没发生”处理：isskip=true，整数-1，isboarding=false，数组/列表为null。
/// </summary>
public class NetRecvMsgManila
{
    /// <summary>
    /// Every entry point checks this for null before use, so messages that arrive before it is set
    /// are lost.
    /// </summary>
    public NetRecvMsgManilaCallback recvMessageCallback = null;

    public NetRecvMsgManila()
    {

    }

    public void setNetRecvMessageCallback(NetRecvMsgManilaCallback recvMessageCallback)
    {
        this.recvMessageCallback = recvMessageCallback;
    }

    public void RecvFlushRoomPlayers()
    {
        if (recvMessageCallback != null)
        {
            recvMessageCallback.OnRecvFlushRoomPlayers();
        }
    }

    public void RecvMessageInGame(MessageBaseBean msg)
    {
        if (msg == null || recvMessageCallback == null)
        {
            return;
        }

        // An empty or null body becomes an empty object, so the lookups below return their
        // defaults instead of failing on a missing body.
        JsonData data = Parse(msg.body);
        switch (msg.code)
        {
            case MsgCode_Manila.CODE_INIT_PLAYER_DATA:
                // The whole body is written back to JSON text and mapped onto the typed class, so
                // field names must match that class.
                recvMessageCallback.OnRecvInitPlayerInfoData(JsonMapper.ToObject<InitGameData>(data.ToJson()));
                break;
            case MsgCode_Manila.CODE_BID_DIRECTOR_PLAYER_START:
                // A seat, price or timeout of -1 means the field was absent.
                recvMessageCallback.OnRecvBidDirectorPlayerStart(GetInt(data, "seatnum"), GetInt(data, "price"), GetInt(data, "timeout"));
                break;
            case MsgCode_Manila.CODE_BID_DIRECTOR_PLAYER_FINISH:
                recvMessageCallback.OnRecvBidDirectorPlayerFinish(GetInt(data, "seatnum"), GetInt(data, "price"));
                break;
            case MsgCode_Manila.CODE_BID_DIRECTOR_COMPLETE:
                recvMessageCallback.OnRecvBidDirectorComplete(GetInt(data, "seatnum"), GetInt(data, "price"));
                break;
            case MsgCode_Manila.CODE_BUY_STOCK_START:
                // stocks is mapped as its own JSON sub-tree. When it is missing, the handler gets
                // null rather than an empty list.
                recvMessageCallback.OnRecvBuyStockStart(GetInt(data, "seatnum"), GetObject<List<StockData>>(data, "stocks"), GetInt(data, "timeout"));
                break;
            case MsgCode_Manila.CODE_BUY_STOCK_COMPLETE:
                recvMessageCallback.OnRecvBuyStockComplete(GetInt(data, "seatnum"), GetInt(data, "stockflag"), GetBool(data, "isskip", true));
                break;
            case MsgCode_Manila.CODE_SELECT_STOCK_START:
                recvMessageCallback.OnRecvSelectStockStart(GetInt(data, "seatnum"), GetInt(data, "timeout"));
                break;
            case MsgCode_Manila.CODE_SELECT_STOCK_COMPLETE:
                recvMessageCallback.OnRecvSelectStockComplete(GetInt(data, "seatnum"), GetObject<int[]>(data, "goodids"));
                break;
            case MsgCode_Manila.CODE_SET_SHIP_POINT_START:
                recvMessageCallback.OnRecvSetShipPointStart(GetInt(data, "seatnum"), GetInt(data, "timeout"));
                break;
            case MsgCode_Manila.CODE_SET_SHIP_POINT_COMPLETE:
                recvMessageCallback.OnRecvSetShipPointComplete(GetInt(data, "seatnum"), GetObject<int[]>(data, "steps"));
                break;
            case MsgCode_Manila.CODE_PUT_PARTNER_START:
                recvMessageCallback.OnRecvPutPartnerStart(GetInt(data, "seatnum"), GetInt(data, "timeout"));
                break;
            case MsgCode_Manila.CODE_PUT_PARTNER_COMPLETE:
                // A missing positionflag or coinnum reaches the handler as -1, alongside a skip
                // flag that defaults to true.
                recvMessageCallback.OnRecvPutPartnerComplete(GetInt(data, "seatnum"), GetBool(data, "isskip", true),
                    GetInt(data, "positionflag"), GetInt(data, "coinnum"));
                break;
            case MsgCode_Manila.CODE_ROCK_DICE_START:
                recvMessageCallback.OnRecvRockDiceStart(GetObject<int[]>(data, "nums"));
                break;
            case MsgCode_Manila.CODE_LOAN_COMPLETE:
                // A loan message without seatnum calls no handler at all.
                if (data.IsObject && data.Contains("seatnum"))
                {
                    recvMessageCallback.OnRecvLoanComplete(JsonMapper.ToObject<PlayerInfoData>(data.ToJson()));
                }
                break;
            case MsgCode_Manila.CODE_FORWARD_START:
                recvMessageCallback.OnNavigatorMoveShipStart(GetInt(data, "seatnum"), GetInt(data, "position"), GetInt(data, "timeout"));
                break;
            case MsgCode_Manila.CODE_FORWARD_COMPLETE:
                recvMessageCallback.OnNavigatorMoveShipComplete(GetInt(data, "seatnum"), GetObject<int[]>(data, "steps"));
                break;
            case MsgCode_Manila.CODE_PIRATE_START_BOARD:
                recvMessageCallback.OnRecvPirateStartBoard(GetInt(data, "seatnum"), GetInt(data, "position"), GetInt(data, "timeout"));
                break;
            case MsgCode_Manila.CODE_PIRATE_BOARD_COMPLETE:
                recvMessageCallback.OnRecvPirateBoardComplete(GetInt(data, "seatnum"), GetInt(data, "position"),
                    GetInt(data, "toposition"), GetBool(data, "isboarding", false));
                break;
            case MsgCode_Manila.CODE_PIRATE_START_ROBBERY:
                recvMessageCallback.OnRecvPirateStartRobbery(GetInt(data, "seatnum"), GetInt(data, "position"), GetInt(data, "timeout"));
                break;
            case MsgCode_Manila.CODE_PIRATE_ROBBERY_COMPLETE:
                // JSON object keys are always strings, so the ship map is keyed by text.
                recvMessageCallback.OnRecvPirateRobberyComplete(GetInt(data, "seatnum"), GetObject<Dictionary<string, bool>>(data, "ships"));
                break;
            case MsgCode_Manila.CODE_GAME_ROUND_OVER:
                recvMessageCallback.OnRecvGameRoundOver(GetList<PlayerScore>(data));
                break;
            case MsgCode_Manila.CODE_GAME_OVER:
                recvMessageCallback.OnRecvGameOver(GetList<MNL_GameOverData>(data));
                break;
            case MsgCode_Manila.CODE_DATA_SYN:
                // userid 可能是字符串
                if (data.IsObject && data.Contains("userid") && data["userid"].IsString)
                {
                    // Converting text to a number first lets GameAllData map userid as an int.
                    // int.Parse throws on text that is not a number.
                    data["userid"] = int.Parse((string)data["userid"]);
                }
                recvMessageCallback.OnRecvDataSyn(JsonMapper.ToObject<GameAllData>(data.ToJson()));
                break;
            case MsgCode_Manila.CODE_FLUSH_ROOM_PLAYERS:
                recvMessageCallback.OnRecvFlushRoomPlayers();
                break;
            default:
                // Unknown codes are only logged and reach no handler.
                Debug.Log("NetRecvMsgManila unknown code:" + msg.code);
                break;
        }
    }

    /// <summary>
    /// 录像回放：播放下一条消息前等待的秒数，按该消息动画的时长
    /// </summary>
    public float GetReplayMessageDelayTime(int code)
    {
        // Only the codes listed have their own pause. For example, a dice roll waits 4 seconds, a
        // round-over settlement waits 20, and any other code waits 1.5.
        switch (code)
        {
            case MsgCode_Manila.CODE_BID_DIRECTOR_COMPLETE:
            case MsgCode_Manila.CODE_BUY_STOCK_COMPLETE:
                return 2.5f;
            case MsgCode_Manila.CODE_SET_SHIP_POINT_COMPLETE:
            case MsgCode_Manila.CODE_FORWARD_COMPLETE:
            case MsgCode_Manila.CODE_PIRATE_BOARD_COMPLETE:
                return 2f;
            case MsgCode_Manila.CODE_PUT_PARTNER_COMPLETE:
            case MsgCode_Manila.CODE_PIRATE_ROBBERY_COMPLETE:
                return 3f;
            case MsgCode_Manila.CODE_ROCK_DICE_START:
                return 4f;                  // 骰子动画 + 船只移动
            case MsgCode_Manila.CODE_GAME_ROUND_OVER:
                return 20f;                 // 结算动画
            case MsgCode_Manila.CODE_GAME_OVER:
                return 5f;
            default:
                return 1.5f;
        }
    }

    /// <summary>
    /// A body that parses to an array is returned as is, and GetList depends on that.
    /// </summary>
    private static JsonData Parse(string body)
    {
        JsonData data = null;
        if (!string.IsNullOrEmpty(body))
        {
            data = JsonMapper.ToObject(body);
        }
        if (data == null)
        {
            data = new JsonData();
            data.SetJsonType(JsonType.Object);
        }
        return data;
    }

    private static int GetInt(JsonData data, string key)
    {
        // A missing key, a JSON null or a body that is not an object gives -1.
        if (!data.IsObject || !data.Contains(key) || data[key] == null)
        {
            return -1;
        }
        JsonData value = data[key];
        // Accepts int, long, double and numeric text. Doubles are cut toward zero, so 3.9 gives 3.
        // Text goes through int.Parse, which throws on non-numbers.
        if (value.IsInt) return (int)value;
        if (value.IsLong) return (int)(long)value;
        if (value.IsDouble) return (int)(double)value;
        if (value.IsString) return int.Parse((string)value);
        // Booleans, arrays and objects also give -1.
        return -1;
    }

    private static bool GetBool(JsonData data, string key, bool defaultValue)
    {
        if (!data.IsObject || !data.Contains(key) || data[key] == null)
        {
            return defaultValue;
        }
        JsonData value = data[key];
        if (value.IsBoolean) return (bool)value;
        // Text must read true or false in any case, because bool.Parse throws on any other text.
        if (value.IsString) return bool.Parse((string)value);
        return defaultValue;
    }

    private static T GetObject<T>(JsonData data, string key) where T : class
    {
        if (!data.IsObject || !data.Contains(key) || data[key] == null)
        {
            return null;
        }
        // Writing the sub-tree back to JSON and mapping it as T lets LitJson build arrays, lists
        // and dictionaries from it.
        return JsonMapper.ToObject<T>(data[key].ToJson());
    }

    /// <summary>
    /// 列表消息体：数组，或 {"list":[...]}；{} 为 null
    /// </summary>
    private static List<T> GetList<T>(JsonData data)
    {
        // A bare array, even an empty one, gives a list rather than null.
        if (data.IsArray)
        {
            return JsonMapper.ToObject<List<T>>(data.ToJson());
        }
        if (data.IsObject && data.Contains("list") && data["list"] != null)
        {
            return JsonMapper.ToObject<List<T>>(data["list"].ToJson());
        }
        return null;
    }
}
