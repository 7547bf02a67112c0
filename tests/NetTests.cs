using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using StandIn.Server;
using XMPP;
using Xunit;

namespace Tests
{
	// The servers' stand-in and the XMPP stand-in on their own: web replies, room relay, reconnect, conflict.
	public class NetTests
	{
		static JsonObject Post(ServerHost s, string service, string body)
		{
			using (HttpClient http = new HttpClient())
			{
				HttpResponseMessage r = http.PostAsync(s.WebUrl + "/" + service, new StringContent(body, Encoding.UTF8, "application/json")).Result;
				return JsonNode.Parse(r.Content.ReadAsStringAsync().Result).AsObject();
			}
		}

		static XMPPClient Client(ServerHost s, int userid, List<string> events)
		{
			XMPPClient c = new XMPPClient(new XMPPClient.Config { host = ServerHost.Host, port = s.XmppPort, username = "user_" + userid, password = "YOUR_XMPP_PASSWORD", resource = "unity" });
			c.connectCallback = x => events.Add("connect");
			c.reConnectingCallback = x => events.Add("reconnecting");
			c.disConnectCallback = (x, t) => events.Add("disconnect " + t);
			c.receivedMessageCallback = (x, m, u, t) => events.Add("chat " + m);
			return c;
		}

		[Fact]
		public void LoginChecksThePassword()
		{
			using (Harness h = new Harness(false))
			{
				h.Server.AddUser("alice", "secret", "Alice");
				JsonObject ok = Post(h.Server, "LoginService", "{\"username\":\"alice\",\"password\":\"" + ServerHost.Md5("secret").ToUpperInvariant() + "\",\"logintype\":1}");
				Assert.Equal(0, (int)ok["result"]);
				Assert.Equal("Alice", (string)ok["data"]["nickname"]);
				JsonObject bad = Post(h.Server, "LoginService", "{\"username\":\"alice\",\"password\":\"x\",\"logintype\":1}");
				Assert.NotEqual(0, (int)bad["result"]);
				Assert.Equal(h.Server.XmppPort, (int)Post(h.Server, "GetSysConfigService", "{}")["data"]["trumpetPort"]);
			}
		}

		[Fact]
		public void RoomRelaysAndStartsWhenAllReady()
		{
			using (Harness h = new Harness(false))
			{
				int a = h.Server.AddUser("a", "p", "A"), b = h.Server.AddUser("b", "p", "B");
				List<string> events = new List<string>(), msgs = new List<string>();
				XMPPClient c = Client(h.Server, a, events);
				c.connect();
				Assert.True(h.Until(() => c.connectType == XMPPClient.ConnectType.Connected));
				JsonObject rd = Post(h.Server, "CreateRoomService", "{\"userid\":" + a + ",\"gameid\":1,\"title\":\"t\",\"maxnum\":2,\"timeout\":30,\"password\":\"pw\"}")["data"].AsObject();
				XMPPRoom room = new XMPPRoom(new XMPPRoom.Config((string)rd["chatid"], (string)rd["chatService"]) { nickname = (string)rd["nickName"], password = "pw" });
				bool joined = false;
				room.roomWillJoinCallback = (r, handle) => handle(null);
				room.joinCallback = (r, af, ro) => joined = true;
				room.receivedMessageCallback = (r, n, m) => msgs.Add(m);
				room.join(c);
				Assert.True(h.Until(() => joined && msgs.Exists(m => m.Contains("\"code\":101"))));
				room.sendMessage("{\"code\":120,\"body\":\"{\\\"username\\\":\\\"A\\\",\\\"content\\\":\\\"hi\\\"}\",\"fromserver\":false}");
				Assert.True(h.Until(() => msgs.Exists(m => m.Contains("hi"))));
				h.Server.EnterRoom(b, (int)rd["roomid"]);
				h.Server.Ready(b, true);
				Assert.Equal(0, (int)Post(h.Server, "ReadyService", "{\"userid\":" + a + ",\"roomid\":" + rd["roomid"] + ",\"isready\":true}")["result"]);
				Assert.True(h.Until(() => msgs.Exists(m => m.Contains("\"code\":105"))));
				room.sendMessage("{\"code\":112,\"body\":\"{}\",\"fromserver\":false}");
				Assert.True(h.Until(() => msgs.Exists(m => m.Contains("\"code\":113") && m.Contains("\\\"roomstatus\\\":1"))));
				h.Server.Push((int)rd["roomid"], 3001, "{\"x\":1}");
				Assert.True(h.Until(() => msgs.Exists(m => m.Contains("\"code\":3001"))));
				Assert.Contains(h.Server.RoomLog((int)rd["roomid"]), m => m.Contains("\"code\":3001"));
			}
		}

