/*
 * Starts a native payment and turns the native result back into a PayResult for the caller's
 * delegate. aliPay and wxPay each store their callback in a static field, then pass a pay type (1
 * for Alipay, 2 for WeChat) and the server-supplied parameters to PayNative.StartPay together with
 * one shared static handler. That handler routes by pay type to the stored callback and maps the
 * native flag onto PayResult. Only one callback per pay type is kept, so a second call of the same
 * kind replaces the first before its result arrives.
 */
using UnityEngine;
using XLJson;
using AOT;
namespace ElnoNex
{
	/// <summary>
	/// 支付
	/// </summary>
    public class Pay
    {

		/// <summary>
		/// 支付结果
		/// </summary>
        public enum PayResult
        {
			/// <summary>
			/// 支付错误 返回码：-1;
			/// </summary>
            Error = -1,
			/// <summary>
			/// 支付成功 返回码: 0
			/// </summary>
            Success = 0,
			/// <summary>
			/// 取消 返回码: 1
			/// </summary>
            Cancel = 1,
			/// <summary>
			/// 支付处理中 返回码: 2
			/// </summary>
            Dealing = 2
        }

		/// <summary>
		/// 微信支付回调
		/// </summary>
		/// <param name="result">支付结果. <see cref="Pay.PayResult"/></param>
		/// <param name="errorCode">发生错误时，返回的错误代码</param>
        public delegate void XLWxPayCallback(PayResult result, int errorCode);
        /// <summary>
        /// Holds the callback from the latest wxPay call; the native handler reads it when a result
        /// with pay type 2 comes back.
        /// </summary>
        private static XLWxPayCallback wxPayCallback;

		/// <summary>
		/// 支付宝回调
		/// </summary>
		/// <param name="result">支付结果 <see cref="Pay.PayResult"/></param>
		/// <param name="errorCode">发生错误时，返回的错误代码</param>
        public delegate void XLAliPayCallback( PayResult result, int errorCode);
        /// <summary>
        /// Holds the callback from the latest aliPay call; the native handler reads it when a
        /// result with pay type 1 comes back.
        /// </summary>
        private static XLAliPayCallback aliPayCallback;
        /// <summary>
        /// Shape the native side calls back with: the raw param string, the pay type, a flag
        /// matching PayResult codes, and an error code.
        /// </summary>
        private delegate void ElnoNexNativeCallback(string param, int payType, int flag, int errorCode);

        /// <summary>
        /// The attribute lets this static method be handed to native code as a callback under AOT
        /// compilation, so it must stay static.
        /// </summary>
        [MonoPInvokeCallback(typeof(ElnoNexNativeCallback))]
        static void elnoNexNativeCallback(string param, int payType, int flag, int errorCode)
        {
            // Pay type 1 is the value aliPay passes; if no Alipay callback is stored the result is
            // dropped.
            if (payType == 1)
            {
                if (aliPayCallback != null)
                {
                    PayResult result;
                    // Flags -1, 0 and 1 map to Error, Success and Cancel respectively.
                    switch (flag)
                    {
                        case (int)PayResult.Error:
                            result = PayResult.Error;
                            break;
                        case (int)PayResult.Success:
                            result = PayResult.Success;
                            break;
                        case (int)PayResult.Cancel:
                            result = PayResult.Cancel;
                            break;
                        // Any other flag, such as 2 or an unknown value like 5, is reported as
                        // Dealing.
                        default:
                            result = PayResult.Dealing;
                            break;
                    }
                    aliPayCallback.Invoke(result, errorCode);
                }
            }
            else if (payType == 2)
            {
                // Pay type 2 is the value wxPay passes; the flag mapping below is the same as in
                // the Alipay branch.
                if (wxPayCallback != null)
                {
                    PayResult result;
                    switch (flag)
                    {
                        case (int)PayResult.Error:
                            result = PayResult.Error;
                            break;
                        case (int)PayResult.Success:
                            result = PayResult.Success;
                            break;
                        case (int)PayResult.Cancel:
                            result = PayResult.Cancel;
                            break;
                        default:
                            result = PayResult.Dealing;
                            break;
                    }
                    wxPayCallback.Invoke(result, errorCode);
                }
            }
        }

		/// <summary>
		/// 支付接口。进行支付宝的支付操作
		/// </summary>
		/// <param name="scheme">支付宝支付成功后，跳转到原生的应用对应的scheme,例如支付宝支付成功后跳转到 alipay://alipayclient/?err=ok 此处应输入"alipay://alipayclient/?err=ok"</param>
		/// <param name="param">支付参数,服务器给客户端的参数</param>
        public static void aliPay(string scheme, string param, XLAliPayCallback callback)
        {
            // The callback must be stored before the payment starts, because the native handler
            // reads this field when the result arrives.
            aliPayCallback = callback;
            initAndroidNative(1, param);
        }

        /// <summary>
        /// 微信支付
        /// </summary>
        public static void wxPay(string wxAppId, string param, XLWxPayCallback callback)
        {
            wxPayCallback = callback;
            initAndroidNative(2, param);
        }

        /// <summary>
        /// Shared launcher: it passes the static handler, not the caller's delegate, so every
        /// result goes through the flag mapping above.
        /// </summary>
        static void initAndroidNative(int payType, string param)
        {
            PayNative.StartPay(payType, param, elnoNexNativeCallback);
        }
    }
}
