/// <summary>
/// Codes in the 200s; several values are reused by MsgCode_Duel with other meanings, so the game in
/// progress decides which table applies.
/// </summary>
public class MsgCode_CCS 
{
	/// <summary>
	/// 回合游戏结束提示牌局
	/// </summary>
	public const int GAME_ROUND_PREPARE_END = 203;
	
	/// <summary>
	/// 开始结算界面
	/// </summary>
	public const int GAME_END = 204;
	
	/// <summary>
	/// 根据userid判断是否是自已是则继续游戏UI
	/// </summary>
	public const int RESUME_GAME = 205;
	
	/// <summary>
	/// 根据userid判断是否为旁观者，是则显示UI，不是则忽略
	/// </summary>
	public const int OBSERVER_IN = 206;
	
	/// <summary>
	/// 最先完成的用户userid
	/// </summary>
	public const int LAST_IS_WINNER = 209;
	
	/// <summary>
	/// 缺失对应的用户数据
	/// </summary>
	public const int MSG_ERROR = 210;
	
	/// <summary>
	/// 恢复数据
	/// </summary>
	public const int RECOVER_DATA = 212;
	
	/// <summary>
	/// 得分通知
	/// </summary>
	public const int SHOW_SCORE = 214;
	
	/// <summary>
	/// 倒计时结算界面
	/// </summary>
	public const int GAME_ROUND_END = 220;
	
	/// <summary>
	/// 关闭对应ceode的牌界面
	/// </summary>
	public const int GAME_ROUND_CRAD = 221;
};
