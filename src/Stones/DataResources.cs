/*
 * Lazily created singleton holding the fixed game data: three player-count rules, plus the card
 * and noble lists built by parsing the string tables in the constructor. Each entry's id is its
 * position in its table, so other code can index cards or nobles directly by id. GetRule maps a
 * player count to one of the three rule objects and returns that shared object itself, not a copy.
 */
using System.Collections.Generic;

namespace Stones
{
	/// <summary>
	/// 游戏数据：按人数的规则，90张发展卡和10位贵族。
	/// 颜色序号：0 白，1 蓝，2 绿，3 红，4 棕，5 黄金。
	/// </summary>
	public class DataResources
	{
		/// <summary>
		/// Created on the first call to instance(); the same object, and with it the same card and
		/// noble beans, is returned after that.
		/// </summary>
		private static DataResources _instance;

		public static DataResources instance()
		{
			if (_instance == null)
			{
				_instance = new DataResources();
			}
			return _instance;
		}

		/// <summary>
		/// Gold count and win score are not set here and come from GameRule's defaults of 5 and 15.
		/// </summary>
		public GameRule player2Mode = new GameRule() { num = 2, stoneNum = 4, nobleNum = 3 };
		public GameRule player3Mode = new GameRule() { num = 3, stoneNum = 5, nobleNum = 4 };
		public GameRule player4Mode = new GameRule() { num = 4, stoneNum = 7, nobleNum = 5 };

		public List<CardBean> cards = new List<CardBean>();		//id 0-89
		public List<NobleCardBean> nobles = new List<NobleCardBean>();	//id 0-9

		//发展卡：等级 颜色 分数 | 白 蓝 绿 红 棕 的花费
		private static readonly string[] CARDS = {
			"1 4 0 1 1 1 1 0", "1 4 0 1 2 1 1 0", "1 4 0 2 2 0 1 0", "1 4 0 0 0 1 3 1", "1 4 0 0 0 2 1 0", "1 4 0 2 0 2 0 0", "1 4 0 0 0 3 0 0", "1 4 1 0 4 0 0 0",
			"1 1 0 1 0 1 1 1", "1 1 0 1 0 1 2 1", "1 1 0 1 0 2 2 0", "1 1 0 0 1 3 1 0", "1 1 0 1 0 0 0 2", "1 1 0 0 0 2 0 2", "1 1 0 0 0 0 0 3", "1 1 1 0 0 0 4 0",
			"1 0 0 0 1 1 1 1", "1 0 0 0 1 2 1 1", "1 0 0 0 2 2 0 1", "1 0 0 3 1 0 0 1", "1 0 0 0 0 0 2 1", "1 0 0 0 2 0 0 2", "1 0 0 0 3 0 0 0", "1 0 1 0 0 4 0 0",
			"1 2 0 1 1 0 1 1", "1 2 0 1 1 0 1 2", "1 2 0 0 1 0 2 2", "1 2 0 1 3 1 0 0", "1 2 0 2 1 0 0 0", "1 2 0 0 2 0 2 0", "1 2 0 0 0 0 3 0", "1 2 1 0 0 0 0 4",
			"1 3 0 1 1 1 0 1", "1 3 0 2 1 1 0 1", "1 3 0 2 0 1 0 2", "1 3 0 1 0 0 1 3", "1 3 0 0 2 1 0 0", "1 3 0 2 0 0 2 0", "1 3 0 3 0 0 0 0", "1 3 1 4 0 0 0 0",
			"2 4 1 3 2 2 0 0", "2 4 1 3 0 3 0 2", "2 4 2 0 1 4 2 0", "2 4 2 0 0 5 3 0", "2 4 2 5 0 0 0 0", "2 4 3 0 0 0 0 6",
			"2 1 1 0 2 2 3 0", "2 1 1 0 2 3 0 3", "2 1 2 5 3 0 0 0", "2 1 2 2 0 0 1 4", "2 1 2 0 5 0 0 0", "2 1 3 0 6 0 0 0",
			"2 0 1 0 0 3 2 2", "2 0 1 2 3 0 3 0", "2 0 2 0 0 1 4 2", "2 0 2 0 0 0 5 3", "2 0 2 0 0 0 5 0", "2 0 3 6 0 0 0 0",
			"2 2 1 3 0 2 3 0", "2 2 1 2 3 0 0 2", "2 2 2 4 2 0 0 1", "2 2 2 0 5 3 0 0", "2 2 2 0 0 5 0 0", "2 2 3 0 0 6 0 0",
			"2 3 1 2 0 0 2 3", "2 3 1 0 3 0 2 3", "2 3 2 1 4 2 0 0", "2 3 2 3 0 0 0 5", "2 3 2 0 0 0 0 5", "2 3 3 0 0 0 6 0",
			"3 4 3 3 3 5 3 0", "3 4 4 0 0 0 7 0", "3 4 4 0 0 3 6 3", "3 4 5 0 0 0 7 3",
			"3 1 3 3 0 3 3 5", "3 1 4 7 0 0 0 0", "3 1 4 6 3 0 0 3", "3 1 5 7 3 0 0 0",
			"3 0 3 0 3 3 5 3", "3 0 4 0 0 0 0 7", "3 0 4 3 0 0 3 6", "3 0 5 3 0 0 0 7",
			"3 2 3 5 3 0 3 3", "3 2 4 0 7 0 0 0", "3 2 4 3 6 3 0 0", "3 2 5 0 7 3 0 0",
			"3 3 3 3 5 3 0 3", "3 3 4 0 0 7 0 0", "3 3 4 0 3 6 3 0", "3 3 5 0 0 7 3 0"
		};

		//贵族：分数 | 需要的 白 蓝 绿 红 棕 卡数
		private static readonly string[] NOBLES = {
			"3 0 0 0 4 4", "3 0 4 4 0 0", "3 4 4 0 0 0", "3 4 0 0 0 4", "3 0 0 4 4 0",
			"3 3 3 0 0 3", "3 0 3 3 3 0", "3 3 0 0 3 3", "3 3 3 3 0 0", "3 0 0 3 3 3"
		};

		public DataResources()
		{
			for (int i = 0; i < CARDS.Length; i++)
			{
				int[] v = Parse(CARDS[i]);
				// Fields follow the table comment: a line "1 2 3 0 1 0 2 0" would give level 1,
				// color 2, score 3, and costs white 0, blue 1, green 0, red 2, brown 0.
				cards.Add(new CardBean() { id = i, level = v[0], color = v[1], score = v[2],
					white = v[3], blue = v[4], green = v[5], red = v[6], brown = v[7] });
			}
			for (int i = 0; i < NOBLES.Length; i++)
			{
				int[] v = Parse(NOBLES[i]);
				// id is the table position, so nobles[id] finds the same noble.
				nobles.Add(new NobleCardBean() { id = i, score = v[0],
					white = v[1], blue = v[2], green = v[3], red = v[4], brown = v[5] });
			}
		}

		//按人数取规则
		public GameRule GetRule(int num)
		{
			// Counts of 4 or more use the four-player rule, 3 uses the three-player rule, and
			// anything else, including 0 or a negative count, uses the two-player rule.
			return num >= 4 ? player4Mode : (num == 3 ? player3Mode : player2Mode);
		}

		private static int[] Parse(string line)
		{
			string[] parts = line.Split(' ');
			int[] v = new int[parts.Length];
			for (int i = 0; i < parts.Length; i++)
			{
				// int.Parse throws on any token that is not a number, so a malformed table line
				// fails the constructor.
				v[i] = int.Parse(parts[i]);
			}
			return v;
		}
	}
}
