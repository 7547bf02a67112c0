using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Manila;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

using static Tests.Harness;

namespace Tests
{
	// Manila (GameType 2): the jobs of issue 7 through the program and the servers' stand-in (the tester plays the game
	// server's part with Push), and the rules the client computes (costs, mortgage, movement, payouts shown).
	public class ManilaTests
	{
		/// <summary>
		/// Looks up the object named "Game" on every call, so it always refers to the scene
		/// currently loaded. It is null while no such object exists, for example before the Manila
		/// scene has loaded.
		/// </summary>
		static MNL_MainGame Game { get { GameObject go = GameObject.Find("Game"); return go == null ? null : go.GetComponent<MNL_MainGame>(); } }

		// ---------- through the program: login, a three-player Manila room (the user on seat 0), the start ----------

		sealed class Table : IDisposable
		{
			/// <summary>
			/// Each Table owns one Harness. Disposing the Table stops its server and removes its
			/// temporary data folder.
			/// </summary>
			public readonly Harness H;
			/// <summary>
			/// Self, P1 and P2 are userids; Self is always the logged-in client. Gone is set only
			/// in the seatHole and standing layouts and stays 0 otherwise. Room is copied from
			/// H.Room once the room exists.
			/// </summary>
			public int Self, P1, P2, Room, Gone;

			// seatHole: seats 0, 2, 3 taken; standing: the user stands up from seat 0 and watches seats 1-3
			public Table(bool seatHole = false, bool standing = false)
			{
				H = new Harness();
				// The special layouts build the room by hand instead of calling StartGame, because
				// they need a four-seat room with one seat left empty.
				if (seatHole || standing)
				{
					Self = H.LogIn("player0", "玩家0");
					P1 = H.Server.AddUser("player1", "pw", "玩家1");
					P2 = H.Server.AddUser("player2", "pw", "玩家2");
					NetManager.Instance().userData.gameid = 2;
					// Four seats, so that a gap can stay open while three players start the game.
					WebSendMessage.Instance().SendCreateRoomService("马尼拉", 4, 30, "");
					// The lambda stores the room id in H.Room as a side effect, so H.Push and
					// H.Sent target this room from here on. The 101 entry in the room log shows
					// that the room exists on the server.
					Assert.True(H.Until(() => (H.Room = H.Server.RoomIdOf(Self)) > 0 && H.Server.RoomLog(H.Room).Any(m => m.Contains("\"code\":101"))), "room");
					// Gone enters first, so the later init messages put it on seat 1 next to the
					// user on seat 0.
					Gone = H.Server.AddUser("player3", "pw", "玩家3");
					H.Server.EnterRoom(Gone, H.Room);
					// In the standing layout Gone is seated but not yet ready. It becomes ready
					// only after the user has stood up.
					if (standing)
						H.Server.Seat(Gone, true);
					foreach (int p in new[] { P1, P2 })
					{
						H.Server.EnterRoom(p, H.Room);
						H.Server.Seat(p, true);
						H.Server.Ready(p, true);
					}
					// Gone counts as a member only when it is seated, so the layouts wait for 4
					// and 3 members. The 5-second wait is best effort; its result is not asserted.
					H.Until(() => NetManager.Instance().userData.roomMemberDataList.Count == (standing ? 4 : 3), 5);
					if (standing)
					{
						// The user stands up from seat 0 and becomes a watcher; the member count
						// drops back to 3.
						WebSendMessage.Instance().SendSeatService(H.Room, false);
						Assert.True(H.Until(() => NetManager.Instance().userData.roomMemberDataList.Count == 3), "stood up");
						// Gone's ready comes after the user has stood up, so the three seated
						// players are ready only once seats 1 to 3 are filled.
						H.Server.Ready(Gone, true);
					}
					else
					{
						H.Server.LeaveRoom(Gone);                         // seats 0, 2, 3: the one on seat 1 left before the start
						H.Until(() => NetManager.Instance().userData.roomMemberDataList.Count == 3, 5);
						// The user's own ready comes last, after Gone has left, so the game starts
						// with seats 0, 2 and 3.
						WebSendMessage.Instance().SendReadyService(H.Room, true);
					}
				}
				else
				{
					// The default layout: three players on seats 0 to 2, with the user on seat 0.
					int[] users = H.StartGame(2, "Manila", 3);
					Self = users[0];
					P1 = users[1];
					P2 = users[2];
				}
				// Room is read only here, after both branches have set H.Room.
				Room = H.Room;
				// Waits for the Manila receiver and its callback as well as the scene and
				// MNL_MainGame, because pushed messages only reach the game once that callback
				// exists.
				Assert.True(H.Until(() => SceneManager.GetActiveScene().name == "Manila" && Game != null && NetManager.Instance().netRecvMsg.manila != null
					&& NetManager.Instance().netRecvMsg.manila.recvMessageCallback != null), "start");
				// the game server starts the game once the players are in the scene (110)
				Assert.True(standing || H.Until(() => Sent(110).Count > 0), "110 sent");
				H.Frames(3);
			}

			/// <summary>
			/// Single quotes in body become double quotes, so tests can write JSON inside C#
			/// strings without escaping.
			/// </summary>
			public void Push(int code, string body) { H.Push(code, body); }

			// The client's own messages with that code, as parsed bodies.
			public List<JsonData> Sent(int code) { return H.Sent(code); }

			/// <summary>
			/// Waits up to 10 seconds for at least one message with the code and fails with "sent
			/// &lt;code&gt;" otherwise. It returns the newest such message.
			/// </summary>
			public JsonData LastSent(int code)
			{
				Assert.True(Until(() => Sent(code).Count > 0), "sent " + code);
				return Sent(code).Last();
			}

			// The client's n-th message with that code (1-based), once sent.
			public JsonData Nth(int code, int n)
			{
				// The index is 1-based: Nth(18, 2) waits until two 18 messages exist and returns
				// the second one.
				Assert.True(Until(() => Sent(code).Count >= n), "sent " + code + " #" + n);
				return Sent(code)[n - 1];
			}

			/// <summary>
			/// Runs real-time frames through the harness until cond holds or s seconds pass. The
			/// result is the last check of cond.
			/// </summary>
			public bool Until(Func<bool> cond, double s = 10) { return H.Until(cond, s); }

			/// <summary>
			/// The console answers "clicked" only when the click succeeds, so a missing or inactive
			/// button fails the test right at this line.
			/// </summary>
			public void Click(string path) { Assert.Equal("clicked", H.Run("click " + path)); }

			// Code 7 for seats 0-2 (userids Self, P1, P2): money, three pawns, shares per flag, market prices 0.
			public void Init(int money = 30, string selfStocks = "1,1,0,0", string prices = "0,0,0,0")
			{
				// Share counts per seat, in flags 0 to 3. Only seat 0's counts can be set by the
				// caller; seats 1 and 2 always get the two fixed lists.
				string[] stocks = { selfStocks, "0,0,1,1", "1,0,1,0" };
				int[] users = { Self, P1, P2 };
				List<string> list = new List<string>();
				for (int s = 0; s < 3; s++)
				{
					// Each list must hold four comma-separated numbers, one per flag, or n[f]
					// below goes out of range.
					int[] n = stocks[s].Split(',').Select(int.Parse).ToArray();
					// For example, "1,1,0,0" becomes four stock entries with num 1, 1, 0, 0 and
					// loannum 0.
					string st = string.Join(",", Enumerable.Range(0, 4).Select(f => "{'flag':" + f + ",'num':" + n[f] + ",'loannum':0}"));
					// initstocks lists only the flags the seat holds: "1,1,0,0" gives "0,1", and
					// "0,0,0,0" gives an empty list.
					string init = string.Join(",", Enumerable.Range(0, 4).Where(f => n[f] > 0));
					// Only seat 0's money comes from the parameter; seats 1 and 2 always start
					// with 30. Every seat gets partnernum 3.
					list.Add("{'userid':" + users[s] + ",'seatnum':" + s + ",'money':" + (s == 0 ? money : 30) + ",'partnernum':3,'stocks':[" + st + "],'initstocks':[" + init + "]}");
				}
				int[] p = prices.Split(',').Select(int.Parse).ToArray();
				// The market prices, in flags 0 to 3; "0,10,20,0" prices flag 1 at 10 and flag 2
				// at 20.
				Push(7, "{'playerlist':[" + string.Join(",", list) + "],'stocks':[" + string.Join(",", Enumerable.Range(0, 4).Select(f => "{'flag':" + f + ",'price':" + p[f] + "}")) + "]}");
				// Both the player object and the money text must show the new values, so the wait
				// also passes on a second Init that sends the same money, such as 30 again.
				Assert.True(Until(() => MNL_MainGame.GetPlayer() != null && TextOf("Canvas/PanelUserInfo/TextGoldNum") == money.ToString()), "init");
			}

