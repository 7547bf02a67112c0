using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Stones
{
	//贵族：child0 文字（分数与需要的卡）
	public class Noble : MonoBehaviour, IPointerClickHandler
	{
		public bool clickable;
		public int index;					//在场上的位置（cardGroup 的 21+index）
		public NobleCardBean bean;
		public Action<Noble> clickCallBack;

		public void OnPointerClick(PointerEventData eventData)
		{
			if (clickable && clickCallBack != null)
			{
				clickCallBack(this);
			}
		}
	}

	//发展卡：child1 分数，child3 花费，child4 等级与颜色，child5 可购买高亮
	public class Card : MonoBehaviour, IPointerClickHandler
	{
		public CardBean bean;
		public Action<Card> clickCallBack;

		public void OnPointerClick(PointerEventData eventData)
		{
			if (clickCallBack != null)
			{
				clickCallBack(this);
			}
		}
	}

	//宝石
	public class Stone : MonoBehaviour, IPointerClickHandler
	{
		public int color;
		public Action<Stone> clickCallBack;

		public void OnPointerClick(PointerEventData eventData)
		{
			if (clickCallBack != null)
			{
				clickCallBack(this);
			}
		}
	}

	//玩家：child0 信息（0 昵称，1 分数，2 宝石，3 卡），child1 选择框，child2 当前执行高亮，child3 最后一轮完成标记
	public class Player : MonoBehaviour, IPointerClickHandler
	{
		public PlayerBean bean = new PlayerBean();
		public UserActionBean actionBean = new UserActionBean();
		public Action<Player> clickCallBack;

		private void Awake()
		{
			bean = new PlayerBean();
			actionBean = new UserActionBean();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (clickCallBack != null)
			{
				clickCallBack(this);
			}
		}
	}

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
