using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

using static Tests.Harness;

namespace Tests
{
	// Carcassonne (GameType 1): the jobs of issue 6 through the program; the game server's part is pushed into the room.
	public class CarcassonneTests
	{
		static CCS_TilesMgr Mgr { get { return Harness.Find("TileRoot").GetComponent<CCS_TilesMgr>(); } }
		static CCS_Data Data { get { return CCS_Data.Instance(); } }

		// a two-player online game: me (Blue) and the other player (Purple)
		static int[] Start(Harness h)
		{
			int[] users = h.StartGame(1, "Carcassonne", 2);
			Assert.True(h.Until(() => NetManager.Instance().netRecvMsg.ccs != null && Data.playerList.Count == 2));
			return users;
		}

		// 221 deals a tile, 220 places it: "userid,tileID,x,y,direct,seq"
		static void Place(Harness h, int round, int userid, int tileID, int x, int y, int direct, int seq, bool cardover = false)
		{
			h.Push(221, "{'roundCard':'" + userid + "," + (round - 1) + "," + tileID + "'}");
			Assert.True(h.Until(() => Mgr.GetBackTile(x, y) != null), "dealt");
			h.Push(220, "{'gameRound':" + round + ",'cardover':" + (cardover ? "true" : "false") + ",'roundData':'" + userid + "," + tileID + "," + x + "," + y + "," + direct + "," + seq + "'}");
			Assert.True(h.Until(() => Mgr.GetTile(x, y) != null && Mgr.NewTile == null), "placed");
		}

		static void ScoringDone(Harness h)
		{
			Assert.True(h.Until(() => !Mgr.IsAnimFlagFlying()));
		}

		[Fact]
		public void OnlineStart_DealtTile_LocalPlacementWithFollowerIsSent()
		{
			using (Harness h = new Harness())
			{
				int[] u = Start(h);
				Assert.True(h.Until(() => h.Sent(110).Count > 0));
				Assert.Equal("玩家0", TextOf("Canvas/GameTop/ImageBg/Player/Player0/TextName"));
				Assert.Equal("玩家1", TextOf("Canvas/GameTop/ImageBg/Player/Player1/TextName"));

				// tile 4 (a city on one side) is mine: the only cell is above the start tile's city, turned once
				h.Push(221, "{'roundCard':'" + u[0] + ",0,4'}");
				Assert.True(h.Until(() => Data.netControllClickable));
				Assert.Equal("70", TextOf("Canvas/GameBottom/TileLeftCount"));
				Assert.True(Active("Canvas/GameTop/ImageBg/Player/Player0/ImageAct"));
				Assert.Null(Harness.Find("TileRoot/Back_-1_0"));
				Assert.Equal(new[] { 2 }, Mgr.GetBackTile(0, 1).GetLegalDirects());
				Assert.Equal("clicked", h.Run("click TileRoot/Back_0_1"));
				CCS_TileController tc = Mgr.NewTile.GetComponent<CCS_TileController>();
				Assert.Equal(2, tc.GetDirect());
				h.Run("click TileRoot/Tile_0_1");
				Assert.Equal(2, tc.GetDirect());

				// OK: the follower step offers the city and the field; Cancel takes it back
				h.Run("click Canvas/GameBottom/ButtonOK");
				Assert.True(h.Until(() => Active("Canvas/GameBottom/ButtonCancel")));
				Assert.NotNull(Harness.Find("TileRoot/Tile_0_1/FlagBorder0"));
				h.Run("click TileRoot/Tile_0_1/FlagBorder0");
				Assert.Equal(0, tc.GetFlagSeq());
				h.Run("click Canvas/GameBottom/ButtonCancel");
				Assert.Equal(-1, tc.GetFlagSeq());
				Assert.True(Active("Canvas/GameBottom/ButtonOK"));
				h.Run("click Canvas/GameBottom/ButtonOK");
				Assert.True(h.Until(() => Active("Canvas/GameBottom/ButtonCancel")));
				h.Run("click TileRoot/Tile_0_1/FlagBorder0");
				h.Run("click Canvas/GameBottom/ButtonOK");
				Assert.True(h.Until(() => h.Sent(203).Count > 0));
				Assert.Equal(u[0] + ",4,0,1,2,0", (string)h.Sent(203)[0]["roundData"]);

				// the server's 220 confirms it: the city of two tiles is complete, 4 points
				h.Push(220, "{'gameRound':1,'cardover':false,'roundData':'" + u[0] + ",4,0,1,2,0'}");
				Assert.True(h.Until(() => Data.playerList[0].score == 4));
				Assert.Equal("4", TextOf("Canvas/GameTop/ImageBg/Player/Player0/TextScore"));
				Assert.Equal("城堡：+4分", TextOf("Canvas/GainScore/TextScore"));
				ScoringDone(h);
				Assert.Equal("7/7", TextOf("Canvas/GameBottom/FlagLeftCount"));
			}
		}

