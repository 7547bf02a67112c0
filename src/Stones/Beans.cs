/*
 * Plain data types for the gem board game, shared by the board, the robot logic and the network
 * messages. Colors are integer indexes 0-5, and each type maps an index to its own field through a
 * switch. ChooseResult is serialized as the body of a move, while GameOverData and StartGameBean
 * are read from server message bodies.
 */
using System.Collections.Generic;

namespace Stones
{
	//宝石数量（白 蓝 绿 红 棕 黄金）
	public class StonesBean
	{
		public int white;
		public int blue;
		public int green;
		public int red;
		public int brown;
		public int gold;

		//按颜色序号读写（0 白，1 蓝，2 绿，3 红，4 棕，5 黄金）
		public int Get(int color)
		{
			// Any index other than 0-4, negatives included, reads gold.
			switch (color)
			{
				case 0: return white;
				case 1: return blue;
				case 2: return green;
				case 3: return red;
				case 4: return brown;
				default: return gold;
			}
		}

		public void Add(int color, int n)
		{
			// n may be negative, which is how stones are taken away.
			switch (color)
			{
				case 0: white += n; break;
				case 1: blue += n; break;
				case 2: green += n; break;
				case 3: red += n; break;
				case 4: brown += n; break;
				default: gold += n; break;
			}
		}

		public int Total()
		{
			// Gold is included, so the 10-stone hand limit counts it.
			return white + blue + green + red + brown + gold;
		}
	}

	//发展卡：等级、颜色（奖励）、分数和花费
	public class CardBean
	{
		public int id;
		public int level;
		public int color;
		public int score;
		public int white;
		public int blue;
		public int green;
		public int red;
		public int brown;

		//某颜色的花费
		public int Cost(int color)
		{
			// There is no gold cost: every index other than 0-3 returns brown, so callers pass
			// only 0-4.
			switch (color)
			{
				case 0: return white;
				case 1: return blue;
				case 2: return green;
				case 3: return red;
				default: return brown;
			}
		}
	}

	//贵族：分数和需要的各颜色卡数
	public class NobleCardBean
	{
		public int id;
		public int score;
		public int white;
		public int blue;
		public int green;
		public int red;
		public int brown;

		public int Need(int color)
		{
			switch (color)
			{
				case 0: return white;
				case 1: return blue;
				case 2: return green;
				case 3: return red;
				default: return brown;
			}
		}
	}

	//玩家数据
	public class PlayerBean
	{
		public int userid;
		public string nickname;
		public string iconurl;
		public int seatnum;
		/// <summary>
		/// Starts true; online members overwrite it from their offline flag.
		/// </summary>
		public bool isonline = true;
		public int score;
		public List<NobleCardBean> nobles = new List<NobleCardBean>();
		public StonesBean stones = new StonesBean();
		public List<CardBean> whiteCards = new List<CardBean>();
		public List<CardBean> blueCards = new List<CardBean>();
		public List<CardBean> greenCards = new List<CardBean>();
		public List<CardBean> redCards = new List<CardBean>();
		public List<CardBean> brownCards = new List<CardBean>();
		public List<CardBean> wanteds = new List<CardBean>();	//预定的卡
		public int exp;
		public int gold;
		public int standings;

		//某颜色的卡（奖励）
		public List<CardBean> Cards(int color)
		{
			// Same mapping as CardBean.Cost: any other index gives the brown list.
			switch (color)
			{
				case 0: return whiteCards;
				case 1: return blueCards;
				case 2: return greenCards;
				case 3: return redCards;
				default: return brownCards;
			}
		}
	}

	//玩家本回合的动作
	public class UserActionBean
	{
		public List<UnityEngine.GameObject> stones_pull = new List<UnityEngine.GameObject>();	//本回合拿起的宝石
		public bool boxOpened;		//选择框是否打开
	}

	/// <summary>
	/// 玩家的一次动作（发送 code 9，接收 203）。action：1 拿宝石，2 购买卡，3 预定卡，4 退回宝石，5 选择贵族。
	/// </summary>
	public class ChooseResult
	{
		public int action;
		public int userid;
		public int cardid = -1;			//卡的 id（action 2/3）或贵族的序号（action 5）
		public StonesBean stones;		//拿或退回的宝石（action 1/4）
		public int newcardid = -1;		//补上的新卡 id（服务器下发，-1 为牌堆已空）
		public bool isRobort;			//服务器代为执行
	}

	//游戏结算
	public class GameOverData
	{
		public int gamecosttime;	//秒
		public int countor;			//轮数
		public List<PlayerBean> playerlist;
	}

	//开局数据（201）
	public class StartGameBean
	{
		/// <summary>
		/// firstSeat is the seat index that opens; cards holds the 12 displayed ids and nobles the
		/// noble ids in board order.
		/// </summary>
		public int firstSeat;
		public List<int> cards;
		public List<int> nobles;
	}
}
