/*
 * Reports this icon's colour through clickCallBack when clicked; with no callback set, the click
 * is ignored.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Bricks
{
	/// <summary>
	/// 选择面板上的方块图标：点击时回调颜色。child0 为“已放置”标记。
	/// </summary>
	public class UIBrakeControl : MonoBehaviour, IPointerClickHandler
	{
		public Action<int> clickCallBack;
		public int color;

		public void OnPointerClick(PointerEventData eventData)
		{
			if (clickCallBack != null)
			{
				clickCallBack(color);
			}
		}
	}
}
