/*
 * Forwards pointer clicks on a dish or the public area to clickCallBack with this component;
 * nothing happens when no callback is set.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Bricks
{
	/// <summary>
	/// 盘子（或桌子中央的公共区）。盘子：child0 下4个方块位置；公共区：child0/child0 下放所有方块。
	/// </summary>
	public class DishControl : MonoBehaviour, IPointerClickHandler
	{
		public bool isEmpty = true;
		public DishBean dishBean;
		public Action<DishControl> clickCallBack;

		public void OnPointerClick(PointerEventData eventData)
		{
			if (clickCallBack != null)
			{
				clickCallBack(this);
			}
		}
	}
}
