/*
 * Builds the shop scene and the hall's dialogs and list rows in code. RegisterShop maps the scene
 * name to BuildShop and each prefab path to a factory. Most factories follow one order: make the
 * root, add the component, then create its texts, inputs and buttons. Those are either bound to
 * the component's methods or handed to it by field name through Build.Set. HallCharge serves both
 * the shop and the hall's personal page, and its flag picks which ChargeInfoDlg handlers the
 * buttons call.
 */
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	// Scene "Shop" (ShopDlg with the goods list and the diamond charge), and the prefabs of the screens in
	// LoginHallScreens.cs. Buttons of a prefab are wired to its own components, so that a clone calls its own.
	public static partial class Scenes
	{
		/// <summary>
		/// Each prefab path is paired with a delegate rather than a built object, so the building
		/// code runs only when that delegate is invoked, once per invocation.
		/// </summary>
		static partial void RegisterShop()
		{
			EngineHost.RegisterScene("Shop", BuildShop);
			// The refresh and load-more rows share HallTipRow and differ only in their root name
			// and label.
			EngineHost.RegisterPrefab("Prefabs/UI/ItemRefresh", () => HallTipRow("ItemRefresh", "下拉刷新"));
			EngineHost.RegisterPrefab("Prefabs/UI/ItemLoadMore", () => HallTipRow("ItemLoadMore", "加载更多"));
			EngineHost.RegisterPrefab("Prefabs/UI/ItemGame", BuildItemGame);
			EngineHost.RegisterPrefab("Prefabs/UI/GameItem", BuildGameItem);
			EngineHost.RegisterPrefab("Prefabs/UI/GameDetailsDlg", BuildGameDetailsDlg);
			EngineHost.RegisterPrefab("Prefabs/UI/SearchDlg", BuildSearchDlg);
			EngineHost.RegisterPrefab("Prefabs/UI/ConfirmDlg", BuildConfirmDlg);
			// Both code dialogs go through one generic builder; the type argument decides which
			// buttons and handlers it wires, as traced in BuildCodeDlg.
			EngineHost.RegisterPrefab("Prefabs/UI/RegisterDlg", () => BuildCodeDlg<RegisterDlg>("RegisterDlg"));
			EngineHost.RegisterPrefab("Prefabs/UI/FindPwdDlg", () => BuildCodeDlg<FindPwdDlg>("FindPwdDlg"));
			EngineHost.RegisterPrefab("Prefabs/UI/UpdateDlg", BuildUpdateDlg);
			EngineHost.RegisterPrefab("Prefabs/UI/SetupDlg", BuildSetupDlg);
			EngineHost.RegisterPrefab("Prefabs/UI/NicknameChangeDlg", BuildNicknameChangeDlg);
			EngineHost.RegisterPrefab("Prefabs/UI/AvatarChange", BuildAvatarChange);
			EngineHost.RegisterPrefab("Prefabs/UI/WebViewDlg", BuildWebViewDlg);
			EngineHost.RegisterPrefab("Prefabs/UI/SetTitleDlg", BuildSetTitleDlg);
			EngineHost.RegisterPrefab("Prefabs/UI/SetNicknameDlg", BuildSetNicknameDlg);
			EngineHost.RegisterPrefab("Prefabs/UI/CheckInOtherGameDlg", BuildCheckInOtherGameDlg);
			EngineHost.RegisterPrefab("Prefabs/UI/UnlockGameDlg", BuildUnlockGameDlg);
			EngineHost.RegisterPrefab("Prefabs/UI/ImageCharge", BuildImageCharge);
			EngineHost.RegisterPrefab("Prefabs/UI/ImageTip", BuildImageTip);
			EngineHost.RegisterPrefab("Prefabs/UI/StoneExchangeGoldDlg", BuildStoneExchangeGoldDlg);
			EngineHost.RegisterPrefab("Prefabs/UI/ReceiveInviteDlg", BuildReceiveInviteDlg);
			EngineHost.RegisterPrefab("Prefabs/UI/NotificationDlg", BuildNotificationDlg);
			EngineHost.RegisterPrefab("Prefabs/UI/NotificationItem", BuildNotificationItem);
			EngineHost.RegisterPrefab("Prefabs/UI/Invite", BuildInvite);
			EngineHost.RegisterPrefab("Prefabs/UI/InvitePlayerItem", BuildInvitePlayerItem);
			EngineHost.RegisterPrefab("Prefabs/UI/TitleItem", BuildTitleItem);
		}

		static void BuildShop()
		{
			GameObject canvas = CoreCanvas();
			Build.Add<UnityEngine.EventSystems.EventSystem>(Build.Go("EventSystem"));
			GameObject shop = CorePath(canvas, "Shop");
			// ShopDlg must exist before the buttons below, because its instance methods are bound
			// as their click handlers.
			ShopDlg shopDlg = Build.Add<ShopDlg>(shop);
			// Passing false selects the shop's handlers in HallCharge (OnClick_Tip,
			// OnClick_Zhifubao, OnClick_Wechat) instead of the hall's.
			HallCharge(shop, false);
			CoreButton(shop, "Top/ButtonReturn", "返回", shopDlg.OnClick_Return);
			CoreText(shop, "Top/TextGold", "0");
			CoreText(shop, "Top/TextDiamond", "0");
			CoreButton(shop, "ButtonGoods", "商品", shopDlg.OnClick_Goods);
			CoreButton(shop, "ButtonMyGoods", "我的物品", shopDlg.OnClick_MyGoods);
			// The goods list is a scroll area holding one template with a name and a price text;
			// the template's buy button gets a null handler here.
			GameObject goods = HallTemplate(HallScroll(shop, "ScrollRect"), "GoodsTemplate", "TextName", "TextPrice");
			CoreButton(goods, "Button", "购买", null);
		}

		// the diamond list "ImageCharge" (ChargeInfoDlg, hidden when paid), the "ButtonCharge" that opens it and beside it
		// the pay-kind tip "ImageTip": on the shop, or with the hall's handlers on the hall's personal page
		static void HallCharge(GameObject page, bool hall)
		{
			// chargeGo is captured by the charge button's lambda, so each page's button shows its
			// own diamond list.
			GameObject chargeGo = CorePath(page, "ImageCharge");
			ChargeInfoDlg charge = Build.Add<ChargeInfoDlg>(chargeGo);
			// The list is made active before the charge-info request is sent.
			CoreButton(page, "ButtonCharge", "充值", () => { chargeGo.SetActive(true); WebSendMessage.Instance().SendGetChargeInfoService(); });
			// Four slots are built, at paths Image/ChargeItems/0 to 3. Each button names its
			// handler as a string and passes the slot index. For example, the third slot passes 2,
			// to OnClick_Tip on the shop or OnClick_HallTip on the hall page.
			for (int i = 0; i < 4; i++)
			{
				GameObject item = CorePath(chargeGo, "Image/ChargeItems/" + i);
				CoreText(item, "TextDiamond");
				HallArgButton(item, "Button", "", charge, hall ? "OnClick_HallTip" : "OnClick_Tip", i);
				// All four slots start inactive.
				item.SetActive(false);
			}
			// The pay-kind tip sits on the page itself, not inside the diamond list. Its Alipay
			// and WeChat buttons go to the same ChargeInfoDlg, with the flag again choosing the
			// hall or shop variant.
			GameObject tip = CorePath(page, "ImageTip");
			CoreButton(tip, "ButtonZhifubao", "支付宝", hall ? charge.OnClick_HallZhifubao : charge.OnClick_Zhifubao);
			CoreButton(tip, "ButtonWechat", "微信", hall ? charge.OnClick_HallWechat : charge.OnClick_Wechat);
			// The close lambda captures tip, so it hides only the tip and leaves the diamond list
			// as it is.
			CoreButton(tip, "ButtonClose", "关闭", () => tip.SetActive(false));
			tip.SetActive(false);
		}

		// ---- list rows ----

		static GameObject HallTipRow(string name, string text)
		{
			GameObject row = HallRoot(name);
			// LoopListViewItem2 is the SuperScrollView item component, letting the row be used as
			// an item of a SuperScrollView list.
			Build.Add<LoopListViewItem2>(row);
			Build.Add<Image>(row);
			Build.Add<Button>(row);
			// ListItem0's fields are assigned directly: mRoot is the row itself and mText is the
			// child Text carrying the given label.
			ListItem0 tip = Build.Add<ListItem0>(row);
			tip.mRoot = row;
			tip.mText = CoreText(row, "Text", text);
			return row;
		}

		/// <summary>
		/// A game row: the root is an Image with a Button and an AsyncImageDownload. ImageIcon gets
		/// its own Image, and the four texts are created with no initial content.
		/// </summary>
		static GameObject BuildItemGame()
		{
			GameObject row = HallRoot("ItemGame");
			Build.Add<LoopListViewItem2>(row);
			Build.Add<Image>(row);
			Build.Add<Button>(row);
			Build.Add<AsyncImageDownload>(row);
			Build.Add<Image>(CorePath(row, "ImageIcon"));
			CoreText(row, "TextName");
			CoreText(row, "TextNameEn");
			CoreText(row, "TextGrade");
			CoreText(row, "TextLock");
			return row;
		}

		/// <summary>
		/// Like ItemGame, but the root carries a GameItem component instead of an Image and Button.
		/// Its five texts come from one loop over their child names.
		/// </summary>
		static GameObject BuildGameItem()
		{
			GameObject row = HallRoot("GameItem");
			Build.Add<LoopListViewItem2>(row);
			Build.Add<GameItem>(row);
			Build.Add<AsyncImageDownload>(row);
			Build.Add<Image>(CorePath(row, "ImageIcon"));
			foreach (string text in new[] { "TextName", "TextLevel", "TextScore", "TextWinRate", "TextPower" })
				CoreText(row, text);
			return row;
		}

		/// <summary>
		/// A notification row whose Text sits on the root itself rather than on a child, alongside
		/// a ContentSizeFitter.
		/// </summary>
		static GameObject BuildNotificationItem()
		{
			GameObject row = HallRoot("NotificationItem");
			Build.Add<LoopListViewItem2>(row);
			Build.Add<NotificationItem>(row);
			Build.Add<Text>(row);        // the dialog sets the row's own Text
			Build.Add<ContentSizeFitter>(row);
			return row;
		}

		/// <summary>
		/// InvitePlayerItemUI is added first so its OnValueChange can be bound to the row's Toggle.
		/// The avatar uses RectangleImage under Head, next to the nickname text.
		/// </summary>
		static GameObject BuildInvitePlayerItem()
		{
			GameObject row = HallRoot("InvitePlayerItem");
			InvitePlayerItemUI item = Build.Add<InvitePlayerItemUI>(row);
			Build.Add<AsyncImageDownload>(row);
			Build.Add<Toggle>(row).onValueChanged.AddListener(item.OnValueChange);
			Build.Add<RectangleImage>(CorePath(row, "Head/Avatar"));
			CoreText(row, "Head/Nickname");
			return row;
		}

		/// <summary>
		/// imgBtn is assigned directly and textName through Build.Set by name. The Button on the
		/// root calls the item's OnClick_Choose.
		/// </summary>
		static GameObject BuildTitleItem()
		{
			GameObject row = HallRoot("TitleItem");
			TitleItem item = Build.Add<TitleItem>(row);
			item.imgBtn = Build.Add<Image>(row);
			Build.Add<Button>(row).onClick.AddListener(item.OnClick_Choose);
			Build.Set(item, "textName", CoreText(row, "Text"));
			return row;
		}

		// ---- dialogs ----

		static GameObject BuildGameDetailsDlg()
		{
			GameObject go = HallRoot("GameDetailsDlg");
			GameDetailsDlg dlg = Build.Add<GameDetailsDlg>(go);
			Build.Add<AsyncImageDownload>(go);
			CorePath(go, "NavigationBar");
			CorePath(go, "DescribeView");
			// The return, video and rule buttons get null handlers but are still handed to the
			// dialog by field name.
			Build.Set(dlg, "buttonReturn", CoreButton(go, "NavigationBar/ButtonReturn", "返回", null));
			Build.Set(dlg, "buttonStart", CoreButton(go, "ButtonStart", "启动", dlg.Onclick_ButtonStart));
			Build.Set(dlg, "buttonVideo", CoreButton(go, "DescribeView/ButtonVideo", "视频", null));
			Build.Set(dlg, "buttonRule", CoreButton(go, "DescribeView/ButtonRule", "规则", null));
			// The two recommend buttons have a null label; their words and counts are separate
			// child texts created further down.
			Build.Set(dlg, "buttonRecommend", CoreButton(go, "DescribeView/ButtonRecommend", null, dlg.Onclick_ButtonRecommend));
			Build.Set(dlg, "buttonNotRecommend", CoreButton(go, "DescribeView/ButtonNotRecommend", null, dlg.Onclick_ButtonNotRecommend));
			// Each sprite pair is an array of two, ordered recommend0 then recommend1 (and
			// likewise for notRecommend).
			Build.Set(dlg, "recommendImage", new[] { Resources.Load<Sprite>("UI/Details/recommend0"), Resources.Load<Sprite>("UI/Details/recommend1") });
			Build.Set(dlg, "notRecommendImage", new[] { Resources.Load<Sprite>("UI/Details/notRecommend0"), Resources.Load<Sprite>("UI/Details/notRecommend1") });
			// Each name serves as both the field name and the child path under DescribeView. For
			// example, "textRank" sets field textRank from DescribeView/textRank.
			foreach (string text in new[] { "textTitle", "textName", "textRank", "textScore", "textNum", "textTime", "textDifficulty", "textDescribe" })
				Build.Set(dlg, text, CoreText(go, "DescribeView/" + text));
			CorePath(go, "DescribeView/textName").GetComponent<RectTransform>().sizeDelta = new Vector2(400f, 40f);   // the six games' "中文/English" names fit
			Build.Set(dlg, "textRecommend", CoreText(go, "DescribeView/ButtonRecommend/textRecommend", "推荐"));
			Build.Set(dlg, "numRecommend", CoreText(go, "DescribeView/ButtonRecommend/numRecommend", "0"));
			Build.Set(dlg, "textNotRecommend", CoreText(go, "DescribeView/ButtonNotRecommend/textNotRecommend", "不推荐"));
			Build.Set(dlg, "numNotRecommend", CoreText(go, "DescribeView/ButtonNotRecommend/numNotRecommend", "0"));
			// Five star children named "1" to "5" each get an Image. The dialog receives only
			// their parent transform as starYellowRoot, together with the halfStar sprite.
			GameObject stars = CorePath(go, "DescribeView/StarYellow");
			for (int i = 1; i <= 5; i++)
				Build.Add<Image>(CorePath(stars, i.ToString()));
			Build.Set(dlg, "starYellowRoot", stars.transform);
			Build.Set(dlg, "halfStar", Resources.Load<Sprite>("UI/Details/halfStar"));
			Build.Set(dlg, "imageGame", Build.Add<Image>(CorePath(go, "DescribeView/ImageGame")));
			return go;
		}

		/// <summary>
		/// Search dialog: an input, search and return buttons in the navigation bar, and a scroll
		/// list whose result template is a clickable Image with one Text.
		/// </summary>
		static GameObject BuildSearchDlg()
		{
			GameObject go = HallRoot("SearchDlg");
			SearchDlg dlg = Build.Add<SearchDlg>(go);
			CoreInput(go, "NavigationBar/InputField");
			CoreButton(go, "NavigationBar/ButtonSearch", "搜索", dlg.OnClick_Search);
			CoreButton(go, "NavigationBar/ButtonReturn", "返回", dlg.OnClick_Return);
			GameObject template = HallTemplate(HallScroll(go, "ScrollRect"), "ResultTemplate", "Text");
			Build.Add<Image>(template);
			Build.Add<Button>(template);
			return go;
		}

		/// <summary>
		/// Confirmation dialog with one label and a confirm and a cancel button bound to
		/// ConfirmDlg.
		/// </summary>
		static GameObject BuildConfirmDlg()
		{
			GameObject go = HallRoot("ConfirmDlg");
			ConfirmDlg dlg = Build.Add<ConfirmDlg>(go);
			CoreText(go, "TextLabel");
			CoreButton(go, "ButtonConfirm", "确定", dlg.OnClick_Confirm);
			CoreButton(go, "ButtonCancel", "取消", dlg.OnClick_Cancel);
			return go;
		}

		// RegisterDlg / FindPwdDlg: phone number, SMS code with its countdown, two passwords (and a nickname to register)
		static GameObject BuildCodeDlg<T>(string name) where T : VerificationCodeDlg
		{
			GameObject go = HallRoot(name);
			// T is fixed when the prefab is registered (RegisterDlg or FindPwdDlg). Both get the
			// phone and code inputs as fields; the two password inputs are only switched to
			// password mode, not handed over.
			T dlg = Build.Add<T>(go);
			Build.Set(dlg, "phoneNumber", CoreInput(go, "ImageBG/InputField/InputFieldMobileNum"));
			Build.Set(dlg, "codeInput", CoreInput(go, "ImageBG/InputField/VerificationCode"));
			CoreInput(go, "ImageBG/InputField/InputFieldPwd").contentType = InputField.ContentType.Password;
			CoreInput(go, "ImageBG/InputField/InputFieldPwdAg").contentType = InputField.ContentType.Password;
			// The type test picks the wiring. RegisterDlg also gets a nickname input and a
			// register button. A T that is neither type would get no get-code, confirm or close
			// button at all.
			if (dlg is RegisterDlg register)
			{
				CoreInput(go, "ImageBG/InputField/InputFieldNickname");
				Build.Set(dlg, "getCodeBtn", CoreButton(go, "ImageBG/ButtonGetCode", "获取验证码", register.SendCode));
				CoreButton(go, "ImageBG/ButtonConfirm", "注册", register.OnClick_Confirm);
				CoreButton(go, "ImageBG/ButtonClose", "关闭", register.OnClick_Close);
			}
			else if (dlg is FindPwdDlg findPwd)
			{
				Build.Set(dlg, "getCodeBtn", CoreButton(go, "ImageBG/ButtonGetCode", "获取验证码", findPwd.SendCode));
				CoreButton(go, "ImageBG/ButtonConfirm", "确定", findPwd.OnClick_Confirm);
				CoreButton(go, "ImageBG/ButtonClose", "关闭", findPwd.OnClick_Close);
			}
			// Built after the branch so both dialog types get the countdown; it sits under
			// ButtonGetCode, starts inactive and is given to the dialog as countDownText.
			Text countDown = CoreText(go, "ImageBG/ButtonGetCode/CountDown");
			countDown.gameObject.SetActive(false);
			Build.Set(dlg, "countDownText", countDown);
			return go;
		}

		/// <summary>
		/// Update dialog with no component of its own: two texts and two buttons whose handlers are
		/// null.
		/// </summary>
		static GameObject BuildUpdateDlg()
		{
			GameObject go = HallRoot("UpdateDlg");
			CoreText(go, "TextVersion");
			CoreText(go, "TextInfo");
			CoreButton(go, "ButtonUpdate", "更新", null);
			CoreButton(go, "ButtonClose", "关闭", null);
			return go;
		}

		/// <summary>
		/// Setup dialog: the audio, music and push toggles each report their new value to a
		/// SetupDlg handler; logout and return are buttons.
		/// </summary>
		static GameObject BuildSetupDlg()
		{
			GameObject go = HallRoot("SetupDlg");
			SetupDlg dlg = Build.Add<SetupDlg>(go);
			Build.Add<Toggle>(CorePath(go, "ImageBG/ToggleAudio")).onValueChanged.AddListener(dlg.OnValueChange_Audio);
			Build.Add<Toggle>(CorePath(go, "ImageBG/ToggleMusic")).onValueChanged.AddListener(dlg.OnValueChange_Music);
			Build.Add<Toggle>(CorePath(go, "ImageBG/TogglePush")).onValueChanged.AddListener(dlg.OnValueChange_Push);
			CoreButton(go, "ImageBG/ButtonLogout", "退出登录", dlg.OnClick_Logout);
			CoreButton(go, "NavigationBar/ButtonReturn", "返回", dlg.OnClick_Return);
			return go;
		}

		/// <summary>
		/// The nickname dialog gets its input and both buttons as fields with null handlers.
		/// diamondCost is passed as a transform whose child Text starts at "0".
		/// </summary>
		static GameObject BuildNicknameChangeDlg()
		{
			GameObject go = HallRoot("NicknameChangeDlg");
			NicknameChangeDlg dlg = Build.Add<NicknameChangeDlg>(go);
			Build.Set(dlg, "inputField", CoreInput(go, "ImageBG/InputField"));
			Build.Set(dlg, "buttonGo", CoreButton(go, "ImageBG/ButtonGo", "确定", null));
			Build.Set(dlg, "buttonClose", CoreButton(go, "ImageBG/ButtonClose", "关闭", null));
			GameObject cost = CorePath(go, "ImageBG/diamondCost");
			CoreText(cost, "Text", "0");
			Build.Set(dlg, "diamondCost", cost.transform);
			return go;
		}

		/// <summary>
		/// Avatar dialog bound to ChangeAvatar's confirm and close handlers; its input is created
		/// but not handed to the component.
		/// </summary>
		static GameObject BuildAvatarChange()
		{
			GameObject go = HallRoot("AvatarChange");
			WrodCloud.Scirpt.UI.View.ChangeAvatar dlg = Build.Add<WrodCloud.Scirpt.UI.View.ChangeAvatar>(go);
			CoreInput(go, "ImageBG/InputField");
			CoreButton(go, "ImageBG/ButtonConfirm", "确定", dlg.OnClick_ConfirmAvatar);
			CoreButton(go, "ImageBG/ButtonClose", "关闭", dlg.OnClick_CloseAvatar);
			return go;
		}

		/// <summary>
		/// Web view dialog with title and URL texts and a return button bound to WebViewDlg_New.
		/// </summary>
		static GameObject BuildWebViewDlg()
		{
			GameObject go = HallRoot("WebViewDlg");
			WebViewDlg_New dlg = Build.Add<WebViewDlg_New>(go);
			CoreText(go, "TextTitle");
			CoreText(go, "TextUrl");
			CoreButton(go, "ButtonReturn", "返回", dlg.OnClick_Return);
			return go;
		}

		/// <summary>
		/// Title picker: a scroll list whose template is a clickable Image with a Text and an
		/// ImageCheck image, plus confirm and close buttons.
		/// </summary>
		static GameObject BuildSetTitleDlg()
		{
			GameObject go = HallRoot("SetTitleDlg");
			SetTitleDlg dlg = Build.Add<SetTitleDlg>(go);
			GameObject template = HallTemplate(HallScroll(go, "ImageBG/ScrollRect"), "TitleTemplate", "Text");
			Build.Add<Image>(template);
			Build.Add<Button>(template);
			Build.Add<Image>(CorePath(template, "ImageCheck"));
			CoreButton(go, "ImageBG/ButtonConfirm", "确定", dlg.OnClick_Confirm);
			CoreButton(go, "ImageBG/ButtonClose", "关闭", dlg.OnClick_Close);
			return go;
		}

		/// <summary>
		/// nicknameInputF is assigned directly, unlike the Build.Set fields elsewhere.
		/// </summary>
		static GameObject BuildSetNicknameDlg()
		{
			GameObject go = HallRoot("SetNicknameDlg");
			SetNicknameDlg dlg = Build.Add<SetNicknameDlg>(go);
			dlg.nicknameInputF = CoreInput(go, "ImageBG/InputField");
			CoreButton(go, "ImageBG/ButtonConfirm", "确定", dlg.OnClick_Confirm);
			CoreButton(go, "ImageBG/ButtonClose", "关闭", dlg.OnClick_Close);
			return go;
		}

		/// <summary>
		/// Dialog with a content text and three choices: return to the room, leave it, or close,
		/// each bound to CheckInOtherGameDlg.
		/// </summary>
		static GameObject BuildCheckInOtherGameDlg()
		{
			GameObject go = HallRoot("CheckInOtherGameDlg");
			CheckInOtherGameDlg dlg = Build.Add<CheckInOtherGameDlg>(go);
			CoreText(go, "ImageBG/TextContent");
			CoreButton(go, "ImageBG/ButtonReturn", "返回房间", dlg.OnClick_Return);
			CoreButton(go, "ImageBG/ButtonLeave", "离开房间", dlg.OnClick_Leave);
			CoreButton(go, "ImageBG/ButtonClose", "关闭", dlg.OnClick_Close);
			return go;
		}

		/// <summary>
		/// Unlock dialog: gold, stone and discount texts with gold, stone and close buttons bound
		/// to UnlockGameDlg.
		/// </summary>
		static GameObject BuildUnlockGameDlg()
		{
			GameObject go = HallRoot("UnlockGameDlg");
			UnlockGameDlg dlg = Build.Add<UnlockGameDlg>(go);
			CoreText(go, "ImageBG/TextGold");
			CoreText(go, "ImageBG/TextStone");
			CoreText(go, "ImageBG/TextDiscount");
			CoreButton(go, "ImageBG/ButtonGold", "金币解锁", dlg.OnClick_Gold);
			CoreButton(go, "ImageBG/ButtonStone", "宝石解锁", dlg.OnClick_Stone);
			CoreButton(go, "ImageBG/ButtonClose", "关闭", dlg.OnClick_Close);
			return go;
		}

		// the diamond list of the personal page (ChargeInfoDlg); the pay kind is chosen in the ImageTip prefab
		static GameObject BuildImageCharge()
		{
			GameObject go = HallRoot("ImageCharge");
			ChargeInfoDlg dlg = Build.Add<ChargeInfoDlg>(go);
			// Same four slots as HallCharge, but each button calls OnClick_LoginTip with its
			// index, and all four start inactive.
			for (int i = 0; i < 4; i++)
			{
				GameObject item = CorePath(go, "Image/ChargeItems/" + i);
				CoreText(item, "TextDiamond");
				HallArgButton(item, "Button", "", dlg, "OnClick_LoginTip", i);
				item.SetActive(false);
			}
			CoreButton(go, "Image/ButtonClose", "关闭", dlg.OnClick_LoginClose);
			// The pay-kind tip is not built inside this prefab; HallPrefab("ImageTip") is stored
			// as LoginImageTipPrefab, matching the ImageTip path registered above.
			Build.Set(dlg, "LoginImageTipPrefab", HallPrefab("ImageTip"));
			return go;
		}

		/// <summary>
		/// Pay-kind tip with Alipay, WeChat and close buttons, all created with null handlers and
		/// no component.
		/// </summary>
		static GameObject BuildImageTip()
		{
			GameObject go = HallRoot("ImageTip");
			CoreButton(go, "ButtonZhifubao", "支付宝", null);
			CoreButton(go, "ButtonWechat", "微信", null);
			CoreButton(go, "ButtonClose", "关闭", null);
			return go;
		}

		/// <summary>
		/// Each edit of the input calls OnValueChange_Stone; the gold text starts at "0", beside a
		/// rate text.
		/// </summary>
		static GameObject BuildStoneExchangeGoldDlg()
		{
			GameObject go = HallRoot("StoneExchangeGoldDlg");
			StoneExchangeGoldDlg dlg = Build.Add<StoneExchangeGoldDlg>(go);
			CoreText(go, "ImageBG/TextRate");
			CoreText(go, "ImageBG/TextGold", "0");
			CoreInput(go, "ImageBG/InputField").onValueChanged.AddListener(dlg.OnValueChange_Stone);
			CoreButton(go, "ImageBG/ButtonExchange", "兑换", dlg.OnClick_Exchange);
			CoreButton(go, "ImageBG/ButtonClose", "关闭", dlg.OnClick_Close);
			return go;
		}

		/// <summary>
		/// Invite dialog whose name text and three buttons are all handed to ReceiveInviteDlg as
		/// fields; the buttons' handlers are null.
		/// </summary>
		static GameObject BuildReceiveInviteDlg()
		{
			GameObject go = HallRoot("ReceiveInviteDlg");
			ReceiveInviteDlg dlg = Build.Add<ReceiveInviteDlg>(go);
			Build.Set(dlg, "playername", CoreText(go, "ImageBG/TextName"));
			Build.Set(dlg, "buttonGo", CoreButton(go, "ImageBG/ButtonGo", "加入", null));
			Build.Set(dlg, "buttonCancel", CoreButton(go, "ImageBG/ButtonCancel", "拒绝", null));
			Build.Set(dlg, "buttonClose", CoreButton(go, "ImageBG/ButtonClose", "关闭", null));
			return go;
		}

		/// <summary>
		/// m_view is the list built by HallListView under ScrollRect with "NotificationItem" as its
		/// item name. DiamondCount starts at "0" under detail, and detail goes to the dialog as a
		/// transform.
		/// </summary>
		static GameObject BuildNotificationDlg()
		{
			GameObject go = HallRoot("NotificationDlg");
			NotificationDlg dlg = Build.Add<NotificationDlg>(go);
			Build.Set(dlg, "buttonClose", CoreButton(go, "ButtonClose", "关闭", null));
			Build.Set(dlg, "ButtonSend", CoreButton(go, "ButtonSend", "发送", null));
			Build.Set(dlg, "inputField", CoreInput(go, "InputField"));
			GameObject detail = CorePath(go, "detail");
			CoreText(detail, "DiamondCount", "0");
			Build.Set(dlg, "detail", detail.transform);
			Build.Set(dlg, "m_view", HallListView(go, "ScrollRect", "NotificationItem"));
			return go;
		}

		/// <summary>
		/// The invite list uses LoopVerticalScrollRect. Its content is the Content child, and its
		/// prefabSource names the InvitePlayerItem path registered above. The empty-list text
		/// starts hidden.
		/// </summary>
		static GameObject BuildInvite()
		{
			GameObject go = HallRoot("Invite");
			InviteDlg dlg = Build.Add<InviteDlg>(go);
			GameObject scroll = CorePath(go, "ScrollView");
			LoopVerticalScrollRect list = Build.Add<LoopVerticalScrollRect>(scroll);
			list.content = CorePath(scroll, "Content").GetComponent<RectTransform>();
			list.prefabSource.prefabName = "Prefabs/UI/InvitePlayerItem";
			CoreText(go, "TextEmpty", "暂无可邀请的玩家").gameObject.SetActive(false);
			CoreButton(go, "ButtonRecent", "最近在线", dlg.OnClick_Recent);
			CoreButton(go, "ButtonGangFriend", "社群好友", dlg.OnClick_GangFriend);
			CoreButton(go, "ButtonInvite", "邀请", dlg.OnClick_Invite);
			CoreButton(go, "ButtonClose", "关闭", dlg.OnClick_Close);
			return go;
		}
	}
}
