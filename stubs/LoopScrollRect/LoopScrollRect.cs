// Stand-in of LoopScrollRect (the SG looping scroll list package, UnityEngine.UI.LoopScrollRect and its sources): a plain
// replacement that lets the project's code run; not the real library.
// There is no drawing, so nothing is virtualised: RefillCells lays out a cell for every index from offset to totalCount
// (a negative totalCount, the package's endless list, lays out none). Cells come from SG.ResourceManager's pool by
// prefabSource.prefabName and get their data as the package gives it: the message "ScrollCellIndex" (int).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Cells are taken from the prefab source's pool, parented under content, activated and handed
	/// their index by the data source. itemTypeStart and itemTypeEnd bracket the indices of the
	/// cells now under content: RefillCells resets both to the start index and then adds cells at
	/// the end, while the New and Delete methods widen or narrow that range one row at a time.
	/// Subclasses supply the axis through GetSize, GetDimension and GetVector.
	/// </summary>
	[Serializable]
	public class LoopScrollPrefabSource
	{
		public string prefabName;
		public int poolSize = 5;

		bool inited = false;

		public virtual GameObject GetObject()
		{
			if (!inited)
			{
				SG.ResourceManager.Instance.InitPool(prefabName, poolSize);
				inited = true;
			}
			return SG.ResourceManager.Instance.GetObjectFromPool(prefabName);
		}

		public virtual void ReturnObject(Transform go)
		{
			go.SendMessage("ScrollCellReturn", SendMessageOptions.DontRequireReceiver);
			SG.ResourceManager.Instance.ReturnObjectToPool(go.gameObject);
		}
	}

	public abstract class LoopScrollDataSource
	{
		public abstract void ProvideData(Transform transform, int idx);
	}

	public class LoopScrollSendIndexSource : LoopScrollDataSource
	{
		public static readonly LoopScrollSendIndexSource Instance = new LoopScrollSendIndexSource();

		public override void ProvideData(Transform transform, int idx)
		{
			transform.SendMessage("ScrollCellIndex", idx);
		}
	}

	public abstract class LoopScrollRect : UIBehaviour
	{
		[Tooltip("Prefab Source")]
		public LoopScrollPrefabSource prefabSource = new LoopScrollPrefabSource();

		[Tooltip("Total count, negative means INFINITE mode")]
		public int totalCount;

		[HideInInspector]
		[NonSerialized]
		public LoopScrollDataSource dataSource = LoopScrollSendIndexSource.Instance;

		public float threshold = 100;
		public bool reverseDirection = false;
		public RectTransform content;

		protected int itemTypeStart = 0;
		protected int itemTypeEnd = 0;
		protected int directionSign = 0;
		protected GridLayoutGroup m_GridLayout = null;

		private float m_ContentSpacing = -1;
		protected float contentSpacing
		{
			get
			{
				if (m_ContentSpacing >= 0)
					return m_ContentSpacing;
				m_ContentSpacing = 0;
				if (content != null)
				{
					HorizontalOrVerticalLayoutGroup layout = content.GetComponent<HorizontalOrVerticalLayoutGroup>();
					if (layout != null)
						m_ContentSpacing = layout.spacing;
					m_GridLayout = content.GetComponent<GridLayoutGroup>();
					if (m_GridLayout != null)
						m_ContentSpacing = Mathf.Abs(GetDimension(m_GridLayout.spacing));
				}
				return m_ContentSpacing;
			}
		}

		// Cells a row holds: the grid's fixed column count, else one.
		protected int contentConstraintCount
		{
			get
			{
				if (content != null)
				{
					GridLayoutGroup grid = content.GetComponent<GridLayoutGroup>();
					if (grid != null && grid.constraint == GridLayoutGroup.Constraint.FixedColumnCount && grid.constraintCount > 0)
						return grid.constraintCount;
				}
				return 1;
			}
		}

		protected abstract float GetSize(RectTransform item);
		protected abstract float GetDimension(Vector2 vector);
		protected abstract Vector2 GetVector(float value);
		protected abstract bool UpdateItems(Bounds viewBounds, Bounds contentBounds);

		protected override void Awake()
		{
			base.Awake();
			FindContent();
		}

		void FindContent()
		{
			if (content != null)
				return;
			Transform t = transform.Find("Viewport/Content");
			if (t == null)
				t = transform.Find("Content");
			if (t != null)
				content = t.GetComponent<RectTransform>();
		}

		public void ClearCells()
		{
			if (Application.isPlaying)
			{
				itemTypeStart = 0;
				itemTypeEnd = 0;
				totalCount = 0;
				ReturnAllCells();
			}
		}

		// Sends each shown cell its index again.
		public void RefreshCells()
		{
			FindContent();
			if (Application.isPlaying && isActiveAndEnabled && content != null)
			{
				itemTypeEnd = itemTypeStart;
				for (int i = 0; i < content.childCount; i++)
				{
					if (totalCount >= 0 && itemTypeEnd >= totalCount)
					{
						prefabSource.ReturnObject(content.GetChild(i));
						i--;
					}
					else
					{
						dataSource.ProvideData(content.GetChild(i), itemTypeEnd);
						itemTypeEnd++;
					}
				}
			}
		}

		/// <summary>
		/// In this stub it fills forward from offset exactly as RefillCells does, unlike the
		/// package, which lays the cells out starting from the end of the list.
		/// </summary>
		public void RefillCellsFromEnd(int offset = 0)
		{
			RefillCells(offset);
		}

		// Lays out the cells from index offset to the end of the list.
		public void RefillCells(int offset = 0)
		{
			if (!Application.isPlaying || prefabSource == null)
				return;
			FindContent();
			if (content == null)
				return;
			ReturnAllCells();
			itemTypeStart = reverseDirection ? totalCount - offset : offset;
			if (itemTypeStart < 0)
				itemTypeStart = 0;
			itemTypeEnd = itemTypeStart;
			while (NewItemAtEnd() > 0)
			{
			}
		}

		void ReturnAllCells()
		{
			if (content == null)
				return;
			for (int i = content.childCount - 1; i >= 0; i--)
				prefabSource.ReturnObject(content.GetChild(i));
		}

		RectTransform InstantiateNextItem(int itemIdx)
		{
			GameObject go = prefabSource.GetObject();
			RectTransform nextItem = go.GetComponent<RectTransform>();
			go.transform.SetParent(content, false);
			go.SetActive(true);
			dataSource.ProvideData(go.transform, itemIdx);
			return nextItem;
		}

		protected float NewItemAtStart()
		{
			if (totalCount >= 0 && itemTypeStart - contentConstraintCount < 0)
				return 0;
			float size = 0;
			for (int i = 0; i < contentConstraintCount; i++)
			{
				itemTypeStart--;
				RectTransform newItem = InstantiateNextItem(itemTypeStart);
				newItem.transform.SetAsFirstSibling();
				size = Mathf.Max(GetSize(newItem), size);
			}
			return size;
		}

		protected float DeleteItemAtStart()
		{
			if (content == null || content.childCount == 0)
				return 0;
			float size = 0;
			for (int i = 0; i < contentConstraintCount && content.childCount > 0; i++)
			{
				RectTransform oldItem = content.GetChild(0) as RectTransform;
				size = Mathf.Max(GetSize(oldItem), size);
				prefabSource.ReturnObject(oldItem);
				itemTypeStart++;
			}
			return size;
		}

		protected float NewItemAtEnd()
		{
			if (totalCount < 0 || itemTypeEnd >= totalCount)
				return 0;
			float size = 0;
			int count = contentConstraintCount - (content.childCount % contentConstraintCount);
			for (int i = 0; i < count && itemTypeEnd < totalCount; i++)
			{
				RectTransform newItem = InstantiateNextItem(itemTypeEnd);
				size = Mathf.Max(GetSize(newItem), size);
				itemTypeEnd++;
			}
			// A cell with no height still counts, so that every index is laid out.
			return Mathf.Max(size, 1f);
		}

		protected float DeleteItemAtEnd()
		{
			if (content == null || content.childCount == 0)
				return 0;
			float size = 0;
			for (int i = 0; i < contentConstraintCount && content.childCount > 0; i++)
			{
				RectTransform oldItem = content.GetChild(content.childCount - 1) as RectTransform;
				size = Mathf.Max(GetSize(oldItem), size);
				prefabSource.ReturnObject(oldItem);
				itemTypeEnd--;
				if (itemTypeEnd % contentConstraintCount == 0)
					break;
			}
			return size;
		}
	}
}
