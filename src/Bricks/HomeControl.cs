/*
 * Forwards clicks on a player's home to clickCallBack with this component, and keeps the home's
 * index plus its info and camera watch-point objects.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Bricks
{
	/// <summary>
	/// 玩家的家：child0 布局线的15个位置，child1 墙面25格（行*5+列），child2 废弃区7格。
	/// </summary>
	public class HomeControl : MonoBehaviour, IPointerClickHandler
	{
		public int homeIndex;
		public GameObject homeInfo;		//家外信息
		public GameObject watchPoint;	//放大查看时摄像机的位置和方位
		public Action<HomeControl> clickCallBack;

		public void OnPointerClick(PointerEventData eventData)
		{
			if (clickCallBack != null)
			{
				clickCallBack(this);
			}
		}
	}
}
