/*
 * Exercises the Stones game scene and its static rule methods as xunit tests. Scene tests set the
 * shared GameRuleSetting and NetManager singletons, load the scene (or reach it through
 * StartRoomGame, the hall or the login start), then act through clicks, named calls and public
 * StonesGame methods. Results that take frames are polled with h.Until, and answers from the other
 * side of the room are pushed as coded JSON messages. The helpers read StonesGame's private fields
 * by name through Get, so tests can check piles, shown cards and state directly. The rule tests at
 * the end build beans by hand and need no scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stones;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Tests.BricksTests;

namespace Tests
{
	// Stones (GameType 3): the jobs of issue 8 through the scene as the start builds it, the server's part given as room
	// messages, and the rules' branches (what a player may take, card costs, noble visits, the end at 15 points).
	public class StonesTests
	{
		/// <summary>
		/// Mode, rule, room and game id go into the shared singletons before LoadScene so they are
		/// in place when the scene starts. Single also gets the two-player rule, Online and History
		/// get a full two-seat room, and Guide gets neither. Three frames let the load finish
		/// before the net handler is set up and the root component is found.
		/// </summary>
		static StonesGame Open(Harness h, GameMode mode)
		{
			GameRuleSetting.instance().mode = mode;
			if (mode == GameMode.Single)
				GameRuleSetting.instance().gameRule = DataResources.instance().player2Mode;
			if (mode == GameMode.Online || mode == GameMode.History)
				GameRuleSetting.instance().room = new RoomBean() { roomid = 7, maxnum = 2, nownum = 2, timeout = 15, title = "房间" };
			NetManager.Instance().userData.gameid = 3;
			SceneManager.LoadScene("Stones");
			h.Frames(3);
			NetManager.Instance().InitGameNetHandler();
			return Harness.Find("Canvas/Root").GetComponent<StonesGame>();
		}

		/// <summary>
		/// These look fields up by a string name, so renaming a field in StonesGame breaks them
		/// only when the test runs, not at compile time.
		/// </summary>
		static GameObject[] Players(StonesGame sg) { return Get<GameObject[]>(sg, "players"); }
		static GameObject Me(StonesGame sg) { return Get<GameObject>(sg, "me"); }
		static PlayerBean Bean(GameObject p) { return p.GetComponent<Stones.Player>().bean; }
		static Stones.GameState State(StonesGame sg) { return Get<Stones.GameState>(sg, "state"); }
		static GameObject[] Shown(StonesGame sg) { return Get<GameObject[]>(sg, "showCards"); }
		static List<GameObject> Pile(StonesGame sg, string name) { return Get<List<GameObject>>(sg, name); }
		/// <summary>
		/// The index is the colour number used throughout: 0 white, 1 blue, 2 green, 3 red, 4
		/// brown, 5 gold. TakeTop and the loops over c rely on this order.
		/// </summary>
		static readonly string[] Piles = { "whiteStones", "blueStones", "greenStones", "redStones", "brownStones", "goldStones" };

		/// <summary>
		/// Clicks the last stone of the pile with null event data, the way a tap would. An empty
		/// pile makes the index -1, and the list access throws.
		/// </summary>
		static void TakeTop(StonesGame sg, int colour)
		{
			List<GameObject> pile = Pile(sg, Piles[colour]);
			pile[pile.Count - 1].GetComponent<Stone>().OnPointerClick(null);
		}

		// The server's message, then the frames until the game has handled it.
		static void Send(Harness h, StonesGame sg, int code, string body)
		{
			Push(h, code, body);
			Assert.True(h.Until(() => !Get<bool>(sg, "isHandling"), 5));
		}

		/// <summary>
		/// The first turn is not set by this test, so it polls up to the limit of 10 for SelfTurn
		/// instead of assuming it.
		/// </summary>
		static StonesGame OpenSingleOnMyTurn(Harness h)
		{
			StonesGame sg = Open(h, GameMode.Single);
			Assert.True(h.Until(() => State(sg) == Stones.GameState.SelfTurn, 10));
			return sg;
		}

		[Fact]
		public void Open_FromRoomStart105_AIGameAndFirstGuide()
		{
			using (Harness h = new Harness())
			{
				// Three ways into the scene are checked in turn: the room start gives Online with
				// the two-seat room, the hall's AI button gives Single, and the login start with
				// gameLaunchId 3 gives Guide.
				StartRoomGame(h, 3, "Stones");
				Assert.True(h.Until(() => SceneManager.GetActiveScene().name == "Stones" && Harness.Find("Canvas/Root") != null, 10));
				Assert.Equal(GameMode.Online, GameRuleSetting.instance().mode);
				Assert.Equal(2, GameRuleSetting.instance().room.maxnum);
				StonesGame sg = Harness.Find("Canvas/Root").GetComponent<StonesGame>();
				Assert.Equal("玩家0", Bean(Me(sg)).nickname);
				SceneManager.LoadScene("Hall");
				h.Frames(3);
				Assert.Equal("called", h.Run("call Canvas/Hall HallDlg.OnClick_AIGame"));
				Assert.True(h.Until(() => SceneManager.GetActiveScene().name == "Stones" && Harness.Find("Canvas/Root") != null, 10));
				Assert.Equal(GameMode.Single, GameRuleSetting.instance().mode);
				sg = Harness.Find("Canvas/Root").GetComponent<StonesGame>();
				Assert.True(h.Until(() => Shown(sg).Count(c => c != null) == 12, 5));
				SceneManager.LoadScene("Login");
				h.Frames(3);
				NetManager.Instance().userData.DescribeData.gameLaunchId = 3;
				h.Run("call Canvas/UIRoot UIRootManager.NormalStart");
				Assert.True(h.Until(() => SceneManager.GetActiveScene().name == "Stones" && Harness.Find("Canvas/Root") != null, 10));
				Assert.Equal(GameMode.Guide, GameRuleSetting.instance().mode);
			}
		}

		[Fact]
		public void OpenSingle_DealsTheBoardForTwo()
		{
			using (Harness h = new Harness())
			{
				StonesGame sg = Open(h, GameMode.Single);
				Assert.Equal(2, Players(sg).Length);
				Assert.Equal(12, Shown(sg).Count(c => c != null));
				// Shown cards are laid out in rows of four by level, so i / 4 + 1 gives the level;
				// for example, i = 5 belongs to level 2 and i = 11 to level 3.
				for (int i = 0; i < 12; i++)
					Assert.Equal(i / 4 + 1, Shown(sg)[i].GetComponent<Card>().bean.level);
				Assert.Equal(3, Get<List<GameObject>>(sg, "showNobles").Count);
				// With two players there are 4 stones per colour and 5 gold. The level 1 deck
				// holds 36, which is the 40 level 1 cards minus the 4 shown.
				Assert.Equal(4, Pile(sg, "whiteStones").Count);
				Assert.Equal(5, Pile(sg, "goldStones").Count);
				Assert.Equal(36, Get<List<GameObject>>(sg, "level1Cards").Count);
				Assert.Contains(Players(sg), p => Bean(p).nickname == NetManager.Instance().userData.nickname && p == Me(sg));
				Assert.Contains(Players(sg), p => Bean(p).nickname.StartsWith("机器人"));
			}
		}

		[Fact]
		public void Turn_TakeThreeStonesThenTheBotPlays()
		{
			using (Harness h = new Harness())
			{
				StonesGame sg = OpenSingleOnMyTurn(h);
				int whites = Pile(sg, "whiteStones").Count;
				// White and blue are taken, and the second blue is refused, so two stones stay
				// pulled and the box is open; green then makes a valid three.
				TakeTop(sg, 0);
				TakeTop(sg, 1);
				TakeTop(sg, 1);                            // a second blue with a different colour taken: refused
				Assert.Equal(2, Me(sg).GetComponent<Stones.Player>().actionBean.stones_pull.Count);
				Assert.True(Me(sg).GetComponent<Stones.Player>().actionBean.boxOpened);
				TakeTop(sg, 2);
				sg.ConfirmStones();
				PlayerBean me = Bean(Me(sg));
				Assert.Equal(1, me.stones.white);
				Assert.Equal(1, me.stones.blue);
				Assert.Equal(1, me.stones.green);
				// The label shows the stones held against the limit of 10.
				Assert.Equal("3/10", sg.label_stonesNum.GetComponent<Text>().text);
				Assert.Equal(whites - 1, Pile(sg, "whiteStones").Count);
				GameObject bot = Players(sg).First(p => p != Me(sg));
				// Getting back to SelfTurn means the bot's turn has passed; the next assertion
				// checks that the bot gained stones, a card or a reservation.
				Assert.True(h.Until(() => State(sg) == Stones.GameState.SelfTurn, 10));
				PlayerBean b = Bean(bot);
				Assert.True(b.stones.Total() > 0 || StonesGame.CardCount(b) > 0 || b.wanteds.Count > 0);
			}
		}

		[Fact]
		public void SingleGame_PlayedToTheEnd()
		{
			using (Harness h = new Harness())
			{
				StonesGame sg = Open(h, GameMode.Single);
				int lastSeatAtEnd = -1;
				Assert.True(h.Until(() =>
				{
					GameObject me = Me(sg);
					PlayerBean mine = Bean(me);
					switch (State(sg))
					{
						case Stones.GameState.SelfTurn:
							Card buy = Shown(sg).Where(c => c != null).Select(c => c.GetComponent<Card>())
								.Concat(Get<List<GameObject>>(sg, "cards_order").Select(c => c.GetComponent<Card>()))
								.Where(c => StonesGame.ComputePay(mine, c.bean) != null).OrderByDescending(c => c.bean.score).FirstOrDefault();
							if (buy != null)
							{
								buy.OnPointerClick(null);
								sg.BuyCard();
								break;
							}
							StonesBean pile = new StonesBean();
							// All six pile counts, gold included, are given to RobotTakeFrom, but
							// only the five coloured piles are clicked, since gold cannot be taken
							// directly.
							for (int c = 0; c < 6; c++)
								pile.Add(c, Pile(sg, Piles[c]).Count);
							StonesBean take = StonesGame.RobotTakeFrom(mine, Shown(sg).Where(c => c != null).Select(c => c.GetComponent<Card>().bean).ToList(), pile);
							if (take.Total() == 0)
							{
								Shown(sg).First(c => c != null).GetComponent<Card>().OnPointerClick(null);
								sg.WantCard();
								break;
							}
							for (int c = 0; c < 5; c++)
								for (int k = 0; k < take.Get(c); k++)
									TakeTop(sg, c);
							sg.ConfirmStones();
							break;
						case Stones.GameState.ReturnStones:
							sg.ReturnStone(Enumerable.Range(0, 6).OrderByDescending(c => mine.stones.Get(c)).First());
							break;
						case Stones.GameState.ChooseNoble:
							Get<List<GameObject>>(sg, "nobles_choose")[0].GetComponent<Noble>().OnPointerClick(null);
							break;
						case Stones.GameState.End:
							lastSeatAtEnd = Get<int>(sg, "index_turn");
							break;
					}
					return sg.view_gameOver.activeSelf;
				}, 150));
				Assert.Contains(Players(sg), p => Bean(p).score >= 15);
				// The game ends only after the last seat has played, so index_turn is 1 with two
				// players.
				Assert.Equal(Players(sg).Length - 1, Get<int>(sg, "index_turn"));       // the round was played out
				Assert.All(Players(sg), p => Assert.True(Bean(p).stones.Total() <= 10));
				GameResult result = sg.view_gameOver.GetComponent<GameResult>();
				// The expected winner has the highest score, with ties going to the player with
				// fewer cards, since ThenBy sorts CardCount ascending.
				PlayerBean winner = Players(sg).Select(Bean).OrderByDescending(b => b.score).ThenBy(StonesGame.CardCount).First();
				Assert.Equal(winner.nickname + " 获胜", result.text_winner.text);
			}
		}

		[Fact]
		public void Turn_BuyAndReserveCards()
		{
			using (Harness h = new Harness())
			{
				StonesGame sg = OpenSingleOnMyTurn(h);
				PlayerBean me = Bean(Me(sg));
				int deck = Get<List<GameObject>>(sg, "level1Cards").Count;
				Card card = Shown(sg)[0].GetComponent<Card>();
				// Gives me exactly the card's cost in each colour, so paying for it leaves zero
				// stones.
				for (int c = 0; c < 5; c++)
					me.stones.Add(c, card.bean.Cost(c));
				card.OnPointerClick(null);
				Assert.True(sg.view_cardOperate.activeSelf);
				// Child 0 of the operate view is the buy button, enabled because the card is
				// payable.
				Assert.True(sg.view_cardOperate.transform.GetChild(0).GetComponent<Button>().interactable);
				Assert.Equal("clicked", h.Run("click Canvas/Root/CardOperate/ButtonBuy"));
				Assert.Contains(card.bean, me.Cards(card.bean.color));
				Assert.Equal(0, me.stones.Total());
				// The bought slot is refilled from the level 1 deck, which shrinks by one.
				Assert.NotNull(Shown(sg)[0]);
				Assert.NotEqual(card.bean.id, Shown(sg)[0].GetComponent<Card>().bean.id);
				Assert.Equal(deck - 1, Get<List<GameObject>>(sg, "level1Cards").Count);

				Assert.True(h.Until(() => State(sg) == Stones.GameState.SelfTurn, 10));
				// Index 8 is the first level 3 card; reserving it adds one gold and puts it into
				// cards_order.
				Card want = Shown(sg)[8].GetComponent<Card>();
				want.OnPointerClick(null);
				sg.WantCard();
				Assert.Contains(want.bean, me.wanteds);
				Assert.Equal(1, me.stones.gold);
				Assert.Contains(want.gameObject, Get<List<GameObject>>(sg, "cards_order"));
			}
		}

		[Fact]
		public void Nobles_ChooseOneWhenTwoVisit()
		{
			using (Harness h = new Harness())
			{
				StonesGame sg = OpenSingleOnMyTurn(h);
				PlayerBean me = Bean(Me(sg));
				List<GameObject> nobles = Get<List<GameObject>>(sg, "showNobles");
				// enough cards of every colour for every noble
				for (int c = 0; c < 5; c++)
					for (int k = 0; k < 4; k++)
						me.Cards(c).Add(new CardBean() { color = c });
				TakeTop(sg, 0);
				TakeTop(sg, 1);
				TakeTop(sg, 2);
				sg.ConfirmStones();
				Assert.Equal(Stones.GameState.ChooseNoble, State(sg));
				Assert.True(sg.view_chooseNoble.activeSelf);
				Noble picked = nobles[1].GetComponent<Noble>();
				picked.OnPointerClick(null);
				Assert.False(sg.view_chooseNoble.activeSelf);
				Assert.Contains(picked.bean, me.nobles);
				Assert.Equal(3, me.score);
				// The picked noble's object is destroyed and reads as null to Unity once that
				// happens; the unpicked ones are reparented back under stonesLayer.
				Assert.True(h.Until(() => nobles[1] == null, 5));
				Assert.Equal(sg.stonesLayer.transform, nobles[0].transform.parent);   // the others went back
			}
		}

		[Fact]
		public void FinalRound_At15ThenGameOverAndContinue()
		{
			using (Harness h = new Harness())
			{
				StonesGame sg = OpenSingleOnMyTurn(h);
				PlayerBean me = Bean(Me(sg));
				// At 14, any card worth at least one point reaches 15. That sets oneReach and
				// shows child 3 on my player, but the game goes on to the end of the round.
				me.score = 14;
				Card card = Shown(sg).Select(c => c.GetComponent<Card>()).First(c => c.bean.score > 0);
				for (int c = 0; c < 5; c++)
					me.stones.Add(c, card.bean.Cost(c));
				card.OnPointerClick(null);
				sg.BuyCard();
				Assert.True(Get<bool>(sg, "oneReach"));
				Assert.True(Me(sg).transform.GetChild(3).gameObject.activeSelf);
				// the round ends with the last seat, then the result
				Assert.True(h.Until(() => sg.view_gameOver.activeSelf, 20));
				Assert.StartsWith("本局游戏历时", sg.view_gameOver.transform.GetChild(0).GetChild(1).GetComponent<Text>().text);
				// A single game shows "+0" in the result panel.
				Assert.Equal("+0", sg.view_gameOver.transform.GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>().text);
				Assert.Equal(Stones.GameState.End, State(sg));
				// ContinueGame clears the score, deals 12 cards again and resets oneReach.
				sg.ContinueGame();
				Assert.False(sg.view_gameOver.activeSelf);
				Assert.Equal(0, Bean(Me(sg)).score);
				Assert.Equal(12, Shown(sg).Count(c => c != null));
				Assert.False(Get<bool>(sg, "oneReach"));
			}
		}

		[Fact]
		public void ReturnStonesOverTen()
		{
			using (Harness h = new Harness())
			{
				StonesGame sg = OpenSingleOnMyTurn(h);
				PlayerBean me = Bean(Me(sg));
				// Holding 8, three more make 11, which is over the limit of 10, so the game enters
				// ReturnStones and shows the return arrow on the red count.
				me.stones = new StonesBean() { red = 4, brown = 4 };
				TakeTop(sg, 0);
				TakeTop(sg, 1);
				TakeTop(sg, 2);
				sg.ConfirmStones();
				Assert.Equal(Stones.GameState.ReturnStones, State(sg));
				Assert.True(sg.gameObject_redNum.transform.GetChild(1).gameObject.activeSelf);
				// Returning one red brings the total back to exactly 10, which ends the returning.
				Assert.Equal("clicked", h.Run("click Canvas/Root/SelfStones/RedNum/Arrow"));
				Assert.Equal(10, me.stones.Total());
				Assert.NotEqual(Stones.GameState.ReturnStones, State(sg));
			}
		}

		[Fact]
		public void Online_StartTurnMovesAndResult()
		{
			using (Harness h = new Harness())
			{
				StartRoomGame(h, 3, "Stones");
				StonesGame sg = Harness.Find("Canvas/Root").GetComponent<StonesGame>();
				GameObject other = Players(sg).First(p => p != Me(sg));
				Assert.Equal("玩家1", Bean(other).nickname);
				// Code 201 deals by id: the 12 card ids fill the shown slots in order, the noble
				// ids are listed, and seat 0 goes first. Code 213 then starts the turn for the
				// given user.
				Send(h, sg, 201, "{\"firstSeat\":0,\"cards\":[0,1,2,3,40,41,42,43,70,71,72,73],\"nobles\":[0,1,2]}");
				Assert.Equal(0, Shown(sg)[0].GetComponent<Card>().bean.id);
				Assert.Equal(73, Shown(sg)[11].GetComponent<Card>().bean.id);
				Send(h, sg, 213, Ids("{\"userid\":{ME}}"));
				Assert.Equal(Stones.GameState.SelfTurn, State(sg));
				TakeTop(sg, 0);
				TakeTop(sg, 0);
				sg.ConfirmStones();                        // sent as code 9; shown when the server answers
				Assert.Equal(Stones.GameState.Wait, State(sg));
				// The white pile stays at 4 until the server's answer arrives.
				Assert.Equal(4, Pile(sg, "whiteStones").Count);
				// Each room log entry is JSON with a code and a body string, and the body is
				// parsed again; only code 9 bodies are kept.
				Func<List<LitJson.JsonData>> sent9 = () => h.Server.RoomLog(h.Room).Select(m => LitJson.JsonMapper.ToObject(m))
					.Where(m => (int)m["code"] == 9).Select(m => LitJson.JsonMapper.ToObject((string)m["body"])).ToList();
				Assert.True(h.Until(() => sent9().Count == 1, 5));
				Assert.Equal(1, (int)sent9()[0]["action"]);
				Assert.Equal(2, (int)sent9()[0]["stones"]["white"]);
				Send(h, sg, 203, Ids("{\"action\":1,\"userid\":{ME},\"stones\":{\"white\":2}}"));
				Assert.Equal(2, Bean(Me(sg)).stones.white);
				Send(h, sg, 213, Ids("{\"userid\":{OTHER}}"));
				// Action 3 is the other player reserving: card 1 is replaced by card 5 in its
				// slot, and that player gains one gold.
				Send(h, sg, 203, Ids("{\"action\":3,\"userid\":{OTHER},\"cardid\":1,\"newcardid\":5}"));
				Assert.True(h.Until(() => Shown(sg)[1] != null && Shown(sg)[1].GetComponent<Card>().bean.id == 5, 5));
				Assert.Equal(1, Bean(other).stones.gold);
				// my purchase of card 0 (brown) brings two nobles: I choose one, and the choice is sent (code 9, action 5)
				PlayerBean mine = Bean(Me(sg));
				// Four red, blue and green cards plus three brown; buying the brown card 0
				// supplies the fourth brown, and two nobles then visit.
				for (int k = 0; k < 4; k++)
				{
					mine.redCards.Add(new CardBean() { color = 3 });
					mine.blueCards.Add(new CardBean() { color = 1 });
					mine.greenCards.Add(new CardBean() { color = 2 });
				}
				for (int k = 0; k < 3; k++)
					mine.brownCards.Add(new CardBean() { color = 4 });
				Send(h, sg, 213, Ids("{\"userid\":{ME}}"));
				Push(h, 203, Ids("{\"action\":2,\"userid\":{ME},\"cardid\":0,\"newcardid\":4}"));
				Assert.True(h.Until(() => State(sg) == Stones.GameState.ChooseNoble, 5));
				Assert.Equal(1, mine.stones.white);
				Get<List<GameObject>>(sg, "showNobles")[1].GetComponent<Noble>().OnPointerClick(null);
				Assert.Equal(3, mine.score);
				Assert.True(h.Until(() => sent9().Count == 2, 5));
				Assert.Equal(5, (int)sent9()[1]["action"]);
				// The chosen noble is the one at index 1 of the dealt ids [0,1,2], so cardid 1 is
				// sent.
				Assert.Equal(1, (int)sent9()[1]["cardid"]);
				// Code 208 carries the result: 65 seconds becomes one minute five seconds, countor
				// 9 gives the round count, exp 12 is shown as is, and standings 4 becomes "+4".
				Push(h, 208, Ids("{\"gamecosttime\":65,\"countor\":9,\"playerlist\":[{\"userid\":{ME},\"exp\":12,\"gold\":3,\"standings\":4}]}"));
				Assert.True(h.Until(() => sg.view_gameOver.activeSelf, 5));
				Transform panel = sg.view_gameOver.transform.GetChild(0);
				Assert.Equal("本局游戏历时1分钟5秒   9轮次", panel.GetChild(1).GetComponent<Text>().text);
				Assert.Equal("12", panel.GetChild(3).GetChild(0).GetComponent<Text>().text);
				Assert.Equal("+4", panel.GetChild(3).GetChild(2).GetComponent<Text>().text);
			}
		}

		[Fact]
		public void InGame_PlayerListChatAndGifts()
		{
			using (Harness h = new Harness())
			{
				StartRoomGame(h, 3, "Stones");
				StonesGame sg = Harness.Find("Canvas/Root").GetComponent<StonesGame>();
				GameObject other = Players(sg).First(p => p != Me(sg));
				Push(h, 101, RoomPlayersOtherOffline());
				Assert.True(h.Until(() => !Bean(other).isonline, 5));
				Assert.True(Bean(Me(sg)).isonline);
				ChatAndGift(h, "Canvas/Root/PlayersLayer/ButtonChat", "Canvas/Root/Chat", "Canvas/Root/SendGift", "Canvas/Root/PlayersLayer/" + other.name);
				// Waiting for the gift animations to finish first means a rising count proves that
				// the pushed gift, code 107, started its own animation.
				Assert.True(h.Until(() => GiftAnimUtil.Instance().PlayingCount == 0, 5));
				Push(h, 107, Ids("{\"userid\":{OTHER},\"targetuserid\":{ME},\"giftid\":1}"));
				Assert.True(h.Until(() => GiftAnimUtil.Instance().PlayingCount > 0, 5));
				sg.shareRecord();
			}
		}

		[Fact]
		public void Guide_BuyTheCardAndTheNobleEndsTheGame()
		{
			using (Harness h = new Harness())
			{
				StonesGame sg = Open(h, GameMode.Guide);
				Assert.True(sg.guideView.activeSelf);
				Assert.Equal(Stones.GameState.SelfTurn, State(sg));
				Card card = Shown(sg)[0].GetComponent<Card>();
				// Child 5 is the highlight on the one card the guide allows.
				Assert.True(card.transform.GetChild(5).gameObject.activeSelf);   // the card to buy is lit
				// only the scripted step: another payable card and the stones are not taken
				Shown(sg)[1].GetComponent<Card>().OnPointerClick(null);
				Assert.False(sg.view_cardOperate.activeSelf);
				int whites = Pile(sg, Piles[0]).Count;
				TakeTop(sg, 0);
				Assert.Equal(whites, Pile(sg, Piles[0]).Count);
				card.OnPointerClick(null);
				Assert.Equal("clicked", h.Run("click Canvas/Root/CardOperate/ButtonBuy"));
				Assert.True(h.Until(() => sg.view_gameOver.activeSelf, 10));
				// Buying that card, together with the noble it brings, reaches 15 and ends the
				// guide game.
				Assert.Equal(15, Bean(Me(sg)).score);
			}
		}

		[Fact]
		public void Replay_PlaysTheRecordedMovesWithBothPlayers()
		{
			using (Harness h = new Harness())
			{
				StartRoomGame(h, 3, "Stones");
				StonesGame sg = Harness.Find("Canvas/Root").GetComponent<StonesGame>();
				// These messages record an opening deal and the other player taking three stones;
				// after EndGame and exit, the replay has to reproduce those three stones.
				Send(h, sg, 201, "{\"firstSeat\":0,\"cards\":[0,1,2,3,40,41,42,43,70,71,72,73],\"nobles\":[0,1,2]}");
				Send(h, sg, 213, Ids("{\"userid\":{OTHER}}"));
				Send(h, sg, 203, Ids("{\"action\":1,\"userid\":{OTHER},\"stones\":{\"red\":1,\"blue\":1,\"green\":1}}"));
				h.Server.EndGame(h.Room, ME);
				h.Run("call Canvas/Root StonesGame.exitGame");
				h.ReplayLastRecord();                      // Switch, then the scene in History mode, then the replayer starts
				Assert.True(h.Until(() => SceneManager.GetActiveScene().name == "Stones" && Harness.Find("Canvas/Root") != null, 20));
				sg = Harness.Find("Canvas/Root").GetComponent<StonesGame>();
				Assert.Equal(GameMode.History, GameRuleSetting.instance().mode);
				Assert.Equal(new[] { "玩家0", "玩家1" }, Players(sg).Take(2).Select(p => Bean(p).nickname).ToArray());
				// The replay counter reads "3/3" once all three recorded moves have been played.
				Assert.True(h.Until(() => Bean(Players(sg)[1]).stones.Total() == 3 && Harness.TextOf("Canvas/Root/Replay/Num") == "3/3", 30));
			}
		}

		[Fact]
		public void Exit_SingleGoesBackToHall()
		{
			using (Harness h = new Harness())
			{
				StonesGame sg = Open(h, GameMode.Single);
				sg.exitGame();
				h.Frames(3);
				Assert.Equal("Hall", SceneManager.GetActiveScene().name);
			}
		}

		// ---- rules ----

		[Fact]
		public void Rule_WhatAPlayerMayTake()
		{
			// Red is empty and gold is full, so the last cases can test an empty pile and gold
			// separately.
			StonesBean pile = new StonesBean() { white = 4, blue = 3, green = 1, red = 0, brown = 2, gold = 5 };
			Assert.True(StonesGame.CanTakeStones(pile, new StonesBean() { white = 1, blue = 1, green = 1 }, true));
			// Two of one colour are allowed from a pile of 4 but refused from a pile of 3.
			Assert.True(StonesGame.CanTakeStones(pile, new StonesBean() { white = 2 }, true));        // two of a pile of 4
			Assert.False(StonesGame.CanTakeStones(pile, new StonesBean() { blue = 2 }, true));        // pile of 3
			Assert.False(StonesGame.CanTakeStones(pile, new StonesBean() { white = 2, blue = 1 }, false));
			Assert.False(StonesGame.CanTakeStones(pile, new StonesBean() { white = 1, blue = 1, green = 1, brown = 1 }, false));
			Assert.False(StonesGame.CanTakeStones(pile, new StonesBean() { red = 1 }, false));        // empty pile
			Assert.False(StonesGame.CanTakeStones(pile, new StonesBean() { gold = 1 }, false));       // gold only by reserving
			// The same two-colour choice passes with the flag false, but with it true it is
			// refused while a third colour still has stones. It is allowed only when just two
			// piles hold any.
			Assert.True(StonesGame.CanTakeStones(pile, new StonesBean() { white = 1, blue = 1 }, false));
			Assert.False(StonesGame.CanTakeStones(pile, new StonesBean() { white = 1, blue = 1 }, true)); // a third colour is there
			StonesBean two = new StonesBean() { white = 1, blue = 1 };
			Assert.True(StonesGame.CanTakeStones(two, new StonesBean() { white = 1, blue = 1 }, true));  // only two colours left
		}

		[Fact]
		public void Rule_CardCostsWithCardsAndGold()
		{
			CardBean card = DataResources.instance().cards[44];           // level 2 brown, 2 points: white 5
			Assert.Equal(2, card.level);
			Assert.Equal(5, card.white);
			PlayerBean p = new PlayerBean();
			// The card needs 5 white. Three stones plus one white card make 4, which is still
			// short. One gold covers the gap and is spent along with 3 white. With a second white
			// card, 3 white stones are enough and no gold is used.
			p.stones.white = 3;
			Assert.Null(StonesGame.ComputePay(p, card));
			p.whiteCards.Add(new CardBean() { color = 0 });
			Assert.Null(StonesGame.ComputePay(p, card));
			p.stones.gold = 1;
			StonesBean pay = StonesGame.ComputePay(p, card);
			Assert.Equal(3, pay.white);
			Assert.Equal(1, pay.gold);
			p.whiteCards.Add(new CardBean() { color = 0 });
			pay = StonesGame.ComputePay(p, card);
			Assert.Equal(3, pay.white);
			Assert.Equal(0, pay.gold);
			// The data holds 90 cards in levels of 40, 30 and 20, and 10 nobles.
			Assert.Equal(90, DataResources.instance().cards.Count);
			Assert.Equal(10, DataResources.instance().nobles.Count);
			Assert.Equal(new[] { 40, 30, 20 }, new[] { 1, 2, 3 }.Select(l => DataResources.instance().cards.Count(c => c.level == l)));
		}

		[Fact]
		public void Rule_NobleVisitsAndBotsKeepTen()
		{
			NobleCardBean noble = DataResources.instance().nobles[2];      // white 4, blue 4
			PlayerBean p = new PlayerBean();
			for (int k = 0; k < 4; k++)
				p.whiteCards.Add(new CardBean());
			for (int k = 0; k < 3; k++)
				p.blueCards.Add(new CardBean());
			// With four white cards, three blue fall short of the noble's blue 4, and the fourth
			// blue card completes the visit.
			Assert.False(StonesGame.NobleVisits(p, noble));
			p.blueCards.Add(new CardBean());
			Assert.True(StonesGame.NobleVisits(p, noble));
			// Twelve stones are held, so RobotReturn gives back 2 to get down to 10, and both are
			// white, the largest colour at 5.
			p.stones = new StonesBean() { white = 5, blue = 3, green = 2, red = 1, gold = 1 };
			StonesBean back = StonesGame.RobotReturn(p);
			Assert.Equal(2, back.Total());
			Assert.Equal(2, back.white);
		}
	}
}
