/*
 * Seat view holding that seat's game data and its per-turn pick list, and forwarding clicks to a
 * callback.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Stones
{
	//玩家：child0 信息（0 昵称，1 分数，2 宝石，3 卡），child1 选择框，child2 当前执行高亮，child3 最后一轮完成标记
	public class Player : MonoBehaviour, IPointerClickHandler
	{
		public PlayerBean bean = new PlayerBean();
		public UserActionBean actionBean = new UserActionBean();
		public Action<Player> clickCallBack;

		/// <summary>
		/// Both objects are replaced at Awake, so any values serialized on the prefab are
		/// discarded.
		/// </summary>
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
}
