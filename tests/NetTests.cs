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
