using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
	// Scene "Login": the platform's main menu (UIRoot with the main panel, the reused login dialog and the pop-up layer),
	// the persistent GlobalListener and WebSendMessage objects. LoginHallScreens.cs adds the other screens through AddLoginScreens.
	public static partial class Scenes
	{
		static partial void AddLoginScreens(GameObject canvas);

		static partial void RegisterLogin()
		{
			EngineHost.RegisterScene("Login", BuildLogin);
			EngineHost.RegisterPrefab("Prefabs/UI/CheckUserSuspend", BuildCheckUserSuspend);
			EngineHost.RegisterPrefab("Prefabs/UI/Chat", () => CoreChat(null));
			RegisterChatItem();
		}

		static readonly string[] MainPages = { "Encyclopedia", "Info", "Fight", "Gang", "Personal" };

		static void BuildLogin()
		{
			GameObject canvas = CoreCanvas();
			Build.Add<CanvasController>(canvas);
			GlobalListener listener = Build.Add<GlobalListener>(Build.Go("GlobalListener"));
			listener.sharesdk = Build.Add<cn.sharesdk.unity3d.ShareSDK>(listener.gameObject);
			Build.Add<WebSendMessage>(Build.Go("WebSendMessage"));
			Build.Add<EventSystem>(Build.Go("EventSystem"));

			GameObject uiRoot = CorePath(canvas, "UIRoot");
			UIRootManager manager = Build.Add<UIRootManager>(uiRoot);

			// main panel: the pages above, their buttons below (BottomPanel child i opens UpPanel child i)
			GameObject mainPanel = CorePath(uiRoot, "MainPanel");
			GameObject upPanel = CorePath(mainPanel, "UpPanel");
			GameObject bottomPanel = CorePath(mainPanel, "BottomPanel");
			MainPanelDlg mainPanelDlg = Build.Add<MainPanelDlg>(mainPanel);
			for (int i = 0; i < MainPages.Length; i++)
			{
				GameObject page = CorePath(upPanel, MainPages[i]);
				if (MainPages[i] == "Encyclopedia" || MainPages[i] == "Fight")
					CoreBanner(page, "NavigationBar/Notification");
				int index = i;
				Button button = CoreButton(bottomPanel, "Button" + MainPages[i], null, () => mainPanelDlg.OnClick_BottomBtn(index));
				Build.Ui<Image>(button.gameObject, "Image");
			}
			Build.Set(mainPanelDlg, "BottomPanel", bottomPanel.transform);
			Build.Set(mainPanelDlg, "UpPanel", upPanel.transform);
			foreach (string sprite in new[] { "baikeOn", "baikeOff", "infoOn", "infoOff", "pkOn", "pkOff", "personalOn", "personalOff" })
				Build.Set(mainPanelDlg, sprite, Resources.Load<Sprite>("UI/MainPanel/" + sprite));

			// the login dialog, reused by UIRootManager.CreatLogin
			GameObject reUseUI = CorePath(uiRoot, "ReUseUI");
			GameObject login = CorePath(reUseUI, "Login");
			login.SetActive(false);
			LoginDlg loginDlg = Build.Add<LoginDlg>(login);
			CoreInput(login, "LoginPanel/AccountLine/Account");
			CoreInput(login, "LoginPanel/PasswordLine/Password").contentType = InputField.ContentType.Password;
			CoreButton(login, "LoginPanel/ButtonLogin", "登录", () => loginDlg.OnClick_Login());
			CoreButton(login, "LoginPanel/ButtonQQLogin", "QQ登录", loginDlg.OnClick_QQLogin);
			CoreButton(login, "LoginPanel/ButtonWeChatLogin", "微信登录", loginDlg.OnClick_WechatLogin);
			CoreButton(login, "LoginPanel/ButtonRegister", "创建账号", loginDlg.OnClick_Register);
			CoreButton(login, "LoginPanel/ButtonForgetPassword", "忘记密码", loginDlg.OnClick_ForgetPassword);
			CoreButton(login, "NavigationBar/ButtonReturn", "返回", loginDlg.OnClick_Return);

			GameObject popWindow = CorePath(uiRoot, "PopWindow");
			manager.transMainPanel = mainPanel.transform;
			manager.transReUseUI = reUseUI.transform;
			manager.transPopWindow = popWindow.transform;

			AddLoginScreens(canvas);
		}

		// Prefabs/UI/CheckUserSuspend: the idle warning WebSendMessage puts under Canvas after 180 s without a move
		static GameObject BuildCheckUserSuspend()
		{
			GameObject go = Build.Go("CheckUserSuspend");
			Build.Add<RectTransform>(go);
			Build.Ui<Text>(go, "Text").text = "您已经长时间未操作，请尽快操作，否则将被踢出房间";
			CoreButton(go, "ButtonClose", "确定", null);
			return go;
		}

		// ---- helpers shared by the Login, Hall and Switch builders ----

		static GameObject CoreCanvas()
		{
			GameObject canvas = Build.Go("Canvas");
			Build.Add<RectTransform>(canvas);
			Build.Add<Canvas>(canvas);
			Build.Add<CanvasScaler>(canvas);
			return canvas;
		}

		// Path with a RectTransform on every object of the chain
		static GameObject CorePath(GameObject root, string path)
		{
			GameObject cur = root;
			foreach (string part in path.Split('/'))
			{
				cur = Build.Path(cur, part);
				Build.Add<RectTransform>(cur);
			}
			return cur;
		}

		static Button CoreButton(GameObject root, string path, string label, UnityAction onClick)
		{
			GameObject go = CorePath(root, path);
			Build.Add<Image>(go);
			Button button = Build.Add<Button>(go);
			if (label != null)
				Build.Ui<Text>(go, "Text").text = label;
			if (onClick != null)
				button.onClick.AddListener(onClick);
			return button;
		}

		static InputField CoreInput(GameObject root, string path)
		{
			GameObject go = CorePath(root, path);
			InputField input = Build.Add<InputField>(go);
			input.textComponent = Build.Ui<Text>(go, "Text");
			return input;
		}

		static Text CoreText(GameObject root, string path, string text = "")
		{
			Text t = Build.Add<Text>(CorePath(root, path));
			t.text = text;
			return t;
		}

		// a scrolling announcement banner (NotificationAnimation with its Text)
		static NotificationAnimation CoreBanner(GameObject root, string path)
		{
			GameObject go = CorePath(root, path);
			NotificationAnimation banner = Build.Add<NotificationAnimation>(go);
			Build.Set(banner, "textShow", CoreText(go, "Text"));
			return banner;
		}

		// the room chat panel "Chat" (ChatDlg) under parent, inactive; parent null gives the prefab's root
		static GameObject CoreChat(GameObject parent)
		{
			GameObject chat = parent != null ? CorePath(parent, "Chat") : Build.Go("Chat");
			Build.Add<RectTransform>(chat);
			ChatDlg chatDlg = Build.Add<ChatDlg>(chat);
			CorePath(chat, "ImageBg/ImageTopBg");
			ScrollRect scroll = Build.Add<ScrollRect>(CorePath(chat, "ImageBg/Scroll View"));
			GameObject content = CorePath(chat, "ImageBg/Scroll View/Viewport/Content");
			Build.Add<VerticalLayoutGroup>(content);
			scroll.viewport = CorePath(chat, "ImageBg/Scroll View/Viewport").GetComponent<RectTransform>();
			scroll.content = content.GetComponent<RectTransform>();
			CoreButton(chat, "ButtonVoid", null, chatDlg.OnClick_Void);
			CoreButton(chat, "ImageBg/ButtonReturn", "返回", chatDlg.OnClick_Return);
			CoreButton(chat, "ImageBg/ButtonSend", "发送", chatDlg.OnClick_SendMsg);
			Build.Set(chatDlg, "inputText", CoreInput(chat, "ImageBg/InputField"));
			Build.Set(chatDlg, "chatBubbleBg", Resources.Load<Sprite>("UI/Chat/chatBubbleBg"));
			Build.Set(chatDlg, "chatItemPrefab", Resources.Load<GameObject>("Prefabs/UI/ChatItem"));
			chat.SetActive(false);
			return chat;
		}

		static void RegisterChatItem()
		{
			EngineHost.RegisterPrefab("Prefabs/UI/ChatItem", () =>
			{
				GameObject item = Build.Go("ChatItem");
				Build.Add<RectTransform>(item);
				CoreText(item, "TextName");
				Build.Add<Image>(CorePath(item, "ImageLineBg"));
				CoreText(item, "ImageLineBg/TextLine");
				return item;
			});
		}
	}
}
