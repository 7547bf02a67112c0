/*
 * Shows up to five development cards in child slots and hides each once taken. InitCardInfo keeps
 * a private copy of the numbers. BuildFinished marks a taken card -1 and hides its slot. A click
 * on a slot holding a positive number opens that card's description panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 桌面右侧的五张成就卡 (子物体 Develop0 - Develop4)，被拿走后隐藏
/// </summary>
public class Duel_PanelRightDevelop : MonoBehaviour
{
    private int[] develops = new int[0];

    public void InitCardInfo(int[] develops)
    {
        // Copied so that marking taken cards does not change the caller's array; null becomes an
        // empty array.
        this.develops = develops != null ? (int[])develops.Clone() : new int[0];
        for (int i = 0; i < 5; i++)
        {
            Transform slot = transform.Find("Develop" + i);
            if (slot == null)
                continue;
            // Only positive numbers are shown. Entries past the fifth are kept but never shown.
            bool show = i < this.develops.Length && this.develops[i] > 0;
            slot.gameObject.SetActive(show);
            Image image = slot.GetComponent<Image>();
            if (show && image != null)
                image.sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteDevelop(this.develops[i]);
        }
    }

    public void BuildFinished(int cardNo)
    {
        for (int i = 0; i < develops.Length; i++)
        {
            if (develops[i] == cardNo)
            {
                develops[i] = -1;
                Transform slot = transform.Find("Develop" + i);
                if (slot != null)
                    slot.gameObject.SetActive(false);
            }
        }
    }

    public int[] GetDevelops()
    {
        return develops;
    }

    // 点击成就卡：查看说明
    public void OnClick_Develop(int index)
    {
        if (index < 0 || index >= develops.Length || develops[index] <= 0)
            return;
        Transform panel = GameObject.Find("/Canvas").transform.Find("PanelSeeDevelopCard");
        if (panel != null)
            panel.GetComponent<Duel_PanelSeeDevelopCard>().ShowDevelopCard(develops[index]);
    }
}
