/*
 * Lives for the whole application as a single persistent object and handles app pause and resume,
 * ShareSDK sharing and community SDK login callbacks. Pausing tells the server the user is
 * inactive and disconnects; resuming reports active and rechecks both network clients. Share
 * results show a message, and a successful share also requests the share reward.
 */
using System.Collections;
using cn.sharesdk.unity3d;
using UnityEngine;

/// <summary>
/// 全局监听（GlobalListener）：分享、社群 SDK 回调、应用切到后台/回到前台时的连接处理
/// </summary>
public class GlobalListener : MonoBehaviour
{
    private static GlobalListener instance = null;

    public ShareSDK sharesdk;

    void Awake()
    {
        // The first instance survives scene loads; duplicates created by later scenes destroy
        // themselves.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
    }

    void OnApplicationPause(bool pause)
    {
        // Users with no positive user id are skipped, so nothing is reported or disconnected.
        if (NetManager.Instance().userData.userid <= 0)
        {
            return;
        }
        if (WebSendMessage.Instance() != null)
        {
            WebSendMessage.Instance().SendChangeActiveService(pause);
        }
        // Pausing disconnects; resuming rechecks both clients, the notification client first.
        if (pause)
        {
            NetManager.Instance().DisconnectFromPause();
        }
        else
        {
            NetManager.Instance().CheckNotificationClient();
            NetManager.Instance().CheckClient();
        }
    }

    #region 分享
    public void ShareSDK_Invite()
    {
        ShareContent content = new ShareContent();
        content.SetTitle("一起来玩桌游吧");
        content.SetText(string.Format("快来和我一起玩{0}吧！", CommonFunc.GetCurGameChineseName()));
        content.SetUrl(NetManager.Instance().systemConfigData.officialWebsite);
        content.SetShareType(ContentType.Webpage);
        Share(content);
    }

    public void ShareSDK_ShareScore()
    {
        ShareContent content = new ShareContent();
        content.SetTitle("我的战绩");
        content.SetText(string.Format("我刚刚完成了一局{0}，快来挑战我吧！", CommonFunc.GetCurGameChineseName()));
        content.SetUrl(NetManager.Instance().systemConfigData.officialWebsite);
        content.SetShareType(ContentType.Webpage);
        Share(content);
    }

    private void Share(ShareContent content)
    {
        // Without a ShareSDK reference assigned, sharing stops with a message.
        if (sharesdk == null)
        {
            CommonFunc.ShowMessage("分享服务不可用", 0f, null);
            return;
        }
        // The handler is reassigned on every share so each result reaches this object.
        sharesdk.shareHandler = OnShareResultHandler;
        sharesdk.ShowPlatformList(null, content, 100, 100);
    }

    private void OnShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            CommonFunc.ShowMessage("分享成功", 0f, null);
            WebSendMessage.Instance().SendShareRewardService();
        }
        else if (state == ResponseState.Fail)
        {
            // Shows the SDK's error_msg when the result carries one, otherwise a generic failure
            // text.
            CommonFunc.ShowMessage(result != null && result["error_msg"] != null ? result["error_msg"].ToString() : "分享失败", 0f, null);
        }
        else if (state == ResponseState.Cancel)
        {
            CommonFunc.ShowMessage("取消分享", 0f, null);
        }
    }
    #endregion

    #region 社群SDK
    public static void GangSDKLoginSuccessCallback()
    {
        // InviteDlg checks this flag before showing community friends.
        NetManager.Instance().userData.isGangSDKInit = true;
    }

    public static void GangSDKLoginFailureCallback()
    {
        NetManager.Instance().userData.isGangSDKInit = false;
        Debug.Log("GangSDK login failed");
    }

    public static void InitGangCallBack()
    {
    }
    #endregion
}
