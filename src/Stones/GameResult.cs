/*
 * End-of-game panel that ranks the given player views by their beans and fills one row per place.
 * Rows beyond the player count are hidden, and the top entry's nickname is shown as the winner.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Stones
{
	//结算界面：child0 面板，面板下 items 为各名次的行（0 名次，1 昵称，2 分数）
	public class GameResult : MonoBehaviour
	{
		public int startSeat;
		public bool isOnlineGame;
		public List<GameObject> items;
		public Text text_winner;

		//按分数排名，同分时卡少的在前；players 是副本，可以重新排序
		public void showGameResult(GameObject[] players)
		{
			List<PlayerBean> list = new List<PlayerBean>();
			foreach (GameObject go in players)
			{
				list.Add(go.GetComponent<Player>().bean);
			}
			// Higher score comes first; on a tie the player with fewer cards ranks higher, e.g.
			// two players on 15 with 8 and 6 cards put the 6-card player first.
			list.Sort((a, b) => {
				if (a.score != b.score)
				{
					return b.score - a.score;
				}
				return StonesGame.CardCount(a) - StonesGame.CardCount(b);
			});
			for (int i = 0; i < items.Count; i++)
			{
				items[i].SetActive(i < list.Count);
				if (i < list.Count)
				{
					items[i].transform.GetChild(0).GetComponent<Text>().text = (i + 1).ToString();
					items[i].transform.GetChild(1).GetComponent<Text>().text = list[i].nickname;
					items[i].transform.GetChild(2).GetComponent<Text>().text = list[i].score + "分";
				}
			}
			if (text_winner != null && list.Count > 0)
			{
				text_winner.text = list[0].nickname + " 获胜";
			}
		}
	}
}
