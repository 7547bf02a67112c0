/*
 * Runs the gem board game: setup for each mode, the rules, the turn flow, robot play and server
 * messages. Start picks the mode from GameRuleSetting: single play seats robots, the guide builds
 * a fixed board, and every other mode waits for the server's start message. Clicks on cards, gems,
 * nobles and seats arrive through callbacks set at creation and are gated by the state field;
 * locally a move applies at once, while online most moves are only sent as code 9 and applied when
 * the server's 203 for them arrives. Incoming messages are queued, and each handled message calls
 * InvokeCompleteMessage, some after an animation delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using LitJson;
using DG.Tweening;

namespace Stones
{
	/// <summary>
	/// 石头计划的开局、回合、规则、机器人和联网消息。
	/// 场上的位置：cardGroup 的 child0-2 为三级牌堆，3-14 为展示的12张卡（每级4张，按级排），
	/// 15-20 为六种宝石堆（白 蓝 绿 红 棕 黄金），21 起为贵族。
	/// </summary>
	public partial class StonesGame
	{
		public const int STONES_LIMIT = 10;		//手中宝石上限
		public const int WANTED_LIMIT = 3;		//预定卡上限

		public GameObject view_chooseNoble;		//选择贵族界面
		public GameObject view_gameOver;		//结算界面（GameResult）
		public GameObject view_cardOperate;		//选卡后的操作：child0 购买，child1 预定
		public GameObject view_wanted;			//自己预定的卡
		public GameObject cardGroup;			//场上各位置
		public GameObject stonesLayer;			//场上的卡、贵族、宝石所在层
		public GameObject playersLayer;			//玩家所在层
		public GameObject label_stonesNum;		//自己的宝石数 “n/10”
		public GameObject gameObject_whiteNum;	//自己各颜色的宝石数：child0 数量，child1 退回箭头
		public GameObject gameObject_blueNum;
		public GameObject gameObject_greenNum;
		public GameObject gameObject_redNum;
		public GameObject gameObject_brownNum;
		public GameObject gameObject_goldNum;
		public GameObject btn_sure;				//确认拿宝石
		public GameObject view_sendGift;		//送礼
		public GameObject Prefab_card;
		public GameObject Prefab_noble;
		public GameObject[] Prefab_stones;		//6种宝石
		public GameObject[] playerViews;		//4个玩家位置
		public AlvaraAudioPlayer audioPlayer;	//4 退出/分享，5 继续
		public VoiceController rtmpControl;
		public float AnimationTime = 0.3f;
		public float AnimationTime_openChooseBox = 0.2f;

		/// <summary>
		/// Gates every input handler: clicks act only in SelfTurn, and ReturnStone acts only in
		/// ReturnStones.
		/// </summary>
		private GameState state = GameState.Idle;
		private List<GameObject> nobles_choose;
		private GameObject me;
		/// <summary>
		/// Holds only the active seats, indexed by seat number, as set up by InitPlayers.
		/// </summary>
		private GameObject[] players = new GameObject[0];
		/// <summary>
		/// Set once a player reaches winScore; locally the game then ends after the last seat in
		/// turn order has played.
		/// </summary>
		private bool oneReach;
		/// <summary>
		/// Seat whose turn it is; advanced by nextTurn locally, and set from message 213 online.
		/// </summary>
		private int index_turn;
		private int firstSeat;
		/// <summary>
		/// Round counter starting at 1, raised when play comes back around to the first seat.
		/// </summary>
		private int stepCount;
		private DateTime dateStart;
		private List<GameObject> level1Cards, level2Cards, level3Cards;
		private List<GameObject> showNobles;
		private List<GameObject> whiteStones, blueStones, greenStones, redStones, brownStones, goldStones;
		/// <summary>
		/// Twelve display slots, with level 1 in 0-3, level 2 in 4-7 and level 3 in 8-11; a null
		/// entry is an empty slot.
		/// </summary>
		private GameObject[] showCards = new GameObject[12];
		private List<GameObject> cards_order = new List<GameObject>();	//自己预定的卡
		/// <summary>
		/// Counts down in Update and is refilled only from the room timeout on message 213.
		/// </summary>
		private float timeNow;			//当前玩家剩余时间
		private Card selectedCard;		//选中的卡
		/// <summary>
		/// Last processed server timestamp; older messages are skipped.
		/// </summary>
		private long timeStamp;

		private void Awake()
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			SysInfo.SetScreenOrientation(ScreenOrientation.LandscapeLeft);
		}

		private void Start()
		{
			// Single and Guide run locally; every other mode, online or history, takes the
			// server-driven path.
			mode = GameRuleSetting.instance().mode;
			switch (mode)
			{
				case GameMode.Single:
					StartSingleGame();
					break;
				case GameMode.Guide:
					StartGuide();
					break;
				default:
					StartOnlineGame();
					break;
			}
		}

		private void OnDestroy()
		{
			// KillAll stops every DOTween tween, not just this board's, so no board tween keeps
			// running once the scene goes.
			DOTween.KillAll();
		}

		private void Update()
		{
			if (timeNow > 0)
			{
				timeNow -= Time.deltaTime;
			}
		}

		#region 规则

		//拿宝石是否合规：最多3个不同颜色各1个，或者同一颜色2个（该堆拿之前至少4个）；不能直接拿黄金。
		//complete 为 true 时还要求拿满：3个不同颜色（场上不足3种时拿完所有颜色）或2个同色
		public static bool CanTakeStones(StonesBean pile, StonesBean take, bool complete)
		{
			// Gold can only come from reserving a card, never from a pick.
			if (take.gold > 0)
			{
				return false;
			}
			int total = 0, kinds = 0, pairs = 0, available = 0;
			for (int c = 0; c < 5; c++)
			{
				int n = take.Get(c);
				// For each color the pick must be 0, 1 or 2, and no more than that pile holds.
				if (n < 0 || n > pile.Get(c) || n > 2)
				{
					return false;
				}
				if (n == 2)
				{
					pairs++;
					// The pile count must be the count before this turn's pick, which is why
					// callers pass PileBeforePull.
					if (pile.Get(c) < 4)
					{
						return false;
					}
				}
				if (n > 0)
				{
					kinds++;
				}
				if (pile.Get(c) > 0)
				{
					available++;
				}
				total += n;
			}
			// A pair can't be mixed with other colors: once a pair is present, the total must be
			// exactly 2.
			if (total > 3 || (pairs > 0 && total != 2))
			{
				return false;
			}
			if (!complete)
			{
				return true;
			}
			// Complete means either one pair, or single stones of distinct colors numbering min(3,
			// colors on the board); e.g. with only blue and green left, one blue plus one green
			// completes while one blue alone does not, and an empty pick never does.
			return pairs == 1 || (kinds == total && kinds == Mathf.Min(3, available) && kinds > 0);
		}

		//购买一张卡要付的宝石：各颜色花费减去同色卡数，不足的用黄金；付不起时返回 null
		public static StonesBean ComputePay(PlayerBean player, CardBean card)
		{
			StonesBean pay = new StonesBean();
			int lack = 0;
			for (int c = 0; c < 5; c++)
			{
				// Owned cards of a color act as permanent discounts; e.g. a red cost of 3 with 1
				// red card needs 2 red.
				int need = Mathf.Max(0, card.Cost(c) - player.Cards(c).Count);
				int use = Mathf.Min(need, player.stones.Get(c));
				pay.Add(c, use);
				// Whatever stones can't cover must come from gold; with 1 red stone in that
				// example lack is 1 and is paid with 1 gold, or the result is null if the player
				// has no gold.
				lack += need - use;
			}
			if (lack > player.stones.gold)
			{
				return null;
			}
			pay.gold = lack;
			return pay;
		}

		//贵族是否来访：各颜色的卡数都达到要求
		public static bool NobleVisits(PlayerBean player, NobleCardBean noble)
		{
			for (int c = 0; c < 5; c++)
			{
				// Only owned cards count toward a noble, never stones in hand.
				if (player.Cards(c).Count < noble.Need(c))
				{
					return false;
				}
			}
			return true;
		}

		public static int CardCount(PlayerBean player)
		{
			int n = 0;
			for (int c = 0; c < 5; c++)
			{
				n += player.Cards(c).Count;
			}
			return n;
		}

		//玩家是否买得起这张卡
		private bool judgeCard(GameObject player, CardBean card)
		{
			// A null card counts as unaffordable.
			return card != null && ComputePay(player.GetComponent<Player>().bean, card) != null;
		}

		#endregion

		#region 开局

		//单机：自己随机座位，其余为机器人；规则由大厅设置（默认两人）
		private void StartSingleGame()
		{
			// Writing the default back lets later reads of GameRuleSetting, such as the win score
			// check, see the same rule.
			GameRule rule = GameRuleSetting.instance().gameRule;
			if (rule == null)
			{
				rule = DataResources.instance().player2Mode;
				GameRuleSetting.instance().gameRule = rule;
			}
			InitPlayers(rule.num);
			// Range with int arguments excludes the upper bound, so meSeat is a valid seat from 0
			// to num-1.
			int meSeat = UnityEngine.Random.Range(0, rule.num);
			for (int i = 0; i < players.Length; i++)
			{
				PlayerBean bean = players[i].GetComponent<Player>().bean;
				bean.seatnum = i;
				if (i == meSeat)
				{
					bean.userid = NetManager.Instance().userData.userid;
					bean.nickname = NetManager.Instance().userData.nickname;
					bean.iconurl = NetManager.Instance().userData.iconurl;
					me = players[i];
				}
				else
				{
					// Each robot gets a distinct userid of 10000 plus its seat.
					bean.userid = 10000 + i;
					bean.nickname = "机器人" + (i + 1) + "号";
				}
				RefreshPlayerView(players[i]);
			}
			List<int> cardIds = new List<int>();
			for (int i = 0; i < DataResources.instance().cards.Count; i++)
			{
				cardIds.Add(i);
			}
			List<int> nobleIds = new List<int>();
			for (int i = 0; i < DataResources.instance().nobles.Count; i++)
			{
				nobleIds.Add(i);
			}
			Shuffle(cardIds);
			Shuffle(nobleIds);
			// Keeps only the first nobleNum shuffled nobles, e.g. 3 for two players.
			nobleIds.RemoveRange(rule.nobleNum, nobleIds.Count - rule.nobleNum);
			InitBoard(rule, cardIds, nobleIds);
			dateStart = DateTime.Now;
			// Seat 0 always opens, whether it holds the user or a robot.
			firstSeat = 0;
			index_turn = 0;
			stepCount = 1;
			ShowToast("游戏开始");
			StartTurn();
		}

		//新手指导：自己已有12分，买下高亮的蓝卡后贵族来访，达到15分结束
		private void StartGuide()
		{
			GameRule rule = DataResources.instance().player2Mode;
			GameRuleSetting.instance().gameRule = rule;
			InitPlayers(2);
			DataResources data = DataResources.instance();
			PlayerBean mine = players[0].GetComponent<Player>().bean;
			mine.seatnum = 0;
			mine.userid = NetManager.Instance().userData.userid;
			mine.nickname = NetManager.Instance().userData.nickname;
			// The fixed cards are given by id; only this first group adds its scores here.
			foreach (int id in new int[] { 16, 78, 79, 81 })
			{
				mine.whiteCards.Add(data.cards[id]);
				mine.score += data.cards[id].score;
			}
			foreach (int id in new int[] { 9, 10, 11 })
			{
				mine.blueCards.Add(data.cards[id]);
			}
			mine.stones.green = 1;
			mine.stones.red = 1;
			mine.stones.brown = 1;
			me = players[0];
			PlayerBean robot = players[1].GetComponent<Player>().bean;
			robot.seatnum = 1;
			robot.userid = 10000;
			robot.nickname = "机器人1号";
			RefreshPlayerView(players[0]);
			RefreshPlayerView(players[1]);
			// The listed ids come first, so within each level they are the first drawn and fill
			// the display; the first level-1 id in this list lands in slot 0, the only card the
			// guide lets the user click.
			List<int> cardIds = new List<int>() { 8, 0, 24, 32, 40, 46, 52, 58, 70, 74, 82, 86 };
			for (int i = 0; i < data.cards.Count; i++)
			{
				// Skips ids that are already listed or owned by the user, so no card exists twice.
				if (!cardIds.Contains(i) && !mine.whiteCards.Contains(data.cards[i]) && !mine.blueCards.Contains(data.cards[i]))
				{
					cardIds.Add(i);
				}
			}
			InitBoard(rule, cardIds, new List<int>() { 2, 0, 5 });
			dateStart = DateTime.Now;
			firstSeat = 0;
			index_turn = 0;
			stepCount = 1;
			if (guideView != null)
			{
				guideView.SetActive(true);
			}
			ShowToast("点击高亮的卡，购买它");
			StartTurn();
		}

		//联网和回放：按房间成员就座，等待服务器开局（201）
		private void StartOnlineGame()
		{
			RoomBean room = GameRuleSetting.instance().room;
			// Falls back to two seats when there is no room or its maxnum is not positive.
			int num = room != null && room.maxnum > 0 ? room.maxnum : 2;
			GameRuleSetting.instance().gameRule = DataResources.instance().GetRule(num);
			InitPlayers(num);
			RefreshOnlineGamePlayers();
			// Stays waiting until message 201 builds the board.
			state = GameState.Wait;
		}

		//启用前 num 个玩家位置
		private void InitPlayers(int num)
		{
			players = new GameObject[num];
			for (int i = 0; i < playerViews.Length; i++)
			{
				playerViews[i].SetActive(i < num);
				if (i < num)
				{
					players[i] = playerViews[i];
					Player playerScript = players[i].GetComponent<Player>();
					playerScript.clickCallBack = ClickPlayer;
					// The turn highlight and the last-round marker start hidden.
					players[i].transform.GetChild(2).gameObject.SetActive(false);
					players[i].transform.GetChild(3).gameObject.SetActive(false);
				}
			}
		}

		//摆放场面：cardIds 为各卡的顺序（每级前4张展示，其余为牌堆），nobleIds 为场上的贵族
		private void InitBoard(GameRule rule, List<int> cardIds, List<int> nobleIds)
		{
			DataResources data = DataResources.instance();
			level1Cards = new List<GameObject>();
			level2Cards = new List<GameObject>();
			level3Cards = new List<GameObject>();
			showCards = new GameObject[12];
			foreach (int id in cardIds)
			{
				CardBean bean = data.cards[id];
				GameObject card = CreateCard(bean);
				card.SetActive(false);
				// Every card starts hidden on its level's deck position, child level-1 of
				// cardGroup, and joins that deck in cardIds order.
				card.transform.localPosition = cardGroup.transform.GetChild(bean.level - 1).localPosition;
				GetDeck(bean.level).Add(card);
			}
			for (int level = 1; level <= 3; level++)
			{
				for (int k = 0; k < 4; k++)
				{
					// Slot is (level-1)*4+k, e.g. level 2 with k 1 is slot 5; passing -1 draws the
					// first card left in that deck.
					DrawCard((level - 1) * 4 + k, -1);
				}
			}
			showNobles = new List<GameObject>();
			for (int i = 0; i < nobleIds.Count; i++)
			{
				GameObject noble = Instantiate(Prefab_noble);
				noble.transform.SetParent(stonesLayer.transform, false);
				noble.transform.localPosition = cardGroup.transform.GetChild(21 + i).localPosition;
				Noble nobleScript = noble.GetComponent<Noble>();
				nobleScript.index = i;
				nobleScript.bean = data.nobles[nobleIds[i]];
				nobleScript.clickCallBack = ClickNoble;
				noble.transform.GetChild(0).GetComponent<Text>().text = nobleScript.bean.score + "分 " + ColorsText(nobleScript.bean.Need);
				showNobles.Add(noble);
			}
			whiteStones = new List<GameObject>();
			blueStones = new List<GameObject>();
			greenStones = new List<GameObject>();
			redStones = new List<GameObject>();
			brownStones = new List<GameObject>();
			goldStones = new List<GameObject>();
			for (int c = 0; c < 6; c++)
			{
				// Colors 0-4 get stoneNum stones each, and gold (5) gets goldNum.
				AddToPile(c, c == 5 ? rule.goldNum : rule.stoneNum);
			}
			RefreshSelfStones();
		}

		private static void Shuffle(List<int> list)
		{
			// Fisher-Yates: swaps each position, from the end backwards, with a random position at
			// or before it.
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				int temp = list[i];
				list[i] = list[j];
				list[j] = temp;
			}
		}

		private List<GameObject> GetDeck(int level)
		{
			// Any level other than 1 or 2 maps to the level 3 deck.
			return level == 1 ? level1Cards : (level == 2 ? level2Cards : level3Cards);
		}

		private GameObject CreateCard(CardBean bean)
		{
			GameObject card = Instantiate(Prefab_card);
			card.transform.SetParent(stonesLayer.transform, false);
			Card cardScript = card.GetComponent<Card>();
			cardScript.bean = bean;
			cardScript.clickCallBack = ClickCard;
			// Zero-score cards show an empty score.
			card.transform.GetChild(1).GetComponent<Text>().text = bean.score > 0 ? bean.score.ToString() : string.Empty;
			card.transform.GetChild(3).GetComponent<Text>().text = ColorsText(bean.Cost);
			card.transform.GetChild(4).GetComponent<Text>().text = bean.level + "级" + COLOR_NAMES[bean.color];
			card.transform.GetChild(5).gameObject.SetActive(false);
			return card;
		}

		//从牌堆补一张卡到展示位（id 为 -1 时取牌堆顶）
		private void DrawCard(int slot, int id)
		{
			// Cleared first, so if the deck is empty or lacks the requested id, the slot stays
			// empty.
			showCards[slot] = null;
			// slot/4+1 gives the level, e.g. slot 7 is level 2.
			List<GameObject> deck = GetDeck(slot / 4 + 1);
			GameObject card = null;
			foreach (GameObject go in deck)
			{
				if (id == -1 || go.GetComponent<Card>().bean.id == id)
				{
					card = go;
					break;
				}
			}
			if (card == null)
			{
				return;
			}
			deck.Remove(card);
			card.SetActive(true);
			showCards[slot] = card;
			// The display position is cardGroup child 3+slot.
			card.transform.DOLocalMove(cardGroup.transform.GetChild(3 + slot).localPosition, AnimationTime);
		}

		#endregion

		#region 宝石

		private static readonly string[] COLOR_NAMES = { "白", "蓝", "绿", "红", "棕", "金" };

		/// <summary>
		/// Lists colors 0-4 with nonzero counts, e.g. white 2 and red 1 give "白2 红1"; gold is never
		/// included.
		/// </summary>
		private static string ColorsText(Func<int, int> count)
		{
			string text = string.Empty;
			for (int c = 0; c < 5; c++)
			{
				if (count(c) > 0)
				{
					text += COLOR_NAMES[c] + count(c) + " ";
				}
			}
			return text.Trim();
		}

		private List<GameObject> GetPile(int color)
		{
			switch (color)
			{
				case 0: return whiteStones;
				case 1: return blueStones;
				case 2: return greenStones;
				case 3: return redStones;
				case 4: return brownStones;
				default: return goldStones;
			}
		}

		//场上各堆的宝石数
		private StonesBean PileCounts()
		{
			StonesBean pile = new StonesBean();
			for (int c = 0; c < 6; c++)
			{
				pile.Add(c, GetPile(c).Count);
			}
			return pile;
		}

		//这一轮拿之前的公共宝石堆：堆上的加上已放进选择框的
		private StonesBean PileBeforePull()
		{
			// Picked stones have already left the pile lists, so they are added back: with 4 blue
			// and one picked, the pile shows 3 but this returns 4, which lets a second blue pass
			// the pair check.
			StonesBean before = PileCounts();
			StonesBean pulled = PulledStones();
			for (int c = 0; c < 6; c++)
			{
				before.Add(c, pulled.Get(c));
			}
			return before;
		}

		private void AddToPile(int color, int n)
		{
			for (int i = 0; i < n; i++)
			{
				GameObject stone = Instantiate(Prefab_stones[color]);
				stone.transform.SetParent(stonesLayer.transform, false);
				Vector3 pos = cardGroup.transform.GetChild(15 + color).localPosition;
				// Each stone is raised 4 units for every stone already on the pile, so the piles
				// stack visually.
				pos.y += GetPile(color).Count * 4;
				stone.transform.localPosition = pos;
				Stone stoneScript = stone.GetComponent<Stone>();
				stoneScript.color = color;
				stoneScript.clickCallBack = ClickStone;
				GetPile(color).Add(stone);
			}
		}

		private void RemoveFromPile(int color, int n)
		{
			List<GameObject> pile = GetPile(color);
			// Removes from the top and stops early when the pile runs out, so asking for more than
			// exists just empties it.
			for (int i = 0; i < n && pile.Count > 0; i++)
			{
				GameObject stone = pile[pile.Count - 1];
				pile.Remove(stone);
				Destroy(stone);
			}
		}

		//自己本回合已拿起的宝石
		private StonesBean PulledStones()
		{
			StonesBean take = new StonesBean();
			if (me != null)
			{
				foreach (GameObject go in me.GetComponent<Player>().actionBean.stones_pull)
				{
					take.Add(go.GetComponent<Stone>().color, 1);
				}
			}
			return take;
		}

		//点击宝石：场上的宝石拿到选择框，选择框里的放回
		private void ClickStone(Stone stone)
		{
			// Gem picks are blocked in the guide, whose only scripted move is a purchase.
			if (state != GameState.SelfTurn || me == null || mode == GameMode.Guide)
			{
				return;
			}
			UserActionBean actionBean = me.GetComponent<Player>().actionBean;
			List<GameObject> pile = GetPile(stone.color);
			if (actionBean.stones_pull.Contains(stone.gameObject))
			{
				actionBean.stones_pull.Remove(stone.gameObject);
				pile.Add(stone.gameObject);
				stone.transform.SetParent(stonesLayer.transform, true);
				// Goes back to the pile's base position, not to its stacked height.
				stone.transform.DOLocalMove(cardGroup.transform.GetChild(15 + stone.color).localPosition, AnimationTime);
				if (actionBean.stones_pull.Count == 0)
				{
					CloseChooseBox(me);
				}
			}
			else if (pile.Contains(stone.gameObject))
			{
				StonesBean take = PulledStones();
				take.Add(stone.color, 1);
				// Checks the pick so far plus this stone without requiring a full pick, so stones
				// can be added one at a time.
				if (!CanTakeStones(PileBeforePull(), take, false))
				{
					ShowToast("不能这样拿宝石");
					return;
				}
				pile.Remove(stone.gameObject);
				actionBean.stones_pull.Add(stone.gameObject);
				OpenChooseBox(me);
				Transform box = me.transform.GetChild(1);
				stone.transform.SetParent(box, true);
				// Positions in the box are 30 units apart, by pick count.
				stone.transform.DOLocalMove(new Vector3(actionBean.stones_pull.Count * 30f, 0f, 0f), AnimationTime);
			}
			if (btn_sure != null)
			{
				btn_sure.SetActive(actionBean.stones_pull.Count > 0);
			}
		}

		//确认拿宝石
		public void ConfirmStones()
		{
			if (state != GameState.SelfTurn || me == null)
			{
				return;
			}
			StonesBean take = PulledStones();
			// The full-pick rules are enforced only here, when the user confirms.
			if (!CanTakeStones(PileBeforePull(), take, true))
			{
				ShowToast("请拿3个不同颜色的宝石，或2个同色的宝石");
				return;
			}
			UserActionBean actionBean = me.GetComponent<Player>().actionBean;
			foreach (GameObject stone in actionBean.stones_pull)
			{
				Destroy(stone);
			}
			actionBean.stones_pull.Clear();
			CloseChooseBox(me);
			if (btn_sure != null)
			{
				btn_sure.SetActive(false);
			}
			//先放回场上，再按结果从场上拿走（联网时由服务器的结果执行）
			for (int c = 0; c < 5; c++)
			{
				// Without re-adding the picked stones, GiveStones or the server's echo would take
				// them off the piles a second time.
				AddToPile(c, take.Get(c));
			}
			if (mode == GameMode.Online)
			{
				state = GameState.Wait;
				// Online, the stones are given only when the server's 203 for this pick arrives.
				SendAction(new ChooseResult() { action = 1, stones = take });
				return;
			}
			GiveStones(me, take);
			AfterStones(me);
		}

		//取消拿宝石：放回场上
		public void CancelStones()
		{
			if (me == null)
			{
				return;
			}
			UserActionBean actionBean = me.GetComponent<Player>().actionBean;
			// Each pulled stone is replaced by a new one on its pile rather than moved back.
			foreach (GameObject stone in actionBean.stones_pull)
			{
				int color = stone.GetComponent<Stone>().color;
				Destroy(stone);
				AddToPile(color, 1);
			}
			actionBean.stones_pull.Clear();
			CloseChooseBox(me);
			if (btn_sure != null)
			{
				btn_sure.SetActive(false);
			}
		}

		//玩家得到宝石（从场上拿走）
		private void GiveStones(GameObject player, StonesBean take)
		{
			PlayerBean bean = player.GetComponent<Player>().bean;
			// Covers gold too, which reserving hands out through this method.
			for (int c = 0; c < 6; c++)
			{
				RemoveFromPile(c, take.Get(c));
				bean.stones.Add(c, take.Get(c));
			}
			RefreshPlayerView(player);
		}

		//玩家退回宝石到场上
		private void BackStones(GameObject player, StonesBean back)
		{
			PlayerBean bean = player.GetComponent<Player>().bean;
			for (int c = 0; c < 6; c++)
			{
				// Clamped to what the player holds, e.g. returning 3 red while holding 2 returns
				// 2.
				int n = Mathf.Min(back.Get(c), bean.stones.Get(c));
				bean.stones.Add(c, -n);
				AddToPile(c, n);
			}
			RefreshPlayerView(player);
		}

		//拿宝石后：超过10个时先退回
		private void AfterStones(GameObject player)
		{
			if (player.GetComponent<Player>().bean.stones.Total() > STONES_LIMIT)
			{
				// The user must return stones by clicking, so the turn does not end here;
				// ReturnStone ends it once the hand is back at the limit.
				if (player == me)
				{
					state = GameState.ReturnStones;
					ShowToast("宝石超过10个，请点击退回多余的宝石");
					showBackStoneArrow();
					return;
				}
				// Other seats return automatically and then end their turn normally.
				BackStones(player, RobotReturn(player.GetComponent<Player>().bean));
			}
			EndTurn(player);
		}

		//退回一个宝石（自己的宝石数上的按钮）：0-5 为颜色
		public void ReturnStone(int color)
		{
			if (state != GameState.ReturnStones || me == null || me.GetComponent<Player>().bean.stones.Get(color) == 0)
			{
				return;
			}
			StonesBean back = new StonesBean();
			back.Add(color, 1);
			BackStones(me, back);
			// Each single return is applied locally at once and also sent as action 4; PlayAction
			// skips the server's echo of it.
			if (mode == GameMode.Online)
			{
				SendAction(new ChooseResult() { action = 4, stones = back });
			}
			if (me.GetComponent<Player>().bean.stones.Total() <= STONES_LIMIT)
			{
				// Wait is set before the arrows refresh so that they hide; online, the end of the
				// turn waits for the server.
				state = GameState.Wait;
				showBackStoneArrow();
				if (mode != GameMode.Online)
				{
					EndTurn(me);
				}
			}
		}

		//自己宝石数上的退回箭头：仅在需要退回时显示
		private void showBackStoneArrow()
		{
			GameObject[] nums = StoneNumObjects();
			for (int c = 0; c < nums.Length; c++)
			{
				if (nums[c].transform.childCount > 1)
				{
					// Arrows show only while in ReturnStones; counters with one child are left
					// alone.
					nums[c].transform.GetChild(1).gameObject.SetActive(state == GameState.ReturnStones);
				}
			}
		}

		private GameObject[] StoneNumObjects()
		{
			return new GameObject[] { gameObject_whiteNum, gameObject_blueNum, gameObject_greenNum, gameObject_redNum, gameObject_brownNum, gameObject_goldNum };
		}

		//刷新自己的宝石数
		private void RefreshSelfStones()
		{
			if (me == null)
			{
				return;
			}
			StonesBean stones = me.GetComponent<Player>().bean.stones;
			GameObject[] nums = StoneNumObjects();
			for (int c = 0; c < nums.Length; c++)
			{
				// Colors the user holds none of are hidden.
				nums[c].SetActive(stones.Get(c) > 0);
				nums[c].transform.GetChild(0).GetComponent<Text>().text = stones.Get(c).ToString();
			}
			label_stonesNum.GetComponent<Text>().text = stones.Total() + "/" + STONES_LIMIT;
		}

		#endregion

		#region 卡

		//点击卡：场上的卡可以购买或预定，自己预定的卡可以购买
		private void ClickCard(Card card)
		{
			//新手指导只走脚本的一步：买第一张展示卡（宝石也不能拿）
			if (state != GameState.SelfTurn || me == null || (mode == GameMode.Guide && card.gameObject != showCards[0]))
			{
				return;
			}
			selectedCard = card;
			view_cardOperate.SetActive(true);
			// Buy is enabled only when the card is affordable; reserve only for a displayed card,
			// not one already reserved, while under the 3-card limit.
			view_cardOperate.transform.GetChild(0).GetComponent<Button>().interactable = judgeCard(me, card.bean);
			view_cardOperate.transform.GetChild(1).GetComponent<Button>().interactable =
				Array.IndexOf(showCards, card.gameObject) >= 0 && me.GetComponent<Player>().bean.wanteds.Count < WANTED_LIMIT;
			if (mode == GameMode.Guide)
			{
				view_cardOperate.transform.GetChild(1).GetComponent<Button>().interactable = false;
			}
		}

		public void CloseCardOperate()
		{
			selectedCard = null;
			view_cardOperate.SetActive(false);
		}

		//购买选中的卡
		public void BuyCard()
		{
			// Checked again because the state or holdings may have changed since the dialog
			// opened, e.g. through a server move in between.
			if (state != GameState.SelfTurn || selectedCard == null || !judgeCard(me, selectedCard.bean))
			{
				return;
			}
			Card card = selectedCard;
			CloseCardOperate();
			// Any half-made gem pick is put back before paying.
			CancelStones();
			if (mode == GameMode.Online)
			{
				state = GameState.Wait;
				SendAction(new ChooseResult() { action = 2, cardid = card.bean.id });
				return;
			}
			if (mode == GameMode.Guide && guideView != null)
			{
				guideView.SetActive(false);
			}
			// Locally the emptied display slot is refilled from the top of its deck (-1).
			DoBuyCard(me, card.bean, -1);
			EndTurn(me);
		}

		//预定选中的卡（有黄金时得到1个黄金）
		public void WantCard()
		{
			if (state != GameState.SelfTurn || selectedCard == null || Array.IndexOf(showCards, selectedCard.gameObject) < 0
				|| me.GetComponent<Player>().bean.wanteds.Count >= WANTED_LIMIT)
			{
				return;
			}
			Card card = selectedCard;
			CloseCardOperate();
			CancelStones();
			if (mode == GameMode.Online)
			{
				state = GameState.Wait;
				SendAction(new ChooseResult() { action = 3, cardid = card.bean.id });
				return;
			}
			DoWantCard(me, card.bean, -1);
			// AfterStones rather than EndTurn, because the gold from reserving can push the hand
			// over 10.
			AfterStones(me);
		}

		//找到场上或预定区的卡对象
		private GameObject FindCard(int id, out int slot)
		{
			// Display slots are searched first and the slot index is returned; the user's reserved
			// cards follow with slot -1. Other players' reserved cards have no object, so they
			// give null.
			for (slot = 0; slot < showCards.Length; slot++)
			{
				if (showCards[slot] != null && showCards[slot].GetComponent<Card>().bean.id == id)
				{
					return showCards[slot];
				}
			}
			slot = -1;
			foreach (GameObject go in cards_order)
			{
				if (go.GetComponent<Card>().bean.id == id)
				{
					return go;
				}
			}
			return null;
		}

		//玩家购买卡：付宝石（退回场上），得到卡和分数；场上的空位补新卡（newCardId 为 -1 时取牌堆顶）
		private void DoBuyCard(GameObject player, CardBean card, int newCardId)
		{
			PlayerBean bean = player.GetComponent<Player>().bean;
			// Payment is recomputed from current holdings; if the card is unaffordable, nothing
			// changes.
			StonesBean pay = ComputePay(bean, card);
			if (pay == null)
			{
				return;
			}
			// Paid stones, gold included, go back onto the board piles.
			BackStones(player, pay);
			bean.Cards(card.color).Add(card);
			bean.score += card.score;
			// Buying a reserved card also drops it from the reserve list.
			CardBean wanted = bean.wanteds.Find(w => w.id == card.id);
			if (wanted != null)
			{
				bean.wanteds.Remove(wanted);
			}
			int slot;
			GameObject cardObject = FindCard(card.id, out slot);
			if (cardObject != null)
			{
				cards_order.Remove(cardObject);
				cardObject.transform.SetParent(playersLayer.transform, true);
				cardObject.transform.DOMove(player.transform.position, AnimationTime).OnComplete(() => Destroy(cardObject));
				// Only a displayed card leaves a slot to refill; a reserved card does not.
				if (slot >= 0)
				{
					DrawCard(slot, newCardId);
				}
			}
			RefreshPlayerView(player);
		}

		//玩家预定卡：自己的放到预定区，别人的收起；有黄金时得到1个
		private void DoWantCard(GameObject player, CardBean card, int newCardId)
		{
			PlayerBean bean = player.GetComponent<Player>().bean;
			bean.wanteds.Add(card);
			// Gold is given only while the gold pile is not empty.
			if (goldStones.Count > 0)
			{
				StonesBean gold = new StonesBean() { gold = 1 };
				GiveStones(player, gold);
			}
			int slot;
			GameObject cardObject = FindCard(card.id, out slot);
			if (cardObject != null)
			{
				if (player == me)
				{
					cards_order.Add(cardObject);
					cardObject.transform.SetParent(view_wanted.transform, true);
					// The user's reserved cards sit 120 units apart, by reserve count.
					cardObject.transform.DOLocalMove(new Vector3((cards_order.Count - 1) * 120f, 0f, 0f), AnimationTime);
				}
				else
				{
					// Other players' reserved cards fly to their seat and are destroyed; only the
					// bean keeps them.
					cardObject.transform.SetParent(playersLayer.transform, true);
					cardObject.transform.DOMove(player.transform.position, AnimationTime).OnComplete(() => Destroy(cardObject));
				}
				if (slot >= 0)
				{
					DrawCard(slot, newCardId);
				}
			}
			RefreshPlayerView(player);
		}

		#endregion

		#region 回合

		//开始当前玩家的回合
		private void StartTurn()
		{
			GameObject player = players[index_turn];
			HighlightTurePlayer(player);
			if (player == me)
			{
				state = GameState.SelfTurn;
				ShowToast("轮到你了");
				HandleCardHighlight(true);
			}
			else
			{
				state = GameState.Wait;
				HandleCardHighlight(false);
				if (mode == GameMode.Single || mode == GameMode.Guide)
				{
					// Robots act after three animation times in local modes; online, the server
					// moves the other players.
					Invoke("RobotTurn", AnimationTime * 3);
				}
			}
		}

		//下一位玩家
		private void nextTurn()
		{
			// Wraps around the seats and counts a new round at seat 0, e.g. with 3 seats index 2
			// goes to 0 and stepCount rises.
			index_turn = (index_turn + 1) % players.Length;
			if (index_turn == 0)
			{
				stepCount++;
			}
			StartTurn();
		}

		//回合结束：贵族来访（多位时自己选择），然后判断最后一轮和下一位
		private void EndTurn(GameObject player)
		{
			RefreshSelfStones();
			HandleCardHighlight(player != me);
			List<GameObject> visiting = new List<GameObject>();
			foreach (GameObject go in showNobles)
			{
				// Only nobles still under stonesLayer are eligible, so a noble moved off the board
				// is skipped.
				if (go != null && go.transform.parent == stonesLayer.transform && NobleVisits(player.GetComponent<Player>().bean, go.GetComponent<Noble>().bean))
				{
					visiting.Add(go);
				}
			}
			// Online and history don't award nobles or advance turns here; those come from server
			// messages 203 and 213.
			if (mode == GameMode.Online || mode == GameMode.History)
			{
				//联网时贵族由服务器下发，多位时自己选择
				if (player == me && visiting.Count > 1 && mode == GameMode.Online)
				{
					// When the user has several nobles to choose from, the win check below is not
					// made in this call.
					ChooseNoble(visiting);
				}
				else if (player.GetComponent<Player>().bean.score >= GameRuleSetting.instance().gameRule.winScore)
				{
					oneReach = true;
					coverPlayer(true, player);
				}
				return;
			}
			if (visiting.Count == 1 || (visiting.Count > 1 && player != me))
			{
				// The first eligible noble is awarded; EndTurn stops here, so the win check and
				// the next turn are not reached in this call.
				showNobles.Remove(visiting[0]);
				ReceiveNoble(player, visiting[0], true);
				return;
			}
			if (visiting.Count > 1)
			{
				ChooseNoble(visiting);
				return;
			}
			if (player.GetComponent<Player>().bean.score >= GameRuleSetting.instance().gameRule.winScore)
			{
				oneReach = true;
			}
			if (oneReach)
			{
				coverPlayer(true, player);
				// Ends after the last seat plays, so every seat gets the same number of turns
				// (seat 0 opens locally); e.g. with 3 seats, if seat 1 reaches 15, seat 2 still
				// plays. The guide ends at once.
				if (index_turn == players.Length - 1 || mode == GameMode.Guide)
				{
					state = GameState.End;
					Invoke("InvokeGameOver", 0.4f);
					return;
				}
			}
			state = GameState.Wait;
			nextTurn();
		}

		//机器人：能买就买分数最高的卡；否则拿最缺的宝石；都不行就预定
		private void RobotTurn()
		{
			// Guards against a delayed Invoke that fires after the game has ended.
			if (state == GameState.End)
			{
				return;
			}
			GameObject player = players[index_turn];
			PlayerBean bean = player.GetComponent<Player>().bean;
			CardBean buy = null;
			// Reserved cards come first in candidates, followed by the displayed ones.
			List<CardBean> candidates = new List<CardBean>(bean.wanteds);
			foreach (GameObject go in showCards)
			{
				if (go != null)
				{
					candidates.Add(go.GetComponent<Card>().bean);
				}
			}
			foreach (CardBean card in candidates)
			{
				StonesBean pay = ComputePay(bean, card);
				// Keeps the affordable card with the highest score; ties go to the card that costs
				// fewer stones.
				if (pay != null && (buy == null || card.score > buy.score
					|| (card.score == buy.score && pay.Total() < ComputePay(bean, buy).Total())))
				{
					buy = card;
				}
			}
			if (buy != null)
			{
				DoBuyCard(player, buy, -1);
				EndTurn(player);
				return;
			}
			StonesBean take = RobotTakeFrom(bean, candidates, PileCounts());
			if (take.Total() > 0)
			{
				GiveStones(player, take);
				AfterStones(player);
				return;
			}
			if (bean.wanteds.Count < WANTED_LIMIT && candidates.Count > bean.wanteds.Count)
			{
				// candidates[wanteds.Count] is the first displayed card, since the reserved ones
				// fill the front of the list.
				DoWantCard(player, candidates[bean.wanteds.Count], -1);
				AfterStones(player);
				return;
			}
			// With nothing to buy, take or reserve, the robot passes.
			EndTurn(player);
		}

		//机器人拿宝石：目标为差得最少的卡，优先拿它缺的颜色
		public static StonesBean RobotTakeFrom(PlayerBean bean, List<CardBean> candidates, StonesBean pile)
		{
			int[] want = new int[5];
			CardBean target = null;
			int targetLack = int.MaxValue;
			foreach (CardBean card in candidates)
			{
				int lack = 0;
				for (int c = 0; c < 5; c++)
				{
					// Counts what is still missing after card discounts and stones in hand,
					// ignoring gold; the strict < keeps the first of equally close cards.
					lack += Mathf.Max(0, card.Cost(c) - bean.Cards(c).Count - bean.stones.Get(c));
				}
				if (lack < targetLack)
				{
					targetLack = lack;
					target = card;
				}
			}
			if (target != null)
			{
				for (int c = 0; c < 5; c++)
				{
					want[c] = Mathf.Max(0, target.Cost(c) - bean.Cards(c).Count - bean.stones.Get(c));
				}
			}
			StonesBean take = new StonesBean();
			//缺一种颜色2个以上且可以拿2个时拿2个同色
			for (int c = 0; c < 5; c++)
			{
				// Takes a pair only when the color lacks at least 2, its pile allows a pair, and
				// it is the only wanted color left on the board; e.g. wanting red 2 and blue 1
				// with no blue left gives red 2.
				if (want[c] >= 2 && pile.Get(c) >= 4 && CountWanted(want, pile) == 1)
				{
					take.Add(c, 2);
					return take;
				}
			}
			int kinds = 0;
			// Round 0 takes one of each wanted color and round 1 fills up with unwanted ones, in
			// color order, up to 3 kinds; empty piles give fewer stones or none.
			for (int round = 0; round < 2 && kinds < 3; round++)
			{
				for (int c = 0; c < 5 && kinds < 3; c++)
				{
					bool prefer = round == 0 ? want[c] > 0 : want[c] == 0;
					if (prefer && pile.Get(c) > 0 && take.Get(c) == 0)
					{
						take.Add(c, 1);
						kinds++;
					}
				}
			}
			return take;
		}

		private static int CountWanted(int[] want, StonesBean pile)
		{
			int n = 0;
			for (int c = 0; c < 5; c++)
			{
				if (want[c] > 0 && pile.Get(c) > 0)
				{
					n++;
				}
			}
			return n;
		}

		//机器人退回多余的宝石：先退最多的颜色
		public static StonesBean RobotReturn(PlayerBean bean)
		{
			StonesBean back = new StonesBean();
			StonesBean left = new StonesBean();
			for (int c = 0; c < 6; c++)
			{
				left.Add(c, bean.stones.Get(c));
			}
			// Gives back one stone at a time from the largest non-gold color, with the first color
			// winning ties; gold goes only when colors 0-4 are empty. E.g. white 3, blue 3, red 4,
			// gold 1 returns one red.
			while (left.Total() > STONES_LIMIT)
			{
				int most = 0;
				for (int c = 1; c < 5; c++)
				{
					if (left.Get(c) > left.Get(most))
					{
						most = c;
					}
				}
				if (left.Get(most) == 0)
				{
					most = 5;
				}
				left.Add(most, -1);
				back.Add(most, 1);
			}
			return back;
		}

		#endregion

		#region 视图

		//刷新玩家信息：昵称、分数、宝石、卡
		private void RefreshPlayerView(GameObject player)
		{
			PlayerBean bean = player.GetComponent<Player>().bean;
			Transform info = player.transform.GetChild(0);
			info.GetChild(0).GetComponent<Text>().text = bean.nickname;
			info.GetChild(1).GetComponent<Text>().text = bean.score + "分";
			// Gold is appended separately because ColorsText covers colors 0-4 only.
			info.GetChild(2).GetComponent<Text>().text = ColorsText(bean.stones.Get) + (bean.stones.gold > 0 ? " 金" + bean.stones.gold : string.Empty);
			info.GetChild(3).GetComponent<Text>().text = ColorsText(c => bean.Cards(c).Count) + (bean.wanteds.Count > 0 ? " 预定" + bean.wanteds.Count : string.Empty);
			if (player == me)
			{
				RefreshSelfStones();
			}
		}

		//高亮当前执行的玩家（null 为不高亮）
		private void HighlightTurePlayer(GameObject player)
		{
			foreach (GameObject go in players)
			{
				go.transform.GetChild(2).gameObject.SetActive(go == player);
			}
		}

		#endregion

		#region 联网

		//联网：房间成员就座（按座位号）
		public void RefreshOnlineGamePlayers()
		{
			foreach (RoomMemberData member in NetManager.Instance().userData.roomMemberDataList)
			{
				// Members whose seat lies outside the active seats are ignored.
				if (member.seatNum < 0 || member.seatNum >= players.Length)
				{
					continue;
				}
				GameObject go = players[member.seatNum];
				PlayerBean bean = go.GetComponent<Player>().bean;
				bean.userid = member.userid;
				bean.nickname = member.nickName;
				bean.iconurl = member.iconUrl;
				bean.seatnum = member.seatNum;
				bean.isonline = !member.offLine;
				// If the user's id is not among the members, me stays null and the user can only
				// watch, since no turn becomes SelfTurn.
				if (member.userid == NetManager.Instance().userData.userid)
				{
					me = go;
				}
				RefreshPlayerView(go);
			}
		}

		private GameObject FindPlayer(int userid)
		{
			foreach (GameObject go in players)
			{
				if (go.GetComponent<Player>().bean.userid == userid)
				{
					return go;
				}
			}
			return null;
		}

		//发送自己的动作（code 9）
		private void SendAction(ChooseResult res)
		{
			res.userid = NetManager.Instance().userData.userid;
			Dictionary<string, object> msg = new Dictionary<string, object>();
			msg.Add("code", 9);
			msg.Add("fromserver", false);
			// The move is serialized as a JSON string inside the envelope's body; fromserver false
			// marks it as sent by a client.
			msg.Add("body", JsonMapper.ToJson(res));
			NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(msg));
		}

		//收到服务器消息（NetRecvMsgStones）：只处理服务器发来的，排队执行
		public void ReceiveMessage(string message)
		{
			// A cheap check that the text looks like a JSON object before parsing it.
			if (!message.StartsWith("{") || !message.EndsWith("}"))
			{
				return;
			}
			MessageBaseBean bean = JsonMapper.ToObject<MessageBaseBean>(message);
			// Echoes of client messages (fromserver false) are dropped.
			if (bean == null || !bean.fromserver)
			{
				return;
			}
			// Before the start message, only start and game-over messages are accepted.
			if (!isReady && bean.code != 201 && bean.code != 208)
			{
				return;
			}
			if (bean.code == 208)
			{
				// Held messages are reset before a game-over message is queued.
				ResetMessagesHolder();
			}
			HoldAMessage(message);
		}

		public override void ReceiveAMessage(string message)
		{
			base.ReceiveAMessage(message);
			MessageBaseBean bean = JsonMapper.ToObject<MessageBaseBean>(message);
			// Messages older than the last processed one are skipped but still release the queue;
			// equal timestamps are processed.
			if (bean.timestamp < timeStamp)
			{
				InvokeCompleteMessage();
				return;
			}
			timeStamp = bean.timestamp;
			switch (bean.code)
			{
				case 201:
					//开局：{firstSeat, cards:[12张展示的卡 id，1级到3级各4张], nobles:[贵族 id]}
					StartGameBean start = JsonMapper.ToObject<StartGameBean>(bean.body);
					isReady = true;
					dateStart = DateTime.Now;
					firstSeat = start.firstSeat;
					stepCount = 1;
					List<int> cardIds = new List<int>(start.cards);
					for (int i = 0; i < DataResources.instance().cards.Count; i++)
					{
						if (!cardIds.Contains(i))
						{
							cardIds.Add(i);
						}
					}
					//展示的卡在各级的最前面
					cardIds.Sort((a, b) => Order(start.cards, a) - Order(start.cards, b));
					InitBoard(GameRuleSetting.instance().gameRule, cardIds, start.nobles);
					ShowToast("游戏开始");
					// Released after one animation time so the board settles before the next
					// message.
					InvokeCompleteMessage(AnimationTime);
					break;

				case 213:
					//轮到某玩家：{userid}
					ChooseResult turn = JsonMapper.ToObject<ChooseResult>(bean.body);
					GameObject turnPlayer = FindPlayer(turn.userid);
					if (turnPlayer != null)
					{
						int seat = Array.IndexOf(players, turnPlayer);
						// A new round is counted when the turn reaches firstSeat from another
						// seat; a repeated 213 for the same seat does not count twice.
						if (seat == firstSeat && index_turn != seat)
						{
							stepCount++;
						}
						index_turn = seat;
						// Without a room the timer is 0.
						timeNow = GameRuleSetting.instance().room != null ? GameRuleSetting.instance().room.timeout : 0;
						// Only an online user gets an active turn; in history the seat is just
						// highlighted.
						if (turnPlayer == me && mode == GameMode.Online)
						{
							StartTurn();
						}
						else
						{
							state = GameState.Wait;
							HighlightTurePlayer(turnPlayer);
							HandleCardHighlight(false);
						}
					}
					InvokeCompleteMessage();
					break;

				case 203:
					//某玩家的动作
					ChooseResult res = JsonMapper.ToObject<ChooseResult>(bean.body);
					GameObject actor = FindPlayer(res.userid);
					if (actor == null)
					{
						InvokeCompleteMessage();
						break;
					}
					// Still being in SelfTurn means the server moved for the user before anything
					// was sent, so the open pick and the card dialog are discarded.
					if (actor == me && mode == GameMode.Online && state == GameState.SelfTurn)
					{
						//服务器代为执行：取消自己的选择
						CancelStones();
						CloseCardOperate();
						state = GameState.Wait;
					}
					PlayAction(actor, res);
					InvokeCompleteMessage(AnimationTime * 2);
					break;

				case 208:
					//游戏结束
					GameOverData data = JsonMapper.ToObject<GameOverData>(bean.body);
					GameOver(data);
					InvokeCompleteMessage();
					break;

				default:
					InvokeCompleteMessage();
					break;
			}
		}

		private static int Order(List<int> shown, int id)
		{
			int index = shown.IndexOf(id);
			// Ids that are not shown rank after all shown ones: with 12 shown, id 30 ranks 42.
			return index >= 0 ? index : shown.Count + id;
		}

		//执行服务器下发的动作
		private void PlayAction(GameObject actor, ChooseResult res)
		{
			switch (res.action)
			{
				case 1:
					GiveStones(actor, res.stones);
					// Only the user over the limit enters stone return; every other seat ends its
					// turn here with no local return.
					if (actor == me && actor.GetComponent<Player>().bean.stones.Total() > STONES_LIMIT && mode == GameMode.Online)
					{
						AfterStones(actor);
					}
					else
					{
						EndTurn(actor);
					}
					break;
				case 2:
					// Online, the server's newcardid picks the refill; -1 takes the top of the
					// deck.
					DoBuyCard(actor, DataResources.instance().cards[res.cardid], res.newcardid);
					EndTurn(actor);
					break;
				case 3:
					DoWantCard(actor, DataResources.instance().cards[res.cardid], res.newcardid);
					EndTurn(actor);
					break;
				case 4:
					//自己退回的宝石已经执行
					if (actor != me || mode != GameMode.Online)
					{
						BackStones(actor, res.stones);
					}
					RefreshSelfStones();
					break;
				case 5:
					//贵族来访（自己选择的已经执行）
					foreach (GameObject go in showNobles)
					{
						// res.cardid holds the noble's board index here, matched against
						// Noble.index.
						if (go != null && go.GetComponent<Noble>().index == res.cardid && go.transform.parent == stonesLayer.transform)
						{
							showNobles.Remove(go);
							ReceiveNoble(actor, go, false);
							break;
						}
					}
					break;
			}
		}

		#endregion

		#region 礼物、聊天

		private void ClickPlayer(Player playerScript)
		{
			// Gifts are offered only in online games.
			if (mode != GameMode.Online || view_sendGift == null)
			{
				return;
			}
			GiftDlg dlg_gift = view_sendGift.GetComponent<GiftDlg>();
			if (dlg_gift != null)
			{
				dlg_gift.ShowDialogGift(playerScript.bean.userid);
			}
		}

		private Vector3 GetAimPositionFromUserId(int userId)
		{
			GameObject go = FindPlayer(userId);
			// Vector3.zero stands for an unseated user, and callers either skip or fall back on
			// it.
			return go != null ? go.transform.position : Vector3.zero;
		}

		//自己送出的礼物
		public void PlaySendGift(ReceiveGiftData receiveGiftData)
		{
			if (view_sendGift == null || !view_sendGift.activeInHierarchy)
			{
				return;
			}
			GiftDlg dlg_gift = view_sendGift.GetComponent<GiftDlg>();
			Vector3 receiverPos = GetAimPositionFromUserId(receiveGiftData.targetuserid);
			if (dlg_gift != null && receiverPos != Vector3.zero)
			{
				dlg_gift.StartBricksSendGiftAnim(receiverPos, receiveGiftData.giftid);
			}
		}

		//别人送出的礼物（旁观者从画面中央送出）
		public void PlayStonesGiftAnim(ReceiveGiftData receiveGiftData)
		{
			Vector3 senderPos = GetAimPositionFromUserId(receiveGiftData.userid);
			Vector3 receiverPos = GetAimPositionFromUserId(receiveGiftData.targetuserid);
			if (receiverPos == Vector3.zero)
			{
				return;
			}
			// An unknown sender starts the animation from this object's position.
			GiftAnimUtil.Instance().PlayReceiveGiftAnim(senderPos != Vector3.zero ? senderPos : transform.position, receiverPos, receiveGiftData.giftid);
		}

		public void OnClick_Chat()
		{
			CommonFunc.ShowChatDlg("Canvas/Root");
		}

		#endregion
	}
}
