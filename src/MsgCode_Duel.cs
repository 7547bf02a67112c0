/// <summary>
/// 203, 204, 209 and 210 clash with MsgCode_CCS, and 301 to 308 sit in the 300 range next to
/// MsgCode_MrJack.CODE_DEFAULT.
/// </summary>
public class MsgCode_Duel 
{
	/// <summary>
	/// 广播发牌信息 0:龙牌 1：四张奇迹牌 红白蓝黑
	/// </summary>
	public const int CODE_INIT_GAME_DATA = 201;
	
	/// <summary>
	/// 广播选择奇迹牌结束
	/// </summary>
	public const int CODE_SELECT_WONDERCARD_COMPLETE = 202;
	
	/// <summary>
	/// 广播开始游戏,轮到谁出牌
	/// </summary>
	public const int CODE_GAME_START = 203;
	
	/// <summary>
	/// 广播开始时代
	/// </summary>
	public const int CODE_NEWERA_GAME_START = 204;
	
	/// <summary>
	/// 广播确认发展标记完成
	/// </summary>
	public const int CODE_CONFIRM_DEVELOP_SELECTED = 205;
	
	/// <summary>
	/// 广播开时时代玩家操作完成
	/// </summary>
	public const int CODE_CONFIRM_NEWEAR_PLAYER_COMPLETE = 206;
	
	/// <summary>
	/// 广播选择弃牌建造时代卡完成
	/// </summary>
	public const int CODE_BUILD_ABANDON_ERACARD_COMPLETE = 208;
	
	/// <summary>
	/// 广播选择弃掉对方时代卡完成
	/// </summary>
	public const int CODE_ABANDON_OPPO_ERACARD_COMPLETE = 209;
	
	/// <summary>
	/// 选择牌完成 {type:1,code：1|2}	type:0 时代卡 1：奇迹卡
	/// </summary>
	public const int CODE_SELECT_CARD_COMPLETE = 210;
	
	/// <summary>
	/// 广播轮到谁行动 参数(type:1 弃掉 2 发展标记 3 选牌4建造弃牌)
	/// </summary>
	public const int CODE_TURN_PLAYER_ACTION = 211;
	
	/// <summary>
	/// 广播游戏结算信息
	/// </summary>
	public const int CODE_GAME_OVER = 213;
	
	/// <summary>
	/// 同步数据
	/// </summary>
	public const int CODE_DATA_SYN = 100;
	
	/// <summary>
	/// 选择时代开始
	/// </summary>
	public const int CODE_SELECT_WONDERCARD_START = 301;
	
	/// <summary>
	/// 选择建造时代开始
	/// </summary>
	public const int CODE_SELECT_ERACARD_START = 302;
	
	/// <summary>
	/// 选择发展标记开始
	/// </summary>
	public const int CODE_SELECT_DEVELOPSIGN_START = 303;
	
	/// <summary>
	/// 选择弃掉对方时代卡开始
	/// </summary>
	public const int CODE_SELECT_ABANDON_OPPO_ERACARD_START = 304;
	
	/// <summary>
	/// 选择弃牌建造时代卡开始
	/// </summary>
	public const int CODE_SELECT_ABANDON_ERACARD_BUILD_START = 305;
	
	/// <summary>
	/// 确认开始时代开始
	/// </summary>
	public const int CODE_CONFIRM_NEWEAR_PLAYER_START = 306;
	
	/// <summary>
	/// 游戏连接后数据同步开始
	/// </summary>
	public const int CODE_CONNECTED_DATA_SYN_START = 307;
	
	/// <summary>
	/// 认输
	/// </summary>
	public const int CODE_ADMIT_GAME_DEFEAT = 308;
	
	/// <summary>
	/// 错误信息
	/// </summary>
	public const int CODE_ERROR_MSG = 500;
	
	/// <summary>
	/// 1:弃掉对面时代卡
	/// </summary>
	public const int ACTION_TYEP_ABANDDON_OPPO_CARD = 1;	
	
	/// <summary>
	/// 2:选择发展标记
	/// </summary>
	public const int ACTION_TYEP_SELECTED_DEVELOP_CARD = 2;
	
	/// <summary>
	/// 4:选择弃牌建造时代卡
	/// </summary>
	public const int ACTION_TYEP_BUILD_ABANDDON_CARD =4;
}
