using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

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
				int[] users = H.StartGame(5, "MrJack", 2);
				Me = users[0];
				Other = users[1];
				Assert.True(H.Until(() => Gdm._mapScript != null && Harness.Find(Map + "Right_bar") != null && Harness.Find(Cards + "RoleCardList") != null));
				H.Frames(2);
			}

			// a Mr. Jack room message from user (the server's or the opponent's part)
			public void Push(int user, string body)
			{
				H.Push(300, "{'userid':'" + user + "'," + body + "}");
			}

			public List<JsonData> Sent(string action)
			{
				return H.Sent(300).Where(m => (string)m["action"] == action).ToList();
			}

			// runs until the map's queue is idle
			public bool Idle(double s = 15)
			{
				return H.Until(() => !(bool)typeof(MrJack_Map).GetField("_messageExcuting", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Gdm._mapScript), s);
			}

			public void Dispose() { H.Dispose(); }
		}

		static string Text(string path)
		{
			GameObject go = Harness.Find(path);
			return go == null ? null : go.GetComponent<Text>().text;
		}

		// a toast (CommonFunc.ShowMessage) with that text is up
		static bool Toast(string msg)
		{
			foreach (Transform t in Harness.Find("UIMain/Camera/Canvas").transform)
				if (t.name == "MessageTip" && t.Find("Text").GetComponent<Text>().text == msg)
					return true;
			return false;
		}

		// allocation_role (Jack is me or the other), Jack picks his character, the cards of days 1-2 are dealt
		static void Begin(Game g, bool meJack, ChessUnitKind jack = ChessUnitKind.Sherlock_Holmes)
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
			g.Push(g.Me, "'action':'system_allocation_card','game_cards':'" + All + "'");
			Assert.True(g.H.Until(() => Harness.Find(Map + "Right_bar/RoundDetail/RoundCard").transform.childCount == 8));
			Assert.True(g.Idle());
		}

		static bool Masked { get { return MrJack_PanelMainUIController.Instance.PanelMask.activeSelf; } }

		[Fact]
		public void J2_BoardAndBarsComeUp()
		{
			using (Game g = new Game())
			{
				Assert.True(g.H.Until(() => g.H.Sent(110).Count > 0));
				Assert.Equal("玩家1", Text(Map + "Left_bar/UserInfoLeft/nickname/RivalNameTxt"));
				Assert.Equal("玩家0", Text(Map + "Right_bar/UserInfoRight/nickname/RivalNameTxt"));
				Assert.Equal("基础版伦敦", Text(Map + "bg_border/RoomInfo/RoomDetail"));
				Assert.Equal("房间号：" + g.H.Room, Text(Map + "bg_border/RoomInfo/RoomId"));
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
				Assert.Equal("杰克选择第一张角色牌", Text(Cards + "RoleCardList/Title"));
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

		// I am Jack (Holmes); the detective took Smith and ended turn 1; I take 'card' for turn 2 and get the action box
		static void MyTurn(Game g, string card)
		{
			Begin(g, true);
			g.Push(g.Other, "'action':'player_choosed_card','player_choosed_card':14");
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
				MyTurn(g, "Sherlock_Holmes");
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
	}
}
