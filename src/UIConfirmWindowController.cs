/*
 * Confirmation popup with confirm, cancel and close buttons, created on first access to Instance
 * on the popup layer. ShowConfirmWindow wires the buttons, sets the label and scales the window in
 * from zero. Confirm shrinks this window and then the given panel before destroying both. Cancel
 * and close only shrink and destroy this window. Each action raises its static event right after
 * the dismissal tweens start, not when they finish.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// 类描述：UI确认回调
/// </summary>
public class UIConfirmWindowController : UIControllerBase
{
    public delegate void CancelBtnOnClick();
    public delegate void ConfirmBtnOnClick();
    /// <summary>取消按钮点击</summary>
    public static event CancelBtnOnClick _cancelBtnOnClick;
    /// <summary>确定按钮点击</summary>
    public static event ConfirmBtnOnClick _confirmBtnOnClick;

    private static UIConfirmWindowController _instance = null;
    public Button _confirmBtn;
    public Button _cancelBtn;
    public Button _closeBtn;
    public Text _labelText;


    #region 单例
    public static UIConfirmWindowController Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (_lockHelper)
                {
                    if (_instance == null)
                    {
                        GameObject uiMain = MrJack_PanelMainUIController.Instance.AddUI(MrJack_PanelMainUIController.UILayer.L_PopupWindow, "UIConfirmWindowPanel", 101);
                        MrJack_PanelMainUIController.Instance.PanelPopupWindow.SetActive(true);
                        _instance = uiMain.GetComponent<UIConfirmWindowController>();
                    }
                }
            }
            Debug.Log("_instance" + _instance);
            return _instance;
        }
    }
    /// <summary>
    /// Static field initialisers run before the class is first used, so this lock exists before
    /// Instance takes it even though it is declared later.
    /// </summary>
    static readonly object _lockHelper = new object();
    #endregion
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 显示确认框
    /// </summary>
    /// <param name="Label">Label内容</param>
    /// <param name="panel">需要关闭的界面</param>
    /// <returns></returns>
    public UIConfirmWindowController ShowConfirmWindow(string Label, GameObject panel)
    {
        Debug.Log("ShowConfirmWindow");
        _confirmBtn.onClick.AddListener(() =>
        {
            ConfirmBtnClick(panel);

        });
        _cancelBtn.onClick.AddListener(() =>
        {
            CancelBtnClick();
        });
        _closeBtn.onClick.AddListener(()=> {
            MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
            Destoryself(null);
            // Close behaves the same as cancel and raises the cancel event.
            if (_cancelBtnOnClick != null)
            {
                _cancelBtnOnClick();
            }
        });
        // The scale starts at zero, and DOKill stops any tween still running on this transform
        // before the 0.3 s OutBack pop-in. With SetUpdate(true) the pop-in still plays when
        // Time.timeScale is zero.
        transform.localScale = Vector3.zero;
        _labelText.text = Label;
        transform.DOKill();
        transform.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetUpdate(true);
        return this;
    }
   
    /// <summary>
    /// 点击取消事件,取消按钮回调
    /// </summary>
    public void CancelBtnClick()
    {
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        Destoryself(null);
        if (_cancelBtnOnClick != null)
        {
            _cancelBtnOnClick();
        }
    }


    /// <summary>
    /// 点击确定事件，确定按钮回调
    /// </summary>
    /// <param name="panel">需要销毁的窗口面板</param>
    private void ConfirmBtnClick(GameObject panel)
    {
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        Destoryself(panel);
        // The event fires as soon as Destoryself has scheduled its tweens, while the windows are
        // still on screen.
        if (_confirmBtnOnClick != null)
        {
            _confirmBtnOnClick();
        }
    }

    /// <summary>
    /// 消失动画
    /// </summary>
    /// <param name="panel">需要销毁的窗口面板</param>
    private void Destoryself(GameObject panel)
    {
        // With no panel, the popup container is hidden unconditionally. With a panel, that panel
        // shrinks only after this window has finished shrinking, and the container is hidden only
        // when its child count is zero at that point.
        transform.DOScale(0, 0.3f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(delegate ()
        {
            if (panel == null)
            {
                Destroy(gameObject);
                MrJack_PanelMainUIController.Instance.PanelPopupWindow.SetActive(false);
            }
            else
            {
                panel.transform.DOScale(0, 0.3f).SetEase(Ease.Linear).SetUpdate(true).OnComplete(delegate ()
                {
                    Destroy(gameObject);
                    Destroy(panel);
                    if (MrJack_PanelMainUIController.Instance.PanelPopupWindow.transform.childCount == 0)
                    {
                        MrJack_PanelMainUIController.Instance.PanelPopupWindow.SetActive(false);
                    }
                });
            }
        });
    }
}
