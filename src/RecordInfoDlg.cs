/*
 * Lists the user's game records page by page and lets a record be bought for replay. Opening the
 * panel restarts at page 1 and requests both the cost items and that page. Refresh stores the page
 * numbers it is given and rebuilds the rows from userData.recordItemDataList.
 */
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
        // page moves forward only when Refresh is called with the new number, not here.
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
        // The price check uses the cost held in userData; the purchase itself is left to the
        // BuyGameReport request.
        if (userData.diamond < userData.buyRecordDiamondCost)
        {
            CommonFunc.ShowMessage("宝石不足", 0f, null);
            return;
        }
        WebSendMessage.Instance().SendBuyGameReport(userData.recordItemDataList[index].recordID);
    }

    public void Refresh(int page, int totalPage)
    {
        // A page of 0 or less is stored as 1.
        this.page = Math.Max(page, 1);
        this.totalPage = totalPage;
        List<RecordItemData> list = NetManager.Instance().userData.recordItemDataList;
        Transform template = transform.Find("ImageBG/ScrollRect/Viewport/Content/RecordTemplate");
        CommonFunc.FillList(template, list.Count, (item, index) =>
        {
            RecordItemData record = list[index];
            item.name = "Record" + index;
            // dateTime is Unix time in milliseconds and is shown in the device's local time zone.
            DateTime time = DateTimeOffset.FromUnixTimeMilliseconds(record.dateTime).LocalDateTime;
            item.transform.Find("TextDate").GetComponent<Text>().text = time.ToString("yyyy-MM-dd HH:mm");
            List<string> players = new List<string>();
            foreach (RecordPlayerData player in record.recordPlayerList)
            {
                // Each player reads like "name(胜) 12分", with the win mark only for winners, and
                // entries are joined by two spaces.
                players.Add(string.Format("{0}{1} {2}分", player.nickname, player.iswin ? "(胜)" : string.Empty, player.score));
            }
            item.transform.Find("TextPlayers").GetComponent<Text>().text = string.Join("  ", players.ToArray());
            item.transform.Find("ButtonReplay").GetComponent<Button>().onClick.AddListener(() => OnClick_Replay(index));
        });
    }
}
