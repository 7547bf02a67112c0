/*
 * Data shapes for match messages: an envelope carrying a code and a body string, plus bodies for a
 * move, a new round, a state sync and the game result. Only the envelope is marked Serializable.
 * Dish index 0 means the public area throughout, which matches AIControl's choiceFrom.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Bricks
{
	//收到的消息信封
	[Serializable]
	public class ReceiveMessageBean
	{
		public int code;
		public bool fromserver;
		public string body;
		public long timestamp;
	}

	//一次选择（202 发送，203 接收；机器人计算结果也用它）
	public class ChooseResultBean
	{
		public int playerId;
		public bool isRobort;		//服务器代为执行
		public int choiceFrom;		//0 公共区，1-N 盘子
		public int choiceTiling;	//颜色
		public int choiceLine;		//1-5 布局线，6 废弃区
		/// <summary>
		/// AIControl fills only dish, choiceTiling and choiceFrom; playerId, isRobort and
		/// choiceLine keep their defaults there.
		/// </summary>
		public GameObject dish;		//机器人选中的盘子（不发送）
	}

	//盘子数据
	public class DishBean
	{
		public int index;			//1-N 盘子，0 公共区
		public int tilingsNum;
		public List<int> tilings;	//-1 为空位
	}

	//新的一轮（201）
	public class NewRoundBean
	{
		public List<DishBean> trays;
	}

	//套接数据（100）
	public class SynDataBean
	{
		public int playerId;
		public List<DishBean> trays;
		public DishBean table;
		public int currentPlayerId;
		public int round;
		public int timeLeft;
		public List<SynPlayerDataBean> playerDatas;
	}

	public class SynPlayerDataBean
	{
		public int playerId;
		public List<SynPlayerRoundData> designLines;
		public List<int> floorLine;		//-99 为先手标记
		public List<SynPlayerCollectionData> wall;
		public int score;
	}

	public class SynPlayerRoundData
	{
		public int tilingLimit;	//1-5
		public int nowNum;
		public int tiling;
	}

	public class SynPlayerCollectionData
	{
		public int x;		//行
		public int y;		//列
		public int tiling;
	}

	//游戏结算（204/208）
	public class GameResoultBean
	{
		public int gamecosttime;	//秒
		public int countor;			//轮数
		public List<int> winner;
		public List<GameResultPlayerBean> playerlist;
	}

	public class GameResultPlayerBean
	{
		public int playerId;
		public int addExp;
		public int addGold;
		public int addStanding;
	}
}
