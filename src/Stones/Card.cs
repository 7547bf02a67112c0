/*
 * Clickable development card that holds its data and hands every pointer click to the callback the
 * board assigned; with no callback, clicks are ignored.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Stones
{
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
}
