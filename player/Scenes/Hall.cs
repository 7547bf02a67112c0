using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	// Scene "Hall": one game's lobby. Canvas/Hall (room list), Canvas/HallBottom, Canvas/Room (members, ready, chat),
	// Canvas/CreateRoom, Canvas/NotificationDlg. LoginHallScreens.cs adds the other screens through AddHallScreens.
	public static partial class Scenes
	{
		static partial void AddHallScreens(GameObject canvas);

		static partial void RegisterHall()
		{
			EngineHost.RegisterScene("Hall", BuildHall);
			EngineHost.RegisterPrefab("Prefabs/UI/RoomItem", BuildRoomItem);
		}

		static void BuildHall()
		{
			GameObject canvas = CoreCanvas();
			Build.Add<VoiceController>(canvas);

			GameObject hall = BuildHallList(canvas);

			GameObject hallBottom = CorePath(canvas, "HallBottom");
			HallBottomDlg bottomDlg = Build.Add<HallBottomDlg>(hallBottom);
			Transform[] pages = new Transform[5];
			pages[(int)HallPageEnum.main] = hall.transform;
			Build.Set(bottomDlg, "pages", pages);
			CoreButton(hallBottom, "ButtonMain", "大厅", bottomDlg.OnClick_Main);
			CoreButton(hallBottom, "ButtonRank", "排行", bottomDlg.OnClick_Rank);
			CoreButton(hallBottom, "ButtonShop", "商城", bottomDlg.OnClick_Shop);
			CoreButton(hallBottom, "ButtonPersonal", "个人", bottomDlg.OnClick_Personal);

			BuildRoom(canvas);
			BuildCreateRoom(canvas);
			// the trumpet's dialog of the hall and the room, kept and hidden between uses
			GameObject notification = BuildNotificationDlg();
			notification.transform.SetParent(canvas.transform, false);
			notification.SetActive(false);

			AddHallScreens(canvas);
		}

		static GameObject BuildHallList(GameObject canvas)
		{
			GameObject hall = CorePath(canvas, "Hall");
			HallDlg hallDlg = Build.Add<HallDlg>(hall);

			GameObject scrollView = CorePath(hall, "ScrollView");
			GameObject content = CorePath(scrollView, "Content");
			GridLayoutGroup grid = Build.Add<GridLayoutGroup>(content);
			grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
			grid.constraintCount = 3;
			LoopVerticalScrollRect scroll = Build.Add<LoopVerticalScrollRect>(scrollView);
			scroll.content = content.GetComponent<RectTransform>();
			scroll.prefabSource.prefabName = "Prefabs/UI/RoomItem";
			Build.Add<SG.InitOnStart>(scrollView);

			Build.Add<Image>(CorePath(hall, "Top/ImageBG/ImageTitle"));
			CoreButton(hall, "Top/ImageBG/ImageTrump", null, hallDlg.OnClick_ImageTrump);
			CoreBanner(hall, "Top/ImageBG/ImageTrump/NotificationHall");
			CoreButton(hall, "Top/ButtonReturn", "返回", hallDlg.OnClick_ReturnNews);
			CoreButton(hall, "Top/ButtonRule", "规则", hallDlg.OnClick_Rule);
			CoreButton(hall, "Top/ButtonShare", "分享", hallDlg.OnClick_Share);
			CoreButton(hall, "ButtonQuick", "快速开始", hallDlg.OnClick_Quick);
			CoreButton(hall, "ButtonCreate", "创建房间", hallDlg.OnClick_CreatRoom);
			CoreButton(hall, "ButtonAI", "人机对战", hallDlg.OnClick_AIGame);

			GameObject askPwd = CorePath(hall, "AskInputPwd");
			CoreInput(askPwd, "ImageBG/InputField");
			CoreButton(askPwd, "ImageBG/ButtonConfirm", "确定", hallDlg.OnClick_EnterPwdRoom);
			CoreButton(askPwd, "ImageBG/ButtonClose", "取消", hallDlg.OnClick_CloseAskInputPwd);
			askPwd.SetActive(false);

			GameObject askReturn = CorePath(hall, "AskReturnGame");
			CoreText(askReturn, "Text", "是否返回游戏？");
			CoreButton(askReturn, "ButtonConfirm", "确定", hallDlg.OnClick_ConfirmReturnGame);
			CoreButton(askReturn, "ButtonCancel", "取消", hallDlg.OnClick_CancelReturnGame);
			askReturn.SetActive(false);
			return hall;
		}

		// Prefabs/UI/RoomItem: a cell of the room list
		static GameObject BuildRoomItem()
		{
			GameObject item = Build.Go("RoomItem");
			Build.Add<RectTransform>(item);
			RoomItem roomItem = Build.Add<RoomItem>(item);
			Build.Add<Image>(item);
			Build.Add<Button>(item).onClick.AddListener(roomItem.OnClick_EnterRoom);
			CoreText(item, "TextTitle");
			CoreText(item, "TextNum");
			CoreText(item, "TextStatus");
			return item;
		}

		static void BuildRoom(GameObject canvas)
		{
			GameObject room = CorePath(canvas, "Room");
			RoomDlg roomDlg = Build.Add<RoomDlg>(room);

			CoreText(room, "ImageTop/Title");
			CoreButton(room, "ImageTop/ImageTrump", null, roomDlg.OnClick_ImageTrump);
			CoreBanner(room, "ImageTop/ImageTrump/NotificationRoom");
			CoreButton(room, "ImageTop/ButtonReturn", "返回", roomDlg.OnClick_Return);
			CoreButton(room, "ImageTop/ButtonWatch", "围观", roomDlg.OnClick_Watch);
			CoreButton(room, "ImageTop/ButtonInvite", "邀请", roomDlg.OnClick_Invite);
			CoreButton(room, "ImageTop/ButtonShare", "分享", roomDlg.OnClick_Share);

			GameObject players = CorePath(room, "PlayerInfoRoot");
			for (int i = 0; i < 9; i++)
				BuildRoomSeat(players, "Player" + i);

			CoreButton(room, "ImageBottomBg/ButtonSpeak", null, roomDlg.OnClick_Speak);
			CoreButton(room, "ImageBottomBg/ButtonSeat", null, roomDlg.OnClick_Seat);
			Button ready = CoreButton(room, "ImageBottomBg/ButtonReady", null, roomDlg.OnClick_Ready);
			Build.Add<Mr_Jack.ToggleButtonController>(ready.gameObject);
			Build.Set(roomDlg, "buttonReady", ready);
			Button call = CoreButton(room, "ImageBottomBg/ButtonCall", null, roomDlg.OnClick_CallRoomMember);
			Build.Set(roomDlg, "callRoomMember", call.GetComponent<Image>());
			GameObject coolDown = CorePath(room, "ImageBottomBg/ButtonCall/ImageCoolDown");
			Build.Set(roomDlg, "callCoolDown", Build.Add<Image>(coolDown));
			coolDown.SetActive(false);

			CoreButton(room, "ButtonChat", "聊天", roomDlg.OnClick_Chat);
			Build.Add<Image>(CorePath(room, "ButtonChat/ImageNotification")).gameObject.SetActive(false);
			CoreChat(room);

			GameObject countdown = CorePath(room, "Countdown");
			CoreText(countdown, "Text", "0");
			countdown.SetActive(false);

			GameObject watch = CorePath(room, "Watch");
			WatchSubDlg watchDlg = Build.Add<WatchSubDlg>(watch);
			GameObject[] lookers = new GameObject[5];
			for (int i = 0; i < lookers.Length; i++)
			{
				lookers[i] = CorePath(watch, "Looker" + i);
				CoreText(lookers[i], "Text");
				lookers[i].SetActive(false);
			}
			watchDlg.giftObject = lookers;
			CoreButton(watch, "ButtonClose", "关闭", watchDlg.OnClick_Close);
			watch.SetActive(false);

			GameObject gift = CorePath(room, "ImageGift");
			Build.Add<GiftDlg>(gift);
			gift.SetActive(false);

			room.SetActive(false);
		}

		static void BuildRoomSeat(GameObject players, string name)
		{
			GameObject seat = CorePath(players, name);
			RoomMemberItem item = Build.Add<RoomMemberItem>(seat);
			CoreText(seat, "TextName");
			CoreText(seat, "TextPower");
			Build.Add<Image>(CorePath(seat, "ImagePower"));
			Build.Add<Image>(CorePath(seat, "ImageSpeak"));
			Build.Add<Image>(CorePath(seat, "ImageReady"));
			Build.Add<Image>(CorePath(seat, "ImageNumBg"));
			Build.Add<Image>(CorePath(seat, "ImageTitle"));
			CoreText(seat, "TextTitle");
			Button avatar = CoreButton(seat, "ButtonAvatar", null, item.OnClick_Avatar);
			Build.Add<AsyncImageDownload>(avatar.gameObject);
		}

		static void BuildCreateRoom(GameObject canvas)
		{
			GameObject createRoom = CorePath(canvas, "CreateRoom");
			CreateRoomDlg dlg = Build.Add<CreateRoomDlg>(createRoom);
			Build.Set(dlg, "inputRoomName", CoreInput(createRoom, "ImageBG/InputRoomName"));
			Build.Set(dlg, "inputRoomPwd", CoreInput(createRoom, "ImageBG/InputRoomPwd"));
			Build.Set(dlg, "textMemberCount", CoreText(createRoom, "ImageBG/MemberCount/Text"));
			Build.Set(dlg, "textRoundTime", CoreText(createRoom, "ImageBG/RoundTime/Text"));
			CoreButton(createRoom, "ImageBG/MemberCount/ButtonAdd", "+", dlg.OnClick_AddMember);
			CoreButton(createRoom, "ImageBG/MemberCount/ButtonSub", "-", dlg.OnClick_SubMember);
			CoreButton(createRoom, "ImageBG/RoundTime/ButtonChange", "切换", dlg.OnClick_ChangeRoundTime);
			CoreButton(createRoom, "ImageBG/ButtonCreate", "创建", dlg.OnClick_Create);
			CoreButton(createRoom, "ImageBG/ButtonClose", "关闭", dlg.OnClick_Close);
			createRoom.SetActive(false);
		}
	}
}