			// Cargo 0,1,2 on ships 0,1,2 and their start steps.
			public void Ships(string steps = "0,0,0")
			{
				// Seat 1 chooses cargo 0, 1 and 2, so ship i carries cargo i.
				Push(14, "{'seatnum':1,'goodids':[0,1,2]}");
				Push(16, "{'seatnum':1,'steps':[" + steps + "]}");
				int[] s = steps.Split(',').Select(int.Parse).ToArray();
				// A start step above 14 is expected to show as channel 14. For example, steps
				// "5,4,2" wait for channels 5, 4 and 2 and for the cargo on every ship.
				Assert.True(Until(() => Enumerable.Range(0, 3).All(i => Game.ships[i].GetGoods() != null && Game.ships[i].GetCurrentChannel() == Math.Min(s[i], 14))), "ships");
			}

			// Code 19 and the ships moved by the dice (a ship past 13 docks).
			public void Roll(params int[] nums)
			{
				// The expectations are computed before the push, from the channels before the
				// move. A docked ship gets -1 and is not checked. A sum of 14 or more means
				// docked, not a channel: a ship on 11 that rolls 3 must dock, and one on 10 that
				// rolls 3 must show channel 13.
				int[] expect = Enumerable.Range(0, 3).Select(i => Game.ships[i].isShipArrivedPort() ? -1 : Math.Min(Game.ships[i].GetCurrentChannel() + nums[i], 14)).ToArray();
				Push(19, "{'nums':[" + string.Join(",", nums) + "]}");
				Assert.True(Until(() => Enumerable.Range(0, 3).All(i => expect[i] < 0 || (expect[i] == 14 ? Game.ships[i].isShipArrivedPort() : Game.ships[i].GetCurrentChannel() == expect[i]))), "roll");
			}

			// A pawn of 'seat' put on place 'flag' for 'coins' (the server's 18) and its animation done.
			public void Put(int seat, int flag, int coins)
			{
				// Always a real placement (isskip false); the coins are those the server reports
				// as paid.
				Push(18, "{'seatnum':" + seat + ",'isskip':false,'positionflag':" + flag + ",'coinnum':" + coins + "}");
				// All three conditions must hold: the place holds a pawn, that pawn points back to
				// the place, and it has been reparented under the place's button. Checking
				// HasPartnerStayOn alone would pass before the pawn arrives.
				Assert.True(Until(() => Game.redCostButtons[flag].HasPartnerStayOn() && Game.redCostButtons[flag].GetPartner().GetRedCostButton() == Game.redCostButtons[flag]
					&& Game.redCostButtons[flag].GetPartner().transform.parent == Game.redCostButtons[flag].transform), "put " + flag);
				// A short wait before the test pushes the next message.
				H.Wait(0.3);
			}

			public void Dispose() { H.Dispose(); }
		}

		/// <summary>
		/// The player panels are named by seat number, so Money(1) reads seat 1's money even when
		/// that seat's panel is hidden or missing (then null).
		/// </summary>
		static string Money(int seat) { return TextOf("Canvas/PlayerInfo/PanelPlayer" + seat + "/TextGoldNum"); }

		/// <summary>
		/// The price labels are numbered from 1: flag 0 is read from Price1/TextPriceStock1.
		/// </summary>
		static string Price(int flag) { return TextOf("Canvas/PanelMarketStockPrice/StocksPrice/Price" + (flag + 1) + "/TextPriceStock" + (flag + 1)); }

		/// <summary>
		/// Searches the console's dump of the whole Canvas tree for the text for up to 3 seconds,
		/// so any object that contains it counts as the tip.
		/// </summary>
		static bool Tip(Table t, string message) { return t.Until(() => t.H.Run("tree Canvas").Contains(message), 3); }

		// ---------- J1-J2 ----------

		[Fact]
		public void J1_StartLoadsTheManilaSceneWithTheSeats()
		{
			using (Table t = new Table())
			{
				// A game started through the room runs in online mode.
				Assert.Equal(GameMode.Online, MNL_MainGame.mode);
				// The client sends 110 exactly once, even after the extra frames the Table runs.
				Assert.Single(t.Sent(110));
				Assert.Equal("房号:" + t.Room, Game.textRoomID.text);
				Assert.Equal("房间", Game.textRoomName.text);
				// Three players: panels 0 to 2 are shown and panel 3 is not.
				Assert.True(Active("Canvas/PlayerInfo/PanelPlayer2") && !Active("Canvas/PlayerInfo/PanelPlayer3"));
				Assert.False(Active("Canvas/RoomTop/Content/BtnGameBack"));
			}
		}

		[Fact]
		public void J2_InitialDataFillsThePanelsAndTheMarket()
		{
			using (Table t = new Table())
			{
				// Prices 0, 5, 10 and 20 for flags 0 to 3, so each label can be told apart.
				t.Init(30, "1,1,0,0", "0,5,10,20");
				Assert.Equal(0, MNL_MainGame.GetUserselfSeatnum());
				// Seat 1 is P1, whose money Init always sets to 30.
				Assert.Equal("30", Money(1));
				Assert.Equal("3", TextOf("Canvas/PlayerInfo/PanelPlayer0/TextPartnerNum"));
				Assert.Equal(new[] { "0", "5", "10", "20" }, Enumerable.Range(0, 4).Select(Price).ToArray());
				Assert.Equal(new[] { 0, 5, 10, 20 }, Game.panelMarketStockPrice.GetStockPrice());
				// "1,1,0,0" gives two shares in all.
				Assert.Equal(2, MNL_MainGame.GetPlayer().GetPlayerInfo().stocknum);
				Assert.True(Active("Canvas/PanelUserInfo") && Active("Canvas/PanelSpeaker"));
				// No harbour master has been chosen yet, so no director icon is shown.
				Assert.False(Active("Canvas/PlayerInfo/PanelPlayer0/ImageDirectorIcon"));
			}
		}

		[Fact]
		public void J2_SeatsWithAGapAfterSomeoneLeftBeforeTheStart()
		{
			using (Table t = new Table(true))
			{
				// The seats are those Table(true) leaves: 0, 2 and 3, with seat 1 empty.
				Assert.Equal(new[] { 0, 2, 3 }, NetManager.Instance().userData.roomMemberDataList.Select(m => m.seatNum).OrderBy(x => x).ToArray());
				// The three seats get different money (30, 31, 32), so each panel can be matched
				// to its seat.
				t.Push(7, "{'playerlist':[{'userid':" + t.Self + ",'seatnum':0,'money':30,'partnernum':3,'stocks':[{'flag':0,'num':1,'loannum':0}],'initstocks':[0]},"
					+ "{'userid':" + t.P1 + ",'seatnum':2,'money':31,'partnernum':3,'stocks':[{'flag':1,'num':1,'loannum':0}],'initstocks':[1]},"
					+ "{'userid':" + t.P2 + ",'seatnum':3,'money':32,'partnernum':3,'stocks':[{'flag':2,'num':1,'loannum':0}],'initstocks':[2]}],"
					+ "'stocks':[{'flag':0,'price':0},{'flag':1,'price':0},{'flag':2,'price':0},{'flag':3,'price':0}]}");
				Assert.True(t.Until(() => Money(3) == "32"), "init");
				Assert.Equal("31", Money(2));
				// The empty seat 1 has no panel.
				Assert.False(Active("Canvas/PlayerInfo/PanelPlayer1"));
				// Seat 3's bid turn names P2's nickname, so seat 3 is mapped to P2 and not to the
				// fourth list position.
				t.Push(8, "{'seatnum':3,'price':0,'timeout':30}");
				Assert.True(t.Until(() => Active("Canvas/PanelGameActionHint/BidDirectorHint")));
				Assert.Contains("玩家2", TextOf("Canvas/PanelGameActionHint/BidDirectorHint/TextBidDirectorHint"));
				// the next round starts from a reset table
				t.Push(7, "{'playerlist':[{'userid':" + t.Self + ",'seatnum':0,'money':20,'partnernum':3,'stocks':[{'flag':0,'num':1,'loannum':0}],'initstocks':[0]},"
					+ "{'userid':" + t.P1 + ",'seatnum':2,'money':21,'partnernum':3,'stocks':[{'flag':1,'num':1,'loannum':0}],'initstocks':[1]},"
					+ "{'userid':" + t.P2 + ",'seatnum':3,'money':22,'partnernum':3,'stocks':[{'flag':2,'num':1,'loannum':0}],'initstocks':[2]}],"
					+ "'stocks':[{'flag':0,'price':0},{'flag':1,'price':0},{'flag':2,'price':0},{'flag':3,'price':0}]}");
				// A second 7 replaces all the money shown, seat 0's as well.
				Assert.True(t.Until(() => Money(3) == "22" && Money(0) == "20"), "second init");
			}
		}

		// ---------- J3 harbour master ----------

