/*
 * Process-wide holder for the mode, room and rule that the game scene reads in Start; as a plain
 * static object it outlives the scene load that follows the write. GameRule defaults gold to 5 and
 * the win threshold to 15.
 */
namespace Stones
{
	/// <summary>
	/// 进入石头计划场景前写入的设置（大厅、房间、新手指导、回放写入，场景读取）。
	/// </summary>
	public class GameRuleSetting
	{
		private static GameRuleSetting _instance;

		public static GameRuleSetting instance()
		{
			if (_instance == null)
			{
				_instance = new GameRuleSetting();
			}
			return _instance;
		}

		public GameMode mode = GameMode.Single;
		public RoomBean room;
		public GameRule gameRule;
	}

	//房间信息
	public class RoomBean
	{
		public int roomid;
		public string title;
		public int nownum;
		public int maxnum;
		public int timeout;
	}

	//按人数的规则：每种宝石的数量、黄金数、贵族数、胜利分数
	public class GameRule
	{
		public int num;				//玩家人数
		public int stoneNum;		//每种颜色宝石的数量
		public int goldNum = 5;		//黄金数量
		public int nobleNum;		//贵族数量
		public int winScore = 15;	//达到此分数触发最后一轮
	}
}
