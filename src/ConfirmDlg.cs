/*
 * General confirm dialog. CreatConfirmDlg instantiates the prefab under the pop-window layer,
 * stores the callback and sets the label text. Confirm destroys the dialog and then runs the
 * callback; cancel only destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 通用确认框：文字 + 确定/取消，确定时执行回调。
/// </summary>
public class ConfirmDlg : MonoBehaviour
{
    public delegate void ConfirmAction();

    ConfirmAction confirmAction;

    public void OnClick_Confirm()
    {
        Destroy(gameObject);
        // With a null callback, confirm only closes the dialog.
        if (confirmAction != null)
        {
            confirmAction();
        }
    }

    public void OnClick_Cancel()
    {
        Destroy(gameObject);
    }

    internal static void CreatConfirmDlg(GameObject prefab, string label, ConfirmAction callback)
    {
        GameObject go = Instantiate(prefab);
        go.name = "ConfirmDlg";
        go.transform.SetParent(UIRootManager.Instance.transPopWindow, false);
        ConfirmDlg dlg = go.GetComponent<ConfirmDlg>();
        dlg.confirmAction = callback;
        // If TextLabel is missing, the prefab's own text stays.
        Transform text = go.transform.Find("TextLabel");
        if (text != null)
        {
            text.GetComponent<Text>().text = label;
        }
    }
}
