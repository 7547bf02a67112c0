/*
 * Shows one of three leaderboards. A button stores the chosen type and asks the web service for
 * that ranking. Refresh reads the userData list for the stored type and rebuilds the rows from the
 * template.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 大厅排行榜（Canvas/Rank）：战力、魅力、积分三种排行，GetGameSortedListService 取当前游戏的排行。
/// 列表项由 Content 下隐藏的 RankTemplate 复制（TextRank、TextName、TextValue）。
/// </summary>
public class RankDlg : MonoBehaviour
{
    RankType curType = RankType.Power;

    public void SendFreshRankList(RankType type)
    {
        // The type is saved before the request, so a later Refresh reads the list for this ranking
        // and not the previous one.
        curType = type;
        WebSendMessage.Instance().SendGetGameSortedListService((int)type);
    }

    public void OnClick_Power()
    {
        SendFreshRankList(RankType.Power);
    }

    public void OnClick_Meili()
    {
        SendFreshRankList(RankType.Meili);
    }

    public void OnClick_Score()
    {
        SendFreshRankList(RankType.Score);
    }

    public void OnClick_Return()
    {
        Transform hallBottom = GameObject.Find("Canvas").transform.Find("HallBottom");
        hallBottom.gameObject.SetActive(true);
        hallBottom.GetComponent<HallBottomDlg>().OnClick_Main();
    }

    List<RankItemData> GetList(RankType type)
    {
        UserData userData = NetManager.Instance().userData;
        switch (type)
        {
            case RankType.Meili:
                return userData.meiliRankItemDataList;
            case RankType.Score:
                return userData.scoreRankItemDataList;
            // Power and any value outside the enum both use the battle-info list.
            default:
                return userData.battleInfoRankItemDataList;
        }
    }

    public void Refresh()
    {
        List<RankItemData> list = GetList(curType);
        Transform template = transform.Find("ScrollRect/Viewport/Content/RankTemplate");
        CommonFunc.FillList(template, list.Count, (item, i) =>
        {
            // Ranks are 1-based in both the row name and the text; the third entry becomes Rank3
            // and shows 3.
            item.name = "Rank" + (i + 1);
            item.transform.Find("TextRank").GetComponent<Text>().text = (i + 1).ToString();
            item.transform.Find("TextName").GetComponent<Text>().text = list[i].nickname;
            item.transform.Find("TextValue").GetComponent<Text>().text = list[i].value.ToString();
        });
    }
}
