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
	}
}
