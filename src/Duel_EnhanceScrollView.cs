/*
 * Shows a horizontal strip of era card images under the Content child, or under this object if
 * there is none, and keeps one item selected. The selected item sits at x = 0 at full scale, and
 * the others sit at 0.8 scale, itemSpace apart. Init rebuilds the strip and selects the first
 * card, Next and Prev move the selection one step, and each change raises SelectItemEvent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 横向滚动的卡牌列表 (子物体 Content 下的卡牌图片)，居中的卡牌为选中的卡牌
/// </summary>
public class Duel_EnhanceScrollView : MonoBehaviour
{
    public delegate void SelectItemHandler(int index);
    public event SelectItemHandler SelectItemEvent;

    public float itemSpace = 1.2f;

    private List<GameObject> items = new List<GameObject>();
    private int curIndex = -1;

    public void Init(int[] cardIDs)
    {
        DestroyItems();
        Transform content = transform.Find("Content") != null ? transform.Find("Content") : transform;
        for (int i = 0; i < cardIDs.Length; i++)
        {
            GameObject item = new GameObject("Item" + i);
            item.transform.SetParent(content);
            item.AddComponent<Image>().sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteEraCard(cardIDs[i]);
            item.transform.localPosition = new Vector3(i * itemSpace, 0, 0);
            items.Add(item);
        }
        curIndex = -1;
        if (cardIDs.Length > 0)
        {
            SetCenterItem(0);
        }
    }

    public int GetCurrentIndex()
    {
        return curIndex;
    }

    // 把第 index 张卡牌移到中间并选中
    public void SetCenterItem(int index)
    {
        // Out-of-range requests are ignored, so Next on the last card or Prev on the first does
        // nothing and raises no event.
        if (index < 0 || index >= items.Count)
            return;
        curIndex = index;
        for (int i = 0; i < items.Count; i++)
        {
            // Example with three items and index 1: x positions -1.2, 0 and 1.2 at the default
            // spacing.
            items[i].transform.localPosition = new Vector3((i - index) * itemSpace, 0, 0);
            items[i].transform.localScale = i == index ? new Vector3(1, 1, 1) : new Vector3(0.8f, 0.8f, 1);
        }
        if (SelectItemEvent != null)
        {
            SelectItemEvent(index);
        }
    }

    public void OnClick_Next()
    {
        SetCenterItem(curIndex + 1);
    }

    public void OnClick_Prev()
    {
        SetCenterItem(curIndex - 1);
    }

    private void DestroyItems()
    {
        foreach (GameObject item in items)
        {
            if (item != null)
                Destroy(item);
        }
        items.Clear();
    }

    // 关闭面板时销毁卡牌，并清除选择事件 (下次 Show 重新订阅)
    public void DestroyPrefabsItems()
    {
        DestroyItems();
        SelectItemEvent = null;
    }
}