		[Fact]
		public void OtherPlayersPlacements_RoadScoringAndOccupiedFeature()
		{
			using (Harness h = new Harness())
			{
				int[] u = Start(h);
				// the other player's cloister tile, its road joining the start tile's road, a follower on that road
				Place(h, 1, u[1], 0, -1, 0, 1, 1);
				Assert.Equal(6, Mgr.GetRemainFlagCount(FlagColor.Purple));
				Assert.Equal("6", TextOf("Canvas/GameTop/ImageBg/Player/Player1/TextFlag"));

				// my straight road continues it: the road spot is taken, the fields are free
				h.Push(221, "{'roundCard':'" + u[0] + ",1,20'}");
				Assert.True(h.Until(() => Data.netControllClickable));
				h.Run("click TileRoot/Back_1_0");
				h.Run("click Canvas/GameBottom/ButtonOK");
				Assert.True(h.Until(() => Active("Canvas/GameBottom/ButtonCancel")));
				Assert.Null(Harness.Find("TileRoot/Tile_1_0/FlagBorder0"));
				Assert.NotNull(Harness.Find("TileRoot/Tile_1_0/FlagBorder1"));
				h.Run("click Canvas/GameBottom/ButtonOK");
				Assert.True(h.Until(() => h.Sent(203).Count > 0));
				h.Push(220, "{'gameRound':2,'cardover':false,'roundData':'" + u[0] + ",20,1,0,1,-1'}");
				Assert.True(h.Until(() => Mgr.NewTile == null));

				// a road end closes it: four tiles for its owner; the follower comes back
				Place(h, 3, u[1], 0, 2, 0, 3, -1);
				Assert.True(h.Until(() => Data.playerList[1].score == 4));
				Assert.Equal("道路：+4分", TextOf("Canvas/GainScore/TextScore"));
				ScoringDone(h);
				Assert.Equal(7, Mgr.GetRemainFlagCount(FlagColor.Purple));
				Assert.Equal(0, Data.playerList[0].score);
			}
		}

		[Fact]
		public void Rules_TiedRoadPaysBoth_FinalCloisterFieldAndOpenCity()
		{
			using (Harness h = new Harness())
			{
				int[] u = Start(h);
				Place(h, 1, u[1], 0, -1, 0, 1, 1);          // Purple on the road, closed at its west end
				Place(h, 2, u[0], 20, 1, 0, 1, -1);         // the road goes on east
				Place(h, 3, u[0], 0, 2, 0, 3, 1);           // Blue closes it on its own road end: a tie, both score 4
				Assert.True(h.Until(() => Data.playerList[0].score == 4 && Data.playerList[1].score == 4));
				ScoringDone(h);

				// the last card: Blue's cloister, Purple's open city and Purple's field beside the finished city score at the end
				Place(h, 4, u[1], 4, 0, 1, 2, 0);           // city above the start tile: complete at once, Purple +4
				Assert.True(h.Until(() => Data.playerList[1].score == 8));
				ScoringDone(h);
				Place(h, 5, u[1], 4, -1, 1, 0, 0);          // a city open to the north: Purple on it
				Place(h, 6, u[1], 1, 0, 2, 0, 1);           // a field touching the finished city: Purple on it
				Place(h, 7, u[0], 1, 1, 1, 0, 0, true);     // cloister: itself and 5 tiles around
				Assert.True(h.Until(() => Data.playerList[0].score == 10 && Data.playerList[1].score == 12));
				ScoringDone(h);
				Assert.Equal(7, Mgr.GetRemainFlagCount(FlagColor.Purple));
			}
		}

