/// <summary>
/// Room-level codes shared by every game, in the 100s.
/// </summary>
public class MsgCode 
{
	/// <summary>
	/// 数据同步
	/// </summary>
	public const int DATA_SYNC = 100;

	/// <summary>
	/// 刷新玩家
	/// </summary>
	public const int FLUSH_PLAYER = 101;
	
	/// <summary>
	/// 准备
	/// </summary>
	public const int READY = 102;
	
	/// <summary>
	/// 踢出
	/// </summary>
	public const int KICK = 103;
	
	/// <summary>
	/// 游戏结束，销毁ws
	/// </summary>
	public const int DESTROY = 104;
	
	/// <summary>
	/// 游戏开始
	/// </summary>
	public const int GAME_START = 105;
	
	/// <summary>
	/// 发送信息
	/// </summary>
	public const int PUBLISH = 106;
	
	/// <summary>
	/// 送礼
	/// </summary>
	public const int SEND_GIFT = 107;

	// 显示服务器弹框
	public const int SHOW_SERVERMSG = 108;

	/// <summary>
	/// 取消游戏
	/// </summary>
	public const int CANCEL_GAME = 109;

	public const int ALREADY_IN_GAME = 110;     // 客户端开启游戏 已经在游戏中了
	// 结束房间
	public const int CHECK_ROOM_STATUS_CLIENT = 112;	// 检查房间状态（房主解散房间）
	public const int CHECK_ROOM_STATUS_SERVER	= 113;	// 清空房间（非房主退出时）

	// 聊天协议
	public const int CHAT_IN_ROOM = 120;
};