		[Fact]
		public void J3_BidWithSeatZeroEmpty()
		{
			using (Table t = new Table(standing: true))
			{
				// Seats 1, 2 and 3 get Gone, P1 and P2: index s - 1 picks from the array.
				string[] players = Enumerable.Range(1, 3).Select(s => "{'userid':" + new[] { t.Gone, t.P1, t.P2 }[s - 1] + ",'seatnum':" + s
					+ ",'money':30,'partnernum':3,'stocks':[{'flag':0,'num':1,'loannum':0}],'initstocks':[0]}").ToArray();
				t.Push(7, "{'playerlist':[" + string.Join(",", players) + "],'stocks':[{'flag':0,'price':0},{'flag':1,'price':0},{'flag':2,'price':0},{'flag':3,'price':0}]}");
				Assert.True(t.Until(() => Money(3) == "30"), "init");
				// A watcher who stood up has no own seat and reports -1.
				Assert.Equal(-1, MNL_MainGame.GetUserselfSeatnum());
				t.Push(8, "{'seatnum':1,'price':0,'timeout':30}");
				Assert.True(t.Until(() => Active("Canvas/PanelGameActionHint/BidDirectorHint")));
				// Seat 1 is Gone, so the hint names its nickname.
				Assert.Contains("玩家3", TextOf("Canvas/PanelGameActionHint/BidDirectorHint/TextBidDirectorHint"));
				// Seat 1 bids 3, seat 2 gets the turn at 3, and then 10 makes seat 1 the winner at
				// 3: its money goes from 30 to 27 and it gets the director icon.
				t.Push(9, "{'seatnum':1,'price':3}");
				t.Push(8, "{'seatnum':2,'price':3,'timeout':30}");
				Assert.True(t.Until(() => TextOf("Canvas/PanelGameActionHint/BidDirectorHint/TextBidDirectorHint").Contains("竞价<color=#FBFF00FF>3</color>")));
				t.Push(10, "{'seatnum':1,'price':3}");
				Assert.True(t.Until(() => Money(1) == "27" && Active("Canvas/PlayerInfo/PanelPlayer1/ImageDirectorIcon")));
			}
		}

		[Fact]
		public void J3_BidRaisesPassesAndTheWinnerPays()
		{
			using (Table t = new Table())
			{
				t.Init();
				t.Push(8, "{'seatnum':1,'price':0,'timeout':30}");
				Assert.True(t.Until(() => Active("Canvas/PanelGameActionHint/BidDirectorHint")));
				Assert.Contains("玩家1", TextOf("Canvas/PanelGameActionHint/BidDirectorHint/TextBidDirectorHint"));
				t.Push(9, "{'seatnum':1,'price':3}");
				// The user's turn at 3 opens the bid panel, showing 3 as the current bid and
				// offering 4.
				t.Push(8, "{'seatnum':0,'price':3,'timeout':30}");
				Assert.True(t.Until(() => Active("Canvas/PanelBidDirector")));
				Assert.Equal("3", TextOf("Canvas/PanelBidDirector/TextCurrentPrice"));
				Assert.Equal("4", TextOf("Canvas/PanelBidDirector/TextPrice"));
				t.Click("Canvas/PanelBidDirector/BtnDec");          // the offer stays above the current bid
				Assert.Equal("4", TextOf("Canvas/PanelBidDirector/TextPrice"));
				// 4 goes up to 5, then 6, then back down to 5.
				t.Click("Canvas/PanelBidDirector/BtnInc");
				t.Click("Canvas/PanelBidDirector/BtnInc");
				t.Click("Canvas/PanelBidDirector/BtnDec");
				Assert.Equal("5", TextOf("Canvas/PanelBidDirector/TextPrice"));
				t.Click("Canvas/PanelBidDirector/BtnConfirm");
				// Confirm sends 9 with the chosen price and closes the panel.
				JsonData bid = t.LastSent(9);
				Assert.Equal(5, (int)bid["price"]);
				Assert.False((bool)bid["isskip"]);
				Assert.False(Active("Canvas/PanelBidDirector"));
				t.Push(9, "{'seatnum':0,'price':5}");
				t.Push(8, "{'seatnum':2,'price':5,'timeout':30}");
				Assert.True(t.Until(() => TextOf("Canvas/PanelGameActionHint/BidDirectorHint/TextBidDirectorHint").Contains("竞价<color=#FBFF00FF>5</color>")));
				Assert.Contains("玩家0", TextOf("Canvas/PanelGameActionHint/BidDirectorHint/TextBidDirectorHint"));
				t.Push(10, "{'seatnum':0,'price':5}");
				// The winner pays its bid: 30 - 5 = 25, shown both on the seat panel and on the
				// user's own panel.
				Assert.True(t.Until(() => Money(0) == "25" && Active("Canvas/PlayerInfo/PanelPlayer0/ImageDirectorIcon")));
				Assert.Equal("25", TextOf("Canvas/PanelUserInfo/TextGoldNum"));
				Assert.True(Active("Canvas/PanelUserInfo/ImageDirectorIcon"));
			}
		}

		[Fact]
		public void J3_PassSendsASkip()
		{
			using (Table t = new Table())
			{
				t.Init();
				// A price of -1 means no bid yet, and the offer starts at 1.
				t.Push(8, "{'seatnum':0,'price':-1,'timeout':30}");
				Assert.True(t.Until(() => Active("Canvas/PanelBidDirector")));
				Assert.Equal("1", TextOf("Canvas/PanelBidDirector/TextPrice"));
				t.Click("Canvas/PanelBidDirector/BtnCancel");
				Assert.True((bool)t.LastSent(9)["isskip"]);
			}
		}

		// ---------- J4 buy one share ----------

		[Fact]
		public void J4_HarbourMasterBuysAShareAtTheMarketPriceWithAFloorOfFive()
		{
			using (Table t = new Table())
			{
				t.Init(30, "1,1,0,0", "0,10,0,0");
				// Flag 0 has no shares left (num 0), and flag 1 costs 10.
				t.Push(11, "{'seatnum':0,'timeout':30,'stocks':[{'flag':0,'price':0,'num':0},{'flag':1,'price':10,'num':2},{'flag':2,'price':0,'num':3},{'flag':3,'price':0,'num':3}]}");
				Assert.True(t.Until(() => Active("Canvas/PanelBuyStock")));
				// The shown cost has a floor of 5: a market price of 0 shows "5金".
				Assert.Equal("5金", TextOf("Canvas/PanelBuyStock/Stock0/TextPrice"));
				Assert.Equal("10金", TextOf("Canvas/PanelBuyStock/Stock1/TextPrice"));
				// Picking the sold-out flag and confirming shows a tip, and no 12 is sent for it.
				t.Click("Canvas/PanelBuyStock/Stock0/Button");
				t.Click("Canvas/PanelBuyStock/BtnConfirm");
				Assert.True(Tip(t, "此股票已经买完，请重新选择股票种类"));
				t.Click("Canvas/PanelBuyStock/Stock1/Button");
				t.Click("Canvas/PanelBuyStock/BtnConfirm");
				JsonData buy = t.LastSent(12);
				Assert.Equal(1, (int)buy["stockflag"]);
				Assert.False((bool)buy["isskip"]);
				t.Push(12, "{'seatnum':0,'stockflag':1,'isskip':false}");
				// A buy at 10 takes seat 0 from 30 to 20. The share count of flag 1 goes from 1 to
				// 2, and the total from 2 to 3.
				Assert.True(t.Until(() => Money(0) == "20"));
				Assert.Equal(2, MNL_MainGame.GetPlayer().GetPlayerInfo().stocks[1].num);
				Assert.Equal(3, MNL_MainGame.GetPlayer().GetPlayerInfo().stocknum);
				// another player buys a share priced 0: it costs 5
				t.Push(12, "{'seatnum':1,'stockflag':0,'isskip':false}");
				Assert.True(t.Until(() => Money(1) == "25"));
				// a skip costs nothing
				t.Push(12, "{'seatnum':2,'stockflag':-1,'isskip':true}");
				t.H.Wait(0.5);
				Assert.Equal("30", Money(2));
				// the next round: the panel opens again with no share picked, and Confirm buys nothing
				t.Init();
				t.Push(11, "{'seatnum':0,'timeout':30,'stocks':[{'flag':0,'price':0,'num':3},{'flag':1,'price':10,'num':1},{'flag':2,'price':0,'num':3},{'flag':3,'price':0,'num':3}]}");
				Assert.True(t.Until(() => Active("Canvas/PanelBuyStock")));
				Assert.False(Active("Canvas/PanelBuyStock/Stock1/ImageSelected"));
				t.Click("Canvas/PanelBuyStock/BtnConfirm");
				t.H.Wait(0.5);
				// The only 12 is still the one from the first buy, so Confirm with no share picked
				// sends nothing and leaves the panel open.
				Assert.Single(t.Sent(12));
				Assert.True(Active("Canvas/PanelBuyStock"));
			}
		}

		[Fact]
		public void J4_CancelSkipsTheBuy()
		{
			using (Table t = new Table())
			{
				t.Init();
				t.Push(11, "{'seatnum':0,'timeout':30,'stocks':[{'flag':0,'price':0,'num':3},{'flag':1,'price':0,'num':3},{'flag':2,'price':0,'num':3},{'flag':3,'price':0,'num':3}]}");
				Assert.True(t.Until(() => Active("Canvas/PanelBuyStock")));
				t.Click("Canvas/PanelBuyStock/BtnCancel");
				// Cancel sends a skip with stockflag -1.
				JsonData skip = t.LastSent(12);
				Assert.Equal(-1, (int)skip["stockflag"]);
				Assert.True((bool)skip["isskip"]);
			}
		}