		[Fact]
		public void GameEnd_SendsScores_ShowsRanks_LastPlayerWins()
		{
			using (Harness h = new Harness())
			{
				int[] u = Start(h);
				h.Push(221, "{'roundCard':'" + u[0] + ",0,-1'}");
				Assert.True(h.Until(() => h.Sent(204).Count > 0));
				Assert.Equal(2, (int)h.Sent(204)[0]["count"]);

				h.Push(214, "{'count':2,'winner':'" + u[1] + "','data':[{'userid':" + u[1] + ",'score':12,'gold':5,'exp':3,'standing':2},{'userid':" + u[0] + ",'score':7,'gold':1,'exp':1,'standing':-1}]}");
				Assert.True(h.Until(() => Active("Canvas/GameEnd")));
				Assert.Equal("玩家1", TextOf("Canvas/GameEnd/Scores/playerScore1/TextName"));
				Assert.True(Active("Canvas/GameEnd/Scores/playerScore1/ImageCup"));
				Assert.Equal("2", TextOf("Canvas/GameEnd/Scores/playerScore2/ImageRank/Text"));
				Assert.True(Active("Canvas/GameEnd/Scores/playerScore2/ImageFrame"));
				Assert.Equal("+1", TextOf("Canvas/GameEnd/Awards/TextExp"));

				h.Push(209, "{}");
				Assert.True(h.Until(() => h.Sent(204).Count > 1));
				// the game's record keeps the scores of the server's result
				h.Server.Command("end " + h.Room);
				h.Run("click Canvas/GameEnd/ButtonReturn");
				Assert.Equal("玩家1(胜) 12分  玩家0 7分", TextOf(h.OpenRecords() + "TextPlayers"));
			}
		}

		[Fact]
		public void PlayAgainstTheComputer_ToTheEnd()
		{
			using (Harness h = new Harness())
			{
				NetManager.Instance().userData.gameid = 1;
				SceneManager.LoadScene("Hall");
				Assert.True(h.Until(() => Active("Canvas/Hall")));
				h.Run("click Canvas/Hall/ButtonAI");
				Assert.True(h.Until(() => SceneManager.GetActiveScene().name == "Carcassonne" && Harness.Find("TileRoot") != null && Data.playerList.Count == 2));
				Assert.Equal(CCS_RunMode.AI, Data.runMode);
				// one step a pass: draw a tile, or confirm the tile or the flag; clicks while the scoring animation turns the camera off are ignored
				for (int turn = 0; turn < 600 && !Active("Canvas/GameEnd"); turn++)
				{
					h.Frames(10);
					if (!Data.netControllClickable || !CCS_CameraController.bCameraIsON)
						continue;
					if (Active("Canvas/GameBottom/ButtonOK"))
						h.Run("click Canvas/GameBottom/ButtonOK");
					else if (Mgr.NewTile == null && Mgr.GetBackTileList().Count > 0)
						h.Run("click TileRoot/" + Mgr.GetBackTileList()[0].name);
				}
				Assert.True(Active("Canvas/GameEnd"));
				Assert.True(Mgr.GetAllTileCount() > 60);
				string[] names = { TextOf("Canvas/GameEnd/Scores/playerScore1/TextName"), TextOf("Canvas/GameEnd/Scores/playerScore2/TextName") };
				Assert.Contains("聪明的电脑", names);
				Assert.Equal(Data.playerList.Max(p => p.score).ToString(), TextOf("Canvas/GameEnd/Scores/playerScore1/TextScore"));
			}
		}

		[Fact]
		public void WatcherEntersAStartedRoomFromTheHallList_FollowsWithoutActing_ReturnsToTheHall()
		{
			using (Harness h = new Harness())
			{
				// two others play: a started room in the hall's list
				int a = h.Server.AddUser("a", "pw", "甲"), b = h.Server.AddUser("b", "pw", "乙");
				h.Server.Call(a, "CreateRoomService", "{\"gameid\":1,\"title\":\"对局\",\"maxnum\":2,\"timeout\":30,\"password\":\"\"}");
				h.Room = h.Server.RoomIdOf(a);
				h.Server.EnterRoom(a, h.Room);
				h.Server.EnterRoom(b, h.Room);
				h.Server.Ready(a, true);
				h.Server.Ready(b, true);
				int me = h.LogIn("watcher", "观众");
				h.EnterHall(1);
				Assert.True(h.Until(() => TextOf("Canvas/Hall/ScrollView/Content/RoomItem/TextStatus") == "<color=#db2e4bff>已开始</color>"));
				h.Frames(60);
				h.Run("click Canvas/Hall/ScrollView/Content/RoomItem");

				// the game loads in Watch mode, asks the room's state (112 -> 113) and then its own data (100)
				Assert.True(h.Until(() => h.Sent(100).Any(m => (int)m["userid"] == me)), "watch request");
				Assert.Equal("Carcassonne", SceneManager.GetActiveScene().name);
				Assert.False(Active("Canvas/GameBottom/ButtonVoice"));
				Assert.False(Active("Canvas/GameBottom/ButtonChat"));
				h.Push(212, "{'userid':" + me + ",'roundCard':'" + a + ",1,20','data':'" + b + ",0,-1,0,1,1'}");
				Assert.True(h.Until(() => Mgr.GetAllTileCount() == 2 && Data.playerList.Count == 2));
				Assert.Equal(CCS_RunMode.Watch, Data.runMode);

				// the players' next placements; the watcher's clicks do nothing
				Assert.Equal("clicked", h.Run("click TileRoot/Back_1_0"));
				Assert.Null(Mgr.NewTile);
				h.Push(220, "{'gameRound':2,'cardover':false,'roundData':'" + a + ",20,1,0,1,-1'}");
				Assert.True(h.Until(() => Mgr.GetTile(1, 0) != null));
				Place(h, 3, b, 4, 0, 1, 2, 0);
				Assert.True(h.Until(() => Data.playerList[1].score == 4));
				Assert.False(Data.netControllClickable);

				h.Push(214, "{'count':2,'winner':'" + b + "','data':[{'userid':" + b + ",'score':4,'gold':5,'exp':3,'standing':2},{'userid':" + a + ",'score':0,'gold':1,'exp':1,'standing':-1}]}");
				Assert.True(h.Until(() => Active("Canvas/GameEnd")));
				h.Run("click Canvas/GameEnd/ButtonReturn");
				Assert.True(h.Until(() => SceneManager.GetActiveScene().name == "Hall" && Active("Canvas/Hall") && h.Server.RoomIdOf(me) == -1));
				Assert.False(NetManager.Instance().watchMode);
			}
		}

