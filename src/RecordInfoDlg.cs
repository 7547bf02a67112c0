using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 大厅个人战绩（Canvas/RecordInfo）：GetUserGameRecordService 分页取战绩，BuyGameReport 购买录像后回放（看完回到这里）。
/// 列表项由 Content 下隐藏的 RecordTemplate 复制（TextDate、TextPlayers、ButtonReplay）。
/// </summary>
public class RecordInfoDlg : MonoBehaviour
{
    int page = 1;
    int totalPage = 1;

    void OnEnable()
    {
        page = 1;
        WebSendMessage.Instance().SendGetGameCostItems();
        WebSendMessage.Instance().SendGetUserGameRecordService(page);
    }

    public void OnClick_More()
    {
        if (page >= totalPage)
        {
            CommonFunc.ShowMessage("没有更多战绩了", 0f, null);
            return;
        }
        WebSendMessage.Instance().SendGetUserGameRecordService(page + 1);
    }

    public void OnClick_Return()
    {
        gameObject.SetActive(false);
        Transform canvas = GameObject.Find("Canvas").transform;
        canvas.Find("Personal").gameObject.SetActive(true);
    }

    public void OnClick_Replay(int index)
    {
        UserData userData = NetManager.Instance().userData;
        if (index < 0 || index >= userData.recordItemDataList.Count)
        {
            return;
        }
        if (userData.diamond < userData.buyRecordDiamondCost)
        {
            CommonFunc.ShowMessage("宝石不足", 0f, null);
            return;
        }
        WebSendMessage.Instance().SendBuyGameReport(userData.recordItemDataList[index].recordID);
    }

    public void Refresh(int page, int totalPage)
    {
        this.page = Math.Max(page, 1);
        this.totalPage = totalPage;
        List<RecordItemData> list = NetManager.Instance().userData.recordItemDataList;
        Transform content = transform.Find("ImageBG/ScrollRect/Viewport/Content");
        Transform template = content.Find("RecordTemplate");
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
            RecordItemData record = list[i];
            GameObject item = Instantiate(template.gameObject, content);
            item.name = "Record" + i;
            item.SetActive(true);
            DateTime time = DateTimeOffset.FromUnixTimeMilliseconds(record.dateTime).LocalDateTime;
            item.transform.Find("TextDate").GetComponent<Text>().text = time.ToString("yyyy-MM-dd HH:mm");
            List<string> players = new List<string>();
            foreach (RecordPlayerData player in record.recordPlayerList)
            {
                players.Add(string.Format("{0}{1} {2}分", player.nickname, player.iswin ? "(胜)" : string.Empty, player.score));
            }
            item.transform.Find("TextPlayers").GetComponent<Text>().text = string.Join("  ", players.ToArray());
            int index = i;
            item.transform.Find("ButtonReplay").GetComponent<Button>().onClick.AddListener(() => OnClick_Replay(index));
        }
    }
}