		// ---------- J5-J6 cargo and start positions ----------

		[Fact]
		public void J5_ChooseThreeCargoes()
		{
			using (Table t = new Table())
			{
				t.Init();
				t.Push(13, "{'seatnum':0,'timeout':30}");
				Assert.True(t.Until(() => Active("Canvas/PanelSelectStock")));
				// Only two goods picked, so Confirm shows the "choose three" tip.
				t.Click("Canvas/PanelSelectStock/Goods3/Button");
				t.Click("Canvas/PanelSelectStock/Goods1/Button");
				t.Click("Canvas/PanelSelectStock/BtnConfirm");
				Assert.True(Tip(t, "请选择三种货物"));
				t.Click("Canvas/PanelSelectStock/Goods0/Button");
				// Goods 0 is the third pick, and goods 2 would be the fourth. The sent list keeps
				// the pick order 3, 1, 0.
				t.Click("Canvas/PanelSelectStock/Goods2/Button");          // a fourth pick is refused
				t.Click("Canvas/PanelSelectStock/BtnConfirm");
				Assert.Equal(new[] { 3, 1, 0 }, JsonMapper.ToObject<int[]>(t.LastSent(14)["goodids"].ToJson()));
				// Ship i gets goodids[i], so the ships carry cargo 3, 1 and 0.
				t.Push(14, "{'seatnum':0,'goodids':[3,1,0]}");
				Assert.True(t.Until(() => Game.ships[2].GetGoods() != null));
				Assert.Equal(new[] { 3, 1, 0 }, Game.ships.Select(s => s.GetGoods().id).ToArray());
				// The chosen goods are shown and the one left out is hidden.
				Assert.True(Game.goods[3].gameObject.activeInHierarchy && Game.goods[2].gameObject.activeInHierarchy == false);
			}
		}

		[Fact]
		public void J6_SetShipStartPositionsUpToFiveEachNineInAll()
		{
			using (Table t = new Table())
			{
				t.Init();
				// Seat 1's cargo choice is pushed first, so the ships carry goods when the
				// start-position panel opens.
				t.Push(14, "{'seatnum':1,'goodids':[0,1,2]}");
				t.Push(15, "{'seatnum':0,'timeout':30}");
				Assert.True(t.Until(() => Active("Canvas/PanelShipSetPoint")));
				// Six presses stop at 5, the cap for one ship.
				for (int i = 0; i < 6; i++)
					t.Click("Canvas/PanelShipSetPoint/Ship0/BtnInc");
				Assert.Equal("5", TextOf("Canvas/PanelShipSetPoint/Ship0/TextPoint"));
				t.Click("Canvas/PanelShipSetPoint/BtnConfirm");
				// 5, 0, 0 is refused with the placement tip.
				Assert.True(Tip(t, "请合理分配船只起始位置"));
				// Five presses on ship 1 stop at 4, because 5 + 4 already uses all nine steps.
				for (int i = 0; i < 5; i++)
					t.Click("Canvas/PanelShipSetPoint/Ship1/BtnInc");
				Assert.Equal("4", TextOf("Canvas/PanelShipSetPoint/Ship1/TextPoint"));
				// After one step down on ship 1 and one up on ship 2, the steps are 5, 3, 1, which
				// is accepted.
				t.Click("Canvas/PanelShipSetPoint/Ship1/BtnDec");
				t.Click("Canvas/PanelShipSetPoint/Ship2/BtnInc");
				t.Click("Canvas/PanelShipSetPoint/BtnConfirm");
				Assert.Equal(new[] { 5, 3, 1 }, JsonMapper.ToObject<int[]>(t.LastSent(16)["steps"].ToJson()));
				t.Push(16, "{'seatnum':0,'steps':[5,3,1]}");
				// Only ships 0 and 2 are checked; their channels follow the pushed steps.
				Assert.True(t.Until(() => Game.ships[0].GetCurrentChannel() == 5 && Game.ships[2].GetCurrentChannel() == 1));
			}
		}

		// ---------- J7 place a pawn ----------

		[Fact]
		public void J7_PlacePawnsOnAPlaceAShipThePiratesOrSkip()
		{
			using (Table t = new Table())
			{
				t.Init();
				t.Ships();
				t.Push(17, "{'seatnum':0,'timeout':30}");
				Assert.True(t.Until(() => Active("Canvas/PanelSkipPutPartner")));
				Assert.True(Tip(t, "请放置仆从"));
				// harbour A: pay 4
				t.Click("Game/Board/Place4");
				// Clicking a free place opens the pay hint with its name and cost.
				Assert.True(Active("Canvas/PanelPayCoinHint"));
				Assert.Equal("码头A", TextOf("Canvas/PanelPayCoinHint/TextPositionName"));
				Assert.Equal("4", TextOf("Canvas/PanelPayCoinHint/TextCostNum"));
				t.Click("Canvas/PanelPayCoinHint/BtnConfirm");
				JsonData put = t.LastSent(18);
				Assert.Equal(4, (int)put["positionflag"]);
				Assert.Equal(4, (int)put["coinnum"]);
				Assert.False((bool)put["isskip"]);
				// Paying 4 takes seat 0 from 30 to 26 and its pawn count from 3 to 2.
				t.Put(0, 4, 4);
				Assert.True(t.Until(() => Money(0) == "26"));
				Assert.Equal("2", TextOf("Canvas/PlayerInfo/PanelPlayer0/TextPartnerNum"));
				Assert.Equal(0, Game.redCostButtons[4].GetPartner().playerSeatnum);
				// a taken place can't be chosen again
				t.Push(17, "{'seatnum':0,'timeout':30}");
				Assert.True(t.Until(() => Active("Canvas/PanelSkipPutPartner")));
				// Place 4 is taken now, so clicking it opens no pay hint.
				t.Click("Game/Board/Place4");
				Assert.False(Active("Canvas/PanelPayCoinHint"));
				// a ship: the first free seat of its cargo, cancel then confirm
				t.Click("Game/Board/Ship1");
				Assert.True(Active("Canvas/PanelPutPartnerToShip"));
				// Ship 1's seats are places 14, 15 and 16, and they cost 2, 3 and 4, so the first
				// free seat costs 2.
				Assert.Equal("您需要为此支付2金币", TextOf("Canvas/PanelPutPartnerToShip/TextCostHint"));
				t.Click("Canvas/PanelPutPartnerToShip/BtnCancel");
				Assert.False(Active("Canvas/PanelPutPartnerToShip"));
				t.Click("Game/Board/Ship1");
				t.Click("Canvas/PanelPutPartnerToShip/BtnConfirm");
				// The second 18 is ship 1's first seat: flag 14, paid 2.
				Assert.Equal(14, (int)t.Nth(18, 2)["positionflag"]);
				Assert.Equal(2, (int)t.Nth(18, 2)["coinnum"]);
				t.Put(0, 14, 2);
				// the next pawn on that ship takes its next seat
				t.Push(17, "{'seatnum':0,'timeout':30}");
				Assert.True(t.Until(() => Active("Canvas/PanelSkipPutPartner")));
				t.Click("Game/Board/Ship1");
				// With seat 14 taken, the next pawn on ship 1 costs 3.
				Assert.Equal("您需要为此支付3金币", TextOf("Canvas/PanelPutPartnerToShip/TextCostHint"));
				t.Click("Canvas/PanelPutPartnerToShip/BtnCancel");
				// the pirate ship: the captain first
				t.Click("Game/Board/Pirates");
				// The pirate ship offers the captain's place (2) before the other pirate place
				// (3).
				Assert.Equal("海盗船长", TextOf("Canvas/PanelPayCoinHint/TextPositionName"));
				t.Click("Canvas/PanelPayCoinHint/BtnCancel");
				// skip
				t.Click("Canvas/PanelSkipPutPartner/BtnSkip");
				// The third 18 is the skip.
				Assert.True((bool)t.Nth(18, 3)["isskip"]);
				Assert.False(Active("Canvas/PanelSkipPutPartner"));
				// another player's turn: placing is off for this user
				t.Push(17, "{'seatnum':1,'timeout':30}");
				Assert.True(t.Until(() => Active("Canvas/PanelGameActionHint/Hint")));
				Assert.Contains("正在放置仆从", TextOf("Canvas/PanelGameActionHint/Hint/TextHint"));
				// During another seat's turn, clicks on places open no pay hint.
				t.Click("Game/Board/Place5");
				Assert.False(Active("Canvas/PanelPayCoinHint"));
				// the insurance pays 10 at once
				t.Put(1, 10, 0);
				Assert.True(t.Until(() => Money(1) == "40"));
			}
		}

		// ---------- J8 mortgage ----------

