/*
 * Settings panel that mirrors three switches held in the shared user data and offers logout.
 * OnEnable copies the stored values into the toggles, and each toggle's change handler writes
 * straight back to that same user data object; nothing else is stored here. CreatSetupDlg builds
 * the panel and remembers the transform that opened it, which OnClick_Return re-activates before
 * it destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// 设置：音效、音乐、推送开关，退出登录。
/// </summary>
public class SetupDlg : MonoBehaviour
{
    /// <summary>
    /// Set only by CreatSetupDlg; when it is null, returning just destroys the panel.
    /// </summary>
    Transform transCall;

    void OnEnable()
    {
        UserData userData = NetManager.Instance().userData;
        // Runs on every enable, so the toggles always show the current user data values.
        SetToggle("ImageBG/ToggleAudio", userData.audioSwitcher);
        SetToggle("ImageBG/ToggleMusic", userData.musicSwitcher);
        SetToggle("ImageBG/TogglePush", userData.pushSetting);
    }

    void SetToggle(string path, bool isOn)
    {
        // A missing child path is skipped, so a prefab that lacks one of the toggles still opens.
        Transform t = transform.Find(path);
        if (t != null)
        {
            t.GetComponent<Toggle>().isOn = isOn;
        }
    }

    public void OnValueChange_Audio(bool isOn)
    {
        NetManager.Instance().userData.audioSwitcher = isOn;
    }

    public void OnValueChange_Music(bool isOn)
    {
        NetManager.Instance().userData.musicSwitcher = isOn;
    }

    public void OnValueChange_Push(bool isOn)
    {
        NetManager.Instance().userData.pushSetting = isOn;
    }

    public void OnClick_Return()
    {
        if (transCall != null)
        {
            transCall.gameObject.SetActive(true);
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// 退出登录：清除保存的账号，断开连接，回到游客状态的主界面。
    /// </summary>
    public void OnClick_Logout()
    {
        PlayerPrefs.DeleteKey("account");
        PlayerPrefs.DeleteKey("password");
        PlayerPrefs.DeleteKey("logintype");
        PlayerPrefs.Save();
        NetManager.Instance().ResetAllClient();
        NetManager.Instance().userData.ResetData();
        SceneManager.LoadScene("Login");
    }

    internal static void CreatSetupDlg(Transform creatTrans, Transform transParent, GameObject prefab)
    {
        GameObject go = Instantiate(prefab);
        go.name = "Setup";
        go.GetComponent<SetupDlg>().transCall = creatTrans;
        // false keeps the prefab's own local layout instead of its world position;
        // SetAsLastSibling then draws the panel above its siblings.
        go.transform.SetParent(transParent, false);
        go.transform.SetAsLastSibling();
    }
}