		static JsonObject Call(ServerHost s, int userid, string service, string body)
		{
			return JsonNode.Parse(s.Call(userid, service, body)).AsObject();
		}

		[Fact]
		public void ServicesRefuseAndChargeByTheRules()
		{
			using (Harness h = new Harness(false))
			{
				ServerHost s = h.Server;
				int a = s.AddUser("a", "p", "A"), b = s.AddUser("b", "p", "B"), c = s.AddUser("c", "p", "C");
				int room = (int)Call(s, a, "CreateRoomService", "{\"gameid\":5,\"title\":\"t\",\"maxnum\":2,\"password\":\"pw\"}")["data"]["roomid"];
				Assert.Equal(990, (int)Call(s, a, "QueryUserInfoService", "{}")["data"]["gold"]);
				Assert.Equal(2, (int)Call(s, b, "JoinRoomService", "{\"roomid\":" + room + ",\"password\":\"no\"}")["result"]);
				Assert.Equal(0, (int)Call(s, b, "JoinRoomService", "{\"roomid\":" + room + ",\"password\":\"pw\"}")["result"]);
				Call(s, c, "JoinRoomService", "{\"roomid\":" + room + ",\"password\":\"pw\"}");
				Assert.NotEqual(0, (int)Call(s, c, "ReadyService", "{\"isready\":true}")["result"]);
				Assert.Single(Call(s, a, "GetLookerListService", "{}")["data"].AsArray());
				Assert.NotEqual(0, (int)Call(s, b, "KickUserService", "{\"kickuserid\":" + c + "}")["result"]);
				Assert.Equal(0, (int)Call(s, a, "KickUserService", "{\"kickuserid\":" + c + "}")["result"]);
				Assert.Equal(-1, s.RoomIdOf(c));
				Assert.Equal(0, (int)Call(s, a, "SendGiftService", "{\"giftid\":2,\"targetuserid\":" + b + "}")["result"]);
				Assert.Equal(5, (int)Call(s, b, "QueryUserInfoService", "{}")["data"]["meili"]);
				Assert.Contains(s.RoomLog(room), m => m.Contains("\"code\":107"));
				s.Ready(a, true);
				s.Ready(b, true);
				Assert.Contains(s.RoomLog(room), m => m.Contains("\"code\":105"));
				s.Push(room, 5001, "{\"action\":1}");
				s.EndGame(room, a);
				JsonObject records = Call(s, b, "GetUserGameRecordService", "{\"page\":1,\"limit\":10}");
				Assert.Equal(1, (int)records["total"]);
				int recordId = (int)records["data"][0]["recordID"];
				JsonArray replay = Call(s, b, "BuyGameReport", "{\"recordid\":" + recordId + "}")["data"].AsArray();
				Assert.Contains(replay, m => ((string)m).Contains("\"code\":5001"));
				JsonObject order = Call(s, a, "CreatePayOrderService", "{\"paytype\":1,\"chargeid\":1,\"paymoney\":6}");
				Assert.Equal(0, (int)order["data"]["paystatus"]);
				Assert.Equal(1, (int)Call(s, a, "CheckCode", "{\"phonenum\":\"13800000000\",\"code\":\"1\"}")["result"]);
				Call(s, a, "SendBindPhone", "{\"phonenum\":\"13800000000\"}");
				Assert.Equal(0, (int)Call(s, a, "BindPhonenumService", "{\"phonenum\":\"13800000000\",\"checkcode\":\"" + s.SmsCode("13800000000") + "\"}")["result"]);
			}
		}

		[Fact]
		public void ReconnectsAfterADropAndReportsAConflict()
		{
			using (Harness h = new Harness(false))
			{
				int a = h.Server.AddUser("a", "p", "A");
				List<string> events = new List<string>(), second = new List<string>();
				XMPPClient c = Client(h.Server, a, events);
				c.connect();
				Assert.True(h.Until(() => events.Contains("connect")));
				h.Server.Announce("B", "大家好");
				Assert.True(h.Until(() => events.Exists(e => e.StartsWith("chat") && e.Contains("大家好"))));
				h.Server.Drop(a);
				Assert.True(h.Until(() => events.FindAll(e => e == "connect").Count == 2));
				Assert.Contains("reconnecting", events);
				XMPPClient other = Client(h.Server, a, second);
				other.connect();
				Assert.True(h.Until(() => events.Contains("disconnect ConflictDisConnect") && second.Contains("connect")));
				Assert.Equal(XMPPClient.ConnectType.NotConnect, c.connectType);
			}
		}
	}
}
