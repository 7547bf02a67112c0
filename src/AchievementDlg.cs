/*
 * Lists the user's achievements and lets finished ones be claimed. Enabling the panel asks the
 * server for the list. Refresh rebuilds the rows from whatever list NetManager's user data holds
 * at that moment. Each row's button calls OnClick_Award with that row's index, and OnClick_Award
 * checks the same list locally before asking the server to grant the award.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 大厅成就（Canvas/Achievement）：GetAllUserAchievement 列出成就与进度，完成的可领奖（ActiveAchievement）。
/// 列表项由 Content 下隐藏的 AchievementTemplate 复制（TextName、TextDesc、TextProgress、ButtonAward/Text）。
/// </summary>
public class AchievementDlg : MonoBehaviour
{
    void OnEnable()
    {
        WebSendMessage.Instance().SendGetAllUserAchievementService();
    }

    public void OnClick_Return()
    {
        gameObject.SetActive(false);
        // Return hides this panel and shows Hall and HallBottom again, both looked up by name
        // under the Canvas object.
        Transform canvas = GameObject.Find("Canvas").transform;
        canvas.Find("Hall").gameObject.SetActive(true);
        canvas.Find("HallBottom").gameObject.SetActive(true);
    }

    public void OnClick_Award(int index)
    {
        List<AchievementItemData> list = NetManager.Instance().userData.achievementItemDataList;
        // Indexes outside the current list are ignored without any message.
        if (index < 0 || index >= list.Count)
        {
            return;
        }
        if (!list[index].isfinished)
        {
            CommonFunc.ShowMessage("成就未完成", 0f, null);
            return;
        }
        if (list[index].isaward)
        {
            CommonFunc.ShowMessage("奖励已领取", 0f, null);
            return;
        }
        WebSendMessage.Instance().SendActiveAchievementService(list[index].achievementid);
    }

    public void Refresh()
    {
        List<AchievementItemData> list = NetManager.Instance().userData.achievementItemDataList;
        Transform template = transform.Find("ImageBg/ScrollRect/Viewport/Content/AchievementTemplate");
        CommonFunc.FillList(template, list.Count, (item, index) =>
        {
            AchievementItemData data = list[index];
            item.name = "Achievement" + data.achievementid;
            item.transform.Find("TextName").GetComponent<Text>().text = data.name;
            item.transform.Find("TextDesc").GetComponent<Text>().text = data.description;
            item.transform.Find("TextProgress").GetComponent<Text>().text = string.Format("{0}/{1}", data.nownum, data.asknum);
            // Claimed takes priority over finished, so a claimed achievement shows 已领取 even though
            // it is also finished.
            item.transform.Find("ButtonAward/Text").GetComponent<Text>().text = data.isaward ? "已领取" : (data.isfinished ? "领取" : "未完成");
            // The lambda captures this callback's own index parameter, so each row's button claims
            // its own entry.
            item.transform.Find("ButtonAward").GetComponent<Button>().onClick.AddListener(() => OnClick_Award(index));
        });
    }
}