		// a looker in a waiting room of the game (stood up from its seat) when two others get ready: the room starts (105)
		internal static void LookerAtTheStart(Harness h, int gameid)
		{
			h.LogIn("looker", "观众");
			h.EnterHall(gameid);
			h.Run("click Canvas/Hall/ButtonQuick");
			Assert.True(h.Until(() => Active("Canvas/Room") && NetManager.Instance().userData.roomMemberDataList.Count == 1));
			h.Room = NetManager.Instance().userData.curRoomData.roomid;
			h.Run("click Canvas/Room/ImageBottomBg/ButtonSeat");
			Assert.True(h.Until(() => NetManager.Instance().userData.roomMemberDataList.Count == 0));
			foreach (string p in new[] { "a", "b" })
			{
				int u = h.Server.AddUser(p, "pw", p);
				h.Server.EnterRoom(u, h.Room);
				h.Server.Ready(u, true);
			}
		}

		[Fact]
		public void LookerInTheRoomAtTheStart_WatchesWithoutVoiceAndChat()
		{
			using (Harness h = new Harness())
			{
				LookerAtTheStart(h, 1);
				// the run mode is set when the load completes, before the scene's Start hides the looker's buttons
				Assert.True(h.Until(() => Active("Canvas/GameBottom/TileLeftCount")));
				Assert.Equal(CCS_RunMode.Watch, Data.runMode);
				Assert.False(Active("Canvas/GameBottom/ButtonVoice"));
				Assert.False(Active("Canvas/GameBottom/ButtonChat"));
			}
		}

		[Fact]
		public void ReplayOfAPlayedGame_PlacesItsTilesOneByOne()
		{
			using (Harness h = new Harness())
			{
				int[] u = Start(h);
				Place(h, 1, u[1], 0, -1, 0, 1, 1);
				Place(h, 2, u[0], 20, 1, 0, 1, -1);
				h.Server.EndGame(h.Room, u[0]);
				h.Push(214, "{'count':2,'winner':'" + u[0] + "','data':[{'userid':" + u[0] + ",'score':0,'gold':5,'exp':3,'standing':2},{'userid':" + u[1] + ",'score':0,'gold':1,'exp':1,'standing':-1}]}");
				Assert.True(h.Until(() => Active("Canvas/GameEnd")));
				h.Run("click Canvas/GameEnd/ButtonReturn");
				h.ReplayLastRecord();
				Assert.True(h.Until(() => SceneManager.GetActiveScene().name == "Carcassonne" && Active("Canvas/Replay") && Data.runMode == CCS_RunMode.Watch, 20), "replay scene");
				Assert.Equal("玩家0", TextOf("Canvas/GameTop/ImageBg/Player/Player0/TextName"));
				Assert.Equal("玩家1", TextOf("Canvas/GameTop/ImageBg/Player/Player1/TextName"));
				Assert.True(h.Until(() => Mgr.GetAllTileCount() == 2, 20), "first tile");
				Assert.Equal(6, Mgr.GetRemainFlagCount(FlagColor.Purple));
				Assert.True(h.Until(() => Mgr.GetAllTileCount() == 3 && TextOf("Canvas/Replay/Num") == "4/4", 20), "last tile");
				Assert.Empty(UnityEngine.EngineHost.Exceptions);
				h.Run("click Canvas/Replay/Return");
				Assert.True(h.Until(() => SceneManager.GetActiveScene().name == "Hall"));
			}
		}

