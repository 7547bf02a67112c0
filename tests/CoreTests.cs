/*
 * Drives the platform core end to end through the Harness: each test builds one in a using block,
 * creates users, rooms and server pushes through h.Server, works the UI with "click" and "type"
 * commands, and polls conditions with h.Until. The private helpers chain: Login adds a server
 * account and calls LogInAs, which waits for the system config before typing into the login panel;
 * EnterHall then QuickJoin put the logged-in user in a room; StartGame chains all of them with a
 * second user's ready to reach a running game. State carries between steps through the NetManager
 * instance, PlayerPrefs and scenes registered with EngineHost, so the helpers must run in that
 * order. Server-side effects are checked by scanning the room log strings and client-side ones by
 * looking for active objects and toasts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using XMPP;
using Xunit;

using static Tests.Harness;

namespace Tests
{
	// The platform core through the start: Login, announcements, hall, rooms, chat, game start, reconnect, idle warning.
	public class CoreTests
	{
		/// <summary>
		/// Every login step addresses children of this path, the login dialog under the reusable UI
		/// root.
		/// </summary>
		const string LoginPath = "Canvas/UIRoot/ReUseUI/Login";

		/// <summary>
		/// Calls NetManager.Instance() on each access, so every read sees the current instance.
		/// </summary>
		static NetManager NM { get { return NetManager.Instance(); } }

		/// <summary>
		/// Pre-order depth-first walk: the node itself, then each child's subtree in child-index
		/// order. A root with children A (holding B) and C yields root, A, B, C. Children are
		/// reached through childCount and GetChild, with no check of whether they are active.
		/// </summary>
		static IEnumerable<Transform> All(Transform t)
		{
			yield return t;
			for (int i = 0; i < t.childCount; i++)
				foreach (Transform c in All(t.GetChild(i)))
					yield return c;
		}

		static IEnumerable<Transform> SceneObjects()
		{
			// Null roots are dropped before the walk; each remaining root contributes its whole
			// subtree.
			return EngineHost.SceneRoots().Where(r => r != null).SelectMany(r => All(r.transform));
		}

		// a toast (CommonFunc.ShowMessage) with this text is shown
		static bool Toast(string text)
		{
			// A toast counts only when an object named MessageTip is active in the hierarchy and
			// its first Text child holds exactly this text; the null check comes first so a tip
			// with no Text is skipped rather than throwing.
			return SceneObjects().Any(t => t.name == "MessageTip" && t.gameObject.activeInHierarchy
				&& t.GetComponentInChildren<Text>() != null && t.GetComponentInChildren<Text>().text == text);
		}

		static bool SceneIs(string name)
		{
			return SceneManager.GetActiveScene().name == name;
		}

		static bool Sent(Harness h, int roomid, int code)
		{
			// Matches on the JSON fragment with its trailing comma, so asking for code 10 does not
			// match a message with code 100; the fromserver false part keeps only messages the
			// client itself sent.
			return h.Server.RoomLog(roomid).Any(m => m.Contains("\"code\":" + code + ",") && m.Contains("\"fromserver\":false"));
		}

		// opens the login panel as a guest (the Personal tab) and logs in through it
		static int Login(Harness h, string account, string nickname)
		{
			// The account gets the fixed password pw123 that LogInAs types; the assert ties the id
			// the client holds after login to the id the server created.
			int uid = h.Server.AddUser(account, "pw123", nickname);
			LogInAs(h, account);
			Assert.Equal(uid, NM.userData.userid);
			return uid;
		}

		static void LogInAs(Harness h, string account)
		{
			// The login panel is used only after the system config has arrived with this server's
			// XMPP port, and the helper returns only once the notification client reports
			// Connected.
			Assert.True(h.Until(() => NM.systemConfigData.trumpetPort == h.Server.XmppPort));
			h.Run("click Canvas/UIRoot/MainPanel/BottomPanel/ButtonPersonal");
			Assert.True(Active(LoginPath));
			h.Run("type " + LoginPath + "/LoginPanel/AccountLine/Account " + account);
			h.Run("type " + LoginPath + "/LoginPanel/PasswordLine/Password pw123");
			h.Run("click " + LoginPath + "/LoginPanel/ButtonLogin");
			Assert.True(h.Until(() => NM.notificationClient != null && NM.notificationClient.connectType == XMPPClient.ConnectType.Connected));
		}

		// the start button of a game's details: CheckUserInRoomService -> NormalStart -> "Hall"
		static void EnterHall(Harness h, int gameid)
		{
			PlayerPrefs.SetInt("StonesGuide", 1);
			PlayerPrefs.SetInt("BricksGuide", 1);
			PlayerPrefs.SetInt("DuelGuide", 1);
			// The launch id is set before the check service is sent; the last assert confirms the
			// client took that id as its current game once the hall is up.
			NM.userData.DescribeData.gameLaunchId = gameid;
			WebSendMessage.Instance().SendCheckUserInRoomService();
			Assert.True(h.Until(() => SceneIs("Hall") && Active("Canvas/Hall")));
			Assert.Equal(gameid, NM.userData.gameid);
		}

		// MrJack_GameDefaultManager.isRobotRoom (internal)
		static bool RobotRoom()
		{
			// Reads the field isRobotRoom by reflection from the instance
			// MrJack_GameDefaultManager.Instance returns, with binding flags covering public and
			// non-public instance fields, and casts it to bool.
			return (bool)typeof(MrJack_GameDefaultManager).GetField("isRobotRoom", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
				.GetValue(MrJack_GameDefaultManager.Instance);
		}

		static bool InRoom()
		{
			// All three must hold: the room panel is shown, the room id is positive (tests read -1
			// after leaving or a failed join), and the client has a member record for itself.
			return Active("Canvas/Room") && NM.userData.curRoomData.roomid > 0 && NM.userData.GetCurRoomMemberData() != null;
		}

		static void QuickJoin(Harness h)
		{
			h.Run("click Canvas/Hall/ButtonQuick");
			Assert.True(h.Until(InRoom));
		}

		static RoomItem Cell(int roomid)
		{
			// Gives null when no list item carries that room id, so callers wait on it with Until
			// instead of asserting at once.
			return Harness.Find("Canvas/Hall/ScrollView/Content").GetComponentsInChildren<RoomItem>().FirstOrDefault(c => c.roomID == roomid);
		}

		static int OtherRoom(Harness h, string account, int gameid, string title, string pwd)
		{
			// The creator gets password x, which no test logs in with; the room is made through
			// the server's CreateRoomService call with 4 seats, and an empty pwd gives a room the
			// hall opens without the password prompt.
			int other = h.Server.AddUser(account, "x", account);
			h.Server.Call(other, "CreateRoomService", "{\"gameid\":" + gameid + ",\"title\":\"" + title + "\",\"maxnum\":4,\"timeout\":30,\"password\":\"" + pwd + "\"}");
			return h.Server.RoomIdOf(other);
		}

		// a game scene with the objects the core reads (Canvas), in place of the game's own builder
		static void PlainGameScene(string name)
		{
			// Registers a builder that creates only a Canvas object; it must be registered before
			// the scene of that name is loaded.
			EngineHost.RegisterScene(name, () =>
			{
				GameObject canvas = new GameObject("Canvas");
				canvas.AddComponent<Canvas>();
			});
		}

		[Fact]
		public void StartOpensLoginAsGuestWithSystemConfig()
		{
			using (Harness h = new Harness())
			{
				Assert.Equal("Login", h.Run("scene"));
				// A userid of -1 means no user is logged in; the config values after it arrive
				// asynchronously and are polled.
				Assert.Equal(-1, NM.userData.userid);
				Assert.NotNull(Harness.Find("Canvas").GetComponent<CanvasController>());
				Assert.NotNull(Harness.Find("GlobalListener").GetComponent<GlobalListener>());
				Assert.NotNull(WebSendMessage.Instance());
				Assert.NotNull(Harness.Find("Canvas/UIRoot").GetComponent<UIRootManager>());
				Assert.NotNull(Harness.Find("Canvas/UIRoot/MainPanel").GetComponent<MainPanelDlg>());
				Assert.NotNull(Harness.Find(LoginPath).GetComponent<LoginDlg>());
				Assert.True(h.Until(() => NM.systemConfigData.trumpetPort == h.Server.XmppPort));
				Assert.Equal("127.0.0.1", NM.systemConfigData.trumpetServer);
				Assert.True(NM.systemConfigData.isOpenGame);
				Assert.False(string.IsNullOrEmpty(NM.netLouder.sysLouder));
				Assert.True(Active("Canvas/UIRoot/MainPanel/BottomPanel/ButtonFight"));
			}
		}

		[Fact]
		public void LoginWithEmptyFieldWrongPasswordAndRight()
		{
			using (Harness h = new Harness())
			{
				h.Server.AddUser("alice", "pw123", "Alice");
				Assert.True(h.Until(() => NM.systemConfigData.trumpetPort > 0));
				h.Run("click Canvas/UIRoot/MainPanel/BottomPanel/ButtonPersonal");
				// The empty-account and empty-password toasts are asserted without Until because
				// they appear on the click, while the wrong password needs the server's answer and
				// is polled.
				h.Run("click " + LoginPath + "/LoginPanel/ButtonLogin");
				Assert.True(Toast("用户名不可为空"));
				h.Run("type " + LoginPath + "/LoginPanel/AccountLine/Account alice");
				h.Run("click " + LoginPath + "/LoginPanel/ButtonLogin");
				Assert.True(Toast("密码不可为空"));
				h.Run("type " + LoginPath + "/LoginPanel/PasswordLine/Password nope");
				h.Run("click " + LoginPath + "/LoginPanel/ButtonLogin");
				Assert.True(h.Until(() => Toast("密码错误")));
				Assert.Equal(-1, NM.userData.userid);
				Assert.True(Active(LoginPath));

				h.Run("type " + LoginPath + "/LoginPanel/PasswordLine/Password pw123");
				h.Run("click " + LoginPath + "/LoginPanel/ButtonLogin");
				Assert.True(h.Until(() => NM.notificationClient != null && NM.notificationClient.connectType == XMPPClient.ConnectType.Connected));
				Assert.Equal("Alice", NM.userData.nickname);
				Assert.True(h.Until(() => !Active(LoginPath)));
				// After a successful login the account name is kept in PlayerPrefs under the key
				// account.
				Assert.Equal("alice", PlayerPrefs.GetString("account", ""));
			}
		}

		[Fact]
		public void SavedCredentialsLogInAtStart()
		{
			using (Harness h = new Harness(false))
			{
				h.Server.AddUser("bob", "pw123", "Bob");
				// The three prefs are written before Login is loaded, and the test passes only if
				// the client reaches Connected without any click.
				PlayerPrefs.SetString("account", "bob");
				PlayerPrefs.SetString("password", "pw123");
				PlayerPrefs.SetString("logintype", "1");
				SceneManager.LoadScene("Login");
				Assert.True(h.Until(() => NM.notificationClient != null && NM.notificationClient.connectType == XMPPClient.ConnectType.Connected));
				Assert.Equal("Bob", NM.userData.nickname);
			}
		}

		[Fact]
		public void AnnouncementIsSentReceivedAndScrolled()
		{
			using (Harness h = new Harness())
			{
				Login(h, "alice", "Alice");
				int diamondBefore = NM.userData.diamond;
				h.Run("click Canvas/UIRoot/MainPanel/UpPanel/Encyclopedia/NavigationBar/ButtonTrumpet");
				h.Frames(2);
				h.Run("type Canvas/UIRoot/PopWindow/NotificationDlg/InputField 大家好");
				h.Run("click Canvas/UIRoot/PopWindow/NotificationDlg/ButtonSend");
				Assert.True(h.Until(() => NM.netLouder.louderRecords.Contains("[Alice]大家好")));
				Assert.True(h.Until(() => NotificationAnimation.strShow == "[Alice]大家好"));
				// Sending the trumpet costs exactly sendTrumpetCost diamonds: with 100 before and
				// a cost of 10, 90 must remain.
				Assert.Equal(diamondBefore - NM.systemConfigData.sendTrumpetCost, NM.userData.diamond);
				NotificationAnimation banner = Harness.Find("Canvas/UIRoot/MainPanel/UpPanel/Encyclopedia/NavigationBar/Notification").GetComponent<NotificationAnimation>();
				Assert.True(h.Until(() => banner.GetComponentInChildren<Text>().text == "[Alice]大家好"));
				// the tween's end frees the banner again and the system announcement follows
				Assert.True(h.Until(() => NotificationAnimation.strShow == NM.netLouder.sysLouder));

				// in a game's hall the hall's banner scrolls the next one
				EnterHall(h, 1);
				h.Server.Announce("Bob", "开黑吗");
				Text hallBanner = Harness.Find("Canvas/Hall/Top/ImageBG/ImageTrump/NotificationHall/Text").GetComponent<Text>();
				Assert.True(h.Until(() => hallBanner.text == "[Bob]开黑吗"));
			}
		}

		// the rows of a NotificationDlg's history
		static string[] Rows(string dlg)
		{
			// Texts of every Text under the history's content, in hierarchy order, so
			// SequenceEqual checks the order of the entries too.
			return Harness.Find(dlg + "/ScrollRect/Viewport/Content").GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
		}

		[Fact]
		public void AnnouncementHistoryInTheMenuTheHallAndTheRoom()
		{
			using (Harness h = new Harness())
			{
				Login(h, "alice", "Alice");
				int bob = h.Server.AddUser("bob", "x", "Bob");
				string menu = "Canvas/UIRoot/PopWindow/NotificationDlg";
				h.Run("click Canvas/UIRoot/MainPanel/UpPanel/Encyclopedia/NavigationBar/ButtonTrumpet");
				h.Server.Announce("系统", "今晚维护");                              // the console's louder
				h.Server.Call(bob, "SendLouderService", "{\"message\":\"开黑吗\"}");   // another user's trumpet
				Assert.True(h.Until(() => Rows(menu).SequenceEqual(new[] { "[系统]今晚维护", "[Bob]开黑吗" })));

				// the hall's trumpet opens the hall's dialog with the history; one more comes in while it is open
				EnterHall(h, 1);
				Assert.Equal("clicked", h.Run("click Canvas/Hall/Top/ImageBG/ImageTrump"));
				Assert.True(h.Until(() => Active("Canvas/NotificationDlg") && Rows("Canvas/NotificationDlg").Length == 2));
				h.Server.Call(bob, "SendLouderService", "{\"message\":\"来了\"}");
				Assert.True(h.Until(() => Rows("Canvas/NotificationDlg").SequenceEqual(new[] { "[系统]今晚维护", "[Bob]开黑吗", "[Bob]来了" })));
				h.Run("click Canvas/NotificationDlg/ButtonClose");
				Assert.False(Active("Canvas/NotificationDlg"));
				// and so does the room's
				QuickJoin(h);
				Assert.Equal("clicked", h.Run("click Canvas/Room/ImageTop/ImageTrump"));
				Assert.True(Active("Canvas/NotificationDlg"));
			}
		}

		[Fact]
		public void HallRoomListPages()
		{
			using (Harness h = new Harness())
			{
				// 36 rooms in game 2: the first page shows 18, one more refresh request brings the
				// list to 36, and later requests end in the no-more-rooms toast.
				for (int i = 0; i < 36; i++)
					OtherRoom(h, "owner" + i, 2, "房间" + i, "");
				Login(h, "alice", "Alice");
				EnterHall(h, 2);
				Transform content = Harness.Find("Canvas/Hall/ScrollView/Content").transform;
				Assert.True(h.Until(() => content.GetComponentsInChildren<RoomItem>().Length == 18));
				Assert.Equal("房间0", Cell(NM.userData.roomItemDataList[0].roomid).transform.Find("TextTitle").GetComponent<Text>().text);
				HallDlg hall = Harness.Find("Canvas/Hall").GetComponent<HallDlg>();
				hall.SendFreshRoomList(false);
				Assert.True(h.Until(() => content.GetComponentsInChildren<RoomItem>().Length == 36));
				hall.SendFreshRoomList(false);
				h.Wait(0.5);
				hall.SendFreshRoomList(false);
				Assert.True(h.Until(() => Toast("没有更多房间了")));
			}
		}

		[Fact]
		public void EnterRoomsQuickListPasswordNewAndFailed()
		{
			using (Harness h = new Harness())
			{
				int open = OtherRoom(h, "bob", 1, "Bob的房间", "");
				int locked = OtherRoom(h, "carl", 1, "密码房", "secret");
				Login(h, "alice", "Alice");
				EnterHall(h, 1);
				Assert.True(h.Until(() => Cell(locked) != null));

				// a room of the list (RoomItem refuses clicks within 2.5 s)
				h.Frames(60);
				// The cell's onClick is invoked directly after 60 frames so the click falls
				// outside the item's refusal window.
				Cell(open).GetComponent<Button>().onClick.Invoke();
				Assert.True(h.Until(InRoom));
				Assert.Equal(open, NM.userData.curRoomData.roomid);
				Assert.Equal("Bob的房间", TextOf("Canvas/Room/ImageTop/Title"));
				h.Run("click Canvas/Room/ImageTop/ButtonReturn");
				Assert.True(h.Until(() => Active("Canvas/Hall") && Cell(locked) != null));

				// the password room: a wrong password is refused
				h.Frames(60);
				Cell(locked).GetComponent<Button>().onClick.Invoke();
				// A password room opens the password prompt at once, before any server call; only
				// the confirm button sends the password.
				Assert.True(Active("Canvas/Hall/AskInputPwd"));
				h.Run("type Canvas/Hall/AskInputPwd/ImageBG/InputField wrong");
				h.Run("click Canvas/Hall/AskInputPwd/ImageBG/ButtonConfirm");
				Assert.True(Toast("密码错误"));
				h.Frames(60);
				Cell(locked).GetComponent<Button>().onClick.Invoke();
				h.Run("type Canvas/Hall/AskInputPwd/ImageBG/InputField secret");
				h.Run("click Canvas/Hall/AskInputPwd/ImageBG/ButtonConfirm");
				Assert.True(h.Until(() => InRoom() && NM.userData.curRoomData.roomid == locked));
				h.Run("click Canvas/Room/ImageTop/ButtonReturn");

				// quick join
				QuickJoin(h);
				h.Run("click Canvas/Room/ImageTop/ButtonReturn");

				// a new room
				h.Run("click Canvas/Hall/ButtonCreate");
				h.Run("type Canvas/CreateRoom/ImageBG/InputRoomName 新房间");
				h.Run("click Canvas/CreateRoom/ImageBG/ButtonCreate");
				Assert.True(h.Until(() => InRoom() && TextOf("Canvas/Room/ImageTop/Title") == "新房间"));
				h.Run("click Canvas/Room/ImageTop/ButtonReturn");

				// a room that is gone
				Harness.Find("Canvas/Hall").GetComponent<HallDlg>().SendCanJoinService(9999, "");
				Assert.True(h.Until(() => Toast("房间不存在")));
				Assert.False(Active("Canvas/Room"));
				Assert.Equal(-1, NM.userData.curRoomData.roomid);
			}
		}

		[Fact]
		public void AiRoomsSetTheRobotFlagsBeforeTheJoin()
		{
			using (Harness h = new Harness())
			{
				// Both game scenes are registered first because the robot rooms load them as soon
				// as the game starts.
				PlainGameScene("MrJack");
				PlainGameScene("Duel");
				Login(h, "alice", "Alice");
				EnterHall(h, (int)GameType.MrJack);
				h.Run("click Canvas/Hall/ButtonAI");
				Assert.True(h.Until(() => RobotRoom()));
				// A robot room holds a single seat, maxNum 1.
				Assert.Equal(1, NM.userData.curRoomData.maxNum);
				// the robot room readies itself (isbot) and the game starts
				Assert.True(h.Until(() => SceneIs("MrJack")));

				// The room is left and Login reloaded before the second hall is entered.
				NM.RequestLeaveRoom();
				SceneManager.LoadScene("Login");
				h.Frames(2);
				EnterHall(h, (int)GameType.Duel);
				h.Run("click Canvas/Hall/ButtonAI");
				Assert.True(h.Until(() => Duel_Game.runMode == Duel_RunMode.AI && NM.userData.curRoomData.maxNum == 1));
			}
		}

		[Fact]
		public void RosterReadyNoticeKickAndLeave()
		{
			using (Harness h = new Harness())
			{
				int bob = h.Server.AddUser("bob", "x", "Bob");
				int alice = Login(h, "alice", "Alice");
				EnterHall(h, 1);
				QuickJoin(h);
				int roomid = NM.userData.curRoomData.roomid;
				Assert.Equal("Alice", TextOf("Canvas/Room/PlayerInfoRoot/Player0/TextName"));

				h.Server.EnterRoom(bob, roomid);
				Assert.True(h.Until(() => TextOf("Canvas/Room/PlayerInfoRoot/Player1/TextName") == "Bob"));

				h.Run("click Canvas/Room/ImageBottomBg/ButtonReady");
				Assert.True(h.Until(() => NM.userData.GetCurRoomMemberData().readyStatus && Active("Canvas/Room/PlayerInfoRoot/Player0/ImageReady")));
				h.Run("click Canvas/Room/ImageBottomBg/ButtonReady");
				Assert.True(h.Until(() => !NM.userData.GetCurRoomMemberData().readyStatus));

				h.Server.Push(roomid, 108, "{\"content\":\"服务器维护通知\"}");
				Assert.True(h.Until(() => Toast("服务器维护通知")));

				// A 103 push naming this user removes her: the kick toast shows, the hall comes
				// back and the room id is -1.
				h.Server.Push(roomid, 103, "{\"userid\":" + alice + "}");
				Assert.True(h.Until(() => Toast("您已经被踢出房间")));
				Assert.True(Active("Canvas/Hall"));
				Assert.Equal(-1, NM.userData.curRoomData.roomid);

				QuickJoin(h);
				h.Run("click Canvas/Room/ImageTop/ButtonReturn");
				Assert.True(Active("Canvas/Hall") && !Active("Canvas/Room"));
				Assert.True(h.Until(() => h.Server.RoomIdOf(alice) == -1));
			}
		}

		[Fact]
		public void ChatIsSentShownAndMarked()
		{
			using (Harness h = new Harness())
			{
				int bob = h.Server.AddUser("bob", "x", "Bob");
				Login(h, "alice", "Alice");
				EnterHall(h, 1);
				QuickJoin(h);
				int roomid = NM.userData.curRoomData.roomid;
				h.Server.EnterRoom(bob, roomid);

				h.Run("click Canvas/Room/ButtonChat");
				Assert.True(Active("Canvas/Room/Chat"));
				h.Run("type Canvas/Room/Chat/ImageBg/InputField 你好");
				h.Run("click Canvas/Room/Chat/ImageBg/ButtonSend");
				Transform content = Harness.Find("Canvas/Room/Chat/ImageBg/Scroll View/Viewport/Content").transform;
				Assert.True(h.Until(() => content.childCount == 1));
				Assert.Equal("你好", content.GetChild(0).Find("ImageLineBg/TextLine").GetComponent<Text>().text);
				// The client itself posted the chat message to the room (code 120 with fromserver
				// false).
				Assert.True(Sent(h, roomid, 120));

				h.Run("click Canvas/Room/Chat/ImageBg/ButtonReturn");
				h.Server.Say(bob, 120, "{\"username\":\"Bob\",\"content\":\"hi\"}");
				Assert.True(h.Until(() => Active("Canvas/Room/ButtonChat/ImageNotification")));
				// The other user's message is stored last in the chat list while the chat panel is
				// closed, which raises the notification mark on the chat button.
				Assert.Equal("hi", NM.userData.chatItemDataList.Last().content);
			}
		}

		// a game of Stones started by the room (105) in the plain game scene; gives the room id
		static int StartGame(Harness h, out int bob)
		{
			PlainGameScene("Stones");
			bob = h.Server.AddUser("bob", "x", "Bob");
			Login(h, "alice", "Alice");
			EnterHall(h, (int)GameType.Stones);
			QuickJoin(h);
			int roomid = NM.userData.curRoomData.roomid;
			h.Server.EnterRoom(bob, roomid);
			// The other user readies on the server and this user through the button; the load goes
			// through the Switch scene, and the game counts as started only when Stones is active
			// and the client has sent 110.
			h.Server.Ready(bob, true);
			h.Run("click Canvas/Room/ImageBottomBg/ButtonReady");
			Assert.True(h.Until(() => SceneIs("Switch")));
			Assert.True(h.Until(() => SceneIs("Stones") && Sent(h, roomid, 110)));
			return roomid;
		}

		[Fact]
		public void GameStartGoesThroughSwitchAndCancelReturnsToHall()
		{
			using (Harness h = new Harness())
			{
				int bob;
				int roomid = StartGame(h, out bob);
				Assert.NotNull(NM.netRecvMsg.stones);
				Assert.Equal(GameMode.Online, Stones.GameRuleSetting.instance().mode);
				Assert.Equal(roomid, Stones.GameRuleSetting.instance().room.roomid);

				// A 109 push aborts the game: the toast shows and the client returns to the hall
				// while still in its room.
				h.Server.Push(roomid, 109, "{}");
				Assert.True(h.Until(() => Toast("游戏异常，已终止")));
				Assert.True(h.Until(() => SceneIs("Hall") && InRoom()));

				// 109 while the Switch scene still loads: SwitchCanvasController.ReturnHall stops the load
				SwitchScene.nextSceneName = "Stones";
				SceneManager.LoadScene("Switch");
				Assert.True(h.Until(() => SceneIs("Switch")));
				// The 109 message is handed straight to RecvMessageInGame while Switch is loading;
				// the 10 frames after the return check that the stopped load does not bring Stones
				// back.
				NM.netRecvMsg.RecvMessageInGame("{\"code\":109,\"body\":\"{}\",\"fromserver\":true,\"timestamp\":0}");
				Assert.True(h.Until(() => SceneIs("Hall") && InRoom()));
				h.Frames(10);
				Assert.True(SceneIs("Hall"));
			}
		}

		[Fact]
		public void DroppedLinkOrAPauseRejoinsTheRoomAndRecoversTheGame()
		{
			using (Harness h = new Harness())
			{
				int bob;
				int roomid = StartGame(h, out bob);
				// The 112 count is taken before the drop so that a higher count later proves a new
				// room-status request.
				int checks = h.Server.RoomLog(roomid).Count(m => m.Contains("\"code\":112,"));
				h.Server.Drop(NM.userData.userid);
				Assert.True(h.Until(() => Toast("连接断开, 正在重连...")));
				// rejoined: the game scene is loaded again and the room status asked (112 -> 113 roomstatus 1 -> 100 request)
				Assert.True(h.Until(() => h.Server.RoomLog(roomid).Count(m => m.Contains("\"code\":112,")) > checks, 20));
				Assert.True(h.Until(() => SceneIs("Stones") && NM.isInRecoverStatus && Sent(h, roomid, 100), 20));

				// the app goes to the background and comes back: the link is up again, the room rejoined, the game recovered
				// (the server's 113 reaches the client, which sends 100) and announcements arrive
				h.Wait(0.5);
				// Client-sent 100 requests are counted before the pause; a higher count after
				// resuming proves the game was asked to recover again.
				int requests = h.Server.RoomLog(roomid).Count(m => m.Contains("\"code\":100,") && m.Contains("\"fromserver\":false"));
				EngineHost.ApplicationPause(true);
				h.Wait(0.5);
				EngineHost.ApplicationPause(false);
				Assert.True(h.Until(() => SceneIs("Stones") && h.Server.RoomLog(roomid).Count(m => m.Contains("\"code\":100,") && m.Contains("\"fromserver\":false")) > requests, 20));
				h.Server.Announce("Bob", "还在吗");
				Assert.True(h.Until(() => NM.netLouder.louderRecords.Contains("[Bob]还在吗")));
			}
		}

		[Fact]
		public void ConflictInARoomShowsTheOnlyEnsureDialogThenANewLoginJoinsARoom()
		{
			using (Harness h = new Harness())
			{
				int alice = Login(h, "alice", "Alice");
				EnterHall(h, 1);
				QuickJoin(h);
				// A second XMPP client connects under the same user name as the logged-in user,
				// which makes the app show the dialog with only its confirm button.
				XMPPClient other = new XMPPClient(new XMPPClient.Config { host = NM.systemConfigData.trumpetServer, port = NM.systemConfigData.trumpetPort,
					username = "user_" + alice, password = "YOUR_XMPP_PASSWORD", resource = "unity" });
				other.connect();
				Assert.True(h.Until(() => Active("Canvas/EnsureDlg/ButtonConfirm") && !Active("Canvas/EnsureDlg/ButtonCancel")));
				h.Run("click Canvas/EnsureDlg/ButtonConfirm");
				Assert.True(h.Until(() => SceneIs("Login") && NM.userData.userid == -1));
				other.disConnect();
				// The second link is closed and half a second passes before logging in again, so
				// the new login is not met by the conflicting one.
				h.Wait(0.5);

				// the room was left with the shared client: after a new login a quick join enters a room
				LogInAs(h, "alice");
				EnterHall(h, 1);
				QuickJoin(h);
			}
		}

		[Fact]
		public void IdlePlayerIsWarnedAfter180Seconds()
		{
			using (Harness h = new Harness())
			{
				int bob;
				StartGame(h, out bob);
				// 3400 frames of 0.05 s are 170 s, short of the 180 s limit, so no warning yet;
				// the next 300 frames add 15 s to reach 185 s, past it.
				h.Frames(3400, 0.05f);
				Assert.Null(Harness.Find("Canvas/CheckUserSuspend"));
				h.Frames(300, 0.05f);
				Assert.True(Active("Canvas/CheckUserSuspend"));
			}
		}
	}
}
