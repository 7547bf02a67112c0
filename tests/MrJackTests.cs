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
	// Mr. Jack (GameType 5): the jobs of issue 10 through the program, the tester pushing the server's and the opponent's part
	// (code 300 bodies), and the rules the client computes (hex routes, Watson's beam, the turn order, the end).
	public class MrJackTests
	{
		const string Map = "MrJack_Map/";
		const string Tiles = Map + "map_root_mask/map_root/map/";
		const string Chess = Map + "map_root_mask/map_root/chess/";
		const string Pmc = "UIMain/Camera/Canvas/PanelMain/";
		const string Cards = Pmc + "PanelTop/UICardListPanel/";
		// the deal: Jack's candidates and the two days' character cards
		const string All = "12,11,13,14,15,16,17,18";

		static MrJack_GameDefaultManager Gdm { get { return MrJack_GameDefaultManager.Instance; } }

		sealed class Game : IDisposable
		{
			public readonly Harness H = new Harness();
			public int Me, Other;

			public Game(bool robot = false)
			{
				if (robot)
				{
					// the hall's robot game: a room of one, ready with isbot, the server starts it
					Me = H.LogIn("jack1", "玩家0");
					H.EnterHall(5);
					H.Run("call Canvas/Hall HallDlg.OnClick_AIGame");
					Assert.True(H.Until(() => SceneManager.GetActiveScene().name == "MrJack"), "start");
					H.Room = H.Server.RoomIdOf(Me);
				}
				else
				{
					int[] users = H.StartGame(5, "MrJack", 2);
					Me = users[0];
					Other = users[1];
				}
				Assert.True(H.Until(() => Gdm._mapScript != null && Harness.Find(Map + "Right_bar") != null && Harness.Find(Cards + "RoleCardList") != null));
				H.Frames(2);
			}

			// a Mr. Jack room message from user (the server's or the opponent's part)
			public void Push(int user, string body)
			{
				PushCode(300, "{'userid':'" + user + "'," + body + "}");
			}

			// pushes and lets it reach the client
			public void PushCode(int code, string body)
			{
				int n = H.Server.RoomLog(H.Room).Count;
				H.Push(code, body);
				H.Until(() => H.Server.RoomLog(H.Room).Count > n, 2);
				H.Wait(0.05);
			}

			// the client's own messages of that action (waiting a little for the room's relay)
			public List<JsonData> Sent(string action)
			{
				H.Until(() => H.Sent(300).Any(m => (string)m["action"] == action), 2);
				return H.Sent(300).Where(m => (string)m["action"] == action).ToList();
			}

			// runs until the map's queue is idle
			public bool Idle(double s = 15)
			{
				return H.Until(() => !(bool)typeof(MrJack_Map).GetField("_messageExcuting", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Gdm._mapScript), s);
			}

			public void Dispose() { H.Dispose(); }
		}

		// a toast (CommonFunc.ShowMessage) with that text is up
		static bool Toast(string msg)
		{
			GameObject canvas = GameObject.Find("Canvas");
			if (canvas == null)
				return false;
			foreach (Transform t in canvas.transform)
				if (t.name == "MessageTip" && t.Find("Text").GetComponent<Text>().text == msg)
					return true;
			return false;
		}

		// allocation_role (Jack is me or the other), Jack picks his character, the cards of days 1-2 are dealt
		static void Begin(Game g, bool meJack, ChessUnitKind jack = ChessUnitKind.Sherlock_Holmes, string deal = All)
		{
			g.Push(meJack ? g.Me : g.Other, "'action':'allocation_role','jack_cards':'" + All + "'");
			Assert.True(g.H.Until(() => Gdm.Player_CMD == CMD.jack_choose_card && Harness.Find(Cards + "InnocentCardList/CardList/" + jack) != null));
			Assert.True(g.Idle());
			if (meJack)
				Assert.Equal("clicked", g.H.Run("click " + Cards + "InnocentCardList/CardList/" + jack + "/back"));
			else
				g.Push(g.Other, "'action':'jack_choose_card','jack_choose_card':" + (int)jack);
			Assert.True(g.H.Until(() => Harness.Find(Map + "Left_bar/JackCard/JackRole/JackCard") != null));
			Assert.True(g.Idle());
			g.Push(g.Me, "'action':'system_allocation_card','game_cards':'" + deal + "'");
			Assert.True(g.H.Until(() => Harness.Find(Map + "Right_bar/RoundDetail/RoundCard").transform.childCount == 8));
			Assert.True(g.Idle());
		}

		static bool Masked { get { return MrJack_PanelMainUIController.Instance.PanelMask.activeSelf; } }

		[Fact]
		public void J1J2_OnlineStartBoardAndBars()
		{
			using (Game g = new Game())
			{
				Assert.True(g.H.Until(() => g.H.Sent(110).Count > 0));
				Assert.Equal("玩家1", TextOf(Map + "Left_bar/UserInfoLeft/nickname/RivalNameTxt"));
				Assert.Equal("玩家0", TextOf(Map + "Right_bar/UserInfoRight/nickname/RivalNameTxt"));
				Assert.Equal("基础版伦敦", TextOf(Map + "bg_border/RoomInfo/RoomDetail"));
				Assert.Equal("房间号：" + g.H.Room, TextOf(Map + "bg_border/RoomInfo/RoomId"));
				Assert.NotNull(Harness.Find(Pmc + "PanelBottom/UIGamePanel"));
				Assert.True(Masked);
			}
		}

		[Fact]
		public void J3_RoleAllocationVsAndIdentity()
		{
			using (Game g = new Game())
			{
				g.Push(g.Me, "'action':'allocation_role','jack_cards':'" + All + "'");
				Assert.True(g.H.Until(() => Harness.Find(Pmc + "PanelTop/VSPanel") != null));
				Assert.True(g.H.Until(() => Toast("本局你的身份是: 杰克")));
				Assert.Null(Harness.Find(Pmc + "PanelTop/VSPanel"));
				Assert.Equal(RoleKind.Jack, Gdm._roleKind);
				Assert.True(g.Idle());
				Assert.Equal(CMD.jack_choose_card, Gdm.Player_CMD);
				Assert.Equal(8, Harness.Find(Cards + "InnocentCardList/CardList").transform.childCount);
				Assert.Equal(Vector3.zero, Harness.Find(Cards + "InnocentCardList").transform.localPosition);
				Assert.False(Masked);
			}
		}

		[Fact]
		public void J4_JackChoosesHisCharacter()
		{
			using (Game g = new Game())
			{
				Begin(g, true, ChessUnitKind.Miss_Stealthy);
				Assert.Equal(16, (int)g.Sent("jack_choose_card").Single()["jack_choose_card"]);
				Assert.Equal(ChessUnitKind.Miss_Stealthy, Gdm._jackChessUnitKind);
				Transform card = Harness.Find(Map + "Left_bar/JackCard/JackRole/JackCard").transform;
				Assert.True(card.Find("front").gameObject.activeSelf);
				Assert.Null(Harness.Find(Cards + "InnocentCardList/CardList/Miss_Stealthy"));
				Assert.Null(Harness.Find(Cards + "ShowJackObj"));
				Assert.Equal(1, Gdm.CurrentDay);
				Assert.Equal(1, Gdm.CurrentRound);
				// the choice comes again (day 1, round 1 already): it is passed over and the queue goes on
				g.Push(g.Me, "'action':'jack_choose_card','jack_choose_card':16");
				g.Push(g.Other, "'action':'player_choosed_card','player_choosed_card':14");
				Assert.True(g.Idle());
				Assert.Equal("John_Smith", Slot(0));
			}
		}
	
		static string Slot(int i)
		{
			return Harness.Find(Map + "Right_bar/RoundDetail/RoundCard").transform.GetChild(i).name;
		}

		// the opponent ends the turn
		static void EndTurn(Game g, int user, int day, int round, int added)
		{
			g.Push(user, "'action':'end_round','day':" + day + ",'round':" + round + ",'isAddedDay':" + added);
			Assert.True(g.H.Until(() => Gdm.CurrentRound == round && Gdm.CurrentDay == day));
			Assert.True(g.Idle(20));
		}

		[Fact]
		public void J5_CardsDealtAndChosenByTheDaysOrder()
		{
			using (Game g = new Game())
			{
				Begin(g, true);
				Assert.Equal(CMD.detective_choose_firstcard, Gdm.Player_CMD);
				Assert.True(Masked);
				Assert.Equal(Vector3.zero, Harness.Find(Cards + "RoleCardList").transform.localPosition);
				Assert.True(Harness.Find(Cards + "RoleCardList/CardList/John_H_Watson/front").activeSelf);
				Assert.True(Harness.Find(Cards + "RoleCardList/CardList/Miss_Stealthy/back").activeSelf);
				Assert.Equal("Inspector_Lestrade", Slot(4));
				// the detective takes Smith (4th odd card): it moves to the turn's slot
				g.Push(g.Other, "'action':'player_choosed_card','player_choosed_card':14");
				Assert.True(g.Idle());
				Assert.Equal("John_Smith", Slot(0));
				Assert.False(Harness.Find(Cards + "RoleCardList/CardList/John_Smith/front").GetComponent<Button>().interactable);
				Assert.NotEqual(Vector3.zero, Harness.Find(Cards + "RoleCardList").transform.localPosition);
				EndTurn(g, g.Other, 1, 2, 0);
				Assert.Equal(CMD.jack_choose_firstcard, Gdm.Player_CMD);
				Assert.False(Masked);
				Assert.Equal("杰克选择第一张角色牌", TextOf(Cards + "RoleCardList/Title"));
				Assert.Same(MrJack_GameDefaultManager.Instance._mapScript._iconJackGreen, Harness.Find(Map + "Right_bar/RoundDetail/Round/1").GetComponent<Image>().sprite);
				Assert.Equal("clicked", g.H.Run("click " + Cards + "RoleCardList/CardList/Sherlock_Holmes/front"));
				Assert.True(g.H.Until(() => Harness.Find(Pmc + "PanelPopupWindow/MessageBox") != null));
				Assert.Equal(11, (int)g.Sent("player_choosed_card").Single()["player_choosed_card"]);
				Assert.Equal("Sherlock_Holmes", Slot(1));
			}
		}
	
		// the child index of the tile at cube (x, y)
		static int Tile(int x, int y)
		{
			int index = 0;
			for (int c = 0; c < x + 4; c++)
				index += Player.Scenes.JackBoard[c].Length;
			return index + y - Math.Max(-4, -x - 4);
		}

		static MrJack_MapUnit Unit(int x, int y)
		{
			return MrJack_GameDefaultManager._mapTrans.GetChild(Tile(x, y)).GetComponent<MrJack_MapUnit>();
		}

		static MrJack_ChessUnit Piece(ChessUnitKind kind) { return MrJack_ChessUnit.Find(kind); }

		// I am Jack (Holmes); the detective took 'other' and ended turn 1; I take 'card' for turn 2 and get the action box
		static void MyTurn(Game g, ChessUnitKind card, ChessUnitKind other = ChessUnitKind.John_Smith)
		{
			int[] deal = new[] { (int)card, (int)other }.Concat(Enumerable.Range(11, 8).Where(k => k != (int)card && k != (int)other)).ToArray();
			Begin(g, true, ChessUnitKind.Sherlock_Holmes, string.Join(",", deal));
			g.Push(g.Other, "'action':'player_choosed_card','player_choosed_card':" + (int)other);
			Assert.True(g.Idle());
			EndTurn(g, g.Other, 1, 2, 0);
			Assert.Equal("clicked", g.H.Run("click " + Cards + "RoleCardList/CardList/" + card + "/front"));
			Assert.True(g.H.Until(() => Harness.Find(Pmc + "PanelPopupWindow/MessageBox") != null));
			Assert.True(g.Idle());
		}

		[Fact]
		public void J6_MoveAlongALegalPathAndUndo()
		{
			using (Game g = new Game())
			{
				MyTurn(g, ChessUnitKind.Sherlock_Holmes);
				Assert.Equal("clicked", g.H.Run("click " + Pmc + "PanelPopupWindow/MessageBox/MoveBtn"));
				Assert.True(g.H.Until(() => MrJack_GameDefaultManager._routeTrans.childCount > 0));
				Assert.Equal(0, (int)g.Sent("search_route").Single()["route_form"]);
				Assert.Null(MrJack_GameDefaultManager._routeTrans.Find(Tile(1, -2).ToString()));
				// a building is not on the route: the click does nothing
				g.H.Run("click " + Tiles + Tile(1, -2));
				Assert.Empty(g.Sent("move_chess"));
				Assert.Equal("clicked", g.H.Run("click " + Tiles + Tile(0, -1)));
				Assert.True(g.H.Until(() => Piece(ChessUnitKind.Sherlock_Holmes)._standAtMapTransform == Unit(0, -1).transform));
				Assert.True(g.Idle());
				Assert.Equal(Piece(ChessUnitKind.Sherlock_Holmes).gameObject, Unit(0, -1)._standOnRole);
				Assert.Null(Unit(0, 0)._standOnRole);
				Assert.True(Gdm.RoleChessAlreadyMoved);
				Assert.Equal(0, MrJack_GameDefaultManager._routeTrans.childCount);
				Assert.Equal("clicked", g.H.Run("click " + Map + "Right_bar/CancelBtn"));
				Assert.True(g.H.Until(() => Piece(ChessUnitKind.Sherlock_Holmes)._standAtMapTransform == Unit(0, 0).transform));
				JsonData cancel = g.Sent("cancel_move").Single();
				Assert.Equal(Tile(0, 0), (int)cancel["start_num"]);
				Assert.Equal(Tile(0, -1), (int)cancel["end_num"]);
				Assert.True(g.Idle());
				Assert.False(Gdm.RoleChessAlreadyMoved);
				Assert.False(Gdm._mapScript.CanUndo());
				Assert.False(Harness.Find(Map + "Right_bar/CancelBtn").GetComponent<Button>().interactable);
			}
		}
	
		static string Click(Game g, string path)
		{
			string r = g.H.Run("click " + path);
			g.H.Frames(2);
			return r;
		}

		[Fact]
		public void J7_WatsonTurnsHisLantern()
		{
			using (Game g = new Game())
			{
				MyTurn(g, ChessUnitKind.John_H_Watson);
				Assert.Equal("clicked", Click(g, Pmc + "PanelPopupWindow/MessageBox/SkillBtn"));
				Assert.True(Harness.Find(Chess + "John_H_Watson/RotateAngle").activeSelf);
				Assert.Equal("clicked", Click(g, Chess + "John_H_Watson/RotateAngle/Angle330"));
				Assert.Equal(5, (int)g.Sent("john_H_Waston_rotate").Single()["john_H_Waston_angle_index"]);
				Assert.True(g.H.Until(() => Gdm.RoleSkillAlreadyUsed));
				Assert.True(g.Idle());
				Assert.Equal(330, Gdm._John_H_WastonAngle);
				Assert.False(Harness.Find(Chess + "John_H_Watson/RotateAngle").activeSelf);
				Assert.Equal(0.5f, Unit(0, -1).transform.Find("highlight_img").GetComponent<Image>().color.a);
			}
		}

		// Watson at (-2,1,1): each direction is a line of cube coordinates, cut by a lamp holder, a building or an exit; cordon
		// holders let the light pass
		[Fact]
		public void Rules_WatsonsLightLine()
		{
			using (Game g = new Game())
			{
				Func<int, int[]> beam = index =>
				{
					g.Push(g.Other, "'action':'john_H_Waston_rotate','john_H_Waston_angle_index':" + index);
					Assert.True(g.H.Until(() => Gdm._John_H_WastonAngle == 30 + 60 * index));
					Assert.True(g.Idle());
					return Gdm._John_H_WastonExposeList.Select(t => t.GetSiblingIndex()).OrderBy(i => i).ToArray();
				};
				Assert.Equal(new[] { Tile(-1, 0), Tile(0, -1) }, beam(5));          // 330: stops at the building (1,-2)
				Assert.Equal(new[] { Tile(-1, 1), Tile(0, 1) }, beam(0));           // 30: stops at the lamp holder (1,1)
				Assert.Empty(beam(3));                                              // 210: a lamp holder next to him
				Assert.Equal(new[] { Tile(-2, -2), Tile(-2, -1), Tile(-2, 0) }, beam(4)); // 270: over the well to the edge
				Assert.Empty(beam(1));                                              // 90: lamp holder (-2,2)
				// the witness call: a character in the beam or next to another character or a lit lamp is seen
				Assert.True(MrJack_GameMainLogic.CheckChessIsExpose(ChessUnitKind.John_H_Watson));   // lamp light1 at (-3,1) next to him
				Assert.False(MrJack_GameMainLogic.CheckChessIsExpose(ChessUnitKind.Sir_William_Gull)); // (-3,-1): alone in the dark
				Assert.True(MrJack_GameMainLogic.CheckChessIsExpose(ChessUnitKind.John_Smith));     // next to Holmes
			}
		}
	
		// Smith moves a lamp to a free lamp holder, Bert a manhole cover to an open well, Lestrade a cordon to a free holder
		[Theory]
		[InlineData(ChessUnitKind.John_Smith, ChessUnitKind.light1, -3, 1, 2, -1, 2)]
		[InlineData(ChessUnitKind.Jeremy_Bert, ChessUnitKind.cap0, -2, -1, -1, 0, 4)]
		[InlineData(ChessUnitKind.Inspector_Lestrade, ChessUnitKind.PoliceBoardA, -4, 1, -1, 4, 2)]
		public void J7_LampsManholesAndCordons(ChessUnitKind role, ChessUnitKind thing, int fx, int fy, int tx, int ty, int targets)
		{
			using (Game g = new Game())
			{
				MyTurn(g, role, ChessUnitKind.Sherlock_Holmes);
				Assert.Equal("clicked", Click(g, Pmc + "PanelPopupWindow/MessageBox/SkillBtn"));
				Assert.True(Harness.Find(Chess + thing + "/select_effect").activeSelf);
				Assert.Equal("clicked", Click(g, Chess + thing));
				Assert.True(g.H.Until(() => MrJack_GameDefaultManager._routeTrans.childCount == targets));
				Assert.True(g.Idle());
				Assert.Equal("clicked", Click(g, Tiles + Tile(tx, ty)));
				Assert.True(g.H.Until(() => Unit(tx, ty)._putOnObject == Piece(thing).gameObject));
				Assert.True(g.Idle());
				Assert.NotEqual(Piece(thing).gameObject, Unit(fx, fy)._putOnObject);
				Assert.True(Gdm.RoleSkillAlreadyUsed);
				Assert.False(Gdm.RoleChessAlreadyMoved);
				Assert.False(Harness.Find(Chess + thing + "/select_effect").activeSelf);
			}
		}

		[Fact]
		public void J7_GullExchangesPlaces()
		{
			using (Game g = new Game())
			{
				MyTurn(g, ChessUnitKind.Sir_William_Gull);
				Click(g, Pmc + "PanelPopupWindow/MessageBox/SkillBtn");
				Assert.True(Gdm._gullExchangeRole);
				Assert.Equal("clicked", Click(g, Chess + "Sherlock_Holmes"));
				Assert.True(g.H.Until(() => Piece(ChessUnitKind.Sir_William_Gull)._standAtMapTransform == Unit(0, 0).transform));
				Assert.True(g.Idle());
				Assert.Equal(Unit(-3, -1).transform, Piece(ChessUnitKind.Sherlock_Holmes)._standAtMapTransform);
				Assert.Equal(Piece(ChessUnitKind.Sherlock_Holmes).gameObject, Unit(-3, -1)._standOnRole);
				Assert.True(Gdm.RoleChessAlreadyMoved && Gdm.RoleSkillAlreadyUsed);
				Assert.True(Harness.Find(Map + "Right_bar/EndRoundBtn").GetComponent<Button>().interactable);
			}
		}

		// Goodley's whistle: 3 steps in all, each step closer to him
		[Fact]
		public void J7_GoodleysWhistle()
		{
			using (Game g = new Game())
			{
				MyTurn(g, ChessUnitKind.Sergeant_Goodley);
				Click(g, Pmc + "PanelPopupWindow/MessageBox/SkillBtn");
				Assert.True(Gdm.GoodlayCallRole);
				Assert.Equal("clicked", Click(g, Chess + "John_H_Watson"));
				Assert.Equal(12, (int)g.Sent("goodlay_call_chess").Single()["goodlay_call_chess"]);
				Assert.True(g.H.Until(() => MrJack_GameDefaultManager._routeTrans.childCount == 3));
				Assert.True(g.Idle());
				Assert.NotNull(MrJack_GameDefaultManager._routeTrans.Find(Tile(0, -1).ToString()));
				Assert.Null(MrJack_GameDefaultManager._routeTrans.Find(Tile(-3, 1).ToString()));
				Click(g, Tiles + Tile(0, -1));
				Assert.True(g.H.Until(() => Gdm._totalSteps == 1));
				Assert.True(g.Idle());
				Assert.True(Gdm.GoodlayCallRole);
				Assert.Equal(1, (int)g.Sent("move_chess").Single()["IsGoodlayCall"]);
				Click(g, Chess + "Jeremy_Bert");
				Assert.True(g.H.Until(() => MrJack_GameDefaultManager._routeTrans.childCount == 1));
				Assert.True(g.Idle());
				Click(g, Tiles + Tile(2, 1));
				Assert.True(g.H.Until(() => Gdm.RoleSkillAlreadyUsed));
				Assert.True(g.Idle());
				Assert.False(Gdm.GoodlayCallRole);
				Assert.Equal(Unit(2, 1).transform, Piece(ChessUnitKind.Jeremy_Bert)._standAtMapTransform);
			}
		}

		// Holmes: the server opens the alibi cards, Holmes' player draws one and only he sees its face
		[Fact]
		public void J7_HolmesDrawsAnInnocentCard()
		{
			using (Game g = new Game())
			{
				MyTurn(g, ChessUnitKind.Sherlock_Holmes);
				g.Push(g.Me, "'action':'holmes_show_innocent_list'");
				Assert.True(g.H.Until(() => Gdm.Player_CMD == CMD.holmes_choose_innocent));
				Assert.True(g.Idle());
				Assert.Equal(Vector3.zero, Harness.Find(Cards + "InnocentCardList").transform.localPosition);
				Assert.Equal("夏洛克抽取一张无辜者牌", TextOf(Cards + "InnocentCardList/Title"));
				Assert.Equal("clicked", Click(g, Cards + "InnocentCardList/CardList/John_Smith/back"));
				Assert.Equal(14, (int)g.Sent("holmes_choose_innocent").Single()["holmes_choose_innocent"]);
				Assert.True(g.H.Until(() => Harness.Find(Cards + "InnocentCardList/CardList/John_Smith/front").activeSelf));
				Assert.True(g.H.Until(() => Harness.Find(Cards + "InnocentCardList/CardList/John_Smith") == null));
				Assert.True(g.Idle());
				Assert.True(Gdm.RoleSkillAlreadyUsed);
				Assert.Equal(-950, Harness.Find(Cards + "InnocentCardList").transform.localPosition.y);
			}
		}
	
		// I end my turn (Gull swapped with Jack's Holmes), the detective ends the day: witness call (Jack hidden in the dark),
		// the seen suspects are struck off, lamp 1 goes out, day 2 begins with Jack choosing from the even cards
		[Fact]
		public void J8_EndTheTurnAndTheDay()
		{
			using (Game g = new Game())
			{
				MyTurn(g, ChessUnitKind.Sir_William_Gull);
				Click(g, Pmc + "PanelPopupWindow/MessageBox/SkillBtn");
				Click(g, Chess + "Sherlock_Holmes");
				Assert.True(g.H.Until(() => Harness.Find(Map + "Right_bar/EndRoundBtn").GetComponent<Button>().interactable));
				Assert.True(g.Idle());
				Assert.Equal("clicked", Click(g, Map + "Right_bar/EndRoundBtn"));
				JsonData end = g.Sent("end_round").Single();
				Assert.Equal(new[] { 1, 3, 0 }, new[] { (int)end["day"], (int)end["round"], (int)end["isAddedDay"] });
				Assert.True(g.Idle());
				Assert.Equal(CMD.jack_choose_secondcard, Gdm.Player_CMD);
				Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), Harness.Find(Map + "Right_bar/RoundDetail/RoundCard").transform.GetChild(1).GetComponent<Image>().color);
				EndTurn(g, g.Other, 1, 4, 0);
				Assert.True(Masked);
				g.Push(g.Other, "'action':'end_round','day':2,'round':1,'isAddedDay':1");
				Assert.True(g.H.Until(() => Toast("杰克隐藏中")));
				Assert.True(g.H.Until(() => Toast("第 1 天结束")));
				Assert.True(g.Idle(20));
				JsonData suspects = g.Sent("suspect_list").Single();
				Assert.Equal(0, (int)suspects["jack_expose"]);
				Assert.Equal("11", (string)suspects["suspect_list"]);   // the one suspect that remains (Holmes), not the seven struck off
				Transform list = Harness.Find(Map + "Left_bar/Suspect/SuspectList").transform;
				Assert.Equal("Sherlock_Holmes", list.GetChild(0).name + (list.childCount == 1 ? "" : "+"));
				Assert.True(Piece(ChessUnitKind.John_H_Watson)._isExclude);
				Assert.Same(Gdm._mapScript._img_exposeStatus1, Harness.Find(Map + "Left_bar/ExposeFlag/ExposeStatus").GetComponent<Image>().sprite);
				Assert.Null(Harness.Find(Chess + "light1"));
				Assert.Null(Unit(-3, 1)._putOnObject);
				Assert.Equal(CMD.jack_choose_firstcard, Gdm.Player_CMD);
				Assert.False(Masked);
				Assert.True(Harness.Find(Cards + "RoleCardList/CardList/Miss_Stealthy/front").activeSelf);
				Assert.Same(Gdm._mapScript._iconJackGreen, Harness.Find(Map + "Right_bar/RoundDetail/Round/4").GetComponent<Image>().sprite);
			}
		}
	
		[Fact]
		public void J1_ANonMemberIsSentBackToTheHall()
		{
			using (Harness h = new Harness())
			{
				CarcassonneTests.LookerAtTheStart(h, 5);
				// (its toast "杰克先生暂不支持观战，已退回到大厅" goes with the scene it was shown in)
				Assert.True(h.Until(() => Active("Canvas/Hall") && NetManager.Instance().userData.curRoomData.roomid == -1));
				Assert.False(Active("Canvas/Room"));
			}
		}

		[Fact]
		public void J1_RobotRoomAndTheRobotGivesUp()
		{
			using (Game g = new Game(true))
			{
				Assert.Equal("機器人J", TextOf(Map + "Left_bar/UserInfoLeft/nickname/RivalNameTxt"));
				Assert.False(Harness.Find(Map + "Left_bar/UserInfoLeft").GetComponent<Button>().interactable);
				Assert.False(Harness.Find(Pmc + "PanelPopupTip/ButtonChat").activeSelf);
				// the robot's moves come from the push, as Jack (userid 0)
				g.Push(0, "'action':'allocation_role','jack_cards':'" + All + "'");
				Assert.True(g.H.Until(() => Gdm._roleKind == RoleKind.Detective));
				g.Push(0, "'action':'player_give_up'");
				Assert.True(g.H.Until(() => SceneManager.GetActiveScene().name == "Hall"));
				Assert.False(NetManager.Instance().userData.bIsPlaying);
			}
		}

		[Fact]
		public void J9_TurnTimer()
		{
			using (Game g = new Game())
			{
				g.Push(g.Me, "'action':'roomtimer','timenum':3");
				Assert.True(g.H.Until(() => Harness.Find(Map + "Right_bar/Timerbg/Timer").activeSelf));
				Assert.True(g.H.Until(() => TextOf(Map + "Right_bar/Timerbg/Timer/Text") == "2"));
				Assert.True(g.H.Until(() => TextOf(Map + "Right_bar/Timerbg/Timer/Text") == "1"));
				Assert.True(Harness.Find(Map + "Right_bar/Timerbg/Timer").activeSelf);
				Assert.True(g.H.Until(() => !Harness.Find(Map + "Right_bar/Timerbg/Timer").activeSelf));
				Assert.Equal("0", TextOf(Map + "Right_bar/Timerbg/Timer/Text"));
			}
		}

		// game_end: who wins by the role (winner 0 = Jack), the end mode's picture and text, the awards; overtype 5 (give-up)
		// skips the queue; confirm goes back to the hall
		[Theory]
		[InlineData(true, 0, 0, true, "img_jack_escape", "杰克成功逃走，杰克胜利！")]
		[InlineData(true, 1, 3, false, "img_jack_arrested", "杰克被成功逮捕，警探胜利！")]
		[InlineData(false, 0, 1, false, "img_jack_hide", "未能抓到真正的杰克，杰克胜利！")]
		[InlineData(false, 0, 2, false, "img_jack_hide", "未能抓到真正的杰克，杰克胜利！")]
		[InlineData(false, 1, 4, true, null, null)]
		[InlineData(false, 1, 5, true, "img_jack_hide", "对手认输，游戏胜利！")]
		public void J9_GameEnd(bool meJack, int winner, int overtype, bool win, string picture, string text)
		{
			using (Game g = new Game())
			{
				g.Push(meJack ? g.Me : g.Other, "'action':'allocation_role','jack_cards':'" + All + "'");
				Assert.True(g.H.Until(() => Gdm._roleKind != RoleKind.Undefine));
				// the end message comes twice: the panel is shown twice
				for (int i = 0; i < 2; i++)
					g.Push(g.Me, "'action':'game_end','winner':" + winner + ",'overtype':" + overtype + ",'exp_" + g.Me + "':20,'gold_" + g.Me + "':5,'stand_" + g.Me + "':-3");
				string panel = Pmc + "PanelPopupWindow/UIEndGamePanel/bg_game_" + (win ? "win" : "lose") + "(Clone)";
				Assert.True(g.H.Until(() => Harness.Find(panel) != null && Harness.Find(panel).transform.parent.Cast<Transform>().Count(t => t.name.StartsWith("bg_game_")) == 2, 20));
				Assert.Equal("+20", TextOf(panel + "/Award/TextExp/Text"));
				Assert.Equal("-3", TextOf(panel + "/Award/TextStanding/Text"));
				Assert.Equal(text ?? "", TextOf(panel + "/EndText(Clone)"));
				string shown = Harness.Find(panel).transform.Cast<Transform>().Select(t => t.name).FirstOrDefault(n => n.Contains("img_jack"));
				Assert.Equal(picture, shown == null ? null : shown.Split('/').Last().Replace("(Clone)", ""));
				Assert.False(Harness.Find(Pmc + "PanelPopupTip/ButtonSpeak").activeSelf);
				// one click leaves once
				int halls = 0;
				UnityEngine.Events.UnityAction<Scene, LoadSceneMode> loaded = (s, m) => { if (s.name == "Hall") halls++; };
				SceneManager.sceneLoaded += loaded;
				Assert.Equal("clicked", g.H.Run("click " + Pmc + "PanelPopupWindow/UIEndGamePanel/ConfirmButton"));
				Assert.True(g.H.Until(() => SceneManager.GetActiveScene().name == "Hall"));
				g.H.Frames(2);
				SceneManager.sceneLoaded -= loaded;
				Assert.Equal(1, halls);
			}
		}
	
		// gameinfo addressed to me: the scene reloads and the game comes back (roles, Jack's card, cards taken, suspects, pieces,
		// Watson's lantern, the pending step)
		[Fact]
		public void J10_ReconnectRestoresTheGame()
		{
			using (Game g = new Game())
			{
				Begin(g, true);
				// the room's data sync (100) asks the room for the game's state
				g.PushCode(100, "{'userid':'" + g.Me + "'}");
				Assert.NotEmpty(g.Sent("request_gameinfo"));
				MrJack_Map before = Gdm._mapScript;
				JsonData locations = new JsonData();
				locations.SetJsonType(JsonType.Array);
				foreach (Transform chess in MrJack_GameDefaultManager._chessTrans)
				{
					MrJack_ChessUnit unit = chess.GetComponent<MrJack_ChessUnit>();
					if (!chess.gameObject.activeSelf)
						continue;
					JsonData l = new JsonData();
					l["chess_num"] = (int)unit.chessUnitKind;
					l["map_num"] = unit.chessUnitKind == ChessUnitKind.Sherlock_Holmes ? Tile(0, -1) : unit._standAtMapTransform.GetSiblingIndex();
					locations.Add(l);
				}
				g.Push(g.Me, "'action':'gameinfo','jack_name':'" + g.Me + "','jack_choose_card':11,'game_cards':'" + All + "','day':1,'round':2,"
					+ "'choosed_cards':[{'card':12,'isjack':0}],'jack_expose':0,'jack_cards':'" + All + "','jack_suspect_list':'11,12,13,14,15,16,17',"
					+ "'detective_suspect_list':'11,12,13,14,15,16,17','locations':" + locations.ToJson().Replace('"', '\'') + ",'john_H_Waston_angle_index':4,"
					+ "'status':3,'current_round_card':14,'move_status':0,'route_form':0,'skill_status':0,'movenum':0");
				Assert.True(g.H.Until(() => Gdm._mapScript != before && Gdm._mapScript != null && Harness.Find(Pmc + "PanelPopupWindow/MessageBox") != null));
				Assert.Null(MrJack_Map._resetGameData);
				Assert.Equal(RoleKind.Jack, Gdm._roleKind);
				Assert.Equal(new[] { 1, 2 }, new[] { Gdm.CurrentDay, Gdm.CurrentRound });
				Assert.Equal(CMD.jack_choose_firstcard, Gdm.Player_CMD);
				Assert.False(Masked);
				Assert.True(Harness.Find(Map + "Left_bar/JackCard/JackRole/JackCard/front").activeSelf);
				Assert.Equal("John_H_Watson", Slot(0));
				Assert.False(Harness.Find(Cards + "RoleCardList/CardList/John_H_Watson/front").GetComponent<Button>().interactable);
				Assert.Null(Harness.Find(Map + "Left_bar/Suspect/SuspectList/Jeremy_Bert"));
				Assert.True(Piece(ChessUnitKind.Jeremy_Bert)._isExclude);
				Assert.Equal(Unit(0, -1).transform, Piece(ChessUnitKind.Sherlock_Holmes)._standAtMapTransform);
				Assert.Equal(Piece(ChessUnitKind.Sherlock_Holmes).gameObject, Unit(0, -1)._standOnRole);
				Assert.Equal(270, Gdm._John_H_WastonAngle);
				Assert.Equal(3, Gdm._John_H_WastonExposeList.Count);
			}
		}

		[Fact]
		public void J11_SettingsChatGiftsAndMembers()
		{
			using (Game g = new Game())
			{
				Assert.Equal("clicked", Click(g, Map + "Right_bar/SettingBtn"));
				string panel = Pmc + "PanelPopupWindow/GameOptionsPanel/";
				Assert.True(Harness.Find(Pmc + "PanelPopupWindow").activeSelf);
				Assert.Equal("true", PlayerPrefs.GetString("MusicStatus", ""));
				Assert.Equal("clicked", Click(g, panel + "musicBtn"));
				Assert.Equal("false", PlayerPrefs.GetString("MusicStatus", ""));
				Assert.False(MrJack_SoundManager.instance._music.isPlaying);
				Click(g, panel + "soundBtn");
				Assert.Equal("false", PlayerPrefs.GetString("SoundStatus", ""));
				Click(g, panel + "BackBtn");
				Assert.Null(Harness.Find(Pmc + "PanelPopupWindow/GameOptionsPanel"));
				Assert.False(Harness.Find(Pmc + "PanelPopupWindow").activeSelf);
				// chat: a line while the chat is closed lights the red dot
				g.PushCode(120, "{'username':'玩家1','content':'你好'}");
				Assert.True(g.H.Until(() => Harness.Find(Pmc + "PanelPopupTip/ButtonChat/ImageNotification").activeSelf));
				Assert.Equal("clicked", Click(g, Pmc + "PanelPopupTip/ButtonChat"));
				Assert.True(Harness.Find(Pmc + "PanelPopupTip/Chat").activeSelf);
				// gifts: the opponent's avatar opens the gift panel for him; a gift to me flies to my avatar
				Assert.Equal("clicked", Click(g, Map + "Left_bar/UserInfoLeft"));
				Assert.True(Harness.Find(Pmc + "PanelPopupTip/ImageGift/BoomGiftInfo").activeSelf);
				string gift0 = Pmc + "PanelPopupTip/ImageGift/BoomGiftInfo/ImageGiftInfos/Gift0";   // the list comes with the first opening
				Assert.True(g.H.Until(() => Active(gift0) && TextOf(gift0 + "/TextName") == "鲜花"));
				g.PushCode(107, "{'userid':" + g.Other + ",'targetuserid':" + g.Me + ",'giftid':1}");
				Assert.True(g.H.Until(() => Harness.Find("UIMain/Camera/Canvas/GiftAnim") != null));
				// 101 in the game redraws the opponent
				Harness.Find(Map + "Left_bar/UserInfoLeft/nickname/RivalNameTxt").GetComponent<Text>().text = "?";
				g.H.Server.EnterRoom(g.H.Server.AddUser("player2", "pw", "玩家2"), g.H.Room);
				Assert.True(g.H.Until(() => TextOf(Map + "Left_bar/UserInfoLeft/nickname/RivalNameTxt") == "玩家1"));
			}
		}
	
		static int[] Steps(List<Transform> list) { return list.Select(t => t.GetSiblingIndex()).OrderBy(i => i).ToArray(); }

		// the hex map's legal paths (MrJack_HexAStar) on the start position
		[Fact]
		public void Rules_LegalPathsOnTheHexMap()
		{
			using (Game g = new Game())
			{
				MrJack_HexAStar a = new MrJack_HexAStar();
				Func<int, int, Transform> at = (x, y) => Unit(x, y).transform;
				a.SearchRoute(at(0, 0), 3, false, false, null);
				// only empty streets and wells: no building, lamp or cordon holder, exit or occupied tile
				Assert.All(a._reachable, t => Assert.True(MrJack_HexAStar.Walkable(t.GetComponent<MrJack_MapUnit>()) && t.GetComponent<MrJack_MapUnit>()._standOnRole == null));
				Assert.DoesNotContain(Tile(1, -2), Steps(a._reachable));
				Assert.DoesNotContain(Tile(0, -2), Steps(a._reachable));
				Assert.DoesNotContain(Tile(1, -1), Steps(a._reachable));
				// through a character: from Smith's tile over Holmes' to (-1,1) in two steps
				a.SearchRoute(at(1, -1), 3, false, false, null);
				Assert.Contains(Tile(-1, 1), Steps(a._secondSteps));
				Assert.DoesNotContain(Tile(0, 0), Steps(a._reachable));
				// an open well leads to every other open well in one step; covered wells do not
				a.SearchRoute(at(-1, 0), 3, false, false, null);
				Assert.Contains(Tile(3, -4), Steps(a._firstSteps));
				Assert.Contains(Tile(-3, 4), Steps(a._firstSteps));
				Assert.DoesNotContain(Tile(2, 1), Steps(a._firstSteps));
				// Miss Stealthy crosses the building (3,-3): (3,-4) in two steps instead of three
				a.SearchRoute(at(3, -2), 4, true, false, null);
				Assert.Contains(Tile(3, -4), Steps(a._secondSteps));
				a.SearchRoute(at(3, -2), 3, false, false, null);
				Assert.Contains(Tile(3, -4), Steps(a._thirdSteps));
				// exits: only in Jack's form, and not where a cordon stands beside them
				a.SearchRoute(at(0, -3), 3, false, false, null);
				Assert.DoesNotContain(Tile(0, -4), Steps(a._reachable));
				a.SearchRoute(at(0, -3), 3, false, true, null);
				Assert.Contains(Tile(0, -4), Steps(a._firstSteps));
				a.SearchRoute(at(-3, -1), 3, false, true, null);
				Assert.DoesNotContain(Tile(-4, 0), Steps(a._reachable));
				// Jack's form: Jack's own piece, moved by Jack, unseen at the last witness call
				Gdm._jackChessUnitKind = ChessUnitKind.Sherlock_Holmes;
				Gdm._roleKind = RoleKind.Jack;
				Assert.False(Piece(ChessUnitKind.Sherlock_Holmes).JackCanEscape());
				Gdm._lastRoundExposeFlag = false;
				Assert.True(Piece(ChessUnitKind.Sherlock_Holmes).JackCanEscape());
				Assert.False(Piece(ChessUnitKind.John_Smith).JackCanEscape());
				Gdm._roleKind = RoleKind.Detective;
				Assert.False(Piece(ChessUnitKind.Sherlock_Holmes).JackCanEscape());
			}
		}

		// odd days: detective, Jack, Jack, detective; even days the reverse; the side not acting is masked
		[Fact]
		public void Rules_TurnOrderOfADay()
		{
			using (Game g = new Game())
			{
				CMD d1 = CMD.detective_choose_firstcard, d2 = CMD.detective_choose_secondcard, j1 = CMD.jack_choose_firstcard, j2 = CMD.jack_choose_secondcard;
				CMD[] expected = { d1, j1, j2, d2, j1, d1, d2, j2 };
				Gdm._roleKind = RoleKind.Jack;
				for (int day = 1; day <= 8; day++)
					for (int round = 1; round <= 4; round++)
					{
						MrJack_GameMainLogic.ResetGameFlowLogicControl(day, round);
						MrJack_GameMainLogic.RoundEndMaskControl();
						CMD cmd = expected[(day - 1) % 2 * 4 + round - 1];
						Assert.Equal(cmd, Gdm.Player_CMD);
						Assert.Equal(cmd == d1 || cmd == d2, Masked);
					}
			}
		}

		// the end: day 9 ends the tracker quietly and the queue goes on; overtype 5 skips the queue
		[Fact]
		public void Rules_EndConditions()
		{
			using (Game g = new Game())
			{
				Begin(g, false);
				g.Push(g.Other, "'action':'end_round','day':9,'round':1,'isAddedDay':1");
				g.Push(g.Other, "'action':'john_H_Waston_rotate','john_H_Waston_angle_index':4");
				Assert.True(g.H.Until(() => Gdm._John_H_WastonAngle == 270));
				Assert.Equal(9, Gdm.CurrentDay);
				Assert.True(g.Idle());
			}
			using (Game g = new Game())
			{
				// a give-up while the VS intro still runs: the end shows at once, the rest of the queue is dropped
				g.H.Push(300, "{'userid':'" + g.Other + "','action':'allocation_role','jack_cards':'" + All + "'}");
				g.H.Push(300, "{'userid':'" + g.Other + "','action':'jack_choose_card','jack_choose_card':11}");
				g.H.Push(300, "{'userid':'" + g.Me + "','action':'game_end','winner':1,'overtype':5}");
				Assert.True(g.H.Until(() => Harness.Find(Pmc + "PanelPopupWindow/UIEndGamePanel/bg_game_win(Clone)") != null));
				Assert.True(g.H.Until(() => Harness.Find(Pmc + "PanelTop/VSPanel") != null, 2));
				Assert.True(g.H.Until(() => Harness.Find(Pmc + "PanelTop/VSPanel") == null));
				g.H.Wait(1);
				Assert.NotEqual(ChessUnitKind.Sherlock_Holmes, Gdm._jackChessUnitKind);
			}
		}
	}
}
