/*
 * Lets the user pick a title to wear. Opening the dialog asks the server for all titles;
 * AfterTitleList then calls Refresh, which marks the title currently worn and builds one row per
 * title. Clicks only move the check mark. Confirm sends the choice and hides the dialog, and
 * AfterActiveTitle destroys it and updates the personal page. Both static hooks find the dialog
 * under transPopWindow by its name, "SetTitle".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 主界面个人页的称号选择（大厅里的是 TitleDlg）：列出已获得的称号，选中后 ActiveUserHonor 佩戴。
/// 列表项由 Content 下隐藏的 TitleTemplate 复制（Text + Button + ImageCheck）。
/// </summary>
public class SetTitleDlg : MonoBehaviour
{
    /// <summary>
    /// -100 未选择；-1 不佩戴称号
    /// </summary>
    public int id = -100;
    string strActiveTitle;

    void OnEnable()
    {
        WebSendMessage.Instance().SendGetAllUserHonorService();
    }

    public void Refresh()
    {
        List<TitleItemData> lstData = NetManager.Instance().userData.titleItemDataList;
        strActiveTitle = NetManager.Instance().userData.title;
        id = -100;
        // The worn title is matched by its text; with no match, id stays -100.
        for (int i = 0; i < lstData.Count; ++i)
        {
            if (lstData[i].title == strActiveTitle)
            {
                id = lstData[i].id;
                break;
            }
        }

        Transform template = transform.Find("ImageBG/ScrollRect/Viewport/Content/TitleTemplate");
        CommonFunc.FillList(template, lstData.Count, (item, i) =>
        {
            TitleItemData data = lstData[i];
            // Rows are named by title id so that RefreshChecks can find them again.
            item.name = "Title" + data.id;
            item.transform.Find("Text").GetComponent<Text>().text = data.id == -1 ? "无" : data.title;
            int itemId = data.id;
            item.GetComponent<Button>().onClick.AddListener(() => OnClick_Choose(itemId));
        });
        RefreshChecks();
    }

    void RefreshChecks()
    {
        Transform content = transform.Find("ImageBG/ScrollRect/Viewport/Content");
        foreach (TitleItemData data in NetManager.Instance().userData.titleItemDataList)
        {
            Transform item = content.Find("Title" + data.id);
            if (item != null)
            {
                // Only rows whose id equals the selection show a check, so no row is checked while
                // id is -100.
                item.Find("ImageCheck").gameObject.SetActive(data.id == id);
            }
        }
    }

    /// <summary>
    /// 再次点击已选中的称号即取消（不佩戴）
    /// </summary>
    public void OnClick_Choose(int titleId)
    {
        // For example, with 5 selected, clicking 5 gives -1 and clicking 7 gives 7.
        id = (id == titleId) ? -1 : titleId;
        RefreshChecks();
    }

    public void OnClick_Close()
    {
        Destroy(gameObject);
    }

    public void OnClick_Confirm()
    {
        // Nothing was chosen, so the dialog closes without a request.
        if (id == -100)
        {
            OnClick_Close();
            return;
        }
        strActiveTitle = string.Empty;
        foreach (TitleItemData data in NetManager.Instance().userData.titleItemDataList)
        {
            // For -1 the local title stays empty, even if a row uses id -1.
            if (data.id == id && id != -1)
            {
                strActiveTitle = data.title;
            }
        }
        WebSendMessage.Instance().SendActiveUserHonorService(id);
        // The dialog is only hidden here; AfterActiveTitle destroys it after ActiveUserHonor
        // succeeds.
        gameObject.SetActive(false);
    }

    public string GetLocalActiveTitle()
    {
        return strActiveTitle;
    }

    /// <summary>
    /// GetAllUserHonor 回复后（titleItemDataList 已填好）刷新主界面的称号窗口
    /// </summary>
    public static void AfterTitleList()
    {
        SetTitleDlg dlg = Find();
        // An inactive dialog, such as one already hidden by Confirm, is not refreshed.
        if (dlg != null && dlg.gameObject.activeSelf)
        {
            dlg.Refresh();
        }
    }

    /// <summary>
    /// ActiveUserHonor 成功（userData.title 已更新）：关闭窗口，刷新个人页的称号
    /// </summary>
    public static void AfterActiveTitle()
    {
        SetTitleDlg dlg = Find();
        if (dlg != null)
        {
            Destroy(dlg.gameObject);
        }
        if (UIRootManager.Instance != null)
        {
            Transform title = UIRootManager.Instance.transMainPanel.Find("UpPanel/Personal/NavigationBar/PersonalData/ImageBG/UserInfo/ButtonTitle/Text");
            if (title != null)
            {
                string strTitle = NetManager.Instance().userData.title;
                title.GetComponent<Text>().text = string.IsNullOrEmpty(strTitle) ? "未获得称号" : strTitle;
            }
        }
        CommonFunc.ShowMessage("称号设置成功", 0f, null);
    }

    static SetTitleDlg Find()
    {
        if (UIRootManager.Instance == null)
        {
            return null;
        }
        Transform t = UIRootManager.Instance.transPopWindow.Find("SetTitle");
        return t != null ? t.GetComponent<SetTitleDlg>() : null;
    }

    internal static void CreatSetTitle(Transform transParent, GameObject prefab)
    {
        Transform old = transParent.Find("SetTitle");
        if (old != null)
        {
            // DestroyImmediate removes the old window at once, so Find cannot return it in place
            // of the new one; Destroy would leave it in place until the end of the frame.
            DestroyImmediate(old.gameObject);
        }
        GameObject go = Instantiate(prefab);
        go.name = "SetTitle";
        go.transform.SetParent(transParent, false);
    }
}
