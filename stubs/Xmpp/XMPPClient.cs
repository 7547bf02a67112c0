// Stand-in of the XMPP client library (namespaces XMPP, protocol.client, protocol.x.muc, xlXmpp): a plain replacement that
// lets the project's code run; not the real library. It speaks JSON lines over TCP to the stand-in of the platform's servers
// (stubs/Server), and delivers every callback on the frame loop through UnityEngine.EngineHost.Post.
// Lines, one JSON object each ("t" = kind):
//   client -> server: auth{user,password,resource}  join{room,service,nick,password}  leave{room}  groupchat{room,body}  chat{to,body}
//   server -> client: auth{ok,error}  joined{room,affiliation,role}  joinfail{room,error}  groupchat{room,from,body}  chat{from,body}
//                     kick{room,reason}  left{room}  conflict{}
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;

namespace xlXmpp
{
	// The library's own namespace: imported by the game code, nothing in it is used.
	public static class Library { }
}

namespace protocol.client
{
	public enum ErrorType { cancel, auth, modify, wait }
	public enum ErrorCode { NotAuthorized = 401, Forbidden = 403, ItemNotFound = 404, ServiceUnavailable = 503 }
}

namespace protocol.x.muc
{
	public enum Affiliation { none, member, admin, owner, outcast }
	public enum Role { none, visitor, participant, moderator }
}

namespace XMPP
{
	public class XMPPClient
	{
		public class Config
		{
			public string host;
			public int port;
			public string username;
			public string password;
			public string resource;
		}

		public enum ConnectType { NotConnect, Connecting, Connected, Reconnecting }
		public enum DisConnType { UserDisConnect, ConflictDisConnect, NetworkDisConnect }
		public enum MessageType { Chat, GroupChat }

		public delegate void XMPPClientConnectCallback(XMPPClient client);
		public delegate void XMPPClientDisConnectCallback(XMPPClient client, DisConnType type);
		public delegate void XMPPClientReConnectingCallback(XMPPClient client);
		public delegate void XMPPClientReceivedMessageCallback(XMPPClient client, string message, string username, MessageType type);

		public XMPPClientConnectCallback connectCallback;
		public XMPPClientDisConnectCallback disConnectCallback;
		public XMPPClientReConnectingCallback reConnectingCallback;
		public XMPPClientReceivedMessageCallback receivedMessageCallback;

		public Config config;
		public bool debug;
		public ConnectType connectType = ConnectType.NotConnect;

		// attempts after a drop (one a second) before the client gives up and reports a disconnect
		public static int reconnectAttempts = 10;

		internal readonly Dictionary<string, XMPPRoom> rooms = new Dictionary<string, XMPPRoom>();
		private volatile int session;
		private TcpClient tcp;
		private StreamWriter writer;
		private readonly object sendLock = new object();

		// EngineHost.Reset (between tests) ends every client silently, so no old link posts into the next run
		private static readonly List<XMPPClient> live = new List<XMPPClient>();

		static XMPPClient()
		{
			EngineHost.ResetHooks += () =>
			{
				lock (live)
				{
					foreach (XMPPClient c in live) { c.session++; c.Close(); c.connectType = ConnectType.NotConnect; }
					live.Clear();
				}
			};
		}

		public XMPPClient(Config config)
		{
			this.config = config;
		}

		public void connect()
		{
			if (connectType != ConnectType.NotConnect) return;
			connectType = ConnectType.Connecting;
			lock (live) { if (!live.Contains(this)) live.Add(this); }
			int gen = ++session;
			Thread thread = new Thread(() => Run(gen));
			thread.IsBackground = true;
			thread.Start();
		}

		public void disConnect()
		{
			session++;
			Close();
			bool wasOn = connectType != ConnectType.NotConnect;
			connectType = ConnectType.NotConnect;
			foreach (XMPPRoom r in rooms.Values) r.joined = false;
			if (wasOn) EngineHost.Post(() => { if (disConnectCallback != null) disConnectCallback(this, DisConnType.UserDisConnect); });
		}