		[Fact]
		public void J8_MortgageSharesToAffordAPlaceThenItIsPlaced()
		{
			using (Table t = new Table())
			{
				// Seat 0 has 2 coins, two shares of flag 0 and one of flag 1.
				t.Init(2, "2,1,0,0");
				t.Push(17, "{'seatnum':0,'timeout':30}");
				Assert.True(t.Until(() => Active("Canvas/PanelSkipPutPartner")));
				t.Click("Game/Board/Place1");                       // big navigator: 5 > 2, but 2 + 3 * 12 >= 5
				t.Click("Canvas/PanelPayCoinHint/BtnConfirm");
				Assert.True(t.Until(() => Active("Canvas/PanelMortgageHintMessage")));
				// Nothing is placed while the mortgage question is open.
				Assert.Empty(t.Sent(18));
				t.Click("Canvas/PanelMortgageHintMessage/BtnConfirm");
				Assert.True(Active("Canvas/PanelMortgageStock"));
				// The mortgage panel shows the two held shares of flag 0.
				Assert.Equal("2", TextOf("Canvas/PanelMortgageStock/Stock0/TextHoldNum"));
				t.Click("Canvas/PanelMortgageStock/BtnConfirm");
				// Confirming with nothing picked shows the mortgage tip and sends nothing.
				Assert.True(Tip(t, "请选择需要抵押的股票。"));
				t.Click("Canvas/PanelMortgageStock/Stock0/Button");
				t.Click("Canvas/PanelMortgageStock/Stock0/Button");
				t.Click("Canvas/PanelMortgageStock/Stock0/Button");    // only two held
				Assert.Equal("2", TextOf("Canvas/PanelMortgageStock/Stock0/TextMortgageNum"));
				t.Click("Canvas/PanelMortgageStock/BtnConfirm");
				JsonData loan = t.LastSent(20);
				Assert.Equal(1, loan["stocks"].Count);                  // one entry per share type
				Assert.Equal(0, (int)loan["stocks"][0]["flag"]);
				Assert.Equal(2, (int)loan["stocks"][0]["num"]);
				// The loan result, 21, reports money 26 (2 + 2 × 12) and both flag 0 shares as
				// mortgaged. The client then sends the deferred placement.
				t.Push(21, "{'seatnum':0,'money':26,'stocks':[{'flag':0,'num':2,'loannum':2},{'flag':1,'num':1,'loannum':0}]}");
				// the loan done, the place is taken as chosen
				JsonData put = t.LastSent(18);
				Assert.Equal(1, (int)put["positionflag"]);
				Assert.Equal(5, (int)put["coinnum"]);
				Assert.Equal("26", Money(0));
				// loannum counts the mortgaged shares over all flags: 2.
				Assert.Equal(2, MNL_MainGame.GetPlayer().GetPlayerInfo().loannum);
			}
		}

		[Fact]
		public void J8_NotAffordableEvenWithAMortgageGivesUp()
		{
			using (Table t = new Table())
			{
				// Seat 0 has 1 coin and no shares, so a bid above 1 cannot be afforded, even with
				// a mortgage.
				t.Init(1, "0,0,0,0");
				t.Push(8, "{'seatnum':0,'price':2,'timeout':30}");
				Assert.True(t.Until(() => Active("Canvas/PanelBidDirector")));
				t.Click("Canvas/PanelBidDirector/BtnConfirm");
				Assert.True(t.Until(() => Active("Canvas/PanelUnableActionHintMessage")));
				t.Click("Canvas/PanelUnableActionHintMessage/BtnConfirm");
				// Confirming the refusal message sends a skip for the bid.
				Assert.True((bool)t.LastSent(9)["isskip"]);
			}
		}

		[Fact]
		public void J8_BidResumesAfterTheLoan()
		{
			using (Table t = new Table())
			{
				// 3 coins and one share: the bid panel at 4 offers 5.
				t.Init(3, "1,0,0,0");
				t.Push(8, "{'seatnum':0,'price':4,'timeout':30}");
				Assert.True(t.Until(() => Active("Canvas/PanelBidDirector")));
				t.Click("Canvas/PanelBidDirector/BtnConfirm");         // 5 > 3, 3 + 12 >= 5
				Assert.True(t.Until(() => Active("Canvas/PanelMortgageHintMessage")));
				t.Click("Canvas/PanelMortgageHintMessage/BtnConfirm");
				t.Click("Canvas/PanelMortgageStock/Stock0/Button");
				t.Click("Canvas/PanelMortgageStock/BtnConfirm");
				t.LastSent(20);
				// After the loan, 15 = 3 + 12, and the bid that was held back is sent at the same
				// price.
				t.Push(21, "{'seatnum':0,'money':15,'stocks':[{'flag':0,'num':1,'loannum':1}]}");
				JsonData bid = t.LastSent(9);
				Assert.Equal(5, (int)bid["price"]);
				Assert.False((bool)bid["isskip"]);
			}
		}

		// ---------- J9-J10 dice and navigators ----------

		[Fact]
		public void J9_DiceMoveTheShipsAndADockedCargoRisesInPrice()
		{
			using (Table t = new Table())
			{
				// Prices 0, 10 and 20 for flags 0 to 2, with ships at 5, 4 and 2.
				t.Init(30, "1,1,0,0", "0,10,20,0");
				t.Ships("5,4,2");
				// 5 + 6 = 11, 4 + 6 = 10, 2 + 1 = 3.
				t.Push(19, "{'nums':[6,6,1]}");
				Assert.True(t.Until(() => Game.ships[0].GetCurrentChannel() == 11 && Game.ships[1].GetCurrentChannel() == 10));
				// 11 + 3 = 14 docks ship 0. Ship 1 stops at 13 without docking, and ship 2 moves
				// to 4.
				t.Push(19, "{'nums':[3,3,1]}");
				Assert.True(t.Until(() => Game.ships[0].isShipArrivedPort() && Game.ships[2].GetCurrentChannel() == 4));
				Assert.Equal(13, Game.ships[1].GetCurrentChannel());
				Assert.False(Game.ships[1].isShipArrivedPort());
				// The first ship to dock takes ports[0].
				Assert.Same(Game.ships[0], Game.ports[0].GetArrivedShip());
				// Docking raises flag 0 from 0 to 5.
				Assert.True(t.Until(() => Price(0) == "5"));
				// a docked ship doesn't move; the next one to dock takes harbour B; 10 rises to 20
				t.Push(19, "{'nums':[6,1,1]}");
				// Ship 1 goes from 13 to 14 and docks at ports[1]. Flag 1 rises from 10 to 20;
				// flag 0 stays at 5.
				Assert.True(t.Until(() => Game.ships[1].isShipArrivedPort()));
				Assert.Same(Game.ships[1], Game.ports[1].GetArrivedShip());
				Assert.True(t.Until(() => Price(1) == "20"));
				Assert.Equal("5", Price(0));
			}
		}

		[Fact]
		public void J10_NavigatorMovesShipsWithinItsSteps()
		{
			using (Table t = new Table())
			{
				t.Init();
				t.Ships("3,3,3");
				// Position 1 (big navigator) allows two steps in all.
				t.Push(22, "{'seatnum':0,'position':1,'timeout':30}");
				Assert.True(t.Until(() => Active("Canvas/PanelNavigatorMoveShip")));
				Assert.Equal("请选择一支船只将其推进或后退两步", TextOf("Canvas/PanelNavigatorMoveShip/TextHint"));
				Assert.Equal("3", TextOf("Canvas/PanelNavigatorMoveShip/Ship0/TextCurrentPoint"));
				t.Click("Canvas/PanelNavigatorMoveShip/Ship0/Point/BtnInc");
				t.Click("Canvas/PanelNavigatorMoveShip/Ship2/Point/BtnDec");
				// Ship 0 +1 and ship 2 -1 already use both steps, so a third step is refused with
				// a tip.
				t.Click("Canvas/PanelNavigatorMoveShip/Ship1/Point/BtnInc");
				Assert.True(Tip(t, "不能超过2步"));
				t.Click("Canvas/PanelNavigatorMoveShip/BtnConfirm");
				JsonData nav = t.LastSent(23);
				Assert.Equal(1, (int)nav["position"]);
				// The steps are sent per ship, with negative values meaning backwards.
				Assert.Equal(new[] { 1, 0, -1 }, JsonMapper.ToObject<int[]>(nav["steps"].ToJson()));
				t.Push(23, "{'seatnum':0,'steps':[1,0,-1]}");
				// 3 + 1 = 4 and 3 - 1 = 2.
				Assert.True(t.Until(() => Game.ships[0].GetCurrentChannel() == 4 && Game.ships[2].GetCurrentChannel() == 2));
				// the small navigator: one step
				t.Push(22, "{'seatnum':0,'position':0,'timeout':30}");
				Assert.True(t.Until(() => TextOf("Canvas/PanelNavigatorMoveShip/TextHint") == "请选择一支船只将其推进或后退一步"));
				// The first step down is accepted; the second goes over the one-step limit.
				t.Click("Canvas/PanelNavigatorMoveShip/Ship1/Point/BtnDec");
				t.Click("Canvas/PanelNavigatorMoveShip/Ship1/Point/BtnDec");
				Assert.True(Tip(t, "不能超过1步"));
				t.Click("Canvas/PanelNavigatorMoveShip/BtnConfirm");
				// Waits until there are two 23 messages, so LastSent reads the small navigator's
				// message and not the first one.
				Assert.True(t.Until(() => t.Sent(23).Count == 2));
				Assert.Equal(0, (int)t.LastSent(23)["position"]);
				Assert.Equal(new[] { 0, -1, 0 }, JsonMapper.ToObject<int[]>(t.LastSent(23)["steps"].ToJson()));
			}
		}

