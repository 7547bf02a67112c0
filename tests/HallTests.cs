/*
 * xUnit tests that drive the client's screens by hierarchy path, through harness commands of the
 * form "click <path>" and "type <path> <text>", and check what the user would see: toasts, texts,
 * active objects and the client's user data. Each test opens its own Harness in a using block and
 * seeds state on the harness's server, by adding users, calling services or pushing messages,
 * before or while the client reacts. Every check reads the NetManager singleton's user data
 * through User. Helpers chain in a set order: LogIn adds a server account and signs in through the
 * dialog, PlayOneGame leaves a finished game record on the server, and EnterHallRoom builds on
 * both to seat the user in a hall room.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

using static Tests.Harness;

namespace Tests
{
	// The platform screens of issues 4 (account and personal page) and 5 (game list, details, hall screens), through the
	// program as the start joins it, against the servers' stand-in: one short test per job.
	public class HallTests
	{
		/// <summary>
		/// Every path prefix ends in a slash so a child name can be appended directly; where the
		/// object itself is needed, the trailing slash is trimmed, as with Login.TrimEnd('/').
		/// </summary>
		const string Root = "Canvas/UIRoot/";
		const string Login = Root + "ReUseUI/Login/";
		const string Pop = Root + "PopWindow/";
		const string Personal = Root + "MainPanel/UpPanel/Personal/";
		const string UserInfo = Personal + "NavigationBar/PersonalData/ImageBG/UserInfo/";

		/// <summary>
		/// Read afresh on each access, so after a logout or a new login it reflects whatever
		/// userData the NetManager holds at that moment.
		/// </summary>
		static UserData User { get { return NetManager.Instance().userData; } }

		/// <summary>
		/// Tests compare the result with null to tell whether a dialog has been created or
		/// destroyed.
		/// </summary>
		static GameObject Find(string path) { return Harness.Find(path); }

		// a toast of CommonFunc.ShowMessage is on screen
		static bool Tip(string msg)
		{
			// Only an exact match of the first Text found under a MessageTip counts, and
			// FindObjectsOfType skips inactive objects, so a tip that has been hidden no longer
			// matches.
			return UnityEngine.Object.FindObjectsOfType<MessageTip>().Any(t => t.GetComponentInChildren<Text>().text == msg);
		}

		static void Do(Harness h, string command)
		{
			// Run answers every harness command with a string, and an error shows up only as its
			// prefix.
			string r = h.Run(command);
			// Fails the test at once on a reply starting with "error" or "unknown", with the
			// command and the reply in the message, so a wrong path stops the test at the step
			// that used it.
			Assert.False(r.StartsWith("error") || r.StartsWith("unknown"), command + ": " + r);
		}

		static void See(Harness h, string msg, double seconds = 5)
		{
			// Polls for the toast for up to the given seconds, five by default, instead of
			// checking once, because most toasts follow a server reply.
			Assert.True(h.Until(() => Tip(msg), seconds), "no message " + msg);
		}

		// logs in through the login dialog (opened by the personal tab, as a guest does)
		static int LogIn(Harness h, string account = "alice", string nickname = "爱丽丝")
		{
			// The password is always "secret"; the id the server assigns is what the client must
			// end up holding.
			int uid = h.Server.AddUser(account, "secret", nickname);
			// Signs in through the same dialog a guest uses, so the UI login path runs and not a
			// shortcut.
			SignIn(h, account, "secret");
			// Confirms the client is logged in as this account and not some earlier one.
			Assert.Equal(uid, User.userid);
			return uid;
		}

		static void SignIn(Harness h, string account, string password)
		{
			// A trumpetPort above zero is the sign that the system config has arrived; clicking
			// before that would drive screens that are not ready.
			Assert.True(h.Until(() => NetManager.Instance().systemConfigData.trumpetPort > 0), "sysconfig");
			// For a guest the personal tab opens the login dialog, which the next paths fill in.
			Do(h, "click " + Root + "MainPanel/BottomPanel/ButtonPersonal");
			Do(h, "type " + Login + "LoginPanel/AccountLine/Account " + account);
			Do(h, "type " + Login + "LoginPanel/PasswordLine/Password " + password);
			Do(h, "click " + Login + "LoginPanel/ButtonLogin");
			// Login is only complete once the user id is positive and the notification client is
			// connected; checking just the id could let the next step run before notifications
			// flow.
			Assert.True(h.Until(() => User.userid > 0 && NetManager.Instance().IsNotificationClientConnected()), "login");
			// Five extra frames let the screens settle after the login reply.
			h.Frames(5);
		}

		// the settings' logout: a guest on the main page again
		static void LogOut(Harness h)
		{
			// Personal tab, then settings, then logout, which is the order a user follows.
			Do(h, "click " + Root + "MainPanel/BottomPanel/ButtonPersonal");
			Do(h, "click " + Personal + "NavigationBar/ButtonSetting");
			Do(h, "click " + Root + "ReUseUI/Setup/ImageBG/ButtonLogout");
			// Logout is done only when the Login scene is active, its UIRootManager exists again,
			// and the user id has been reset to -1.
			Assert.True(h.Until(() => SceneManager.GetActiveScene().name == "Login" && UIRootManager.Instance != null && User.userid == -1), "logout");
			h.Frames(3);
		}

		// uid and other play one game on the server's side (a record: uid 30, other 20; each other's recent players), then leave
		static int PlayOneGame(Harness h, int uid, int other, int gameid = 1)
		{
			// Creates the room as uid through the service call and takes roomid from the reply's
			// data object; the JSON is built by hand, so gameid goes in unquoted.
			int roomid = (int)LitJson.JsonMapper.ToObject(h.Server.Call(uid, "CreateRoomService", "{\"gameid\":" + gameid + ",\"title\":\"r\",\"maxnum\":2,\"timeout\":30,\"password\":\"\"}"))["data"]["roomid"];
			// The other user enters, sits and readies before uid readies, so both are ready once
			// uid's ReadyService call lands.
			h.Server.EnterRoom(other, roomid);
			h.Server.Seat(other, true);
			h.Server.Ready(other, true);
			h.Server.Call(uid, "ReadyService", "{\"isready\":true}");
			// Ends the game with scores as uid:score pairs, e.g. "end 7 3:30 4:20" for room 7,
			// giving uid 30 and the other 20.
			h.Server.Command("end " + roomid + " " + uid + ":30 " + other + ":20");
			// Both leave the room so the account can enter another hall room later.
			h.Server.LeaveRoom(other);
			h.Server.LeaveRoom(uid);
			return roomid;
		}

		// ================= issue 4 =================

		[Fact]
		public void RegisterWithSmsCodeLogsIn()
		{
			using (Harness h = new Harness())
			{
				// A guest session: the register page opens from the login dialog once the config
				// is in.
				Assert.True(h.Until(() => NetManager.Instance().systemConfigData.trumpetPort > 0));
				Do(h, "click " + Root + "MainPanel/BottomPanel/ButtonPersonal");
				Do(h, "click " + Login + "LoginPanel/ButtonRegister");
				string reg = Root + "ReUseUI/Register/ImageBG/";
				Do(h, "type " + reg + "InputField/InputFieldMobileNum 13800000001");
				Do(h, "click " + reg + "ButtonGetCode");
				See(h, "验证码已发送，请注意查收");
				// The verification code is read back from the server for that number, so the test
				// never needs a real SMS.
				Do(h, "type " + reg + "InputField/VerificationCode " + h.Server.SmsCode("13800000001"));
				Do(h, "type " + reg + "InputField/InputFieldPwd pw123");
				Do(h, "type " + reg + "InputField/InputFieldPwdAg pw123");
				Do(h, "type " + reg + "InputField/InputFieldNickname 新玩家");
				Do(h, "click " + reg + "ButtonConfirm");
				// Registration logs the new user in: id, chosen nickname and notification
				// connection must all appear.
				Assert.True(h.Until(() => User.userid > 0 && User.nickname == "新玩家" && NetManager.Instance().IsNotificationClientConnected()));
				// The register dialog is destroyed, not just hidden, after success.
				Assert.True(h.Until(() => Find(Root + "ReUseUI/Register") == null));
				int uid = User.userid;

				// the phone is bound: the password is found by it, and the new one logs in
				LogOut(h);
				Do(h, "click " + Root + "MainPanel/BottomPanel/ButtonPersonal");
				Do(h, "click " + Login + "LoginPanel/ButtonForgetPassword");
				string f = Pop + "FindPwd/ImageBG/";
				Do(h, "type " + f + "InputField/InputFieldMobileNum 13800000001");
				Do(h, "click " + f + "ButtonGetCode");
				See(h, "验证码已发送，请注意查收");
				Do(h, "type " + f + "InputField/VerificationCode " + h.Server.SmsCode("13800000001"));
				Do(h, "type " + f + "InputField/InputFieldPwd new456");
				Do(h, "type " + f + "InputField/InputFieldPwdAg new456");
				Do(h, "click " + f + "ButtonConfirm");
				See(h, "密码重置成功，请重新登录");
				// The bound phone number itself serves as the account name for sign-in.
				SignIn(h, "13800000001", "new456");
				Assert.Equal(uid, User.userid);
			}
		}

		[Fact]
		public void FindPasswordChecksTheFormThenResets()
		{
			using (Harness h = new Harness())
			{
				// The account exists on the server with a phone bound through the two service
				// calls: send a code, then bind with that code read back.
				int uid = h.Server.AddUser("bob", "old", "鲍勃");
				h.Server.Call(uid, "SendBindPhone", "{\"phonenum\":\"13900000002\"}");
				h.Server.Call(uid, "BindPhonenumService", "{\"phonenum\":\"13900000002\",\"checkcode\":\"" + h.Server.SmsCode("13900000002") + "\"}");
				Assert.True(h.Until(() => NetManager.Instance().systemConfigData.trumpetPort > 0));
				Do(h, "click " + Root + "MainPanel/BottomPanel/ButtonPersonal");
				Do(h, "click " + Login + "LoginPanel/ButtonForgetPassword");
				string f = Pop + "FindPwd/ImageBG/";
				// Checks run in this order: confirm before a code is requested, an empty number, a
				// malformed one, then a number with no account.
				Do(h, "click " + f + "ButtonConfirm");
				See(h, "请先获取验证码");
				Do(h, "click " + f + "ButtonGetCode");
				See(h, "电话号码不能为空");
				Do(h, "type " + f + "InputField/InputFieldMobileNum 12345");
				Do(h, "click " + f + "ButtonGetCode");
				See(h, "电话号码错误");
				// a number with no account: the server refuses, the button comes back and its countdown stops
				Do(h, "type " + f + "InputField/InputFieldMobileNum 13900000009");
				Do(h, "click " + f + "ButtonGetCode");
				See(h, "该手机号未绑定账号");
				// After the refusal the button is interactable again and the countdown is hidden,
				// so the user can retry at once.
				Assert.True(Find(f + "ButtonGetCode").GetComponent<Button>().interactable);
				Assert.False(Find(f + "ButtonGetCode/CountDown").activeSelf);
				Do(h, "type " + f + "InputField/InputFieldMobileNum 13900000002");
				Do(h, "click " + f + "ButtonGetCode");
				// Right after a successful request the countdown reads 60s and the button is
				// locked.
				Assert.Equal("60s", TextOf(f + "ButtonGetCode/CountDown"));
				Assert.False(Find(f + "ButtonGetCode").GetComponent<Button>().interactable);
				See(h, "验证码已发送，请注意查收");
				// The countdown has dropped by two after these 41 frames, which is what the test
				// holds it to.
				h.Frames(41);
				Assert.Equal("58s", TextOf(f + "ButtonGetCode/CountDown"));
				string code = h.Server.SmsCode("13900000002");
				// A two-character code is refused for being shorter than four characters, before
				// the password fields are checked.
				Do(h, "type " + f + "InputField/VerificationCode 12");
				Do(h, "click " + f + "ButtonConfirm");
				See(h, "验证码长度不能少于4");
				Do(h, "type " + f + "InputField/VerificationCode " + code);
				Do(h, "click " + f + "ButtonConfirm");
				// A correct code with empty password fields is refused next, then mismatched
				// passwords.
				See(h, "密码不能为空");
				Do(h, "type " + f + "InputField/InputFieldPwd new1");
				Do(h, "type " + f + "InputField/InputFieldPwdAg new2");
				Do(h, "click " + f + "ButtonConfirm");
				See(h, "密码不一致");
				Do(h, "type " + f + "InputField/InputFieldPwdAg new1");
				Do(h, "click " + f + "ButtonConfirm");
				// The dialog is destroyed after a successful reset.
				Assert.True(h.Until(() => Find(Pop + "FindPwd") == null));
				// Checks the new password on the server directly: the password is sent MD5-hashed
				// with logintype 1, and a result of 0 is what the test treats as success.
				string reply = h.Server.Call(0, "LoginService", "{\"username\":\"bob\",\"password\":\"" + MD5Encrypt.Encrypt("new1") + "\",\"logintype\":1}");
				Assert.Equal(0, (int)LitJson.JsonMapper.ToObject(reply)["result"]);
			}
		}

		[Fact]
		public void ThirdPartyLoginOnPcAndANewUsersNickname()
		{
			using (Harness h = new Harness())
			{
				Assert.True(h.Until(() => NetManager.Instance().systemConfigData.trumpetPort > 0));
				Do(h, "click " + Root + "MainPanel/BottomPanel/ButtonPersonal");
				Do(h, "click " + Login + "LoginPanel/ButtonQQLogin");
				// On the PC build each third-party login button only shows a toast.
				See(h, "电脑版本暂不支持QQ登陆！");
				Do(h, "click " + Login + "LoginPanel/ButtonWeChatLogin");
				See(h, "电脑版本暂不支持微信登陆！");
				// what the WeChat user-info callback does once it has the user's id
				Find(Login.TrimEnd('/')).GetComponent<LoginDlg>().OnClick_Login(3, "wx-union-1", "123456", 1);
				Assert.True(h.Until(() => Find(Pop + "SetNickname") != null));
				// Confirming with an empty nickname is refused with a toast.
				Do(h, "click " + Pop + "SetNickname/ImageBG/ButtonConfirm");
				See(h, "昵称不能为空");
				Do(h, "type " + Pop + "SetNickname/ImageBG/InputField 微信玩家");
				Do(h, "click " + Pop + "SetNickname/ImageBG/ButtonConfirm");
				// The nickname is saved and the notification client connects, i.e. the login
				// completes after naming.
				Assert.True(h.Until(() => User.nickname == "微信玩家" && NetManager.Instance().IsNotificationClientConnected()));
				Assert.True(h.Until(() => Find(Pop + "SetNickname") == null));
			}
		}

		[Fact]
		public void PersonalPageShowsTheUser()
		{
			using (Harness h = new Harness())
			{
				int uid = LogIn(h);
				// Buys goods 1 and wears it server-side before the page is opened, so the page
				// must show server state.
				h.Server.Call(uid, "BuyGoodsService", "{\"goodsid\":1,\"goodsnum\":1}");
				h.Server.Call(uid, "UpdateGoodsUseService", "{\"goodsid\":1,\"isused\":true}");
				Do(h, "click " + Root + "MainPanel/BottomPanel/ButtonPersonal");
				Assert.True(h.Until(() => TextOf(UserInfo + "TextName") == "爱丽丝"));
				// A new account's 1000 gold, less the 200 the purchase costs, leaves 800; the 100
				// diamonds are untouched.
				Assert.Equal("800", TextOf(UserInfo + "TextGold"));
				Assert.Equal("100", TextOf(UserInfo + "TextDiamond"));
				Assert.Equal("未获得称号", TextOf(UserInfo + "ButtonTitle/Text"));
				Assert.True(Find(UserInfo + "TextGold").activeSelf);
				Transform content = Find(Personal + "Info/ScrollRect/Viewport/Content").transform;
				// One row per entry in gamedataList, in the same order, and the list is not empty.
				Assert.Equal(User.gamedataList.Count, content.childCount);
				Assert.True(content.childCount > 0);
				Assert.Equal(User.gamedataList[0].gamename, content.GetChild(0).Find("TextName").GetComponent<Text>().text);

				// the worn item after the user's data; taken off, it goes
				Transform imageBg = Find(Personal + "NavigationBar/PersonalData/ImageBG").transform;
				// With an item worn, ImageBG holds three children, the third being the worn item's
				// image.
				Assert.Equal(3, imageBg.childCount);
				Assert.True(imageBg.GetChild(2).gameObject.activeSelf);
				Assert.Equal(User.wearedUrlList[0], imageBg.GetChild(2).GetComponent<AsyncImageDownload>().url);
				// its picture is downloaded from the server
				Assert.True(h.Until(() => imageBg.GetChild(2).GetComponent<Image>().sprite?.name == User.wearedUrlList[0]), "picture");
				// Taking the item off server-side changes nothing on screen until the personal
				// page is opened again, hence the switch to another tab and back.
				h.Server.Call(uid, "UpdateGoodsUseService", "{\"goodsid\":1,\"isused\":false}");
				Do(h, "click " + Root + "MainPanel/BottomPanel/ButtonEncyclopedia");
				Do(h, "click " + Root + "MainPanel/BottomPanel/ButtonPersonal");
				// After reopening the page the worn list is empty and the third child is gone.
				Assert.True(h.Until(() => User.wearedUrlList.Count == 0 && imageBg.childCount == 2));
			}
		}

		[Fact]
		public void ChangeNicknameChecksThenRenames()
		{
			using (Harness h = new Harness())
			{
				LogIn(h);
				Do(h, "click " + Root + "MainPanel/BottomPanel/ButtonPersonal");
				Do(h, "click " + UserInfo + "TextName/Button");
				// A rename costs 60 diamonds.
				Assert.Equal("60", TextOf(Pop + "NicknameChange/ImageBG/diamondCost/Text"));
				Do(h, "click " + Pop + "NicknameChange/ImageBG/ButtonGo");
				// An empty name is refused before any cost is taken.
				See(h, "昵称不能为空");
				Do(h, "type " + Pop + "NicknameChange/ImageBG/InputField 新名字");
				Do(h, "click " + Pop + "NicknameChange/ImageBG/ButtonGo");
				See(h, "修改成功！");
				Assert.Equal("新名字", User.nickname);
				Assert.Equal("新名字", TextOf(UserInfo + "TextName"));
				// 100 diamonds less 60 for the rename leaves 40.
				Assert.Equal(40, User.diamond);
				// 40 diamonds left: a second change is refused
				Do(h, "click " + UserInfo + "TextName/Button");
				Do(h, "type " + Pop + "NicknameChange/ImageBG/InputField 又一个名字");
				Do(h, "click " + Pop + "NicknameChange/ImageBG/ButtonGo");
				// The second rename needs 60 but 40 remain, so it is refused for lack of diamonds.
				See(h, "宝石不足");
			}
		}

		[Fact]
		public void ChangeAvatarSendsTheNewIcon()
		{
			using (Harness h = new Harness())
			{
				LogIn(h);
				Do(h, "click " + Root + "MainPanel/BottomPanel/ButtonPersonal");
				Do(h, "click " + UserInfo + "Avatar");
				Do(h, "click " + Pop + "AvatarChange/ImageBG/ButtonConfirm");
				// Confirming with no URL is refused.
				See(h, "头像地址不能为空");
				// The avatar lives on the server's web address, so the download can succeed.
				string url = h.Server.WebUrl + "/avatar/a.png";
				Do(h, "type " + Pop + "AvatarChange/ImageBG/InputField " + url);
				Do(h, "click " + Pop + "AvatarChange/ImageBG/ButtonConfirm");
				// Both the user's iconurl and the avatar's download URL must change.
				Assert.True(h.Until(() => User.iconurl == url && Find(UserInfo + "Avatar").GetComponent<AsyncImageDownload>().url == url));
				// The dialog is closed once the change is accepted.
				Assert.Null(Find(Pop + "AvatarChange"));
			}
		}

		[Fact]
		public void TitlesInTheMainMenuAndTheHall()
		{
			using (Harness h = new Harness())
			{
				int uid = LogIn(h);
				Do(h, "click " + Root + "MainPanel/BottomPanel/ButtonPersonal");
				Do(h, "click " + UserInfo + "ButtonTitle");
				string content = Pop + "SetTitle/ImageBG/ScrollRect/Viewport/Content/";
				// The title list fills from a server reply, so its first row is waited for.
				Assert.True(h.Until(() => Find(content + "Title1") != null));
				// No title is checked at first; clicking the row checks it.
				Assert.False(Find(content + "Title1/ImageCheck").activeSelf);
				Do(h, "click " + content + "Title1");
				Assert.True(Find(content + "Title1/ImageCheck").activeSelf);
				Do(h, "click " + Pop + "SetTitle/ImageBG/ButtonConfirm");
				// The choice is saved to the user and shown on the title button.
				Assert.True(h.Until(() => User.title == "新手玩家" && TextOf(UserInfo + "ButtonTitle/Text") == "新手玩家"));
				Assert.Null(Find(Pop + "SetTitle"));
				// The server's own user info also holds the new title.
				Assert.Contains("新手玩家", h.Server.Call(uid, "QueryUserInfoService", "{}"));

				// the hall's TitleDlg: LoopScrollRect cells (TitleItem) from GetAllUserHonor; unchecking takes the title off
				User.gameid = 1;
				SceneManager.LoadScene("Hall");
				Assert.True(h.Until(() => Find("Canvas/TitleOption") != null));
				TitleDlg titleDlg = Find("Canvas/TitleOption").GetComponent<TitleDlg>();
				// The TitleOption is switched on by hand, and its cells fill asynchronously.
				Find("Canvas/TitleOption").SetActive(true);
				Assert.True(h.Until(() => Find("Canvas/TitleOption/Loop Vertical Scroll Rect/Content").transform.childCount == 1));
				Transform cell = Find("Canvas/TitleOption/Loop Vertical Scroll Rect/Content").transform.GetChild(0);
				Assert.Equal("新手玩家", cell.Find("Text").GetComponent<Text>().text);
				// The cell shows btnOn because this title is the one now worn.
				Assert.Same(titleDlg.btnOn, cell.GetComponent<TitleItem>().imgBtn.sprite);
				// Clicking the worn title clears the selection: id becomes -1 and the cell shows
				// btnOff.
				cell.GetComponent<Button>().onClick.Invoke();
				Assert.Equal(-1, titleDlg.id);
				Assert.Same(titleDlg.btnOff, cell.GetComponent<TitleItem>().imgBtn.sprite);
				Do(h, "click Canvas/TitleOption/ButtonConfirm");
				// Confirming with no selection leaves the user with an empty title.
				Assert.True(h.Until(() => User.title == ""));
			}
		}

		[Fact]
		public void RecordsAndAchievementsInTheHall()
		{
			using (Harness h = new Harness())
			{
				int uid = LogIn(h);
				// Leaves one finished game in game 1's records, with carol as the other player.
				PlayOneGame(h, uid, h.Server.AddUser("carol", "pw", "卡罗"));

				User.gameid = 1;
				SceneManager.LoadScene("Hall");
				// The record line marks the winner and the scores from PlayOneGame, 30 against 20,
				// with two spaces between the players.
				Assert.Equal("爱丽丝(胜) 30分  卡罗 20分", TextOf(h.OpenRecords() + "TextPlayers"));
				// Returning from the record goes back to the personal panel, and returning from
				// that goes back to the hall and its bottom bar.
				Do(h, "click Canvas/RecordInfo/ImageBG/ButtonReturn");
				Assert.True(Find("Canvas/Personal").activeSelf);
				Do(h, "click Canvas/Personal/Top/ButtonReturn");
				Assert.True(Find("Canvas/HallBottom").activeSelf && Find("Canvas/Hall").activeSelf);

				Do(h, "click Canvas/HallBottom/ButtonAchievement");
				string a1 = "Canvas/Achievement/ImageBg/ScrollRect/Viewport/Content/Achievement1/";
				// The finished game makes the first achievement claimable, so its button reads the
				// claim text.
				Assert.True(h.Until(() => Find(a1) != null && TextOf(a1 + "ButtonAward/Text") == "领取"));
				int gold = User.gold;
				Do(h, "click " + a1 + "ButtonAward");
				// the award: 100 gold (the game's winnings come with the same reply)
				Assert.True(h.Until(() => User.gold >= gold + 100 && Find(a1) != null && TextOf(a1 + "ButtonAward/Text") == "已领取"));
			}
		}

		[Fact]
		public void BuyDiamondsIsAnsweredUnpaid()
		{
			using (Harness h = new Harness())
			{
				LogIn(h);
				Do(h, "click " + Root + "MainPanel/BottomPanel/ButtonPersonal");
				Do(h, "click " + UserInfo + "ButtonDiamond");
				string items = Pop + "ImageCharge/Image/ChargeItems/";
				// The first charge item is 60 diamonds for ¥6, filled in once the charge list
				// arrives.
				Assert.True(h.Until(() => Find(items + "0").activeSelf && TextOf(items + "0/TextDiamond") == "60钻石"));
				Assert.Equal("¥6元", TextOf(items + "0/Button/Text"));
				// The count of orders before the click shows that exactly one order is added.
				int orders = ElnoNex.PayNative.orders.Count;
				Do(h, "click " + items + "0/Button");
				// The first pay button records payType 1; the payment side answers cancelled
				// unless a test arms it.
				Do(h, "click " + Pop + "ImageTip/ButtonZhifubao");
				See(h, "用户取消支付");
				Assert.Equal(orders + 1, ElnoNex.PayNative.orders.Count);
				Assert.Equal(1, ElnoNex.PayNative.orders.Last().payType);
				// A cancelled payment leaves the new account's 100 diamonds unchanged.
				Assert.Equal(100, User.diamond);

				// an order the server refuses
				User.chargeInfoDataList[1].costMoney = 1;
				Do(h, "click " + items + "1/Button");
				Do(h, "click " + Pop + "ImageTip/ButtonWechat");
				See(h, "获取订单信息失败");
			}
		}

		[Fact]
		public void StonesExchangeForGold()
		{
			using (Harness h = new Harness())
			{
				LogIn(h);
				Do(h, "click " + Root + "MainPanel/BottomPanel/ButtonPersonal");
				Do(h, "click " + UserInfo + "ButtonGold");
				string d = Pop + "StoneExchangeGoldDlg/ImageBG/";
				// The rate shown is one stone to ten gold.
				Assert.Equal("1宝石 = 10金币", TextOf(d + "TextRate"));
				Do(h, "type " + d + "InputField 500");
				Do(h, "click " + d + "ButtonExchange");
				// 500 stones is more than the 100 a new account holds, so it is refused.
				See(h, "宝石不足");
				Do(h, "type " + d + "InputField 3");
				// The gold preview updates on typing: 3 stones at ten gold each shows 30.
				Assert.Equal("30", TextOf(d + "TextGold"));
				Do(h, "click " + d + "ButtonExchange");
				// 1000 + 30 = 1030 gold and 100 − 3 = 97 diamonds, and the page's gold text
				// follows.
				Assert.True(h.Until(() => User.gold == 1030 && User.diamond == 97 && TextOf(UserInfo + "TextGold") == "1030"));
			}
		}

		// ================= issue 5 =================

		const string Fight = Root + "MainPanel/UpPanel/Fight/";
		const string Details = Root + "ReUseUI/GameDetailsDlg/";

		/// <summary>
		/// Content holding the rows of a page's scroll view, given the page's path prefix.
		/// </summary>
		static Transform Rows(string page)
		{
			return Find(page + "ScrollRect/Viewport/Content").transform;
		}

		// the hall of game 1 with a room of our own (and carol sitting in it when withOther)
		static int EnterHallRoom(Harness h, out int other, bool seatOther = true, string playedWith = null)
		{
			// Logs in first; when playedWith is set, a game with that account comes before, which
			// puts it among the user's recent players.
			int uid = LogIn(h);
			if (playedWith != null)
				PlayOneGame(h, uid, h.Server.AddUser(playedWith, "pw", "戴夫"));
			// carol is added now but joins only after the room exists.
			other = h.Server.AddUser("carol", "pw", "卡罗");
			// The hall scene reads the game from User.gameid, so it is set before the load.
			User.gameid = 1;
			SceneManager.LoadScene("Hall");
			Assert.True(h.Until(() => SceneManager.GetActiveScene().name == "Hall" && Find("Canvas/Hall") != null));
			h.Frames(3);
			// Creates the room through the client's own request: 4 players, timeout 30, no
			// password.
			WebSendMessage.Instance().SendCreateRoomService("测试房", 4, 30, "");
			// The room screen is up with the user alone in the member list.
			Assert.True(h.Until(() => Find("Canvas/Room").activeSelf && User.roomMemberDataList.Count == 1), "room");
			// The room id is asked of the server, since the client created the room.
			int roomid = h.Server.RoomIdOf(uid);
			h.Server.EnterRoom(other, roomid);
			// Waits until the client sees carol in the member list.
			Assert.True(h.Until(() => User.roomMemberDataList.Count == 2), "carol");
			if (!seatOther)
			{
				// Standing carol up drops her from the member list to one, so she stays in the
				// room only as an onlooker.
				h.Server.Seat(other, false);
				Assert.True(h.Until(() => User.roomMemberDataList.Count == 1), "carol stands");
			}
			h.Frames(3);
			return roomid;
		}

		[Fact]
		public void GameListPagesAndOpensDetails()
		{
			using (Harness h = new Harness())
			{
				// A guest sees the game list once the config has isOpenGame set.
				Assert.True(h.Until(() => NetManager.Instance().systemConfigData.isOpenGame));
				Do(h, "click " + Root + "MainPanel/BottomPanel/ButtonFight");
				// Eight children, the last being the load-more item that is read and clicked
				// below.
				Assert.True(h.Until(() => Rows(Fight).childCount == 8), "fight rows");
				Assert.Equal("卡卡颂", Rows(Fight).GetChild(1).Find("TextName").GetComponent<Text>().text);
				// With no more games on the server, the first click changes the item's own text.
				Do(h, "click " + Fight + "ScrollRect/Viewport/Content/ItemLoadMore");
				Assert.True(h.Until(() => Rows(Fight).GetChild(7).Find("Text").GetComponent<Text>().text == "没有更多游戏了"));
				Do(h, "click " + Fight + "ScrollRect/Viewport/Content/ItemLoadMore");
				// A second click, with nothing left to load, only shows the same words as a toast.
				See(h, "没有更多游戏了");
				// The row is clicked through its Button's onClick rather than by path.
				Rows(Fight).GetChild(2).GetComponent<Button>().onClick.Invoke();
				Assert.True(h.Until(() => Find(Details) != null));
				Assert.Equal("马尼拉", TextOf(Details + "DescribeView/textTitle"));
				Assert.Equal("马尼拉/Manila", TextOf(Details + "DescribeView/textName"));   // whole, not cut short
				// The main panel is hidden while the details page is open and shown again after it
				// closes.
				Assert.False(Find(Root + "MainPanel").activeSelf);
				Do(h, "click " + Details + "NavigationBar/ButtonReturn");
				Assert.True(h.Until(() => Find(Details) == null && Find(Root + "MainPanel").activeSelf));
				Do(h, "click " + Root + "MainPanel/BottomPanel/ButtonEncyclopedia");
				string enc = Root + "MainPanel/UpPanel/Encyclopedia/";
				// The encyclopedia tab also lists eight rows.
				Assert.True(h.Until(() => Rows(enc).childCount == 8), "encyclopedia rows");
			}
		}

		[Fact]
		public void GameDetailsVoteRulesAndVideo()
		{
			using (Harness h = new Harness())
			{
				LogIn(h);
				Do(h, "click " + Root + "MainPanel/BottomPanel/ButtonFight");
				Assert.True(h.Until(() => Rows(Fight).childCount == 8));
				Rows(Fight).GetChild(1).GetComponent<Button>().onClick.Invoke();
				Assert.True(h.Until(() => Find(Details) != null));
				// The game in row 1 is unlocked for a new account, so its start button reads the
				// start text.
				Assert.Equal("启动", TextOf(Details + "ButtonStart/Text"));
				Do(h, "click " + Details + "DescribeView/ButtonRecommend");
				// One vote raises the count to 1 and sets recommendStatus to 1.
				Assert.True(h.Until(() => TextOf(Details + "DescribeView/ButtonRecommend/numRecommend") == "1"));
				Assert.Equal(1, User.DescribeData.recommendStatus);
				Do(h, "click " + Details + "DescribeView/ButtonRule");
				string web = Root + "ReUseUI/WebViewDlg";
				Assert.True(h.Until(() => Find(web) != null));
				WebViewDlg_New page = Find(web).GetComponent<WebViewDlg_New>();
				// The rules page opens at the game's rule URL from DescribeData, with the details
				// page hidden behind it.
				Assert.Equal(User.DescribeData.gameRuleUrl, page.Url);
				Assert.Equal("规 则 说 明", page.Title);
				Assert.False(Find(Details.TrimEnd('/')).activeSelf);
				Do(h, "click " + web + "/ButtonReturn");
				Assert.True(h.Until(() => Find(web) == null && Find(Details.TrimEnd('/')).activeSelf));
				// shown again, the page keeps the vote's count
				Assert.Equal("1", TextOf(Details + "DescribeView/ButtonRecommend/numRecommend"));
				Do(h, "click " + Details + "DescribeView/ButtonVideo");
				Assert.True(h.Until(() => Find(web) != null));
				Assert.Equal("视 频 介 绍", Find(web).GetComponent<WebViewDlg_New>().Title);
				// The video page also uses WebViewDlg_New, at a video URL under the server's web
				// address.
				Assert.StartsWith(h.Server.WebUrl + "/video/Carcassonne", Find(web).GetComponent<WebViewDlg_New>().Url);
				// The video page forces landscape only while it is open; closing it clears the
				// flag.
				Assert.True(WebViewDlg_New.isForceLandscape);
				Do(h, "click " + web + "/ButtonReturn");
				Assert.False(WebViewDlg_New.isForceLandscape);
			}
		}

		[Fact]
		public void SearchFindsAGame()
		{
			using (Harness h = new Harness())
			{
				string enc = Root + "MainPanel/UpPanel/Encyclopedia/";
				Assert.True(h.Until(() => Find(enc) != null && Find(enc).activeSelf && Rows(enc).childCount == 8), "encyclopedia rows");
				Do(h, "click " + enc + "SearchImage/ButtonSearch");
				string search = Root + "ReUseUI/SearchDlg/";
				// Searching on the term gives exactly one result row, Result0.
				Do(h, "type " + search + "NavigationBar/InputField 杰克");
				Do(h, "click " + search + "NavigationBar/ButtonSearch");
				string result = search + "ScrollRect/Viewport/Content/Result0";
				Assert.Equal("杰克先生", TextOf(result + "/Text"));
				Assert.Null(Find(search + "ScrollRect/Viewport/Content/Result1"));
				Do(h, "click " + result);
				// Picking the result opens the details and destroys the search dialog.
				Assert.True(h.Until(() => Find(Details) != null && Find(Root + "ReUseUI/SearchDlg") == null));
				Assert.Equal("杰克先生", TextOf(Details + "DescribeView/textTitle"));
			}
		}

		[Fact]
		public void LockedGameUnlocksAndAnotherGamesRoomIsReported()
		{
			using (Harness h = new Harness())
			{
				int uid = LogIn(h);
				Do(h, "click " + Root + "MainPanel/BottomPanel/ButtonFight");
				Assert.True(h.Until(() => Rows(Fight).childCount == 8));
				// a new user has game 5 locked
				Rows(Fight).GetChild(5).GetComponent<Button>().onClick.Invoke();
				Assert.True(h.Until(() => Find(Details) != null));
				Assert.Equal("解锁", TextOf(Details + "ButtonStart/Text"));
				Do(h, "click " + Details + "ButtonStart");
				Assert.True(h.Until(() => Find(Pop + "UnlockGameDlg") != null));
				// Unlocking costs 800 gold.
				Assert.Equal("800", TextOf(Pop + "UnlockGameDlg/ImageBG/TextGold"));
				int gold = User.gold;
				Do(h, "click " + Pop + "UnlockGameDlg/ImageBG/ButtonGold");
				Assert.True(h.Until(() => Find(Pop + "UnlockGameDlg") == null && TextOf(Details + "ButtonStart/Text") == "启动"));
				Assert.True(User.DescribeData.unLocked);
				// Paying takes exactly 800 gold, and the start button turns back to the start
				// text.
				Assert.Equal(gold - 800, User.gold);

				// in a room of game 1, starting game 5 asks what to do: leaving that room starts game 5
				h.Server.Call(uid, "CreateRoomService", "{\"gameid\":1,\"title\":\"r\",\"maxnum\":2,\"timeout\":30,\"password\":\"\"}");
				Do(h, "click " + Details + "ButtonStart");
				Assert.True(h.Until(() => Find(Pop + "CheckInOtherGameDlg") != null));
				// The dialog names the game whose room the user is in.
				Assert.Contains("卡卡颂", TextOf(Pop + "CheckInOtherGameDlg/ImageBG/TextContent"));
				Do(h, "click " + Pop + "CheckInOtherGameDlg/ImageBG/ButtonLeave");
				Assert.True(h.Until(() => SceneManager.GetActiveScene().name == "Hall" && Find("Canvas/Hall") != null && Find("Canvas/Hall").activeSelf));
				// After leaving, the hall loads for game 5, the game that was being started.
				Assert.Equal(5, User.gameid);
			}
		}

		[Fact]
		public void InvitationsCallInviteAndReceive()
		{
			using (Harness h = new Harness())
			{
				int other;
				// dave has played with the user, so dave is among the recent players that can be
				// invited.
				int roomid = EnterHallRoom(h, out other, true, "dave");
				Do(h, "click Canvas/Room/ImageBottomBg/ButtonCall");
				// After a call the call button shows its cooldown image and is locked.
				Assert.True(h.Until(() => Find("Canvas/Room/ImageBottomBg/ButtonCall/ImageCoolDown").activeSelf));
				Assert.False(Find("Canvas/Room/ImageBottomBg/ButtonCall").GetComponent<Button>().interactable);

				Do(h, "click Canvas/Room/ImageTop/ButtonInvite");
				Assert.True(h.Until(() => Find("Canvas/Room/Invite") != null));
				// One invite cell per recent online user, and the list is not empty.
				Assert.True(h.Until(() => Find("Canvas/Room/Invite/ScrollView/Content").transform.childCount == User.recentOnlineUsersList.Count && User.recentOnlineUsersList.Count > 0), "recent users");
				Transform cell = Find("Canvas/Room/Invite/ScrollView/Content").transform.GetChild(0);
				Assert.Equal(User.recentOnlineUsersList[0].bean.nickname, cell.Find("Head/Nickname").GetComponent<Text>().text);
				// Setting the toggle marks the matching entry selected; the invite button sends to
				// selected entries.
				cell.GetComponent<Toggle>().isOn = true;
				Assert.True(User.recentOnlineUsersList[0].isSelected);
				Do(h, "click Canvas/Room/Invite/ButtonInvite");
				See(h, "邀请已发送");

				// dave, called and invited by alice (carol stays in her room), gets each invitation with a login: refused, then accepted
				Do(h, "click Canvas/Room/ImageTop/ButtonReturn");
				NetManager.Instance().RequestLeaveRoom();
				SceneManager.LoadScene("Login");
				Assert.True(h.Until(() => UIRootManager.Instance != null));
				LogOut(h);
				SignIn(h, "dave", "pw");
				// Signing in as dave brings up the invitation dialog, naming the user who invited.
				Assert.True(h.Until(() => Find(Pop + "ReceiveInviteDlg") != null));
				Assert.Equal("爱丽丝", TextOf(Pop + "ReceiveInviteDlg/ImageBG/TextName"));
				// Refusing closes the dialog; the next login brings up an invitation again.
				Do(h, "click " + Pop + "ReceiveInviteDlg/ImageBG/ButtonCancel");
				Assert.True(h.Until(() => Find(Pop + "ReceiveInviteDlg") == null));
				LogOut(h);
				SignIn(h, "dave", "pw");
				Assert.True(h.Until(() => Find(Pop + "ReceiveInviteDlg") != null));
				Assert.Equal("爱丽丝", TextOf(Pop + "ReceiveInviteDlg/ImageBG/TextName"));
				Do(h, "click " + Pop + "ReceiveInviteDlg/ImageBG/ButtonGo");
				// Accepting moves dave into the Hall scene and into that same room.
				Assert.True(h.Until(() => SceneManager.GetActiveScene().name == "Hall" && Find("Canvas/Room") != null && Find("Canvas/Room").activeSelf && User.curRoomData.roomid == roomid));
			}
		}

		[Fact]
		public void WatchersOfARoom()
		{
			using (Harness h = new Harness())
			{
				int other;
				// carol is left standing, so she is the one onlooker.
				EnterHallRoom(h, out other, false);
				Do(h, "click Canvas/Room/ImageTop/ButtonWatch");
				Assert.True(h.Until(() => Find("Canvas/Room/Watch/Looker0").activeSelf));
				// Only the first looker slot is shown, with carol's nickname.
				Assert.Equal("卡罗", TextOf("Canvas/Room/Watch/Looker0/Text"));
				Assert.False(Find("Canvas/Room/Watch/Looker1").activeSelf);
				Do(h, "click Canvas/Room/Watch/ButtonClose");
				Assert.False(Find("Canvas/Room/Watch").activeSelf);
			}
		}

		[Fact]
		public void GiftsFlyBetweenSeats()
		{
			using (Harness h = new Harness())
			{
				int other;
				EnterHallRoom(h, out other);
				int gold = User.gold;
				// Picks carol's seat by her user id among all seat items.
				RoomMemberItem carolSeat = Find("Canvas/Room/PlayerInfoRoot").GetComponentsInChildren<RoomMemberItem>().First(x => x.IsMySelf(other));
				// Tapping her avatar opens the gift panel, whose items fill asynchronously.
				carolSeat.OnClick_Avatar();
				string gifts = "Canvas/Room/ImageGift/BoomGiftInfo/ImageGiftInfos/";
				Assert.True(h.Until(() => Find(gifts + "Gift0").activeSelf && TextOf(gifts + "Gift0/TextName") == "鲜花"));
				Do(h, "click " + gifts + "Gift0/Button0");
				// Sending the first gift costs 10 gold, starts one animation and closes the panel.
				Assert.True(h.Until(() => GiftAnimUtil.Instance().PlayingCount == 1 && User.gold == gold - 10), "send anim");
				Assert.False(Find("Canvas/Room/ImageGift/BoomGiftInfo").activeSelf);
				// After two seconds the animation has finished.
				h.Wait(2);
				Assert.Equal(0, GiftAnimUtil.Instance().PlayingCount);
				// A gift sent by carol through the server also plays an animation on this client.
				h.Server.Call(other, "SendGiftService", "{\"giftid\":2,\"targetuserid\":" + User.userid + "}");
				Assert.True(h.Until(() => GiftAnimUtil.Instance().PlayingCount == 1), "receive anim");
			}
		}

		[Fact]
		public void RankShopAndAchievementsFromTheBottomBar()
		{
			using (Harness h = new Harness())
			{
				int other;
				EnterHallRoom(h, out other);
				// Leaves the room screen for the hall, whose bottom bar opens the rank,
				// achievement and shop pages.
				Do(h, "click Canvas/Room/ImageTop/ButtonReturn");
				Do(h, "click Canvas/HallBottom/ButtonRank");
				Assert.True(h.Until(() => Find("Canvas/Rank").activeSelf && Find("Canvas/Rank/ScrollRect/Viewport/Content/Rank2") != null));
				// The bottom bar is hidden while the rank page is open and shown after it closes.
				Assert.False(Find("Canvas/HallBottom").activeSelf);
				Do(h, "click Canvas/Rank/ButtonMeili");
				// The charm tab loads a list of two entries.
				Assert.True(h.Until(() => User.meiliRankItemDataList.Count == 2));
				Do(h, "click Canvas/Rank/ImageTop/ButtonReturn");
				Assert.True(Find("Canvas/HallBottom").activeSelf && !Find("Canvas/Rank").activeSelf);

				Do(h, "click Canvas/HallBottom/ButtonAchievement");
				Assert.True(h.Until(() => Find("Canvas/Achievement/ImageBg/ScrollRect/Viewport/Content/Achievement2") != null));
				Do(h, "click Canvas/Achievement/Top/ButtonReturn");

				Do(h, "click Canvas/HallBottom/ButtonShop");
				// The shop is a separate scene; its first item costs 200 gold.
				Assert.True(h.Until(() => SceneManager.GetActiveScene().name == "Shop" && Find("Canvas/Shop/ScrollRect/Viewport/Content/Goods0") != null));
				Assert.Equal("绅士礼帽", TextOf("Canvas/Shop/ScrollRect/Viewport/Content/Goods0/TextName"));
				int gold = User.gold;
				Do(h, "click Canvas/Shop/ScrollRect/Viewport/Content/Goods0/Button");
				// Buying takes 200 gold and adds one owned item.
				Assert.True(h.Until(() => User.gold == gold - 200 && User.myGoodsDataList.Count == 1));
				Do(h, "click Canvas/Shop/ButtonMyGoods");
				// In "my goods" the bought item offers the wear action.
				Assert.True(h.Until(() => Find("Canvas/Shop/ScrollRect/Viewport/Content/Goods0") != null && TextOf("Canvas/Shop/ScrollRect/Viewport/Content/Goods0/Button/Text") == "穿戴"));
				Do(h, "click Canvas/Shop/ScrollRect/Viewport/Content/Goods0/Button");
				// Wearing flips isweared, and the button then offers to take it off.
				Assert.True(h.Until(() => User.myGoodsDataList[0].isweared && TextOf("Canvas/Shop/ScrollRect/Viewport/Content/Goods0/Button/Text") == "脱下"));
				Do(h, "click Canvas/Shop/Top/ButtonReturn");
				Assert.True(h.Until(() => SceneManager.GetActiveScene().name == "Hall"));
			}
		}

		[Fact]
		public void ReplayOfARecordPlaysAndReturns()
		{
			using (Harness h = new Harness())
			{
				int uid = LogIn(h);
				// The record is for game 6, and the hall is loaded for that game.
				PlayOneGame(h, uid, h.Server.AddUser("carol", "pw", "卡罗"), 6);
				User.gameid = 6;
				SceneManager.LoadScene("Hall");
				// OpenRecords opens the record list and returns the path prefix of the record.
				string rec = h.OpenRecords();
				int diamond = User.diamond;
				Do(h, "click " + rec + "ButtonReplay");
				// A replay costs one diamond and loads the game's messages before the scene
				// changes.
				Assert.True(h.Until(() => User.replayNetMsgList.Count > 0 && User.diamond == diamond - 1));
				Assert.True(NetManager.Instance().enterRecordMode);
				// The replay scene can take longer to load, so up to 20 seconds are allowed.
				Assert.True(h.Until(() => SceneManager.GetActiveScene().name == "Duel" && Find("Canvas/Replay") != null && Find("Canvas/Replay").activeSelf, 20), "replay scene");
				h.Frames(3);
				// Pause and Play swap: each click shows the other button.
				Do(h, "click Canvas/Replay/Pause");
				Assert.True(Find("Canvas/Replay/Play").activeSelf);
				Do(h, "click Canvas/Replay/Play");
				Assert.True(Find("Canvas/Replay/Pause").activeSelf);
				Do(h, "click Canvas/Replay/Return");
				// Returning from a replay goes back to the hall with the record page open.
				Assert.True(h.Until(() => SceneManager.GetActiveScene().name == "Hall" && Find("Canvas/RecordInfo") != null && Find("Canvas/RecordInfo").activeSelf), "back to the records");
			}
		}

		[Fact]
		public void VoiceOnPcAndSpeakerIcons()
		{
			using (Harness h = new Harness())
			{
				int other;
				int roomid = EnterHallRoom(h, out other);
				Do(h, "click Canvas/Room/ImageBottomBg/ButtonSpeak");
				// On the PC build the speak button only shows a toast.
				See(h, "电脑版本目前暂不支持语音！");
				Transform seat = Find("Canvas/Room/PlayerInfoRoot").GetComponentsInChildren<RoomMemberItem>().First(x => x.IsMySelf(other)).transform;
				// A room push of type 106 whose status is true shows carol's speaking icon; the
				// same push with false hides it.
				h.Server.Push(roomid, 106, "{\"userid\":" + other + ",\"status\":true}");
				Assert.True(h.Until(() => seat.Find("ImageSpeak").gameObject.activeSelf), "speaking");
				h.Server.Push(roomid, 106, "{\"userid\":" + other + ",\"status\":false}");
				Assert.True(h.Until(() => !seat.Find("ImageSpeak").gameObject.activeSelf), "stopped");
			}
		}

		[Fact]
		public void ShareReachesTheShareStandIn()
		{
			using (Harness h = new Harness())
			{
				LogIn(h);
				User.gameid = 1;
				SceneManager.LoadScene("Hall");
				Assert.True(h.Until(() => Find("Canvas/Hall") != null && Find("Canvas/Hall").activeSelf));
				// Reads the share request counter before the click so the test can check that
				// exactly one request is made.
				int before = cn.sharesdk.unity3d.ShareSDK.requestCount;
				Do(h, "click Canvas/Hall/Top/ButtonShare");
				// The click makes one request, and the failure toast follows.
				Assert.Equal(before + 1, cn.sharesdk.unity3d.ShareSDK.requestCount);
				See(h, "分享服务不可用");
			}
		}

		[Fact]
		public void HallRulesAndTheTrumpetDialog()
		{
			using (Harness h = new Harness())
			{
				Assert.True(h.Until(() => NetManager.Instance().systemConfigData.isOpenGame));
				string enc = Root + "MainPanel/UpPanel/Encyclopedia/";
				// A guest can open the trumpet dialog from the encyclopedia's bar.
				Do(h, "click " + enc + "NavigationBar/ButtonTrumpet");
				Assert.True(h.Until(() => Find(Pop + "NotificationDlg") != null));
				// The dialog shows a cost of 10 diamonds.
				Assert.Equal("10", TextOf(Pop + "NotificationDlg/detail/DiamondCount"));

				LogIn(h, "dave", "戴夫");
				User.gameid = 2;
				SceneManager.LoadScene("Hall");
				Assert.True(h.Until(() => Find("Canvas/Hall") != null && Find("Canvas/Hall").activeSelf));
				// the rule address comes with GetBoardGameInner; until then the button says it has none
				Assert.True(h.Until(() => { h.Run("click Canvas/Hall/Top/ButtonRule"); return Find("Canvas/RuleIntroduce") != null; }), "rule page");
				WebViewDlg_New page = Find("Canvas/RuleIntroduce").GetComponent<WebViewDlg_New>();
				// The rule page for game 2 opens at its rules image and hides the hall until it is
				// closed.
				Assert.EndsWith("/rules/Manila.png", page.Url);
				Assert.False(Find("Canvas/Hall").activeSelf);
				Do(h, "click Canvas/RuleIntroduce/ButtonReturn");
				Assert.True(h.Until(() => Find("Canvas/RuleIntroduce") == null && Find("Canvas/Hall").activeSelf));
			}
		}

		[Fact]
		public void SettingsSwitchesAndLogout()
		{
			using (Harness h = new Harness())
			{
				LogIn(h);
				// Logging in stores the account name in PlayerPrefs under "account".
				Assert.Equal("alice", PlayerPrefs.GetString("account", ""));
				Do(h, "click " + Root + "MainPanel/BottomPanel/ButtonPersonal");
				Do(h, "click " + Personal + "NavigationBar/ButtonSetting");
				string setup = Root + "ReUseUI/Setup/";
				// Setting isOn in code turns music off in the user's settings straight away.
				Find(setup + "ImageBG/ToggleMusic").GetComponent<Toggle>().isOn = false;
				Assert.False(User.musicSwitcher);
				Do(h, "click " + setup + "ImageBG/ButtonLogout");
				Assert.True(h.Until(() => SceneManager.GetActiveScene().name == "Login" && UIRootManager.Instance != null));
				Assert.Equal(-1, User.userid);
				// Logout clears the stored account and disconnects notifications.
				Assert.Equal("", PlayerPrefs.GetString("account", ""));
				Assert.False(NetManager.Instance().IsNotificationClientConnected());
			}
		}

		[Fact]
		public void ShopChargeUnpaidAndATestsPaidOrder()
		{
			using (Harness h = new Harness())
			{
				LogIn(h);
				Do(h, "click " + Root + "MainPanel/BottomPanel/ButtonPersonal");
				// The store button is shown only for a logged-in user, once the page is up.
				Assert.True(h.Until(() => Find(UserInfo + "ButtonStore").activeSelf));
				Do(h, "click " + UserInfo + "ButtonStore");
				Assert.True(h.Until(() => SceneManager.GetActiveScene().name == "Shop" && Find("Canvas/Shop") != null));
				// Two frames let the shop scene finish starting before the charge button is
				// clicked.
				h.Frames(2);
				Do(h, "click Canvas/Shop/ButtonCharge");
				string items = "Canvas/Shop/ImageCharge/Image/ChargeItems/";
				// The second charge item is 300 diamonds.
				Assert.True(h.Until(() => Find(items + "1").activeSelf && TextOf(items + "1/TextDiamond") == "300钻石"));
				Do(h, "click " + items + "0/Button");
				Do(h, "click Canvas/Shop/ImageTip/ButtonZhifubao");
				See(h, "用户取消支付");
				// After a cancelled payment the charge panel stays open.
				Assert.True(Find("Canvas/Shop/ImageCharge").activeSelf);

				// only a test's own call makes the payment stand-in answer paid
				ElnoNex.PayNative.AnswerNextOrderPaid();
				Do(h, "click " + items + "1/Button");
				Do(h, "click Canvas/Shop/ImageTip/ButtonWechat");
				// The second pay button records payType 2, the order is answered Paid, and the
				// charge panel closes.
				See(h, "支付成功");
				Assert.Equal(ElnoNex.PayNative.Paid, ElnoNex.PayNative.orders.Last().answer);
				Assert.Equal(2, ElnoNex.PayNative.orders.Last().payType);
				Assert.False(Find("Canvas/Shop/ImageCharge").activeSelf);
				Do(h, "click Canvas/Shop/Top/ButtonReturn");
				// A shop opened from the personal page returns to the Login scene, not to a hall.
				Assert.True(h.Until(() => SceneManager.GetActiveScene().name == "Login"));
			}
		}
	}
}
