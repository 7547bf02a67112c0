// Stand-in of the platform's servers: the console program. `dotnet run --project stubs/Server -- --web 5080 --xmpp 5222`
// prints the web URL, then reads commands; a game's server is not rebuilt, a tester plays its part with `push`.
// HTTP POST {WebUrl}/push {roomid, code, body} does the same as the push command.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
	public static class Program
	{
		internal const string Help = "commands: push ROOMID CODE BODYJSON | rooms | users | adduser ACCOUNT PASSWORD NICKNAME | enter USERID ROOMID | leave USERID"
			+ " | ready USERID [false] | say USERID CODE BODYJSON | louder TEXT | drop USERID | kick ROOMID USERID | end ROOMID [WINNERID...] [USERID:SCORE...] | log ROOMID | quit";

		public static void Main(string[] args)
		{
			int web = 0, xmpp = 0;
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--web") web = int.Parse(args[i + 1]);
				if (args[i] == "--xmpp") xmpp = int.Parse(args[i + 1]);
			}
			ServerHost host = new ServerHost(web, xmpp);
			host.Start();
			Console.WriteLine(host.WebUrl);
			Console.WriteLine("xmpp " + ServerHost.Host + ":" + host.XmppPort);
			Console.WriteLine(Help);
			string line;
			while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
			{
				try { string answer = host.Command(line); if (answer != "") Console.WriteLine(answer); }
				catch (Exception e) { Console.WriteLine("error: " + e.Message); }
			}
			// started without a console (in the background): it serves until it is stopped
			if (line == null)
				System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
			host.Stop();
		}
	}

	public partial class ServerHost
	{
		/// <summary>Runs one console command; gives its output.</summary>
		public string Command(string line)
		{
			string[] w = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) return "";
			switch (w[0])
			{
				case "push": Push(int.Parse(w[1]), int.Parse(w[2]), w.Length > 3 ? w[3] : "{}"); return "ok";
				case "say": Say(int.Parse(w[1]), int.Parse(w[2]), w.Length > 3 ? w[3] : "{}"); return "ok";
				case "adduser": return "userid " + AddUser(w[1], w[2], w.Length > 3 ? w[3] : w[1]);
				case "enter": EnterRoom(int.Parse(w[1]), int.Parse(w[2])); return "ok";
				case "leave": LeaveRoom(int.Parse(w[1])); return "ok";
				case "ready": Ready(int.Parse(w[1]), w.Length < 3 || w[2] != "false"); return "ok";
				case "louder": Announce("系统", line.Trim().Substring(6).Trim()); return "ok";
				case "drop": Drop(int.Parse(w[1])); return "ok";
				case "kick": Kick(int.Parse(w[1]), int.Parse(w[2])); return "ok";
				case "end":
				{
					// winners USERID, scores USERID:SCORE
					string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries).Skip(2).ToArray();
					EndGame(int.Parse(w[1]), a.Where(x => x.Contains(':')).ToDictionary(x => int.Parse(x.Split(':')[0]), x => int.Parse(x.Split(':')[1])),
						a.Where(x => !x.Contains(':')).Select(int.Parse).ToArray());
					return "ok";
				}
				case "log": return string.Join("\n", RoomLog(int.Parse(w[1])));
				case "rooms":
					lock (gate)
						return string.Join("\n", rooms.Values.Select(r => r.id + " game " + r.gameid + " \"" + r.title + "\" " + (r.status == 1 ? "playing" : "waiting")
							+ (r.password != "" ? " pwd " + r.password : "") + " seats " + r.Seated().Count() + "/" + r.maxNum + " : "
							+ string.Join(", ", r.members.Select(m => m.user.userid + (m.seat >= 0 ? "@" + m.seat : "(looker)") + (m.ready ? " ready" : "") + (Online(r, m) ? "" : " offline")))));
				case "users":
					lock (gate)
						return string.Join("\n", users.Values.Select(u => u.userid + " " + u.account + " \"" + u.nickname + "\" gold " + u.gold + " diamond " + u.diamond
							+ (conns.Any(c => c.user == u) ? " online" : "")));
			}
			return Program.Help;
		}

		// HTTP POST {WebUrl}/push {roomid, code, body}: body may be JSON text or an object
		private JsonObject PushService(JsonObject p)
		{
			JsonNode body = p["body"];
			string text = body == null ? "{}" : body.GetValueKind() == System.Text.Json.JsonValueKind.String ? (string)body : body.ToJsonString(Json);
			lock (gate) { if (!rooms.ContainsKey(I(p, "roomid"))) return Reply(1, "房间不存在"); }
			Push(I(p, "roomid"), I(p, "code"), text);
			return Ok();
		}
	}
}
