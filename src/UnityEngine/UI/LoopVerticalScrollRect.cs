/*
 * Specializes the looping scroll rect for vertical lists: dimensions come from the y axis, and
 * each item is measured by its cell height or preferred height plus spacing. UpdateItems compares
 * the visible area with the content bounds at the bottom and top edges. At each edge it adds or
 * removes items one at a time until the gap is covered, and reports whether anything changed. Item
 * creation, deletion, threshold and spacing are inherited from LoopScrollRect.
 */
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Loop Vertical Scroll Rect", 51), DisallowMultipleComponent]
    public class LoopVerticalScrollRect : LoopScrollRect
    {
        protected override float GetSize(RectTransform item)
        {
            // Spacing is counted for every item, so a 100-high cell with 10 spacing measures 110.
            float size = contentSpacing;
            if (m_GridLayout != null)
            {
                size += m_GridLayout.cellSize.y;
            }
            else
            {
                size += LayoutUtility.GetPreferredHeight(item);
            }
            return size;
        }

        protected override float GetDimension(Vector2 vector)
        {
            return vector.y;
        }
        protected override Vector2 GetVector(float value)
        {
            return new Vector2(0, value);
        }

        protected override void Awake()
        {
            base.Awake();
            directionSign = -1;
            GridLayoutGroup layout = content.GetComponent<GridLayoutGroup>();
            // Only a fixed column count grid is accepted. Any other constraint logs an error, but
            // the component still runs.
            if (layout != null && layout.constraint != GridLayoutGroup.Constraint.FixedColumnCount)
            {
                Debug.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
            }
        }

        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            bool changed = false;
            if (viewBounds.min.y < contentBounds.min.y)
            {
                // add bottom
                float size = NewItemAtEnd();
                float totalSize = size;
                // Each call returns the height it added. The loop stops once the total covers the
                // gap, or when a call returns 0 because no item could be made.
                while (size > 0 && viewBounds.min.y < contentBounds.min.y - totalSize)
                {
                    size = NewItemAtEnd();
                    totalSize += size;
                }
                if (totalSize > 0) changed = true;
            }
            else if (viewBounds.min.y > contentBounds.min.y + threshold)
            {
                // remove bottom
                float size = DeleteItemAtEnd();
                float totalSize = size;
                // Removal waits until the content overhangs the view by more than threshold. This
                // margin keeps an item from being removed right after it was added at the same
                // edge.
                while (size > 0 && viewBounds.min.y > contentBounds.min.y + threshold + totalSize)
                {
                    size = DeleteItemAtEnd();
                    totalSize += size;
                }
                if (totalSize > 0) changed = true;
            }
            // The top edge is checked independently of the bottom, so both ends can change in one
            // call.
            if (viewBounds.max.y > contentBounds.max.y)
            {
                // add top
                float size = NewItemAtStart();
                float totalSize = size;
                while (size > 0 && viewBounds.max.y > contentBounds.max.y + totalSize)
                {
                    size = NewItemAtStart();
                    totalSize += size;
                }
                if (totalSize > 0) changed = true;
            }
            else if (viewBounds.max.y < contentBounds.max.y - threshold)
            {
                // remove top
                float size = DeleteItemAtStart();
                float totalSize = size;
                while (size > 0 && viewBounds.max.y < contentBounds.max.y - threshold - totalSize)
                {
                    size = DeleteItemAtStart();
                    totalSize += size;
                }
                if (totalSize > 0) changed = true;
            }
            return changed;
        }
    }
}