		// ---------- J11 pirates ----------

		[Fact]
		public void J11_PirateBoardsAShipAtThirteenThenRobsIt()
		{
			using (Table t = new Table())
			{
				t.Init();
				t.Ships("5,5,3");
				t.Put(1, 11, 1);                                      // cargo 0's first seat
				t.Put(0, 2, 5);                                       // this user is the pirate captain
				// Ship 0 goes 5 + 6 + 2 = 13, ship 1 goes 5 + 2 + 3 = 10, and ship 2 goes 3 + 2 +
				// 1 = 6.
				t.Roll(6, 2, 2);
				t.Roll(2, 3, 1);
				Assert.Equal(13, Game.ships[0].GetCurrentChannel());
				// The captain on place 2 is asked to board. Only ship 0, on channel 13, is
				// offered.
				t.Push(24, "{'seatnum':0,'position':2,'timeout':30}");
				Assert.True(t.Until(() => Active("Canvas/PanelPirateBoardAction")));
				Assert.True(Active("Canvas/PanelPirateBoardAction/Goods0/Ship"));
				Assert.False(Active("Canvas/PanelPirateBoardAction/Goods1/Ship"));
				t.Click("Canvas/PanelPirateBoardAction/BtnConfirm");
				// Confirm with no ship picked shows a tip.
				Assert.True(Tip(t, "请选择登陆船只"));
				t.Click("Canvas/PanelPirateBoardAction/Goods0/Ship/Button");
				t.Click("Canvas/PanelPirateBoardAction/BtnConfirm");
				JsonData board = t.LastSent(25);
				Assert.Equal(2, (int)board["position"]);
				// Ship 0's first seat, 11, is taken by seat 1, so the pirate boards the next one,
				// 12.
				Assert.Equal(12, (int)board["toposition"]);
				Assert.True((bool)board["isboarding"]);
				t.Push(25, "{'seatnum':0,'position':2,'toposition':12,'isboarding':true}");
				// The pawn leaves place 2 and sits on 12, pointing back to it.
				Assert.True(t.Until(() => Game.redCostButtons[12].HasPartnerStayOn() && !Game.redCostButtons[2].HasPartnerStayOn()
					&& Game.redCostButtons[12].GetPartner().GetRedCostButton() == Game.redCostButtons[12]));
				Assert.Equal(0, Game.redCostButtons[12].GetPartner().playerSeatnum);
				// robbery: ship 0 to the shipyard
				t.Push(26, "{'seatnum':0,'position':2,'timeout':30}");
				Assert.True(t.Until(() => Active("Canvas/PanelPirateRobberyAction")));
				Assert.True(Active("Canvas/PanelPirateRobberyAction/Ship0") && !Active("Canvas/PanelPirateRobberyAction/Ship1"));
				t.Click("Canvas/PanelPirateRobberyAction/Ship0/Button");
				t.Click("Canvas/PanelPirateRobberyAction/BtnConfirm");
				JsonData rob = t.LastSent(27);
				// false in the ships map sends ship 0 to ports[3].
				// Rules_ARobbedShipPaysThePiratesNotItsCrew shows that true docks it at ports[0]
				// instead.
				Assert.False((bool)rob["ships"]["0"]);
				t.Push(27, "{'seatnum':0,'ships':{'0':false}}");
				Assert.True(t.Until(() => Game.ships[0].isShipPirateRobbery()));
				Assert.Same(Game.ships[0], Game.ports[3].GetArrivedShip());
				// A ship sent to ports[3] leaves its cargo price at 0.
				Assert.Equal("0", Price(0));
				// the next round: the panel opens again with no ship picked, and Confirm boards none
				t.Init();
				t.Ships("5,5,3");
				t.Put(0, 2, 5);
				t.Roll(6, 2, 2);
				t.Roll(2, 3, 1);
				t.Push(24, "{'seatnum':0,'position':2,'timeout':30}");
				Assert.True(t.Until(() => Active("Canvas/PanelPirateBoardAction")));
				t.Click("Canvas/PanelPirateBoardAction/BtnConfirm");
				Assert.True(Tip(t, "请选择登陆船只"));
				t.H.Wait(0.5);
				// The empty Confirm sent no second 25, and the panel stays open.
				Assert.Single(t.Sent(25));
				Assert.True(Active("Canvas/PanelPirateBoardAction"));
				t.Click("Canvas/PanelPirateBoardAction/Goods0/Ship/Button");
				t.Click("Canvas/PanelPirateBoardAction/BtnConfirm");
				Assert.Equal(11, (int)t.Nth(25, 2)["toposition"]);
			}
		}

		[Fact]
		public void J11_NoShipToBoardReportsNoBoarding()
		{
			using (Table t = new Table())
			{
				t.Init();
				// No ship is on 13, so the client at once sends 25 with no boarding and shows a
				// tip.
				t.Ships("1,1,1");
				t.Push(24, "{'seatnum':0,'position':3,'timeout':30}");
				Assert.True(Tip(t, "船只已满。"));
				JsonData board = t.LastSent(25);
				Assert.Equal(-1, (int)board["toposition"]);
				Assert.False((bool)board["isboarding"]);
				// the second pirate takes the captain's place when no one boarded
				t.Put(1, 3, 5);
				t.Push(25, "{'seatnum':0,'position':3,'toposition':-1,'isboarding':false}");
				Assert.True(t.Until(() => Game.redCostButtons[2].HasPartnerStayOn() && !Game.redCostButtons[3].HasPartnerStayOn()));
			}
		}

		// ---------- J12 scoring and game over ----------

		[Fact]
		public void J12_RoundScoringPaysCargoHarbourAndInsuranceThenGameOver()
		{
			using (Table t = new Table())
			{
				t.Init();
				t.Ships("5,2,2");
				t.Put(0, 11, 1);                                      // cargo 0 (18) seats 11 and 12: 9 each
				t.Put(1, 12, 2);
				t.Put(0, 4, 4);                                       // harbour A pays 6
				t.Put(1, 10, 0);                                      // insurance +10 now, pays the shipyards later
				t.Put(2, 17, 3);                                      // cargo 2 (30) sinks: nothing
				// 30 - 1 - 4 = 25, 30 - 2 + 10 = 38, and 30 - 3 = 27.
				Assert.True(t.Until(() => Money(0) == "25" && Money(1) == "38" && Money(2) == "27"));
				// Ship 0 goes 5 + 5 + 4 = 14 and docks; ships 1 and 2 stop at 4.
				t.Roll(5, 1, 1);
				t.Roll(4, 1, 1);
				Assert.True(t.Until(() => Game.ships[0].isShipArrivedPort()));
				t.Push(28, "{'list':[{'userid':" + t.Self + ",'seatnum':0,'score':15}]}");
				// After 28, the ships that did not dock go to ports[3] and ports[4].
				Assert.True(t.Until(() => Game.ports[3].GetArrivedShip() == Game.ships[1] && Game.ports[4].GetArrivedShip() == Game.ships[2], 5));
				// 25 + 9 + 6; 38 + 9 - (6 + 8); 27
				Assert.True(t.Until(() => Money(0) == "40" && Money(1) == "33", 30), Money(0) + " " + Money(1));
				Assert.Equal("27", Money(2));
				Assert.Contains("游戏正在结算", TextOf("Canvas/PanelGameActionHint/Hint/TextHint"));
				// The game-over message with iscomplete false is shown right away.
				t.Push(29, "{'list':[{'iscomplete':false,'userid':" + t.Self + ",'seatnum':0,'nickname':'玩家0','iconurl':'','money':40,'gold':50,'exp':20,'standings':25},"
					+ "{'iscomplete':false,'userid':" + t.P1 + ",'seatnum':1,'nickname':'玩家1','iconurl':'','money':33,'gold':10,'exp':10,'standings':-10}]}");
				Assert.True(t.Until(() => Active("Canvas/PanelGameOver")));
				Assert.Equal("+50", TextOf("Canvas/PanelGameOver/Content/BottomText/Gold/TextGold"));
				Assert.Equal("+25", TextOf("Canvas/PanelGameOver/Content/BottomText/Power/TextPower"));
				// Rank1 shows the second list entry, P1; there is no third entry, so Rank2 is
				// hidden.
				Assert.Equal("玩家1", TextOf("Canvas/PanelGameOver/Content/Rank1/TextNickname"));
				Assert.Equal("33", TextOf("Canvas/PanelGameOver/Content/Rank1/TextGoldNum"));
				Assert.False(Active("Canvas/PanelGameOver/Content/Rank2"));
				t.Click("Canvas/PanelGameOver/Content/BtnContinue");
				// Continue leads back to the hall.
				Assert.True(t.Until(() => SceneManager.GetActiveScene().name == "Hall"));
			}
		}

