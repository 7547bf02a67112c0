/// <summary>
/// Manila phase codes run 1 to 29 in the order of a round, with separate start and complete pairs.
/// </summary>
public class MsgCode_Manila 
{
	/// <summary>
	/// 通知刷新玩家数据
	/// </summary>
	public const int CODE_FLUSH_PLAYER = 1;
	
	/// <summary>
	/// 踢出玩家消息
	/// </summary>
	public const int CODE_KICK = 2;
	
	/// <summary>
	/// 更新玩家为准备状态
	/// </summary>
	public const int CODE_READY = 3;
	
	/// <summary>
	/// 核心协议：结束房间ws连接
	/// </summary>
	public const int CODE_DESTROY = 4;
	
	/// <summary>
	/// 发言
	/// </summary>
	public const int CODE_MSG = 5;
	
	/// <summary>
	/// 开始游戏消息
	/// </summary>
	public const int CODE_START = 6;
	
	/// <summary>
	/// 游戏开始初始化玩家数据
	/// </summary>
	public const int CODE_INIT_PLAYER_DATA = 7;

    /// <summary>
    /// 广播竞标导航员开始
    /// </summary>
    public const int CODE_BID_DIRECTOR_PLAYER_START = 8;

    /// <summary>
    /// 广播竞标导航员结束
    /// </summary>
    public const int CODE_BID_DIRECTOR_PLAYER_FINISH = 9;

    /// <summary>
    /// 竞标导航员完成（选定导航员）[录像只收到这个]
    /// </summary>
    public const int CODE_BID_DIRECTOR_COMPLETE = 10;

    /// <summary> 
    /// 广播购买股票开始
    /// </summary>
    public const int CODE_BUY_STOCK_START = 11;

    /// <summary>
    /// 广播购买股票结束（选完股票，股票归属done）[录像只收到这个]
    /// </summary>
    public const int CODE_BUY_STOCK_COMPLETE = 12;

    /// <summary>
    /// 广播选股票开始
    /// </summary>
    public const int CODE_SELECT_STOCK_START = 13;

    /// <summary>
    /// 广播选股票开始结束
    /// </summary>
    public const int CODE_SELECT_STOCK_COMPLETE = 14;

    /// <summary>
    /// 广播划定起始地点开始
    /// </summary>
    public const int CODE_SET_SHIP_POINT_START = 15;

    /// <summary>
    /// 广播划定起始地点结束
    /// </summary>
    public const int CODE_SET_SHIP_POINT_COMPLETE = 16;

    /// <summary>
    /// 广播放置合作伙伴开始
    /// </summary>
    public const int CODE_PUT_PARTNER_START = 17;

    /// <summary>
    /// 广播放置合作伙伴结束（已选，已实施）[录像只收到这个]
    /// </summary>
    public const int CODE_PUT_PARTNER_COMPLETE = 18;

    /// <summary>
    /// 广播骰子开始
    /// </summary>
    public const int CODE_ROCK_DICE_START = 19;

    /// <summary>
    /// 广播抵押、赎金开始
    /// </summary>
    public const int CODE_LOAN_START = 20;

    /// <summary>
    /// 广播抵押、赎金结束[录像只收到这个]
    /// </summary>
    public const int CODE_LOAN_COMPLETE = 21;

    /// <summary>
    /// 广播向前方地点移动开始
    /// </summary>
    public const int CODE_FORWARD_START = 22;

    /// <summary>
    /// 广播向前方地点移动结束
    /// </summary>
    public const int CODE_FORWARD_COMPLETE = 23;

    /// <summary>
    /// 广播海盗登船开始
    /// </summary>
    public const int CODE_PIRATE_START_BOARD = 24;

    /// <summary>
    /// 广播海盗登船结束
    /// </summary>
    public const int CODE_PIRATE_BOARD_COMPLETE = 25;

    /// <summary>
    /// 广播海盗抢劫开始
    /// </summary>
    public const int CODE_PIRATE_START_ROBBERY = 26;

    /// <summary>
    /// 广播海盗抢劫结束
    /// </summary>
    public const int CODE_PIRATE_ROBBERY_COMPLETE = 27;

    /// <summary>
    /// 广播游戏回合结束
    /// </summary>
    public const int CODE_GAME_ROUND_OVER = 28;

    /// <summary>
    /// 广播游戏结束
    /// </summary>
    public const int CODE_GAME_OVER = 29;

	/// <summary>
	/// 数据同步
	/// </summary>
	public const int CODE_DATA_SYN = 100;
	
	/// <summary>
	/// 通知刷新玩家数据
	/// </summary>
	public const int CODE_FLUSH_ROOM_PLAYERS = 101;
	
	/// <summary>
	/// 玩家离线
	/// </summary>
	public const int CODE_OFFLINE = 31;
};