		// connects, logs in, reads lines until the link drops; after a drop it reconnects by itself
		private void Run(int gen)
		{
			bool reconnecting = false;
			int attempts = 0;
			while (gen == session)
			{
				string error;
				StreamReader reader = Open(gen, out error);
				if (gen != session) return;
				if (reader != null)
				{
					attempts = 0;
					Post(gen, () => { connectType = ConnectType.Connected; if (connectCallback != null) connectCallback(this); });
					string end = ReadLines(gen, reader);
					if (gen != session) return;
					Close();
					if (end == "conflict")
					{
						session++;
						Post(session, () => Lost(DisConnType.ConflictDisConnect));
						return;
					}
					reconnecting = true;
					Post(gen, () =>
					{
						connectType = ConnectType.Reconnecting;
						foreach (XMPPRoom r in rooms.Values) r.joined = false;
						if (reConnectingCallback != null) reConnectingCallback(this);
					});
				}
				else if (!reconnecting || ++attempts > reconnectAttempts || error != null)
				{
					Post(gen, () => Lost(DisConnType.NetworkDisConnect));
					return;
				}
				Thread.Sleep(1000);
			}
		}

		private void Lost(DisConnType type)
		{
			connectType = ConnectType.NotConnect;
			if (disConnectCallback != null) disConnectCallback(this, type);
		}

		// null when the server cannot be reached (error null) or refuses the login (error set)
		private StreamReader Open(int gen, out string error)
		{
			error = null;
			TcpClient c = new TcpClient();
			try
			{
				c.Connect(config.host, config.port);
				NetworkStream stream = c.GetStream();
				StreamReader reader = new StreamReader(stream, new UTF8Encoding(false));
				StreamWriter w = new StreamWriter(stream, new UTF8Encoding(false));
				w.AutoFlush = true;
				w.WriteLine(new JsonObject { ["t"] = "auth", ["user"] = config.username, ["password"] = config.password, ["resource"] = config.resource }.ToJsonString());
				JsonObject answer = JsonNode.Parse(reader.ReadLine() ?? "{}") as JsonObject;
				if (answer != null && (bool?)answer["ok"] == true)
				{
					lock (sendLock)
					{
						if (gen == session)
						{
							tcp = c;
							writer = w;
							return reader;
						}
					}
				}
				else error = (string)answer?["error"] ?? "auth";
			}
			catch (Exception) { }
			c.Close();
			return null;
		}

		private string ReadLines(int gen, StreamReader reader)
		{
			try
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					if (debug) Debug.Log("[xmpp] <- " + line);
					JsonObject obj = JsonNode.Parse(line) as JsonObject;
					if (obj == null) continue;
					if ((string)obj["t"] == "conflict") return "conflict";
					Post(gen, () => Handle(obj));
				}
			}
			catch (Exception) { }
			return "drop";
		}

		private void Handle(JsonObject obj)
		{
			string kind = (string)obj["t"];
			if (kind == "chat")
			{
				if (receivedMessageCallback != null) receivedMessageCallback(this, (string)obj["body"], (string)obj["from"], MessageType.Chat);
				return;
			}
			XMPPRoom room;
			if (!rooms.TryGetValue((string)obj["room"] ?? "", out room)) return;
			room.Handle(kind, obj);
		}

		private void Post(int gen, Action action)
		{
			EngineHost.Post(() => { if (gen == session) action(); });
		}

		internal void Send(JsonObject obj)
		{
			string line = obj.ToJsonString();
			if (debug) Debug.Log("[xmpp] -> " + line);
			lock (sendLock)
			{
				if (writer == null) return;
				try { writer.WriteLine(line); } catch (Exception) { }
			}
		}

		private void Close()
		{
			lock (sendLock)
			{
				try { if (tcp != null) tcp.Close(); } catch (Exception) { }
				tcp = null;
				writer = null;
			}
		}
	}
}