		[Fact]
		public void J12_AFinalPriceOfThirtyShowsTheShareValueThenTheResult()
		{
			using (Table t = new Table())
			{
				// Two shares of flag 0 at 20, and one of flag 1 at 0.
				t.Init(30, "2,1,0,0", "20,0,0,0");
				t.Ships("5,2,2");
				t.Roll(5, 1, 1);
				t.Roll(4, 1, 1);
				// Docking ship 0 raises flag 0 from 20 to 30.
				Assert.True(t.Until(() => Price(0) == "30"));
				// With iscomplete true, the result waits for the round's scoring: the panel stays
				// hidden until 28 arrives.
				t.Push(29, "{'list':[{'iscomplete':true,'userid':" + t.Self + ",'seatnum':0,'nickname':'玩家0','iconurl':'','money':95,'gold':50,'exp':20,'standings':25}]}");
				t.H.Wait(0.5);
				Assert.False(Active("Canvas/PanelGameOver"));
				t.Push(28, "{'list':[]}");
				// two shares of cargo 0 at 30 and one of cargo 1 at 0
				Assert.True(t.Until(() => Money(0) == "90", 20));
				Assert.True(t.Until(() => Active("Canvas/PanelGameOver"), 30));
			}
		}

		[Fact]
		public void Rules_ARobbedShipPaysThePiratesNotItsCrew()
		{
			using (Table t = new Table())
			{
				t.Init();
				t.Ships("5,2,2");
				t.Put(0, 2, 5);                                       // captain
				t.Put(1, 3, 5);                                       // pirate
				t.Put(2, 11, 1);                                      // crew of cargo 0 (18)
				// Ship 0 goes 5 + 6 + 2 = 13.
				t.Roll(6, 1, 1);
				t.Roll(2, 1, 1);
				Assert.Equal(13, Game.ships[0].GetCurrentChannel());
				// true: ship 0 is robbed but docks at ports[0].
				t.Push(27, "{'seatnum':0,'ships':{'0':true}}");
				Assert.True(t.Until(() => Game.ships[0].isShipPirateRobbery() && Game.ports[0].GetArrivedShip() == Game.ships[0]));
				// Placement costs: 30 - 5, 30 - 5, and 30 - 1.
				Assert.True(t.Until(() => Money(0) == "25" && Money(1) == "25" && Money(2) == "29"));
				t.Push(28, "{'list':[]}");
				// Cargo 0 pays 18, split between captain and pirate: 25 + 9 = 34 each. The crew on
				// seat 11 gets nothing and keeps 29.
				Assert.True(t.Until(() => Money(0) == "34" && Money(1) == "34", 30), Money(0) + " " + Money(1));
				t.H.Wait(1);
				Assert.Equal("29", Money(2));
			}
		}

		// ---------- J13 recovery ----------

		[Fact]
		public void J13_RecoverRequestAndTheRestoredTable()
		{
			using (Table t = new Table())
			{
				t.Init();
				// Calls the pause handler with False, as when the app resumes; the client asks to
				// recover with 100.
				t.H.Run("call Game MNL_MainGame.OnApplicationPause False");
				Assert.Equal(t.Self, (int)t.LastSent(100)["userid"]);
				string st = "[{'flag':0,'num':1,'loannum':0},{'flag':1,'num':1,'loannum':1},{'flag':2,'num':0,'loannum':0},{'flag':3,'num':0,'loannum':0}]";
				string players = "[{'userid':" + t.Self + ",'seatnum':0,'money':21,'partnernum':1,'stocks':" + st + ",'initstocks':[0,1]},"
					+ "{'userid':" + t.P1 + ",'seatnum':1,'money':17,'partnernum':2,'stocks':" + st + ",'initstocks':[0,1]},"
					+ "{'userid':" + t.P2 + ",'seatnum':2,'money':30,'partnernum':3,'stocks':" + st + ",'initstocks':[0,1]}]";
				// The restore message covers money, pawns on 4, 11 and 14 (place 5 is empty, seat
				// -1), ship steps 14, 7 and 3 with cargo 0, 1 and 3, seat 1 as harbour master at
				// 6, and seat 0's turn to place (action 17).
				t.Push(100, "{'userid':" + t.Self + ",'player':{'userid':" + t.Self + ",'seatnum':0,'isonline':true,'isready':true},'playerlist':" + players
					+ ",'gameinfo':{'harborMaster':{'seatnum':1,'price':6},'positions':[{'seatnum':0,'flag':4},{'seatnum':0,'flag':11},{'seatnum':1,'flag':14},{'seatnum':-1,'flag':5}],"
					+ "'ships':[{'step':14,'goods':{'flag':0}},{'step':7,'goods':{'flag':1}},{'step':3,'goods':{'flag':3}}],"
					+ "'stocks':[{'flag':0,'price':5},{'flag':1,'price':0},{'flag':2,'price':10},{'flag':3,'price':0}]},'action':17,'timeout':30,'position':0}");
				Assert.True(t.Until(() => Active("Canvas/PanelSkipPutPartner")), "own turn to place restored");
				Assert.Equal("21", Money(0));
				Assert.Equal("17", Money(1));
				Assert.True(Game.redCostButtons[4].HasPartnerStayOn() && Game.redCostButtons[11].HasPartnerStayOn() && Game.redCostButtons[14].HasPartnerStayOn());
				Assert.False(Game.redCostButtons[5].HasPartnerStayOn());
				// Place 14's pawn belongs to seat 1, as restored.
				Assert.Equal(1, Game.redCostButtons[14].GetPartner().playerSeatnum);
				Assert.Same(Game.redCostButtons[11], Game.redCostButtons[11].GetPartner().GetRedCostButton());
				Assert.Equal(new[] { 0, 1, 3 }, Game.ships.Select(s => s.GetGoods().id).ToArray());
				Assert.True(Game.ships[0].isShipArrivedPort());
				Assert.Equal(7, Game.ships[1].GetCurrentChannel());
				Assert.True(t.Until(() => Price(0) == "10"));              // stored 5, and ship 0 has docked
				// Flag 2 keeps its stored 10, because its cargo is on no ship.
				Assert.Equal("10", Price(2));
				Assert.True(Active("Canvas/PlayerInfo/PanelPlayer1/ImageDirectorIcon"));
				// the restored turn plays on: a pawn on ship 1 takes its second seat
				t.Click("Game/Board/Ship1");
				// Seat 14 is taken, so the next seat on ship 1 costs 3.
				Assert.Equal("您需要为此支付3金币", TextOf("Canvas/PanelPutPartnerToShip/TextCostHint"));
			}
		}

		// ---------- J14 in the game: offline marks, chat, gifts, the spectator's back button ----------

		[Fact]
		public void J14_OfflineMarksChatGiftAndBack()
		{
			using (Table t = new Table())
			{
				t.Init();
				Assert.False(Active("Canvas/PlayerInfo/PanelPlayer1/IconOffline"));
				// A 101 roster that marks P1 offline.
				t.Push(101, "{'speakuserid':-1,'playerlist':[{'userid':" + t.Self + ",'nickname':'玩家0','iconurl':'','seatnum':0,'isready':true,'isonline':true},"
					+ "{'userid':" + t.P1 + ",'nickname':'玩家1','iconurl':'','seatnum':1,'isready':true,'isonline':false},"
					+ "{'userid':" + t.P2 + ",'nickname':'玩家2','iconurl':'','seatnum':2,'isready':true,'isonline':true}]}");
				Assert.True(t.Until(() => Active("Canvas/PlayerInfo/PanelPlayer1/IconOffline")));
				// An offline player's turns use the offline timeout.
				Assert.Equal(MNL_MainGame.ACTION_TIMEOUT_OFFLINE, MNL_MainGame.GetPlayerActionTimeout(1));
				// A chat message (code 120) from P2 shows the notification dot until the chat
				// opens.
				t.H.Server.Say(t.P2, 120, "{\"username\":\"玩家2\",\"content\":\"你好\"}");
				Assert.True(t.Until(() => Active("Canvas/ButtonChat/ImageNotification")));
				t.Click("Canvas/ButtonChat");
				Assert.True(t.Until(() => Active("Canvas/Chat")));
				t.Click("Canvas/PlayerInfo/PanelPlayer2");                 // the avatar opens the gift panel for that player
				Assert.True(Active("Canvas/ImageGift"));
				// A gift between two other players leaves the user in the game.
				t.Push(107, "{'userid':" + t.P1 + ",'targetuserid':" + t.P2 + ",'giftid':1}");
				t.H.Wait(0.5);
				Assert.Equal("Manila", SceneManager.GetActiveScene().name);
				Assert.False(Active("Canvas/RoomTop/Content/BtnGameBack"));          // a seated player has no back button: the handler
				Assert.Equal("called", t.H.Run("call Game MNL_MainGame.Btn_BackGame"));
				// back in the hall; the room of the running game sees this user leave its MUC (offline)
				Func<bool> selfOffline = () =>
				{
					// Reads the newest 101 roster in the room log and looks for the user marked
					// offline.
					JsonData roster = JsonMapper.ToObject((string)JsonMapper.ToObject(t.H.Server.RoomLog(t.Room).Last(m => m.Contains("\"code\":101")))["body"]);
					return Enumerable.Range(0, roster["playerlist"].Count).Any(i => (int)roster["playerlist"][i]["userid"] == t.Self && !(bool)roster["playerlist"][i]["isonline"]);
				};
				Assert.True(t.Until(() => SceneManager.GetActiveScene().name == "Hall" && selfOffline()));
			}
		}

