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
            default:
                return userData.battleInfoRankItemDataList;
        }
    }

    public void Refresh()
    {
        List<RankItemData> list = GetList(curType);
        Transform content = transform.Find("ScrollRect/Viewport/Content");
        Transform template = content.Find("RankTemplate");
        for (int i = content.childCount - 1; i >= 0; --i)
        {
            Transform child = content.GetChild(i);
            if (child != template)
            {
                child.SetParent(null);
                Destroy(child.gameObject);
            }
        }
        for (int i = 0; i < list.Count; ++i)
        {
            GameObject item = Instantiate(template.gameObject, content);
            item.name = "Rank" + (i + 1);
            item.SetActive(true);
            item.transform.Find("TextRank").GetComponent<Text>().text = (i + 1).ToString();
            item.transform.Find("TextName").GetComponent<Text>().text = list[i].nickname;
            item.transform.Find("TextValue").GetComponent<Text>().text = list[i].value.ToString();
        }
    }
}
