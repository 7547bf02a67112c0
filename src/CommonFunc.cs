/*
 * Static helpers for UI and game flow. Tips and confirm dialogs are built from bare GameObjects
 * under the object named "Canvas". Other helpers cover loading-dialog pass-throughs, game-id
 * checks, scene changes for ending a game or a replay, color and text helpers, screen-shape
 * queries and list rebuilding. Tips depend on MessageTip.Update to time out and call back. A
 * confirm dialog replaces any earlier one and destroys itself before running its button action.
 * Many helpers read or reset shared state on NetManager.Instance().
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 公共方法：提示、加载框、确认框、场景判断、游戏名称、屏幕信息
/// </summary>
public static class CommonFunc
{
    // 提示默认显示时长
    private const float DefaultMessageTime = 1.5f;
    // 文字截断时按此字号估算宽度
    private const float DefaultFontSize = 30f;

    #region 提示
    /// <summary>
    /// 显示提示，time 秒后消失（0 为默认时长），消失后调用 onDone
    /// </summary>
    public static void ShowMessage(string msg, float time = 0f, Action onDone = null)
    {
        Debug.Log("ShowMessage: " + msg);
        GameObject go = new GameObject("MessageTip");
        // With no object named Canvas, the tip stays at the scene root but still times out.
        GameObject canvas = GameObject.Find("Canvas");
        if (canvas != null)
        {
            go.transform.SetParent(canvas.transform, false);
            go.transform.SetAsLastSibling();
        }
        GameObject textGo = new GameObject("Text");
        textGo.transform.SetParent(go.transform, false);
        textGo.AddComponent<Text>().text = msg;

        MessageTip tip = go.AddComponent<MessageTip>();
        // A time of 0 or less uses the 1.5 s default: ShowMessage("x") lasts 1.5 s,
        // ShowMessage("x", 3f) lasts 3 s.
        tip.showTime = time > 0f ? time : DefaultMessageTime;
        tip.onDone = onDone;
    }
    #endregion

    #region 加载框
    public static void ShowLoadingDlg(LoadingDlg.ShowType type = LoadingDlg.ShowType.eNone)
    {
        LoadingDlg.Show(type);
    }

    public static void CloseLoadingDlg(LoadingDlg.ShowType type = LoadingDlg.ShowType.eNone)
    {
        LoadingDlg.Close(type);
    }
    #endregion

    #region 断线确认框
    /// <summary>
    /// 账号在其他地方登录：只有确定按钮，确定后回到登录界面（游客）
    /// </summary>
    public static void ShowOnlyEnsureDlg()
    {
        CloseLoadingDlg(LoadingDlg.ShowType.eNone);
        CreateEnsureDlg("您的账号已在其他地方登录", "确定", () =>
        {
            // Clients and user data are reset before the Login scene loads.
            NetManager.Instance().ResetAllClient();
            NetManager.Instance().userData.ResetData();
            SceneManager.LoadScene("Login");
        }, null, null);
    }

    /// <summary>
    /// 网络断开：重新连接或取消
    /// </summary>
    public static void ShowEnsureDlg()
    {
        CloseLoadingDlg(LoadingDlg.ShowType.eNone);
        CreateEnsureDlg("网络连接已断开，是否重新连接？", "重新连接", () =>
        {
            // Reconnect checks the notification client, then the main client; cancel has a null
            // action and only closes the dialog.
            NetManager.Instance().CheckNotificationClient();
            NetManager.Instance().CheckClient();
        }, "取消", null);
    }

    private static void CreateEnsureDlg(string content, string confirmText, Action onConfirm, string cancelText, Action onCancel)
    {
        GameObject canvas = GameObject.Find("Canvas");
        if (canvas != null)
        {
            // Destroy is deferred to the end of the frame, so the old dialog still exists for the
            // rest of this frame next to the new one.
            Transform old = canvas.transform.Find("EnsureDlg");
            if (old != null)
            {
                UnityEngine.Object.Destroy(old.gameObject);
            }
        }
        GameObject dlg = new GameObject("EnsureDlg");
        if (canvas != null)
        {
            dlg.transform.SetParent(canvas.transform, false);
            dlg.transform.SetAsLastSibling();
        }
        GameObject textGo = new GameObject("Text");
        textGo.transform.SetParent(dlg.transform, false);
        textGo.AddComponent<Text>().text = content;

        AddEnsureButton(dlg, "ButtonConfirm", confirmText, onConfirm);
        // With a null cancelText only the confirm button is made, as in ShowOnlyEnsureDlg.
        if (cancelText != null)
        {
            AddEnsureButton(dlg, "ButtonCancel", cancelText, onCancel);
        }
    }

    private static void AddEnsureButton(GameObject dlg, string name, string label, Action onClick)
    {
        GameObject btnGo = new GameObject(name);
        btnGo.transform.SetParent(dlg.transform, false);
        Button btn = btnGo.AddComponent<Button>();
        GameObject textGo = new GameObject("Text");
        textGo.transform.SetParent(btnGo.transform, false);
        textGo.AddComponent<Text>().text = label;
        btn.onClick.AddListener(() =>
        {
            // The dialog is destroyed before the callback runs, and a null callback just closes
            // it.
            UnityEngine.Object.Destroy(dlg);
            if (onClick != null)
            {
                onClick();
            }
        });
    }
    #endregion

    #region 场景与游戏
    public static bool IsInGameScene()
    {
        string sceneName = SceneManager.GetActiveScene().name;
        // A game scene is named after a GameType member; any member but None matching the active
        // scene name returns true, e.g. a scene named Carcassonne.
        foreach (GameType type in Enum.GetValues(typeof(GameType)))
        {
            if (type != GameType.None && type.ToString() == sceneName)
            {
                return true;
            }
        }
        return false;
    }

    public static string GetChannel()
    {
        // Only Android asks AndroidTool; every other platform, iPhone included, reports "pc".
        if (Application.platform == RuntimePlatform.Android)
        {
            return AndroidTool.GetChannel();
        }
        return "pc";
    }

    public static string GetCurGameChineseName()
    {
        return GetGameChineseName(NetManager.Instance().userData.gameid);
    }

    public static string GetGameChineseName(int gameid)
    {
        // Any id not listed, None included, gives an empty string.
        switch ((GameType)gameid)
        {
            case GameType.Carcassonne:
                return "卡卡颂";
            case GameType.Manila:
                return "马尼拉";
            case GameType.Stones:
                return "石头计划";
            case GameType.Bricks:
                return "双城之战";
            case GameType.MrJack:
                return "杰克先生";
            case GameType.Duel:
                return "机械枭雄";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// 本客户端是否支持该游戏
    /// </summary>
    public static bool CompareGameType(int gameid)
    {
        // Accepts ids in the half-open range from Carcassonne up to, but not including, None.
        return gameid >= (int)GameType.Carcassonne && gameid < (int)GameType.None;
    }

    /// <summary>
    /// 在线对局结束：清除游戏状态，回到大厅的房间
    /// </summary>
    public static void FinishGame()
    {
        UserData userData = NetManager.Instance().userData;
        // The end and playing flags, ready status and recover flag are all cleared before the Hall
        // scene loads.
        userData.bIsGameEnd = false;
        userData.bIsPlaying = false;
        userData.ResetRoomMemberReadyStatus();
        NetManager.Instance().isInRecoverStatus = false;
        SceneManager.LoadScene("Hall");
    }

    /// <summary>
    /// 退出回放，回到打开回放的场景
    /// </summary>
    public static void ReturnSceneFromReplay()
    {
        // Recorded messages are cleared; bGoBackLogin is reset so the next replay returns to Hall
        // unless it is set again.
        NetManager.Instance().userData.replayNetMsgList.Clear();
        if (ReplayDlg.bGoBackLogin)
        {
            ReplayDlg.bGoBackLogin = false;
            SceneManager.LoadScene("Login");
        }
        else
        {
            SceneManager.LoadScene("Hall");
        }
    }

    /// <summary>
    /// 从头播放回放
    /// </summary>
    public static void ReplayStart()
    {
        // The SwitchScene fields must be set before the Switch scene loads: the target scene named
        // after the current GameType, the reset to run before loading, and a callback that starts
        // ReplayDlg in the loaded scene.
        SwitchScene.nextSceneName = ((GameType)NetManager.Instance().userData.gameid).ToString();
        SwitchScene.beforeLoadAction = NetManager.Instance().netRecvMsg.ResetBeforeLoadReplay;
        SwitchScene.completeAction = (op) =>
        {
            ReplayDlg replayDlg = UnityEngine.Object.FindObjectOfType<ReplayDlg>();
            if (replayDlg != null)
            {
                replayDlg.StartPlay();
            }
        };
        SceneManager.LoadScene("Switch");
    }

    /// <summary>
    /// 打开 parentPath 下的聊天界面 Chat
    /// </summary>
    public static void ShowChatDlg(string parentPath)
    {
        GameObject parent = GameObject.Find(parentPath);
        if (parent == null)
        {
            return;
        }
        // An existing Chat child is reused and the prefab is loaded only when none exists; either
        // way the chat is activated and made last sibling so it draws above the others.
        Transform chat = parent.transform.Find("Chat");
        if (chat == null)
        {
            GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Chat");
            GameObject go = UnityEngine.Object.Instantiate(prefab);
            go.name = "Chat";
            go.transform.SetParent(parent.transform, false);
            chat = go.transform;
        }
        chat.gameObject.SetActive(true);
        chat.SetAsLastSibling();
    }
    #endregion

    #region 颜色与文字
    /// <summary>
    /// "rrggbb" 或 "rrggbbaa"
    /// </summary>
    public static Color HexToColor(string hex)
    {
        // Example "ff000080": r 255, g 0, b 0, a 128, giving (1, 0, 0, about 0.502); with fewer
        // than six characters left after trimming, Substring throws.
        hex = hex.TrimStart('#');
        byte r = Convert.ToByte(hex.Substring(0, 2), 16);
        byte g = Convert.ToByte(hex.Substring(2, 2), 16);
        byte b = Convert.ToByte(hex.Substring(4, 2), 16);
        // Any string shorter than eight characters, seven included, gets full alpha.
        byte a = hex.Length >= 8 ? Convert.ToByte(hex.Substring(6, 2), 16) : (byte)255;
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    /// <summary>
    /// 战力颜色：白、绿、蓝、紫、橙
    /// </summary>
    public static Color GetColorByPower(int standings)
    {
        // Bands: below 1000 white, 1000–1499, 1500–1999, 2000–2499, then 2500 and up; e.g. 1500
        // lands in the third band.
        if (standings < 1000)
        {
            return Color.white;
        }
        if (standings < 1500)
        {
            return HexToColor("2edb4fff");
        }
        if (standings < 2000)
        {
            return HexToColor("2e9bdbff");
        }
        if (standings < 2500)
        {
            return HexToColor("b52edbff");
        }
        return HexToColor("db8a2eff");
    }

    /// <summary>
    /// 按文本框宽度截断文字，超出部分以 "..." 结尾
    /// </summary>
    public static string TruncateTextHorizontal(Text text, string content)
    {
        if (string.IsNullOrEmpty(content))
        {
            return content;
        }
        RectTransform rt = text.GetComponent<RectTransform>();
        // Without a RectTransform, or with a width of 0 or less, the content is returned
        // unchanged.
        float maxWidth = rt != null ? rt.rect.width : 0f;
        if (maxWidth <= 0f)
        {
            return content;
        }
        float width = 0f;
        for (int i = 0; i < content.Length; i++)
        {
            // Characters below 128 count as 15 and all others as 30. Example width 100,
            // "abcdefgh": the total reaches 105 at i = 6, so the result is "abcde...".
            width += content[i] < 128 ? DefaultFontSize / 2 : DefaultFontSize;
            if (width > maxWidth)
            {
                return content.Substring(0, Math.Max(0, i - 1)) + "...";
            }
        }
        return content;
    }
    #endregion

    #region 屏幕
    public static bool IsiPhoneX
    {
        get
        {
            // True only on the iPhone platform together with the aspect test below.
            return Application.platform == RuntimePlatform.IPhonePlayer && IsFullScreenDevice;
        }
    }

    /// <summary>
    /// 长宽比大于 1334/750 的全面屏
    /// </summary>
    public static bool IsFullScreenDevice
    {
        get
        {
            float longSide = Math.Max(Screen.width, Screen.height);
            float shortSide = Math.Min(Screen.width, Screen.height);
            // 1334/750 is about 1.7787, and the test adds 0.01. So 1920x1080 (1.7778) is false and
            // 2436x1125 (about 2.165) is true; a zero short side gives false.
            return shortSide > 0 && longSide / shortSide > 1334f / 750f + 0.01f;
        }
    }

    /// <summary>
    /// 短边与长边之比
    /// </summary>
    public static float ScreenScaler
    {
        get
        {
            float longSide = Math.Max(Screen.width, Screen.height);
            float shortSide = Math.Min(Screen.width, Screen.height);
            // Independent of orientation: 1920x1080 and 1080x1920 both give 0.5625.
            return longSide > 0 ? shortSide / longSide : 0f;
        }
    }

    public static bool IsPortrait()
    {
        // A square screen counts as portrait.
        return Screen.height >= Screen.width;
    }
    #endregion

    #region 列表
    /// <summary>
    /// 按模板行重建列表：清掉模板以外的行，复制出 count 行（已激活），逐行交给 fill(行, 序号) 填写
    /// </summary>
    public static void FillList(Transform template, int count, Action<GameObject, int> fill)
    {
        Transform content = template.parent;
        // Walks backwards because removing children shifts the indexes. SetParent(null) detaches
        // each row at once, since Destroy is deferred, so the template is left as the only child
        // before cloning.
        for (int i = content.childCount - 1; i >= 0; --i)
        {
            Transform child = content.GetChild(i);
            if (child != template)
            {
                child.SetParent(null);
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }
        for (int i = 0; i < count; ++i)
        {
            // Clones go under the same parent after the template; a count of 0 leaves only the
            // template.
            GameObject item = UnityEngine.Object.Instantiate(template.gameObject, content);
            item.SetActive(true);
            fill(item, i);
        }
    }
    #endregion
}

/// <summary>
/// 提示框：到时消失并调用回调
/// </summary>
public class MessageTip : MonoBehaviour
{
    /// <summary>
    /// showTime is in seconds; elapsed adds Time.deltaTime every frame until it reaches showTime.
    /// </summary>
    public float showTime;
    public Action onDone;
    private float elapsed;

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < showTime)
        {
            return;
        }
        // The callback is taken and cleared before destroying, then invoked, so it runs at most
        // once.
        Action done = onDone;
        onDone = null;
        Destroy(gameObject);
        if (done != null)
        {
            done();
        }
    }
}