		// ---------- J15 replay ----------

		[Fact]
		public void J15_ReplayOfARecordedGame()
		{
			using (Table t = new Table())
			{
				t.Init();
				// Seat 1 wins the bid at 5: 30 goes to 25.
				t.Push(10, "{'seatnum':1,'price':5}");
				Assert.True(t.Until(() => Money(1) == "25"));
				// Ends the game on the server so that a record exists, then goes back to the hall.
				t.H.Server.EndGame(t.Room, t.P1);
				t.H.Run("call Game MNL_MainGame.Btn_BackGame");
				t.H.ReplayLastRecord();
				// The replay loads the Manila scene with the Replay panel; up to 20 seconds are
				// allowed.
				Assert.True(t.Until(() => SceneManager.GetActiveScene().name == "Manila" && Game != null && Active("Canvas/Replay"), 20), "replay scene");
				Assert.Equal(GameMode.History, MNL_MainGame.mode);
				// the recorded messages are played again, paced by GetReplayMessageDelayTime; the viewer has no own panel
				Assert.True(t.Until(() => Money(1) == "25" && Active("Canvas/PlayerInfo/PanelPlayer1/ImageDirectorIcon"), 30),
					"replayed " + NetManager.Instance().isInRecoverStatus + " " + NetManager.Instance().userData.gameid + " " + string.Join(" | ", NetManager.Instance().userData.replayNetMsgList.Select(m => m.Substring(0, Math.Min(60, m.Length)))));
				// Seat 0's money is never changed by the replayed messages.
				Assert.Equal("30", Money(0));
				Assert.False(Active("Canvas/PanelUserInfo"));
				Assert.Equal(-1, MNL_MainGame.GetUserselfSeatnum());
				// Return leads back to the hall; the short wait lets the scene settle before
				// disposal.
				t.H.Run("click Canvas/Replay/Return");
				Assert.True(t.Until(() => SceneManager.GetActiveScene().name == "Hall"));
				t.H.Wait(0.5);
			}
		}

		// ---------- J15 replay pacing ----------

		[Fact]
		public void J15_ReplayWaitsForEachMessagesAnimation()
		{
			// Checks the replay delays directly on a new receiver, with no Table or server.
			NetRecvMsgManila recv = new NetRecvMsgManila();
			Assert.Equal(4f, recv.GetReplayMessageDelayTime(MsgCode_Manila.CODE_ROCK_DICE_START));
			Assert.Equal(3f, recv.GetReplayMessageDelayTime(MsgCode_Manila.CODE_PUT_PARTNER_COMPLETE));
			Assert.Equal(20f, recv.GetReplayMessageDelayTime(MsgCode_Manila.CODE_GAME_ROUND_OVER));
			Assert.Equal(2.5f, recv.GetReplayMessageDelayTime(MsgCode_Manila.CODE_BID_DIRECTOR_COMPLETE));
			Assert.Equal(1.5f, recv.GetReplayMessageDelayTime(MsgCode_Manila.CODE_INIT_PLAYER_DATA));
		}

		// ---------- rules the client computes ----------

		static MNL_Player PlayerWith(int money, params (int flag, int num, int loan)[] stocks)
		{
			MNL_Player p = new GameObject("p").AddComponent<MNL_Player>();
			p.SavePlayerInfo(new PlayerInfoData { money = money, stocks = stocks.Select(s => new StockData { flag = s.flag, num = s.num, loannum = s.loan }).ToList() });
			return p;
		}

		[Fact]
		public void Rules_CoinAndMortgageChecks()
		{
			EngineHost.Reset();
			// Money 5; flag 0 holds 2 shares with 1 mortgaged, and flag 1 holds 2: four shares in
			// all and one loan.
			MNL_Player p = PlayerWith(5, (0, 2, 1), (1, 2, 0));
			Assert.Equal(4, p.GetPlayerInfo().stocknum);
			Assert.Equal(1, p.GetPlayerInfo().loannum);
			// CompareCoin holds while the cost is at most the money: 0 and 5 pass, 6 fails.
			Assert.True(p.CompareCoin(0));
			Assert.True(p.CompareCoin(5));
			Assert.False(p.CompareCoin(6));
			Assert.True(p.CompareLoanStock(41));                        // 5 + 3 free shares * 12
			Assert.False(p.CompareLoanStock(42));
			// With no money and no shares, even a cost of 1 fails.
			Assert.False(PlayerWith(0).CompareLoanStock(1));
			EngineHost.Reset();
		}

		[Fact]
		public void Rules_ShareValueAtTheEndLeavesMortgagedSharesOut()
		{
			PlayerInfoData info = new PlayerInfoData { stocks = new List<StockData> { new StockData { flag = 0, num = 3, loannum = 1 }, new StockData { flag = 2, num = 1 }, new StockData { flag = 3, num = 1, loannum = 1 } } };
			// Flag 0 counts 3 - 1 = 2 shares at 30, flag 2 counts 1 at 10, and flag 3's only share
			// is mortgaged: 60 + 10 = 70.
			Assert.Equal(2 * 30 + 1 * 10, Anim_StockCalculate.GetStockValue(info, new[] { 30, 0, 10, 20 }));
			Assert.Equal(0, Anim_StockCalculate.GetStockValue(new PlayerInfoData(), new[] { 30, 0, 10, 20 }));
		}

		[Fact]
		public void Rules_PriceRisesByFiveBelowTenThenByTen()
		{
			using (Table t = new Table())
			{
				t.Init();
				// seen[0] stays 0, the flag 2 price that Init sets.
				int[] seen = new int[5];
				for (int i = 0; i < 4; i++)
				{
					// Raises flag 2 directly on the market panel, four times.
					Game.panelMarketStockPrice.StockPriceRise(2);
					seen[i + 1] = Game.panelMarketStockPrice.GetStockPrice()[2];
				}
				Assert.Equal(new[] { 0, 5, 10, 20, 30 }, seen);
				// The label follows the panel's price.
				Assert.True(t.Until(() => Price(2) == "30"));
			}
		}

		[Fact]
		public void Rules_ShipsMoveBackNoFurtherThanTheStartAndDockInOrder()
		{
			using (Table t = new Table())
			{
				t.Init();
				// Steps 1, 2 and 0.
				t.Ships("1,2,0");
				Ship s0 = Game.ships[0], s1 = Game.ships[1], s2 = Game.ships[2];
				// 1 - 3 stops at the start, 0.
				s0.nextMove(-3);
				Assert.Equal(0, s0.GetCurrentChannel());
				// 2 + 11 = 13 does not dock; one more step docks ship 1 at ports[0].
				s1.nextMove(11);
				Assert.Equal(13, s1.GetCurrentChannel());
				Assert.False(s1.isShipArrivedPort());
				s1.nextMove(1);
				Assert.True(s1.isShipArrivedPort());
				Assert.Same(s1, Game.ports[0].GetArrivedShip());
				// Sent straight to port, ship 2 takes the next harbour, ports[1].
				s2.moveToPort();
				Assert.Same(s2, Game.ports[1].GetArrivedShip());
				// The wreck is ports[3]; a ship there does not move again.
				s0.moveToWreck();
				Assert.Same(s0, Game.ports[3].GetArrivedShip());
				s0.nextMove(5);
				Assert.Same(s0, Game.ports[3].GetArrivedShip());
				// a full cargo can't take another pawn
				Assert.False(s1.isPartnersFull());
				// Ship 1's seats 14, 15 and 16 at costs 2, 3 and 4 fill its cargo.
				t.Put(0, 14, 2);
				t.Put(1, 15, 3);
				t.Put(2, 16, 4);
				Assert.True(s1.isPartnersFull());
			}
		}

		[Fact]
		public void Rules_RestoredMessagesWithoutFieldsChangeNothing()
		{
			using (Table t = new Table())
			{
				t.Init();
				// Messages with no payload fields: the 12 and 18 change no money or pawns, and the
				// empty 28 only shows the settling hint.
				t.Push(12, "{'seatnum':0,'timeout':0}");
				t.Push(18, "{'seatnum':0,'timeout':0}");
				t.Push(28, "{}");
				Assert.True(t.Until(() => TextOf("Canvas/PanelGameActionHint/Hint/TextHint") == "游戏正在结算，请稍侯..."));
				Assert.Equal("30", Money(0));
				Assert.Equal(2, MNL_MainGame.GetPlayer().GetPlayerInfo().stocknum);
				Assert.False(Game.redCostButtons.Any(b => b.HasPartnerStayOn()));
			}
		}
	}
}
