/*
 * Per-player board model for the tile game: five layout lines with their tile objects, a 5x5 wall
 * and a waste list. A wall cell holding an object counts as filled, which AIControl.CanPutLine
 * checks. Lines start empty, with colour -1 and count 0.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Bricks
{
	//方块数据
	public class BrakeBean
	{
		public int tiling;	//颜色 0-4（作为布局线数据时为该线的颜色，-1 为未定）
		public int x;		//在墙上的列
		public int y;		//在墙上的行
		public int num;		//作为布局线数据时：线上的方块数
	}

	//玩家信息
	public class PlayerBean
	{
		public int userid;
		public string nickname;
		public string iconurl;
		public int seatnum;
		public bool isonline = true;
		public PlayerDataBean playerData = new PlayerDataBean();
	}

	//玩家的局面数据
	public class PlayerDataBean
	{
		public int score;
		public PlayerRoundData roundData = new PlayerRoundData();
		public PlayerCollectionData collectData = new PlayerCollectionData();
		public PlayerWasteData wasteData = new PlayerWasteData();
	}

	//布局线：5条线（第 L 条放 L+1 块），共15个位置
	public class PlayerRoundData
	{
		public BrakeBean[] linesNum = new BrakeBean[5];
		/// <summary>
		/// The 15 slots are 1+2+3+4+5, one per position across the five lines.
		/// </summary>
		public GameObject[] lineBrakes = new GameObject[15];

		public PlayerRoundData()
		{
			for (int i = 0; i < linesNum.Length; i++)
			{
				// Each line gets its own BrakeBean here, so linesNum[i] is never null.
				linesNum[i] = new BrakeBean() { tiling = -1, num = 0 };
			}
		}
	}

	//墙面：5x5，[行,列]，列 = (颜色 + 行) % 5
	public class PlayerCollectionData
	{
		/// <summary>
		/// Example: colour 2 in row 4 sits in column (2+4)%5 = 1.
		/// </summary>
		public GameObject[,] brakeObjects = new GameObject[5, 5];
		public List<BrakeBean> breakBeans = new List<BrakeBean>();
	}

	//废弃区（地板）：最多7格，先手标记占一格
	public class PlayerWasteData
	{
		public List<GameObject> wasteBrakes = new List<GameObject>();
	}

	//玩家一次动作：选的盘子、颜色、布局线（-1 或 5 为废弃区）
	public class UserActionBean
	{
		public GameObject dish;
		public int brakeColor = -1;
		public int putLine = -1;
		public List<BrakeBean> dishBrakeBeans = new List<BrakeBean>();
		public List<GameObject> dishBrakes = new List<GameObject>();
		public List<GameObject> brakes_put = new List<GameObject>();
	}
}
