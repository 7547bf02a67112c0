/*
 * Holds one game-end message: an action code, the winner's nickname, a player count and a list of
 * per-user score rows. SortList reorders those rows in place from highest to lowest score.
 */
using System;
using System.Collections.Generic;

/// <上局结束结构体>
/// 通讯时保存上一局信息
/// </上局结束结构体>
public class CCS_MsgGameEnd
{
	public int action;		// 动作
	public string winner; 	// 获胜者昵称
	public int count;		// 玩家数量
	public List<ScoreData> data;
	    // data-MyScoreArrayRowBean-userid
        // -MyScoreArrayRowBean-url
        // -MyScoreArrayRowBean-score
	
	public CCS_MsgGameEnd()
	{
		this.data = new List<ScoreData>();
	}

	public void SortList()
	{
		this.data.Sort(Compare);
	}

	private static int Compare(ScoreData a, ScoreData b)
	{
		// Negating CompareTo turns ascending into descending: for scores 3 and 7 the result is
		// positive, so 7 sorts first. List.Sort is unstable, so equal scores keep no guaranteed
		// order.
		return (-a.score.CompareTo(b.score));		// 按照score降序排列   
	}

	public class ScoreData
	{
		public int userid;
		public string url;
		public int score;

		public ScoreData()
		{

		}

		public ScoreData(int userid, string strUrl, int score)
		{
			this.userid = userid;
			this.url = strUrl;
			this.score = score;
		}
	}
};
