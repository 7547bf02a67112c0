/*
 * Clickable noble tile that forwards clicks to its callback only while clickable is set; index is
 * its board position, which is used to match server choices.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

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
}
