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
        if (NetManager.Instance().userData.userid <= 0)
        {
            return;
        }
        if (WebSendMessage.Instance() != null)
        {
            WebSendMessage.Instance().SendChangeActiveService(pause);
        }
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
        CommonFunc.ShowMessage("电脑版本暂不支持分享！", 0f, null);
    }

    public void ShareSDK_ShareScore()
    {
        CommonFunc.ShowMessage("电脑版本暂不支持分享！", 0f, null);
    }
    #endregion

    #region 社群SDK
    public static void GangSDKLoginSuccessCallback()
    {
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
