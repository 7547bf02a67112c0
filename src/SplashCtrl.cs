/*
 * Splash scene that moves on to the Login scene as soon as it starts, plus a static handler for
 * push payloads. HandlePushData clears the stored push in user data before acting, then picks an
 * action from the string pushtype.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 启动画面（"Splash" 场景）：显示后进入主界面；登录时带来的推送由 HandlePushData 处理。
/// </summary>
public class SplashCtrl : MonoBehaviour
{
    void Start()
    {
        SceneManager.LoadScene("Login");
    }

    /// <summary>
    /// 推送：pushtype 1 邀请进房间，2 打开网页，其他只显示 alert。处理后清空。
    /// </summary>
    public static void HandlePushData(PushData data)
    {
        if (data == null)
        {
            return;
        }
        // Cleared before the switch, so it is cleared even when no branch ends up showing
        // anything.
        NetManager.Instance().userData.pushData = null;
        int gameid, roomid, inviteid;
        switch (data.pushtype)
        {
            case "1":
                // A failed parse leaves that id at 0.
                int.TryParse(data.gameid, out gameid);
                int.TryParse(data.roomid, out roomid);
                int.TryParse(data.inviteid, out inviteid);
                // Uses UIRootManager when one exists; otherwise it loads the invite prefab itself,
                // but only if an object named Canvas is found, else the invite is dropped.
                if (UIRootManager.Instance != null)
                {
                    UIRootManager.Instance.CreatReceiveInviteDlg(data.fromnick, data.password, gameid, roomid, inviteid);
                }
                else if (GameObject.Find("Canvas") != null)
                {
                    GameObject prefab = Resources.Load("Prefabs/UI/ReceiveInviteDlg") as GameObject;
                    ReceiveInviteDlg.CreatHallReceiveInviteDlg(prefab, data.fromnick, data.password, gameid, roomid, inviteid);
                }
                break;
            case "2":
                // Web pages open only through UIRootManager; without it this push does nothing.
                if (UIRootManager.Instance != null)
                {
                    UIRootManager.Instance.CreatWebView(UIRootManager.Instance.transMainPanel, data.url, data.title);
                }
                break;
            default:
                if (!string.IsNullOrEmpty(data.alert))
                {
                    CommonFunc.ShowMessage(data.alert, 0f, null);
                }
                break;
        }
    }
}
