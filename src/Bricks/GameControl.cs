/*
 * Runs one table of a tile-drafting board game for single-player, online, guided-tutorial and
 * replay modes. InitGame builds the homes, plates, desk plate and player figures, then trims them
 * to the player count. MoveSelfSeat rotates the per-seat lists so the local seat sits at the front
 * home. In single mode turns loop locally: StartPlayerTurn asks AIControl for robot moves,
 * PlayerChooseBrake and PlayerPutBrake animate each move, and JudgeTurnEnd decides when round
 * scoring starts. Online and replay data arrives through ReceiveMessage and ReceiveAMessage, which
 * rebuild or update the scene and call InvokeCompleteMessage when a message's handling ends.
 * Scoring runs as callback chains that walk the players list in order and end in ShowGameOver.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;

namespace Bricks
{
	/// <summary>
	/// Much of the shared state lives in the base class and is used here without being declared:
	/// the guide fields, isReady, mode, MainCamera, layer_touch, layer_activeShow, hasDrag and the
	/// message-holding methods.
	/// </summary>
	public class GameControl :AlvaraGameControl
	{
		//动画时间 常量
		public const float animationTIme_player_disappear = 0.5f;
		public const float animationTIme_player_appear = 0.5f;
		public const float animationTIme_player_hold = 0.5f;
		/// <summary>
		/// Used as the delay passed to InvokeCompleteMessage after another player's move finishes
		/// animating in PlayerMakeChoice.
		/// </summary>
		public const float animationTIme_player_fly = 1f;

		/// <summary>
		/// Serves as both the per-tile stagger and the scale-up time when tiles are placed, and as
		/// the wait per tile before the figure walks home. CountMinusScore also uses it as the
		/// distance the start flag is lifted.
		/// </summary>
		public const float animationTIme_showBrake = 0.2f;
		public const float animationTIme_brake = 0.5f;
		/// <summary>
		/// Delay before RefreshPlayerScore starts pulsing the score. It is also the delay passed to
		/// InvokeCompleteMessage after a new-round message.
		/// </summary>
		public const float animationTIme_score = 1f;
		public const float animationTIme_addScore = 0.5f;
			
		public GameObject cloud;					//画面中的云朵
		public GameObject starlayer;
		public GameObject Prefab_star;

		public Transform defaultWatchPoint;			//默认观察视角的位置和方位
		public List<GameObject> homeWatchPoints;	//所有玩家家放大视角的位置和方位


		/// <summary>
		/// After InitGame trims it, entry i is the position of homes[i]. The same trimming is
		/// applied to homeWatchPoints, playerPositions and aims, so index i of each refers to the
		/// same seat slot.
		/// </summary>
		public List<GameObject> homePositions;		//所有玩家家的位置，不场景一开始创建在对应位置上
		/// <summary>
		/// After trimming, the first dishs.Count entries are plate positions and the next entry is
		/// the desk plate position, as the placement loop in InitGame expects.
		/// </summary>
		public List<GameObject> dishPositions;		//创建菜肴的位置
		public List<GameObject> homeInfos;      //玩家家外可看到的信息
		/// <summary>
		/// Indexed by a tile's tiling value, so each tiling must have a prefab at that index.
		/// Prefab_UIBrakes below is indexed the same way.
		/// </summary>
		public GameObject[] 	Prefab_Brakes;		//3D方块资源文件；
		public GameObject[] 	Prefab_UIBrakes;	//UI方块资源文件

		public GameObject Prefab_home;
		public GameObject Prefab_player;		//玩家资源文件
		public GameObject Prefab_dish;			//食物盘子资源文件
		public GameObject Prefab_deskDish;		//桌面上的食物盘子资源文件
		public GameObject Prefab_Score;			//分数提示文本

		/// <summary>
		/// While shown, this marker fills one floor slot of the player holding it. Every floor-slot
		/// computation adds 1 when isNextStart is set, and CountMinusScore charges it as a penalty
		/// slot.
		/// </summary>
		public GameObject nextStartFlag;		//指向下一轮先手玩家的小黑板

		//菜单UI
		public GameObject panel_choose; 		//玩家选择菜单
		public GameObject view_showDish;		//选择一个菜肴的菜单
		public GameObject view_showBoard;		//选择了菜肴和颜色后查看自己家的布局情况
		public GameObject view_showBoard_Choosed;//选择了菜肴和颜色后选择的3D方块显示
		/// <summary>
		/// ClickUIPlaceCallback compares the int it receives with the index in this list when
		/// highlighting, so the list order must match the line numbers 0 to 4.
		/// </summary>
		public List<GameObject> view_showBoard_Lines;//选择了菜肴和颜色后查看自己家的布局情况-布局显示
		/// <summary>
		/// Only shown when more than five matching tiles are picked; the count sprite then stands
		/// in for individual icons.
		/// </summary>
		public GameObject choosedNum;			//布局的方块圈中后，remain 的数量提示
		public GameObject btn_submit;			//选择布局后放下方块 按钮
		public GameObject panel_gameOver;		//游戏结束界面

		//声音
		public AlvaraAudioPlayer audioPlayer;	//声效播放器

		public VoiceController rtmpControl;			//语音控制器
		public GameObject btn_speak;				//开始发言按钮对象
		public GameObject view_sendGift;			//送礼视图相关

		public GameObject watchPosition;			//查看全场时摄像机的位置
		public GameObject btn_chat;				//聊天按钮
		public GameObject btn_exit;					//离开按钮

		private GameObject deskDish;

		public List<GameObject> playersName;
		public List<GameObject> playerPositions;
		public List<GameObject> aims;

		/// <summary>
		/// Filled by InitGame and trimmed to playerNum. After MoveSelfSeat, index k is treated as
		/// seat k in every lookup such as players[seatnum] and homes[seatnum].
		/// </summary>
		private List<GameObject> homes = new List<GameObject> ();
		private List<GameObject> dishs = new List<GameObject> ();
		/// <summary>
		/// Once seats are assigned, each entry's PlayerControl.playerBean.seatnum equals its index
		/// here. InitSingleGamePlayers and RefreshplayerState both keep that pairing.
		/// </summary>
		private List<GameObject> players = new List<GameObject> ();
		/// <summary>
		/// Idle until a game runs. PlayerTurn lets the local player open a plate for choosing.
		/// ShowChooseDish turns it into SelfChoosing, the only state in which ClickUIBrakeCallback
		/// acts. Wait covers every other moment, including while animations play.
		/// </summary>
		private GameState state = GameState.Idle; //当前游戏的状态，所服从的方法。待执行游戏的方法
		/// <summary>
		/// Set when a home is tapped; Touch_Drag orbits the camera around it, so it must be set
		/// before dragging starts.
		/// </summary>
		private GameObject touchHome;

		//游戏结束界面
		public Text text_winner;
		public List<GameObject> playerInfos;
		public Text text_useRound;
		public Text text_useTime;
		public Text text_exp;
		public Text text_gold;
		public Text text_forth;

		/// <summary>
		/// The single-mode bag. AddBrakeForDish takes from the front, while tiles discarded on an
		/// overflowing floor, cleared from a scored line or removed from the floor after penalties
		/// are added back to the end. It stays null in online mode.
		/// </summary>
		private List<BrakeBean> brakesData; //代表所有的游戏方块的数据，要被分配到菜肴上

		/// <summary>
		/// Also the rotation count passed to MoveSelfSeat, and ResetData(true) uses it to undo that
		/// rotation.
		/// </summary>
		private int meSeat = -1; //表示 我 目前处于的位置，0-3，每次开始新游戏前都重设
		private GameObject me;			   //表示 我 自己。单机游戏时随机出现；联机游戏时根据服务器返回的数据出现；
		private PlayerControl meControl;  //表示 我 的控制类

		/// <summary>
		/// -1 means no one is acting. Update only runs the countdown while this is a seat, and
		/// HighlightTurnSeat hides every highlight when it is -1.
		/// </summary>
		private int turnSeat = -1; //表示 目前该第 几 玩家执行
		/// <summary>
		/// Set only by StartNewRound in single mode. ShowGameOver uses it as the last tie-breaker
		/// when ranking players.
		/// </summary>
		private int firstSeat; //该轮的第一个玩家，计算最后得分用
		/// <summary>
		/// Stays -1 until someone takes first from the desk plate in a round; that taker's seat
		/// then starts the next single-mode round.
		/// </summary>
		private int nextStartSeat = -1; //表示 玩家 执行游戏后，在一轮结束后，会成为一轮开始的第一个玩家
		private System.DateTime dateStart;
		/// <summary>
		/// Counts up from 1. Online it increases after each new-round message (code 201), and a
		/// data sync sets it from the server's round.
		/// </summary>
		private int roundNum = 1;

		/// <summary>
		/// The plate whose contents are open in the choose panel. Move animations call
		/// RefreshShowUIDish while this is set, so an open panel follows tiles leaving the plate.
		/// </summary>
		private GameObject dishShowing; //正在展示的菜肴

		/// <summary>
		/// Timestamp of the last applied server message; ReceiveAMessage skips anything older.
		/// </summary>
		private long timeStamp;

		//时间计时
		private float timeCount;
		/// <summary>
		/// 0 while not publishing voice and 1 while publishing; the callbacks registered in
		/// InitRtmp set it.
		/// </summary>
		private int speakState; //语音请求的状态

		/// <summary>
		/// Filled by codes 204 and 208. ShowGameOver returns early in online and replay modes while
		/// it is null.
		/// </summary>
		private GameResoultBean gameResoultBean; //服务器游戏结算信息

		private void Awake()
		{
			// Two table snapshots in the same JSON shape as a data-sync body, parsed into
			// SynDataBean by guide stages 0 and 1 of ShowNextGuide. Their playerIds 0 and 10000
			// match the userids StartGuide gives the two seats, which is how SynOnlinePlayer finds
			// the right figure.
			guideDatas = new string[]{
				"{\"playerId\":0,\"trays\":[{\"index\":1,\"tilingsNum\":4,\"tilings\":[0,0,2,3]},{\"index\":2,\"ti" +
				"lingsNum\":4,\"tilings\":[0,1,1,3]},{\"index\":3,\"tilingsNum\":4,\"tilings\":[0,1,3,4]},{\"index\":4,\"tilingsNum\"" +
				":4,\"tilings\":[0,1,2,2]},{\"index\":5,\"tilingsNum\":4,\"tilings\":[0,1,4,3]}],\"table\":{\"index\":0,\"tilings" +
				"Num\":0,\"tilings\":null},\"currentPlayerId\":0,\"round\":0,\"timeLeft\":0,\"playerDatas\":[{\"designLines\":[{\"ti" +
				"lingLimit\":0,\"nowNum\":0,\"tiling\":0},{\"tilingLimit\":2,\"nowNum\":2,\"tiling\":0},{\"tilingLimit\":3,\"nowNum\"" +
				":2,\"tiling\":1},{\"tilingLimit\":4,\"nowNum\":2,\"tiling\":2},{\"tilingLimit\":5,\"nowNum\":5,\"tiling\":3}],\"floor" +
				"Line\":[0],\"wall\":[{\"x\":0,\"y\":0,\"tiling\":0},{\"x\":1,\"y\":2,\"tiling\":1},{\"x\":2,\"y\":4,\"tiling\":2}],\"pl" +
				"ayerId\":10000,\"score\":3},{\"designLines\":[{\"tilingLimit\":1,\"nowNum\":1,\"tiling\":3},{\"tilingLimit\":2,\"n" +
				"owNum\":0,\"tiling\":0},{\"tilingLimit\":3,\"nowNum\":0,\"tiling\":0},{\"tilingLimit\":4,\"nowNum\":4,\"tiling\":1},{" +
				"\"tilingLimit\":5,\"nowNum\":3,\"tiling\":0}],\"floorLine\":[2,2],\"wall\":[{\"x\":0,\"y\":1,\"tiling\":1},{\"x\":2,\"y\"" +
				":4,\"tiling\":2},{\"x\":3,\"y\":2,\"tiling\":4}],\"playerId\":0,\"score\":2}]}",
				
				"{\"playerId\":0,\"trays\":[{\"index\":1,\"tilingsNum\":0,\"tilings\":[]},{\"index\":2,\"tilingsNum\":0,\"tilings\":" +
				"[]},{\"index\":3,\"tilingsNum\":0,\"tilings\":[]},{\"index\":4,\"tilingsNum\":0,\"tilings\":[]},{\"index\":5,\"tilings" +
				"Num\":0,\"tilings\":[]}],\"table\":{\"index\":0,\"tilingsNum\":0,\"tilings\":null},\"currentPlayerId\":0,\"round\":0,\"" +
				"timeLeft\":0,\"playerDatas\":[{\"designLines\":[{\"tilingLimit\":1,\"nowNum\":1,\"tiling\":3},{\"tilingLimit\":2,\"nowNu" +
				"m\":2,\"tiling\":0},{\"tilingLimit\":3,\"nowNum\":2,\"tiling\":1},{\"tilingLimit\":4,\"nowNum\":2,\"tiling\":3},{\"tiling" +
				"Limit\":5,\"nowNum\":5,\"tiling\":2}],\"floorLine\":[0],\"wall\":[{\"x\":0,\"y\":0,\"tiling\":0},{\"x\":0,\"y\":1,\"tiling\"" +
				":1},{\"x\":0,\"y\":2,\"tiling\":2},{\"x\":1,\"y\":2,\"tiling\":1},{\"x\":1,\"y\":3,\"tiling\":2},{\"x\":1,\"y\":0,\"tiling" +
				"\":4},{\"x\":2,\"y\":4,\"tiling\":2},{\"x\":2,\"y\":2,\"tiling\":0},{\"x\":3,\"y\":4,\"tiling\":1},{\"x\":3,\"y\":0,\"til" +
				"ing\":2},{\"x\":4,\"y\":2,\"tiling\":3},{\"x\":4,\"y\":3,\"tiling\":4}],\"playerId\":10000,\"score\":3},{\"designLines\":[{" +
				"\"tilingLimit\":1,\"nowNum\":1,\"tiling\":0},{\"tilingLimit\":2,\"nowNum\":2,\"tiling\":2},{\"tilingLimit\":3,\"nowNum\"" +
				":1,\"tiling\":0},{\"tilingLimit\":4,\"nowNum\":4,\"tiling\":3},{\"tilingLimit\":5,\"nowNum\":3,\"tiling\":0}],\"floorLi" +
				"ne\":[-99],\"wall\":[{\"x\":0,\"y\":1,\"tiling\":1},{\"x\":0,\"y\":3,\"tiling\":3},{\"x\":0,\"y\":4,\"tiling\":4},{\"x\":1" +
				",\"y\":1,\"tiling\":0},{\"x\":1,\"y\":2,\"tiling\":1},{\"x\":1,\"y\":4,\"tiling\":3},{\"x\":1,\"y\":0,\"tiling\":4},{\"x\"" +
				":2,\"y\":1,\"tiling\":4},{\"x\":3,\"y\":4,\"tiling\":1},{\"x\":3,\"y\":0,\"tiling\":2},{\"x\":3,\"y\":2,\"tiling\":4},{\"" +
				"x\":4,\"y\":3,\"tiling\":4},{\"x\":4,\"y\":0,\"tiling\":1}],\"playerId\":0,\"score\":2}]}"};
			
			// Do not sleep 
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			// Keeps the device awake and locks portrait. Btn_exit restores the system sleep
			// setting.
			SysInfo.SetScreenOrientation (ScreenOrientation.Portrait);
		}

		//初始化游戏
		private void Start()
		{
			// The guide forces two players before InitGame runs, because InitGame trims homes,
			// plates and positions by playerNum.
			mode = GameSettingControl.Instance ().mode;
			if (mode == GameMode.Guide)
			{
				GameSettingControl.Instance ().playerNum = 2;	//新手指导为两人
			}
			
			FitMainCameraFieldViewToScreen(750,1334,5.431135f);
			// Must run before any seat setup, since the seat-setup methods index the players,
			// homes and homeInfos lists it creates.
			InitGame();
			if (GameSettingControl.Instance().mode == GameMode.Single)
			{
				btn_chat.SetActive(false);
				dateStart = System.DateTime.Now;
				InitSingleGamePlayers();
				ShowToast("游戏开始");
				// Starts the first single-mode round after a 2 second delay through Invoke by
				// method name, so renaming StartSingleGame would silently break this call.
				Invoke("StartSingleGame", 2f);
			}else if (GameSettingControl.Instance().mode == GameMode.Online)
			{
				StartOnlineGame();
			}else if(GameSettingControl.Instance().mode == GameMode.Guide)
			{
				btn_chat.SetActive(false);
				btn_exit.SetActive(false);
				StartGuide();
			}else if(GameSettingControl.Instance().mode == GameMode.History)
			{
				btn_exit.SetActive(false);
				btn_chat.SetActive(false);
				StartOnlineGame();
			}
			// The speak button shows only for a seated online player. Spectators have no me,
			// because RefreshplayerState sets it only when a member's userid matches the local
			// user.
			btn_speak.SetActive (GameSettingControl.Instance ().mode == GameMode.Online && me != null);
			PlayStar ();
		}

		private void OnDestroy()
		{
			// Stops every running tween, including pending OnComplete chains that would otherwise
			// still touch this scene's objects.
			DOTween.KillAll();
		}

		public override float GetHistoryDuration()
		{
			// A fixed 5 seconds handed to the base class for replay mode.
			return 5f;
		}

		private void StartGuide()
		{
			// Seats are set directly here without MoveSelfSeat, so the local user is players[0] at
			// the front home and the robot is seat 1.
			dateStart = System.DateTime.Now;
			guideView.SetActive(true);
			homeInfos[0].GetComponent<InfoControl>().num.sprite = Resources.Load<GameObject>("Prefabs/Bricks/black" + 1).GetComponent<SpriteRenderer>().sprite;
			GameObject pp = players[0];
			PlayerControl pc = pp.GetComponent<PlayerControl>();
			// Seat 0 gets userid 0 and seat 1 gets userid 10000, matching the player ids in
			// guideDatas. Changing either breaks SynOnlinePlayer's matching.
			pc.playerBean.seatnum = meSeat = 0;
			pc.playerBean.userid = 0;
			pc.playerBean.nickname = NetManager.Instance().userData.nickname;
			pc.playerBean.iconurl = NetManager.Instance().userData.iconurl;
			me = pp;
			meControl = pp.GetComponent<PlayerControl>();
			pc.nickName.transform.GetChild(1).GetComponent<Text>().text = pc.playerBean.nickname;
			CircleImage headIcon = homeInfos[0].GetComponent<InfoControl>().headIcon;
			headIcon.GetComponent<AsyncImageDownload>().SetAsyncCircleImage(
				pc.playerBean.iconurl, headIcon);
			
			homeInfos[1].GetComponent<InfoControl>().num.sprite = Resources.Load<GameObject>("Prefabs/Bricks/black" + 2).GetComponent<SpriteRenderer>().sprite;
			pp = players[1];
			pc = pp.GetComponent<PlayerControl>();
			pc.playerBean.seatnum = 1;
			pc.playerBean.userid = 10000;
			pc.playerBean.nickname = "机器人" +1 + "号";
			pc.nickName.transform.GetChild(1).GetComponent<Text>().text = pc.playerBean.nickname;
			ShowNextGuide();
		}

		private void ShowNextGuide()
		{
			// A two-level state machine: guideIndex is the stage (0 or 1) and guideStep the step
			// within it. Each call runs the current step's UI change and advances the step. Calls
			// come from the continue button, from clicks on the expected target, from
			// Btn_click_sure and from round scoring.
			switch (guideIndex)
			{
				case 0:
					switch (guideStep)
					{
						case 0:
							// PlayerTurn lets the learner open a plate. ResetData(false) keeps
							// both seat identities while emptying boards, and ResetScene removes
							// tile objects before the snapshot is rebuilt.
							state = GameState.PlayerTurn;
							guideView.transform.GetChild(0).gameObject.SetActive(true);
							ResetData(false);
							ResetScene();
							SynDataBean synDataBean = JsonMapper.ToObject<SynDataBean>(guideDatas[guideIndex]);
							SynOnlineDishs(synDataBean.trays);
							SynOnlineDeskDish(synDataBean.table);
							SynOnlinePlayer(synDataBean.playerDatas);
							guideView.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
							// The hint labels are placed 80 screen pixels above the projected
							// screen points of plates 5 and 4 (dishs[4] and dishs[3]).
							Vector3 textPosition = MainCamera.WorldToScreenPoint(dishs[4].transform.position);
							textPosition.y += 80;
							guideView.transform.GetChild(0).GetChild(0).GetChild(0).transform.position = textPosition;
							textPosition = MainCamera.WorldToScreenPoint(dishs[3].transform.position);
							textPosition.y += 80;
							guideView.transform.GetChild(0).GetChild(0).GetChild(1).transform.position = textPosition;
							guideStep = 1;
							break;
						case 1:
							guideView.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
							guideView.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
							guideStep = 2;
							break;
						case 2:
							guideView.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
							guideView.transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
							guideStep = 3;
							break;
						case 3:
							guideView.transform.GetChild(0).GetChild(2).GetChild(1).gameObject.SetActive(false);
							guideView.transform.GetChild(0).GetChild(2).GetChild(2).gameObject.SetActive(true);
							guideStep = 4;
							break;
						case 4:
							guideView.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
							guideStep = 5;
							break;
						default:
							// Stage 0 ends by switching to stage 1 and recursing at once, so the
							// second snapshot loads in the same call.
							guideView.transform.GetChild(0).gameObject.SetActive(false);
							guideIndex = 1;
							guideStep = 0;
							ShowNextGuide();
							break;
					}
					break;
				case 1:
					switch (guideStep)
					{
						case 0:
							// Wait keeps dish clicks from starting a choice while stage 1 only
							// explains round scoring.
							state = GameState.Wait;
							guideView.transform.GetChild(1).gameObject.SetActive(true);
							ResetData(false);
							ResetScene();
							SynDataBean synDataBean = JsonMapper.ToObject<SynDataBean>(guideDatas[guideIndex]);
							SynOnlineDishs(synDataBean.trays);
							SynOnlineDeskDish(synDataBean.table);
							SynOnlinePlayer(synDataBean.playerDatas);
							guideView.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
							Vector3 textPosition = MainCamera.WorldToScreenPoint(dishs[4].transform.position);
							textPosition.y += 80;
							guideView.transform.GetChild(1).GetChild(0).GetChild(1).transform.position = textPosition;
							textPosition = MainCamera.WorldToScreenPoint(nextStartFlag.transform.position);
							guideView.transform.GetChild(1).GetChild(0).GetChild(0).transform.position = textPosition;
							guideStep = 1;
							break;
						case 1:
							guideView.transform.GetChild(1).GetChild(0).gameObject.SetActive(false);
							guideStep = 2;
							// Starts real round scoring on the second snapshot.
							// CountPlayerRoundLineScore calls ShowNextGuide in guide mode when
							// JudgeGameOver holds, and that call runs step 2.
							StartCountTurnScore();
							break;
						case 2:
							guideView.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
							textPosition = MainCamera.WorldToScreenPoint(dishs[4].transform.position);
							textPosition.y += 80;
							guideView.transform.GetChild(1).GetChild(1).GetChild(0).transform.position = textPosition;
							// Points at the local player's wall cell at row 1, column 2;
							// brakeObjects is indexed [row, column].
							textPosition = MainCamera.WorldToScreenPoint(meControl.playerBean.playerData.collectData.brakeObjects[1,2].transform.position);
							guideView.transform.GetChild(1).GetChild(1).GetChild(1).transform.position = textPosition;
							guideStep = 3;
							break;
						default:
							guideView.transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
							guideView.transform.GetChild(1).gameObject.SetActive(false);
							guideIndex = 0;
							guideStep = 0;
							guideView.SetActive(false);
							// Leaving stage 1 resets the guide to its start, hides it and runs
							// end-of-game scoring, which ends in ShowGameOver.
							StartCountScore();
							break;
					}
					break;
			}
		}

		public void Btn_guideContinue_click()
		{
			ShowNextGuide();
		}

		//每帧的刷新
		private void Update()
		{
			// Each frame the clouds scroll, then the acting seat's countdown advances. The
			// countdown drives the ring fill, the seconds label, a one-time 5 second warning and,
			// for the local online player, a forced give-up at zero.
			CloudMove();
			//计时
			if (turnSeat != -1 && timeCount > 0)
			{
				GameObject home = homeInfos[turnSeat];
				// True only on the frame the count crosses 5. For example 5.01 with a frame of
				// 0.02 s becomes 4.99, so the warning, sound and shake fire once.
				if (timeCount > 5 && timeCount - Time.deltaTime <= 5)
				{
					ShowToast("只剩5秒执行时间了!");
					audioPlayer.playSound(audioPlayer.sounds[2]);
					home.transform.GetChild(3).transform.DOShakeRotation(0.5f, new Vector3(0f, 0f, 30f));
				}

				// The ring shows the remaining fraction, for example 12 of 30 seconds gives 0.4.
				// It is set before the decrement, so it lags the label by one frame.
				home.transform.GetChild(3).GetChild(0).GetComponent<Image>().fillAmount = timeCount / GameSettingControl.Instance ().timeout;
				timeCount -= Time.deltaTime;
				// Ceiling rounds up, so 4.2 seconds left shows 5 and the label reads 0 only once
				// time is fully spent.
				home.transform.GetChild(3).GetChild(1).GetComponent<Text>().text = string.Empty + System.Math.Ceiling(timeCount);
				if (timeCount <= 0)
				{
					timeCount = 0;
					// Only a seated online player who is still choosing is forced out.
					// CancelChoose puts back any tiles already taken, and InvokeCompleteMessage
					// reports the turn's message as handled. In other modes the count just stops
					// at zero.
					if (me != null && GameSettingControl.Instance ().mode == GameMode.Online) {
						if (state == GameState.PlayerTurn || state == GameState.SelfChoosing) {
							state = GameState.Wait;
							CancelChoose ();
							InvokeCompleteMessage ();
						}
					}
				}
			}
		}
			
		//开始流星动画
		private void PlayStar()
		{
			// Random.Range with int bounds excludes the maximum, so each burst has 1 to 4 stars.
			RandomStar(Random.Range(1,5));
		}

		//随机生成1-4个流星
		private void RandomStar(int num)
		{
			for (int i = 0; i < num; i++)
			{
				GameObject star = Instantiate(Prefab_star);
				star.transform.SetParent(starlayer.transform,false);
				Vector3 pos = star.transform.localPosition;
				pos.x = Random.Range(-300,300);
				pos.y = Random.Range(-300,300);
				star.transform.localPosition = pos;
				float size = Random.Range(0.2f,1f);
				star.transform.localScale = new Vector3(size,size,1);

				// Only the last star of a burst schedules the next one, after 5 to 9 whole seconds
				// (int Random.Range, exclusive maximum). This keeps exactly one pending burst at a
				// time.
				if(i == num -1)
				{
					star.GetComponent<Duel_Frame_Anim>().play_once(()=>{
						Destroy(star);
						Invoke("PlayStar",Random.Range(5,10));
					});
				}else
				{
					star.GetComponent<Duel_Frame_Anim>().play_once(()=>{
						Destroy(star);
					});
				}
			}
		}
      

		//移动云朵
		private void CloudMove()
		{
			Vector3 pos = cloud.transform.localPosition;
			// Moves about 34.1 units per second (1024 / 30). When x passes -(Screen.width + 1024),
			// for example -1774 on a 750 wide screen, it jumps back to 1024 and scrolls across
			// again.
			pos.x -= Time.deltaTime * 1024/30;
			if(pos.x <= -(Screen.width + 1024))
			{
				pos.x = 1024;
			}
			cloud.transform.localPosition = pos;
		}
			
		//高亮当前正在执行动作的玩家
		private void HighlightTurnSeat()
		{
			for(int i = 0;i < homeInfos.Count;i++)
			{
				GameObject theInfo = homeInfos[i];
				// Child 3 of each info panel is the countdown ring that Update fills, so only the
				// acting seat's ring is visible. With turnSeat -1 all are hidden.
				GameObject thehighLigt = theInfo.transform.GetChild(3).gameObject;
				thehighLigt.SetActive(i == turnSeat);
			}
		}

		//初始化游戏场景
		private void InitGame()
		{
			//step1-预创建家
			for (int i = 0; i < 4; i++)
			{
				GameObject newHome = Instantiate(Prefab_home);
				// Home 0 is the front seat and is drawn larger, which is why MoveSelfSeat rotates
				// the local seat's objects onto index 0.
				if(i == 0)
				{
					newHome.transform.localScale = new Vector3(0.85f,0.85f,0.85f);
				}else
				{
					newHome.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
				}
				homes.Add(newHome);
			}

			//step2-预创建菜肴的盘子
			for (int i = 0; i < 9; i++)
			{
				// Nine plates are always created; the player-count switch below destroys the extra
				// ones.
				GameObject newDish = Instantiate(Prefab_dish);
				dishs.Add(newDish);
			}

			//step2-预创建桌上的盘子
			deskDish = Instantiate(Prefab_deskDish);

			//step3-预创建玩家
			for (int i = 0; i < 4; i++)
			{
				GameObject newPlayer = Instantiate(Prefab_player);
				newPlayer.transform.localScale = new Vector3(5,5,5);
				players.Add(newPlayer);
			}
			// After this switch every per-seat list must hold playerNum entries in seat order, and
			// dishPositions must hold one position per plate plus one for the desk, because step 4
			// indexes them all in parallel. Unused objects are removed from the lists and
			// destroyed. Any playerNum other than 2, 3 or 4 skips trimming entirely.
			switch(GameSettingControl.Instance().playerNum)
			{
				case 2:
				{
					//2人模式下玩家1和3的家外信息不摆放
					GameObject outerHomeInfof1 = homeInfos[1];
					// Both objects are fetched before either Remove, because removing index 1
					// first would shift the old index 3 down to 2.
					GameObject outerHomeInfof3 = homeInfos[3];
					homeInfos.Remove(outerHomeInfof1);
					homeInfos.Remove(outerHomeInfof3);
					Destroy(outerHomeInfof1);
					Destroy(outerHomeInfof3);

					//2人模式下玩家1和3的昵称不摆放
					GameObject nickN1 = playersName[1];
					GameObject nickN3 = playersName[3];
					playersName.Remove(nickN1);
					playersName.Remove(nickN3);
					Destroy(nickN1);
					Destroy(nickN3);


					//2人模式下玩家1和3的对象不创建
					GameObject p1 = players[1];
					GameObject p3 = players[3];
					players.Remove(p1);
					players.Remove(p3);
					Destroy(p1);
					Destroy(p3);

					//2人模式下玩家1和3的家不创建
					GameObject home1 = homes[1];
					GameObject home3 = homes[3];
					homes.Remove(home1);
					homes.Remove(home3);
					Destroy(home1);
					Destroy(home3);

					//2人模式下盘子5-8不创建
					GameObject dish5 = dishs[5];
					// Two-player games keep five plates, indices 0 to 4.
					GameObject dish6 = dishs[6];
					GameObject dish7 = dishs[7];
					GameObject dish8 = dishs[8];
					dishs.Remove(dish5);
					dishs.Remove(dish6);
					dishs.Remove(dish7);
					dishs.Remove(dish8);
					Destroy(dish5);
					Destroy(dish6);
					Destroy(dish7);
					Destroy(dish8);

					//2人模式下玩家1和3的家的位置不摆放
					for (int i = 0; i < 3; i++)
					{
						//对准位置，玩家家的位置，菜肴的位置, 家外信息位置，待机位置，开始执行位置
						GameObject homePosition = homePositions[homePositions.Count - 1];
						homePositions.Remove(homePosition);
						Destroy(homePosition);

						GameObject homeWatchPoint = homeWatchPoints[homeWatchPoints.Count - 1];
						homeWatchPoints.Remove(homeWatchPoint);
						Destroy(homeWatchPoint);

						GameObject playerPosition = playerPositions[playerPositions.Count - 1];
						playerPositions.Remove(playerPosition);
						Destroy(playerPosition);

						GameObject aimPosition = aims[aims.Count - 1];
						aims.Remove(aimPosition);
						Destroy(aimPosition);
					}
					GameObject homePosition1 = homePositions[1];
					GameObject homePosition3 = homePositions[3];
					homePositions.Remove(homePosition1);
					homePositions.Remove(homePosition3);
					Destroy(homePosition1);
					Destroy(homePosition3);

					GameObject homeWatchPoint1 = homeWatchPoints[1];
					GameObject homeWatchPoint3 = homeWatchPoints[3];
					homeWatchPoints.Remove(homeWatchPoint1);
					homeWatchPoints.Remove(homeWatchPoint3); 
					Destroy(homeWatchPoint1);
					Destroy(homeWatchPoint3);
						
					GameObject playerPosition1 = playerPositions[1];
					GameObject playerPosition3 = playerPositions[3];
					playerPositions.Remove(playerPosition1);
					playerPositions.Remove(playerPosition3);
					Destroy(playerPosition1);
					Destroy(playerPosition3);

					GameObject aimPosition1 = aims[1];
					GameObject aimPosition3 = aims[3];
					aims.Remove(aimPosition1);
					aims.Remove(aimPosition3);
					Destroy(aimPosition1);
					Destroy(aimPosition3);

					//2人模式盘子的位置不摆放
					//中间盘子
					for (int i = 0; i < 8; i++)
					{
						// Two-player plate layout: the last 8 positions are dropped, then index 5
						// is removed four times, which deletes the original entries 5 to 8. The
						// entry originally at index 9 slides to index 5 and becomes the desk
						// position for the five remaining plates.
						GameObject dishPosition = dishPositions[dishPositions.Count - 1];
						dishPositions.Remove(dishPosition);
						Destroy(dishPosition);
					}

					//非中间盘子
					for (int i = 0; i < 4; i++)
					{
						GameObject dishPosition = dishPositions[5];
						dishPositions.Remove(dishPosition);
						Destroy(dishPosition);
					}
					break;
				}
				
				case 3:
				{
					//3人模式下玩家2的家外信息不摆放
					GameObject outerHomeInfof2 = homeInfos[2];
					homeInfos.Remove(outerHomeInfof2);
					Destroy(outerHomeInfof2);

					//3人模式下玩家2的昵称不摆放
					GameObject nickN2 = playersName[2];
					playersName.Remove(nickN2);
					Destroy(nickN2);


					//3人模式下玩家2的对象不创建
					GameObject p2 = players[2];
					players.Remove(p2);
					Destroy(p2);

					//3人模式下玩家2的家不创建
					GameObject home2 = homes[2];
					homes.Remove(home2);
					Destroy(home2);

					//3人模式下盘子8-9不创建
					GameObject dish8 = dishs[7];
					GameObject dish9 = dishs[8];
					dishs.Remove(dish8);
					dishs.Remove(dish9);
					Destroy(dish8);
					Destroy(dish9);

					//3人模式下玩家4个家的位置不摆放
					for (int i = 0; i < 4; i++)
					{
						//对准位置，玩家家的位置，菜肴的位置, 家外信息位置，待机位置，开始执行位置
						GameObject homePosition = homePositions[0];
						homePositions.Remove(homePosition);
						Destroy(homePosition);

						GameObject homeWatchPoint = homeWatchPoints[0];
						homeWatchPoints.Remove(homeWatchPoint);
						Destroy(homeWatchPoint);

						GameObject playerPosition = playerPositions[0];
						playerPositions.Remove(playerPosition);
						Destroy(playerPosition);

						GameObject aimPosition = aims[0];
						aims.Remove(aimPosition);
						Destroy(aimPosition);
					}
                     
					//3人模式盘子的位置不摆放
					for (int i = 0; i < 10; i++)
					{
						// Dropping the first ten dish positions leaves the three-player layout:
						// seven plate positions followed by the desk position.
						GameObject dishPosition = dishPositions[0];
						dishPositions.Remove(dishPosition);
						Destroy(dishPosition);
					}
					break;
				}
				case 4:
				{
					// Four players keep the first four entries of each layout list, so the last
					// three are dropped.
					for (int i = 0; i < 3; i++)
					{
						//对准位置，玩家家的位置，菜肴的位置, 家外信息位置，待机位置，开始执行位置
						GameObject homePosition = homePositions[homePositions.Count - 1];
						homePositions.Remove(homePosition);
						Destroy(homePosition);

						GameObject homeWatchPoint = homeWatchPoints[homeWatchPoints.Count - 1];
						homeWatchPoints.Remove(homeWatchPoint);
						Destroy(homeWatchPoint);

						GameObject playerPosition = playerPositions[playerPositions.Count - 1];
						playerPositions.Remove(playerPosition);
						Destroy(playerPosition);

						GameObject aimPosition = aims[aims.Count - 1];
						aims.Remove(aimPosition);
						Destroy(aimPosition);
					}

					//4人模式盘子的位置不摆放
					for (int i = 0; i < 8; i++)
					{
						// Dropping the last eight dish positions leaves nine plate positions plus
						// the desk position at index 9.
						GameObject dishPosition = dishPositions[dishPositions.Count - 1];
						dishPositions.Remove(dishPosition);
						Destroy(dishPosition);
					}
					break;
				}
			}
				
			//step4-初始化场景
			for (int i = 0; i < players.Count; i++)
			{
				// Binds each seat's home, figure, aim point and name tag by shared index. The
				// figure's idle position recorded here is where PlayerPutBrake walks it back to.
				homes[i].transform.position = homePositions[i].transform.position;
				HomeControl homeControl = homes[i].GetComponent<HomeControl>();
				homeControl.homeIndex = (i);
				homeControl.homeInfo = homeInfos[i];
				homeControl.watchPoint = homeWatchPoints[i];

				PlayerControl playerControl = players[i].GetComponent<PlayerControl>();
				players[i].transform.position = playerPositions[i].transform.position;
				playerControl.position_Idle = playerPositions[i].transform.position;
				playerControl.transform_Aim = aims[i].transform;
				playerControl.nickName = playersName[i];
			}

			// Runs dishs.Count + 1 times. The last pass places the desk plate on the position
			// after the plate positions.
			for (int i = 0; i <= dishs.Count; i++)
			{
				if(i == dishs.Count)
				{
					deskDish.transform.position = dishPositions[i].transform.position;
				}else
				{
					dishs[i].transform.position = dishPositions[i].transform.position;
				}
			}

			//初始化各种点击回调
			foreach (GameObject home in homes)
			{
				home.GetComponent<HomeControl>().clickCallBack = ClickHomeCallBack;
			}

			foreach (GameObject dish in dishs)
			{
				dish.GetComponent<DishControl>().clickCallBack = ClickDishCallback;
			}
			deskDish.GetComponent<DishControl>().clickCallBack = ClickDishCallback;

			foreach (GameObject line in view_showBoard_Lines)
			{
				line.GetComponent<UIPlaceControl>().clickCallBack = ClickUIPlaceCallback;
			}

			foreach (GameObject player in players)
			{
				player.GetComponent<PlayerControl>().clickCallBack = ClickPlayer;
			}

			foreach (GameObject home in homeInfos)
			{
				InfoControl infontrol = home.GetComponent<InfoControl>();
				// Pairs each info panel with the figure at the same index. MoveSelfSeat later
				// rotates players and homeInfos together, so these pairings stay aligned.
				infontrol.playerControl = players[homeInfos.IndexOf(home)].GetComponent<PlayerControl>();
				infontrol.clickCallBack = ClickPlayer;
			}

			foreach (GameObject playerInfo in playersName)
			{
				InfoControl infoControl = playerInfo.GetComponent<InfoControl>();
				infoControl.playerControl = players[playersName.IndexOf(playerInfo)].GetComponent<PlayerControl>();
				infoControl.clickCallBack = ClickPlayer;
			}
		}

		//自己视角偏移
		private void MoveSelfSeat(int selfSeat)
		{
			// Rotates homes, players and homeInfos right once per step. With 4 seats and selfSeat
			// 2 the lists become [o2, o3, o0, o1], so homes[2] is o0, the enlarged front home.
			// Seat k then maps to index k while the local seat sits at the front position.
			for (int i = 0; i < selfSeat; i++)
			{
				//家
				GameObject lastOne = homes[homes.Count-1];
				homes.Remove(lastOne);
				homes.Insert(0,lastOne);

				//玩家
				GameObject lastP = players[players.Count - 1];
				players.Remove(lastP);
				players.Insert(0,lastP);

				//家外信息
				GameObject homeInfo = homeInfos[players.Count - 1];
				homeInfos.Remove(homeInfo);
				homeInfos.Insert(0,homeInfo);
			}
		}

		//还原视角偏移
		private void ResetSelfSeat(int selfSeat)
		{
			// Rotates left the same number of times, which undoes MoveSelfSeat for that seat.
			for (int i = 0; i < selfSeat; i++)
			{
				//家
				GameObject firstOne = homes[0];
				homes.Remove(firstOne);
				homes.Add(firstOne);

				//玩家
				GameObject firstP = players[0];
				players.Remove(firstP);
				players.Add(firstP);

				//家外信息
				GameObject homeInfo = homeInfos[0];
				homeInfos.Remove(homeInfo);
				homeInfos.Add(homeInfo);
			}
		}

		//重置游戏数据-单机模式下，用于开始下一局游戏，联网模式下，用于接受游戏数据
		private void ResetData(bool isSingleGame)
		{
			// Clears turn, timer and start-flag state. With isSingleGame false, seats and
			// identities survive and only boards are replaced, for guide and sync reloads. With
			// true everything is cleared and the seat rotation is undone using meSeat before
			// meSeat is reset, so that order matters.
			turnSeat = -1;
			timeCount = 0;
			HighlightTurnSeat();
			nextStartSeat = -1;
			roundNum = 1;
			if (isSingleGame)
			{
				state = GameState.Idle;
				brakesData = null;
				ResetSelfSeat(meSeat);
				meSeat = -1;
				me = null;
				meControl = null;
            }
			foreach (GameObject p in players)
			{
				PlayerControl pc = p.GetComponent<PlayerControl>();
				if(isSingleGame)
				{
					pc.playerBean = new PlayerBean();
				}else
				{
					pc.playerBean.playerData = new PlayerDataBean();
				}
				// Destroys the tile objects still recorded in each action bean before the bean is
				// reset.
				foreach (GameObject brake in pc.actionBean.dishBrakes)
				{
					Destroy(brake);
				}
				pc.ResetActionBean();
			}
		}

		//重置UI界面和场上的ui资源
		private void ResetScene()
		{
			// Clears scene objects only, not player data, so it is paired with ResetData. Plate
			// slots and home slots each hold at most one tile as their first child. Desk tiles sit
			// directly under one container, and home children 0, 1 and 2 are pattern-line, wall
			// and floor slots.
			panel_choose.SetActive(false);
			panel_gameOver.SetActive(false);
			view_showDish.SetActive(false);
			view_showBoard.SetActive(false);
			nextStartFlag.SetActive(false);

			// Removes floating score labels still on the overlay.
			for (int i = 0; i < layer_activeShow.transform.childCount; i++)
			{
				Destroy(layer_activeShow.transform.GetChild(i).gameObject);
			}

			ClearUIDish();
			ClearUIBoard();

			foreach (GameObject dish in dishs)
			{
				Transform inner = dish.transform.GetChild(0);
				for (int i = 0; i < inner.childCount; i++)
				{
					if(inner.GetChild(i).transform.childCount > 0)
					{
						Destroy(inner.GetChild(i).transform.GetChild(0).gameObject);
					}
				}
			}
			Transform deskInner = deskDish.transform.GetChild(0).GetChild(0);
			for (int i = 0; i < deskInner.childCount; i++)
			{
				Destroy(deskInner.GetChild(i).gameObject);
			}

			foreach (GameObject home in homes)
			{
				Transform lines = home.transform.GetChild(0);
				for (int i = 0; i < lines.childCount; i++)
				{
					if(lines.GetChild(i).transform.childCount > 0)
					{
						Destroy(lines.GetChild(i).transform.GetChild(0).gameObject);
					}
				}
				Transform board = home.transform.GetChild(1);
				for (int i = 0; i < board.childCount; i++)
				{
					if(board.GetChild(i).transform.childCount > 0)
					{
						Destroy(board.GetChild(i).transform.GetChild(0).gameObject);
					}
				}
				Transform fall = home.transform.GetChild(2);
				for (int i = 0; i < fall.childCount; i++)
				{
					if(fall.GetChild(i).transform.childCount > 0)
					{
						Destroy(fall.GetChild(i).transform.GetChild(0).gameObject);
					}
				}
			}

			foreach (GameObject info in homeInfos)
			{
				InfoControl infoScript = info.GetComponent<InfoControl>();
				infoScript.score2.gameObject.SetActive(false);
				infoScript.score3.gameObject.SetActive(false);
				// Every score panel goes back to the single sprite black0, with the tens and
				// hundreds digits hidden.
				infoScript.score1.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Bricks/black0").GetComponent<SpriteRenderer>().sprite;
			}
		}

		//刷新正在点击的菜肴上的方块-多彩方块被怕点击或者分详细方块时被动调用
		private void RefreshShowUIDish()
		{
			// Destroys the panel icons first. If the plate emptied meanwhile the panel closes;
			// otherwise ShowChooseDish rebuilds the icons from the plate's current tiles.
			for (int i = 0; i < view_showDish.transform.GetChild(0).childCount; i++)
			{
				Transform brakePosition = view_showDish.transform.GetChild(0).GetChild(i).GetChild(0);
				if(brakePosition.childCount > 0)
				{
					Destroy(brakePosition.GetChild(0).gameObject);
				}
			}

			if(dishShowing.GetComponent<DishControl>().isEmpty)
			{
				dishShowing = null;
				panel_choose.SetActive(false);
				view_showDish.SetActive(false);
			}else
			{
				ShowChooseDish(dishShowing);
			}
		}

		//玩家抽取方块-thePlayer：玩家对象，actionBean：动作信息，finishCallBack：完成回调
		private void PlayerChooseBrake(GameObject thePlayer,UserActionBean actionBean,System.Action finishCallBack)
		{
			// Animates a pick and moves tile objects. The figure appears at the plate, bends and
			// picks, then walks to its aim point, and finishCallBack runs after the last wait. A
			// null actionBean means the player's own stored actionBean, which the local path
			// relies on.
			PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
			if(actionBean == null)
			{
				actionBean = playerControl.actionBean;
			}
			playerControl.animator.SetInteger("PlayerState", 1);
            //动作：玩家走到菜肴处
            DOTween.Sequence().AppendInterval(animationTIme_player_appear).OnComplete(() =>
			{
				playerControl.animator.SetInteger("PlayerState", 2);
				thePlayer.transform.position = actionBean.dish.transform.position;
				thePlayer.transform.eulerAngles = new Vector3(0f, 160f, 0f);
                //动作：玩家向下俯身
                DOTween.Sequence().AppendInterval(animationTIme_player_hold).OnComplete(() =>
				{
					playerControl.animator.SetInteger("PlayerState", 0);
					//动作：玩家拾取方块
					DOTween.Sequence().AppendInterval(animationTIme_player_hold).OnComplete(() =>
					{
						//声效
						audioPlayer.playSound(audioPlayer.sounds[4]);

						//单机模式下设置下一个先手玩家为自己
						if(actionBean.dish == deskDish)
						{
							if(nextStartSeat == - 1)
							{
								nextStartSeat = playerControl.playerBean.seatnum;
								playerControl.isNextStart = true;
								playerControl.isJustGetNextStartFlag = true;
								nextStartFlag.SetActive(true);
								//方块位置
								nextStartFlag.transform.position = homes[playerControl.playerBean.seatnum].transform.GetChild(2).GetChild(thePlayer.GetComponent<PlayerControl>().playerBean.playerData.wasteData.wasteBrakes.Count).position;
								nextStartFlag.transform.localScale = new Vector3(0,0,0);
								nextStartFlag.transform.DOScale(new Vector3(1f,1f,1f),0.5f);
							}else
							{
								playerControl.isJustGetNextStartFlag = false;
							}

							//单机模式下玩家将盘中颜色方块放入自己的储物器
							for (int i = 0; i < actionBean.dish.transform.GetChild(0).GetChild(0).childCount; i++)
							{
								Transform brakePosition = actionBean.dish.transform.GetChild(0).GetChild(0).GetChild(i);
								// Desk tiles are direct children, so only those of the chosen
								// colour are recorded and bound to the figure; other colours stay.
								if(brakePosition.GetComponent<BrakeControl>().brakeBean.tiling == actionBean.brakeColor)
								{
									actionBean.dishBrakeBeans.Add(brakePosition.GetComponent<BrakeControl>().brakeBean);
									actionBean.dishBrakes.Add(brakePosition.gameObject);
									brakePosition.GetComponent<BrakeControl>().BindToPlayer(thePlayer, actionBean.brakes_put.Count);
									actionBean.brakes_put.Add(brakePosition.gameObject);
								}
							}
							for (int i = 0; i < actionBean.brakes_put.Count; i++) {
								actionBean.brakes_put [i].transform.parent = null;
							}
							//单机模式下检测盘子是否为空
							if(actionBean.dish.transform.GetChild(0).GetChild(0).childCount == 0)
							{
								actionBean.dish.GetComponent<DishControl> ().isEmpty = true;
							}
						}else
						{
							// Taking from a normal plate: every tile is recorded in dishBrakeBeans
							// and dishBrakes so CancelChoose can rebuild the plate. Tiles of the
							// chosen colour bind to the figure, and the rest move to the desk with
							// a 0.05 s stagger per slot index.
							for (int i = 0; i < actionBean.dish.transform.GetChild(0).childCount; i++)
							{
								if(actionBean.dish.transform.GetChild(0).GetChild(i).childCount == 0)
								{
									continue;
								}
								Transform brakePosition = actionBean.dish.transform.GetChild(0).GetChild(i).GetChild(0);
								actionBean.dishBrakeBeans.Add(brakePosition.GetComponent<BrakeControl>().brakeBean);
								actionBean.dishBrakes.Add(brakePosition.gameObject);

								if(brakePosition.GetComponent<BrakeControl>().brakeBean.tiling == actionBean.brakeColor)
								{
									brakePosition.GetComponent<BrakeControl>().BindToPlayer(thePlayer,actionBean.brakes_put.Count);
									actionBean.brakes_put.Add(brakePosition.gameObject);
								}else
								{
									//非颜色方块的处理，这里只传了表现数据，逻辑数据在服务器上处理
									brakePosition.GetComponent<BrakeControl>().dish = deskDish;
									deskDish.GetComponent<DishControl>().isEmpty = false;
									brakePosition.SetParent(deskDish.transform.GetChild(0).GetChild(0), true);
									DOTween.Sequence().AppendInterval(i * 0.05f)
										.Append(brakePosition.transform.DOLocalMove(new Vector3(0f,Random.Range(-0.2f,0.2f),Random.Range(-0.2f,0.2f)),0.2f));
                                        
								}
							}
							for (int i = 0; i < actionBean.brakes_put.Count; i++) {
								actionBean.brakes_put [i].transform.parent = null;
							}
							// A normal plate is always emptied by one pick.
							actionBean.dish.GetComponent<DishControl> ().isEmpty = true;
						}


						//延时以完成拾取动方块动作
						playerControl.animator.SetInteger("PlayerState", 1);
						DOTween.Sequence().AppendInterval(animationTIme_player_hold).OnComplete(() =>
						{
							playerControl.animator.SetInteger("PlayerState", 2);
							thePlayer.transform.position = playerControl.transform_Aim.position;
							thePlayer.transform.eulerAngles = new Vector3(0f, 300f, 0f);
							DOTween.Sequence().AppendInterval(animationTIme_player_hold).OnComplete(() => {
								playerControl.animator.SetInteger("PlayerState", 0);
								DOTween.Sequence().AppendInterval(animationTIme_player_hold).OnComplete(() => {
									if(finishCallBack != null)
									{
										finishCallBack();
									}
								});
							});
						});
					});
				});
			});
		}

		//玩家放方块-thePlayer：玩家对象，actionBean：动作信息，finishCallBack：完成回调
		private void PlayerPutBrake(GameObject thePlayer,UserActionBean actionBean,System.Action finishCallBack)
		{
			// Places the picked tiles on a pattern line or the floor, then walks the figure back.
			// It uses the player's stored actionBean when given null.
			PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
				
			if(actionBean == null)
			{
				actionBean = playerControl.actionBean;
			}


			//本地玩家摆放方块
			if(actionBean.putLine >= 0 && actionBean.putLine < 5)
			{
				//放置方块到对应布局线上
				for (int i = 0; i < actionBean.brakes_put.Count; i++)
				{
					GameObject temp = actionBean.brakes_put[i];
					BrakeControl tempBrake = temp.GetComponent<BrakeControl>();
					tempBrake.RemoveBind();
					BrakeBean tempLineBean = playerControl.playerBean.playerData.roundData.linesNum[actionBean.putLine];
					AlvaraAudioPlayer tempAudioChange = temp.GetComponent<BrakeControl>().audioPlayer;
					if(tempLineBean.num < actionBean.putLine + 1)
					{
						int index = 0;
						switch (actionBean.putLine)
						{
							case 0: 
								break;
							case 1:
								index = 1;
								break;
							case 2:
								index = 3;
								break;
							case 3:
								index = 6;
								break;
							case 4:
								index = 10;
								break;
						}
						Transform linePosition = homes[playerControl.playerBean.seatnum].transform.GetChild(0).GetChild(index + tempLineBean.num);
						temp.transform.rotation = new Quaternion();
						temp.transform.localScale = Vector3.zero;
						temp.transform.SetParent(linePosition, false);
						temp.transform.localPosition = Vector3.zero;

						// Tile i waits i × 0.2 s, plays its sound, then scales up over 0.2 s, so
						// tiles appear one after another.
						DOTween.Sequence().AppendInterval(i * animationTIme_showBrake)
							.AppendCallback(()=>{
								tempAudioChange.playSound(tempAudioChange.sounds[0]); })
							.Append(temp.transform.DOScale(new Vector3(1,1,1),animationTIme_showBrake));

						// The first tile on an empty line sets the line's colour, which
						// JudgePlayerPutLine then enforces.
						if(tempLineBean.num == 0)
						{
							tempLineBean.tiling = tempBrake.brakeBean.tiling;
						}

						playerControl.playerBean.playerData.roundData.lineBrakes[index + tempLineBean.num] = temp;
						tempLineBean.num ++;
					}else
					{
						// The floor has 7 slots, and the start marker takes one when held. With 6
						// waste tiles, or 5 plus the marker, a further tile is destroyed instead,
						// and in single mode its bean goes back to the bag.
						if(playerControl.playerBean.playerData.wasteData.wasteBrakes.Count + (playerControl.isNextStart ? 1 : 0)>= 7)
						{
							if(GameSettingControl.Instance().mode == GameMode.Single)
							{
								brakesData.Add(tempBrake.brakeBean);	
							}
							Destroy(temp);
						}else
						{
							Transform fallPosition = homes[playerControl.playerBean.seatnum].transform.GetChild(2).GetChild(playerControl.playerBean.playerData.wasteData.wasteBrakes.Count + (playerControl.isNextStart ? 1 : 0));
							temp.transform.rotation = new Quaternion();
							temp.transform.localScale = Vector3.zero;
							temp.transform.SetParent(fallPosition,false);
							temp.transform.localPosition = Vector3.zero;
							DOTween.Sequence().AppendInterval(i * animationTIme_showBrake)
								.AppendCallback(()=>{
									tempAudioChange.playSound(tempAudioChange.sounds[1]); })
								.Append(temp.transform.DOScale(new Vector3(1,1,1),animationTIme_showBrake));
							playerControl.playerBean.playerData.wasteData.wasteBrakes.Add(temp);
						}
					}
				}
			}else
			{
				//放置方块到对应废弃区层
				for (int i = 0; i < actionBean.brakes_put.Count; i++)
				{
					GameObject temp = actionBean.brakes_put[i];
					BrakeControl tempBrake = temp.GetComponent<BrakeControl>();
					tempBrake.RemoveBind();
					if(playerControl.playerBean.playerData.wasteData.wasteBrakes.Count + (playerControl.isNextStart ? 1 : 0)>= 7)
					{
						if(GameSettingControl.Instance().mode == GameMode.Single)
						{
							brakesData.Add(tempBrake.brakeBean);	
						}
						Destroy(temp);
					}else
					{
						AlvaraAudioPlayer tempAudioChange = temp.GetComponent<BrakeControl>().audioPlayer;
						Transform fallPosition = homes[playerControl.playerBean.seatnum].transform.GetChild(2).GetChild(playerControl.playerBean.playerData.wasteData.wasteBrakes.Count + (playerControl.isNextStart ? 1 : 0));
						temp.transform.rotation = new Quaternion();
						temp.transform.localScale = Vector3.zero;
						temp.transform.SetParent(fallPosition,false);
						temp.transform.localPosition = Vector3.zero;
						DOTween.Sequence().AppendInterval(i * animationTIme_showBrake)
							.AppendCallback(()=>{
								tempAudioChange.playSound(tempAudioChange.sounds[1]); })
							.Append(temp.transform.DOScale(new Vector3(1,1,1),animationTIme_showBrake));
						playerControl.playerBean.playerData.wasteData.wasteBrakes.Add(temp);
					}
				}
			}
			//玩家返回执行位置
			Vector3 centerPos = (thePlayer.transform.position + playerControl.position_Idle)/2;
			centerPos.x -= 0.5f;
			centerPos.z += 0.5f;
			Vector3[] _path = new Vector3[] { thePlayer.transform.position, centerPos, playerControl.position_Idle };
			playerControl.animator.SetInteger("PlayerState", 3);
			thePlayer.transform.eulerAngles = new Vector3(0f,340f,0f);

			DOTween.Sequence().AppendInterval(animationTIme_showBrake * actionBean.brakes_put.Count)
				.Append(thePlayer.transform.DOPath(_path,1,PathType.CatmullRom,PathMode.Full3D,10))
				.OnComplete(()=>{
					playerControl.animator.SetInteger("PlayerState", 0);
					DOTween.Sequence().Append(thePlayer.transform.DOMove(playerControl.position_Idle,0.5f)).Join(thePlayer.transform.DORotate(playerControl.rotate_Idle.eulerAngles,0.5f)).OnComplete(() => {
						if(finishCallBack != null)
						{
							finishCallBack();
						}
					});
				});
		}

		//开始计算一轮的得分
		private void StartCountTurnScore()
		{
			// Called through Invoke by name. Scoring always starts with players[0], and each
			// player's chain hands on to the next index.
			CountPlayerRoundScore(players[0]);
		}

		//开始计算游戏结束后的得分
		private void StartCountScore()
		{
			// Also called through Invoke by name; end-of-game scoring walks players in list order
			// the same way.
			CountGameScore(players[0]);
		}

		//开始联机游戏
		private void StartOnlineGame()
		{
			//签到语音
			InitRtmp();
				
			//获取自己的位置
			foreach (RoomMemberData roomMemberData in NetManager.Instance().userData.roomMemberDataList)
			{
				// Rotates the lists by the local member's seat so that seat sits at the front
				// home. A spectator matches no member, so no rotation happens.
				if(roomMemberData.userid == NetManager.Instance().userData.userid)
				{
					MoveSelfSeat(roomMemberData.seatNum);
					break;
				}
			}
			// Must follow the rotation, since RefreshplayerState looks figures up by seatnum.
			RefreshOnlineGamePlayers ();
		}

		public void RefreshOnlineGamePlayers()
		{
			foreach (RoomMemberData roomMemberData in NetManager.Instance().userData.roomMemberDataList)
			{
				//初始化玩家数据
				PlayerBean newPlayerData = new PlayerBean()
				{
					userid = roomMemberData.userid,
					nickname = roomMemberData.nickName,
					iconurl = roomMemberData.iconUrl,
					seatnum = roomMemberData.seatNum,
					isonline = !roomMemberData.offLine
				};
				RefreshplayerState (newPlayerData);
			}
			// The exit button is offered only to spectators, who have no seat.
			btn_exit.SetActive (me == null);
		}

		private void RefreshplayerState(PlayerBean playerBean) {
			GameObject pp = players[playerBean.seatnum];
			PlayerControl pc = pp.GetComponent<PlayerControl>();
			// The board data moves over to the new bean before the swap, so refreshing identities
			// never clears tiles or scores.
			playerBean.playerData = pc.playerBean.playerData;
			pc.playerBean = playerBean;
			homeInfos[playerBean.seatnum].GetComponent<InfoControl>().num.sprite = Resources.Load<GameObject>("Prefabs/Bricks/black" + (playerBean.seatnum+1)).GetComponent<SpriteRenderer>().sprite;
			pc.nickName.transform.GetChild(1).GetComponent<Text>().text = playerBean.nickname;
			CircleImage headIcon = homeInfos[playerBean.seatnum].GetComponent<InfoControl>().headIcon;
			headIcon.GetComponent<AsyncImageDownload>().SetAsyncCircleImage(
				playerBean.iconurl, headIcon);
			// Shows the offline marker on the name tag when the member is offline.
			pc.nickName.transform.GetChild(0).GetChild(0).gameObject.SetActive (!playerBean.isonline);
			if(pc.playerBean.userid == NetManager.Instance().userData.userid) {
				meSeat = playerBean.seatnum;
				me = pp;
				meControl = pp.GetComponent<PlayerControl>();
			}
		}

		//处理所有收到的消息 - message：原始数据
		public void ReceiveMessage(string message)
		{
			// Drops anything not shaped like a JSON object, anything not from the server and,
			// until isReady, everything except new-round (201), game-over (208) and data-sync
			// messages.
			if(!message.StartsWith(@"{") || !message.EndsWith(@"}"))
			{
				return;
			}
			ReceiveMessageBean receiveMessageBean = JsonUtility.FromJson<ReceiveMessageBean>(message);
			if(receiveMessageBean == null)
			{
				return;
			}
			if(!receiveMessageBean.fromserver)
			{
				return;
			}
			//在游戏还没准备好的时候，只接受准备数据、游戏结束数据、游戏套接数据
			if(!isReady && receiveMessageBean.code != 201 && receiveMessageBean.code != 208 && receiveMessageBean.code != MsgCode.DATA_SYNC)
			{
				return;
			}
			//套接数据不再是自己的，则不处理如果是自己的数据直接播放
			if(receiveMessageBean.code == MsgCode.DATA_SYNC)
			{
				// A data sync addressed to another player id is ignored.
				SynDataBean synDataBean = JsonMapper.ToObject<SynDataBean>(receiveMessageBean.body);
				if(synDataBean.playerId != NetManager.Instance().userData.userid)
				{
					return;
				}

            }
			// A sync or a game-over supersedes queued messages, so the queue is cleared before
			// this one is held.
			if(receiveMessageBean.code == MsgCode.DATA_SYNC || receiveMessageBean.code == 208)
			{
				ResetMessagesHolder();
			}
			HoldAMessage(message);
		}

		//根据code解析数据-message：原始数据
		public override void ReceiveAMessage(string message)
		{
			// Applies one held message. Stale messages are reported complete at once. Each case
			// either reports completion immediately, after a delay, at the end of its animation or
			// scoring chain, or, for the local player's own turn, only after that player acts or
			// times out.
			base.ReceiveAMessage(message);
			//处理数据
			ReceiveMessageBean receiveMessageBean = JsonUtility.FromJson<ReceiveMessageBean>(message); 
			// Equal timestamps still pass; only strictly older messages, such as 100 arriving
			// after 120, are skipped.
			if(receiveMessageBean.timestamp < timeStamp)
			{
				InvokeCompleteMessage();
				return;
			}
			timeStamp = receiveMessageBean.timestamp;
			switch (receiveMessageBean.code)
			{
				case 201:
					//游戏通知投票可以执行
					if(roundNum == 1)
					{
						isReady = true;
						ShowToast ("游戏开始");
					} else
					{
						ShowToast("第 " + roundNum + " 轮");
					}
					PrepareNewRound(JsonMapper.ToObject<NewRoundBean>(receiveMessageBean.body));

            		// Incremented after the toast, so the toast shows the round being started.
            		roundNum++;
					InvokeCompleteMessage(animationTIme_score);
					break;
				
				case 213:
					//服务器下发执行玩家的id
					//判断如果是自己的不做处理，如果是别人的在10秒内便进入正常操作流程
					GameResultPlayerBean currentPlayerInfo = JsonMapper.ToObject<GameResultPlayerBean>(receiveMessageBean.body);
					foreach (GameObject o in players)
					{
						PlayerBean p = o.GetComponent<PlayerControl>().playerBean;
						if(p.userid == currentPlayerInfo.playerId)
						{
							//重置计时
							timeCount = GameSettingControl.Instance().timeout;
							turnSeat = p.seatnum;
							HighlightTurnSeat();
							//重置之前保存的操作
							PlayerControl c = o.GetComponent<PlayerControl>();
							c.ResetActionBean();

							//如果是自己
							if(p.userid == NetManager.Instance().userData.userid)
							{
								audioPlayer.playSound(audioPlayer.sounds[1]);
								state = GameState.PlayerTurn;
								ShowToast("该你执行了");
								//刷新UI上方格的数据
								if(dishShowing != null)
								{
									RefreshShowUIDish();
								}
							}else
							{
								state = GameState.Wait;
								//提示等待他家执行
								ShowToast("等待"+(turnSeat + 1)+"号玩家执行");
							}
							// Completion is reported now unless this is the local online player's
							// own turn. Then it waits for Btn_click_sure's put animation or for
							// Update's timeout.
							if(GameSettingControl.Instance().mode != GameMode.Online || state != GameState.PlayerTurn)
							{
								InvokeCompleteMessage();
							}
							break;
						}
					}
					break;
				
				case 203:
					//某一玩家做出选择
					ChooseResultBean result = JsonMapper.ToObject<ChooseResultBean>(receiveMessageBean.body);
					foreach (GameObject p in players)
					{
						PlayerControl pc = p.GetComponent<PlayerControl>();
						if(pc.playerBean.userid == result.playerId)
						{
							// The local player's own move was already animated by Btn_click_sure,
							// so it is skipped. When the server made the move on the player's
							// behalf (isRobort), any half-made local choice is undone first and
							// the server's move is replayed.
							if(GameSettingControl.Instance().mode == GameMode.Online && me == p)
							{
								if(result.isRobort)
								{
									CancelChoose();
								}
								else
								{
									//如果是自己做出选择，则不做处理重新加入之前的方法
									InvokeCompleteMessage();
									return;
								}
							}
							PlayerMakeChoice(p, result);
							return;
						}
					}
					InvokeCompleteMessage();
					break;
				
				case 214:
					//本轮结束
					timeCount = 0;
					turnSeat = -1;
					HighlightTurnSeat();
					ShowToast("本轮结束，开始计算得分");
					Invoke("StartCountTurnScore",1.5f);
					break;
				
				case 204:
					//本局结束(预定即将废弃)
					gameResoultBean = JsonMapper.ToObject<GameResoultBean>(receiveMessageBean.body);
					//本轮结束
					timeCount = 0;
					turnSeat = -1;
					HighlightTurnSeat();
					ShowToast("本轮结束，开始计算得分");
					Invoke("StartCountTurnScore",1.5f);
					break;
				
				case 208:
					//游戏结束
					gameResoultBean = JsonMapper.ToObject<GameResoultBean>(receiveMessageBean.body);
					timeCount = 0;
					turnSeat = -1;
					HighlightTurnSeat();
					ShowGameOver();
					break;

				case MsgCode.DATA_SYNC:
					//接受到游戏套接数据
					//适配来自服务器的游戏套接数据
					SynDataBean synDataBean = JsonMapper.ToObject<SynDataBean>(receiveMessageBean.body);
					//刷新基本数据
					if(state != GameState.Idle)
					{
						GameObject messageBox = GameObject.Find("messageBox");
						if(messageBox != null)
						{
							Destroy(messageBox);
						}
						DOTween.KillAll();
						foreach (GameObject p in players)
						{
							PlayerControl pc = p.GetComponent<PlayerControl>();
							p.transform.position = pc.position_Idle;
							p.transform.rotation = pc.rotate_Idle;
							pc.animator.SetInteger("PlayerState", 0);
						}
						ResetData(false);
						ResetScene();
					}
					// The server's round is zero-based against roundNum. For example round 2 gives
					// roundNum 3, and it is lowered back to 2 below when no acting player is
					// found.
					roundNum = synDataBean.round + 1;
					timeCount = synDataBean.timeLeft;

					//适配来自服务器的菜肴数据
					SynOnlineDishs(synDataBean.trays);

					//适配来自服务器的公共区数据
					SynOnlineDeskDish(synDataBean.table);

					//适配来自服务器的玩家数据
					SynOnlinePlayer(synDataBean.playerDatas);

					isReady = true;
					//显示当前执行玩家
					bool isHas = false;
					foreach (GameObject p in players)
					{
						PlayerControl pc = p.GetComponent<PlayerControl>();
						if(pc.playerBean.userid == synDataBean.currentPlayerId)
						{
							turnSeat = pc.playerBean.seatnum;
							HighlightTurnSeat();
							//提示信息
							//判断如果是自己执行则提示进入选择模式，如果是别人执行，则当自己执行时清除主观选择，其他操作暂时不影响
							if(synDataBean.currentPlayerId == NetManager.Instance().userData.userid)
							{
								// When the snapshot says it is the local player's turn, completion
								// is not reported, so the queue waits for that player's move.
								state = GameState.PlayerTurn;
								ShowToast("该你执行了");
							}else
							{
								state = GameState.Wait;
								ShowToast("等待"+(turnSeat + 1)+"号玩家执行");
								InvokeCompleteMessage();
							}
							isHas = true;
							break;
						}
					}

					if(!isHas)
					{
						roundNum -= 1;
						InvokeCompleteMessage();
					}
					break;
				
				default:
					InvokeCompleteMessage();
					break;
			}
		}

		//取消当前选择 针对自己进行处理
		private void CancelChoose()
		{
			// Only meaningful for a seated player; me must be set.
			PlayerControl pc = me.GetComponent<PlayerControl>();
			GameObject messageBox = GameObject.Find("messageBox");
			if(messageBox != null)
			{
				Destroy(messageBox);
			}
			DOTween.KillAll();
			me.transform.position = pc.position_Idle;
			me.GetComponent<PlayerControl>().animator.SetInteger("PlayerState", 0);
			state = GameState.Wait;
			panel_choose.SetActive(false);
			view_showDish.SetActive(false);
			ClearUIDish();
			view_showBoard.SetActive(false);
			ClearUIBoard();

			//如果动作成功就不做取消动作
			UserActionBean ba = pc.actionBean;
			// If a pick already moved tiles, the plate is rebuilt from the recorded beans. Desk
			// tiles get new random offsets, and plate tiles go into slot i in recorded order. The
			// held tile objects are destroyed.
			if(ba.dish != null && ba.dishBrakeBeans.Count > 0)
			{
				//将方块重新放回tray
				ba.dish.GetComponent<DishControl>().isEmpty = false;
				foreach (GameObject brake in ba.dishBrakes)
				{
					Destroy(brake);
				}
				for (int i = 0; i < ba.dishBrakeBeans.Count; i++)
				{
					BrakeBean brakeBean = ba.dishBrakeBeans[i];
					GameObject brake = Instantiate(Prefab_Brakes[brakeBean.tiling]);
					GameObject tray = ba.dish;
					if(ba.dish == deskDish)
					{
						brake.transform.SetParent(deskDish.transform.GetChild(0).GetChild(0),false);
						brake.transform.DOLocalMove(new Vector3(0f,Random.Range(-0.2f,0.2f),Random.Range(-0.2f,0.2f)),0.2f);
					}else
					{
						Transform position = tray.transform.GetChild(0).GetChild(i);
						brake.transform.position = Vector3.zero;
						brake.transform.SetParent(position,false);
					}

					BrakeControl brakeControl = brake.GetComponent<BrakeControl>();
					brakeControl.dish = tray;
					brakeControl.brakeBean = brakeBean;
				}

				//更改UIHome中数据
				if(ba.dish == deskDish &&pc.isJustGetNextStartFlag)
				{
					pc.isJustGetNextStartFlag = false;
					nextStartFlag.SetActive(false);
					pc.isNextStart = false;
					nextStartSeat = -1;
				}
				
				//清除动作
				
				pc.ResetActionBean();
			}
		}

		//开始新的一轮
		private void PrepareNewRound(NewRoundBean newRoundBean)
		{
			// A slot value of -1 means no tile. A plate whose slots are all -1 is only marked
			// empty.
			foreach (DishBean d in newRoundBean.trays)
			{
				bool isEmpty = true;
				foreach (int i in d.tilings)
				{
					if(i != -1)
					{
						isEmpty = false;
					}
				}
				// Plate indices from the server start at 1.
				GameObject tray = dishs[d.index - 1];
				tray.GetComponent<DishControl>().isEmpty = isEmpty;

				if(isEmpty)
				{
					continue;
				}
				tray.GetComponent<DishControl>().isEmpty = false;
				for (int i = 0; i < d.tilingsNum; i++)
				{
					if(d.tilings[i] == -1)
					{
						continue;
					}
					BrakeBean b = new BrakeBean();
					b.tiling = d.tilings[i];
					Transform position = tray.transform.GetChild(0).GetChild(i);
					GameObject brake = Instantiate(Prefab_Brakes[b.tiling]);
					brake.transform.position = Vector3.zero;
					brake.transform.SetParent(position,false);
					BrakeControl brakeControl = brake.GetComponent<BrakeControl>();
					brakeControl.dish = tray;
					brakeControl.brakeBean = b;
				}

				// The tilings list is shared with the message bean rather than copied into a new
				// list.
				tray.GetComponent<DishControl>().dishBean = new DishBean{
					index = d.index,
					tilingsNum = d.tilingsNum,
					tilings = d.tilings
				};
			}

			// A new round has no start-marker holder yet.
			nextStartSeat = -1;
		}

		//玩家做出选择
		private void PlayerMakeChoice(GameObject thePlayer,ChooseResultBean chooseResultBean)
		{
			// Turns a server choice into an action. choiceFrom 0 is the desk plate and higher
			// values are 1-based plates. choiceLine is 1-based, so 6 becomes putLine 5, which
			// PlayerPutBrake sends to the floor.
			state = GameState.Wait;
			UserActionBean actionBean = new UserActionBean();
			actionBean.dish = chooseResultBean.choiceFrom == 0 ? deskDish : dishs[chooseResultBean.choiceFrom - 1];
			actionBean.brakeColor = chooseResultBean.choiceTiling;
			actionBean.putLine = chooseResultBean.choiceLine - 1;
			PlayerChooseBrake(thePlayer, actionBean, () =>
			{
				if(dishShowing != null)
				{
					RefreshShowUIDish();
				}

				PlayerPutBrake(thePlayer, actionBean ,()=> {
					InvokeCompleteMessage(animationTIme_player_fly);
				});
			});
		}

		//同步菜肴数据
		private void SynOnlineDishs(List<DishBean> trays)
		{
			// Same rebuild as PrepareNewRound, except the server's bean is stored as-is.
			// ResetScene must have cleared the plates first, since tiles are only added here.
			foreach (DishBean d in trays)
			{
				GameObject tray = dishs[d.index - 1];
				bool isEmpty = true;
				foreach (int i in d.tilings)
				{
					if(i != -1)
					{
						isEmpty = false;
					}
				}
				tray.GetComponent<DishControl>().isEmpty = isEmpty;
				tray.GetComponent<DishControl>().dishBean = d;

				if(isEmpty)
				{
					continue;
				}

				for (int i = 0; i < d.tilingsNum; i++)
				{
					if(d.tilings[i] == -1)
					{
						continue;
					}
					BrakeBean b = new BrakeBean();
					b.tiling = d.tilings[i];
					Transform position = tray.transform.GetChild(0).GetChild(i);
					GameObject brake = Instantiate(Prefab_Brakes[b.tiling]);
					brake.transform.position = Vector3.zero;
					brake.transform.SetParent(position,false);
					BrakeControl brakeControl = brake.GetComponent<BrakeControl>();
					brakeControl.dish = tray;
					brakeControl.brakeBean = b;
				}
			}
		}

		//同步桌子上的菜肴（公共区）
		private void SynOnlineDeskDish(DishBean tray)
		{
			GameObject trayObject = deskDish;
			// Emptiness comes from tilingsNum alone. With tilingsNum 0, as in the guide snapshots
			// where tilings is null, the loop never reads tilings.
			trayObject.GetComponent<DishControl>().isEmpty = tray.tilingsNum == 0;
			trayObject.GetComponent<DishControl>().dishBean = tray;

			for (int i = 0; i < tray.tilingsNum; i++)
			{
				BrakeBean b = new BrakeBean();
				b.tiling = tray.tilings[i];
				Transform position = trayObject.transform.GetChild(0).GetChild(0);
				GameObject brake = Instantiate(Prefab_Brakes[b.tiling]);
				brake.transform.SetParent(position,false);
				brake.transform.DOLocalMove(new Vector3(0f,Random.Range(-0.2f,0.2f),Random.Range(-0.2f,0.2f)),0.2f);
				BrakeControl brakeControl = brake.GetComponent<BrakeControl>();
				brakeControl.dish = trayObject;
				brakeControl.brakeBean = b;
			}
		}

		//同步玩家数据
		private void SynOnlinePlayer(List<SynPlayerDataBean> playerDatas)
		{
			// Each snapshot entry is matched to a figure by userid; entries with no matching
			// figure are ignored.
			foreach (SynPlayerDataBean p in playerDatas)
			{
				foreach (GameObject playerObject in players)
				{
					PlayerBean playerBean = playerObject.GetComponent<PlayerControl>().playerBean;
					if(p.playerId == playerBean.userid)
					{
						//生成各家-布局线方块
						foreach (SynPlayerRoundData line in p.designLines)
						{
							if(line.nowNum == 0)
							{
								continue;
							}
							for (int i = 0; i < line.nowNum; i++)
							{
								GameObject brake = Instantiate(Prefab_Brakes[line.tiling]);
                                BrakeBean brakeBean = new BrakeBean();
								brakeBean.tiling = line.tiling;
								brake.GetComponent<BrakeControl>().brakeBean = brakeBean;

								int index = 0;
								// tilingLimit 1 to 5 names the pattern line, mapped to flat start
								// slots 0, 1, 3, 6 and 10 as in PlayerPutBrake. Its line data sits
								// at index tilingLimit - 1.
								switch (line.tilingLimit)
								{
									case 1:
										break;
									case 2:
										index = 1;
										break;
									case 3:
										index = 3;
										break;
									case 4:
										index = 6;
										break;
									case 5:
										index = 10;
										break;
								}
								Transform linePosition = homes[playerBean.seatnum].transform.GetChild(0).GetChild(index + i);
								brake.transform.rotation = new Quaternion();
								brake.transform.localScale = new Vector3(1,1,1);
								brake.transform.SetParent(linePosition, false);
								brake.transform.localPosition = Vector3.zero;

								playerBean.playerData.roundData.lineBrakes[index + i] = brake;
							}
							playerBean.playerData.roundData.linesNum[line.tilingLimit - 1].tiling = line.tiling;
							playerBean.playerData.roundData.linesNum[line.tilingLimit - 1].num = line.nowNum;
						}

						//生成各家-墙面方块
						foreach (SynPlayerCollectionData wallBean in p.wall)
						{
							GameObject brake = Instantiate(Prefab_Brakes[wallBean.tiling]);
                            BrakeBean brakeBean = new BrakeBean();
							brakeBean.tiling = wallBean.tiling;
							brake.GetComponent<BrakeControl>().brakeBean = brakeBean;

							// In the snapshot x is the wall row and y the column. The bean stores
							// the column in x and the row in y, matching what
							// CountPlayerRoundLineScore writes.
							playerBean.playerData.collectData.brakeObjects[wallBean.x,wallBean.y] = brake;

							brakeBean.x = wallBean.y;
							brakeBean.y = wallBean.x;
							playerBean.playerData.collectData.breakBeans.Add(brakeBean);
							
							// Wall cells are laid out row by row, five per row. For example x 2, y
							// 4 gives child 14.
							Transform wallPosition = homes[playerBean.seatnum].transform.GetChild(1).GetChild(wallBean.y + wallBean.x * 5);
							brake.transform.rotation = new Quaternion();
							brake.transform.localScale = new Vector3(1,1,1);
							brake.transform.SetParent(wallPosition, false);
							brake.transform.localPosition = Vector3.zero;
						}

						//生成各家-废弃区方块
						for (int i = 0; i < p.floorLine.Count; i++)
						{
							int b = p.floorLine[i];
							//存在先手放置方块
							if(b == -99)
							{
								//存在下一轮的先手玩家
								nextStartSeat = playerBean.seatnum;
								playerObject.GetComponent<PlayerControl>().isNextStart = true;
								nextStartFlag.SetActive(true);
								nextStartFlag.transform.position = homes[playerBean.seatnum].transform.GetChild(2).GetChild(i).position;

							}else
							{
								GameObject brake = Instantiate(Prefab_Brakes[b]);
								BrakeBean bb = new BrakeBean();
								bb.tiling = b;
								brake.GetComponent<BrakeControl>().brakeBean = bb;

								Transform fallPosition = homes[playerBean.seatnum].transform.GetChild(2).GetChild(i);
								brake.transform.rotation = new Quaternion();
								brake.transform.SetParent(fallPosition, false);
								brake.transform.localPosition = Vector3.zero;

								playerBean.playerData.wasteData.wasteBrakes.Add(brake);
							}
						}

						//各家分数
						playerBean.playerData.score = p.score;
						InfoControl info = homeInfos[playerBean.seatnum].GetComponent<InfoControl>();
						// Scores are drawn one sprite per digit. For example 137 loads red1, red3
						// and red7, and a score of 9 or less hides the extra digits.
						if(playerBean.playerData.score > 99)
						{
							info.score2.gameObject.SetActive(true);
							info.score3.gameObject.SetActive(true);
							int score1 = playerBean.playerData.score / 100;
							int score2 =  playerBean.playerData.score % 100 / 10;
							int score3 = playerBean.playerData.score % 10;
							info.score1.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Bricks/red" + score1).GetComponent<SpriteRenderer>().sprite;
							info.score2.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Bricks/red" + score2).GetComponent<SpriteRenderer>().sprite;
							info.score3.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Bricks/red" + score3).GetComponent<SpriteRenderer>().sprite;
                        }else if(playerBean.playerData.score > 9)
						{
							info.score2.gameObject.SetActive(true);
							info.score3.gameObject.SetActive(false);
							int score1 = playerBean.playerData.score / 10;
							int score2 =  playerBean.playerData.score % 10;
							info.score1.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Bricks/red" + score1).GetComponent<SpriteRenderer>().sprite;
							info.score2.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Bricks/red" + score2).GetComponent<SpriteRenderer>().sprite;
						}else
						{
							info.score2.gameObject.SetActive(false);
							info.score3.gameObject.SetActive(false);
							info.score1.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Bricks/red" + playerBean.playerData.score).GetComponent<SpriteRenderer>().sprite;
						}
						break;
					}
				}
			}
		}

		//开始单机游戏
		private void StartSingleGame()
		{
			InitSingleGameBrakeData();
			InitSingleNewRoundDishs();
			// The first single-mode round always starts at seat 0.
			turnSeat = 0;
			Invoke("StartPlayerTurn",1);
		}

		//初始化单机游戏玩家
		private void InitSingleGamePlayers()
		{
			// The local seat is random, and robots get userid 10000 + seat and a numbered robot
			// name.
			meSeat = Random.Range(0,GameSettingControl.Instance().playerNum);
			MoveSelfSeat(meSeat);

			//初始化玩家数据
			for (int i = 0; i < players.Count; i++)
			{
				homeInfos[i].GetComponent<InfoControl>().num.sprite = Resources.Load<GameObject>
					("Prefabs/Bricks/black" + (i + 1)).GetComponent<SpriteRenderer>().sprite;

				GameObject pp = players[i];
				PlayerControl pc = pp.GetComponent<PlayerControl>();
				pc.playerBean.seatnum = i;
				if(pc.playerBean.seatnum == meSeat)
				{
					pc.playerBean.userid = NetManager.Instance().userData.userid;
					pc.playerBean.nickname = NetManager.Instance().userData.nickname;
					pc.playerBean.iconurl = NetManager.Instance().userData.iconurl;
					me = pp;
					meControl = pp.GetComponent<PlayerControl>();
					pc.nickName.transform.GetChild(1).GetComponent<Text>().text = pc.playerBean.nickname;
					CircleImage headIcon = homeInfos[meSeat].GetComponent<InfoControl>().headIcon;
					headIcon.GetComponent<AsyncImageDownload>().SetAsyncCircleImage(
						pc.playerBean.iconurl, headIcon);
                }else
				{
					pc.playerBean.userid = 10000 + i;
					pc.playerBean.nickname = "机器人" +(i+1) + "号";
					pc.nickName.transform.GetChild(1).GetComponent<Text>().text = pc.playerBean.nickname;
				}
			}
		}

		//初始化颜色方块-随机100块赛子
		private void InitSingleGameBrakeData()
		{
			// Builds the bag: 20 tiles of each of the 5 tilings, 100 tiles in all.
			List<int> indexs = new List<int>();
			for (int i = 0; i < 5; i++)
			{
				for (int j = 0; j < 20; j++)
				{
					indexs.Add(i);
				}
			}

			// 100 random pair swaps shuffle the bag; x and y can coincide.
			for (int i = 0; i < 100; i++)
			{
				int x = Random.Range(0,100);
				int y = Random.Range(0,100);
				int temp = indexs[x];
				indexs[x] = indexs[y];
				indexs[y] = temp;
			}

			brakesData = new List<BrakeBean>();
			for (int i = 0; i < indexs.Count; i++)
			{
				brakesData.Add(new BrakeBean(){tiling = indexs[i]});
			}
		}

		//初始化单机游戏做菜肴
		private void InitSingleNewRoundDishs()
		{
			// Plates are filled in list order until the bag runs out. Any plates left unfilled
			// keep their previous state.
			foreach (GameObject theDish in dishs)
			{
				if(brakesData.Count == 0)
				{
					return;
				}
				AddBrakeForDish(theDish);
			}
		}

		private void AddBrakeForDish(GameObject theDish)
		{
			theDish.GetComponent<DishControl>().isEmpty = false;
			// The slot count is taken once; the loop also stops early when the bag empties,
			// leaving a plate partly filled.
			for (int i = 0, count = theDish.transform.GetChild(0).transform.childCount; i < count; i++)
			{
				if(brakesData.Count == 0)
				{
					return;
				}
				BrakeBean brakeBean = brakesData[0];
				brakesData.Remove(brakeBean);
				Transform position = theDish.transform.GetChild(0).GetChild(i);
				GameObject brake = Instantiate(Prefab_Brakes[brakeBean.tiling]);
				brake.transform.position = Vector3.zero;
				brake.transform.SetParent(position,false);

				//设置盘子数据
				BrakeControl brakeControl = brake.GetComponent<BrakeControl>();
				brakeControl.dish = theDish;
				brakeControl.brakeBean = brakeBean;
			}
		}

		//开始玩家执行动作
		private void StartPlayerTurn()
		{
			// The stored action bean is taken before ResetActionBean runs. For the local player
			// nothing more happens until a plate is clicked. A robot gets its plate and colour
			// from AIControl, and its target line is computed only after the pick, because it
			// depends on how many tiles were taken.
			HighlightTurnSeat();
			GameObject player = players[turnSeat];
			PlayerControl playerControl = player.GetComponent<PlayerControl>();
			UserActionBean actionBean = playerControl.actionBean;
			playerControl.ResetActionBean();
			if(playerControl != null)
			{
				if(me == player)
				{
					audioPlayer.playSound(audioPlayer.sounds[1]);
					ShowToast ("轮你了");
					state = GameState.PlayerTurn;
					if(dishShowing != null)
					{
						RefreshShowUIDish();
					}
				}else
				{
					state = GameState.Wait;
					ChooseResultBean chooseResultBean = AIControl.Instance().ComputDishToChoose(player,dishs,deskDish);
					actionBean.dish = chooseResultBean.dish;
					actionBean.brakeColor = chooseResultBean.choiceTiling;
					PlayerChooseBrake(players[turnSeat], actionBean, () =>
					{
						actionBean.putLine = AIControl.Instance().ComputLineToPut(player, actionBean.brakeColor, actionBean.brakes_put.Count);
						
						if(dishShowing != null)
						{
							RefreshShowUIDish();
						}
						PlayerPutBrake(player,null ,()=> {
							// After each robot move the round ends once every plate and the desk
							// are empty. Otherwise play passes to the next seat.
							if(JudgeTurnEnd())
							{
								turnSeat = -1;
								HighlightTurnSeat();
								ShowToast("本轮结束，开始计算得分");
								Invoke("StartCountTurnScore",1.5f);
							}else
							{
								NextPlayerChoose();
							}
						});
					});
				}
			}
		}

		//下一个玩家选择
		private void NextPlayerChoose()
		{
			// Seats wrap at playerNum; for example with 4 players seat 3 passes to seat 0.
			turnSeat++;
			if(turnSeat == GameSettingControl.Instance().playerNum)
			{
				turnSeat = 0;
			}
			StartPlayerTurn();
		}

		//开始下一轮
		private void StartNewRound()
		{
			// Refills plates from the bag and gives the first turn to the start-marker holder, who
			// also becomes firstSeat for tie-breaking.
			InitSingleNewRoundDishs();
			turnSeat = nextStartSeat;
			firstSeat = nextStartSeat;
			nextStartSeat = -1;
			Invoke("StartPlayerTurn",1);
		}

		//点击某个玩家的home后的处理
		private void ClickHomeCallBack(HomeControl theHome)
		{
			// Zooming is disabled in the guide. Otherwise the camera moves to the home's watch
			// point over 0.3 s, and the touch layer turns on so Touch_Drag and Touch_Click handle
			// the next input.
			if(GameSettingControl.Instance().mode == GameMode.Guide)
			{
				return;
			}
			layer_touch.SetActive(true);
			MainCamera.transform.DOMove(theHome.watchPoint.transform.position, 0.3f);
			MainCamera.transform.DORotate(theHome.watchPoint.transform.rotation.eulerAngles, 0.3f);
			touchHome = theHome.gameObject;
		}

		//点击菜肴后的处理
		private void ClickDishCallback(DishControl theDish)
		{
			// In the guide only dishs[3] at stage 0 step 1 responds, and it also advances the
			// guide.
			if(GameSettingControl.Instance().mode == GameMode.Guide)
			{
				if(guideIndex == 0 && guideStep == 1 && theDish.gameObject == dishs[3])
				{
					ShowNextGuide();
				}else
				{
					return;
				}
			}
			ShowChooseDish(theDish.gameObject);
		}

		//点击选择面板上方块后的反馈
		private void ClickUIBrakeCallback(int theColor)
		{
			// Replays ignore colour clicks, and they only act after ShowChooseDish has moved the
			// state to SelfChoosing.
			if(GameSettingControl.Instance().mode == GameMode.History)
			{
				return;
			}
			if(state != GameState.SelfChoosing)
			{
				return;
			}
			if(GameSettingControl.Instance().mode == GameMode.Guide)
			{
				if(theColor == 2)
				{
					ShowNextGuide();
				}
				else
				{
					return;
				}
			}
			meControl.actionBean.brakeColor = theColor;
			view_showDish.SetActive(false);

			// Lines that cannot take this colour are marked with the whiteX sprite, so the player
			// sees which rows are blocked.
			for (int i = 0; i < 5; i++)
			{
				if(!JudgePlayerPutLine(players[meSeat], theColor, i))
				{
					for (int j = 0; j < view_showBoard_Lines[i].transform.childCount; j++)
					{
						view_showBoard_Lines[i].transform.GetChild(j).GetComponent<Image>().sprite = 
							Resources.Load<GameObject>("Prefabs/Bricks/whiteX").GetComponent<SpriteRenderer>().sprite;
					}
				}
			}

			//判断盘子里和桌上的存在的方块数量
			int num = 0;
			// Counts the chosen colour on the selected plate. Desk tiles are direct children,
			// while plate tiles sit one per slot.
			if(deskDish == meControl.actionBean.dish)
			{
				for (int i = 0; i < meControl.actionBean.dish.transform.GetChild(0).GetChild(0).childCount; i++)
				{
					Transform brakeTrans = meControl.actionBean.dish.transform.GetChild(0).GetChild(0).GetChild(i);
					if(brakeTrans.GetComponent<BrakeControl>().brakeBean.tiling == theColor)
					{
						num++;
					}
				}
			}else
			{
				for (int i = 0; i < meControl.actionBean.dish.transform.GetChild(0).childCount; i++)
				{
					if(meControl.actionBean.dish.transform.GetChild(0).GetChild(i).childCount == 0)
					{
						continue;
					}
					Transform brakeTrans = meControl.actionBean.dish.transform.GetChild(0).GetChild(i).GetChild(0);
					if(brakeTrans.GetComponent<BrakeControl>().brakeBean.tiling == theColor)
					{
						num++;
					}
				}
			}

			// More than five tiles are shown as one icon plus a count. For example 7 shows a
			// single icon and the black7 sprite.
			if(num > 5)
			{
				GameObject uiBrake = Instantiate(Prefab_UIBrakes[theColor]);
				Transform parentTrans = view_showBoard_Choosed.transform.GetChild(0);
				uiBrake.transform.SetParent(parentTrans,false);
				choosedNum.SetActive(true);
				choosedNum.transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Bricks/black" + num).GetComponent<SpriteRenderer>().sprite;
			}else
			{
				for (int i = 0; i < num; i++)
				{
					GameObject uiBrake = Instantiate(Prefab_UIBrakes[theColor]);
					Transform parentTrans = view_showBoard_Choosed.transform.GetChild(i);
					uiBrake.transform.SetParent(parentTrans,false);
				}
			}

			//生成各行
			for (int i = 0; i < 5; i++)
			{
				// Draws the tiles already on each of the local player's pattern lines, with each
				// icon's child 0 turned on.
				BrakeBean linesNum = me.GetComponent<PlayerControl>().playerBean.playerData.roundData.linesNum[i];
				GameObject line = view_showBoard_Lines[i];
				for (int k = 0; k < linesNum.num; k++)
				{
					GameObject uiBrake = Instantiate(Prefab_UIBrakes[linesNum.tiling]);
					uiBrake.transform.GetChild(0).gameObject.SetActive(true);
					Transform parentTrans = line.transform.GetChild(k);
					uiBrake.transform.SetParent(parentTrans,false);
				}
			}

			view_showBoard.SetActive(true);
			// ClearUIDish also clears dishShowing, so later animation refreshes do not reopen the
			// plate panel.
			ClearUIDish();
		}

		//点击选择的布局线
		private void ClickUIPlaceCallback(int theLiine)
		{
			if(GameSettingControl.Instance().mode == GameMode.Guide)
			{
				if(theLiine == 1 && guideStep == 3)
				{
					ShowNextGuide();
				}else
				{
					return;
				}
			}
			//判断是否能放布局，并播放动画
			if(JudgePlayerPutLine(players[meSeat], meControl.actionBean.brakeColor, theLiine))
			{
				meControl.actionBean.putLine = theLiine;

				//布局线高亮
				for (int i = 0; i < 5; i++)
				{
					for (int j = 0; j < view_showBoard_Lines[i].transform.childCount; j++)
					{
						view_showBoard_Lines[i].transform.GetChild(j).GetComponent<Image>().color = theLiine == i? Color.yellow : Color.white;
					}
				}
				btn_submit.GetComponent<Button>().interactable = true;
			}
		}

		//展示一个就菜肴的数据
		private void ShowChooseDish(GameObject theDish)
		{
			// Empty plates do not open. Each colour's panel slot first has its count badge hidden.
			if(theDish.GetComponent<DishControl>().isEmpty)
			{
				return;
			}
			dishShowing = theDish;
			panel_choose.SetActive(true);

			for (int i = 0; i < 5; i++)
			{
				view_showDish.transform.GetChild(0).GetChild(i).GetChild(1).gameObject.SetActive(false);
			}

			//将菜肴选中方块显示在菜单界面
			if(theDish == deskDish)
			{
				// For the desk plate one icon is made per colour present, and nums counts how many
				// tiles of each colour there are.
				int[] nums = new int[5];
				for (int i = 0; i < theDish.transform.GetChild(0).GetChild(0).childCount; i++)
				{
					Transform brakePosition = theDish.transform.GetChild(0).GetChild(0).GetChild(i);
					BrakeControl brakeControl = brakePosition.GetComponent<BrakeControl>();
					if(nums[brakeControl.brakeBean.tiling] == 0)
					{
						GameObject uiBrake = Instantiate(Prefab_UIBrakes[brakePosition.GetComponent<BrakeControl>().brakeBean.tiling]);
						UIBrakeControl uiBrakeScript = uiBrake.GetComponent<UIBrakeControl>();
						uiBrakeScript.clickCallBack = ClickUIBrakeCallback;
						uiBrakeScript.color = brakeControl.brakeBean.tiling;
						uiBrake.transform.SetParent(view_showDish.transform.GetChild(0).GetChild(brakeControl.brakeBean.tiling).GetChild(0), false);
						uiBrake.transform.localPosition = Vector3.zero;
					}
					nums[brakeControl.brakeBean.tiling]++;
				}

				for (int i = 0; i < nums.Length; i++)
				{
					if(nums[i] > 1)
					{
						view_showDish.transform.GetChild(0).GetChild(i).GetChild(1).gameObject.SetActive(true);
						GameObject low = view_showDish.transform.GetChild(0).GetChild(i).GetChild(1).GetChild(0).gameObject;
						GameObject hig = view_showDish.transform.GetChild(0).GetChild(i).GetChild(1).GetChild(1).gameObject;
						// Counts above 1 get a two-digit badge. For example 12 loads black1 into
						// the object named low and black2 into hig; counts below 10 show one digit
						// in low.
						int numHig = nums[i]/10;
						int numLow = nums[i]%10;
						if(numHig > 0)
						{
							low.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Bricks/black" + numHig).GetComponent<SpriteRenderer>().sprite;
							hig.SetActive(true);
							hig.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Bricks/black" + numLow).GetComponent<SpriteRenderer>().sprite;
						}else
						{
							low.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Bricks/black" + numLow).GetComponent<SpriteRenderer>().sprite;
							hig.SetActive(false);
						}
					}
				}
			}else
			{
				// Normal plate tiles are shown slot by slot in panel slots of the same index.
				for (int i = 0; i < theDish.transform.GetChild(0).childCount; i++)
				{
					if(theDish.transform.GetChild(0).GetChild(i).childCount > 0)
					{
						Transform brakePosition = theDish.transform.GetChild(0).GetChild(i).GetChild(0);
						BrakeControl brakeControl = brakePosition.GetComponent<BrakeControl>();
						GameObject uiBrake = Instantiate(Prefab_UIBrakes[brakeControl.brakeBean.tiling]);
						UIBrakeControl uiBrakeScript = uiBrake.GetComponent<UIBrakeControl>();
						uiBrakeScript.clickCallBack = ClickUIBrakeCallback;
						uiBrakeScript.color = brakeControl.brakeBean.tiling;
						uiBrake.transform.SetParent(view_showDish.transform.GetChild(0).GetChild(i).GetChild(0), false);
					}
				}
			}
			view_showDish.SetActive(true);
			// Only on the local player's turn does opening a plate record it and move to
			// SelfChoosing. At other times the panel is view-only.
			if(state == GameState.PlayerTurn)
			{
				meControl.actionBean.dish = theDish;
				state = GameState.SelfChoosing;
			}
		}

		public override void Touch_Drag (BaseEventData eventData)
		{
			base.Touch_Drag (eventData);
			// Horizontal drag delta is used directly as degrees of orbit around the tapped home,
			// about the world up axis.
			MainCamera.transform.RotateAround (touchHome.transform.position,
				new Vector3 (0, 1, 0), (eventData as PointerEventData).delta.x);
		}

		public override void Touch_Click (BaseEventData eventData)
		{
			base.Touch_Click (eventData);
			layer_touch.SetActive(false);
			// After a drag the camera snaps back to the default view; after a plain tap it eases
			// back over 0.3 s.
			if(hasDrag)
			{
				MainCamera.transform.position = defaultWatchPoint.transform.position;
				MainCamera.transform.rotation = defaultWatchPoint.transform.rotation;
			}else
			{
				MainCamera.transform.DOMove(defaultWatchPoint.transform.position, 0.3f);
				MainCamera.transform.DORotate(defaultWatchPoint.transform.rotation.eulerAngles, 0.3f);
			}
		}

		//选择放废纸箱点击回调
		public void Btn_waste_click()
		{
			if(GameSettingControl.Instance().mode == GameMode.Guide)
			{
				return;
			}
			// putLine -1 sends every picked tile to the floor.
			meControl.actionBean.putLine = -1;
			Btn_click_sure();
		}

		//选择放置点击后回调
		public void Btn_click_sure()
		{
			// Closes the choice UI and sets Wait. In online mode the move goes to the server, and
			// it is animated locally at once rather than waiting for the server to echo it. After
			// the put animation, single mode advances the round, online and replay modes report
			// completion, and the guide moves on a step.
			audioPlayer.playSound(audioPlayer.sounds[3]);
			state = GameState.Wait;
			panel_choose.SetActive(false);
			view_showBoard.SetActive(false);
			ClearUIBoard();
			//向服务器传输动作

			if(GameSettingControl.Instance().mode == GameMode.Online)
			{
				Dictionary<string, object> newMessage = new Dictionary<string, object>();
				newMessage.Add("code", 202);
				// Server lines are 1-based with 6 meaning the floor, so putLine -1 becomes 6.
				// choiceFrom is the plate index + 1, and the desk plate's IndexOf of -1 gives 0,
				// which PlayerMakeChoice maps back to the desk.
				int res = meControl.actionBean.putLine + 1 == 0 ? 6 : meControl.actionBean.putLine + 1;
				newMessage.Add("body", JsonMapper.ToJson(new ChooseResultBean()
				{
					choiceFrom = dishs.IndexOf(meControl.actionBean.dish)+1,
					choiceTiling = meControl.actionBean.brakeColor,
					choiceLine = res,
					playerId = NetManager.Instance ().userData.userid
				}));
				NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(newMessage));
			}else if(GameSettingControl.Instance().mode == GameMode.Guide)
			{
				ShowNextGuide();
			}
		
			//同步显示自己的操作
			PlayerChooseBrake(players[meSeat], null, () =>
			{
				if(dishShowing != null)
				{
					RefreshShowUIDish();
				}
				PlayerPutBrake(players[meSeat],null ,()=> 
				{
					if(GameSettingControl.Instance().mode == GameMode.Single)
					{
						if(JudgeTurnEnd())
						{
							turnSeat = -1;
							HighlightTurnSeat();
							ShowToast("本轮结束，开始计算得分");
							Invoke("StartCountTurnScore",1.5f);
						}else
						{
							NextPlayerChoose();
						}
					}else if(GameSettingControl.Instance().mode == GameMode.Online || GameSettingControl.Instance().mode == GameMode.History)
					{
						InvokeCompleteMessage();
					}else if(GameSettingControl.Instance().mode == GameMode.Guide)
					{
						ShowNextGuide();
					}
				});
			});
			
		}

		//选择取消时回调
		public void Btn_click_cancel()
		{
			if(GameSettingControl.Instance().mode == GameMode.Guide)
			{
				return;
			}
			// Closes every choice panel. If a plate was already picked, the state goes back to
			// PlayerTurn and the chosen colour and line are cleared, so a fresh plate can be
			// opened.
			audioPlayer.playSound(audioPlayer.sounds[0]);
			panel_choose.SetActive(false);
			view_showDish.SetActive(false);
			ClearUIDish();
			view_showBoard.SetActive(false);
			ClearUIBoard();
			if(state == GameState.SelfChoosing)
			{
				state = GameState.PlayerTurn;
				meControl.actionBean.brakeColor = -1;
				meControl.actionBean.putLine = -1;
			}
		}

		//处理菜单选择面板
		private void ClearUIDish()
		{
			// Also clears dishShowing, which stops RefreshShowUIDish from being triggered for this
			// panel.
			dishShowing = null;
			for (int i = 0; i < view_showDish.transform.GetChild(0).childCount; i++)
			{
				Transform tempPosition = view_showDish.transform.GetChild (0).GetChild (i).GetChild (0);
				if(tempPosition.childCount > 0)
				{
					Destroy(tempPosition.GetChild(0).gameObject);
				}
			}
		}

		//处理选择之后的布局
		private void ClearUIBoard()
		{
			// Removes the picked-tile icons and line icons and restores blank cells. The submit
			// button ends disabled until ClickUIPlaceCallback accepts a line.
			choosedNum.SetActive(false);
			//处理选中的方块
			for (int i = 0; i < view_showBoard_Choosed.transform.childCount; i++)
			{
				if(view_showBoard_Choosed.transform.GetChild(i).childCount>0)
				{
					Destroy(view_showBoard_Choosed.transform.GetChild(i).GetChild(0).gameObject);
				}
			}

			//处理各行所表示的方块
			foreach (GameObject line in view_showBoard_Lines)
			{
				for (int i = 0; i < line.transform.childCount; i++)
				{
					if(line.transform.GetChild(i).childCount > 0)
					{
						Destroy(line.transform.GetChild(i).GetChild(0).gameObject);
					}
				}
			}


			//处理各行布局方格的颜色
			foreach (GameObject line in view_showBoard_Lines)
			{
				for (int i = 0; i < line.transform.childCount; i++)
				{
					line.transform.GetChild(i).GetComponent<Image>().color = Color.white;
					line.transform.GetChild(i).GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Bricks/bg_box").GetComponent<SpriteRenderer>().sprite;
				}
			}

			//恢复按钮状态
			btn_submit.GetComponent<Button>().interactable = true;
			btn_submit.GetComponent<Button>().interactable = false;
		}

		//显示游戏结束界面
		private void ShowGameOver()
		{
			// Online and replay results need server data, so without gameResoultBean nothing is
			// shown.
			if(gameResoultBean == null && (GameSettingControl.Instance().mode == GameMode.Online || GameSettingControl.Instance().mode == GameMode.History))
			{
				return;
			}
			panel_gameOver.SetActive(true);
			string description = null;

			if(GameSettingControl.Instance().mode == GameMode.Single || GameSettingControl.Instance().mode == GameMode.Guide)
			{
				// Elapsed time is built from hours, minutes and seconds, each written only when
				// non-zero. For a span under one second the text stays null.
				System.TimeSpan ts = System.DateTime.Now - dateStart;
				if(ts.Hours > 0)
				{
					description += ts.Hours + "小时";
				}
				if(ts.Minutes > 0)
				{
					description += ts.Minutes + "分";
				}
				if(ts.Seconds > 0)
				{
					description += ts.Seconds + "秒";
				}


				text_useRound.text = roundNum + "轮";
				text_useTime.text = description ;

				List<PlayerBean> playerList = new List<PlayerBean>();
				foreach (GameObject pp in players)
				{
					playerList.Add(pp.GetComponent<PlayerControl>().playerBean);
				}

				// Bubble sort by score, highest first. On equal scores the one with fewer empty
				// wall cells is moved behind, then the one with more wall tiles is moved behind.
				// The last tie-break compares seats against firstSeat.
				for (int i = 0; i < playerList.Count; i++)
				{
					for (int j = 0; j < playerList.Count - 1 - i; j++)
					{
						if(playerList[j].playerData.score < playerList[j+1].playerData.score)
						{
							PlayerBean temp = playerList[j];
							playerList[j] = playerList[j+1];
							playerList[j+1] = temp;
						}else if(playerList[j].playerData.score == playerList[j+1].playerData.score)
						{	
							//空白块少的值会小
							int p1Space = 0;
							for (int j2 = 0; j2 < playerList[j].playerData.roundData.linesNum.Length; j2++)
							{
								for (int i2 = 0; i2 < playerList[j].playerData.roundData.linesNum.Length; i2++)
								{
									if(playerList[j].playerData.collectData.brakeObjects[j2,i2] == null)
									{
										p1Space++;
									}
								}
							}
							
							int p2Space = 0;
							for (int j2 = 0; j2 < playerList[j+1].playerData.roundData.linesNum.Length; j2++)
							{
								for (int i2 = 0; i2 < playerList[j+1].playerData.roundData.linesNum.Length; i2++)
								{
									if(playerList[j+1].playerData.collectData.brakeObjects[j2,i2] == null)
									{
										p2Space++;
									}
								}
							}
						
							if(p1Space < p2Space)
							{
								PlayerBean temp = playerList[j];
								playerList[j] = playerList[j+1];
								playerList[j+1] = temp;
							}else if(p1Space == p2Space)
							{
								//同分且空白相同
								//边线多的值会小
								if(playerList[j].playerData.collectData.breakBeans.Count > 
									playerList[j+1].playerData.collectData.breakBeans.Count)
								{
									PlayerBean temp = playerList[j];
									playerList[j] = playerList[j+1];
									playerList[j+1] = temp;
								}else if(playerList[j].playerData.collectData.breakBeans.Count == 
									playerList[j+1].playerData.collectData.breakBeans.Count)
								{	
									//同分，空白相同，但边线相同
									//先手方块玩家的值小
									bool changeP = false;
									if(playerList[j].seatnum > firstSeat && playerList[j+1].seatnum > firstSeat)
									{
										if(playerList[j].seatnum < playerList[j+1].seatnum)
										{
											changeP = true;
										}
									}else if(playerList[j].seatnum < firstSeat && playerList[j+1].seatnum < firstSeat)
									{
										if(playerList[j].seatnum < playerList[j+1].seatnum)
										{
											changeP = true;
										}
									}else if(playerList[j].seatnum > firstSeat && playerList[j+1].seatnum < firstSeat)
									{
										changeP = true;
									}else if(playerList[j].seatnum == firstSeat)
									{
										changeP = true;
									}
			
									if(changeP)
									{
										PlayerBean temp = playerList[j];
										playerList[j] = playerList[j+1];
										playerList[j+1] = temp;
									}
								}
							}
						}
					}
				}

				text_winner.text = playerList[0].nickname + " 获胜";

				for (int i = 0; i < 4; i++)
				{
					GameObject p = playerInfos[i];
					if(i < playerList.Count)
					{
						p.SetActive(true);
						PlayerBean pd = playerList[i];
						GameObject iocn = p.transform.GetChild(1).gameObject;
						// In single mode only the local player's icon is downloaded.
						if(pd.seatnum == meSeat)
						{
							iocn.GetComponent<AsyncImageDownload>().SetAsyncImage(pd.iconurl, iocn.GetComponent<Image>());
						}
						p.transform.GetChild(2).gameObject.GetComponent<Text>().text = pd.nickname;
						p.transform.GetChild(3).gameObject.GetComponent<Text>().text = "得分:" + pd.playerData.score;
					}else
					{
						p.SetActive(false);
					}
				}
				if(playerList[0].seatnum == meSeat)
				{
					audioPlayer.playSound(audioPlayer.sounds[7]);
				}else
				{
					audioPlayer.playSound(audioPlayer.sounds[8]);
				}

			}else if(GameSettingControl.Instance().mode == GameMode.Online || GameSettingControl.Instance().mode == GameMode.History)
			{
				// Server time is in seconds. For example 3725 gives 1 hour, then 125 left gives 2
				// minutes, then 5 seconds.
				int num = gameResoultBean.gamecosttime;
				int gamecosttimeH = num / 3600;
				if(gamecosttimeH > 0)
				{
					description += (gamecosttimeH) + "小时";
					num = num % 3600;
				}
				int gamecosttimeM = num/60;
				if(gamecosttimeM > 0)
				{
					description += (gamecosttimeM) + "分";
					num = num % 60;
				}
				int gamecosttimeS = num;
				if(gamecosttimeS > 0)
				{
					description += gamecosttimeS + "秒";
				}
					
				text_useRound.text = gameResoultBean.countor + "轮";
				text_useTime.text = description;
				bool wMe = false;
				string nickN = string.Empty;
				// Several winner ids are allowed; their nicknames are joined with spaces.
				foreach (int i in gameResoultBean.winner)
				{
					if(i == NetManager.Instance().userData.userid)
					{
						wMe = true;
					}
					foreach (GameObject pp in players)
					{
						PlayerBean temp = pp.GetComponent<PlayerControl>().playerBean;
						if(temp.userid == i)
						{
							nickN+= temp.nickname + " ";
						}
					}
				}
				text_winner.text = nickN + "获胜";
					
				for (int i = 0; i < 4; i++)
				{
					GameObject p = playerInfos[i];
					if(i < gameResoultBean.playerlist.Count)
					{
						p.SetActive(true);
						GameResultPlayerBean pic_playerInfo = gameResoultBean.playerlist[i];
						PlayerBean playerBean = null;
						foreach (GameObject pp in players)
						{
							playerBean = pp.GetComponent<PlayerControl>().playerBean;
							if(playerBean.userid == pic_playerInfo.playerId)
							{
								break;
							}
						}
						GameObject iocn = p.transform.GetChild(1).gameObject;
						iocn.GetComponent<AsyncImageDownload>().SetAsyncImage(playerBean.iconurl, iocn.GetComponent<Image>());
						p.transform.GetChild(2).gameObject.GetComponent<Text>().text = playerBean.nickname;
						p.transform.GetChild(3).gameObject.GetComponent<Text>().text = "得分:" + playerBean.playerData.score;
					}else
					{
						p.SetActive(false);
					}
				}

				foreach (GameResultPlayerBean pda in gameResoultBean.playerlist)
				{
					if(pda.playerId == NetManager.Instance().userData.userid)
					{
						text_exp.text = string.Empty + pda.addExp;
						text_gold.text = string.Empty + pda.addGold;
						text_forth.text = string.Empty + pda.addStanding;
						break;
					}
				}

				// Spectators and winners hear sound 7; seated losers hear sound 8.
				if(me == null || wMe)
				{
					audioPlayer.playSound(audioPlayer.sounds[7]);
				}else
				{
					audioPlayer.playSound(audioPlayer.sounds[8]);
				}
			}
		}
			
		//游戏结束再来一局
		public void Btn_click_Restart() {
			// Only single mode can replay: it does a full reset with seat rotation undone, picks a
			// new random seat and starts after 2 s. Other modes leave the table.
			if(GameSettingControl.Instance().mode == GameMode.Single)
			{
				ResetData(true);
				ResetScene();
				dateStart = System.DateTime.Now;
				InitSingleGamePlayers();
				ShowToast("游戏开始");
				Invoke("StartSingleGame", 2f);
			}else
			{
				Btn_exit();
			}
		}

		//退出游戏
		public void Btn_exit() {
			DOTween.KillAll();
			audioPlayer.playSound(audioPlayer.sounds[0]);
			// Restores the sleep setting that Awake overrode.
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			if(GameSettingControl.Instance().mode == GameMode.Online)
			{
				// Voice stops first. Only a spectator sends a leave-room request before the game
				// is finished.
				rtmpControl.StopRtmp();
				if(me == null) {
					NetManager.Instance().RequestLeaveRoom ();
				}
				CommonFunc.FinishGame ();
			}else if(GameSettingControl.Instance().mode == GameMode.History)
			{
				CommonFunc.ReturnSceneFromReplay();
			}else
			{
				SceneManager.LoadScene("Hall");
			}
		}

		//分享得分
		public void Btn_share_click() {
			audioPlayer.playSound(audioPlayer.sounds[0]);
			GlobalListener objListener;
			// Looks up the object named GlobalListener on every press.
			objListener = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
			objListener.ShareSDK_ShareScore();
		}

		//判断是否可以把方块放到布局线上-thePlayer：玩家对象，theBrakeColor：方块颜色theLine:布局线（0-4）
		private bool JudgePlayerPutLine(GameObject thePlayer,int theBrakeColor,int theLine)
		{
			PlayerControl pc = thePlayer.GetComponent<PlayerControl>();
			if(pc != null)
			{
				PlayerBean bean = pc.playerBean;
				if(bean != null)
				{
					int startNum = theBrakeColor + theLine;
					if(startNum >= 5)
					{
						startNum = startNum - 5;
					}

					int line = theLine;
					// A line is refused when that colour's wall cell in the row is filled, when
					// the line is already full (line + 1 tiles), or when it holds another colour.
					// An empty line is refused only because of the wall cell.
					if(bean.playerData.collectData.brakeObjects[line,startNum] != null || 
						(bean.playerData.roundData.linesNum[theLine].num > 0 &&
							(bean.playerData.roundData.linesNum[theLine].num == theLine+1 || 
								bean.playerData.roundData.linesNum[theLine].tiling != theBrakeColor)))
					{
						return false;
					}
				}else
				{
					return false;
				}
			}else
			{
				return false;
			}
			return true;
		}

		//判断玩家是否有地方放theBrakeColor方块
		private bool JudgePlayerHasPutLine(GameObject thePlayer,int theBrakeColor)
		{
			// True when at least one of the five lines accepts the colour.
			for (int i = 0; i < 5; i++)
			{
				if(JudgePlayerPutLine(thePlayer,theBrakeColor,i))
				{
					return true;
				}
			}
			return false;
		}

		//判断一轮是否结束
		private bool JudgeTurnEnd()
		{
			// A round is over only when every plate and the desk plate are flagged empty.
			foreach (GameObject d in dishs)
			{
				if(!d.GetComponent<DishControl>().isEmpty)
				{
					return false;
				}
			}
			if(!deskDish.GetComponent<DishControl>().isEmpty)
			{
				return false;
			}
			return true;
		}

		//判断游戏是否结束
		private bool JudgeGameOver()
		{
			// The game ends when any player has a full wall row. The inner loop stops at the first
			// empty cell and returns true only on reaching column 4 filled.
			foreach (GameObject p in players)
			{
				for (int i = 0; i < 5; i++)
				{
					for (int j = 0; j < 5; j++)
					{
						if(p.GetComponent<PlayerControl>().playerBean.playerData.collectData.brakeObjects[i,j] == null)
						{
							break;
						}

						if(j == 4)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		//播放分数变化动画-thePlayer：玩家对象，theScore：变化分数
		private void ShowScoreCount(GameObject thePlayer,int theScore)
		{
			PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
			// Adds to addScore, which RefreshPlayerScore later shows as the round total and then
			// resets to zero.
			playerControl.addScore += theScore;
			audioPlayer.playSound(audioPlayer.sounds[5]);

			GameObject scoreLabel = Instantiate(Prefab_Score);
			scoreLabel.transform.SetParent(layer_activeShow.transform,false);
			scoreLabel.transform.position = MainCamera.WorldToScreenPoint(thePlayer.transform.position);
			scoreLabel.GetComponent<Text>().text = (theScore >=0 ? "+" : string.Empty) + theScore;
			Vector3 targetPoint = scoreLabel.transform.position;
			targetPoint.y = targetPoint.y + 40;
			// The label rises 40 pixels and fades over 1 s, while the name-tag badge tints red for
			// gains and green otherwise before going back to white.
			DOTween.Sequence().Append(scoreLabel.transform.DOScale(1f,1f)).Join(scoreLabel.transform.DOMove(targetPoint,1f)).Join(scoreLabel.GetComponent<Text>().DOFade(0.7f,1f))
				.Join(thePlayer.GetComponent<PlayerControl>().nickName.transform.GetChild(0).GetComponent<Image>().DOColor(theScore>0? Color.red : Color.green, 1f))
				.OnComplete(()=>{
					thePlayer.GetComponent<PlayerControl>().nickName.transform.GetChild(0).GetComponent<Image>().color = Color.white;
					Destroy(scoreLabel);
				});
		}

		//计数玩家游戏的得分-thePlayer：玩家对象
		private void CountPlayerRoundScore(GameObject thePlayer)
		{
			// Round scoring for one player. If some line is full (count = line + 1),
			// CountPlayerRoundLineScore takes over the whole chain. Otherwise floor penalties and
			// the score refresh run here, then either the next player is scored or, after the last
			// player, the game ends, a new single-mode round starts, or completion is reported
			// online.
			PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
			if(playerControl != null)
			{
				PlayerBean playerBean = playerControl.playerBean;
				if(playerBean != null)
				{
					//计数每行底色
					for (int i = 0; i < playerBean.playerData.roundData.linesNum.Length; i++)
					{
						if(i+1 == playerBean.playerData.roundData.linesNum[i].num)
						{
							CountPlayerRoundLineScore(thePlayer, i);
							return;
						}
					}

					//计数废弃方块扣分
					CountMinusScore(thePlayer, () => {
						RefreshPlayerScore(thePlayer).OnComplete(()=> {
							//单机模式下开始计算一下计数直接执行否则等待服务器计算得分
							if(thePlayer == players[players.Count - 1])
							{
								// Unlike the line-scoring path, this path does not check for guide
								// mode when the game is over.
								if(JudgeGameOver())
								{
									ShowToast("游戏结束，开始计算最后得分");
									Invoke("StartCountScore",2f);
								}else
								{
									if(GameSettingControl.Instance().mode == GameMode.Single)
									{
										roundNum++;
										ShowToast("第 " + roundNum + " 轮");
										Invoke("StartNewRound",2f);
									}else
									{
										InvokeCompleteMessage(2f);
									}
								}
							}else
							{
								// Moves on to the next player by list index, so scoring follows
								// the players list, not turn order.
								CountPlayerRoundScore(players[players.IndexOf(thePlayer)+1]);
							}
						});
					});
				}
			}
		}

		//计数玩家某条布局线的得分-thePlayer：玩家对象，theLine：布局线编号（0-5）
		private void CountPlayerRoundLineScore(GameObject thePlayer,int theLine)
		{
			PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
			if(playerControl != null)
			{
				PlayerBean playerBean = playerControl.playerBean;
				if(playerBean != null)
				{
					//确定该条线游戏方块的起始位置索引
					int index = 0;
					// Start slot of the line in the flat pattern-line storage, as in
					// PlayerPutBrake.
					switch (theLine)
					{
						case 0:
							break;
						case 1:
							index = 1;
							break;
						case 2:
							index = 3;
							break;
						case 3:
							index = 6;
							break;
						case 4:
							index = 10;
							break;
					}

					//获取该条线的游戏方块
					GameObject wallBrake = null;
					BrakeBean wallBrakeBean = null;
					for (int i = 0; i <theLine+1; i++)
					{
						// Every slot of a full line is cleared here. The tile at the last slot (i
						// == theLine) is the one kept for the wall, so wallBrake and
						// wallBrakeBean still refer to it after the loop.
						wallBrake = playerBean.playerData.roundData.lineBrakes[index + i];
						playerBean.playerData.roundData.lineBrakes[index + i] = null;
						wallBrakeBean = wallBrake.GetComponent<BrakeControl>().brakeBean;

						//除了底部方块其他方块去废弃
						if(i != theLine)
						{
							if(GameSettingControl.Instance().mode == GameMode.Single)
							{
								brakesData.Add(wallBrakeBean);	
							}
							Destroy(wallBrake);
						}
					}
					//清除玩家该行的数据（玩家主动摧毁的除外）
					playerBean.playerData.roundData.linesNum[theLine].num = 0;
					playerBean.playerData.roundData.linesNum[theLine].tiling = -1;

					//确定游戏方块放置到墙上的具体位置
					int wallColumn = wallBrakeBean.tiling + theLine;
					if(wallColumn >= 5)
					{
						wallColumn -= 5;
					}
					int wallRow = theLine;

					//将游戏方块放置到布局墙上
					playerBean.playerData.collectData.brakeObjects[wallRow,wallColumn] = wallBrake;
					// The bean stores the column in x and the row in y; CountColorScore reads
					// brakeObjects[bean.y, bean.x] with that convention.
					wallBrakeBean.x = wallColumn;
					wallBrakeBean.y = wallRow;
					playerBean.playerData.collectData.breakBeans.Add(wallBrakeBean);
					Transform position = homes[playerBean.seatnum].transform.GetChild(1).GetChild(wallColumn + wallRow*5);
					wallBrake.transform.rotation = new Quaternion();
					wallBrake.transform.localScale = Vector3.zero;
					wallBrake.transform.SetParent(position,false);
					wallBrake.transform.localPosition = Vector3.zero;

					//计算得分
					int score = 0;
					// Whatever the labels below say, verticalNum counts the unbroken run of wall
					// tiles above and below in the same column, and horizontalNum counts the run to
					// either side in the same row.
					bool isEnd = false;
					int column = wallColumn;
					int row = wallRow;
					List<GameObject> toLights = new List<GameObject>();
					toLights.Add(wallBrake);
					int horizontalNum = 0,verticalNum = 0;
					//左
					while (!isEnd)
					{
						if(row != 0)
						{
							row--;
							if(playerBean.playerData.collectData.brakeObjects[row,column] != null)
							{
								toLights.Add(playerBean.playerData.collectData.brakeObjects[row,column]);
								verticalNum++;
							}else
							{
								isEnd = true;
							}
						}else
						{
							isEnd = true;
						}
					}

					//右
					isEnd = false;
					column = wallColumn;
					row = wallRow;
					while (!isEnd)
					{
						if(column != 0)
						{
							column--;
							if(playerBean.playerData.collectData.brakeObjects[row,column] != null)
							{
								toLights.Add(playerBean.playerData.collectData.brakeObjects[row,column]);
								horizontalNum++;
							}else
							{
								isEnd = true;
							}
						}else
						{
							isEnd = true;
						}
					}

					//下
					isEnd = false;
					column = wallColumn;
					row = wallRow;
					while (!isEnd)
					{
						if(row != 4)
						{
							row++;
							if(playerBean.playerData.collectData.brakeObjects[row,column] != null)
							{
								toLights.Add(playerBean.playerData.collectData.brakeObjects[row,column]);
								verticalNum++;
							}else
							{
								isEnd = true;
							}
						}else
						{
							isEnd = true;
						}
					}

					//上
					isEnd = false;
					column = wallColumn;
					row = wallRow;
					while (!isEnd)
					{
						if(column != 4)
						{
							column++;
							if(playerBean.playerData.collectData.brakeObjects[row,column] != null)
							{
								toLights.Add(playerBean.playerData.collectData.brakeObjects[row,column]);
								horizontalNum++;
							}else
							{
								isEnd = true;
							}
						}else
						{
							isEnd = true;
						}
					}

					// A run of one or more neighbours scores its length including the new tile.
					// For example 2 horizontal and 1 vertical neighbours give 3 + 2 = 5, and a
					// tile with no neighbours scores 1.
					if(horizontalNum > 0)
					{
						score += horizontalNum + 1;
					}
					if(verticalNum > 0)
					{
						score += verticalNum + 1;
					}

					if(score == 0)
					{
						score ++;
					}

					playerBean.playerData.score += score;

					//出现方块变暗动作
					DOTween.Sequence().Append(wallBrake.transform.DOScale(new Vector3(1,1,1),animationTIme_showBrake)).AppendInterval(animationTIme_showBrake).OnComplete(() =>
						{
							Sequence s = DOTween.Sequence();
							foreach (GameObject brake in toLights)
							{
								Vector3 pos = brake.transform.localPosition;
								pos.x = -0.2f;
								s.Join(brake.transform.DOLocalMove(pos,animationTIme_addScore));	
							}

							s.AppendCallback(()=>{
								ShowScoreCount(thePlayer, score);
							});
							
							for (int i = 0; i < toLights.Count; i++)
							{
								GameObject brake = toLights[i];
								Vector3 pos = brake.transform.localPosition;
								if(i == 0)
								{
									s.Append(brake.transform.DOLocalMove(pos,animationTIme_addScore));
								}else
								{
									s.Join(brake.transform.DOLocalMove(pos,animationTIme_addScore));
								}
							}
                            //动作：方块从暗到正常，只播放音效
                            s.OnComplete(()=>{
								// Continues with the next full line below theLine, so lines are
								// scored top to bottom, one animation at a time.
								for (int i = theLine + 1; i < playerBean.playerData.roundData.linesNum.Length; i++)
								{
									if(i+1 == playerBean.playerData.roundData.linesNum[i].num)
									{
										CountPlayerRoundLineScore(thePlayer, i);
										return;
									}
								}

								//计数废弃方块扣分
								CountMinusScore(thePlayer, () => {
									RefreshPlayerScore(thePlayer).OnComplete(()=> {
										//单机模式下开始计算一下计数直接执行否则等待服务器计算得分
										if(thePlayer == players[players.Count - 1])
										{
											// In the guide a finished game advances the guide
											// instead of starting end-of-game scoring.
											if(JudgeGameOver())
											{
												if(GameSettingControl.Instance().mode == GameMode.Guide)
												{
													ShowNextGuide();
												}else
												{
													ShowToast("游戏结束，开始计算最后得分");
													Invoke("StartCountScore",2f);
												}

											}else
											{
												if(GameSettingControl.Instance().mode == GameMode.Single)
												{
													roundNum++;
													ShowToast("第 " + roundNum + " 轮");
													Invoke("StartNewRound",2f);
												}else
												{
													InvokeCompleteMessage(2f);
												}
											}
										}else
										{
											CountPlayerRoundScore(players[players.IndexOf(thePlayer)+1]);
										}
									});
								});
							});
						});
				}
			}
		}

		//计数减分-thePlayer：玩家对象 finishCallBack：完成回调
		private void CountMinusScore(GameObject thePlayer,System.Action finishCallBack)
		{
			PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
			PlayerBean playerBean = thePlayer.GetComponent<PlayerControl>().playerBean;

			//如果没有废弃方块直接完成
			if(playerBean.playerData.wasteData.wasteBrakes.Count == 0 && !playerControl.isNextStart)
			{
				if(finishCallBack != null)
				{
					finishCallBack();
				}
				return;
			}

			// The start marker takes slot 0 and costs 1, so waste tiles are charged from slot 1.
			int nextStart = 0;
			int minusScore = 0;
			if(playerControl.isNextStart)
			{
				nextStart = 1;
				minusScore++;
				playerBean.playerData.score--;
			}

			int wastBrakeC = playerBean.playerData.wasteData.wasteBrakes.Count;
			// Penalty per slot: slots 0 and 1 cost 1, slots 2 to 4 cost 2, slots 5 and 6 cost 3.
			// For example the marker plus 3 tiles costs 1 + 1 + 2 + 2 = 6.
			for (int i = nextStart; i < wastBrakeC+ nextStart; i++)
			{
				switch (i)
				{
					case 0:
						//废弃了第一块
						playerBean.playerData.score -= 1;
						minusScore += 1;
						break;
					case 1:
						playerBean.playerData.score -= 1;
						minusScore += 1;
						break;
					case 2:
						playerBean.playerData.score -= 2;
						minusScore += 2;
						break;
					case 3:
						playerBean.playerData.score -= 2;
						minusScore += 2;
						break;
					case 4:
						playerBean.playerData.score -= 2;
						minusScore += 2;
						break;
					case 5:
						playerBean.playerData.score -= 3;
						minusScore += 3;
						break;
					case 6:
						playerBean.playerData.score -= 3;
						minusScore += 3;
						break;
				}
			}

			//动画
			Sequence s = DOTween.Sequence();
			s.AppendInterval(animationTIme_addScore);
			for (int i = 0; i < playerBean.playerData.wasteData.wasteBrakes.Count; i++)
			{
				GameObject brake = playerBean.playerData.wasteData.wasteBrakes[i];
				Vector3 pos =brake.transform.localPosition;
				pos.x = -0.2f;
				if(i == 0)
				{
					s.Append(brake.transform.DOLocalMove(pos,animationTIme_addScore));
				}else
				{
					s.Join(brake.transform.DOLocalMove(pos,animationTIme_addScore));
				}
			}

			if(playerControl.isNextStart)
			{
				Vector3 pos = nextStartFlag.transform.localPosition;
				pos.y += animationTIme_showBrake;
				if(playerBean.playerData.wasteData.wasteBrakes.Count == 0)
				{
					s.Append(nextStartFlag.transform.DOLocalMove(pos,animationTIme_addScore));
				}else
				{
					s.Join(nextStartFlag.transform.DOLocalMove(pos,animationTIme_addScore));
				}
			}
            
            s.AppendCallback(()=>{
				ShowScoreCount(thePlayer,-minusScore);
			});
			
			for (int i = 0; i < playerBean.playerData.wasteData.wasteBrakes.Count; i++)
			{
				GameObject brake = playerBean.playerData.wasteData.wasteBrakes[i];
				Vector3 pos =brake.transform.localPosition;
				if(i == 0)
				{
					s.Append(brake.transform.DOLocalMove(pos,animationTIme_addScore));
				}else
				{
					s.Join(brake.transform.DOLocalMove(pos,animationTIme_addScore));
				}
			}

			if(playerControl.isNextStart)
			{
				Vector3 pos = nextStartFlag.transform.localPosition;
				s.Join(nextStartFlag.transform.DOLocalMove(pos,animationTIme_addScore));
			}
			s.OnComplete(()=>{
				if(playerControl.isNextStart)
				{
					// The marker is cleared from the player here, after the penalty animation.
					playerControl.isNextStart = false;
					nextStartFlag.SetActive(false);
				}


				// Always removes index 0, size times, so the whole floor is cleared; in single
				// mode each bean returns to the bag.
				int size = playerBean.playerData.wasteData.wasteBrakes.Count;
				for (int i = 0; i < size; i++)
				{
					GameObject brake = playerBean.playerData.wasteData.wasteBrakes[0];
					if(GameSettingControl.Instance().mode == GameMode.Single)
					{
						brakesData.Add(brake.GetComponent<BrakeControl>().brakeBean);	
					}
					playerBean.playerData.wasteData.wasteBrakes.Remove(brake);
					Destroy(brake);
				}
				// The score is clamped at zero only after the animation, so it can stay negative
				// while the penalty shows.
				if(playerBean.playerData.score < 0)
				{
					playerBean.playerData.score = 0;
				}
				if(finishCallBack != null)
				{
					finishCallBack();
				}
			});
		}

		//计数玩家的整局游戏的得分-playerBean：玩家动作数据 ，动画延时作
		private void CountGameScore(GameObject thePlayer)
		{
			PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
			if(playerControl != null)
			{
				PlayerBean playerBean = playerControl.playerBean;
				if(playerBean != null)
				{
					// Counts wall tiles per tiling value. The array size comes from the number of
					// pattern lines (five), and tiling values index it.
					int[] colorOfNum = new int[playerBean.playerData.roundData.linesNum.Length];
					foreach (BrakeBean put in playerBean.playerData.collectData.breakBeans)
					{
						colorOfNum[put.tiling]++;
					}

					// Bonuses run as a chain, one animation each: full colours first, then full
					// rows, then full columns. Each bonus method carries the chain on from the
					// item after its own, and the last player's chain opens the results screen.
					for (int i = 0; i < colorOfNum.Length; i++)
					{
						if(colorOfNum[i] == playerBean.playerData.roundData.linesNum.Length)
						{
							CountColorScore(thePlayer,i);
							return;
						}
					}

					for (int i = 0; i < playerBean.playerData.roundData.linesNum.Length; i++)
					{
						bool canCountHorizental = true;
						for (int j = 0; j < playerBean.playerData.roundData.linesNum.Length; j++)
						{
							if(playerBean.playerData.collectData.brakeObjects[i,j] == null)
							{
								canCountHorizental = false;
								break;
							}
						}
						if(canCountHorizental)
						{
							CountHorizentalScore(thePlayer,i);
							return;
						}
					}

					for (int i = 0; i < playerBean.playerData.roundData.linesNum.Length; i++)
					{
						bool canCountColumn = true;
						for (int j = 0; j < playerBean.playerData.roundData.linesNum.Length; j++)
						{
							if(playerBean.playerData.collectData.brakeObjects[j,i] == null)
							{
								canCountColumn = false;
								break;
							}
						}
						if(canCountColumn)
						{
							CountColumnScore(thePlayer, i);
							return;
						}
					}

					RefreshPlayerScore(thePlayer).OnComplete(()=> {
						if(thePlayer == players[players.Count - 1])
						{
							Invoke("ShowGameOver",1);
						}else
						{
							CountGameScore(players[players.IndexOf(thePlayer)+1]);
						}
					});
				}
			}
		}

		//统计集齐同一颜色的所有方块的分数-playerBean：玩家 theColum ： 颜色
		private void CountColorScore(GameObject thePlayer,int theColor)
		{
			PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
			if(playerControl != null)
			{
				PlayerBean playerBean = playerControl.playerBean;
				if(playerBean != null)
				{
					// A colour with all five tiles on the wall adds 10 points.
					playerBean.playerData.score += 10;
					List<GameObject> lights= new List<GameObject>();
					foreach (BrakeBean bb in playerBean.playerData.collectData.breakBeans)
					{
						if(bb.tiling == theColor)
						{
							// Reads the wall as [row, column], using the bean's y as the row and x
							// as the column.
							lights.Add(playerBean.playerData.collectData.brakeObjects[bb.y,bb.x]);
						}
					}

					Sequence s = DOTween.Sequence();
					foreach (GameObject brake in lights)
					{
						Vector3 pos = brake.transform.localPosition;
						pos.x = -0.2f;
						s.Join(brake.transform.DOLocalMove(pos,animationTIme_addScore));	
					}

					s.AppendCallback(()=>{
						ShowScoreCount(thePlayer,10);
					});
					
					for (int i = 0; i < lights.Count; i++)
					{
						GameObject brake = lights[i];
						Vector3 pos = brake.transform.localPosition;
						if(i == 0)
						{
							s.Append(brake.transform.DOLocalMove(pos,animationTIme_addScore));
						}else
						{
							s.Join(brake.transform.DOLocalMove(pos,animationTIme_addScore));
						}
					}

					s.OnComplete(()=>{

						int[] colorOfNum = new int[playerBean.playerData.roundData.linesNum.Length];

						foreach (BrakeBean put in playerBean.playerData.collectData.breakBeans)
						{
							colorOfNum[put.tiling]++;
						}

						// Looks only at colours after theColor, so each colour bonus is counted
						// once.
						for (int i = theColor + 1; i < colorOfNum.Length; i++)
						{
							if(colorOfNum[i] == playerBean.playerData.roundData.linesNum.Length)
							{
								CountColorScore(thePlayer,i);
								return;
							}
						}

						for (int i = 0; i < playerBean.playerData.roundData.linesNum.Length; i++)
						{
							bool canCountHorizental = true;
							for (int j = 0; j < playerBean.playerData.roundData.linesNum.Length; j++)
							{
								if(playerBean.playerData.collectData.brakeObjects[i,j] == null)
								{
									canCountHorizental = false;
									break;
								}
							}
							if(canCountHorizental)
							{
								CountHorizentalScore(thePlayer,i);
								return;
							}
						}

						for (int i = 0; i < playerBean.playerData.roundData.linesNum.Length; i++)
						{
							bool canCountColumn = true;
							for (int j = 0; j < playerBean.playerData.roundData.linesNum.Length; j++)
							{
								if(playerBean.playerData.collectData.brakeObjects[j,i] == null)
								{
									canCountColumn = false;
									break;
								}
							}
							if(canCountColumn)
							{
								CountColumnScore(thePlayer, i);
								return;
							}
						}

						RefreshPlayerScore(thePlayer).OnComplete(()=> {
							if(thePlayer == players[players.Count - 1])
							{
								Invoke("ShowGameOver",1);
							}else
							{
								CountGameScore(players[players.IndexOf(thePlayer)+1]);
							}
						});
					});
				}
			}
		}

		//统计集齐水平方向的所有方块的分数-playerBean：玩家 theLine ：行
		private void CountHorizentalScore(GameObject thePlayer,int theLine)
		{
			PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
			if(playerControl != null)
			{
				PlayerBean playerBean = playerControl.playerBean;
				if(playerBean != null)
				{
					// A full wall row adds 2 points.
					playerBean.playerData.score += 2;
					List<GameObject> lights= new List<GameObject>();
					for (int i = 0; i < 5; i++)
					{
						lights.Add(playerBean.playerData.collectData.brakeObjects[theLine,i]);
					}

					Sequence s = DOTween.Sequence();
					foreach (GameObject brake in lights)
					{
						Vector3 pos = brake.transform.localPosition;
						pos.x = -0.2f;
						s.Join(brake.transform.DOLocalMove(pos,animationTIme_addScore));	
					}

					s.AppendCallback(()=>{
						ShowScoreCount(thePlayer,2);
					});
					
					for (int i = 0; i < lights.Count; i++)
					{
						GameObject brake = lights[i];
						Vector3 pos = brake.transform.localPosition;
						if(i == 0)
						{
							s.Append(brake.transform.DOLocalMove(pos,animationTIme_addScore));
						}else
						{
							s.Join(brake.transform.DOLocalMove(pos,animationTIme_addScore));
						}
					}

					s.OnComplete(()=>{
						// Looks only at rows after theLine, then goes through all columns.
						for (int i = theLine + 1; i < playerBean.playerData.roundData.linesNum.Length; i++)
						{
							bool canCountHorizental = true;
							for (int j = 0; j < playerBean.playerData.roundData.linesNum.Length; j++)
							{
								if(playerBean.playerData.collectData.brakeObjects[i,j] == null)
								{
									canCountHorizental = false;
									break;
								}
							}
							if(canCountHorizental)
							{
								CountHorizentalScore(thePlayer,i);
								return;
							}

						}

						for (int i = 0; i < playerBean.playerData.roundData.linesNum.Length; i++)
						{
							bool canCountColumn = true;
							for (int j = 0; j < playerBean.playerData.roundData.linesNum.Length; j++)
							{
								if(playerBean.playerData.collectData.brakeObjects[j,i] == null)
								{
									canCountColumn = false;
									break;
								}
							}
							if(canCountColumn)
							{
								CountColumnScore(thePlayer, i);
								return;
							}
						}

						RefreshPlayerScore(thePlayer).OnComplete(()=> {
							if(thePlayer == players[players.Count - 1])
							{
								Invoke("ShowGameOver",1);
							}else
							{
								CountGameScore(players[players.IndexOf(thePlayer)+1]);
							}
						});
					});
				}
			}
		}

		//统计集齐垂直方向的所有方块的分数-playerBean：玩家 theColum ： 列
		private void CountColumnScore(GameObject thePlayer,int theColumn)
		{
			PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
			if(playerControl != null)
			{
				PlayerBean playerBean = playerControl.playerBean;
				if(playerBean != null)
				{
					// A full wall column adds 7 points.
					playerBean.playerData.score += 7;
					List<GameObject> lights= new List<GameObject>();
					for (int i = 0; i < 5; i++)
					{
						lights.Add(playerBean.playerData.collectData.brakeObjects[i,theColumn]);
					}

					Sequence s = DOTween.Sequence();
					foreach (GameObject brake in lights)
					{
						Vector3 pos = brake.transform.localPosition;
						pos.x = -0.2f;
						s.Join(brake.transform.DOLocalMove(pos,animationTIme_addScore));	
					}

					s.AppendCallback(()=>{
						ShowScoreCount(thePlayer,7);
					});
					
					for (int i = 0; i < lights.Count; i++)
					{
						GameObject brake = lights[i];
						Vector3 pos = brake.transform.localPosition;
						if(i == 0)
						{
							s.Append(brake.transform.DOLocalMove(pos,animationTIme_addScore));
						}else
						{
							s.Join(brake.transform.DOLocalMove(pos,animationTIme_addScore));
						}
					}

					s.OnComplete(()=>{
						// Looks only at columns after theColumn before the score refresh and
						// hand-off.
						for (int i = theColumn + 1; i < playerBean.playerData.roundData.linesNum.Length; i++)
						{
							bool canCountColumn = true;
							for (int j = 0; j < playerBean.playerData.roundData.linesNum.Length; j++)
							{
								if(playerBean.playerData.collectData.brakeObjects[j,i] == null)
								{
									canCountColumn = false;
									break;
								}
							}
							if(canCountColumn)
							{
								CountColumnScore(thePlayer, i);
								return;
							}
						}

						RefreshPlayerScore(thePlayer).OnComplete(()=> {
							if(thePlayer == players[players.Count - 1])
							{
								Invoke("ShowGameOver",1);
							}else
							{
								CountGameScore(players[players.IndexOf(thePlayer)+1]);
							}
						});
					});
				}
			}
		}
		
		//刷新玩家分数
		private Sequence RefreshPlayerScore(GameObject thePlayer)
		{
			// Returns the sequence so callers can chain OnComplete. After a 1 s wait the score
			// panel swells and reddens. The accumulated addScore then floats up as a label and
			// resets to zero, the digit sprites redraw from the current score, and the panel
			// shrinks back to white.
			PlayerControl playerControl = thePlayer.GetComponent<PlayerControl>();
			PlayerBean bean = playerControl.playerBean;
			InfoControl info = homeInfos[bean.seatnum].GetComponent<InfoControl>();
			return DOTween.Sequence().AppendInterval(animationTIme_score).Append(info.transform.GetChild(2).DOScale(1.5f,0.5f)).Join(info.transform.GetChild(0).GetComponent<Image>().DOColor(Color.red,0.5f))
				.AppendCallback(()=>{
					int score = playerControl.addScore;
					audioPlayer.playSound(audioPlayer.sounds[6]);
					GameObject scoreLabel = Instantiate(Prefab_Score);
					scoreLabel.transform.SetParent(layer_activeShow.transform,false);
					Vector2 pos = info.transform.position;
					pos.y += 30;
					pos.x += 80;
					scoreLabel.transform.position = pos;
					scoreLabel.GetComponent<Text>().text = (score >= 0 ? "+" : string.Empty) + score;
					playerControl.addScore = 0;
					Vector2 targetPoint = pos;
					targetPoint.y = targetPoint.y + 20;
					DOTween.Sequence().Append(scoreLabel.transform.DOScale(1f,1f)).Join(scoreLabel.transform.DOMove(targetPoint,1f)).Join(scoreLabel.GetComponent<Text>().DOFade(0.7f,1f))
						.OnComplete(()=>{
							Destroy(scoreLabel);
						});
					if(bean.playerData.score > 99)
					{
						info.score2.gameObject.SetActive(true);
						info.score3.gameObject.SetActive(true);
						int score1 = bean.playerData.score / 100;
						int score2 =  bean.playerData.score % 100 / 10;
						int score3 = bean.playerData.score % 10;
						info.score1.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Bricks/red" + score1).GetComponent<SpriteRenderer>().sprite;
						info.score2.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Bricks/red" + score2).GetComponent<SpriteRenderer>().sprite;
						info.score3.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Bricks/red" + score3).GetComponent<SpriteRenderer>().sprite;
					}else if(bean.playerData.score > 9)
					{
						info.score2.gameObject.SetActive(true);
						info.score3.gameObject.SetActive(false);
						int score1 = bean.playerData.score / 10;
						int score2 =  bean.playerData.score % 10;
						info.score1.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Bricks/red" + score1).GetComponent<SpriteRenderer>().sprite;
						info.score2.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Bricks/red" + score2).GetComponent<SpriteRenderer>().sprite;
					}else
					{
						info.score2.gameObject.SetActive(false);
						info.score3.gameObject.SetActive(false);
						info.score1.GetComponent<Image>().sprite = Resources.Load<GameObject>("Prefabs/Bricks/red" + bean.playerData.score).GetComponent<SpriteRenderer>().sprite;
					}

				}).Append(info.transform.GetChild(2).DOScale(1f,0.5f)).Join(info.transform.GetChild(0).GetComponent<Image>().DOColor(Color.white,0.5f));
		}

		//初始化语音
		private void InitRtmp()
		{
			// Registers three voice callbacks. Starting to publish sets speakState 1 and the
			// speaking button image, stopping sets 0 and the idle image, and play-status updates
			// go to PlayerIsSpeaking.
			rtmpControl.InitCallback(new VoiceController.StartPublishCallback(() =>
			{
				if(rtmpControl.curPublisherState == Rtmp.RtmpClient.RtmpPublisherState.Publishing)
				{
					ShowToast("连麦成功，请发言");
				}
				speakState = 1;
				btn_speak.GetComponent<Button> ().interactable = true;
				btn_speak.GetComponent<Image>().sprite = Resources.Load<GameObject>
					("Prefabs/Bricks/btn_speaking").GetComponent<SpriteRenderer>().sprite;
			}),new VoiceController.StopPublishCallback(()=>{
				speakState = 0;
				btn_speak.GetComponent<Button> ().interactable = true;
				btn_speak.GetComponent<Image>().sprite = Resources.Load<GameObject>
					("Prefabs/Bricks/btn_speak").GetComponent<SpriteRenderer>().sprite;
			}), new VoiceController.RefreshPlayStatusCallback(PlayerIsSpeaking));
		}

		//点击发言按钮
		//1-可以按下发言 2-当前正在发言允许释放发言
		public void Btn_begSpeak_click()
		{
			if(GameSettingControl.Instance().mode != GameMode.Online)
			{
				return;
			}
			if(me == null)
			{
				ShowToast("你在旁观，不能发言");
				return;
			}
			// Both states call RequestSpeak; when it returns true the button is disabled until a
			// publish callback enables it again.
			switch (speakState)
			{
				case 0:
					if(rtmpControl.RequestSpeak())
					{
						btn_speak.GetComponent<Button> ().interactable = false;
					}
					break;
				case 1:
					if(rtmpControl.RequestSpeak())
					{
						btn_speak.GetComponent<Button> ().interactable = false;
					}
					break;
			}
		}

		//封装发言请求-userid:某个用户的发言状态 speakerState：相对应的发言状态
		private void PlayerIsSpeaking(int userid,bool speakerState) {
			if (players == null) {
				return;
			}
			foreach (GameObject player in players)
			{
				PlayerControl playerControl = player.GetComponent<PlayerControl>();
				// Shows the speaking marker only on the name tag whose userid matches and only
				// while speakerState is true.
				playerControl.nickName.transform.GetChild(0).GetChild(1).gameObject.SetActive(playerControl.playerBean.userid == userid && speakerState);
			}
		}

		//点击玩家回调
		private void ClickPlayer(PlayerControl playerScript)
		{
			// Gifts work only online. The panel is moved 518 units down and slides back to its
			// resting position.
			if(GameSettingControl.Instance().mode != GameMode.Online)
			{
				return;
			}

			GiftDlg dlg_gift = view_sendGift.GetComponent<GiftDlg>();
			if(dlg_gift != null)
			{
				dlg_gift.ShowDialogGift(playerScript.playerBean.userid);
			}
			//礼物面板从下方滑入
			Transform giftPanel = view_sendGift.transform.GetChild(0);
			Vector3 pos = giftPanel.transform.localPosition;
			Vector3 restPosition = pos;
			pos.y -= 518;
			giftPanel.transform.localPosition = pos;
			giftPanel.transform.DOLocalMove(restPosition, animationTIme_showBrake);
		}

		//获取接受礼物对象的位置-userId：玩家id
		private Vector3 GetAimPisitionFromUserId(int userId)
		{
			if (players != null) {
				foreach (GameObject player in players)
				{
					if(player.GetComponent<PlayerControl>().playerBean.userid == userId)
					{
						return MainCamera.WorldToScreenPoint(player.transform.position);
					}
				}
			}
			// Vector3.zero stands for no matching seated player, so callers compare against it.
			return Vector3.zero;
		}

		public void PlaySendGift(ReceiveGiftData receiveGiftData)
		{
			// The send animation plays only while the gift panel is visible and the target player
			// is found.
			if (view_sendGift.activeInHierarchy == true) {
				GiftDlg dlg_gift = view_sendGift.GetComponent<GiftDlg>();
				if(dlg_gift != null)
				{
					Vector3 receiverPos = GetAimPisitionFromUserId(receiveGiftData.targetuserid);
					if(receiverPos != Vector3.zero)
					{
						dlg_gift.StartBricksSendGiftAnim(receiverPos, receiveGiftData.giftid);
					}
				}
			}
		}
		
		//动图数据-礼物数据
		public void PlayBricksGiftAnim(ReceiveGiftData receiveGiftData)
		{
			Vector3 senderPos = GetAimPisitionFromUserId (receiveGiftData.userid);
			Vector3 receiverPos = GetAimPisitionFromUserId(receiveGiftData.targetuserid);
			if (senderPos != Vector3.zero && receiverPos != Vector3.zero) {
				GiftAnimUtil.Instance().PlayReceiveGiftAnim(senderPos,receiverPos, receiveGiftData.giftid);
			}
			// When the sender is not at the table, the gift flies from watchPosition instead.
			if (senderPos == Vector3.zero && receiverPos != Vector3.zero) {
				GiftAnimUtil.Instance().PlayReceiveGiftAnim(watchPosition.transform.position,receiverPos, receiveGiftData.giftid);
			}
		}

		public void OnClick_Chat()
		{
			CommonFunc.ShowChatDlg("Root/UILayer/Canvas");
		}
	}
}
