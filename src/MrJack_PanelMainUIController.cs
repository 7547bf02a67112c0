/*
 * Acts as the root of the UI and holds one container object per layer, plus a debug panel. Awake
 * finds each container by child name. The lazily located Instance singleton gives other code
 * access; OnDestroy clears it so a later access searches again. AddUI and AddChild put prefab
 * instances into a layer, and the Show, Hide and GetLayer methods switch containers by UILayer
 * value. Start runs after Awake has filled the fields: it loads the default panel for the active
 * scene and hands three speak callbacks to the VoiceController on the parent object.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// 界面根节点,以图层类型区分
/// </summary>
public class MrJack_PanelMainUIController : UIControllerBase
{
    /// <summary>
    /// Lock object for the double-checked lookup in Instance, so only one caller searches for or
    /// creates UIMain.
    /// </summary>
    private static readonly object lockHelper = new object();
    //UI界面图层
    public GameObject PanelBackground;
    public GameObject PanelBottom;
    public GameObject PanelPopupTip;
    public GameObject PanelMask;
    public GameObject PanelCanoperate;
    public GameObject PanelPopupWindow;
    public GameObject PanelTop;
    public GameObject PanelDebug;
    public GameObject PanelToast;

    /// <summary>
    /// The speak button shows _sprSpeakOff when idle and _sprSpeakOn while speaking, as set by the
    /// voice callbacks below.
    /// </summary>
    [Space]
    //讲话btn
    public Button _speakBtn;
    //讲话图片
    public Sprite _sprSpeakOff;
    public Sprite _sprSpeakOn;
    private static MrJack_PanelMainUIController instance;

    /// <summary>
    /// 查找对象
    /// </summary>
    private void Awake()
    {
        // transform.Find returns null when a child is missing, and .gameObject then throws, so
        // every named child must exist under this object.
        PanelBackground = transform.Find("PanelBackground").gameObject;
        PanelBottom = transform.Find("PanelBottom").gameObject;
        PanelPopupTip = transform.Find("PanelPopupTip").gameObject;
        PanelMask = transform.Find("PanelMask").gameObject;
        PanelCanoperate = transform.Find("PanelCanoperate").gameObject;

        PanelPopupWindow = transform.Find("PanelPopupWindow").gameObject;
        PanelTop = transform.Find("PanelTop").gameObject;
        PanelDebug = transform.Find("PanelDebug").gameObject;
        PanelToast = transform.Find("PanelToast").gameObject;
    }

    /// <summary>
    /// Looks for an object named "UIMain", then "UIMain(Clone)", and only if neither exists
    /// instantiates the UIMain prefab. Then it reads the controller at Camera/Canvas/PanelMain
    /// under it. The null check is repeated inside the lock because another caller may have set
    /// instance while this one waited.
    /// </summary>
    public static MrJack_PanelMainUIController Instance
    {
        get
        {
            if (instance == null)
            {
                lock (lockHelper)
                {
                    if (instance == null)
                    {
                        GameObject go = GameObject.Find("UIMain");
                        if (go == null)
                        {
                            go = GameObject.Find("UIMain(Clone)");
                        }

                        if (go == null)
                        {
                            go = Instantiate(MrJack_GameResourcesManager.GetUIPrefab("UIMain"));
                        }
                        // Throws if the found or created object lacks that child path or the
                        // component.
                        instance = go.transform.Find("Camera/Canvas/PanelMain").GetComponent<MrJack_PanelMainUIController>();
                    }
                    return instance;
                }

            }
            else
            {
                return instance;
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // Runs before the voice setup, so the game panel exists before any speak callback can
        // reach the map's speak icons.
        InitDefaultPanel();

        //创建语音
        VoiceController voiceController = transform.parent.GetComponent<VoiceController>();
        // The VoiceController must sit on the parent object; it later calls back on speech start,
        // on speech stop, and with the playing user's id.
        voiceController.InitCallback(StartSpeakStatus, StopSpeakStatus, SetPlayIconVisible);
        _speakBtn.onClick.AddListener(OnClick_Speak);
    }

    /// <summary>
    /// 初始化默认界面
    /// </summary>
    void InitDefaultPanel()
    {
        // Only the "MrJack" scene gets a default panel; any other scene name adds nothing.
        switch (SceneManager.GetActiveScene().name)
        {
            case "MrJack":
                // Sibling index 1 puts the game panel second among the bottom layer's children.
                AddUI(MrJack_PanelMainUIController.UILayer.L_Bottom, "UIGamePanel", 1);
                // Finding by the name "UIGamePanel" works because AddChild renames the instance to
                // its prefab's name instead of keeping a "(Clone)" suffix.
                MrJack_GameDefaultManager.Instance._UIGamePanel = PanelBottom.transform.Find("UIGamePanel").gameObject;
                break;
        }
    }

    void OnDestroy()
    {
        // Clearing the static reference lets the next Instance access search for or create a fresh
        // UIMain.
        instance = null;
    }
    
    public void ShowUIMsgBox(string msg, float timeDelay = 0f)
    {
        CommonFunc.ShowMessage(msg, timeDelay, null);
    }

    public void ShowUIConfirmWindow(string label, GameObject panel)
    {
        UIConfirmWindowController.Instance.ShowConfirmWindow(label, panel);
    }

    /// <summary>
    /// 显示信息面板
    /// </summary>
    /// <param name="userModel"></param>
    public void ShowUserInfoPanel(UserModel userModel)
    {
        MrJack_UserInfoPanelController.Instance.ShowUserInfoPanel(userModel);
    }
    
    /// <summary>
    /// 显示身份相关消息
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="timeDelay"></param>
    public void ShowIdentityMsg(string msg, float timeDelay = 0f)
    {
        MrJack_ShowIdentityPanelController.Instance.ShowMsg(msg, timeDelay);
    }

    /// <summary>
    /// 显示vs面板
    /// </summary>
    /// <param name="data"></param>
    public void ShowVsPanel(JsonData data)
    {
        MrJack_VSPanelController.Instance.ShowVSPanel(data);
    }

    /// <summary>
    /// 显示设置界面
    /// </summary>
    public void ShowGameOptionsPanel()
    {
        // AddUI does not activate the layer, so the popup container is switched on here; index 10
        // places the panel at position 10, or last if there are fewer children.
        AddUI(MrJack_PanelMainUIController.UILayer.L_PopupWindow, "GameOptionsPanel", 10);
        PanelPopupWindow.SetActive(true);
    }

    /// <summary>
    /// 显示单图层,其他图层关闭
    /// </summary>
    /// <param name="ul"></param>
    public void ShowOneUIContainer(UILayer ul)
    {
        // Hides eight containers before showing one of them; PanelDebug is left as it is.
        PanelBackground.SetActive(false);
        PanelBottom.SetActive(false);
        PanelPopupWindow.SetActive(false);
        PanelPopupTip.SetActive(false);
        PanelTop.SetActive(false);
        PanelMask.SetActive(false);
        PanelCanoperate.SetActive(false);
        PanelToast.SetActive(false);

        // A value outside the enum matches no case and leaves all eight containers hidden.
        switch (ul)
        {
            case UILayer.L_Background:
                PanelBackground.SetActive(true);
                break;
            case UILayer.L_Bottom:
                PanelBottom.SetActive(true);
                break;
            case UILayer.L_PopupWindow:
                PanelPopupWindow.SetActive(true);
                break;
            case UILayer.L_PopupTip:
                PanelPopupTip.SetActive(true);
                break;
            case UILayer.L_Top:
                PanelTop.SetActive(true);
                break;
            case UILayer.L_Mask:
                PanelMask.SetActive(true);
                break;
            case UILayer.L_Toast:
                PanelToast.SetActive(true);
                break;
            case UILayer.L_Canoperate:
                PanelCanoperate.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// 显示层
    /// </summary>
    /// <param name="ul"></param>
    public void ShowLayer(UILayer ul)
    {
        // Unlike ShowOneUIContainer, only the chosen container changes and the others keep their
        // state.
        switch (ul)
        {
            case UILayer.L_Background:
                PanelBackground.SetActive(true);
                break;
            case UILayer.L_Bottom:
                PanelBottom.SetActive(true);
                break;
            case UILayer.L_PopupWindow:
                PanelPopupWindow.SetActive(true);
                break;
            case UILayer.L_PopupTip:
                PanelPopupTip.SetActive(true);
                break;
            case UILayer.L_Top:
                PanelTop.SetActive(true);
                break;
            case UILayer.L_Mask:
                PanelMask.SetActive(true);
                break;
            case UILayer.L_Toast:
                PanelToast.SetActive(true);
                break;
            case UILayer.L_Canoperate:
                PanelCanoperate.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// 隐藏层
    /// </summary>
    /// <param name="ul"></param>
    public void HideLayer(UILayer ul)
    {
        // Deactivates only the chosen container; its children stay in place and return when the
        // layer is shown again.
        switch (ul)
        {
            case UILayer.L_Background:
                PanelBackground.SetActive(false);
                break;
            case UILayer.L_Bottom:
                PanelBottom.SetActive(false);
                break;
            case UILayer.L_PopupWindow:
                PanelPopupWindow.SetActive(false);
                break;
            case UILayer.L_PopupTip:
                PanelPopupTip.SetActive(false);
                break;
            case UILayer.L_Top:
                PanelTop.SetActive(false);
                break;
            case UILayer.L_Mask:
                PanelMask.SetActive(false);
                break;
            case UILayer.L_Toast:
                PanelToast.SetActive(false);
                break;
            case UILayer.L_Canoperate:
                PanelCanoperate.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// 显示所有界面图层
    /// </summary>
    public void ShowAllUIContainer()
    {
        // Activates six containers; PanelMask, PanelCanoperate and PanelDebug keep their current
        // state.
        PanelBackground.SetActive(true);
        PanelBottom.SetActive(true);
        PanelPopupWindow.SetActive(true);
        PanelPopupTip.SetActive(true);
        PanelTop.SetActive(true);
        PanelToast.SetActive(true);
    }

    /// <summary>
    /// 取得图层游戏物体
    /// </summary>
    /// <param name="ul"></param>
    /// <returns></returns>
    public GameObject GetLayerContainer(UILayer ul)
    {
        // Maps each of the eight enum values to its container; any other value, such as
        // (UILayer)0, gives null.
        switch (ul)
        {
            case UILayer.L_Background:
                return PanelBackground;
            case UILayer.L_Bottom:
                return PanelBottom;
            case UILayer.L_PopupWindow:
                return PanelPopupWindow;
            case UILayer.L_PopupTip:
                return PanelPopupTip;
            case UILayer.L_Top:
                return PanelTop;
            case UILayer.L_Mask:
                return PanelMask;
            case UILayer.L_Toast:
                return PanelToast;
            case UILayer.L_Canoperate:
                return PanelCanoperate;
            default:
                return null;
        }
    }

    //界面图层
    public enum UILayer
    {
        /// <summary>
        /// Numbering starts at 1; these methods use the values only to pick a container, not for
        /// draw order.
        /// </summary>
        L_Background = 1,
        L_Bottom = 2,
        L_Top = 3,
        L_Mask = 4,
        L_Canoperate = 5,
        L_PopupWindow = 6,
        L_PopupTip = 7,
        L_Toast = 8
    }

    /// <summary>
    /// 创建一个并添加UI到指定图层
    /// </summary>
    /// <param name="uiName"></param>
    /// <returns></returns>
    public GameObject AddUI(UILayer layer, string uiName, int siblingIndex = int.MaxValue)
    {
        // If the layer maps to no container, AddChild gets a null parent, so the instance is
        // created but stays unparented at the scene root.
        GameObject uiGameObject = MrJack_GameResourcesManager.GetUIPrefab(uiName);
        uiGameObject = AddChild(GetLayerContainer(layer), uiGameObject, siblingIndex);
        return uiGameObject;
    }

    /// <summary>
    /// 添加孩子
    /// </summary>
    public GameObject AddChild(GameObject parent, GameObject prefab, int siblingIndex)
    {
        // Parenting and the resets below run only when both the instance and the parent exist;
        // otherwise the bare instance is returned.
        GameObject go = Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            // Passing false keeps the prefab's local position relative to the new parent. Rotation
            // and scale are then reset so the panel keeps the canvas orientation and size.
            t.SetParent(parent.transform, false);
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            // Copies the parent's render layer to the root object only; the children keep the
            // layers set in the prefab.
            go.layer = parent.layer;
            // Example: with three existing children, index 1 puts the new panel second. The
            // default int.MaxValue puts it last.
            t.SetSiblingIndex(siblingIndex);
            t.name = prefab.name;
        }
        return go;
    }

    /// <summary>
    /// 清理界面上的所有窗体
    /// </summary>
    public void CleanAllUI()
    {
        // Destroy takes effect at the end of the frame, so the children can be destroyed while
        // being iterated. Six containers are emptied; PanelMask, PanelCanoperate and PanelDebug
        // keep their children.
        foreach (Transform obj in PanelBackground.transform)
        {
            GameObject.Destroy(obj.gameObject);
        }
        foreach (Transform obj in PanelBottom.transform)
        {
            GameObject.Destroy(obj.gameObject);
        }
        foreach (Transform obj in PanelPopupWindow.transform)
        {
            GameObject.Destroy(obj.gameObject);
        }
        foreach (Transform obj in PanelPopupTip.transform)
        {
            GameObject.Destroy(obj.gameObject);
        }
        foreach (Transform obj in PanelTop.transform)
        {
            GameObject.Destroy(obj.gameObject);
        }
        foreach (Transform obj in PanelToast.transform)
        {
            GameObject.Destroy(obj.gameObject);
        }
    }

    /// <summary>
    /// 点击讲话
    /// </summary>
    private void OnClick_Speak()
    {
        // The VoiceController is fetched from the parent on every click, the same component that
        // Start gave the callbacks to.
        VoiceController script = transform.parent.GetComponent<VoiceController>();
        script.RequestSpeak();
    }

    /// <summary>
    /// 语音按钮为" 释放结束"
    /// </summary>
    private void StartSpeakStatus()
    {
        // Called back when speech starts: shows the "on" sprite and mutes the game sounds so they
        // do not mix with the voice.
        Debug.Log("StartSpeakStatus");
        _speakBtn.GetComponent<Image>().sprite = _sprSpeakOn;
        _speakBtn.GetComponent<Button>().interactable = true;

        MrJack_SoundManager.instance.SilenceSound();
    }
    /// <summary>
    /// 语音按钮为"按住开始"
    /// </summary>
    private void StopSpeakStatus()
    {
        Debug.Log("StopSpeakStatus");
        // Called back when speech ends: restores the idle sprite and the game sounds that
        // StartSpeakStatus muted.
        _speakBtn.GetComponent<Image>().sprite = _sprSpeakOff;
        _speakBtn.GetComponent<Button>().interactable = true;

        MrJack_SoundManager.instance.RecoverSound();
    }

    /// <summary>
    /// 判断播放音频的id是否自己，现实不同的头像语音
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="status"></param>
    private void SetPlayIconVisible(int userid, bool status)
    {
        // Both speak icons come from the map script held by the game manager, so this needs the
        // game scene's map to be loaded.
        Debug.Log("SetPlayIconVisible : " + userid + " " + status);
        Transform left = MrJack_GameDefaultManager.Instance._mapScript._leftSpeak;
        Transform right = MrJack_GameDefaultManager.Instance._mapScript._rightSpeak;

        //id为-1，影藏
        if (userid == -1)
        {
            left.gameObject.SetActive(false);
            right.gameObject.SetActive(false);
        }
        else
        {
            // The local player's voice uses the right icon and any other player uses the left.
            // Example: with own id 5, a call (5, true) shows the right icon and hides the left;
            // (8, false) hides both.
            if (userid == NetManager.Instance().userData.userid)
            {
                left.gameObject.SetActive(false);
                right.gameObject.SetActive(status);
            }
            else
            {
                left.gameObject.SetActive(status);
                right.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 打开聊天栏
    /// </summary>
    public void OnClick_Chat()
    {
        //在弹窗界面显示
        CommonFunc.ShowChatDlg("UIMain/Camera/Canvas/PanelMain/PanelPopupTip");
    }
}
