/*
 * Runs the phone registration form on top of VerificationCodeDlg. Confirm checks the inputs
 * locally and submits the SMS code. CommitCodeSeccuess then reads the password and nickname and
 * sends RegisterService. CloseAll and CreatRegistDlg both rely on the window being named
 * "Register".
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 注册：手机号 + 短信验证码 + 密码 + 昵称。验证码通过后发 RegisterService，注册成功即登录。
/// </summary>
public class RegisterDlg : VerificationCodeDlg
{
    public void OnClick_Close()
    {
        Destroy(gameObject);
    }

    public void SendCode()
    {
        WebManager.Instance().codeType = CodeType.SendCode;
        GetVerificationCode(CodeType.SendCode);
    }

    /// <summary>
    /// 检查顺序：已获取验证码、验证码长度、密码、昵称、手机号，然后提交验证码。
    /// </summary>
    public void OnClick_Confirm()
    {
        if (bRecvedVerificationCode == false)
        {
            CommonFunc.ShowMessage("请先获取验证码", 0, null);
            return;
        }

        string inputCodeStr = codeInput.text;
        // Only a lower bound is checked, so codes longer than four characters pass.
        if (inputCodeStr.Length < 4)
        {
            CommonFunc.ShowMessage("验证码长度不能少于4", 0, null);
            return;
        }

        if (!CheckPwd())
        {
            return;
        }

        string nickname = transform.Find("ImageBG/InputField/InputFieldNickname").GetComponent<InputField>().text;
        if (nickname == string.Empty)
        {
            CommonFunc.ShowMessage("昵称不能为空", 0, null);
            return;
        }

        string mobileNum = phoneNumber.text;
        // Only the length is checked, not whether the characters are digits.
        if (mobileNum.Length != 11)
        {
            CommonFunc.ShowMessage("手机号码长度必须为11位", 0, null);
            return;
        }

        // Both requesting and submitting set codeType on WebManager to SendCode before the call.
        WebManager.Instance().codeType = CodeType.SendCode;
        CommitGetVerificationCode(mobileNum, inputCodeStr);
    }

    public override void CommitCodeSeccuess()
    {
        string pwd = transform.Find("ImageBG/InputField/InputFieldPwd").GetComponent<InputField>().text;
        string nickname = transform.Find("ImageBG/InputField/InputFieldNickname").GetComponent<InputField>().text;
        // The values 1 and 0 fill the places where SetNicknameDlg passes its login type and sex.
        WebSendMessage.Instance().SendRegisterService(phoneNumber.text, pwd, nickname, 1, 0);
    }

    public override void ClearOwnFields()
    {
        ClearPwd();
    }

    /// <summary>
    /// RegisterService 成功（已用新账号登录）：关闭注册窗口和第三方昵称窗口
    /// </summary>
    public static void CloseAll()
    {
        UIRootManager root = UIRootManager.Instance;
        if (root == null)
        {
            return;
        }
        // Register lives under transReUseUI and SetNickname under transPopWindow. Each is removed
        // only if present, so this can be called with either, both or neither open.
        Transform registTrans = root.transReUseUI.Find("Register");
        if (registTrans != null)
        {
            Destroy(registTrans.gameObject);
        }
        Transform nicknameTrans = root.transPopWindow.Find("SetNickname");
        if (nicknameTrans != null)
        {
            Destroy(nicknameTrans.gameObject);
        }
    }

    internal static void CreatRegistDlg(Transform creatTrans, Transform transParent, GameObject prefab)
    {
        GameObject regist = Instantiate(prefab);
        regist.name = "Register";
        regist.GetComponent<RegisterDlg>().transCall = creatTrans;
        regist.transform.SetParent(transParent, false);
        // Moving it last among its siblings draws it above the other windows in the same parent.
        regist.transform.SetAsLastSibling();
    }
}
