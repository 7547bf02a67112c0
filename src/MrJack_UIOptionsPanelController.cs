/*
 * Runs the options popup, which has back, music and sound buttons. Instance creates it lazily on
 * the top UI layer. Toggle choices persist in PlayerPrefs as "true" or "false" under MusicStatus
 * and SoundStatus. At Start, each toggle's callback is wired first and then its click is triggered
 * once unless the stored value is "false", so a missing key counts the same as "true".
 */
using Mr_Jack;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MrJack_UIOptionsPanelController : MonoBehaviour
{
    private static MrJack_UIOptionsPanelController _instance;
    private static readonly object _lockHelper = new object();

    public Button _backBtn;
    public Button _musicBtn;
    public Button _soundBtn;

    public static MrJack_UIOptionsPanelController Instance
    {
        get {
            if (_instance == null)
            {
                lock (_lockHelper)
                {   if (_instance == null)
                    {
                        GameObject obj = MrJack_PanelMainUIController.Instance.AddUI(MrJack_PanelMainUIController.UILayer.L_Top, "UIOptionsPanel",100);
                        _instance = obj.GetComponent<MrJack_UIOptionsPanelController>();
                    }
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// On iPhone X, the back button is shifted 50 units to the right.
    /// </summary>
    private void Awake()
    {
        Debug.Log(CommonFunc.ScreenScaler);
        Debug.Log(Screen.width);
        Debug.Log(Screen.height);
        if(CommonFunc.IsiPhoneX)
        {
            Debug.Log(222);
            _backBtn.transform.localPosition += Vector3.right * 50;
        }
    }

    // Use this for initialization
    void Start ()
    {
        _backBtn.onClick.AddListener(BackBtnClick);
        // The callbacks are assigned before the initial ToggleButtonClick calls below, so those
        // calls reach MusicBtnClick and SoundBtnClick.
        _musicBtn.GetComponent<ToggleButtonController>()._toggleButtonClickCallBack = MusicBtnClick;
        _soundBtn.GetComponent<ToggleButtonController>()._toggleButtonClickCallBack = SoundBtnClick;
        //注意先后顺序
        if (PlayerPrefs.GetString("SoundStatus", "defaultValue") != "false")
        {
            _soundBtn.GetComponent<ToggleButtonController>().ToggleButtonClick();
        }

        if (PlayerPrefs.GetString("MusicStatus", "defaultValue") != "false")
        {
            _musicBtn.GetComponent<ToggleButtonController>().ToggleButtonClick();
        }

    }

    /// <summary>
    /// 点击返回按钮
    /// </summary>
    void BackBtnClick()
    {
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        MrJack_PanelMainUIController.Instance.PanelPopupWindow.SetActive(false);
        // Once the object is destroyed, Unity's overloaded == reports _instance as null, so the
        // next Instance access builds a new panel.
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 点击音乐按钮
    /// </summary>
    void MusicBtnClick(bool IsOn)
    {
        //点击开始
        if(IsOn)
        {
            // If music is already stored as on, nothing is done, so the track is not restarted.
            // Music is started only when the active scene is MrJack.
            if (PlayerPrefs.GetString("MusicStatus", "defaultValue") == "true")
            {
                return;
            }
            PlayerPrefs.SetString("MusicStatus", "true");
            if (SceneManager.GetActiveScene().name == "MrJack")
            {
                MrJack_SoundManager.instance.PlayBackgroundMusic();
            }
        }
        //点击关闭
        else
        {
            // Turning music off always stores "false" and stops the track, whatever scene is
            // active.
            PlayerPrefs.SetString("MusicStatus", "false");
            MrJack_SoundManager.instance.StopBackgroundMusic();
        }
        Debug.Log(IsOn);
    }

    /// <summary>
    /// 点击音效按钮
    /// </summary>
    void SoundBtnClick(bool IsOn)
    {
        // Only the preference is stored here. This method does not start or stop any sound itself.
        if(IsOn)
        {
            PlayerPrefs.SetString("SoundStatus", "true");
        }
        else
        {
            PlayerPrefs.SetString("SoundStatus", "false");
        }
        Debug.Log(IsOn);
    }
}
