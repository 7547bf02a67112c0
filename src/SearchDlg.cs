/*
 * Searches lists already held in userData by case-insensitive substring. Results are stored in
 * userData.searchGameList or searchInfoList in the same order as the names shown, so a result
 * button's index finds its item there. The main panel stays hidden while the dialog exists and is
 * shown again when the user leaves through Return or a game result.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 搜索：type 1 搜游戏（百科和对战列表），type 2 搜资讯。结果由 Content 下隐藏的 ResultTemplate 复制（Text + Button）。
/// </summary>
public class SearchDlg : MonoBehaviour
{
    int type = 1;
    Transform transMainPanel;

    public void OnClick_Search()
    {
        // The key is trimmed, so input of only spaces counts as empty.
        string key = transform.Find("NavigationBar/InputField").GetComponent<InputField>().text.Trim();
        if (key.Length == 0)
        {
            CommonFunc.ShowMessage("搜索内容不能为空", 0f, null);
            return;
        }
        UserData userData = NetManager.Instance().userData;
        List<string> names = new List<string>();
        if (type == 1)
        {
            userData.searchGameList.Clear();
            // Encyclopedia entries come before fight entries, so when a game is in both lists the
            // encyclopedia copy is the one kept.
            List<GameItemData> all = new List<GameItemData>(userData.encyclopediaList);
            all.AddRange(userData.fightList);
            foreach (GameItemData item in all)
            {
                // Skipping ids already found keeps each game once in the results.
                if (userData.searchGameList.Exists(x => x.id == item.id))
                    continue;
                if (Match(item.gameNameCh, key) || Match(item.gameNameEn, key))
                {
                    userData.searchGameList.Add(item);
                    names.Add(item.gameNameCh);
                }
            }
        }
        else
        {
            userData.searchInfoList.Clear();
            foreach (InfoItemData item in userData.infoList)
            {
                if (Match(item.infoTitle, key))
                {
                    userData.searchInfoList.Add(item);
                    names.Add(item.infoTitle);
                }
            }
        }
        ShowResult(names);
        if (names.Count == 0)
        {
            CommonFunc.ShowMessage("未检索到数据", 0f, null);
        }
    }

    static bool Match(string text, string key)
    {
        // Null or empty text never matches; for example, key "abc" matches "xABCx".
        return !string.IsNullOrEmpty(text) && text.IndexOf(key, System.StringComparison.OrdinalIgnoreCase) >= 0;
    }

    void ShowResult(List<string> names)
    {
        Transform template = transform.Find("ScrollRect/Viewport/Content/ResultTemplate");
        CommonFunc.FillList(template, names.Count, (item, index) =>
        {
            item.name = "Result" + index;
            item.transform.Find("Text").GetComponent<Text>().text = names[index];
            item.GetComponent<Button>().onClick.AddListener(() => OnClick_Result(index));
        });
    }

    /// <summary>
    /// 游戏结果打开详情页；资讯结果打开网页
    /// </summary>
    public void OnClick_Result(int index)
    {
        UserData userData = NetManager.Instance().userData;
        if (type == 1)
        {
            // Indexes beyond the stored results are ignored.
            if (index >= userData.searchGameList.Count)
                return;
            userData.DescribeData = userData.searchGameList[index];
            transMainPanel.gameObject.SetActive(true);
            Destroy(gameObject);
            UIRootManager.Instance.CreatGameDetailsDlg();
        }
        else
        {
            if (index >= userData.searchInfoList.Count)
                return;
            InfoItemData info = userData.searchInfoList[index];
            // Info results open the web view over this dialog and leave both this dialog and the
            // hidden main panel as they are.
            UIRootManager.Instance.CreatWebView(transform, info.infoUrl, info.infoTitle);
        }
    }

    public void OnClick_Return()
    {
        transMainPanel.gameObject.SetActive(true);
        Destroy(gameObject);
    }

    internal static void CreatSearchDlg(Transform transMainPanel, Transform transParent, GameObject prefab, int type)
    {
        GameObject go = Instantiate(prefab);
        go.name = "SearchDlg";
        SearchDlg dlg = go.GetComponent<SearchDlg>();
        dlg.type = type;
        dlg.transMainPanel = transMainPanel;
        go.transform.SetParent(transParent, false);
        // Hiding the caller's panel pairs with OnClick_Return and game results, which show it
        // again.
        transMainPanel.gameObject.SetActive(false);
    }
}
