/*
 * Opens a web page dialog that has no embedded browser. CreatWebView refuses an empty url with a
 * message; otherwise it instantiates the prefab under parent, hands it the url, title and calling
 * panel, and hides that panel. Start then fills the TextTitle and TextUrl labels. OnClick_Return
 * undoes the landscape setup when isForceLandscape is set, shows the calling panel again and
 * destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 网页窗口：视频介绍、规则说明等网页。电脑版本没有内嵌浏览器，窗口记下网址和标题，显示在 TextTitle / TextUrl 上。
/// </summary>
public class WebViewDlg_New : MonoBehaviour
{
    /// <summary>
    /// 横屏播放的视频（网址带 landscape=1）打开前置为 true，关闭时恢复竖屏。
    /// </summary>
    public static bool isForceLandscape = false;

    public string Url;
    public string Title;
    public Transform transCall;

    void Start()
    {
        Transform title = transform.Find("TextTitle");
        if (title != null && Title != null)
        {
            title.GetComponent<Text>().text = Title;
        }
        Transform url = transform.Find("TextUrl");
        if (url != null)
        {
            url.GetComponent<Text>().text = Url;
        }
        Debug.Log("WebView: " + Title + " " + Url);
    }

    public void OnClick_Return()
    {
        if (isForceLandscape)
        {
            // The flag is cleared first, so a later dialog returns to portrait only if the flag is
            // set again; 750 by 1334 is the portrait reference resolution.
            isForceLandscape = false;
            CanvasScaler scaler = transform.root.GetComponent<CanvasScaler>();
            if (scaler != null)
            {
                scaler.referenceResolution = new Vector2(750, 1334);
            }
            SysInfo.SetLastScreenOrientation();
        }
        if (transCall != null)
        {
            transCall.gameObject.SetActive(true);
        }
        Destroy(gameObject);
    }

    public static void CreatWebView(Transform transCall, string url, string title, GameObject prefab, Transform parent)
    {
        if (string.IsNullOrEmpty(url))
        {
            CommonFunc.ShowMessage("未获取到链接，请退出重试", 0f, null);
            return;
        }
        GameObject webView = Instantiate(prefab);
        webView.name = "WebViewDlg";
        WebViewDlg_New dlg = webView.GetComponent<WebViewDlg_New>();
        // These fields are set right after Instantiate, before Start runs, so Start already sees
        // them when it fills the labels.
        dlg.Url = url;
        dlg.Title = title;
        dlg.transCall = transCall;
        webView.transform.SetParent(parent, false);
        if (transCall != null)
        {
            transCall.gameObject.SetActive(false);
        }
    }
}
