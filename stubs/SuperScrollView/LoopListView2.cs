// Stand-in of SuperScrollView (LoopListView2, LoopListViewItem2): a plain replacement that lets the project's code run;
// not the real library. The package's ItemPrefabConfData is in src/SuperScrollView, which this assembly cannot name:
// mItemPrefabDataList holds those objects and their mItemPrefab field is read by name.
// There is no drawing, so nothing is virtualised: every index from 0 to the item count is shown, each item got from the
// caller's onGetItemByIndex, which takes it from the pool by prefab name with NewListViewItem.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SuperScrollView
{
	public class LoopListViewItem2 : MonoBehaviour
	{
		public int ItemIndex { get; set; } = -1;
		public int ItemId { get; set; } = -1;
		public LoopListView2 ParentListView { get; set; }
		public bool IsInitHandlerCalled { get; set; }
		public string ItemPrefabName { get; set; }
		public object UserObjectData { get; set; }
		public int UserIntData1 { get; set; }
		public int UserIntData2 { get; set; }
		public string UserStringData1 { get; set; }
		public string UserStringData2 { get; set; }

		public RectTransform CachedRectTransform
		{
			get { return GetComponent<RectTransform>(); }
		}
	}

	public class LoopListView2 : MonoBehaviour
	{
		[SerializeField]
		System.Collections.IList mItemPrefabDataList = new List<object>();

		public bool mListViewInited = false;

		int mItemTotalCount = 0;
		Func<LoopListView2, int, LoopListViewItem2> mOnGetItemByIndex;
		readonly List<LoopListViewItem2> mItemList = new List<LoopListViewItem2>();
		readonly Dictionary<string, Stack<LoopListViewItem2>> mPool = new Dictionary<string, Stack<LoopListViewItem2>>();
		GameObject mPoolRoot;
		int mCurrentIndex = 0;

		public System.Collections.IList ItemPrefabDataList
		{
			get { return mItemPrefabDataList; }
		}

		GameObject FindPrefab(string itemPrefabName)
		{
			foreach (object conf in mItemPrefabDataList)
			{
				if (conf == null)
					continue;
				System.Reflection.FieldInfo f = conf.GetType().GetField("mItemPrefab");
				GameObject prefab = f != null ? f.GetValue(conf) as GameObject : conf as GameObject;
				if (prefab != null && prefab.name == itemPrefabName)
					return prefab;
			}
			return null;
		}

		public int ItemTotalCount
		{
			get { return mItemTotalCount; }
		}

		public int ShownItemCount
		{
			get { return mItemList.Count; }
		}

		// The index the list was last moved to (MovePanelToItemIndex).
		public int CurrentItemIndex
		{
			get { return mCurrentIndex; }
		}

		public ScrollRect ScrollRect
		{
			get { return GetComponent<ScrollRect>(); }
		}

		public RectTransform ContainerTrans
		{
			get
			{
				ScrollRect sr = GetComponent<ScrollRect>();
				if (sr != null && sr.content != null)
					return sr.content;
				Transform t = transform.Find("Viewport/Content");
				return t != null ? t.GetComponent<RectTransform>() : GetComponent<RectTransform>();
			}
		}

		public void InitListView(int itemTotalCount, Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex, object initParam = null)
		{
			mOnGetItemByIndex = onGetItemByIndex;
			mListViewInited = true;
			SetListItemCount(itemTotalCount, true);
		}

		public void SetListItemCount(int itemCount, bool resetPos = true)
		{
			mItemTotalCount = itemCount;
			if (resetPos)
				mCurrentIndex = 0;
			RefreshAllShownItem();
		}

		public LoopListViewItem2 GetShownItemByIndex(int index)
		{
			return index >= 0 && index < mItemList.Count ? mItemList[index] : null;
		}

		public LoopListViewItem2 GetShownItemByItemIndex(int itemIndex)
		{
			foreach (LoopListViewItem2 item in mItemList)
				if (item.ItemIndex == itemIndex)
					return item;
			return null;
		}

		// Asks the caller again for every item.
		public void RefreshAllShownItem()
		{
			if (!mListViewInited)
				return;
			foreach (LoopListViewItem2 item in mItemList)
				Recycle(item);
			mItemList.Clear();
			for (int i = 0; i < mItemTotalCount; i++)
			{
				LoopListViewItem2 item = mOnGetItemByIndex(this, i);
				if (item == null)
					break;
				item.ItemIndex = i;
				item.transform.SetAsLastSibling();
				mItemList.Add(item);
			}
		}

		public void RefreshItemByItemIndex(int itemIndex)
		{
			int pos = mItemList.FindIndex(x => x.ItemIndex == itemIndex);
			if (pos < 0)
				return;
			Recycle(mItemList[pos]);
			LoopListViewItem2 item = mOnGetItemByIndex(this, itemIndex);
			if (item == null)
			{
				mItemList.RemoveAt(pos);
				return;
			}
			item.ItemIndex = itemIndex;
			item.transform.SetSiblingIndex(pos);
			mItemList[pos] = item;
		}

		public LoopListViewItem2 NewListViewItem(string itemPrefabName)
		{
			Stack<LoopListViewItem2> free;
			LoopListViewItem2 item = null;
			if (mPool.TryGetValue(itemPrefabName, out free))
				while (item == null && free.Count > 0)
					item = free.Pop();
			if (item == null)
			{
				GameObject prefab = FindPrefab(itemPrefabName);
				if (prefab == null)
				{
					Debug.LogError("LoopListView2: no item prefab named " + itemPrefabName);
					return null;
				}
				// Made under a hidden holder, so that the item knows its list before its first OnEnable.
				GameObject go = Instantiate(prefab, PoolRoot().transform);
				go.name = itemPrefabName;
				item = go.GetComponent<LoopListViewItem2>();
				if (item == null)
					item = go.AddComponent<LoopListViewItem2>();
				item.ItemPrefabName = itemPrefabName;
				item.ParentListView = this;
			}
			item.gameObject.SetActive(false);
			item.transform.SetParent(ContainerTrans, false);
			item.gameObject.SetActive(true);
			return item;
		}

		/// <summary>
		/// This stub only records the index for CurrentItemIndex and ignores offset.
		/// SuperScrollView's LoopListView2 instead scrolls the content so that the item is shown at
		/// the given offset.
		/// </summary>
		public void MovePanelToItemIndex(int itemIndex, float offset)
		{
			mCurrentIndex = itemIndex;
		}

		/// <summary>
		/// The body is empty in this stub. SuperScrollView re-measures the item at that index and
		/// lays the shown items out again.
		/// </summary>
		public void OnItemSizeChanged(int itemIndex)
		{
		}

		public void ResetListView(bool resetPos = true)
		{
			if (resetPos)
				mCurrentIndex = 0;
		}

		void Recycle(LoopListViewItem2 item)
		{
			if (item == null)
				return;
			item.ItemIndex = -1;
			item.gameObject.SetActive(false);
			item.transform.SetParent(PoolRoot().transform, false);
			Stack<LoopListViewItem2> free;
			if (!mPool.TryGetValue(item.ItemPrefabName, out free))
				mPool[item.ItemPrefabName] = free = new Stack<LoopListViewItem2>();
			free.Push(item);
		}

		GameObject PoolRoot()
		{
			if (mPoolRoot == null)
			{
				mPoolRoot = new GameObject("ItemPool");
				mPoolRoot.SetActive(false);
				mPoolRoot.transform.SetParent(transform, false);
			}
			return mPoolRoot;
		}
	}
}
