/*
 * Reports this line's index through clickCallBack when clicked; with no callback set, the click is
 * ignored.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Bricks
{
	/// <summary>
	/// 选择面板上的一条布局线（0-4）：点击时回调自己的序号，子对象为该线的格子。
	/// </summary>
	public class UIPlaceControl : MonoBehaviour, IPointerClickHandler
	{
		public int line;
		public Action<int> clickCallBack;

		public void OnPointerClick(PointerEventData eventData)
		{
			if (clickCallBack != null)
			{
				clickCallBack(line);
			}
		}
	}
}
