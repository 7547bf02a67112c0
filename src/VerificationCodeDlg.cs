/*
 * Base dialog for phone verification codes. It checks the phone number, asks WebManager to send a
 * code, runs a 60-second countdown on the get-code button and submits the entered code for
 * checking. Requests go out through WebManager.SendCodeRequest with an endpoint name. The results
 * come back through GetVerificationCodeSuccess, GetVerificationCodeFailed and
 * CommitVerificationCodeSuccess, which update the button, the countdown and the two flags.
 * Subclasses supply CommitCodeSeccuess, run after a code passes, and ClearOwnFields, run on
 * disable; CheckPwd and ClearPwd serve dialogs that also have two password fields.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using UnityEngine.Events;

public abstract class VerificationCodeDlg : MonoBehaviour
{
    [SerializeField]
    protected Button getCodeBtn;
    [SerializeField]
    protected Text countDownText;
    [SerializeField]
    protected InputField codeInput;
    [SerializeField]
    protected InputField phoneNumber;
    [SerializeField]
    protected Transform transCall;
    /// <summary>
    /// 验证码是否已经获取
    /// </summary>
    protected bool bRecvedVerificationCode = false;
    /// <summary>
    /// 验证码是否验证通过
    /// </summary>
    protected bool bPassTheCode = false;
    /// <summary>
    /// Called at the end of OnDisable, so each dialog clears its own fields.
    /// </summary>
    public abstract void ClearOwnFields();
    private int _waitTime;
    /// <summary>
    /// Setting WaitTime also writes the label, so 60 shows as "60s"; writing the backing field
    /// directly would leave the label unchanged.
    /// </summary>
    private int WaitTime
    {
        get
        {
            return _waitTime;
        }
        set
        {
            _waitTime = value;
            countDownText.text = value + "s";
        }
    }
    /// <summary>
    /// Both flags start false each time the dialog is shown; an override has to call the base
    /// method to keep this reset.
    /// </summary>
    protected virtual void OnEnable()
    {
        bRecvedVerificationCode = false;
        bPassTheCode = false;
    }
    /// <summary>
    /// 倒计時
    /// </summary>
    private void CountDown()
    {
        // Once the code has passed, the chain of Invoke calls stops here, and the label is left as
        // CommitVerificationCodeSuccess already reset it.
        if (bPassTheCode)
        {
            return;
        }
        // The decrement comes first. Starting from 60, the tick one second later shows 59, and the
        // sixtieth tick reaches 0 and restores the button.
        WaitTime--;
        if (WaitTime > 0)
        {
            this.Invoke("CountDown", 1f);
        }
        else
        {
            countDownText.text = string.Empty;
            countDownText.gameObject.SetActive(false);
            getCodeBtn.interactable = true;
            getCodeBtn.transform.Find("Text").GetComponent<Text>().text = "获取验证码";
        }
    }
    /// <summary>
    /// 获取验证码的接口
    /// </summary>
    public void GetVerificationCode(CodeType codeType)
    {
        if (bPassTheCode)
        {
            CommonFunc.ShowMessage("验证码已验证", 0f);
        }
        else
        {
            string strMobileNum = phoneNumber.GetComponent<InputField>().text;
            if (strMobileNum == string.Empty)
            {
                CommonFunc.ShowMessage("电话号码不能为空");
                return;
            }

            // Accepts exactly eleven digits beginning with 1; ten digits or a leading 2 fail.
            if (!Regex.IsMatch(strMobileNum, @"^[1]{1}[0-9]{10}$"))
            {
                CommonFunc.ShowMessage("电话号码错误");
                return;
            }

            // The button stays disabled until the countdown ends or GetVerificationCodeFailed
            // re-enables it.
            getCodeBtn.interactable = false;
            getCodeBtn.transform.Find("Text").GetComponent<Text>().text = "";
            countDownText.gameObject.SetActive(true);
            WaitTime = 60;
            this.Invoke("CountDown", 1f);
            WWWForm wc = new WWWForm();
            wc.AddField("phonenum", strMobileNum);
            string url = null;
            // The code type picks the endpoint name passed to WebManager; each of the three
            // requests sends the same phonenum field.
            switch (codeType)
            {
                case CodeType.SendCode:
                    url = "SendCode";
                    break;
                case CodeType.SendForgetCode:
                    url = "SendForgetCode";
                    break;
                case CodeType.SendBindPhone:
                    url = "SendBindPhone";
                    break;
            }
            StartCoroutine(WebManager.Instance().SendCodeRequest(wc, url));
        }
    }

    /// <summary>
    /// 获取验证码成功
    /// </summary>
    public void GetVerificationCodeSuccess()
    {
        CommonFunc.ShowMessage("验证码已发送，请注意查收", 0f);
        Debug.Log("GetSeccuess");
        bRecvedVerificationCode = true;
    }
    /// <summary>
    /// 获取验证码失败
    /// </summary>
    public void GetVerificationCodeFailed()
    {
        Debug.Log("获取验证码失败");
        // Cancels the pending tick so the countdown stops at once and the button can request a new
        // code.
        CancelInvoke("CountDown");
        getCodeBtn.interactable = true;
        getCodeBtn.transform.Find("Text").GetComponent<Text>().text = "获取验证码";
        countDownText.text = string.Empty;
        countDownText.gameObject.SetActive(false);
    }
    /// <summary>
    /// 提交验证码成功
    /// </summary>
    public void CommitVerificationCodeSuccess()
    {
        Debug.Log("CommitSeccuess");
        // Setting bPassTheCode ends the countdown on its next tick. It also makes later
        // GetVerificationCode and CommitGetVerificationCode calls skip the request.
        bPassTheCode = true;
        getCodeBtn.transform.Find("Text").GetComponent<Text>().text = "获取验证码";
        countDownText.text = string.Empty;
        countDownText.gameObject.SetActive(false);
        getCodeBtn.interactable = true;
        CommitCodeSeccuess();
    }
    public abstract void CommitCodeSeccuess();
    /// <summary>
    /// 提交验证码失败
    /// </summary>
    public void CommitVerificationCodeFailed()
    {
    }

    //提交验证码
    protected virtual void CommitGetVerificationCode(string strMobileNum, string verificationCode)
    {
        // After a pass, the subclass success handler runs again directly instead of sending the
        // code to CheckCode.
        if (bPassTheCode)
        {
            CommitCodeSeccuess();
            return;
        }

        WWWForm wc = new WWWForm();
        wc.AddField("phonenum", strMobileNum);
        wc.AddField("code", verificationCode);
        StartCoroutine(WebManager.Instance().SendCodeRequest(wc, "CheckCode"));
    }

    /// <summary>
    /// Resets the button, the countdown, both inputs and both flags, and calls ClearOwnFields last
    /// so subclasses clear their fields after the shared ones.
    /// </summary>
    protected virtual void OnDisable()
    {
        getCodeBtn.interactable = true;
        getCodeBtn.transform.Find("Text").GetComponent<Text>().text = "获取验证码";
        countDownText.text = string.Empty;
        countDownText.gameObject.SetActive(false);
        codeInput.text = string.Empty;
        phoneNumber.text = string.Empty;
        bRecvedVerificationCode = false;
        bPassTheCode = false;
        ClearOwnFields();
    }

    /// <summary>
    /// 两次输入的密码：不能为空且要一致，否则提示并返回 false
    /// </summary>
    protected bool CheckPwd()
    {
        // Both fields are found by path under ImageBG; an empty field is reported before a
        // mismatch.
        string pwd = transform.Find("ImageBG/InputField/InputFieldPwd").GetComponent<InputField>().text;
        string confirmPwd = transform.Find("ImageBG/InputField/InputFieldPwdAg").GetComponent<InputField>().text;
        if (pwd == string.Empty || confirmPwd == string.Empty)
        {
            CommonFunc.ShowMessage("密码不能为空", 0, null);
            return false;
        }
        if (pwd != confirmPwd)
        {
            CommonFunc.ShowMessage("密码不一致", 0, null);
            return false;
        }
        return true;
    }

    /// <summary>
    /// 只清空两个密码框
    /// </summary>
    protected void ClearPwd()
    {
        Transform pwdTransform = transform.Find("ImageBG/InputField/InputFieldPwd");
        // Each field is cleared only if it is found, so dialogs without password fields are
        // unaffected.
        if (pwdTransform)
        {
            pwdTransform.GetComponent<InputField>().text = string.Empty;
        }
        Transform confirmPwdTransform = transform.Find("ImageBG/InputField/InputFieldPwdAg");
        if (confirmPwdTransform)
        {
            confirmPwdTransform.GetComponent<InputField>().text = string.Empty;
        }
    }
}
