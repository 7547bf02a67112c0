// Stand-in of the platform's servers: the web services (POST {WebUrl}/{ServiceName}, reply = the HallData envelope
// {result, message, page, total, totalPage, data}; data fields named as the client's data classes in src/UserData.cs).
// A game's server is not rebuilt. Users, rooms, seats, gifts, goods, titles, records... are held in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
	public partial class ServerHost
	{
		private class User
		{
			public int userid, gold = 1000, diamond = 100, meili, level = 1, exp, sex, logintype, games;
			public string account, password, nickname, iconurl = "", phonenum = "", title = "";
			public readonly Dictionary<int, JsonObject> stats = new Dictionary<int, JsonObject>();
			public readonly Dictionary<int, int> goods = new Dictionary<int, int>();
			public readonly HashSet<int> worn = new HashSet<int>();
			public readonly HashSet<int> honors = new HashSet<int> { 1 };
			public readonly HashSet<int> awarded = new HashSet<int>();
			public readonly List<int> recent = new List<int>();
		}

		private class Record { public int id, gameid; public long time; public JsonArray players; public List<string> replay; }

		private readonly List<Record> records = new List<Record>();
		private readonly Dictionary<string, string> smsCodes = new Dictionary<string, string>();
		private readonly HashSet<string> checkedPhones = new HashSet<string>();   // phones whose code CheckCode passed
		private readonly Dictionary<int, JsonObject> orders = new Dictionary<int, JsonObject>();
		private readonly Dictionary<int, JsonObject> invites = new Dictionary<int, JsonObject>();
		private readonly Dictionary<int, Dictionary<int, int>> votes = new Dictionary<int, Dictionary<int, int>>();
		private readonly Random random = new Random();

		// the platform's catalogue: games (min, optimum, max players, unlock price in gold and diamonds: 0 = free), gifts, goods,
		// charge items, titles, achievements
		private static readonly (int id, string ch, string en, int min, int best, int max, int diff, int gold, int stone)[] Games =
		{
			(1, "卡卡颂", "Carcassonne", 2, 4, 5, 1, 0, 0), (2, "马尼拉", "Manila", 3, 4, 5, 2, 0, 0),
			(3, "石头计划", "Stones", 2, 3, 4, 2, 0, 0), (4, "开罗", "Bricks", 2, 3, 4, 1, 0, 0),
			(5, "杰克先生", "MrJack", 2, 2, 2, 3, 800, 80), (6, "璇玑城", "Duel", 2, 2, 2, 3, 0, 0),
		};
		private static readonly (int id, string title, int meili, int diamond, int gold)[] Gifts =
			{ (1, "鲜花", 1, 0, 10), (2, "蛋糕", 5, 0, 50), (3, "钻戒", 20, 10, 0), (4, "跑车", 100, 50, 0) };
		private static readonly (int id, string name, int gold, int diamond)[] Goods =
			{ (1, "绅士礼帽", 200, 0), (2, "侦探斗篷", 0, 20), (3, "皇家王冠", 0, 100) };
		private static readonly (int id, string title, int money, int diamond)[] Charges =
			{ (1, "60钻石", 6, 60), (2, "300钻石", 30, 300), (3, "980钻石", 98, 980) };
		private static readonly string[] Titles = { "", "新手玩家", "桌游达人", "百战老兵" };
		private static readonly (int id, string name, string desc, int ask, int gold, int honor)[] Achievements =
			{ (1, "初来乍到", "注册成为玩家", 1, 100, 2), (2, "身经百战", "完成10局游戏", 10, 500, 3) };
		private const int StoneExGoldRate = 10, SendTrumpetCost = 10, KickUserCost = 10, ChangeNickNameCost = 60, ChangeIconCost = 0,
			CreateRoomNoPwdCost = 0, CreateRoomPwdCost = 10, ShareRewardGold = 20, BuyRecordDiamondCost = 1, InviteCoolDown = 60;

		private JsonObject Serve(string service, JsonObject p)
		{
			lock (gate)
			{
				User u;
				users.TryGetValue(I(p, "userid", I(p, "userId")), out u);
				int gameid = I(p, "gameid", 1);
				Room room = null;
				if (p["roomid"] != null) rooms.TryGetValue(I(p, "roomid"), out room);
				switch (service)
				{
					case "push":
						return PushService(p);
					case "GetSysConfigService":
						return Ok(new JsonObject { ["version"] = 1, ["trumpetServer"] = Host, ["trumpetPort"] = XmppPort, ["changeNickNameCost"] = ChangeNickNameCost,
							["changeIconCost"] = ChangeIconCost, ["createRoomNoPwdCost"] = CreateRoomNoPwdCost, ["createRoomPwdCost"] = CreateRoomPwdCost,
							["sendTrumpetCost"] = SendTrumpetCost, ["kickUserCost"] = KickUserCost, ["stoneExGoldRate"] = StoneExGoldRate, ["isOpenGame"] = true,
							["notification"] = "欢迎来到桌游世界，文明游戏，快乐对局！", ["officialWebsite"] = WebUrl, ["shareRewardGold"] = ShareRewardGold });
					case "LoginService":
					{
						string account = S(p, "username");
						User found = users.Values.FirstOrDefault(x => x.account == account);
						int logintype = I(p, "logintype", 1);
						if (found == null && logintype != 1) found = NewUser(account, S(p, "password").ToLowerInvariant(), "", logintype);
						if (found == null) return Reply(1, "账号不存在");
						if (logintype == 1 && !string.Equals(found.password, S(p, "password"), StringComparison.OrdinalIgnoreCase)) return Reply(2, "密码错误");
						JsonObject login = UserJson(found);
						// the first invitation not yet answered comes with the login (the client's pushData)
						JsonObject inv = invites.Values.Where(x => (int)x["toid"] == found.userid && (int)x["invitestate"] == 0).OrderBy(x => (int)x["inviteid"]).FirstOrDefault();
						if (inv != null)
							login["pushData"] = new JsonObject { ["pushtype"] = "1", ["inviteid"] = S(inv, "inviteid"), ["fromid"] = S(inv, "fromid"), ["fromnick"] = S(inv, "fromnick"),
								["gameid"] = S(inv, "gameid"), ["gamename"] = S(inv, "gamename"), ["roomid"] = S(inv, "roomid"), ["roomname"] = S(inv, "roomname"),
								["password"] = S(inv, "password"), ["invitetype"] = S(inv, "invitetype") };
						return Ok(login);
					}
					case "RegisterService":
					{
						string account = S(p, "username");
						// a QQ / WeChat account that LoginService made on its first login gets its nickname here
						User third = users.Values.FirstOrDefault(x => x.account == account && x.logintype != 1 && x.nickname == "");
						if (third != null) { third.nickname = S(p, "nickname"); return Ok(UserJson(third)); }
						if (account == "" || users.Values.Any(x => x.account == account)) return Reply(1, "账号已存在");
						if (users.Values.Any(x => x.nickname == S(p, "nickname"))) return Reply(2, "昵称已存在");
						User nu = NewUser(account, S(p, "password").ToLowerInvariant(), S(p, "nickname"), I(p, "logintype", 1));
						nu.sex = I(p, "sex");
						// the account is the phone number whose SMS code was checked: it is bound (the password can be found by it)
						if (checkedPhones.Remove(account) && !users.Values.Any(x => x.phonenum == account)) nu.phonenum = account;
						return Ok(UserJson(nu));
					}
					case "SendCode": case "SendForgetCode": case "SendBindPhone":
					{
						string phone = S(p, "phonenum");
						bool known = users.Values.Any(x => x.phonenum == phone);
						if (service == "SendForgetCode" && !known) return Reply(1, "该手机号未绑定账号");
						if (service == "SendBindPhone" && known) return Reply(1, "该手机号已绑定");
						string code = random.Next(100000, 1000000).ToString();
						smsCodes[phone] = code;
						Output("SMS " + phone + " code " + code);
						return Ok();
					}
					case "CheckCode":
						if (!CodeOk(S(p, "phonenum"), S(p, "code"))) return Reply(1, "验证码错误");
						checkedPhones.Add(S(p, "phonenum"));
						return Ok();
					case "ForgetPwdService":
					{
						User pu = users.Values.FirstOrDefault(x => x.phonenum == S(p, "phonenum") && x.phonenum != "");
						if (pu == null) return Reply(1, "该手机号未绑定账号");
						if (!CodeOk(S(p, "phonenum"), S(p, "checkcode"))) return Reply(2, "验证码错误");
						pu.password = S(p, "newpwd").ToLowerInvariant();
						return Ok();
					}
					case "encyclopaedia/GetBoardGamesInfo":
					{
						int page = Math.Max(1, I(p, "page", 1)), limit = Math.Max(1, I(p, "limit", 15));
						JsonArray content = new JsonArray(Games.Skip((page - 1) * limit).Take(limit).Select(g => (JsonNode)GameJson(g.id, u)).ToArray());
						return Paged(new JsonObject { ["page"] = page, ["content"] = content }, page, limit, Games.Length);
					}
					case "encyclopaedia/GetBoardGameInner": case "encyclopaedia/GetBoardGameInfo":
						return Games.Any(g => g.id == I(p, "boardGameId")) ? Ok(GameJson(I(p, "boardGameId"), u)) : Reply(1, "游戏不存在");
					case "encyclopaedia/GetGameUnlockCost":
					{
						var g = Games.FirstOrDefault(x => x.id == I(p, "boardGameId"));
						if (g.id == 0) return Reply(1, "游戏不存在");
						return Ok(new JsonObject { ["discountcontent"] = "", ["discountexpire"] = "", ["discountstart"] = "", ["gameid"] = g.id,
							["golddiscount"] = 1.0, ["goldprice"] = g.gold, ["stonediscount"] = 1.0, ["stoneprice"] = g.stone });
					}
				}
				if (u == null) return Reply(100, "请先登录");
				switch (service)
				{
					case "encyclopaedia/CheckGameUnlocked":
						return Ok(new JsonObject { ["gameid"] = I(p, "boardGameId"), ["unlocked"] = (bool)Stat(u, I(p, "boardGameId"))["unlocked"] });
					case "encyclopaedia/RecommendBoardGame":
					{
						int id = I(p, "boardGameId");
						if (!votes.ContainsKey(id)) votes[id] = new Dictionary<int, int>();
						votes[id][u.userid] = I(p, "recommend");
						return Ok(GameJson(id, u));
					}
					case "QueryUserInfoService":
					{
						User t;
						return users.TryGetValue(I(p, "targetuserid", u.userid), out t) ? Ok(UserJson(t)) : Reply(1, "用户不存在");
					}
					case "ModifyNicknameService":
						if (users.Values.Any(x => x.nickname == S(p, "nickname") && x != u)) return Reply(1, "昵称已存在");
						if (!Pay(u, 0, ChangeNickNameCost)) return Reply(4, "钻石不足");
						u.nickname = S(p, "nickname");
						return Ok(UserJson(u));
					case "ModifyIconService":
						if (!Pay(u, ChangeIconCost, 0)) return Reply(4, "金币不足");
						u.iconurl = S(p, "iconurl");
						return Ok(UserJson(u));
					case "ModifyPwdService":
						if (!string.Equals(u.password, S(p, "oldpwd"), StringComparison.OrdinalIgnoreCase)) return Reply(1, "原密码错误");
						u.password = S(p, "newpwd").ToLowerInvariant();
						return Ok();
					case "BindPhonenumService":
						if (!CodeOk(S(p, "phonenum"), S(p, "checkcode"))) return Reply(1, "验证码错误");
						u.phonenum = S(p, "phonenum");
						return Ok(UserJson(u));
					case "SendLouderService":
						if (!Pay(u, 0, SendTrumpetCost)) return Reply(4, "钻石不足");
						Announce(u.nickname, S(p, "message"));
						return Ok(UserJson(u));
					case "ChangeActiveService":
						return Ok();
					case "ShareRewardService":
						u.gold += ShareRewardGold;
						return Ok(UserJson(u));
					case "StoneToGoldExchangeService":
						if (I(p, "stonenum") <= 0 || !Pay(u, 0, I(p, "stonenum"))) return Reply(4, "钻石不足");
						u.gold += I(p, "stonenum") * StoneExGoldRate;
						return Ok(UserJson(u));

					// rooms
					case "GetRoomListService":
					{
						int page = Math.Max(1, I(p, "page", 1)), limit = Math.Max(1, I(p, "limit", 18));
						List<Room> list = rooms.Values.Where(r => r.gameid == gameid && r.maxNum > 1).OrderBy(r => r.id).ToList();
						return Paged(new JsonArray(list.Skip((page - 1) * limit).Take(limit).Select(r => (JsonNode)RoomItemJson(r)).ToArray()), page, limit, list.Count);
					}
					case "CreateRoomService":
					{
						bool pwd = S(p, "password") != "";
						if (!Pay(u, pwd ? CreateRoomPwdCost : CreateRoomNoPwdCost, 0)) return Reply(4, "金币不足");
						var g = Game(gameid);
						Room r = new Room { id = nextRoomId++, gameid = gameid, title = S(p, "title"), password = S(p, "password"), hostid = u.userid,
							maxNum = Math.Max(1, Math.Min(I(p, "maxnum", g.max), g.max)), timeOut = I(p, "timeout"), gameMode = I(p, "gamemode") };
						rooms[r.id] = r;
						Enter(u, r);
						return Ok(RoomJson(r, u));
					}
					case "FastJoinRoomService":
					{
						Room r = RoomOf(u.userid);
						if (r == null || r.gameid != gameid)
							r = rooms.Values.Where(x => x.gameid == gameid && x.status == 0 && x.password == "" && x.Seated().Count() < x.maxNum && x.maxNum > 1)
								.OrderByDescending(x => x.Seated().Count()).FirstOrDefault();
						if (r == null)
						{
							r = new Room { id = nextRoomId++, gameid = gameid, title = u.nickname + "的房间", hostid = u.userid, maxNum = Game(gameid).max, timeOut = 60 };
							rooms[r.id] = r;
						}
						Enter(u, r);
						return Ok(RoomJson(r, u));
					}
					case "JoinRoomService":
						if (room == null) return Reply(1, "房间不存在");
						if (room.Find(u.userid) == null && room.password != "" && room.password != S(p, "password")) return Reply(2, "房间密码错误");
						Enter(u, room);
						return Ok(RoomJson(room, u));
					case "CheckUserInRoomService":
					case "GetUserRoomInfoService":
					{
						Room r = RoomOf(I(p, "targetuserid", u.userid));
						if (r == null) return service == "CheckUserInRoomService" ? Ok() : Reply(1, "该玩家不在房间中");
						return Ok(RoomJson(r, u));
					}
					case "SeatService":
					{
						Member m = room != null ? room.Find(u.userid) : null;
						if (m == null) return Reply(1, "不在房间中");
						if (room.status != 0) return Reply(2, "游戏已开始");
						if (B(p, "isseat") && m.seat < 0)
						{
							int seat = FreeSeat(room);
							if (seat < 0) return Reply(3, "没有空座位");
							m.seat = seat;
						}
						else if (!B(p, "isseat")) { m.seat = -1; m.ready = false; }
						Roster(room);
						return Ok();
					}
					case "ReadyService":
					{
						Member m = room != null ? room.Find(u.userid) : null;
						if (m == null || m.seat < 0) return Reply(1, "未上座，无法准备");
						if (room.status != 0) return Reply(2, "游戏已开始");
						m.ready = B(p, "isready");
						Relay(room, "server", Envelope(102, new JsonObject { ["userid"] = u.userid, ["isready"] = m.ready }.ToJsonString(Json), true));
						List<Member> seated = room.Seated().ToList();
						if (seated.All(x => x.ready) && seated.Count >= Math.Min(Game(room.gameid).min, room.maxNum))
						{
							room.status = 1;
							room.logStart = room.log.Count;
							foreach (Member x in seated) foreach (Member y in seated) if (x != y && !x.user.recent.Contains(y.user.userid)) x.user.recent.Add(y.user.userid);
							Relay(room, "server", Envelope(105, new JsonObject { ["roomid"] = room.id }.ToJsonString(Json), true));
						}
						return Ok();
					}
					case "GetLookerListService":
						if (room == null) return Reply(1, "房间不存在");
						return Ok(new JsonArray(room.members.Where(m => m.seat < 0).Select(m => (JsonNode)new JsonObject { ["userid"] = m.user.userid,
							["iconurl"] = m.user.iconurl, ["nickname"] = m.user.nickname }).ToArray()));
					case "KickUserService":
					{
						Member m = room != null ? room.Find(I(p, "kickuserid")) : null;
						if (m == null) return Reply(1, "该玩家不在房间中");
						if (room.hostid != u.userid) return Reply(2, "只有房主可以踢人");
						if (room.status != 0) return Reply(3, "游戏已开始");
						if (!Pay(u, KickUserCost, 0)) return Reply(4, "金币不足");
						Relay(room, "server", Envelope(103, new JsonObject { ["userid"] = m.user.userid }.ToJsonString(Json), true));
						room.members.Remove(m);
						AfterChange(room);
						return Ok(UserJson(u));
					}
					case "UserSpeakService":
						if (room == null) return Reply(1, "房间不存在");
						room.speaker = B(p, "status") ? u.userid : (room.speaker == u.userid ? -1 : room.speaker);
						Relay(room, "server", Envelope(106, new JsonObject { ["userid"] = u.userid, ["status"] = B(p, "status") }.ToJsonString(Json), true));
						return Ok();
					case "InviteUserService": case "InviteRecentService":
					{
						IEnumerable<int> targets = service == "InviteRecentService" ? u.recent
							: S(p, "targetuserids").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(x => int.TryParse(x.Trim(), out int t) ? t : 0);
						JsonArray ids = new JsonArray();
						foreach (int t in targets.Where(users.ContainsKey).ToList())
						{
							int id = nextInviteId++;
							invites[id] = new JsonObject { ["inviteid"] = id, ["fromid"] = u.userid, ["fromnick"] = u.nickname, ["toid"] = t, ["roomid"] = I(p, "roomid"),
								["gameid"] = room != null ? room.gameid : gameid, ["gamename"] = Game(room != null ? room.gameid : gameid).ch, ["roomname"] = room != null ? room.title : S(p, "roomname"),
								["password"] = S(p, "password"), ["invitetype"] = I(p, "invitetype", 1), ["invitestate"] = 0 };
							ids.Add(id);
						}
						return Ok(new JsonObject { ["inviteids"] = ids, ["cooldown"] = InviteCoolDown });
					}
					case "UpdateInviteStateService":
					{
						JsonObject inv;
						if (!invites.TryGetValue(I(p, "inviteid"), out inv)) return Reply(1, "邀请不存在");
						inv["invitestate"] = I(p, "invitestate");
						return Ok();
					}
					case "QueryRecentOnlineUsers":
						return Ok(new JsonArray(u.recent.Where(users.ContainsKey).Select(id =>
						{
							User t = users[id];
							JsonObject b = Stat(t, gameid).DeepClone().AsObject();
							b["gold"] = t.gold; b["stone"] = t.diamond; b["meili"] = t.meili; b["phonenum"] = t.phonenum; b["iconurl"] = t.iconurl; b["nickname"] = t.nickname;
							return (JsonNode)b;
						}).ToArray()));

					// gifts, goods, charge
					case "GetGiftListService":
						return Ok(new JsonArray(Gifts.Select(g => (JsonNode)new JsonObject { ["id"] = g.id, ["title"] = g.title, ["info"] = "魅力+" + g.meili,
							["iconUrl"] = "", ["meili"] = g.meili, ["diamond"] = g.diamond, ["gold"] = g.gold }).ToArray()));
					case "SendGiftService":
					{
						var g = Gifts.FirstOrDefault(x => x.id == I(p, "giftid"));
						User t;
						if (g.id == 0 || !users.TryGetValue(I(p, "targetuserid"), out t)) return Reply(1, "礼物或玩家不存在");
						if (!Pay(u, g.gold, g.diamond)) return Reply(4, g.diamond > 0 ? "钻石不足" : "金币不足");
						t.meili += g.meili;
						Room r = room ?? RoomOf(u.userid);
						if (r != null) Relay(r, "server", Envelope(107, new JsonObject { ["userid"] = u.userid, ["targetuserid"] = t.userid, ["giftid"] = g.id }.ToJsonString(Json), true));
						return Ok(UserJson(u));
					}
					case "GetGoodsListService":
						return Ok(new JsonArray(Goods.Select(g => (JsonNode)GoodsJson(g.id, u, false)).ToArray()));
					case "GetMyGoodsListService":
						return Ok(new JsonArray(u.goods.Keys.OrderBy(x => x).Select(id => (JsonNode)GoodsJson(id, u, true)).ToArray()));
					case "BuyGoodsService":
					{
						var g = Goods.FirstOrDefault(x => x.id == I(p, "goodsid"));
						int n = Math.Max(1, I(p, "goodsnum", 1));
						if (g.id == 0) return Reply(1, "商品不存在");
						if (!Pay(u, g.gold * n, g.diamond * n)) return Reply(4, g.diamond > 0 ? "钻石不足" : "金币不足");
						u.goods[g.id] = (u.goods.TryGetValue(g.id, out int had) ? had : 0) + n;
						return Ok(UserJson(u));
					}
					case "UpdateGoodsUseService":
						if (!u.goods.ContainsKey(I(p, "goodsid"))) return Reply(1, "未拥有该商品");
						u.worn.Clear();
						if (B(p, "isused")) u.worn.Add(I(p, "goodsid"));
						return Ok(UserJson(u));
					case "GetChargeInfoService":
						return Ok(new JsonArray(Charges.Select(c => (JsonNode)new JsonObject { ["id"] = c.id, ["title"] = c.title, ["iconUrl"] = "",
							["costMoney"] = c.money, ["diamondNum"] = c.diamond }).ToArray()));
					case "CreatePayOrderService":
					{
						var c = Charges.FirstOrDefault(x => x.id == I(p, "chargeid"));
						if (c.id == 0 || c.money != I(p, "paymoney")) return Reply(1, "充值项目错误");
						int id = nextOrderId++;
						JsonObject order = new JsonObject { ["orderid"] = id, ["paytype"] = I(p, "paytype"), ["chargeid"] = c.id, ["paymoney"] = c.money, ["paystatus"] = 0,
							["orderString"] = "orderid=" + id + "&chargeid=" + c.id + "&paytype=" + I(p, "paytype") + "&paymoney=" + c.money };
						orders[id] = order;
						return Ok(order.DeepClone());
					}
					case "BuyGameService":
					{
						var g = Game(I(p, "gamelaunchid"));
						JsonObject s = Stat(u, g.id);
						int buytype = I(p, "buytype", 1);
						if (!(bool)s["unlocked"] && !Pay(u, buytype == 1 ? g.gold : 0, buytype == 1 ? 0 : g.stone)) return Reply(4, buytype == 1 ? "金币不足" : "钻石不足");
						bool was = (bool)s["unlocked"];
						s["unlocked"] = true;
						return Ok(new JsonObject { ["gameid"] = g.id, ["gamename"] = g.ch, ["butype"] = buytype, ["stoneprice"] = g.stone, ["goldprice"] = g.gold,
							["stonediscount"] = 1.0, ["golddiscount"] = 1.0, ["stonecost"] = was || buytype == 1 ? 0 : g.stone, ["goldcost"] = was || buytype != 1 ? 0 : g.gold,
							["stone"] = u.diamond, ["gold"] = u.gold });
					}

					// records, ranks, titles, achievements
					case "GetUserGameRecordService":
					{
						int page = Math.Max(1, I(p, "page", 1)), limit = Math.Max(1, I(p, "limit", 10));
						List<Record> mine = records.Where(r => r.players.Any(x => (int)x["userid"] == u.userid)).OrderByDescending(r => r.id).ToList();
						return Paged(new JsonArray(mine.Skip((page - 1) * limit).Take(limit).Select(r => (JsonNode)new JsonObject { ["dateTime"] = r.time, ["recordID"] = r.id,
							["recordUrl"] = "", ["isOwn"] = true, ["gameid"] = r.gameid, ["recordPlayerList"] = r.players.DeepClone() }).ToArray()), page, limit, mine.Count);
					}
					case "GetGameCostItems":
						return Ok(new JsonObject { ["buyRecordDiamondCost"] = BuyRecordDiamondCost });
					case "BuyGameReport":
					{
						Record rec = records.FirstOrDefault(r => r.id == I(p, "recordid"));
						if (rec == null) return Reply(1, "战绩不存在");
						if (!Pay(u, 0, BuyRecordDiamondCost)) return Reply(4, "钻石不足");
						return Ok(new JsonArray(rec.replay.Select(x => (JsonNode)x).ToArray()));
					}
					case "GetGameSortedListService":
					{
						int sort = I(p, "sorttype");
						Func<User, int> value = sort == 1 ? x => x.meili : sort == 2 ? x => (int)Stat(x, gameid)["score"] : x => (int)Stat(x, gameid)["standings"];
						return Ok(new JsonArray(users.Values.OrderByDescending(value).ThenBy(x => x.userid).Take(50).Select(x => (JsonNode)new JsonObject {
							["userid"] = x.userid, ["nickname"] = x.nickname, ["iconUrl"] = x.iconurl, ["value"] = value(x) }).ToArray()));
					}
					case "GetAllUserHonor":
						return Ok(new JsonArray(u.honors.OrderBy(x => x).Select(id => (JsonNode)new JsonObject { ["title"] = Titles[id], ["id"] = id }).ToArray()));
					case "ActiveUserHonor":
					{
						int id = Math.Max(0, I(p, "honorid"));   // -1: no title
						if (id != 0 && !u.honors.Contains(id)) return Reply(1, "未获得该头衔");
						u.title = Titles[id];
						return Ok(new JsonObject { ["title"] = u.title, ["id"] = id });
					}
					case "GetAllUserAchievement":
						return Ok(new JsonArray(Achievements.Select(a => (JsonNode)AchievementJson(a.id, u)).ToArray()));
					case "ActiveAchievement":
					{
						var a = Achievements.FirstOrDefault(x => x.id == I(p, "achievementid"));
						if (a.id == 0) return Reply(1, "成就不存在");
						if (Progress(a.id, u) < a.ask) return Reply(2, "成就未完成");
						if (!u.awarded.Add(a.id)) return Reply(3, "奖励已领取");
						u.gold += a.gold;
						u.honors.Add(a.honor);
						return Ok(UserJson(u));
					}
				}
				return Reply(404, "未知服务 " + service);
			}
		}

		#region state helpers

		private User NewUser(string account, string md5, string nickname, int logintype)
		{
			User u = new User { userid = nextUserId++, account = account, password = md5, nickname = nickname, logintype = logintype };
			users[u.userid] = u;
			return u;
		}

		private Room RoomOf(int userid)
		{
			return rooms.Values.FirstOrDefault(r => r.Find(userid) != null);
		}

		// the user joins a room (leaving a waiting room it was in): seated on the first free seat, else a looker
		private Member Enter(User u, Room r)
		{
			foreach (Room old in rooms.Values.Where(x => x != r && x.status == 0 && x.Find(u.userid) != null).ToList())
			{
				old.members.Remove(old.Find(u.userid));
				AfterChange(old);
			}
			Member m = r.Find(u.userid);
			if (m == null)
			{
				m = new Member { user = u, seat = r.status == 0 ? FreeSeat(r) : -1 };
				r.members.Add(m);
				Roster(r);
			}
			return m;
		}

		private static int FreeSeat(Room r)
		{
			for (int i = 0; i < r.maxNum; i++) if (!r.members.Any(m => m.seat == i)) return i;
			return -1;
		}

		private static (int id, string ch, string en, int min, int best, int max, int diff, int gold, int stone) Game(int id)
		{
			return Games.FirstOrDefault(g => g.id == id).id != 0 ? Games.First(g => g.id == id) : Games[0];
		}

		private static bool Pay(User u, int gold, int diamond)
		{
			if (u.gold < gold || u.diamond < diamond) return false;
			u.gold -= gold;
			u.diamond -= diamond;
			return true;
		}

		private bool CodeOk(string phone, string code)
		{
			return phone != "" && smsCodes.TryGetValue(phone, out string c) && c == code;
		}

		private int Progress(int achievement, User u) { return achievement == 1 ? 1 : u.games; }

		private List<string> WornUrls(User u) { return u.worn.Select(id => GoodsUrl(id)).ToList(); }

		// a goods' picture (or its icon) on this server's web URL: a blank placeholder is served there
		private string GoodsUrl(int id, string kind = "") { return WebUrl + "/goods/" + kind + id + ".png"; }

		#endregion

		#region reply data (field names as the client's data classes)

		private JsonObject Stat(User u, int gameid)
		{
			JsonObject s;
			if (!u.stats.TryGetValue(gameid, out s))
			{
				s = new JsonObject { ["gameid"] = gameid, ["userid"] = u.userid, ["gamename"] = Game(gameid).ch, ["gameiconurl"] = "", ["score"] = 0, ["exp"] = 0,
					["level"] = 1, ["totalbout"] = 0, ["winbout"] = 0, ["losebout"] = 0, ["escapebout"] = 0, ["standings"] = 1000, ["unlocked"] = Game(gameid).gold == 0 };
				u.stats[gameid] = s;
			}
			return s;
		}

		private JsonObject UserJson(User u)
		{
			JsonArray stats = new JsonArray(Games.Select(g => Stat(u, g.id).DeepClone()).ToArray());
			return new JsonObject { ["userid"] = u.userid, ["nickname"] = u.nickname, ["title"] = u.title, ["iconurl"] = u.iconurl, ["phonenum"] = u.phonenum,
				["gold"] = u.gold, ["diamond"] = u.diamond, ["stone"] = u.diamond, ["meili"] = u.meili, ["level"] = u.level, ["exp"] = u.exp, ["sex"] = u.sex,
				["total_game_number"] = u.games, ["win_game_num"] = stats.Sum(s => (int)s["winbout"]), ["lose_game_num"] = stats.Sum(s => (int)s["losebout"]),
				["leave_game_num"] = stats.Sum(s => (int)s["escapebout"]), ["wearedUrlList"] = new JsonArray(WornUrls(u).Select(x => (JsonNode)x).ToArray()),
				["gamedataList"] = stats, ["gamedatas"] = stats.DeepClone(),
				["goods"] = new JsonArray(u.goods.Keys.OrderBy(x => x).Select(id => (JsonNode)GoodsJson(id, u, true)).ToArray()) };
		}

		private JsonObject RoomItemJson(Room r)
		{
			return new JsonObject { ["roomid"] = r.id, ["nowNum"] = r.Seated().Count(), ["maxNum"] = r.maxNum, ["gameMode"] = r.gameMode, ["timeOut"] = r.timeOut,
				["status"] = r.status, ["title"] = r.title, ["password"] = r.password };
		}

		private JsonObject RoomJson(Room r, User u)
		{
			JsonObject o = RoomItemJson(r);
			o["gameid"] = r.gameid;
			o["port"] = XmppPort;
			o["chatid"] = r.id.ToString();
			o["host"] = Host;
			o["domain"] = "standin";
			o["nickName"] = "user_" + u.userid;
			o["chatService"] = "conference.standin";
			o["rtmpServer"] = "rtmp://" + Host + "/live";   // nothing listens there: voice is not supported on PC
			return o;
		}

		private JsonObject GameJson(int id, User u)
		{
			var g = Game(id);
			Dictionary<int, int> v = votes.TryGetValue(id, out v) ? v : new Dictionary<int, int>();
			int mine = u != null && v.ContainsKey(u.userid) ? v[u.userid] : 0;
			return new JsonObject { ["gameRanking"] = g.id, ["recommendStatus"] = mine, ["recommendNum"] = v.Values.Count(x => x == 1), ["unRecommendNum"] = v.Values.Count(x => x == 2),
				["gameNameEn"] = g.en, ["gameDescription"] = g.ch, ["gameVideoUrl"] = WebUrl + "/video/" + g.en + ".html?landscape=1", ["gameRuleUrl"] = WebUrl + "/rules/" + g.en + ".png", ["id"] = g.id,
				["gameLaunchId"] = g.id, ["gameNameCh"] = g.ch, ["gameMinPlayer"] = g.min, ["gameOptimumPlayer"] = g.best, ["gameMaxPlayer"] = g.max,
				["gameMinDuration"] = 20, ["gameMaxDuration"] = 60, ["gameGrade"] = 8.0, ["gameDifficultyIndex"] = g.diff, ["commentNum"] = 0, ["gameIcon"] = "",
				["gameCover"] = "", ["gameIntro"] = g.ch, ["gameOnlineNum"] = conns.Count(c => c.rooms.Any(r => r.gameid == id)), ["gameBelongType"] = 2,
				["unLocked"] = u == null || (bool)Stat(u, id)["unlocked"] };
		}

		private JsonObject GoodsJson(int id, User u, bool mine)
		{
			var g = Goods.First(x => x.id == id);
			return new JsonObject { ["id"] = g.id, ["classid"] = 1, ["goodsname"] = g.name, ["goodsdec"] = g.name, ["goodstype"] = 1, ["iconurl"] = GoodsUrl(g.id, "icon"), ["userurl"] = GoodsUrl(g.id),
				["gameurl"] = "", ["goldnum"] = g.gold, ["diamondNum"] = g.diamond, ["sex"] = 0, ["canbuy"] = true, ["issingle"] = true, ["keepdays"] = 0,
				["goodsnum"] = mine && u.goods.ContainsKey(id) ? u.goods[id] : 0, ["isweared"] = u.worn.Contains(id) };
		}

		private JsonObject AchievementJson(int id, User u)
		{
			var a = Achievements.First(x => x.id == id);
			return new JsonObject { ["gameid"] = 0, ["achievementid"] = a.id, ["name"] = a.name, ["description"] = a.desc, ["icon"] = "", ["gold"] = a.gold, ["stone"] = 0,
				["meili"] = 0, ["skin"] = "", ["honor"] = Titles[a.honor], ["honorid"] = a.honor, ["asknum"] = a.ask, ["series"] = a.id,
				["nownum"] = Math.Min(a.ask, Progress(a.id, u)), ["isaward"] = u.awarded.Contains(a.id), ["isfinished"] = Progress(a.id, u) >= a.ask };
		}

		private static JsonObject Paged(JsonNode data, int page, int limit, int total)
		{
			JsonObject r = Ok(data);
			r["page"] = page;
			r["total"] = total;
			r["totalPage"] = (total + limit - 1) / limit;
			return r;
		}

		#endregion

		#region parameters

		private static string S(JsonObject p, string key)
		{
			JsonNode n = p[key];
			if (n == null) return "";
			return n.GetValueKind() == JsonValueKind.String ? (string)n : n.ToJsonString(Json);
		}

		private static int I(JsonObject p, string key, int def = 0)
		{
			string s = S(p, key);
			if (int.TryParse(s, out int i)) return i;
			if (double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d)) return (int)d;
			return s == "true" ? 1 : s == "false" ? 0 : def;
		}

		private static bool B(JsonObject p, string key)
		{
			string s = S(p, key).ToLowerInvariant();
			return s == "true" || s == "1";
		}

		public static string Md5(string text)
		{
			return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
		}

		#endregion
	}
}
