using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Bricks
{
	/// <summary>
	/// 家外信息与玩家昵称：座位号、头像、分数的三位数字；点击时回调对应的玩家。
	/// 家外信息的子对象：0 底图，2 分数（缩放提示），3 当前执行高亮（0 倒计时圈，1 秒数）。
	/// </summary>
	public class InfoControl : MonoBehaviour, IPointerClickHandler
	{
		public Image num;				//座位号
		public CircleImage headIcon;	//头像
		public GameObject score1;		//分数第一位
		public GameObject score2;		//分数第二位
		public GameObject score3;		//分数第三位
		public PlayerControl playerControl;
		public Action<PlayerControl> clickCallBack;

		public void OnPointerClick(PointerEventData eventData)
		{
			if (clickCallBack != null)
			{
				// Passes the player, not this control, so clicks on the info and on the nickname
				// reach the same handler; null if unassigned.
				clickCallBack(playerControl);
			}
		}
	}
}
