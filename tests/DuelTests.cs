/*
 * Drives the Duel client through a Harness, in two ways. The end-to-end tests have the server side
 * create a two-player room, feed the client server messages by code with Push, and then check what
 * the client shows and which messages it sends back, read with Sent. The rule tests set up player,
 * card and table state by hand and call the rule methods directly. For the end-to-end tests,
 * Online must come first because it brings the Duel scene up and waits for the client's 110
 * message, and LayEra1 then lays out era 1. The checks poll with Until because messages are
 * handled over several frames and animations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

using static Tests.Harness;

namespace Tests
{
	// Duel (GameType 6): the jobs of issue 11 through the program and the servers' stand-in (the tester plays the game
	// server's part with Push), and the rules the client computes (cost with resources, trade and chains, military,
	// science, final score).
	public class DuelTests
	{
		/// <summary>
		/// Ids of the era 1 layout in table order: the scene object Card_N of TableEraCard_1 is
		/// Era1[N], so Card_16 is 117 and Card_19 is 120, the bottom card.
		/// </summary>
		static readonly int[] Era1 = { 101, 102, 103, 104, 105, 106, 107, 108, 109, 110, 111, 112, 113, 114, 115, 116, 117, 118, 119, 120 };
		/// <summary>
		/// Era 2 layout for the 204 message; J3 expects the table list to hold 40 cards once both
		/// eras are laid.
		/// </summary>
		static readonly int[] Era2 = { 201, 202, 203, 204, 205, 206, 207, 208, 209, 210, 211, 212, 213, 214, 215, 216, 217, 218, 219, 220 };

		/// <summary>
		/// Read on every use, not cached, because the tests wait for Game != null while a scene
		/// loads and the replay test loads the Duel scene a second time.
		/// </summary>
		static Duel_Game Game { get { return Duel_Game.Instance(); } }

		// ---------- through the program: login, a two-player Duel room, the start ----------

		sealed class Online : IDisposable
		{
			public readonly Harness H;
			/// <summary>
			/// Self and Oppo are the server's user ids; Oppo stays 0 in a robot game, which matches
			/// the robot's player id 0.
			/// </summary>
			public int Self, Oppo, Room;

			public Online(bool ai = false)
			{
				H = new Harness();
				// Set before the scene loads; the guide test starts with this key unset and
				// expects it to be 1 after the guide starts, so a start with it unset goes into
				// guide mode.
				PlayerPrefs.SetInt("DuelGuide", 1);                  // the guide was played already
				if (ai)
				{
					// the game's page: start, the hall of Duel, a game against the robot
					Self = H.LogIn("player0", "玩家0");
					H.EnterHall(6);
					// Starts a robot game through the hall dialog, so only one user logs in.
					H.Run("call Canvas/Hall HallDlg.OnClick_AIGame");
					// Captures the room id inside the poll, because the server only reports it
					// once the player is placed; the poll also needs a 101 roster message in the
					// room's log before the scene is expected.
					Assert.True(H.Until(() => (H.Room = H.Server.RoomIdOf(Self)) > 0 && H.Server.RoomLog(H.Room).Any(m => m.Contains("\"code\":101"))), "room");
				}
				else
				{
					// users[0] is the logged-in client and users[1] the second seat.
					int[] users = H.StartGame(6, "Duel", 2);
					Self = users[0];
					Oppo = users[1];
				}
				Room = H.Room;
				// Waits for the duel receiver and its callback as well as the scene, since a push
				// before the callback is set would not reach the game.
				Assert.True(H.Until(() => SceneManager.GetActiveScene().name == "Duel" && Game != null && NetManager.Instance().netRecvMsg.duel != null
					&& NetManager.Instance().netRecvMsg.duel.recvMessageCallback != null), "start");
				// The client's 110 message is the sign that it has entered the game; J1 asserts it
				// again.
				Assert.True(H.Until(() => Sent(110).Count > 0), "in game");
				// A few frames so the panels finish initialising before the first push.
				H.Frames(3);
			}

			public void Push(int code, string body) { H.Push(code, body); }
			public List<JsonData> Sent(int code) { return H.Sent(code); }
			public bool Until(Func<bool> cond, double s = 10) { return H.Until(cond, s); }
			public string Run(string cmd) { return H.Run(cmd); }
			public void Dispose() { H.Dispose(); }
		}

		/// <summary>
		/// Joins ids into the body of a JSON array, e.g. {101, 102} gives "101,102".
		/// </summary>
		static string Ids(int[] ids) { return string.Join(",", ids); }

		// Era 1 laid out, player 'first' to play.
		static void LayEra1(Online o, int first)
		{
			o.Push(203, "{'playerId':" + first + ",'eraAge':1,'conflictIndicator':0,'eraData':[" + Ids(Era1) + "]}");
			Assert.True(o.Until(() => Game.GetTableEraCard(120) != null && Game.GetTableEraCard(120).gameObject.activeSelf
				&& (Active("Canvas/PanelGameActionHint") || Game.GetTableEraCard(120).IsClickEnable())));
		}

		[Fact]
		public void J1_OnlineStartLoadsTheDuelSceneWithBothPlayers()
		{
			using (Online o = new Online())
			{
				// An ordinary two-seat start runs in ONLINE mode, not AI or replay.
				Assert.Equal(Duel_RunMode.ONLINE, Duel_Game.runMode);
				Assert.True(o.Until(() => o.Sent(110).Count > 0), "110 sent");
				Assert.Equal(o.Self, Game.GetSelfPlayerInfo().playerId);
				Assert.Equal("玩家1", Game.GetOppoPlayerInfo().nickname);
				Assert.Equal("玩家0", TextOf("Canvas/PanelPlayerSelfInfo/BtnMenu/PlayerInfo/TextName"));
				// Both players start with 7 coins, as the opponent's gold label shows; later tests
				// derive their gold sums from this start.
				Assert.Equal("7", TextOf("Canvas/PanelPlayerOpponentInfo/BtnMenu/PlayerInfo/TextGold"));
				// A seated player has no back button, only defeat and abandon; the watcher test
				// expects the reverse.
				Assert.False(Active("Canvas/BtnBack"));
				Assert.True(Active("Canvas/BtnDefeat") && Active("Canvas/BtnAbandon"));
			}
		}

		[Fact]
		public void J1_AiGameHasTheRobot()
		{
			using (Online o = new Online(true))
			{
				Assert.Equal(Duel_RunMode.AI, Duel_Game.runMode);
				// The robot always has player id 0, and the tests use that id in every message
				// they push for it.
				Assert.Equal(0, Game.GetOppoPlayerInfo().playerId);
				Assert.Equal("机器人", Game.GetOppoPlayerInfo().nickname);
				// the robot plays first: the hint shows
				o.Push(203, "{'playerId':0,'eraAge':1,'conflictIndicator':0,'eraData':[" + Ids(Era1) + "]}");
				Assert.True(o.Until(() => Active("Canvas/PanelGameActionHint")));
				// the robot refuses gifts
				Game.Click_Avatar(false);
				Assert.False(Active("Canvas/ImageGift/BoomGiftInfo"));
				// the robot's wonder counts (player id 0)
				Duel_PlayerInfo robot = Game.GetOppoPlayerInfo();
				// The wonder is given to the robot directly, so the 210 build below has something
				// to build.
				robot.AddWonderCardsInfo(new[] { 9 });
				robot.rGold = 10;
				o.Push(210, "{'playerId':0,'eraCard':120,'wonderCard':9,'actionType':2,'action':{'actionType':0}}");
				// 10 coins minus the wonder's 8 leaves 2, and the score of 9 comes from that
				// wonder, so actions for player 0 are applied like any other player's.
				Assert.True(o.Until(() => robot.wonders[9].isBuilt && !Duel_AnimationManager.Instance.IsPlaying()));
				Assert.Equal(9, robot.score);
				Assert.Equal(2, robot.rGold);
				// the robot chooses who starts the next era: the hint shows
				o.Push(204, "{'playerId':0,'eraAge':2,'startType':1,'cards':[" + Ids(Era2) + "]}");
				// With startType 1 from the robot, the hint names the robot and its countdown
				// runs.
				Assert.True(o.Until(() => TextOf("Canvas/PanelGameActionHint/Text") == "机器人 正在选择先手玩家！"));
				Assert.True(Game.panelPlayerOpponentInfo.IsCountDown());
			}
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void J1_ReplayOfARecordedGame(bool ai)
		{
			using (Online o = new Online(ai))
			{
				// The opponent's id is 0 against the robot, otherwise the second seat.
				int oppo = ai ? 0 : o.Oppo;
				// Four messages (201, 202, 203, 210) make up the record, so the replay counter
				// later ends at "4/4".
				o.Push(201, "{'playerId':" + o.Self + ",'wonders':[1,2,3,4,5,6,7,8],'develops':[401,402,403,404,405],'turn':0}");
				o.Push(202, "{'playerId':" + oppo + ",'turn':1,'confirmId':" + o.Self + ",'cardNo':[3]}");
				LayEra1(o, oppo);
				o.Push(210, "{'playerId':" + oppo + ",'eraCard':118,'wonderCard':0,'actionType':1,'action':{'actionType':0}}");
				// 7 coins plus 2 for selling card 118 gives 9; the record is only closed after the
				// move is applied.
				Assert.True(o.Until(() => Game.GetOppoPlayerInfo().rGold == 9));
				// Ends the game on the server so that a record exists, then returns to the room
				// before starting the replay.
				o.H.Server.EndGame(o.Room, o.Self);
				o.Run("call Game Duel_Game.Btn_BackRoom");
				o.H.ReplayLastRecord();
				Assert.True(o.Until(() => SceneManager.GetActiveScene().name == "Duel" && Game != null, 20), "replay scene");
				Assert.Equal(Duel_RunMode.PLAY_VEDIO, Duel_Game.runMode);
				// A replay shows the replay bar and the back button but no abandon button.
				Assert.True(Active("Canvas/Replay") && Active("Canvas/BtnBack") && Active("Canvas/BtnDefeat"));
				Assert.False(Active("Canvas/BtnAbandon"));
				Assert.Equal("玩家0", TextOf("Canvas/PanelPlayerSelfInfo/BtnMenu/PlayerInfo/TextName"));
				Assert.Equal(ai ? "机器人" : "玩家1", TextOf("Canvas/PanelPlayerOpponentInfo/BtnMenu/PlayerInfo/TextName"));
				// the recorded draft and moves are played again to the last; the viewer cannot act
				Assert.True(o.Until(() => Active("Canvas/PanelSelectWonderCard"), 30), "replayed");
				// The viewer clicks a card and confirm, but the panel's button stays up, so input
				// during a replay does not close the draft.
				o.Run("click Canvas/PanelSelectWonderCard/Content/WonderCards/Pos0/Card0/ImageCard");
				o.Run("click Canvas/PanelSelectWonderCard/Content/Button");
				Assert.True(Active("Canvas/PanelSelectWonderCard/Content/Button"));
				// The replay is paced by delay times (see J10), so this waits up to 60 s for the
				// last message.
				Assert.True(o.Until(() => Game.GetOppoPlayerInfo().rGold == 9 && TextOf("Canvas/Replay/Num") == "4/4", 60), "last message");
				Assert.True(Game.GetSelfPlayerInfo().wonders.ContainsKey(3));
				// The replay must run without an engine exception logged.
				Assert.Empty(UnityEngine.EngineHost.Exceptions);
				o.Run("click Canvas/Replay/Return");
				Assert.True(o.Until(() => SceneManager.GetActiveScene().name == "Hall"));
				// Keeps the server up until the hall has had its requests answered.
				o.H.Wait(0.5);   // the hall's requests answered before the server stops
			}
		}

		[Fact]
		public void J1_WatchingAGame()
		{
			// A plain Harness, because the client here is a third user who watches and does not
			// sit.
			using (Harness h = new Harness())
			{
				// b creates the room and c takes the other seat; the watcher only joins.
				int self = h.Server.AddUser("watcher", "pw", "观众"), b = h.Server.AddUser("pb", "pw", "乙"), c = h.Server.AddUser("pc", "pw", "丙");
				int room = (int)JsonMapper.ToObject(h.Server.Call(b, "CreateRoomService", "{\"gameid\":6,\"title\":\"对决\",\"maxnum\":2,\"timeout\":45,\"password\":\"\"}"))["data"]["roomid"];
				h.Server.EnterRoom(c, room);
				h.Server.Seat(c, true);
				WebSendMessage.Instance().SendLoginService("watcher", "pw", 1, 0);
				Assert.True(h.Until(() => NetManager.Instance().userData.userid == self), "login");
				PlayerPrefs.SetInt("DuelGuide", 1);
				h.EnterHall(6);
				WebSendMessage.Instance().SendJoinRoomService(room, "");
				// Two members in the client's list means the watcher is in, and not counted as a
				// player.
				Assert.True(h.Until(() => h.Server.RoomIdOf(self) == room && NetManager.Instance().userData.roomMemberDataList.Count == 2), "looker");
				h.Server.Ready(c, true);
				h.Server.Ready(b, true);
				Assert.True(h.Until(() => SceneManager.GetActiveScene().name == "Duel" && Game != null && NetManager.Instance().netRecvMsg.duel != null), "start");
				h.Frames(3);
				// A watcher sees the room creator, b, as the self side and c as the opponent.
				Assert.Equal(b, Game.GetSelfPlayerInfo().playerId);
				Assert.Equal("丙", Game.GetOppoPlayerInfo().nickname);
				Assert.True(Active("Canvas/BtnBack"));
				// A watcher gets the back button and neither defeat nor abandon.
				Assert.False(Active("Canvas/BtnDefeat") || Active("Canvas/BtnAbandon"));
				// Pushed through the room, not the client's harness, as the server would send it
				// to every member.
				h.Server.Push(room, 203, "{\"playerId\":" + c + ",\"eraAge\":1,\"conflictIndicator\":0,\"eraData\":[" + Ids(Era1) + "]}");
				Assert.True(h.Until(() => Active("Canvas/PanelGameActionHint")));
				Assert.Equal("丙 正在选择卡牌！", TextOf("Canvas/PanelGameActionHint/Text"));
				// The watcher sees whose turn it is but cannot take cards.
				Assert.False(Game.GetTableEraCard(120).IsClickEnable());
			}
		}

		[Fact]
		public void J1_GuideRunsWithoutTheServer()
		{
			using (Harness h = new Harness())
			{
				// the first start of the game from its page plays the guide once
				NetManager.Instance().userData.userid = 5;
				NetManager.Instance().userData.DescribeData.gameLaunchId = 6;
				UIRootManager.Instance.NormalStart();
				Assert.True(h.Until(() => SceneManager.GetActiveScene().name == "Duel" && Active("Canvas/PanelSelectWonderCard")));
				Assert.Equal(Duel_RunMode.GUIDE, Duel_Game.runMode);
				Assert.Equal(1, PlayerPrefs.GetInt("DuelGuide", 0));
				// The call reaches the handler but card 1 is not selected, so the guide only
				// accepts card 0.
				Assert.Equal("called", h.Run("call Canvas/PanelSelectWonderCard Duel_PanelSelectWonderCard.OnClicked_CardSelected 1"));
				Assert.False(Active("Canvas/PanelSelectWonderCard/Content/WonderCards/Pos1/Card1/ImageSelectedCircle"));
				h.Run("click Canvas/PanelSelectWonderCard/Content/WonderCards/Pos0/Card0/ImageCard");
				h.Run("click Canvas/PanelSelectWonderCard/Content/Button");
				Assert.True(h.Until(() => Game.GetTableEraCard(120) != null && Game.GetTableEraCard(120).IsClickEnable(), 5));
				// After the guided draft, self holds 4 wonders.
				Assert.Equal(4, Game.GetSelfPlayerInfo().wonders.Count);
				Assert.Equal("clicked", h.Run("click Game/TableEraCard_1/Card_19"));
				h.Run("click Canvas/PanelBuildEraCard/Content/BtnSell");
				// Selling the bottom card turns 7 coins into 9, and the guide moves to step 2.
				Assert.True(h.Until(() => Game.GetSelfPlayerInfo().rGold == 9, 5));
				Assert.Equal(2, Duel_Guide.Instance().GetStep());
			}
		}

		[Fact]
		public void J2_WonderDraft()
		{
			using (Online o = new Online())
			{
				// turn 0 means self picks one wonder first.
				o.Push(201, "{'playerId':" + o.Self + ",'wonders':[1,2,3,4,5,6,7,8],'develops':[401,402,403,404,405],'turn':0}");
				Assert.True(o.Until(() => Active("Canvas/PanelSelectWonderCard")));
				Assert.Equal("请选择1张奇观卡", TextOf("Canvas/PanelSelectWonderCard/Content/TextTitle"));
				// Pos2 holds wonder 3 of the list, the id sent in cardNo below.
				o.Run("click Canvas/PanelSelectWonderCard/Content/WonderCards/Pos2/Card2/ImageCard");
				Assert.Equal("罗德岛巨像", TextOf("Canvas/PanelSelectWonderCard/Content/CardInfo/TextName"));
				o.Run("click Canvas/PanelSelectWonderCard/Content/Button");
				Assert.True(o.Until(() => o.Sent(301).Count == 1));
				Assert.Equal(3, (int)o.Sent(301)[0]["cardNo"][0]);
				Assert.Equal(0, (int)o.Sent(301)[0]["turn"]);
				// the opponent takes two, self gets the last one of the half by itself
				o.Push(202, "{'playerId':" + o.Oppo + ",'turn':1,'confirmId':" + o.Self + ",'cardNo':[3]}");
				Assert.True(o.Until(() => Game.GetSelfPlayerInfo().wonders.ContainsKey(3)));
				Assert.Contains("正在选择奇观卡", TextOf("Canvas/PanelSelectWonderCard/Content/TextTitle"));
				// The opponent picks 1 and 4; wonder 2 is the last of the first four, and the
				// client sends it as its own pick without a click.
				o.Push(202, "{'playerId':" + o.Self + ",'turn':2,'confirmId':" + o.Oppo + ",'cardNo':[1,4]}");
				Assert.True(o.Until(() => o.Sent(301).Count == 2));
				Assert.Equal(2, (int)o.Sent(301)[1]["cardNo"][0]);
				Assert.Equal(2, Game.GetOppoPlayerInfo().wonders.Count);
				// turn -1 ends the draft and closes the panel.
				o.Push(202, "{'playerId':" + o.Self + ",'turn':-1,'confirmId':" + o.Self + ",'cardNo':[2]}");
				Assert.True(o.Until(() => !Active("Canvas/PanelSelectWonderCard")));
				Assert.True(Active("Canvas/PanelPlayerSelfInfo/Wonders/Wonder1"));
				// a progress token of the board: its description
				o.Run("click Canvas/PanelRightDevelop/Develop0");
				Assert.True(Active("Canvas/PanelSeeDevelopCard"));
				Assert.Equal("立即获得6金币，游戏结束时获得4分", TextOf("Canvas/PanelSeeDevelopCard/Content/TextDescription"));
				o.Run("click Canvas/PanelSeeDevelopCard/Content/BtnClose");
				Assert.False(Active("Canvas/PanelSeeDevelopCard"));
			}
		}

		[Fact]
		public void J3_ErasAndTheNextEraStarter()
		{
			using (Online o = new Online())
			{
				LayEra1(o, o.Self);
				Duel_TableEraCard bottom = Game.GetTableEraCard(120), top = Game.GetTableEraCard(101), row2 = Game.GetTableEraCard(103);
				// Only the bottom card is free and face up at the start; a card in a row that
				// starts face down, such as 103, is not.
				Assert.True(bottom.EnableSelected() && bottom.IsDisplayFront());
				Assert.False(top.EnableSelected());
				Assert.False(row2.IsDisplayFront());
				Assert.False(Active("Canvas/PanelGameActionHint"));
				// era 2, self chooses who starts
				o.Push(204, "{'playerId':" + o.Self + ",'eraAge':2,'startType':1,'cards':[" + Ids(Era2) + "]}");
				Assert.True(o.Until(() => Active("Canvas/PanelSelectNewEraPlayerStart")));
				// The era 1 cards stay in the list, so 20 + 20 = 40 after era 2 is laid.
				Assert.Equal(40, Duel_Game.tableEraCardList.Count);
				o.Run("click Canvas/PanelSelectNewEraPlayerStart/Content/BtnOppo");
				Assert.True(o.Until(() => o.Sent(306).Count == 1));
				// BtnOppo sends the opponent's id as the starter; the 206 from the server is what
				// starts the turn.
				Assert.Equal(o.Oppo, (int)o.Sent(306)[0]["startPlayerId"]);
				o.Push(206, "{'playerId':" + o.Oppo + "}");
				Assert.True(o.Until(() => Active("Canvas/PanelGameActionHint")));
				Assert.Equal("玩家1 正在选择卡牌！", TextOf("Canvas/PanelGameActionHint/Text"));
				// in era 2 the two bottom cards are free, the six of the top row are not
				Assert.True(Game.GetTableEraCard(220).EnableSelected());
				Assert.False(Game.GetTableEraCard(201).EnableSelected());
			}
		}

		[Fact]
		public void J4_TakeACardBuildSellOrWonder()
		{
			using (Online o = new Online())
			{
				// Wonder 3 is added to both the player data and the panel so that Wonder0 exists
				// without a draft.
				Game.GetSelfPlayerInfo().AddWonderCardsInfo(new[] { 3 });
				Game.panelPlayerSelfInfo.AddWondersCard(new[] { 3 });
				LayEra1(o, o.Self);
				// build the workshop (papyrus bought at 2)
				Assert.Equal("clicked", o.Run("click Game/TableEraCard_1/Card_16"));
				Assert.True(Active("Canvas/PanelBuildEraCard"));
				Assert.Equal("-2金", TextOf("Canvas/PanelBuildEraCard/Content/TextCost"));
				o.Run("click Canvas/PanelBuildEraCard/Content/BtnBuild");
				Assert.True(o.Until(() => o.Sent(302).Count == 1));
				Assert.Equal(117, (int)o.Sent(302)[0]["eraCard"]);
				Assert.Equal(0, (int)o.Sent(302)[0]["actionType"]);
				// The client changes its numbers only on the server's 210, not on its own 302; the
				// 211 then hands the turn to the opponent.
				o.Push(210, "{'playerId':" + o.Self + ",'eraCard':117,'wonderCard':0,'actionType':0,'action':{'actionType':0}}");
				o.Push(211, "{'playerId':" + o.Oppo + "}");
				Assert.True(o.Until(() => Game.panelGameActionHint.gameObject.activeSelf && !Duel_AnimationManager.Instance.IsPlaying()));
				Duel_PlayerInfo self = Game.GetSelfPlayerInfo();
				// 7 - 2 = 5 coins, 1 point, and one science symbol under key 5.
				Assert.Equal(5, self.rGold);
				Assert.Equal(1, self.score);
				Assert.Equal(1, self.ownScience[5]);
				Assert.Equal("5", TextOf("Canvas/PanelPlayerSelfInfo/BtnMenu/PlayerInfo/TextGold"));
				// the opponent sells the theater: +2
				o.Push(210, "{'playerId':" + o.Oppo + ",'eraCard':118,'wonderCard':0,'actionType':1,'action':{'actionType':0}}");
				// Selling gives 2 with no yellow cards: 7 + 2 = 9, and card 118 goes to the
				// discard pile.
				Assert.True(o.Until(() => Game.GetOppoPlayerInfo().rGold == 9));
				Assert.Contains(118, Game.tableGameData.abandonEra);
				o.Push(211, "{'playerId':" + o.Self + "}");
				Assert.True(o.Until(() => !Duel_AnimationManager.Instance.IsPlaying() && Game.GetTableEraCard(119).IsClickEnable()));
				// a wonder: open it, build, pick the foundation, confirm
				o.Run("click Canvas/PanelPlayerSelfInfo/Wonders/Wonder0");
				Assert.True(Active("Canvas/PanelSeeOrBuildWonderCard/Content/BtnBuild"));
				// With 5 coins, the four units bought at 2 each, 8 in all, cannot be paid, so the
				// label says it cannot be built.
				Assert.Equal("无法建造", TextOf("Canvas/PanelSeeOrBuildWonderCard/Content/TextSpandNum"));   // CCCG = 8 > 5
				self.rGold = 8;
				// Shows the panel again so that the cost is computed with the new 8 coins.
				Game.panelSeeOrBuildWonderCard.Show(3, true);
				Assert.Equal("-8金", TextOf("Canvas/PanelSeeOrBuildWonderCard/Content/TextSpandNum"));
				o.Run("click Canvas/PanelSeeOrBuildWonderCard/Content/BtnBuild");
				Assert.True(Active("Canvas/BgBuildFoundationAction"));
				// Picking the wonder's foundation card is a click on the table card, here Card_19
				// (120).
				o.Run("click Game/TableEraCard_1/Card_19");
				o.Run("click Canvas/PanelConfirmWonderFoundation/Content/BtnConfirm");
				Assert.True(o.Until(() => o.Sent(302).Count == 2));
				Assert.Equal(3, (int)o.Sent(302)[1]["wonderCard"]);
				Assert.Equal(2, (int)o.Sent(302)[1]["actionType"]);
				o.Push(210, "{'playerId':" + o.Self + ",'eraCard':120,'wonderCard':3,'actionType':2,'action':{'actionType':0}}");
				Assert.True(o.Until(() => self.wonders[3].isBuilt && !Duel_AnimationManager.Instance.IsPlaying()));
				// 8 - 8 = 0 coins; the wonder adds 4 points and moves the pawn to 2.
				Assert.Equal(0, self.rGold);
				Assert.Equal(4, self.score);
				Assert.Equal(2, Game.tableGameData.conflictIndicator);
				Assert.True(Active("Canvas/PanelPlayerSelfInfo/Wonders/Wonder0/Built"));
			}
		}

		[Fact]
		public void J5_MilitaryScienceDestroyAndDiscardPile()
		{
			using (Online o = new Online())
			{
				LayEra1(o, o.Self);
				// Loads the board tokens directly, since this test sends no 201.
				Game.panelRightDevelop.InitCardInfo(new[] { 401, 402, 403, 404, 405 });   // the tokens of the board (201)
				Duel_PlayerInfo self = Game.GetSelfPlayerInfo(), oppo = Game.GetOppoPlayerInfo();
				// three shields from self: the pawn reaches 3, the opponent loses 2 coins
				self.forcePoint = 2;
				Game.tableGameData.conflictIndicator = 2;
				o.Push(210, "{'playerId':" + o.Self + ",'eraCard':116,'wonderCard':0,'actionType':0,'action':{'actionType':0}}");
				Assert.True(o.Until(() => Game.panelLeftConflict.GetConflictIndicator() == 3 && !Duel_AnimationManager.Instance.IsPlaying()));
				// Crossing to 3 costs the opponent 2 coins, 7 - 2 = 5, and sets the used penalty
				// entry to 0 so it is not paid again.
				Assert.Equal(5, oppo.rGold);
				Assert.Equal(0, oppo.militaryGoldPunishment[1]);
				// a progress token: the panel, the choice, the answer
				o.Push(210, "{'playerId':" + o.Oppo + ",'eraCard':119,'wonderCard':0,'actionType':1,'action':{'actionType':2,'develop':[401,402,403,404,405],'from':1}}");
				Assert.True(o.Until(() => o.Sent(302).Count == 0 && Active("Canvas/PanelGameActionHint") && TextOf("Canvas/PanelGameActionHint/Text").Contains("成就卡")));
				o.Push(205, "{'playerId':" + o.Oppo + ",'develop':404}");
				// Taking 404 also hides its slot on the board (Develop3).
				Assert.True(o.Until(() => oppo.HasDevelopCard(404) && !Active("Canvas/PanelRightDevelop/Develop3")));
				// Token 404 counts as a science symbol under key 0.
				Assert.Equal(1, oppo.ownScience[0]);
				// -1 marks the slot already taken; Card0 in the choice panel is then 401.
				o.Push(210, "{'playerId':" + o.Self + ",'eraCard':117,'wonderCard':0,'actionType':1,'action':{'actionType':2,'develop':[401,402,403,-1,405],'from':1}}");
				Assert.True(o.Until(() => Active("Canvas/PanelBuildDevelopCard")));
				o.Run("click Canvas/PanelBuildDevelopCard/Content/Card0");
				o.Run("click Canvas/PanelBuildDevelopCard/Content/BtnConfirm");
				Assert.True(o.Until(() => o.Sent(303).Count == 1));
				Assert.Equal(401, (int)o.Sent(303)[0]["develop"]);
				o.Push(205, "{'playerId':" + o.Self + ",'develop':401}");
				Assert.True(o.Until(() => self.HasDevelopCard(401)));
				// Token 401 gives 4 points, as its description says.
				Assert.Equal(4, self.score);
				// destroy one of the opponent's cards
				oppo.AddEarCardInfo(1, 105);
				// The card's production is given to the opponent, and the second argument is
				// self's resource record, so self's stone price goes up to 3.
				oppo.AddResources(Duel_ResourceBean.Parse("S"), self.resource);
				// Action type 1 lets self destroy one of the listed rival cards; "(1/1)" shows the
				// one candidate.
				o.Push(210, "{'playerId':" + o.Self + ",'eraCard':115,'wonderCard':0,'actionType':1,'action':{'actionType':1,'rivalId':" + o.Oppo + ",'rivalCards':[105],'abandonType':1}}");
				Assert.True(o.Until(() => Active("Canvas/PanelSeeOrBuildEraCards/Content/BtnAbandon")));
				Assert.Equal("(1/1)", TextOf("Canvas/PanelSeeOrBuildEraCards/Content/TextSort"));
				o.Run("click Canvas/PanelSeeOrBuildEraCards/Content/BtnAbandon");
				Assert.True(o.Until(() => o.Sent(304).Count == 1));
				Assert.Equal(105, (int)o.Sent(304)[0]["cardNo"]);
				// The server's 209 removes the card, the production goes with it, and self's stone
				// price drops back to 2.
				o.Push(209, "{'playerId':" + o.Self + ",'rivalId':" + o.Oppo + ",'cardNo':105,'abandonType':1}");
				Assert.True(o.Until(() => oppo.earCards[1].Count == 0 && !Duel_AnimationManager.Instance.IsPlaying()));
				Assert.Equal(0, oppo.resource.rsStone.resourceNum);
				Assert.Equal(2, self.resource.rsStone.resourcePrice);
				// build from the discard pile
				o.Push(210, "{'playerId':" + o.Self + ",'eraCard':114,'wonderCard':0,'actionType':1,'action':{'actionType':4,'abandonEra':[105,115,117,119]}}");
				Assert.True(o.Until(() => Active("Canvas/PanelSeeOrBuildEraCards/Content/BtnBuild")));
				// The scroll is centred on item 2 of [105,115,117,119], which is 117.
				o.Run("call Canvas/PanelSeeOrBuildEraCards/Content/EnhanceScrollView Duel_EnhanceScrollView.SetCenterItem 2");
				o.Run("click Canvas/PanelSeeOrBuildEraCards/Content/BtnBuild");
				Assert.True(o.Until(() => o.Sent(305).Count == 1));
				Assert.Equal(117, (int)o.Sent(305)[0]["eraCard"]);
				// The 208 applies the free build; 117 leaves the discard pile and gives self its
				// science symbol.
				o.Push(208, "{'playerId':" + o.Self + ",'eraCard':117,'action':{'actionType':0}}");
				Assert.True(o.Until(() => self.ownScience.ContainsKey(5) && !Duel_AnimationManager.Instance.IsPlaying()));
				Assert.DoesNotContain(117, Game.tableGameData.abandonEra);
				// view the discard pile
				o.Run("click Canvas/BtnAbandon");
				Assert.True(Active("Canvas/PanelSeeOrBuildEraCards"));
				// Opened from the main button, the discard pile can only be viewed, with no build.
				Assert.False(Active("Canvas/PanelSeeOrBuildEraCards/Content/BtnBuild"));
				o.Run("click Canvas/PanelSeeOrBuildEraCards/Content/BtnClose");
				Assert.False(Active("Canvas/PanelSeeOrBuildEraCards"));
			}
		}

		[Fact]
		public void J6_TurnCountdownAndHints()
		{
			using (Online o = new Online())
			{
				LayEra1(o, o.Oppo);
				Assert.Equal("玩家1 正在选择卡牌！", TextOf("Canvas/PanelGameActionHint/Text"));
				// On the opponent's turn the opponent's panel counts down and self cannot take a
				// card.
				Assert.True(Game.panelPlayerOpponentInfo.IsCountDown());
				Assert.False(Game.GetTableEraCard(120).IsClickEnable());
				o.H.Frames(24);                                   // the room's turn is 30 s
				// After 24 frames the label has dropped from 30 to 29.
				Assert.Equal("29", TextOf("Canvas/PanelPlayerOpponentInfo/BtnMenu/PlayerInfo/TextCountDown"));
				o.Push(211, "{'playerId':" + o.Self + "}");
				// A 211 for self moves the countdown to self's panel and hides the waiting hint.
				Assert.True(o.Until(() => Game.panelPlayerSelfInfo.IsCountDown() && !Game.panelPlayerOpponentInfo.IsCountDown()));
				Assert.True(Game.GetTableEraCard(120).IsClickEnable());
				Assert.False(Active("Canvas/PanelGameActionHint"));
			}
		}

		[Fact]
		public void J7_GameOverScoringAndDefeat()
		{
			using (Online o = new Online())
			{
				LayEra1(o, o.Self);
				o.Run("click Canvas/BtnDefeat");
				Assert.True(Active("Canvas/PanelAdmitGameDefeat"));
				// Confirming the defeat only sends 308; the result shown comes from the server's
				// 213.
				o.Run("click Canvas/PanelAdmitGameDefeat/Content/BtnConfirm");
				Assert.True(o.Until(() => o.Sent(308).Count == 1));
				Duel_PlayerInfo self = Game.GetSelfPlayerInfo(), oppo = Game.GetOppoPlayerInfo();
				self.score = 20;
				oppo.score = 10;
				// -4 on the track gives the opponent military points at the end.
				Game.tableGameData.conflictIndicator = -4;
				// Only self's line of the player list carries rewards; the gold label shows its
				// addGold of 10.
				o.Push(213, "{'winner':" + o.Oppo + ",'winType':0,'playerlist':[{'playerId':" + o.Self + ",'addExp':5,'addGold':10,'addStanding':-3}]}");
				Assert.True(o.Until(() => Active("Canvas/AnimPanelCalculate")));
				Assert.True(o.Until(() => Active("Canvas/PanelGameOver")));
				// The score is added to, not replaced: 20 + 7/3 (2) = 22.
				Assert.Equal(22, self.score);       // 7 gold / 3
				// 10 + 5 military + 2 for 7 coins = 17.
				Assert.Equal(17, oppo.score);       // military 5 and 7 gold / 3
				Assert.Equal("玩家1", TextOf("Canvas/PanelGameOver/Row1/TextName"));
				Assert.StartsWith("10", TextOf("Canvas/PanelGameOver/TextGold"));
				Assert.Equal("Sound_GameLose", Duel_AudioManager.Instance.lastSound);
			}
		}

		[Fact]
		public void J7_MilitaryAndScienceWinsShowAtOnce()
		{
			using (Online o = new Online())
			{
				LayEra1(o, o.Self);
				Duel_PlayerInfo self = Game.GetSelfPlayerInfo(), oppo = Game.GetOppoPlayerInfo();
				// 9 is the end of the track, and self gets two science symbols.
				Game.tableGameData.conflictIndicator = 9;
				self.AddScience(1);
				self.AddScience(2);
				o.Push(213, "{'winner':" + o.Self + ",'winType':3,'playerlist':[]}");
				Assert.True(o.Until(() => Active("Canvas/PanelGameOver")));
				// winType 3 goes straight to the result, with no counting animation.
				Assert.False(Active("Canvas/AnimPanelCalculate"));
				Assert.Equal("玩家0", TextOf("Canvas/PanelGameOver/Row1/TextName"));
				Assert.Equal("2", TextOf("Canvas/PanelGameOver/Row1/TextScience"));
				Assert.True(Active("Canvas/PanelGameOver/Row1/ImageWinType"));
				Assert.False(Active("Canvas/PanelGameOver/Row2/ImageWinType"));
				// Score 0 + 10 military + 2 for 7 coins = 12.
				Assert.Equal(12, self.score);      // military 10, 7 gold / 3
				Assert.Equal("Sound_GameWin", Duel_AudioManager.Instance.lastSound);
				// defeat: the badge is on the loser's row
				Game.panelGameOver.Dismiss();
				o.Push(213, "{'winner':" + o.Oppo + ",'winType':4,'playerlist':[]}");
				Assert.True(o.Until(() => Active("Canvas/PanelGameOver")));
				Assert.False(Active("Canvas/PanelGameOver/Row1/ImageWinType"));
				// winType 4 is a defeat: the badge moves to the second row, the loser's.
				Assert.True(Active("Canvas/PanelGameOver/Row2/ImageWinType"));
				// continue: an online game goes back to the room
				o.Run("click Canvas/PanelGameOver/BtnContinue");
				Assert.True(o.Until(() => SceneManager.GetActiveScene().name != "Duel"));
				o.H.Wait(0.5);
			}
		}

		[Fact]
		public void J8_ReconnectAndRestore()
		{
			using (Online o = new Online())
			{
				// Resuming from pause makes the client ask for the game state with 307.
				Assert.Equal("called", o.Run("call Game Duel_Game.OnApplicationPause false"));
				Assert.True(o.Until(() => o.Sent(307).Count == 1));
				// Player data for the 100 restore, shared by three restores below.
				string players = "[{'playerId':" + o.Self + ",'rGold':12,'score':3,'forcePoint':2,'militaryGoldPunishment':[0,2,5],'ownChainSign':[210],'ownDevelop':[404],"
					+ "'ownScience':{'2':1},'earCards':{'1':[101],'6':[113]},'wonders':[{'cardNo':3,'isBuilt':true},{'cardNo':9,'isBuilt':false}],"
					+ "'resource':{'china':0,'clay':0,'silk':0,'stone':0,'wood':1},'resFixedCost':{'china':0,'clay':0,'silk':0,'stone':0,'wood':0},'tempResource':[]},"
					+ "{'playerId':" + o.Oppo + ",'rGold':4,'score':0,'forcePoint':0,'militaryGoldPunishment':[0,2,5],'ownChainSign':[],'ownDevelop':[],"
					+ "'ownScience':{},'earCards':{'1':[103]},'wonders':[{'cardNo':1,'isBuilt':false}],"
					+ "'resource':{'china':0,'clay':1,'silk':0,'stone':0,'wood':0},'resFixedCost':{'china':0,'clay':0,'silk':0,'stone':0,'wood':0},'tempResource':[]}]";
				// resumeType 1 is a normal turn; the table, the discard pile, the tokens and both
				// players are rebuilt from the data.
				o.Push(100, "{'playerId':" + o.Self + ",'currentPlayerId':" + o.Self + ",'resumeType':1,'data':{'turn':0,'earAge':1,'eraGameTable':[" + Ids(Era1)
					+ "],'abandonEra':[102],'develops':[401,402,403,405,406],'wonders':[1,3,9],'action':{'actionType':0},'players':" + players + "}}");
				Assert.True(o.Until(() => Game.GetSelfPlayerInfo().rGold == 12 && Game.GetTableEraCard(120) != null && Game.GetTableEraCard(120).IsClickEnable()));
				Duel_PlayerInfo self = Game.GetSelfPlayerInfo();
				// The pawn is rebuilt from forcePoint 2.
				Assert.Equal(2, Game.tableGameData.conflictIndicator);
				// Symbol 0 comes from the restored token 404, not from ownScience.
				Assert.Equal(1, self.ownScience[0]);
				// Clay price 3 = 2 + the opponent's one unit of clay.
				Assert.Equal(3, self.resource.rsClay.resourcePrice);
				// 101 is still under other cards after the restore, so it is not free.
				Assert.False(Game.GetTableEraCard(101).IsFree());
				Assert.Equal(Duel_TableEraCard.UseType.Abandon, Game.GetTableEraCard(102).GetUseType());
				Assert.Contains(102, Game.tableGameData.abandonEra);
				Assert.True(Active("Canvas/PanelPlayerSelfInfo/Wonders/Wonder0/Built"));
				Assert.Equal("12", TextOf("Canvas/PanelPlayerSelfInfo/BtnMenu/PlayerInfo/TextGold"));
				// restored while the opponent chooses who starts the next era
				o.Push(100, "{'playerId':" + o.Self + ",'currentPlayerId':" + o.Oppo + ",'resumeType':2,'data':{'turn':0,'earAge':1,'eraGameTable':[" + Ids(Era1)
					+ "],'abandonEra':[],'develops':[401,402,403,405,406],'wonders':[1,3,9],'action':{'actionType':0},'players':" + players + "}}");
				Assert.True(o.Until(() => TextOf("Canvas/PanelGameActionHint/Text") == "玩家1 正在选择先手玩家！" && Active("Canvas/PanelGameActionHint")));
				// restored in the wonder draft, self to pick
				o.Push(100, "{'playerId':" + o.Self + ",'currentPlayerId':" + o.Self + ",'resumeType':0,'data':{'turn':1,'earAge':0,"
					+ "'wonders':[-1,2,-1,4,5,6,7,8],'develops':[401,402,403,405,406],'action':{'actionType':0},'players':" + players + "}}");
				Assert.True(o.Until(() => Active("Canvas/PanelSelectWonderCard") && TextOf("Canvas/PanelSelectWonderCard/Content/TextTitle") == "请选择2张奇观卡"));
				Assert.Equal(2, Game.GetSelfPlayerInfo().wonders.Count);
			}
		}

		[Fact]
		public void J9_OfflineGiftsVoiceAndBack()
		{
			using (Online o = new Online())
			{
				// the room's roster marks the opponent offline: the mark, and a shorter countdown
				o.Push(101, "{'playerlist':[{'userid':" + o.Self + ",'nickname':'玩家0','iconurl':'','seatnum':0,'isready':true,'isonline':true},"
					+ "{'userid':" + o.Oppo + ",'nickname':'玩家1','iconurl':'','seatnum':1,'isready':true,'isonline':false}]}");
				Assert.True(o.Until(() => Active("Canvas/PanelPlayerOpponentInfo/BtnMenu/PlayerInfo/ImageOffline")));
				Assert.False(Active("Canvas/PanelPlayerSelfInfo/BtnMenu/PlayerInfo/ImageOffline"));
				// The turn length comes from the player's online state through
				// GetPlayerActionTimeout.
				Assert.Equal(Duel_Game.ACTION_TIMEOUT_OFFLINE, Game.GetPlayerActionTimeout(o.Oppo));
				o.Run("click Canvas/PanelPlayerOpponentInfo/BtnMenu/PlayerInfo/ImageAvatar");
				Assert.True(Active("Canvas/ImageGift/BoomGiftInfo"));
				// the opponent's gift to self flies between the avatars
				o.Push(107, "{'userid':" + o.Oppo + ",'targetuserid':" + o.Self + ",'giftid':1}");
				Assert.True(o.Until(() => Harness.Find("Canvas/GiftAnim") != null));
				// chat and voice buttons
				o.Run("click Canvas/PanelPlayerSelfInfo/ButtonChat");
				Assert.True(Active("Canvas/Chat"));
				Assert.StartsWith("c", o.Run("click Canvas/PanelSpeaking"));
				Assert.False(Active("Canvas/BtnBack"));          // a seated player leaves by the game over panel or this handler
				// The seated player's way back to the room, also used in the replay test.
				o.Run("call Game Duel_Game.Btn_BackRoom");
				Assert.True(o.Until(() => SceneManager.GetActiveScene().name == "Hall"));
				o.H.Wait(0.5);   // the hall's requests answered before the server stops
			}
		}

		[Fact]
		public void J10_ReplayPacing()
		{
			// Delays are computed without a scene, straight from the receiver.
			NetRecvMsgDuel r = new NetRecvMsgDuel();
			// Wraps a body into the message JSON as the replay record stores it, with the single
			// quotes turned into double quotes.
			Func<int, string, float> delay = (code, body) => r.GetReplayMessageDelayTime(JsonMapper.ToJson(new MessageBaseBean { code = code, body = body.Replace('\'', '"'), fromserver = true }));
			Assert.Equal(3f, delay(201, "{}"));
			Assert.Equal(7f, delay(203, "{}"));
			Assert.Equal(10f, delay(204, "{}"));
			// A 210 with action type 4 waits 7 s, while one with action type 0 does not wait.
			Assert.Equal(7f, delay(210, "{'action':{'actionType':4}}"));
			Assert.Equal(0f, delay(210, "{'action':{'actionType':0}}"));
			Assert.Equal(15f, delay(213, "{}"));
			Assert.Equal(0f, delay(101, "{}"));
			// An empty message gives no delay.
			Assert.Equal(0f, r.GetReplayMessageDelayTime(""));
		}

		// ---------- the rules: cost with resources, trade and chains ----------

		static Duel_PlayerInfo Info(int gold, string production = "")
		{
			Duel_PlayerInfo p = new Duel_PlayerInfo();
			p.InitData();
			p.rGold = gold;
			p.AddResources(Duel_ResourceBean.Parse(production), null);
			return p;
		}

		[Fact]
		public void Cost_OwnProductionCoversTheCard()
		{
			Duel_PlayerInfo p = Info(0, "WS");
			int trade;
			Assert.Equal(0, p.GetBuildCost(0, Duel_ResourceBean.Parse("WS"), 0, out trade));
			// The first argument is a coin cost added on top, so 1 coin + wood that self produces
			// = 1.
			Assert.Equal(1, p.GetBuildCost(1, Duel_ResourceBean.Parse("W"), 0, out trade));
			Assert.Equal(0, trade);
		}

		[Fact]
		public void Cost_TradeIsTwoPlusTheOpponentsProductionOrOneWithAReserve()
		{
			Duel_PlayerInfo self = Info(10), oppo = Info(10);
			oppo.AddResources(Duel_ResourceBean.Parse("CC"), self.resource);
			int trade;
			// The opponent makes two clay, so each clay costs 2 + 2 = 4, and two cost 8, all of it
			// trade.
			Assert.Equal(8, self.GetBuildCost(0, Duel_ResourceBean.Parse("CC"), 0, out trade));
			Assert.Equal(8, trade);
			// Wood the opponent does not make costs the base 2.
			Assert.Equal(2, self.GetBuildCost(0, Duel_ResourceBean.Parse("W"), 0, out trade));
			self.AddFixedResources(Duel_ResourceBean.Parse("C"));
			// A fixed price of 1 for clay: 2 × 1 = 2.
			Assert.Equal(2, self.GetBuildCost(0, Duel_ResourceBean.Parse("CC"), 0, out trade));
			oppo.AddResources(Duel_ResourceBean.Parse("C"), self.resource);
			// More clay from the opponent does not lift the fixed price.
			Assert.Equal(1, self.resource.rsClay.resourcePrice);
			// a destroyed card lowers the price again
			oppo.RemoveResources(Duel_ResourceBean.Parse("C"), oppo.resource, self.resource);
			Assert.Equal(1, self.resource.rsClay.resourcePrice);
			Duel_PlayerInfo third = Info(0);
			// The third player's production raises the opponent's stone price: 2 + 2 = 4; removing
			// one unit makes it 3.
			third.AddResources(Duel_ResourceBean.Parse("SS"), oppo.resource);
			Assert.Equal(4, oppo.resource.rsStone.resourcePrice);
			third.RemoveResources(Duel_ResourceBean.Parse("S"), third.resource, oppo.resource);
			Assert.Equal(3, oppo.resource.rsStone.resourcePrice);
		}

		[Fact]
		public void Cost_OneOfResourcesAndDiscountTakeTheDearestUnits()
		{
			Duel_PlayerInfo p = Info(0);
			// Stone is made the dearest unit so the choice can be seen.
			p.resource.rsStone.resourcePrice = 5;
			p.AddTempResources(Duel_ResourceBean.Parse("WCS"));
			int trade;
			// The one-of resource covers S at 5, leaving W at 2.
			Assert.Equal(2, p.GetBuildCost(0, Duel_ResourceBean.Parse("WS"), 0, out trade));
			// The one-of covers S; the discount of 2 takes two of the three units at 2, leaving 2.
			Assert.Equal(2, p.GetBuildCost(0, Duel_ResourceBean.Parse("GGPS"), 2, out trade));
			// The one-of covers one S and the discount the other: 0.
			Assert.Equal(0, p.GetBuildCost(0, Duel_ResourceBean.Parse("SS"), 1, out trade));
		}

		[Fact]
		public void Rules_OnTheTable()
		{
			using (Online o = new Online())
			{
				LayEra1(o, o.Self);
				Duel_PlayerInfo self = Game.GetSelfPlayerInfo(), oppo = Game.GetOppoPlayerInfo();
				Duel_TableEraCard workshop = Game.GetTableEraCard(117);
				// chain: free, and 4 coins with urbanism
				Assert.Equal(2, workshop.GetBuildCost(self));
				self.AddChainFlag(117);
				Assert.Equal(0, workshop.GetBuildCost(self));
				self.AddDevelopCard(410);
				// 7 + 6 from token 410 = 13, and building through the chain then adds 4: 17.
				Assert.Equal(13, self.rGold);
				workshop.BuildBy(self.playerId, false);
				Assert.Equal(17, self.rGold);
				// economy: the trade goes to the opponent
				oppo.AddDevelopCard(403);
				Game.GetTableEraCard(118).BuildBy(self.playerId, false);
				// With token 403 the opponent gets the 2 that self spends on trade: 17 - 2 = 15, 7
				// + 2 = 9.
				Assert.Equal(15, self.rGold);
				Assert.Equal(9, oppo.rGold);
				// masonry: a blue card costs 2 resources less
				Duel_TableEraCard baths = Duel_Create_EraCard.GetInstance().RestoreEraCard(123, Duel_TableEraCard.UseType.Free);
				// Token 405 removes the 2 units of the blue card, so 2 becomes 0.
				Assert.Equal(2, baths.GetBuildCost(self));
				self.AddDevelopCard(405);
				Assert.Equal(0, baths.GetBuildCost(self));
				Game.GetTableEraCard(119).AbandonBy(oppo.playerId);
				// The opponent sells for 2: 9 + 2 = 11.
				Assert.Equal(11, oppo.rGold);
				// sell: 2 + yellow cards
				self.AddEarCardInfo(3, 112);
				// 2 + one yellow card = 3.
				Assert.Equal(3, Duel_TableEraCard.GetSellGold(self));
				// wonder: architecture saves the two dearest
				self.AddWonderCardsInfo(new[] { 9 });
				self.rGold = 3;
				// With 3 coins the four units at 2, 8 in all, cannot be paid.
				Assert.False(Duel_WonderCardHelper.GetInstance().BuildConditions(self, 9).canTake);   // SSSP = 8
				self.AddDevelopCard(402);
				Duel_WonderCardHelper.BuildConditionsResult r = Duel_WonderCardHelper.GetInstance().BuildConditions(self, 9);
				// Token 402 drops two units: 8 - 4 = 4.
				Assert.Equal(4, r.totalCost);
				self.AddResources(Duel_ResourceBean.Parse("S"), oppo.resource);
				r = Duel_WonderCardHelper.GetInstance().BuildConditions(self, 9);
				Assert.True(r.canTake);
				// After self's own stone, two of the remaining three units are dropped: 2.
				Assert.Equal(2, r.totalCost);
				// a seventh wonder cannot be built
				for (int i = 1; i <= 7; i++)
					oppo.wonders[i] = new Duel_WonderCardBean { cardNo = i, isBuilt = true };
				// Seven built wonders between the two players mean no more wonders can be built.
				Assert.True(Game.IsBuildWondersCard());
			}
		}

		[Fact]
		public void Rules_GoldRewardsOfYellowCardsAndGuilds()
		{
			using (Online o = new Online())
			{
				LayEra1(o, o.Self);
				Duel_PlayerInfo self = Game.GetSelfPlayerInfo(), oppo = Game.GetOppoPlayerInfo();
				self.AddEarCardInfo(3, 112);
				self.rGold = 0;
				Game.BuildCardToUpdatePlayerInfo(self.playerId, 302);          // lighthouse: 1 per yellow, itself counted
				// One yellow card already owned + the lighthouse itself = 2.
				Assert.Equal(2, self.rGold);
				self.AddWonderCardsInfo(new[] { 1, 2 });
				self.wonders[1].isBuilt = true;
				Game.BuildCardToUpdatePlayerInfo(self.playerId, 305);          // arena: 2 per built wonder
				// One of the two wonders is built: 2 × 1 = 2, so 2 + 2 = 4.
				Assert.Equal(4, self.rGold);
				oppo.AddEarCardInfo(4, 121);
				oppo.AddEarCardInfo(4, 122);
				Game.BuildCardToUpdatePlayerInfo(self.playerId, 324);          // magistrates: the city with the most blue
				// The opponent has the most blue cards, two: 4 + 2 = 6; the guild is filed in
				// self's slot 7.
				Assert.Equal(6, self.rGold);
				Assert.Contains(324, self.earCards[7]);
			}
		}

		[Fact]
		public void Rules_MilitaryTrackAndScore()
		{
			using (Online o = new Online())
			{
				LayEra1(o, o.Self);
				Duel_TableGameData t = Game.tableGameData;
				// Each call returns the pawn's new position: 0 + 2 = 2, then 2 - 3 = -1.
				Assert.Equal(2, t.UpdateConflictIndicator(o.Self, 2, true));
				Assert.Equal(-1, t.UpdateConflictIndicator(o.Oppo, 3, true));
				Game.GetOppoPlayerInfo().AddDevelopCard(408);               // strategy: +1 for era cards only
				// Strategy adds 1 because the shields come from an era card: -1 - 3 = -4.
				Assert.Equal(-4, t.UpdateConflictIndicator(o.Oppo, 2, true));
				// Not from an era card, so no bonus: -4 - 1 = -5.
				Assert.Equal(-5, t.UpdateConflictIndicator(o.Oppo, 1, false));
				// -5 - 6 = -11 is held at -9.
				Assert.Equal(-9, t.UpdateConflictIndicator(o.Oppo, 6, false));   // supremacy: clamped
				Duel_PlayerInfo self = Game.GetSelfPlayerInfo(), oppo = Game.GetOppoPlayerInfo();
				int s0 = self.score, o0 = oppo.score;
				self.rGold = 0;
				oppo.rGold = 0;
				Game.panelGameOver.CalculateScore();
				Assert.Equal(s0, self.score);
				// At -9 the opponent gets 10 and self nothing.
				Assert.Equal(o0 + 10, oppo.score);
				t.conflictIndicator = 4;
				Game.panelGameOver.CalculateScore();
				// Each call adds to the score: at 4, self gets 5.
				Assert.Equal(s0 + 5, self.score);
				t.conflictIndicator = 1;
				Game.panelGameOver.CalculateScore();
				// At 1, self gets another 2: s0 + 5 + 2 = s0 + 7.
				Assert.Equal(s0 + 7, self.score);
			}
		}

		[Fact]
		public void Rules_ScienceSymbols()
		{
			Duel_PlayerInfo p = Info(0);
			p.AddScience(2);
			Assert.Equal(1, p.ownScience[2]);
			p.AddScience(2);
			Assert.Equal(2, p.ownScience[2]);   // a pair: a progress token
			p.AddScience(0);
			// AddScience(0) adds no key; symbol 0 only comes from token 404 below.
			Assert.False(p.ownScience.ContainsKey(0));
			p.AddDevelopCard(404);              // law is a symbol
			Assert.Equal(1, p.ownScience[0]);
			for (int i = 1; i <= 5; i++)
				p.AddScience(i);
			// Six symbols with a count above 0: keys 0 to 5.
			Assert.Equal(6, p.ownScience.Count(kv => kv.Value > 0));   // six different symbols: a science win for the server
		}

		[Fact]
		public void Rules_FinalScoreGuildsGoldAndMathematics()
		{
			using (Online o = new Online())
			{
				LayEra1(o, o.Self);
				Duel_PlayerInfo self = Game.GetSelfPlayerInfo(), oppo = Game.GetOppoPlayerInfo();
				self.score = 0;
				oppo.score = 0;
				self.rGold = 10;
				oppo.rGold = 4;
				self.AddEarCardInfo(7, 322);           // shipowners: brown + grey of the city with most
				self.AddEarCardInfo(1, 101);
				oppo.AddEarCardInfo(1, 103);
				oppo.AddEarCardInfo(2, 107);
				oppo.AddEarCardInfo(7, 326);           // moneylenders: 1 per 3 coins of the richest
				oppo.AddEarCardInfo(7, 323);           // builders: 2 per wonder of the city with most
				self.AddWonderCardsInfo(new[] { 1, 2 });
				self.wonders[1].isBuilt = true;
				self.wonders[2].isBuilt = true;
				self.AddDevelopCard(406);              // mathematics: 3 per token
				self.AddDevelopCard(407);              // philosophy: 7
				Game.panelGameOver.CalculateScore();
				// 2 from the shipowners (the opponent's two brown and grey cards beat self's one),
				// 6 = 2 tokens × 3, 7 from philosophy, 3 = 10/3.
				Assert.Equal(2 + 6 + 7 + 3, self.score);
				// 3 from the moneylenders (10/3 of the richest), 4 from the builders (self's 2
				// wonders × 2), 1 = 4/3.
				Assert.Equal(3 + 4 + 1, oppo.score);
			}
		}

		[Fact]
		public void Rules_EraLayoutsCoverAndTurn()
		{
			using (Online o = new Online())
			{
				LayEra1(o, o.Self);
				// era 1: taking both bottom cards below a face-down card turns it
				Duel_TableEraCard hidden = Game.GetTableEraCard(110);   // row 4, first card
				Assert.False(hidden.EnableSelected());
				// The two cards below 110 are 115 and 116; taking both frees it.
				Game.GetTableEraCard(115).AbandonBy(o.Self);
				Game.GetTableEraCard(116).AbandonBy(o.Self);
				Assert.True(hidden.EnableSelected());
				// The card is shown face up only after the turn animation has run.
				Game.AnimationTurnEraCards();
				Assert.True(o.Until(() => hidden.IsDisplayFront(), 3));
				// era 3: the middle row of two covers two cards each
				List<Duel_TableEraCard> era3 = Duel_Create_EraCard.GetInstance().CreateEraCard_3(new[] { 301, 302, 303, 304, 305, 306, 307, 308, 309, 310, 311, 312, 313, 314, 315, 316, 317, 318, 319, 320 });
				// In era 3, only the last two cards, 18 and 19, are free at the start.
				Assert.Equal(new[] { 18, 19 }, era3.Where(c => c.EnableSelected()).Select(c => era3.IndexOf(c)).ToArray());
				// Card 9 is in the two-card row: it is covered by two cards, and it alone covers
				// cards 5 and 6.
				Assert.Equal(2, era3[9].coveredBy.Count);
				Assert.Equal(era3[9], era3[5].coveredBy.Single());
				Assert.Equal(era3[9], era3[6].coveredBy.Single());
			}
		}

		[Fact]
		public void Rules_AnimationQueueAlwaysContinues()
		{
			using (Online o = new Online())
			{
				LayEra1(o, o.Self);
				// a card that is not on the table, then a turn: the turn is not lost
				o.Push(210, "{'playerId':" + o.Oppo + ",'eraCard':999,'wonderCard':0,'actionType':0,'action':{'actionType':0}}");
				o.Push(211, "{'playerId':" + o.Oppo + "}");
				Assert.True(o.Until(() => Game.panelPlayerOpponentInfo.IsCountDown() && !Duel_AnimationManager.Instance.IsPlaying()));
				// shields at the end of the track: no move, still continues
				Game.tableGameData.conflictIndicator = -9;
				o.Push(210, "{'playerId':" + o.Oppo + ",'eraCard':116,'wonderCard':0,'actionType':0,'action':{'actionType':0}}");
				o.Push(211, "{'playerId':" + o.Self + "}");
				// The turn passes to self even though the move animated nothing.
				Assert.True(o.Until(() => Game.panelPlayerSelfInfo.IsCountDown() && !Duel_AnimationManager.Instance.IsPlaying()));
			}
		}
	}
}
