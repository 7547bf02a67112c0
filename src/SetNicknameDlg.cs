/*
 * Collects a nickname for a new third-party login. It then registers with the account, password,
 * login type and sex that were stored on the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 第三方（QQ/微信）新用户首次登录时设置昵称：RegisterService 成功即登录。
/// </summary>
public class SetNicknameDlg : MonoBehaviour
{
    public string userAccount;
    public string userPwd;
    public string thirdLoginName;
    public string logintype;
    public int thirdSex;
    public InputField nicknameInputF;

    public void OnClick_Confirm()
    {
        string nickname = nicknameInputF.text;
        if (string.IsNullOrEmpty(nickname))
        {
            CommonFunc.ShowMessage("昵称不能为空", 0f, null);
            return;
        }
        // int.Parse throws if logintype is not a whole number.
        WebSendMessage.Instance().SendRegisterService(userAccount, userPwd, nickname, int.Parse(logintype), thirdSex);
    }

    public void OnClick_Close()
    {
        Destroy(gameObject);
    }

    internal static SetNicknameDlg CreatSetNickname(Transform transParent, GameObject prefab)
    {
        GameObject go = Instantiate(prefab);
        // The name "SetNickname" is what RegisterDlg.CloseAll looks up to close this window.
        go.name = "SetNickname";
        go.transform.SetParent(transParent, false);
        return go.GetComponent<SetNicknameDlg>();
    }
}
