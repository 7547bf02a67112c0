// Stand-in of the platform's servers (web services and XMPP rooms): a plain replacement that lets the client run; a game's
// server is not rebuilt (a tester plays its part through Push). Everything is held in memory, on loopback.
// XMPP side: JSON lines over TCP, one object per line ("t" = kind):
//   client -> server: auth{user:"user_<userid>",password,resource}  join{room,service,nick,password}  leave{room}
//                     groupchat{room,body}  chat{to,body}
//   server -> client: auth{ok,error}  joined{room,affiliation,role}  joinfail{room,error}  groupchat{room,from,body}
//                     chat{from,body}  kick{room,reason}  left{room}  conflict{}
// Room messages are the client's envelope {code, body (JSON text), fromserver, timestamp}; a room relays each message to
// every occupant, the sender included.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace StandIn.Server
{
	public partial class ServerHost
	{
		public const string Host = "127.0.0.1";
		private static readonly System.Text.Json.JsonSerializerOptions Json =
			new System.Text.Json.JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		// a 1x1 white PNG: the placeholder of every picture
		private static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

		public int WebPort { get; private set; }
		public int XmppPort { get; private set; }
		public string WebUrl { get { return "http://" + Host + ":" + WebPort; } }
		/// <summary>Where notices go (SMS codes, errors): the console by default.</summary>
		public Action<string> Output = Console.WriteLine;

		private readonly object gate = new object();
		private HttpListener http;
		private TcpListener xmpp;
		private volatile bool running;
		private readonly Dictionary<int, User> users = new Dictionary<int, User>();
		private readonly Dictionary<int, Room> rooms = new Dictionary<int, Room>();
		private readonly List<Conn> conns = new List<Conn>();
		private int nextUserId = 10000, nextRoomId = 100, nextRecordId = 1, nextOrderId = 1, nextInviteId = 1;

		private class Conn
		{
			public TcpClient tcp;
			public StreamWriter writer;
			public User user;
			public bool closed;
			public readonly List<Room> rooms = new List<Room>();

			public void Send(JsonObject obj)
			{
				lock (this)
				{
					if (closed) return;
					try { writer.WriteLine(obj.ToJsonString(Json)); } catch (Exception) { }
				}
			}

			public void Close()
			{
				lock (this) { closed = true; try { tcp.Close(); } catch (Exception) { } }
			}
		}

		private class Member
		{
			public User user;
			public int seat = -1;
			public bool ready;
			public bool virtualUser;   // a test's second user: counts as online without an XMPP link
		}

		private class Room
		{
			public int id, gameid, maxNum, timeOut, gameMode, status, hostid, speaker = -1, logStart;
			public string title, password = "";
			public readonly List<Member> members = new List<Member>();
			public readonly Dictionary<Conn, string> occupants = new Dictionary<Conn, string>();
			public readonly List<string> log = new List<string>();

			public Member Find(int userid) { return members.Find(m => m.user.userid == userid); }
			public IEnumerable<Member> Seated() { return members.Where(m => m.seat >= 0).OrderBy(m => m.seat); }
		}

		// A port of 0 is picked when the server starts.
		public ServerHost(int webPort = 0, int xmppPort = 0)
		{
			WebPort = webPort;
			XmppPort = xmppPort;
		}

		private static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		public void Start()
		{
			running = true;
			xmpp = new TcpListener(IPAddress.Loopback, XmppPort);
			xmpp.Start();
			XmppPort = ((IPEndPoint)xmpp.LocalEndpoint).Port;
			Background(AcceptXmpp);
			bool pick = WebPort == 0;
			while (true)
			{
				// a port found free can be taken (by a client's own end of a link) before HttpListener binds it: then another is picked
				if (pick)
					WebPort = FreePort();
				http = new HttpListener();
				http.Prefixes.Add(WebUrl + "/");
				try
				{
					http.Start();
					break;
				}
				catch (HttpListenerException) when (pick)
				{
					http.Close();
				}
			}
			Background(AcceptWeb);
		}

		public void Stop()
		{
			running = false;
			try { http.Stop(); http.Close(); } catch (Exception) { }
			try { xmpp.Stop(); } catch (Exception) { }
			lock (gate) { foreach (Conn c in conns.ToList()) c.Close(); conns.Clear(); }
		}

		private static void Background(Action action)
		{
			// a link that the other side or Stop closed ends its thread quietly
			Thread t = new Thread(() =>
			{
				try { action(); }
				catch (Exception e) when (e is ObjectDisposedException || e is IOException || e is HttpListenerException || e is InvalidOperationException) { }
			});
			t.IsBackground = true;
			t.Start();
		}

		#region test and console helpers

		/// <summary>Registers a user (password in plain text) and gives its userid.</summary>
		public int AddUser(string account, string password, string nickname)
		{
			lock (gate) { return NewUser(account, Md5(password), nickname, 1).userid; }
		}

		/// <summary>Puts a user in a room as JoinRoomService does, as a second user without a client (counted online).</summary>
		public void EnterRoom(int userid, int roomid)
		{
			lock (gate)
			{
				Member m = Enter(users[userid], rooms[roomid]);
				m.virtualUser = true;
				Roster(rooms[roomid]);
			}
		}

		/// <summary>Takes that user out of its room, as leaving the MUC room does (a waiting room forgets the member).</summary>
		public void LeaveRoom(int userid)
		{
			lock (gate)
			{
				Room r = RoomOf(userid);
				if (r == null) return;
				Member m = r.Find(userid);
				m.virtualUser = false;
				if (!Online(r, m)) Gone(r, m);
			}
		}

		/// <summary>Sits down (true) or stands up (false) as SeatService does.</summary>
		public void Seat(int userid, bool seat) { Check(Call(userid, "SeatService", "{\"isseat\":" + (seat ? "true" : "false") + "}")); }

		/// <summary>Marks ready as ReadyService does; the room starts (105) once everyone seated is ready.</summary>
		public void Ready(int userid, bool ready) { Check(Call(userid, "ReadyService", "{\"isready\":" + (ready ? "true" : "false") + "}")); }

		/// <summary>Sends a room message as that user (fromserver false), e.g. chat code 120 {username, content}.</summary>
		public void Say(int userid, int code, string bodyJson)
		{
			lock (gate)
			{
				Room r = RoomOf(userid);
				if (r != null) Relay(r, "user_" + userid, Envelope(code, bodyJson, false));
			}
		}

		/// <summary>Runs a web service as that user (its room id filled in when missing); gives the reply JSON.</summary>
		public string Call(int userid, string service, string bodyJson)
		{
			JsonObject p = JsonNode.Parse(string.IsNullOrEmpty(bodyJson) ? "{}" : bodyJson).AsObject();
			p["userid"] = userid;
			lock (gate)
			{
				Room r = RoomOf(userid);
				if (p["roomid"] == null && r != null) p["roomid"] = r.id;
				if (p["gameid"] == null) p["gameid"] = r != null ? r.gameid : 1;
			}
			return Serve(service, p).ToJsonString(Json);
		}

		/// <summary>Sends {code, body} with fromserver=true into a room.</summary>
		public void Push(int roomid, int code, string bodyJson)
		{
			lock (gate)
			{
				Room r;
				if (rooms.TryGetValue(roomid, out r)) Relay(r, "server", Envelope(code, bodyJson, true));
				else Output("no room " + roomid);
			}
		}

		/// <summary>Every message relayed in that room, as JSON text.</summary>
		public List<string> RoomLog(int roomid)
		{
			lock (gate) { Room r; return rooms.TryGetValue(roomid, out r) ? r.log.ToList() : new List<string>(); }
		}

		/// <summary>The room the user is a member of, or -1.</summary>
		public int RoomIdOf(int userid)
		{
			lock (gate) { Room r = RoomOf(userid); return r != null ? r.id : -1; }
		}

		/// <summary>The last SMS code sent to a phone number (also printed on Output), or null.</summary>
		public string SmsCode(string phone)
		{
			lock (gate) { string c; return smsCodes.TryGetValue(phone, out c) ? c : null; }
		}

		/// <summary>Announcement to every connected client, as SendLouderService does.</summary>
		public void Announce(string nickname, string msg)
		{
			JsonObject data = new JsonObject { ["nickname"] = nickname, ["msg"] = msg };
			string body = new JsonObject { ["data"] = data.ToJsonString(Json) }.ToJsonString(Json);
			lock (gate) { foreach (Conn c in conns) c.Send(new JsonObject { ["t"] = "chat", ["from"] = "system", ["body"] = body }); }
		}

		/// <summary>Drops the user's XMPP link (the client reconnects by itself).</summary>
		public void Drop(int userid)
		{
			lock (gate) { foreach (Conn c in conns.Where(c => c.user.userid == userid).ToList()) c.Close(); }
		}

		/// <summary>MUC kick of an occupant (the client's beKickCallback).</summary>
		public void Kick(int roomid, int userid)
		{
			lock (gate)
			{
				Room r;
				if (!rooms.TryGetValue(roomid, out r)) return;
				foreach (Conn c in r.occupants.Keys.Where(c => c.user.userid == userid).ToList())
				{
					c.Send(new JsonObject { ["t"] = "kick", ["room"] = roomid.ToString(), ["reason"] = "kicked" });
					LeaveMuc(c, r);
				}
			}
		}

		/// <summary>Ends the running game of a room: stats, a record (its replay = the roster that preceded the start, then the server's
		/// messages since the start), ready flags cleared.</summary>
		public void EndGame(int roomid, params int[] winners) { EndGame(roomid, new Dictionary<int, int>(), winners); }

		/// <summary>As above; the scores (userid -> score) and winners of the arguments count where the game reported no result
		/// in the room (Reported). With scores and no winner named, the best score wins.</summary>
		public void EndGame(int roomid, Dictionary<int, int> scores, params int[] winners)
		{
			lock (gate)
			{
				Room r;
				if (!rooms.TryGetValue(roomid, out r) || r.status != 1) return;
				r.status = 0;
				int[] named;
				Dictionary<int, JsonObject> result = Reported(r, out named);
				if (result != null)
				{
					scores = result.ToDictionary(x => x.Key, x => I(x.Value, "score", I(x.Value, "money")));
					winners = named;
				}
				if (winners.Length == 0 && scores.Count > 0)
					winners = scores.Where(x => x.Value == scores.Values.Max()).Select(x => x.Key).ToArray();
				JsonArray players = new JsonArray();
				int sort = 1;
				foreach (Member m in r.Seated().OrderBy(m => winners.Contains(m.user.userid) ? 0 : 1).ThenByDescending(m => scores.GetValueOrDefault(m.user.userid)))
				{
					bool win = winners.Contains(m.user.userid);
					JsonObject s = Stat(m.user, r.gameid);
					s["totalbout"] = (int)s["totalbout"] + 1;
					s[win ? "winbout" : "losebout"] = (int)s[win ? "winbout" : "losebout"] + 1;
					JsonObject mine = result != null ? result.GetValueOrDefault(m.user.userid) : null;
					int score = scores.GetValueOrDefault(m.user.userid), gold = mine != null ? I(mine, "gold", win ? 50 : 10) : win ? 50 : 10,
						exp = mine != null ? I(mine, "exp", win ? 20 : 10) : win ? 20 : 10;
					s["score"] = (int)s["score"] + score;
					s["exp"] = (int)s["exp"] + exp;
					s["level"] = 1 + (int)s["exp"] / 100;
					s["standings"] = (int)s["standings"] + (win ? 25 : -10);
					m.user.gold += gold;
					m.user.exp += exp;
					m.user.level = 1 + m.user.exp / 100;
					m.user.games++;
					m.ready = false;
					players.Add(new JsonObject { ["userid"] = m.user.userid, ["nickname"] = m.user.nickname, ["sortnum"] = sort++, ["gold"] = gold, ["exp"] = exp,
						["score"] = score, ["standings"] = (int)s["standings"], ["isescape"] = false, ["iswin"] = win });
				}
				int id = nextRecordId++;
				List<string> replay = r.log.Take(r.logStart).Where(m => m.Contains("\"code\":101")).TakeLast(1)
					.Concat(r.log.Skip(r.logStart).Where(m => m.Contains("\"fromserver\":true"))).ToList();
				records.Add(new Record { id = id, gameid = r.gameid, time = Now(), players = players, replay = replay });
				Roster(r);
			}
		}

		// the final result that a game reports in its room, by gameid: the codes of its messages, the server's first. Carcassonne
		// 214 SHOW_SCORE (else the client's 204 GAME_END), Manila 29 CODE_GAME_OVER, Stones 208; the others report no scores.
		private static readonly Dictionary<int, int[]> ResultCodes = new Dictionary<int, int[]> { [1] = new[] { 214, 204 }, [2] = new[] { 29 }, [3] = new[] { 208 } };

		// the running game's last result message: its players by userid (score or money, gold, exp) and the winners it names
		private Dictionary<int, JsonObject> Reported(Room r, out int[] winners)
		{
			winners = new int[0];
			int[] codes;
			if (!ResultCodes.TryGetValue(r.gameid, out codes)) return null;
			List<JsonObject> log = r.log.Skip(r.logStart).Select(x => Parse(x) as JsonObject).Where(x => x != null).ToList();
			foreach (int code in codes)
			{
				JsonObject env = log.LastOrDefault(x => I(x, "code") == code);
				if (env == null) continue;
				JsonNode body = Parse(S(env, "body"));
				// the players: the body itself, or its data (Carcassonne), list (Manila) or playerlist (Stones)
				JsonArray list = body as JsonArray ?? (body as JsonObject)?["data"] as JsonArray ?? (body as JsonObject)?["list"] as JsonArray ?? (body as JsonObject)?["playerlist"] as JsonArray;
				if (list == null) continue;
				Dictionary<int, JsonObject> result = list.OfType<JsonObject>().GroupBy(x => I(x, "userid")).ToDictionary(g => g.Key, g => g.Last());
				// Carcassonne's server names the winners ("uid,uid")
				winners = (body is JsonObject o ? S(o, "winner") : "").Split(',').Select(x => int.TryParse(x.Trim(), out int id) ? id : 0).Where(result.ContainsKey).ToArray();
				return result;
			}
			return null;
		}

		private static JsonNode Parse(string text)
		{
			try { return JsonNode.Parse(text); } catch (Exception) { return null; }
		}

		#endregion

		#region XMPP side

		private void AcceptXmpp()
		{
			while (running)
			{
				TcpClient tcp;
				try { tcp = xmpp.AcceptTcpClient(); } catch (Exception) { return; }
				Background(() => ServeXmpp(tcp));
			}
		}

		private void ServeXmpp(TcpClient tcp)
		{
			Conn conn = new Conn { tcp = tcp };
			try
			{
				NetworkStream stream = tcp.GetStream();
				StreamReader reader = new StreamReader(stream, new UTF8Encoding(false));
				conn.writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true };
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					JsonObject obj = JsonNode.Parse(line) as JsonObject;
					if (obj == null) continue;
					lock (gate) { if (!XmppLine(conn, obj)) break; }
				}
			}
			catch (Exception) { }
			lock (gate)
			{
				conn.Close();
				if (conns.Remove(conn)) foreach (Room r in conn.rooms.ToList()) LeaveMuc(conn, r);
			}
		}

		private bool XmppLine(Conn conn, JsonObject obj)
		{
			string kind = (string)obj["t"];
			if (conn.user == null)
			{
				if (kind != "auth") return false;
				string name = (string)obj["user"] ?? "";
				int id;
				User u;
				if (!name.StartsWith("user_") || !int.TryParse(name.Substring(5), out id) || !users.TryGetValue(id, out u))
				{
					conn.Send(new JsonObject { ["t"] = "auth", ["ok"] = false, ["error"] = "not-authorized" });
					return false;
				}
				foreach (Conn old in conns.Where(c => c.user == u).ToList())
				{
					old.Send(new JsonObject { ["t"] = "conflict" });
					old.Close();
					conns.Remove(old);
					foreach (Room r in old.rooms.ToList()) LeaveMuc(old, r);
				}
				conn.user = u;
				conns.Add(conn);
				conn.Send(new JsonObject { ["t"] = "auth", ["ok"] = true });
				return true;
			}
			string roomName = (string)obj["room"] ?? "";
			Room room = rooms.Values.FirstOrDefault(x => x.id.ToString() == roomName);
			switch (kind)
			{
				case "join":
					if (room == null)
						conn.Send(new JsonObject { ["t"] = "joinfail", ["room"] = roomName, ["error"] = "item-not-found" });
					else if (room.password != "" && room.password != ((string)obj["password"] ?? "") && room.Find(conn.user.userid) == null)
						conn.Send(new JsonObject { ["t"] = "joinfail", ["room"] = roomName, ["error"] = "not-authorized" });
					else
					{
						if (room.Find(conn.user.userid) == null) Enter(conn.user, room);
						room.occupants[conn] = (string)obj["nick"] ?? conn.user.nickname;
						if (!conn.rooms.Contains(room)) conn.rooms.Add(room);
						conn.Send(new JsonObject { ["t"] = "joined", ["room"] = roomName, ["affiliation"] = "member", ["role"] = "participant" });
						Roster(room);
					}
					break;
				case "leave":
					if (room != null) LeaveMuc(conn, room);
					break;
				case "groupchat":
					if (room != null && room.occupants.ContainsKey(conn))
					{
						string body = (string)obj["body"] ?? "";
						Relay(room, room.occupants[conn], body);
						Answer(room, conn.user, body);
					}
					break;
				case "chat":
					foreach (Conn c in conns.Where(c => "user_" + c.user.userid == (string)obj["to"]))
						c.Send(new JsonObject { ["t"] = "chat", ["from"] = "user_" + conn.user.userid, ["body"] = (string)obj["body"] });
					break;
			}
			return true;
		}

		// the server's own answers to client room messages: 112 CHECK_ROOM_STATUS -> 113 {playerid, roomstatus}
		private void Answer(Room room, User from, string body)
		{
			JsonObject env = null;
			try { env = JsonNode.Parse(body) as JsonObject; } catch (Exception) { }
			if (env == null || env["code"] == null) return;
			if ((int)env["code"] == 112)
			{
				JsonObject st = new JsonObject { ["playerid"] = from.userid, ["roomstatus"] = room.status == 1 ? 1 : 0 };
				Relay(room, "server", Envelope(113, st.ToJsonString(Json), true));
			}
		}

		private void LeaveMuc(Conn conn, Room room)
		{
			room.occupants.Remove(conn);
			conn.rooms.Remove(room);
			Member m = room.Find(conn.user.userid);
			if (m != null && !Online(room, m)) Gone(room, m);
			else AfterChange(room);
		}

		// a member without a link: a waiting (or robot) room forgets it, a running game keeps a player offline and forgets a looker
		private void Gone(Room room, Member m)
		{
			if (room.status == 0 || room.maxNum == 1 || m.seat < 0) room.members.Remove(m);
			Notice(room, m.user.nickname + (room.status == 0 ? "离开了房间" : "掉线了"));
			AfterChange(room);
		}

		// roster to the room, or the room removed when nobody is left
		private void AfterChange(Room room)
		{
			if (room.members.Count == 0 && room.occupants.Count == 0) rooms.Remove(room.id);
			else Roster(room);
		}

		// 108 SHOW_SERVERMSG {content}
		private void Notice(Room room, string content)
		{
			if (room.occupants.Count > 0) Relay(room, "server", Envelope(108, new JsonObject { ["content"] = content }.ToJsonString(Json), true));
		}

		private void Relay(Room room, string from, string body)
		{
			room.log.Add(body);
			foreach (Conn c in room.occupants.Keys)
				c.Send(new JsonObject { ["t"] = "groupchat", ["room"] = room.id.ToString(), ["from"] = from, ["body"] = body });
		}

		private static string Envelope(int code, string bodyJson, bool fromServer)
		{
			return new JsonObject { ["code"] = code, ["body"] = bodyJson ?? "{}", ["fromserver"] = fromServer, ["timestamp"] = Now() }.ToJsonString(Json);
		}

		private static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }

		private bool Online(Room room, Member m)
		{
			return m.virtualUser || room.occupants.Keys.Any(c => c.user == m.user);
		}

		// 101 FLUSH_PLAYER: the seated players
		private void Roster(Room room)
		{
			JsonArray list = new JsonArray();
			foreach (Member m in room.Seated())
			{
				JsonObject s = Stat(m.user, room.gameid);
				list.Add(new JsonObject { ["userid"] = m.user.userid, ["nickname"] = m.user.nickname, ["iconurl"] = m.user.iconurl, ["seatnum"] = m.seat,
					["isready"] = m.ready, ["isonline"] = Online(room, m), ["title"] = m.user.title, ["skinurl"] = new JsonArray(WornUrls(m.user).Select(x => (JsonNode)x).ToArray()),
					["level"] = (int)s["level"], ["exp"] = (int)s["exp"], ["standings"] = (int)s["standings"] });
			}
			JsonObject body = new JsonObject { ["speakuserid"] = room.speaker, ["playerlist"] = list };
			Relay(room, "server", Envelope(101, body.ToJsonString(Json), true));
		}

		#endregion

		#region web side

		private void AcceptWeb()
		{
			while (running)
			{
				HttpListenerContext ctx;
				try { ctx = http.GetContext(); } catch (Exception) { return; }
				Background(() => ServeWeb(ctx));
			}
		}

		private void ServeWeb(HttpListenerContext ctx)
		{
			string reply;
			if (ctx.Request.HttpMethod != "POST")
			{
				// files: every picture (rules, goods) is a blank placeholder; a game's video is a page that names it
				string path = ctx.Request.Url.AbsolutePath;
				byte[] file = path.EndsWith(".png") ? Png : path.StartsWith("/video/") ? Encoding.UTF8.GetBytes("<html><body>" + WebUtility.HtmlEncode(path) + "</body></html>") : null;
				if (file == null)
					ctx.Response.StatusCode = 404;
				else
				{
					ctx.Response.ContentType = path.EndsWith(".png") ? "image/png" : "text/html; charset=utf-8";
					ctx.Response.ContentLength64 = file.Length;
					ctx.Response.OutputStream.Write(file, 0, file.Length);
				}
				ctx.Response.Close();
				return;
			}
			try
			{
				string service = ctx.Request.Url.AbsolutePath.Trim('/');
				string text = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
				reply = Serve(service, Params(text, ctx.Request.ContentType)).ToJsonString(Json);
			}
			catch (Exception e)
			{
				reply = Reply(9, "服务器错误: " + e.Message).ToJsonString(Json);
				Output(e.ToString());
			}
			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			ctx.Response.ContentType = "application/json; charset=utf-8";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		// a JSON body (maybe URL-encoded), or a form (urlencoded or multipart: its fields, or one field holding the JSON)
		private static JsonObject Params(string text, string contentType)
		{
			text = text.Trim();
			if (!text.StartsWith("{") && WebUtility.UrlDecode(text).StartsWith("{")) text = WebUtility.UrlDecode(text);
			if (text.StartsWith("{")) return JsonNode.Parse(text).AsObject();
			List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
			int b = (contentType ?? "").IndexOf("boundary=");
			if (b >= 0)
			{
				string boundary = "--" + contentType.Substring(b + 9).Trim('"');
				foreach (string part in text.Split(boundary))
				{
					int n = part.IndexOf("name=\""), end = part.IndexOf("\r\n\r\n");
					if (n < 0 || end < 0) continue;
					string name = part.Substring(n + 6, part.IndexOf('"', n + 6) - n - 6);
					fields.Add(new KeyValuePair<string, string>(name, part.Substring(end + 4).TrimEnd('\r', '\n')));
				}
			}
			else
				foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
				{
					int eq = pair.IndexOf('=');
					fields.Add(new KeyValuePair<string, string>(WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq)), eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1))));
				}
			JsonObject p = new JsonObject();
			foreach (var f in fields)
			{
				if (f.Value.StartsWith("{") && f.Value.EndsWith("}"))
					foreach (var kv in JsonNode.Parse(f.Value).AsObject().ToList()) p[kv.Key] = kv.Value?.DeepClone();
				else p[f.Key] = f.Value;
			}
			return p;
		}

		private static JsonObject Reply(int result, string message, JsonNode data = null)
		{
			return new JsonObject { ["result"] = result, ["message"] = message, ["page"] = 0, ["total"] = 0, ["totalPage"] = 0, ["data"] = data };
		}

		private static JsonObject Ok(JsonNode data = null) { return Reply(0, "", data); }

		private static void Check(string reply)
		{
			JsonObject r = JsonNode.Parse(reply).AsObject();
			if ((int)r["result"] != 0) throw new InvalidOperationException((string)r["message"]);
		}

		#endregion
	}
}
