/*
 * Tells the parent list view to measure this item again each time it is enabled, so the item's
 * size can change.
 */
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;

namespace SuperScrollView
{
		public class NotificationItem : MonoBehaviour
		{
				void OnEnable()
				{
						LoopListViewItem2 item = gameObject.GetComponent<LoopListViewItem2>();
						item.ParentListView.OnItemSizeChanged(item.ItemIndex);
				}
		}
}
