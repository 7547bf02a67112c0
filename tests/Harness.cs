using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using LitJson;
using System.IO;
using System.Reflection;
using System.Threading;
using StandIn.Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	// The program as the start joins it: the engine stand-in with the start's builders, the servers' stand-in in this process.
	public sealed class Harness : IDisposable
	{
		public readonly ServerHost Server;
		public readonly Player.Commands Console;
		readonly string dataDir;

		public Harness(bool loadLogin = true)
		{
			EngineHost.Reset();
			ResetSingletons();
			dataDir = Path.Combine(Path.GetTempPath(), "bg-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dataDir);
			EngineHost.DataFolder = dataDir;
			Server = new ServerHost();
			Server.Start();
			WebManager.url = Server.WebUrl;
			Player.Scenes.RegisterAll();
			Console = new Player.Commands(s => Wait(s));
			if (loadLogin)
			{
				SceneManager.LoadScene("Login");
				Frames(3);
			}
		}

		// The project keeps its singletons in static fields of their own type: a new program run starts without them.
		static void ResetSingletons()
		{
			foreach (Type t in typeof(WebManager).Assembly.GetTypes())
			{
				if (t.IsGenericTypeDefinition)
					continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsLiteral && !f.IsInitOnly && f.FieldType == t)
						f.SetValue(null, null);
			}
		}

		public void Frames(int n = 1, float dt = 0.05f)
		{
			for (int i = 0; i < n; i++)
				EngineHost.RunFrame(dt);
		}

		// Runs frames in real time until cond holds.
		public bool Until(Func<bool> cond, double seconds = 10)
		{
			Stopwatch sw = Stopwatch.StartNew();
			while (sw.Elapsed.TotalSeconds < seconds)
			{
				EngineHost.RunFrame(0.05f);
				if (cond())
					return true;
				Thread.Sleep(5);
			}
			return cond();
		}

		public void Wait(double seconds)
		{
			Until(() => false, seconds);
		}

		public string Run(string command)
		{
			return Console.Run(command);
		}

		// A new user (password "pw"), logged in through the web service: its userid.
		public int LogIn(string account, string nickname)
		{
			int userid = Server.AddUser(account, "pw", nickname);
			WebSendMessage.Instance().SendLoginService(account, "pw", 1, 0);
			Assert.True(Until(() => NetManager.Instance().userData.userid == userid), "login");
			return userid;
		}

		// The start button of a game's details: that game's hall.
		public void EnterHall(int gameid)
		{
			NetManager.Instance().userData.DescribeData.gameLaunchId = gameid;
			UIRootManager.Instance.NormalStart();
			Assert.True(Until(() => SceneManager.GetActiveScene().name == "Hall" && Find("Canvas/Hall") != null), "hall");
		}

		// Logs in as a new user, opens a room of the game with the others seated and ready, gets ready: the server starts
		// the game (105) and the client loads its scene. Returns the userids, the own one first.
		public int[] StartGame(int gameid, string scene, int players)
		{
			int[] users = new int[players];
			users[0] = LogIn("player0", "玩家0");
			for (int i = 1; i < players; i++)
				users[i] = Server.AddUser("player" + i, "pw", "玩家" + i);
			NetManager.Instance().userData.gameid = gameid;
			WebSendMessage.Instance().SendCreateRoomService("房间", players, 30, "");
			Assert.True(Until(() => (Room = Server.RoomIdOf(users[0])) > 0 && Server.RoomLog(Room).Any(m => m.Contains("\"code\":101"))), "room");
			for (int i = 1; i < players; i++)
			{
				Server.EnterRoom(users[i], Room);
				Server.Seat(users[i], true);
				Server.Ready(users[i], true);
			}
			Until(() => NetManager.Instance().userData.roomMemberDataList.Count == players, 5);
			WebSendMessage.Instance().SendReadyService(Room, true);
			Assert.True(Until(() => SceneManager.GetActiveScene().name == scene && NetManager.Instance().netSendMsg != null), "start");
			Frames(3);
			return users;
		}

		public int Room;

		// The server's part: a message into the room (single quotes stand for double ones).
		public void Push(int code, string body)
		{
			Server.Push(Room, code, body.Replace('\'', '"'));
		}

		// The client's own room messages with that code, as parsed bodies.
		public List<JsonData> Sent(int code)
		{
			return Server.RoomLog(Room).Select(m => JsonMapper.ToObject(m)).Where(m => !(m.ContainsKey("fromserver") && (bool)m["fromserver"]) && (int)m["code"] == code)
				.Select(m => JsonMapper.ToObject((string)m["body"])).ToList();
		}

		public static GameObject Find(string path)
		{
			return Player.Commands.Find(path);
		}

		// the text of the Text at path, null when there is no object
		public static string TextOf(string path)
		{
			GameObject go = Find(path);
			return go == null ? null : go.GetComponent<UnityEngine.UI.Text>().text;
		}

		public static bool Active(string path)
		{
			GameObject go = Find(path);
			return go != null && go.activeInHierarchy;
		}

		// In the hall, as a user: leaves the room, then Personal -> records. Gives the path of the newest record's cell.
		public string OpenRecords()
		{
			Assert.True(Until(() => SceneManager.GetActiveScene().name == "Hall" && (Active("Canvas/HallBottom") || Active("Canvas/Room"))), "hall");
			Frames(3);
			if (Active("Canvas/Room"))
				Assert.Equal("clicked", Run("click Canvas/Room/ImageTop/ButtonReturn"));
			Assert.Equal("clicked", Run("click Canvas/HallBottom/ButtonPersonal"));
			Assert.Equal("clicked", Run("click Canvas/Personal/ButtonRecord"));
			string rec = "Canvas/RecordInfo/ImageBG/ScrollRect/Viewport/Content/Record0/";
			Assert.True(Until(() => Find(rec) != null), "records");
			return rec;
		}

		// Back in the hall after a game: the newest record's replay.
		public void ReplayLastRecord()
		{
			Assert.Equal("clicked", Run("click " + OpenRecords() + "ButtonReplay"));
		}

		public void Dispose()
		{
			EngineHost.Reset();
			Server.Stop();
			try { Directory.Delete(dataDir, true); } catch (IOException) { }
		}
	}
}
