/*
 * Shows the charge packages from the user data in a price list and starts an in-app purchase from
 * the player's choice. Shop, Login and Hall each pick a package with a Tip method, which stores
 * selIndex and shows a payment-method popup. Clicking Alipay or WeChat calls Pay, which asks the
 * server to create an order and remembers the method in payType. CreatePayOrderServiceSuccess then
 * hands the server's order string to the SDK matching payType. The SDK callbacks report the
 * outcome and, on success, close the dialog and request fresh user info.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ChargeInfoDlg : MonoBehaviour {

	/// <summary>
	/// Index into chargeInfoDataList of the package the player picked; the Tip methods set it and
	/// Pay reads it.
	/// </summary>
	public int selIndex;
	/// <summary>
	/// Payment method chosen in Pay (1 Alipay, 2 WeChat), kept so CreatePayOrderServiceSuccess can
	/// pick the SDK once the order arrives; if Pay has not run it is still 0 and the WeChat branch
	/// is taken.
	/// </summary>
	private int payType;

	[SerializeField]
	private GameObject LoginImageTipPrefab;

	/// <summary>
	/// Fills the first min(childCount, list.Count) item slots and hides the rest. With 6 slots and
	/// 4 packages, slots 0–3 show the diamond count and price and slots 4–5 are hidden; with more
	/// packages than slots, the extra packages are not shown.
	/// </summary>
	public void ShowChargeInfo()
	{
		List<ChargeInfoData> list = NetManager.Instance().userData.chargeInfoDataList;

		Transform traChargeItems = transform.Find ("Image/ChargeItems");
		for (int i = 0; i < traChargeItems.childCount; ++i) {
			if (i >= list.Count) {
				break;
			}

			Transform itemTra = traChargeItems.GetChild (i);
			itemTra.gameObject.SetActive (true);
			Text textDiamond = itemTra.Find ("TextDiamond").GetComponent<Text> ();
			textDiamond.text = string.Format ("{0}钻石", list [i].diamondNum);

			Text objMonkingNum = itemTra.Find ("Button/Text").GetComponent<Text> ();
			objMonkingNum.text = string.Format ("¥{0}元", list [i].costMoney);
		}

		// Starts at list.Count, so when there are at least as many packages as slots this loop
		// does nothing.
		for (int i = list.Count; i < traChargeItems.childCount; ++i) {
			Transform itemTra = traChargeItems.GetChild (i);
			itemTra.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Shop entry point: the payment popup is a scene object that is switched on and off, not
	/// created.
	/// </summary>
	public void OnClick_Tip(int nIndex)
	{
		selIndex = nIndex;
		Transform traCanvas = GameObject.Find ("Canvas").transform;
		traCanvas.Find ("Shop/ImageTip").gameObject.SetActive (true);
	}

	public void OnClick_Zhifubao()
	{
		Transform traCanvas = GameObject.Find ("Canvas").transform;
		traCanvas.Find ("Shop/ImageTip").gameObject.SetActive (false);

		Pay (1);
	}

	public void OnClick_Wechat()
	{
		Transform traCanvas = GameObject.Find ("Canvas").transform;
		traCanvas.Find ("Shop/ImageTip").gameObject.SetActive (false);

		Pay (2);
	}

	/// <summary>
	/// Only the upper bound of selIndex is checked against the current list, which may have changed
	/// since the item was shown.
	/// </summary>
	private void Pay(int paytype)
	{
		if (selIndex >= NetManager.Instance ().userData.chargeInfoDataList.Count) {
			CommonFunc.ShowMessage ("商品清单异常，请稍后再试");
			return;
		}
		ChargeInfoData chargeData = NetManager.Instance ().userData.chargeInfoDataList [selIndex];
		payType = paytype;
		WebSendMessage.Instance ().SendCreatePayOrderService (paytype, chargeData.id, chargeData.costMoney);
	}

	/// <summary>
	/// Called with the order data after the server creates the order; 1 goes to Alipay and any
	/// other payType to WeChat.
	/// </summary>
	public void CreatePayOrderServiceSuccess(string strData)
	{
		if (payType == 1) {
			ElnoNex.Pay.aliPay ("YOUR_ALIPAY_APP_ID", strData, new ElnoNex.Pay.XLAliPayCallback (XLAliPayCallback));
		} else {
			ElnoNex.Pay.wxPay ("YOUR_WECHAT_APP_ID", strData, new ElnoNex.Pay.XLWxPayCallback (XLWxPayCallback));
		}
	}

	/// <summary>
	/// On success the dialog is hidden rather than destroyed; on cancel, pending or error only a
	/// message is shown and the dialog stays open so the player can retry.
	/// </summary>
	private void XLAliPayCallback(ElnoNex.Pay.PayResult result, int errorCode)
	{
		switch (result)
		{
		case ElnoNex.Pay.PayResult.Success:
			CommonFunc.ShowMessage ("支付成功");
			gameObject.SetActive (false);
			// Requests the player's own user info again so the new diamond balance is loaded.
			WebSendMessage.Instance ().SendQueryUserInfoService (NetManager.Instance ().userData.userid);
			break;
		case ElnoNex.Pay.PayResult.Cancel:
			CommonFunc.ShowMessage ("用户取消支付");
			break;
		case ElnoNex.Pay.PayResult.Dealing:
			CommonFunc.ShowMessage ("订单正在等待支付结果确认，请稍后查看");
			break;
		case ElnoNex.Pay.PayResult.Error:
			CommonFunc.ShowMessage ("支付失败，请重试");
			break;
		}
	}

	private void XLWxPayCallback(ElnoNex.Pay.PayResult result, int errorCode)
	{
		switch (result)
		{
		case ElnoNex.Pay.PayResult.Success:
			CommonFunc.ShowMessage ("支付成功");
			gameObject.SetActive (false);
			WebSendMessage.Instance ().SendQueryUserInfoService (NetManager.Instance ().userData.userid);
			break;
		case ElnoNex.Pay.PayResult.Cancel:
			CommonFunc.ShowMessage ("用户取消支付");
			break;
		case ElnoNex.Pay.PayResult.Dealing:
			CommonFunc.ShowMessage ("订单正在等待支付结果确认，请稍后查看");
			break;
		case ElnoNex.Pay.PayResult.Error:
			CommonFunc.ShowMessage ("支付失败，请重试");
			break;
		}
	}

	public void CreatePayOrderServiceFailure()
	{
		CommonFunc.ShowMessage ("获取订单信息失败");
	}

	public void OnClick_LoginClose()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// Login entry point: the popup is built from a prefab under the pop-window root, and any
	/// earlier "ImageTip" there is destroyed first so the button handlers below are bound to one
	/// fresh popup.
	/// </summary>
	public void OnClick_LoginTip(int nIndex)
	{
		selIndex = nIndex;

		Transform oldTra = UIRootManager.Instance.transPopWindow.Find ("ImageTip");
		if (oldTra != null) {
			Destroy (oldTra.gameObject);
		}

		GameObject windowTip = GameObject.Instantiate (LoginImageTipPrefab);
		windowTip.name = "ImageTip";
		Button zhifubao = windowTip.transform.Find ("ButtonZhifubao").GetComponent<Button> ();
		Button wechat = windowTip.transform.Find ("ButtonWechat").GetComponent<Button> ();
		Button closeTip = windowTip.transform.Find ("ButtonClose").GetComponent<Button> ();
		zhifubao.onClick.AddListener (OnClick_LoginZhifubao);
		wechat.onClick.AddListener (OnClick_LoginWechat);
		closeTip.onClick.AddListener (OnClick_LoginCloseTip);

		windowTip.transform.SetParent (UIRootManager.Instance.transPopWindow, false);
		// Fixes the popup's position in the sibling order; UI siblings later in the list draw on
		// top of earlier ones.
		windowTip.transform.SetSiblingIndex (2);
	}

	public void OnClick_LoginZhifubao()
	{
		Transform oldTra = UIRootManager.Instance.transPopWindow.Find ("ImageTip");
		if (oldTra != null) {
			Destroy (oldTra.gameObject);
		}

		Pay (1);
	}

	public void OnClick_LoginWechat()
	{
		Transform oldTra = UIRootManager.Instance.transPopWindow.Find ("ImageTip");
		if (oldTra != null) {
			Destroy (oldTra.gameObject);
		}

		Pay (2);
	}

	public void OnClick_LoginCloseTip()
	{
		Transform oldTra = UIRootManager.Instance.transPopWindow.Find ("ImageTip");
		if (oldTra != null) {
			Destroy (oldTra.gameObject);
		}
	}

	/// <summary>
	/// Hall entry point, same as the Shop one but using the popup under "Personal".
	/// </summary>
	public void OnClick_HallTip(int nIndex)
	{
		selIndex = nIndex;
		Transform traCanvas = GameObject.Find ("Canvas").transform;
		traCanvas.Find ("Personal/ImageTip").gameObject.SetActive (true);
	}

	public void OnClick_HallZhifubao()
	{
		Transform traCanvas = GameObject.Find ("Canvas").transform;
		traCanvas.Find ("Personal/ImageTip").gameObject.SetActive (false);

		Pay (1);
	}

	public void OnClick_HallWechat()
	{
		Transform traCanvas = GameObject.Find ("Canvas").transform;
		traCanvas.Find ("Personal/ImageTip").gameObject.SetActive (false);

		Pay (2);
	}
}
