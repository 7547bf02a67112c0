/*
 * Represents a row in the title list. ScrollCellIndex fills it from the title list at an index and
 * marks it checked when its id equals the dialog's chosen id. Clicking toggles that choice after
 * clearing every visible row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// 显示称号时
public class TitleItem : MonoBehaviour
{
    [SerializeField] private Text textName;
    public Image imgBtn;
    public bool checkOn;

    private int id = -200;

    public void OnClick_Choose()
    {
        // 选择后需要先把所有的按钮设置为off，再更改层级
        GameObject dlg = GameObject.Find("Canvas/TitleOption");
        TitleDlg titleDlg = dlg.GetComponent<TitleDlg>();
        // The state is read before the loop resets every row, this one included; otherwise a
        // second click could not tell that it was already on.
        bool wasOn = checkOn;
        Transform content = dlg.transform.Find("Loop Vertical Scroll Rect/Content");
        for (int i = 0; i < content.childCount; ++i)
        {
            Transform child = content.GetChild(i);
            TitleItem titleItem = child.GetComponent<TitleItem>();
            titleItem.imgBtn.sprite = titleDlg.btnOff;
            titleItem.checkOn = false;
        }

        if (!wasOn)
        {
            checkOn = true;
            titleDlg.id = id;
            imgBtn.sprite = titleDlg.btnOn;
        }
        else
        {
            checkOn = false;
            // Unchoosing writes -1 rather than the -100 start value, so Confirm still sends a
            // request.
            titleDlg.id = -1;
            imgBtn.sprite = titleDlg.btnOff;
        }
    }

    // 当暂时挪到可见区域，但还不需要刷新时
    private void ScrollCellIndex(int idx)
    {
        GameObject dlg = GameObject.Find("Canvas/TitleOption");
        TitleDlg titleDlg = dlg.GetComponent<TitleDlg>();

        List<TitleItemData> lstData = NetManager.Instance().userData.titleItemDataList;
        // Indices past the end of the list leave the row unchanged.
        if (idx >= lstData.Count)
            return;

        id = lstData[idx].id;
        // Id -1 is shown with the fixed no-title label.
        if (id == -1)
        {
            textName.text = "无";
        }
        else
        {
            textName.text = lstData[idx].title;
        }

        if (id == titleDlg.id)
        {
            checkOn = true;
        }else
        {
            checkOn = false;
        }
        if (checkOn)
        {
            imgBtn.sprite = titleDlg.btnOn;
        }
        else
        {
            imgBtn.sprite = titleDlg.btnOff;
        }
    }
}
