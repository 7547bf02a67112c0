/*
 * Runs the password-recovery dialog. Confirm checks that a code was received, the code length, the
 * password and the phone number, then commits the code for verification. When CommitCodeSeccuess
 * runs, the forget-password request is sent with the number, password and code read again from the
 * inputs.
 */
using UnityEngine;
using UnityEngine.UI;

public class FindPwdDlg : VerificationCodeDlg
{
    public void OnClick_Close()
    {
        Destroy(gameObject);
    }

    public void SendCode()
    {
        GetVerificationCode(CodeType.SendForgetCode);
    }

    public void OnClick_Confirm()
    {
        // The checks run in order and stop at the first failure, so only one message shows.
        if (bRecvedVerificationCode == false)
        {
            CommonFunc.ShowMessage("请先获取验证码", 0, null);
            return;
        }

        string inputCodeStr = transform.Find("ImageBG/InputField/VerificationCode").GetComponent<InputField>().text;
        int inputCodeLen = inputCodeStr.Length;
        if (inputCodeLen < 4)
        {
            CommonFunc.ShowMessage("验证码长度不能少于4", 0, null);
            return;
        }

        if (!CheckPwd())
        {
            return;
        }

        string mobileNum = transform.Find("ImageBG/InputField/InputFieldMobileNum").GetComponent<InputField>().text;
        // The number must be exactly 11 characters; its content is not checked here.
        if (mobileNum.Length != 11)
        {
            CommonFunc.ShowMessage("手机号码长度不能少于11", 0, null);
            return;
        }

        /*
         * 1 网络请求 验证码验证
         * 2 发送找回密码请求
         */
        WebManager.Instance().codeType = CodeType.SendForgetCode;
        // codeType is set to the forget-password kind right before the code is committed.
        CommitGetVerificationCode(mobileNum, inputCodeStr);
    }

    void SendFindPwd()
    {
        Debug.Log("SendFindPwd");
        // The fields are read at send time, so edits made after Confirm are what get sent.
        string userMobileNum = transform.Find("ImageBG/InputField/InputFieldMobileNum").GetComponent<InputField>().text;
        string pwd = transform.Find("ImageBG/InputField/InputFieldPwd").GetComponent<InputField>().text;
        string authCode = transform.Find("ImageBG/InputField/VerificationCode").GetComponent<InputField>().text;

        WebSendMessage.Instance().SendForgetPwdService(userMobileNum, pwd, authCode);
    }

    public override void ClearOwnFields()
    {
        ClearPwd();
    }

    public override void CommitCodeSeccuess()
    {
        SendFindPwd();
    }

    internal static void CreatFindPwd(Transform transParent, GameObject prefab)
    {
        // SetParent with false keeps the prefab's local layout under the new parent.
        GameObject FindPwd = Instantiate(prefab);
        FindPwd.name = "FindPwd";
        FindPwd.transform.SetParent(transParent, false);
    }
}
