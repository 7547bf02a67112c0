/*
 * Lists a player's wonders in child slots named by position and marks them built. Init hides every
 * child and clears the list. AddWondersCard fills the next slot for each new number, so a wonder's
 * slot index is its place in the list. BuildFinished and clicks both use that index to find the
 * slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 玩家的四张奇观卡 (子物体 Wonder0 - Wonder3，建造后显示 Wonder{i}/Built)
/// </summary>
public class Duel_PanelPlayerWondersCard : MonoBehaviour
{
    private bool isSelf;
    private List<int> wonderNos = new List<int>();

    public void Init(bool isSelf)
    {
        this.isSelf = isSelf;
        wonderNos.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void AddWondersCard(int[] nos)
    {
        foreach (int no in nos)
        {
            // Duplicates are skipped so slot numbers stay in step with list positions.
            if (wonderNos.Contains(no))
                continue;
            wonderNos.Add(no);
            Transform slot = transform.Find("Wonder" + (wonderNos.Count - 1));
            // A number past the last slot is still recorded but no slot is shown for it.
            if (slot == null)
                continue;
            slot.gameObject.SetActive(true);
            Image image = slot.GetComponent<Image>();
            if (image != null)
                image.sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteWonderCard(no);
            Transform built = slot.Find("Built");
            if (built != null)
                built.gameObject.SetActive(false);
        }
    }

    public Vector3 GetSlotPosition(int index)
    {
        Transform slot = transform.Find("Wonder" + index);
        return slot != null ? slot.position : transform.position;
    }

    public void BuildFinished(Duel_WonderCardBean bean)
    {
        // A wonder not in the list gives -1; no Wonder-1 child is found, and nothing changes.
        int index = wonderNos.IndexOf(bean.cardNo);
        Transform slot = transform.Find("Wonder" + index);
        if (slot != null && slot.Find("Built") != null)
        {
            slot.Find("Built").gameObject.SetActive(bean.isBuilt);
        }
    }

    public List<int> GetWonderNos()
    {
        return wonderNos;
    }

    // 点击奇观卡：查看或建造
    public void OnClick_Wonder(int index)
    {
        if (index < 0 || index >= wonderNos.Count)
            return;
        Duel_Game.Instance().panelSeeOrBuildWonderCard.Show(wonderNos[index], isSelf);
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }
}
