// Stand-in of the XMPP client library's multi-user chat room: a plain replacement that lets the project's code run; not the
// real library. Lines and callbacks: see XMPPClient.cs.
using System.Text.Json.Nodes;
using UnityEngine;

namespace XMPP
{
	public class XMPPRoom
	{
		public class Config
		{
			public string roomName;
			public string service;
			public string nickname;
			public string password;

			public Config(string roomName, string service)
			{
				this.roomName = roomName;
				this.service = service;
			}
		}

		public delegate void RoomJoinHandle(XMPPRoom room);
		public delegate void RoomJoinCallback(XMPPRoom room, protocol.x.muc.Affiliation affiliation, protocol.x.muc.Role role);
		public delegate void RoomJoinFailCallback(XMPPRoom room, protocol.client.ErrorType type, protocol.client.ErrorCode code);
		public delegate void RoomBeKickCallback(XMPPRoom room, string reason);
		public delegate void RoomWillJoinCallback(XMPPRoom room, RoomJoinHandle handle);
		public delegate void RoomReceivedMessageCallback(XMPPRoom room, string nickname, string message);
		public delegate void RoomLeaveCallback(XMPPRoom room);

		public RoomJoinCallback joinCallback;
		public RoomJoinFailCallback joinFailCallback;
		public RoomBeKickCallback beKickCallback;
		public RoomWillJoinCallback roomWillJoinCallback;
		public RoomReceivedMessageCallback receivedMessageCallback;
		public RoomLeaveCallback leaveCallback;

		public Config config;
		internal bool joined;
		private XMPPClient client;

		public XMPPRoom(Config config)
		{
			this.config = config;
		}

		// With a roomWillJoinCallback the join waits until the handle it gets is invoked (the handle's argument is not used).
		public void join(XMPPClient c)
		{
			client = c;
			c.rooms[config.roomName] = this;
			if (roomWillJoinCallback == null)
			{
				SendJoin();
				return;
			}
			bool used = false;
			RoomJoinHandle handle = r => { if (!used) { used = true; SendJoin(); } };
			EngineHost.Post(() => { if (roomWillJoinCallback != null) roomWillJoinCallback(this, handle); else handle(this); });
		}

		private void SendJoin()
		{
			XMPPRoom r;
			if (!client.rooms.TryGetValue(config.roomName, out r) || r != this) return;   // left before the handle was invoked
			client.Send(new JsonObject { ["t"] = "join", ["room"] = config.roomName, ["service"] = config.service, ["nick"] = config.nickname, ["password"] = config.password });
		}

		public void leave()
		{
			joined = false;
			if (client == null) return;
			if (client.rooms.TryGetValue(config.roomName, out XMPPRoom r) && r == this) client.rooms.Remove(config.roomName);
			client.Send(new JsonObject { ["t"] = "leave", ["room"] = config.roomName });
		}

		public void sendMessage(string message)
		{
			if (client == null) return;
			client.Send(new JsonObject { ["t"] = "groupchat", ["room"] = config.roomName, ["body"] = message });
		}

		internal void Handle(string kind, JsonObject obj)
		{
			switch (kind)
			{
				case "joined":
					joined = true;
					if (joinCallback != null) joinCallback(this, protocol.x.muc.Affiliation.member, protocol.x.muc.Role.participant);
					break;
				case "joinfail":
					bool auth = (string)obj["error"] == "not-authorized";
					if (joinFailCallback != null) joinFailCallback(this, auth ? protocol.client.ErrorType.auth : protocol.client.ErrorType.cancel,
						auth ? protocol.client.ErrorCode.NotAuthorized : protocol.client.ErrorCode.ItemNotFound);
					break;
				case "groupchat":
					if (receivedMessageCallback != null) receivedMessageCallback(this, (string)obj["from"], (string)obj["body"]);
					break;
				case "kick":
				case "left":
					joined = false;
					client.rooms.Remove(config.roomName);
					if (kind == "kick") { if (beKickCallback != null) beKickCallback(this, (string)obj["reason"]); }
					else if (leaveCallback != null) leaveCallback(this);
					break;
			}
		}
	}
}
