/*
 * Runs the title picker. Each enable requests the user's titles, Refresh maps the active title
 * text to its id and sizes the scroll list, and TitleItem rows write the chosen id into id.
 * Confirm closes the dialog and sends the chosen id.
 */
using SG;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TitleDlg : MonoBehaviour
{

    public Sprite btnOn;
    public Sprite btnOff;
    /// <summary>
    /// -100 means no row has been chosen; TitleItem writes -1 when a row is unchosen.
    /// </summary>
    public int id = -100;
    private string strActiveTitle;
    public string GetLocalActiveTitle()
    {
        return strActiveTitle;
    }

    public void OnEnable()
    {
        WebSendMessage.Instance().SendGetAllUserHonorService();
    }

    public void Refresh()
    {
        List<TitleItemData> lstData = NetManager.Instance().userData.titleItemDataList;

        // 在获取称号列表后再获取，才不至于称号1000
        strActiveTitle = NetManager.Instance().userData.title;
        for (int i = 0; i < lstData.Count; ++i)
        {
            if (lstData[i].title == strActiveTitle)
            {
                id = lstData[i].id;
                break;
            }        
        }

        // data刷新由该脚本提交给scrollview
        // 而data初始化是需要确定是有几个data，之后的item初始化才能刷新
        Transform tfScrollview = transform.Find("Loop Vertical Scroll Rect");
        // totalCount must be set before the scroll view refreshes, since the rows are built from
        // it.
        tfScrollview.GetComponent<LoopVerticalScrollRect>().totalCount = lstData.Count;
        tfScrollview.GetComponent<SG.InitOnStart>().Refresh();
    }

    public void OnClick_Close()
    {
        gameObject.SetActive(false);
    }

    public void OnClick_Confirm()
    {
        // 此处称号确定时应该取消弹窗
        // 但不应该调用这个做实际的称号数据的修改
        // 应该是调用处去修复后，在调用这个方法
        OnClick_Close();
        // The dialog closes first, so with no choice it simply closes without sending a request.
        if (id == -100)
        {
            return;
        }
        List<TitleItemData> lstData = NetManager.Instance().userData.titleItemDataList;
        for (int i = 0; i < lstData.Count; ++i)
        {
            if (lstData[i].id == id)
            {
                strActiveTitle = lstData[i].title;
                break;
            }
        }

        WebSendMessage.Instance().SendActiveUserHonorService(id);
    }
}
