/*
 * Gem on a board pile or in a choose box; its color index and click callback are set when the
 * board creates it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Stones
{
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
}