		[Fact]
		public void Recovery_RebuildsTheBoard_OutOfOrderTileResyncs()
		{
			using (Harness h = new Harness())
			{
				int[] u = Start(h);
				h.Push(100, "{'userid':" + u[0] + ",'roundCard':'" + u[0] + ",2,4','data':'" + u[1] + ",0,-1,0,1,1;" + u[0] + ",20,1,0,1,-1'}");
				Assert.True(h.Until(() => Mgr.GetAllTileCount() == 3 && Data.netControllClickable));
				Assert.Equal(6, Mgr.GetRemainFlagCount(FlagColor.Purple));
				Assert.NotNull(Mgr.GetBackTile(0, 1));

				// a tile out of order: the client asks again through the Switch scene (112)
				h.Push(221, "{'roundCard':'" + u[1] + ",9,5'}");
				Assert.True(h.Until(() => h.Sent(112).Count > 0));
			}
		}

		[Fact]
		public void RecoveryOnABoardWithTiles_ScoresAndFollowersOfTheRecords()
		{
			using (Harness h = new Harness())
			{
				int[] u = Start(h);
				Place(h, 1, u[1], 0, -1, 0, 1, 1);          // Purple on the road
				Place(h, 2, u[0], 20, 1, 0, 1, -1);
				Place(h, 3, u[1], 0, 2, 0, 3, -1);          // the road closed: Purple +4
				ScoringDone(h);
				// the records hold those three and Blue's city above the start tile (+4, its follower back), then Purple's turn
				h.Push(212, "{'userid':" + u[0] + ",'roundCard':'" + u[1] + ",4,20','data':'" + u[1] + ",0,-1,0,1,1;" + u[0] + ",20,1,0,1,-1;"
					+ u[1] + ",0,2,0,3,-1;" + u[0] + ",4,0,1,2,0'}");
				Assert.True(h.Until(() => Mgr.GetAllTileCount() == 5 && Mgr.GetBackTileList().Count > 0));
				Assert.Equal(new[] { 4, 4 }, Data.playerList.Select(p => p.score).ToArray());
				Assert.Equal("4", TextOf("Canvas/GameTop/ImageBg/Player/Player1/TextScore"));
				Assert.Equal(7, Mgr.GetRemainFlagCount(FlagColor.Purple));
				Assert.Equal(7, Mgr.GetRemainFlagCount(FlagColor.Blue));
			}
		}

		[Fact]
		public void TileLibrary_CountsWhatIsLeft()
		{
			using (Harness h = new Harness())
			{
				int[] u = Start(h);
				Place(h, 1, u[1], 4, 0, 1, 2, -1);
				h.Run("click Canvas/GameBottom/ButtonTileLibrary");
				Assert.True(Active("Canvas/TileLibrary"));
				Assert.Equal("4/5", TextOf("Canvas/TileLibrary/CardContent/CardInfo (4)/Text"));
				Assert.Equal("4/4", TextOf("Canvas/TileLibrary/CardContent/CardInfo (3)/Text"));
				h.Run("click Canvas/TileLibrary/ButtonReturn");
				Assert.False(Active("Canvas/TileLibrary"));
			}
		}

		[Fact]
		public void InGame_ChatDotGiftAndOfflineMark()
		{
			using (Harness h = new Harness())
			{
				int[] u = Start(h);
				h.Server.Say(u[1], 120, "{\"username\":\"玩家1\",\"content\":\"你好\"}");
				Assert.True(h.Until(() => Active("Canvas/GameBottom/ButtonChat/ImageNotification")));
				h.Push(107, "{'userid':" + u[1] + ",'targetuserid':" + u[0] + ",'giftid':1}");
				Assert.True(h.Until(() => GiftAnimUtil.Instance().PlayingCount == 1));
				Assert.True(h.Until(() => GiftAnimUtil.Instance().PlayingCount == 0));
				h.Server.LeaveRoom(u[1]);
				Assert.True(h.Until(() => Active("Canvas/GameTop/ImageBg/Player/Player1/ImageOffline")));
			}
		}
	}
}
