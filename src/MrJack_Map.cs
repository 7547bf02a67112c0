#pragma warning disable 0169
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

/// <summary>
/// Scene-root component: every transform.Find path here expects a fixed child hierarchy under this
/// object and under the instantiated Left_bar and Right_bar prefabs, so renaming a child in the
/// scene or a prefab breaks the lookups at run time.
/// </summary>
public class MrJack_Map : MonoBehaviour {

	/// <summary>
	/// Hidden from the inspector because InitUIModule fills them from the instantiated bars; the
	/// two avatar buttons are looked up again in InitAIGameUI for AI rooms.
	/// </summary>
	[HideInInspector]
	public Button _endRoundBtn, _cancelBtn, _settingBtn, _leftbarAvatarBtn, _rightbarAvatarBtn;

	[HideInInspector]
	public Text _oddDayTitle, _evenDayTitle;

	/// <summary>
	/// _showRound holds eight turn markers, indexed 4 times (1 on even days, 0 on odd days) plus
	/// round minus 1. _roundBg gives the slot positions used when cards are placed in
	/// _roundCardRightBar, whose child order is the round order.
	/// </summary>
	[HideInInspector]
	public Transform _showRound, _roundBg, _roundCardRightBar, _left_bar, _right_bar;

	[HideInInspector]
	public Transform _leftSpeak, _rightSpeak;

	/// <summary>
	/// Point that a removed light flies to in RemoveChessOnMapUnit before it fades out.
	/// </summary>
	public Transform _mapRoot;

	[Space]
	public Sprite _img_exposeStatus0;
	public Sprite _img_exposeStatus1;
	/// <summary>
	/// Green marks the side acting in the current round and Blue marks a past round; EndRound turns
	/// the previous slot's Green Jack into Blue Jack and anything else into Blue Police.
	/// </summary>
	public Sprite _iconJackBlue, _iconJackGreen;
	public Sprite _iconPoliceBlue, _iconPoliceGreen;

	[Space]
	public MrJack_CommandManager _commandManager;

	/// <summary>
	/// Created in Start. Set to null when a give-up game_end arrives, after which ReceiveMessage
	/// drops queued actions and EndMessageExcute does nothing.
	/// </summary>
	private Queue<JsonData> _messageQueue;

	/// <summary>
	/// True while a queued message is running. ReceiveMessage starts a message only when this is
	/// false, so until EndMessageExcute clears it, new messages just wait in the queue.
	/// </summary>
	private bool _messageExcuting;

	/// <summary>
	/// Static so it survives SceneManager.LoadScene. It is set when this user's own gameinfo
	/// arrives, read by the next Start, and cleared at the end of ResetGameWithData so the snapshot
	/// is applied only once.
	/// </summary>
	public static JsonData _resetGameData;
    
	//重连
	public static string myNickName, otherNickName, myIconUrl, otherIconUrl;
	/// <summary>
	/// Identity values are kept static across a scene reload; the gift code compares incoming user
	/// ids with myId and otherId to decide which avatar an animation targets.
	/// </summary>
	public static int myId, otherId;
    //计时器
    private int _timenum = 0;
    private bool _reloadTimenum = false;
    private float _totalTime = 0f;
    private GameObject _timerObj;
    private Text _timerText;

    //闪电战防止重复请求移动位置
    public bool _moveChessMessageIsRequesting = false;
	/// <summary>
	/// Creating the command manager in Awake means it exists before any Start, button click or
	/// CanUndo/Undo call, and it replaces whatever the inspector held.
	/// </summary>
	void Awake() 
	{
        _commandManager = new MrJack_CommandManager();
	}

	/// <summary>
	/// Order matters: the static map, chess and route transforms must be set before the map is
	/// replaced and before ResetGameWithData moves pieces; InitUIModule must run before
	/// InitAIGameUI and InitAvatarAndTitle because both read _left_bar and _right_bar; and the
	/// queue must exist before messages are enqueued. FinishChoose is then subscribed to the static
	/// MrJack_RoleCard._finishChoose event, which OnDestroy undoes.
	/// </summary>
	void Start () 
	{   
        // Keeps the device awake during a match; OnDestroy restores the system setting.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
		if (MrJack_SoundManager.instance)
		{
			MrJack_SoundManager.instance.PlayBackgroundMusic();
			MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.game_start);
		}
		// Static transforms shared with other game classes; the chess, map and route containers
		// are children of the same map_root.
		MrJack_GameDefaultManager._mapTrans = transform.Find("map_root_mask/map_root/map");
		MrJack_GameDefaultManager._chessTrans = transform.Find("map_root_mask/map_root/chess");
		MrJack_GameDefaultManager._routeTrans = transform.Find("map_root_mask/map_root/route");
		//Instance脚本
		MrJack_GameDefaultManager.Instance._mapScript = this;
		// Clears the Watson list before any reset data runs, so tiles from a previous match object
		// are not reused.
		MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Clear(); // tiles of a scene left by a reconnect

		//地图替换
		MrJack_ChangeTheMap.ChangeTheDefaultMap();

		//UI初始化
		InitUIModule();
        //房间AI初始化
        InitAIGameUI();
        //头像名称
        List<RoomMemberData> dataList = NetManager.Instance().userData.roomMemberDataList;
        // Runs after InitAIGameUI, so in an AI room a member other than the local user would
        // overwrite the opponent name and icon set there.
        InitAvatarAndTitle(dataList);

        // The mask layer starts shown; ShowInnocentCardList and later flow code hide it for the
        // side that has to act.
        MrJack_PanelMainUIController.Instance.ShowLayer(MrJack_PanelMainUIController.UILayer.L_Mask);
		MrJack_PanelMainUIController.Instance.AddUI(MrJack_PanelMainUIController.UILayer.L_Top,"UICardListPanel");

		_messageQueue = new Queue<JsonData>();
		// The role stays Undefine until allocation_role runs or reset data sets Jack or Detective.
		MrJack_GameDefaultManager.Instance._roleKind = RoleKind.Undefine;

		// Reconnect path: a snapshot saved by the gameinfo handler before the scene reload is
		// applied now that the UI exists.
		if(_resetGameData != null)
		{
			ResetGameWithData(_resetGameData);
		}

		//监听玩家选择角色牌
		MrJack_RoleCard._finishChoose += new MrJack_RoleCard.PlayerFinishChoose(FinishChoose);
	}

    /// <summary>
    /// 处理AI游戏room用户信息问题
    /// </summary>
    private void InitAIGameUI()
    {
        //房间ai
        if (MrJack_GameDefaultManager.Instance.isRobotRoom)
        {
            // In an AI room the opponent gets a fixed name, icon and id 0, both avatar buttons are
            // disabled so the gift panel cannot open, and the chat button is hidden through an
            // absolute scene path; other rooms show the speak button instead.
            otherNickName = "機器人J";
            otherIconUrl = "http://cdn.example/icon/base.png";
            otherId = 0;

            //房间玩家 机器人设置
            Transform other_nickName = _left_bar.Find("UserInfoLeft/nickname/RivalNameTxt");
            other_nickName.GetComponent<Text>().text = otherNickName;
            //设置头像
            Image other_head_img = _left_bar.Find("UserInfoLeft/avatar/image").GetComponent<Image>();
            _left_bar.GetComponent<AsyncImageDownload>().SetAsyncImage(otherIconUrl, other_head_img);
            //设置左右头像不可点击
            _leftbarAvatarBtn = _left_bar.Find("UserInfoLeft").GetComponent<Button>();
            _leftbarAvatarBtn.interactable = false;
            _rightbarAvatarBtn = _right_bar.Find("UserInfoRight").GetComponent<Button>();
            _rightbarAvatarBtn.interactable = false;

            //去掉发送表情技能
            GameObject.Find("UIMain/Camera/Canvas/PanelMain/PanelPopupTip/ButtonChat").SetActive(false);

        }
        else
        {
            // Only non-AI rooms get the speak button; GameEnd hides it again when results are
            // shown.
            MrJack_PanelMainUIController.Instance._speakBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The left bar shows the opponent and the right bar shows the local user. The first member
    /// whose id differs from the local one is taken as the opponent and the loop stops there; if
    /// there is no such member, the left bar keeps its previous text and image.
    /// </summary>
    private void InitAvatarAndTitle(List<RoomMemberData> dataList)
    {
        int roomId = NetManager.Instance().userData.curRoomData.roomid;   
        //玩家获取自己及玩家房间数据，设置姓名，头像

        foreach (RoomMemberData playData in dataList)
        {
            // The comparison is by numeric user id, so the local user is skipped even if the list
            // holds them first.
            if (playData.userid != NetManager.Instance().userData.userid)
            {
                Transform other_nickName = _left_bar.Find("UserInfoLeft/nickname/RivalNameTxt");
                other_nickName.GetComponent<Text>().text = playData.nickName;

                Image other_head_img = _left_bar.Find("UserInfoLeft/avatar/image").GetComponent<Image>();
                _left_bar.GetComponent<AsyncImageDownload>().SetAsyncImage(playData.iconUrl, other_head_img);

                //重连数据
                otherNickName = playData.nickName;
                otherIconUrl = playData.iconUrl;
                otherId = playData.userid;
                break;
            }
        }

        // The right bar is filled from the local user's own data, not from the member list.
        Text nickName = _right_bar.Find("UserInfoRight/nickname/RivalNameTxt").GetComponent<Text>();
        nickName.text = NetManager.Instance().userData.nickname;

        Image myHeadImg = _right_bar.Find("UserInfoRight/avatar/image").GetComponent<Image>();
        _right_bar.GetComponent<AsyncImageDownload>().SetAsyncImage(NetManager.Instance().userData.iconurl, myHeadImg);

        //重连数据
        myNickName = NetManager.Instance().userData.nickname;
        myIconUrl = NetManager.Instance().userData.iconurl;
        myId = NetManager.Instance().userData.userid;
        //非头像设置
        Transform parent = transform.Find("bg_border/RoomInfo");

        Text room_id = parent.Find("RoomId").GetComponent<Text>();
        Text room_detail = parent.Find("RoomDetail").GetComponent<Text>();
        room_detail.text = "基础版伦敦";

        room_id.text = "房间号：" + roomId;

        RoomData roomData = NetManager.Instance().userData.curRoomData;
        Text room_auto = parent.Find("RoomTitle").GetComponent<Text>();
        room_auto.text = "房间名称：" + roomData.title;
    }

    /// <summary>
    /// The timer runs only after a roomtimer message. Once the count reaches zero the countdown
    /// stops and the timer object is hidden until the next roomtimer.
    /// </summary>
    void Update () 
	{
        if (_reloadTimenum)
        {
            if(_timenum > 0)
            {
                CountDown();
            }
            else
            {
                _reloadTimenum = false;
                _timerObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Counts down one whole second at a time: frame time accumulates, and when it reaches 1 the
    /// count drops by one and the accumulator resets to 0, so any fraction over one second is
    /// dropped. For example, frames of 0.6 s and 0.6 s give 1.2, one tick, then 0.
    /// </summary>
    void CountDown()
    {
        _totalTime += Time.deltaTime;

        if(_totalTime >= 1)
        {
            _timenum -= 1;
            _timerText.text = _timenum.ToString();
            _totalTime = 0;
        }
    }

    //界面生成，上线版本的界面UI初始化
    private void InitUIModule()
	{
        //刘海屏坐标系偏移bug
        if (CommonFunc.IsiPhoneX)
        {
            //左右栏目的ui面板加载重构
            GameObject left_bar = Instantiate(MrJack_GameResourcesManager.GetUIPrefab("Left_bar_x"));
            // SetParent with worldPositionStays false keeps the prefab's own layout relative to
            // this object instead of keeping its world position.
            left_bar.transform.SetParent(transform, false);
            left_bar.name = "Left_bar";

            GameObject right_bar = Instantiate(MrJack_GameResourcesManager.GetUIPrefab("Right_bar_x"));
            right_bar.transform.SetParent(transform, false);
            right_bar.name = "Right_bar";
        }
        else
        {
            //左右栏目的ui面板加载重构
            GameObject left_bar = Instantiate(MrJack_GameResourcesManager.GetUIPrefab("Left_bar"));
            left_bar.transform.SetParent(transform, false);
            left_bar.name = "Left_bar";

            GameObject right_bar = Instantiate(MrJack_GameResourcesManager.GetUIPrefab("Right_bar"));
            right_bar.transform.SetParent(transform, false);
            right_bar.name = "Right_bar";
        }

        // Both prefab variants (the notch-screen "_x" ones and the normal ones) are renamed
        // Left_bar and Right_bar, so these and all later Find calls work the same on either
        // device.
        _left_bar = transform.Find("Left_bar");
        _right_bar = transform.Find("Right_bar");

        //聊天气泡外框
        _leftSpeak = _left_bar.Find("UserInfoLeft/avatar/speak");
        _rightSpeak = _right_bar.Find("UserInfoRight/avatar/speak");

        //计时器
        _timerObj = _right_bar.Find("Timerbg/Timer").gameObject;
        _timerText = _timerObj.transform.Find("Text").GetComponent<Text>();

        // Listeners are added once, here; a second InitUIModule call would create new bars and add
        // listeners again.
        _endRoundBtn = _right_bar.Find("EndRoundBtn").GetComponent<Button>();
        _endRoundBtn.onClick.AddListener(OnClick_EndRound);

        _cancelBtn = _right_bar.Find("CancelBtn").GetComponent<Button>();
        _cancelBtn.onClick.AddListener(OnClick_CancelAction);

        _settingBtn = _right_bar.Find("SettingBtn").GetComponent<Button>();
        _settingBtn.onClick.AddListener(OnClick_SettingBtnClick);

        _leftbarAvatarBtn = _left_bar.Find("UserInfoLeft").GetComponent<Button>();
        _leftbarAvatarBtn.onClick.AddListener(OnClick_LeftAvatar);

        _rightbarAvatarBtn = _right_bar.Find("UserInfoRight").GetComponent<Button>();
        _rightbarAvatarBtn.onClick.AddListener(OnClick_RightAvatar);

        // Two title texts for the current pair of days; EndRound and ResetGameWithData rewrite
        // them when a new odd day starts.
        _oddDayTitle = _right_bar.Find("RoundDetail/OddRoundTitle/Text").GetComponent<Text>();
        _evenDayTitle = _right_bar.Find("RoundDetail/EvenRoundTitle/Text").GetComponent<Text>();

        _showRound = _right_bar.Find("RoundDetail/Round");
        _roundBg = _right_bar.Find("RoundDetail/RoundCard_bg");
        _roundCardRightBar = _right_bar.Find("RoundDetail/RoundCard");
    }

    /// <summary>
    /// Entry point for room messages as JSON text. canoperate is applied before any filtering, so
    /// even messages that are ignored later still update it. Messages without a userid are logged
    /// and dropped, and messages with a userid but no action are dropped silently. The rest are
    /// either handled immediately, ignored, or queued for MessageExcute.
    /// </summary>
    public void ReceiveMessage(string message)
    {
        JsonData data = JsonMapper.ToObject(message);
        if (data.Keys.Contains("canoperate"))
        {
            MrJack_GameDefaultManager.Instance.Canoperate = (int)data["canoperate"];
        }
        string userid = null;
        if (data.Keys.Contains("userid"))
        {
            if (!data.Keys.Contains("action"))
            {
                return;
            }
            else
            {
                string action = (string)data["action"];
                // overtype is read only for game_end; a game_end with another overtype goes
                // through the queue like other actions.
                if (action == "game_end" && (EndMode)(int)data["overtype"] == EndMode.GiveUp)
                {
                    // A game_end with overtype GiveUp skips the queue and is handled at once. The queue
                    // is nulled so any pending or later queued messages are dropped.
                    _messageQueue = null;
                    GameEnd(data);
                    return;
                }

                switch (action)
                {
                    // The timer is applied immediately and never queued, so it keeps running while
                    // queued animations play.
                    case "roomtimer":
                        MessageExcuteTimmer(data);
                        break;
                    // These actions are dropped here; suspect_list is the same action that
                    // SendSuspectListString sends.
                    case "search_route_result":
                    case "suspect_list":
                    case "request_gameinfo":
                        UnityEngine.Debug.Log("忽略消息 " + action);
                        return;
                    // Only this user's own gameinfo is used; a gameinfo for another user is
                    // dropped.
                    case "gameinfo":
                        userid = (string)data["userid"];
                        if (userid == NetManager.Instance().userData.userid.ToString())
				        {
					        //收到自己的场景数据 跳转Scene
					        UnityEngine.Debug.Log("游戏内重连成功恢复现场 " + action);
					        // The snapshot goes into the static field before the scene reload, and
					        // the new MrJack_Map's Start replays it through ResetGameWithData.
					        _resetGameData = data;

					        //直接读取scene
					        SceneManager.LoadScene("MrJack");
				        }
                        return;
                    case "player_give_up":
                        // Only an AI room reacts to player_give_up: the playing flags are cleared,
                        // the manager singleton is set to null, leaving the room is requested and
                        // the hall scene is loaded. In other rooms the message does nothing.
                        if (MrJack_GameDefaultManager.Instance.isRobotRoom)
                        {
                            NetManager.Instance().userData.bIsGameEnd = false;
                            NetManager.Instance().userData.bIsPlaying = false;
                            MrJack_GameDefaultManager.Instance = null;
                            NetManager.Instance().RequestLeaveRoom();
                            SceneManager.LoadScene("Hall");
                        }
                        break;
                    //开启消息队列
                    case "allocation_role":
                    // Game actions are run strictly in order, one at a time, so each board
                    // animation can finish before the next message changes the board.
                    case "jack_choose_card":
                    case "system_allocation_card":
                    case "player_choosed_card":
                    case "move_chess":
                    case "search_route":
                    case "holmes_show_innocent_list":
                    case "holmes_choose_innocent":
                    case "gull_exchange":
                    case "goodlay_call_chess":
                    case "light_goodlay_call":
                    case "cancel_move":
                    case "end_round":
                    case "john_H_Waston_rotate":
                    case "game_end":
                        // With the queue set to null after a give-up end, these actions are
                        // dropped. Otherwise the message is enqueued and started at once only if
                        // it is the sole entry and nothing is running. For example, if three
                        // messages arrive while one is running, the count grows to three and
                        // EndMessageExcute later starts them 0.5 s apart.
                        if (_messageQueue != null)
                        {
                            userid = (string)data["userid"];
                            _messageQueue.Enqueue(data);
                            if (_messageQueue.Count == 1 && _messageExcuting == false)
                            {
                                _messageExcuting = true;
                                StartCoroutine(MessageExcuteIEnumerator(_messageQueue.Dequeue(), userid, 0f));
                            }
                        }
                        return;
                    default:
                        break;
                }//end switch
            }//end if else
        }
        else
        {
            UnityEngine.Debug.Log("收到消息 没有Userid" + message);
            return;
        }
	}

    /// <summary>
    /// Each roomtimer replaces the remaining count and restarts the countdown without resetting
    /// _totalTime, so a partial second already collected still counts toward the next tick.
    /// </summary>
    void MessageExcuteTimmer(JsonData data)
    {
        _timenum = (int)data["timenum"];

        _reloadTimenum = true;
        if (!_timerObj.activeSelf)
        {
            _timerObj.SetActive(true);
        }

        _timerText.text = _timenum.ToString();
    }

    /// <summary>
    /// Runs one queued message; userid is the sender. A branch that never leads to
    /// EndMessageExcute, either here or through the panel, tween or component it starts, leaves
    /// _messageExcuting true and every later game message stuck in the queue.
    /// </summary>
    void MessageExcute(JsonData data, string userid)
	{
		UnityEngine.Debug.Log("--------执行消息 \n" + JsonMapper.ToJson(data));
		switch ((string) data["action"])
		{
			// The sender of allocation_role is Jack, so the local role is Jack only when the local
			// user sent it; ShowVsPanel then takes over the flow.
			case "allocation_role":
				if (userid == NetManager.Instance().userData.userid.ToString())
				{
					MrJack_GameDefaultManager.Instance._roleKind = RoleKind.Jack;
				}
				else
				{
					MrJack_GameDefaultManager.Instance._roleKind = RoleKind.Detective;
				}
				MrJack_PanelMainUIController.Instance.ShowVsPanel(data);
				break;
            // CurrentDay and CurrentRound are set to 1 below, so a second jack_choose_card that
            // arrives after the first one just advances the queue.
            case "jack_choose_card":
                if (MrJack_GameDefaultManager.Instance.CurrentDay == 1 && MrJack_GameDefaultManager.Instance.CurrentRound == 1)
                {
                    EndMessageExcute();
                    return;
                }

                MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.choose_card);

                MrJack_GameDefaultManager.Instance.CurrentDay = 1;
                MrJack_GameDefaultManager.Instance.CurrentRound = 1;

                // The chosen card id is kept as Jack's character kind, and the matching card back
                // in the innocent list is flipped for the sender.
                ChessUnitKind chessUnitKind = (ChessUnitKind) (int) data["jack_choose_card"];
                MrJack_GameDefaultManager.Instance._jackChessUnitKind = chessUnitKind;
                Debug.Log("GameDefaultManager.Instance._jackChessUnitKind" + MrJack_GameDefaultManager.Instance._jackChessUnitKind);

                // Turning off raycasts on the card list stops further picks while the choice is
                // being shown.
                MrJack_UICardListController.Instance._innocentCardList.transform.Find("CardList").GetComponent<CanvasGroup>().blocksRaycasts = false;
				//同步给其他选择无辜者
                Transform chooseChessunitInnocentCard = MrJack_UICardListController.Instance._innocentCardList.transform.Find("CardList/" + chessUnitKind + "/back");
                chooseChessunitInnocentCard.GetComponent<MrJack_InnocentCardBack>().ReceiveChooseInnocentMessage(userid);

                MrJack_UICardListController.Instance.ChooseJackFinishHideInnocentCardList();

                break;
			// Expects exactly 8 comma-separated kind ids: indices 0 to 3 form the odd-day deck and
			// 4 to 7 the even-day deck. For example, "a,b,c,d,e,f,g,h" gives odd a to d and even e
			// to h. Old right-bar cards are destroyed before ShowAllocatedRoleCardList deals the
			// new ones. Any other count logs and throws ArgumentOutOfRangeException, which ends
			// the handler before the queue advances.
			case "system_allocation_card":
				MrJack_GameDefaultManager.Instance._oddRoundCardList.Clear();
				MrJack_GameDefaultManager.Instance._evenRoundCardList.Clear();

				string game_cards = (string) data["game_cards"];
				string[] _tempArray = game_cards.Split(',');
				if (_tempArray.Length == 8)
				{
					for (int i = 0; i < _tempArray.Length; i++)
					{
						ChessUnitKind chessUnitKind_ = (ChessUnitKind) int.Parse(_tempArray[i]);
						if (i <= 3)
						{
							MrJack_GameDefaultManager.Instance._oddRoundCardList.Add(chessUnitKind_);
						}
						else
						{
							MrJack_GameDefaultManager.Instance._evenRoundCardList.Add(chessUnitKind_);
						}
					}

					if (_roundCardRightBar.childCount != 0)
					{
						foreach (Transform child in _roundCardRightBar)
						{
							UnityEngine.Debug.Log("destroy the gameobject :" + child.name);
							Destroy(child.gameObject);
						}
					}

					MrJack_UICardListController.Instance.ShowAllocatedRoleCardList();
				}
				else
				{
                        UnityEngine.Debug.Log("map/System_allocation_card error");
                        throw new ArgumentOutOfRangeException();
				}

				break;
			// The role card is found by the enum name under CardList, so card object names must
			// match ChessUnitKind names.
			case "player_choosed_card":

                MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.choose_card);

				ChessUnitKind _player_choosed_card = (ChessUnitKind) (int) data["player_choosed_card"];

				Transform _choosedRole = MrJack_UICardListController.Instance._roleCardList.transform.Find(
					"CardList/" + _player_choosed_card);
                _choosedRole.GetComponent<MrJack_RoleCard>().ReceiveCardHadChoosed();
 				break;
            // A move_chess result clears the current selection and the move-request flag, which
            // lets later search_route messages draw again.
            case "move_chess":
                MrJack_ChessUnit._selectedChess = null;
                _moveChessMessageIsRequesting = false;

                //获取棋盘和地图的信息
                //棋盘部分
                Transform myTmpChess = null;
                // Finds the piece by comparing its kind as an int with move_chess; a missing match
                // leaves myTmpChess null.
                foreach (Transform chess in MrJack_GameDefaultManager._chessTrans) 
				{
                    if (((int) chess.GetComponent<MrJack_ChessUnit>().chessUnitKind) == (int) data["move_chess"]) 
					{
                        myTmpChess = chess;
                        break;
                    }
                }
            
                //改变地图块的高亮显示
                if ((int) data["IsGoodlayCall"] == 0) 
				{
                    // For moves made through the Goodley call (IsGoodlayCall nonzero) the
                    // selection effect stays on; for a plain move it is turned off.
                    myTmpChess.Find("select_effect").gameObject.SetActive(false);
                }

                //地图部分
                int targetNum = (int) data["target_position"];
                // target_position is a child index in the map container, so map tile order must
                // match the server's numbering.
                MrJack_MapUnit targetMapUnit = MrJack_GameDefaultManager._mapTrans.GetChild(targetNum).GetComponent<MrJack_MapUnit>();
                Debug.Log(targetMapUnit.name);
                Debug.Log(targetMapUnit.movedChess);
                Debug.Log(targetMapUnit._putOnObject);
            
                //移动操作
                targetMapUnit.SyncMove(data);
                break;
            // While _moveChessMessageIsRequesting is true, a search_route is skipped and the queue
            // moves on, so an old route is not drawn over a move that is being requested.
            // Otherwise the route is drawn for the moving piece and the queue advances at once.
            case "search_route":
				//闪电战状态 返回
				if (_moveChessMessageIsRequesting == true)
				{
					EndMessageExcute();
					return;
				}

                //隐藏弹窗
				HideMessageBox();
            
                //棋盘部分
                Transform _searchRouteChess = null;
                foreach (Transform chess in MrJack_GameDefaultManager._chessTrans) 
				{
                    if (((int)chess.GetComponent<MrJack_ChessUnit>().chessUnitKind) == (int) data["move_chess"])
					{
                        _searchRouteChess = chess;
                        break;
                    }
                }
            
                // The selection effect shows which piece the route belongs to, and old route
                // highlights are cleared first so only this route is shown.
                _searchRouteChess.Find("select_effect").gameObject.SetActive(true);
            
                //刷新所有路线
                MrJack_HexAStar.ClearHighlightImage(MrJack_GameDefaultManager._routeTrans);
            
                //画线
                RouteForm form = (RouteForm) (int) data["route_form"];
                // route_form and chess_kind are passed through unchanged to SyncRoute, which draws
                // the route.
                string chess_kind = (string) data["chess_kind"];
            
                //画图
                _searchRouteChess.GetComponent<MrJack_ChessUnit>().SyncRoute(form, chess_kind);
                EndMessageExcute();
                break;
            // Opens the innocent list and sets the pending command to Holmes' pick; the queue is
            // advanced by whatever handles that pick.
            case "holmes_show_innocent_list":
                //显示无辜者列表
                MrJack_UICardListController.Instance.ShowInnocentCardList();
                //弹出选择无辜者窗口 
                MrJack_GameDefaultManager.Instance.Player_CMD = CMD.holmes_choose_innocent;
                break;
            // The chosen card is flipped for the sender at once and removed 2 s later by
            // DelayRemoveChooseInnocentCard, so both players see the reveal before the list
            // closes.
            case "holmes_choose_innocent":

                MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.choose_card);

                ChessUnitKind holmes_choose_innocent = (ChessUnitKind) (int) data["holmes_choose_innocent"];
                Transform _backCard = MrJack_UICardListController.Instance._innocentCardList.transform.Find("CardList/" + holmes_choose_innocent + "/back");
                Debug.Log("backCard " + _backCard);
                MrJack_InnocentCardBack _innocentCardBack = _backCard.GetComponent<MrJack_InnocentCardBack>();
                _innocentCardBack.ReceiveChooseInnocentMessage(userid);
                StartCoroutine(DelayRemoveChooseInnocentCard(holmes_choose_innocent));
                break;
            // The popup is closed first so the exchange is not hidden behind it; GullExchangeRole
            // on the moving piece does the swap.
            case "gull_exchange":
                //隐藏弹窗
                HideMessageBox();
            
                //棋盘部分
                Transform _exchangeChess = null;
                foreach (Transform chess in MrJack_GameDefaultManager._chessTrans) 
				{
                    if (((int) chess.GetComponent<MrJack_ChessUnit>().chessUnitKind) == (int) data["move_chess"]) 
					{
                        _exchangeChess = chess;
                        break;
                    }
                }
                MrJack_ChessUnit _exchangeChessUnit = _exchangeChess.GetComponent<MrJack_ChessUnit>();
                _exchangeChessUnit.GullExchangeRole();
                break;
            // The call is applied only while the mask panel is showing, and is ignored otherwise;
            // in both cases the queue advances.
            case "goodlay_call_chess":
			{
                if (MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
                {
                    //收到他人选择角色信道，赋值到数据中，开始选择角色玩法
                    ChessUnitKind _goodlayCallKind = (ChessUnitKind) (int) data["goodlay_call_chess"];
                    Transform _goodlayCallChess = MrJack_GameDefaultManager._chessTrans.Find(_goodlayCallKind.ToString());
                    MrJack_ChessUnit _goodlayCallChessUnit = _goodlayCallChess.GetComponent<MrJack_ChessUnit>();
                    _goodlayCallChessUnit.ChessClickWithData(data);
                }
                EndMessageExcute();
			}
                break;
            // Rebuilds the lit area for a Goodley call from server data: steps become a list of
            // map indices, and first, second and third steps become map tiles taken by child
            // index. The moving piece gets a new MrJack_HexAStar, so any earlier step lists are
            // replaced. The queue advances even when steps is null.
            case "light_goodlay_call":
                //清除路线图
                MrJack_HexAStar.ClearHighlightImage(MrJack_GameDefaultManager._routeTrans);
            
                //范围扩大
                if (data["steps"] != null)
                {
                    List<int> numList = new List<int>();
                    for (int i = 0; i < data["steps"].Count; i++)
                    {    
                        numList.Add((int) data["steps"][i]);
                    }
                
                    //初始化
                    Transform _lightGoodlayCall_Chess = null;
                    foreach (Transform chess in MrJack_GameDefaultManager._chessTrans) 
					{
                        if (((int) chess.GetComponent<MrJack_ChessUnit>().chessUnitKind) == (int) data["move_chess"]) 
						{
                            _lightGoodlayCall_Chess = chess;
                            break;
                        }
                    }
                    MrJack_ChessUnit _lightGoodlayCall_ChessUnit = _lightGoodlayCall_Chess.GetComponent<MrJack_ChessUnit>();
                    // A new path finder each time keeps steps from an earlier call out of this
                    // one.
                    _lightGoodlayCall_ChessUnit._hexAStar = new MrJack_HexAStar();
                    //设置另外两个_lightSteps        
                    if (data["first_steps"] != null)
                    {
                        UnityEngine.Debug.Log("data[\"first_steps\"].Count = " + data["first_steps"].Count);
                        // Whether the list is created or cleared depends on how MrJack_HexAStar
                        // starts it; either way it ends up holding only this message's tiles.
                        if (_lightGoodlayCall_ChessUnit._hexAStar._firstSteps == null)
                        {
                            _lightGoodlayCall_ChessUnit._hexAStar._firstSteps = new List<Transform>();
                        }
                        else
                        {
                            _lightGoodlayCall_ChessUnit._hexAStar._firstSteps.Clear();
                        }
                        for (int i = 0; i < data["first_steps"].Count; i++)
                        {
                            UnityEngine.Debug.Log("(int) data[\"first_steps\"][n] = " + (int) data["first_steps"][i]);
                            _lightGoodlayCall_ChessUnit._hexAStar._firstSteps.Add(MrJack_GameDefaultManager._mapTrans.GetChild((int) data["first_steps"][i]));
                        }


                    }
                    // The second and third step lists follow the same rule as the first: each
                    // entry is a map child index turned into its tile.
                    if (data["second_steps"] != null)
                    {
                        UnityEngine.Debug.Log("second_steps");
                        if (_lightGoodlayCall_ChessUnit._hexAStar._secondSteps == null)
                        {
                            _lightGoodlayCall_ChessUnit._hexAStar._secondSteps = new List<Transform>();
                        }
                        else
                        {
                            _lightGoodlayCall_ChessUnit._hexAStar._secondSteps.Clear();
                        }
                        for (int i = 0; i < data["second_steps"].Count; i++)
                        {
                            _lightGoodlayCall_ChessUnit._hexAStar._secondSteps.Add(MrJack_GameDefaultManager._mapTrans.GetChild((int) data["second_steps"][i]));
                        }
                    }
                    if (data["third_steps"] != null)
                    {
                        UnityEngine.Debug.Log("third_steps");
                        if (_lightGoodlayCall_ChessUnit._hexAStar._thirdSteps == null)
                        {
                            _lightGoodlayCall_ChessUnit._hexAStar._thirdSteps = new List<Transform>();
                        }
                        else
                        {
                            _lightGoodlayCall_ChessUnit._hexAStar._thirdSteps.Clear();
                        }
                        for (int i = 0; i < data["third_steps"].Count; i++)
                        {
                            _lightGoodlayCall_ChessUnit._hexAStar._thirdSteps.Add(MrJack_GameDefaultManager._mapTrans.GetChild((int) data["third_steps"][i]));
                        }
                    }
                    // SyncLight receives the flat index list and the piece; the three step lists
                    // are read from the path finder set above.
                    _lightGoodlayCall_Chess.GetComponent<MrJack_ChessUnit>().SyncLight(numList, _lightGoodlayCall_Chess);
                }
                EndMessageExcute();
                break;
            // The board is rolled back by SyncCancelMove before the queue advances, so the next
            // message sees the restored position.
            case "cancel_move":
                SyncCancelMove(data);
                EndMessageExcute();
                break;
            case "john_H_Waston_rotate":
                // The index selects one of the six RotateAngle children, in the same order
                // RedrawWatsonAngle uses for its angles.
                int _john_H_Waston_angle_index = (int) data["john_H_Waston_angle_index"];
                Transform _john_H_Waston = MrJack_GameDefaultManager._chessTrans.Find("John_H_Watson/RotateAngle");  
                _john_H_Waston.gameObject.SetActive(true);
                _john_H_Waston.GetChild(_john_H_Waston_angle_index).GetComponent<MrJack_JohnRotateAngle>().ReceiveBtnClickMessage();
                
                EndMessageExcute();
                break;
            // EndRound calls EndMessageExcute on its own paths, or leaves it to the day-change
            // chain or round flow code.
            case "end_round":
                EndRound(data);
                break;
            // A queued game_end shows the result and still advances the queue; the give-up case
            // was already handled in ReceiveMessage.
            case "game_end":
                GameEnd(data);
                EndMessageExcute();
                break;
			default:
				break;
		}
	}

    /// <summary>
    /// Shows the result window. It returns without showing anything if winner or overtype is
    /// missing. winner 0 means the Jack side won, so the local player wins when they are Jack and
    /// winner is 0, or when they are a detective and winner is nonzero.
    /// </summary>
    void GameEnd(JsonData data)
    {
        //游戏结束
        int winner = 0;
        if (data.Keys.Contains("winner"))
        {
            winner = (int)data["winner"];
        }
        else
        {
            return;
        }
        int overtype = 0;
        if (data.Keys.Contains("overtype"))
        {
            overtype = (int)data["overtype"];
        }
        else
        {
            return;
        }
        // win is decided only from winner and the local role; overtype is passed through as the
        // EndMode shown in the window.
        bool win = false;

        if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack)
        {
            if (winner == 0) { win = true; }
            else { win = false; }
        }
        else if(winner == 0)
        {
            win = false;
        }
        else
        {
            win = true;
        }

        //金币， 分数
        string userid = NetManager.Instance().userData.userid.ToString();
        // Slots are exp, gold and standing, read from keys with the local user id as suffix; a
        // missing key leaves that slot null.
        string[] endMessage = new string[3];
        if (data.Keys.Contains("exp_" + userid))
        {
            int exp = (int)data["exp_" + userid];
            endMessage[0] = "+" + exp;
        }
        if (data.Keys.Contains("gold_" + userid))
        {
            int gold = (int)data["gold_" + userid];
            endMessage[1] = "+" + gold;
        }
        if (data.Keys.Contains("stand_" + userid))
        {
            int score = (int)data["stand_" + userid];
            // Non-negative scores get a "+" because Abs(score) equals score; negative scores keep
            // their own minus. For example, 12 gives "+12", 0 gives "+0" and -5 gives "-5".
            endMessage[2] = (Mathf.Abs(score) == score ? "+" : string.Empty) + score;
        }
        MrJack_GameMainLogic.ShowGameEndWindow(win, endMessage, (EndMode)overtype);
        //结算时关闭发言按钮
        MrJack_PanelMainUIController.Instance._speakBtn.gameObject.SetActive(false);
    }
    /// <summary>
    /// Applies a server end_round: stops all pieces, resets the Goodley and Gull flags, disables
    /// both buttons, takes day and round from the message, grays the finished round's card, updates
    /// the titles and turn markers, then either starts the day-change chain (isAddedDay 1) or runs
    /// the round-start flow.
    /// </summary>
    void EndRound(JsonData data)
    {
		//回合结束弹窗关闭
		HideMessageBox();

        //角色不能移动 // 角色技能不可使用
        Transform chessTrans = MrJack_GameDefaultManager._chessTrans;
        // Every piece stops blinking and loses interaction, so nothing can be clicked until the
        // flow code enables the next acting side.
        foreach (Transform chess in chessTrans) 
		{
			chess.GetComponent<MrJack_ChessUnit>().ChessIconStopBlink();
			chess.GetComponent<MrJack_ChessUnit>()._interactable = false;
        }

        //回合结束，gullExchange恢复flase  //角色不可选择状态GoodlayCall=false
        MrJack_GameDefaultManager.Instance.GoodlayCallRole = false;
        // The Goodley and Gull states last only for the round that used them.
        MrJack_GameDefaultManager.Instance._gullExchangeRole = false;

        //撤销按钮
        if (_endRoundBtn)
        {
            _endRoundBtn.interactable = false;
        }
        if (_cancelBtn)
        {
            _cancelBtn.interactable = false;
        }
        // The server values overwrite the day and round that OnClick_EndRound advanced locally, so
        // both clients end up with the same numbers.
        int day;
        int round;
        day = (int) data["day"];
        MrJack_GameDefaultManager.Instance.CurrentDay = day;

        round = (int) data["round"];
        MrJack_GameDefaultManager.Instance.CurrentRound = round;

        // Day 9 or later is past the last day: nothing more is drawn and the queue just advances.
        if (day >= 9)
        {
            Debug.Log("回合数大于8");
            EndMessageExcute();
            return;
        }

        // Runs after day and round are updated, because ShadowRightBarCard works out the finished
        // card from the new values.
        ShadowRightBarCard();

        // Titles change only on odd days, in pairs: day / 2 is 0 for day 1, 1 for day 3, 2 for day
        // 5 and 3 for day 7. Even days keep the pair set on the day before.
        if (day % 2 == 1) 
		{
            switch (day / 2) 
			{
                case 0:
                    _oddDayTitle.text = "第一天";
                    _evenDayTitle.text = "第二天";
                    break;
                case 1:
                    _oddDayTitle.text = "第三天";
                    _evenDayTitle.text = "第四天";
                    break;
                case 2:
                    _oddDayTitle.text = "第五天";
                    _evenDayTitle.text = "第六天";
                    break;
                case 3:
                    _oddDayTitle.text = "第七天";
                    _evenDayTitle.text = "第八天";
                    break;
                default:
                    Debug.LogError("day error");
                    throw new ArgumentOutOfRangeException();
            }
        }

        // Slot of the current round: Abs(day % 2 - 1) is 1 on even days and 0 on odd days. For
        // example, day 2 round 3 gives 4 + 3 - 1 = 6, and day 3 round 1 gives 0.
        int choose_role_num = Mathf.Abs(day % 2 - 1) * 4 + round - 1;
        // round % 3 == 1 is true for rounds 1 and 4, so Jack acts when exactly one of "round 1 or
        // 4" and "odd day" holds. For example, odd day round 2 gives false ^ true = Jack, and odd
        // day round 1 gives true ^ true = police.
        if ((round % 3 == 1) ^ (day % 2 == 1))
        {
            _showRound.GetChild(choose_role_num).GetComponent<Image>().sprite = _iconJackGreen;
            // The Jack branch never has slot 0 (odd day round 1 is a police round), so
            // choose_role_num - 1 is at least 0 here.
            _showRound.GetChild(choose_role_num - 1).GetComponent<Image>().sprite = _showRound.GetChild(choose_role_num - 1).GetComponent<Image>().sprite == _iconJackGreen ? _iconJackBlue : _iconPoliceBlue;
        }
        else
        {
            _showRound.GetChild(choose_role_num).GetComponent<Image>().sprite = _iconPoliceGreen;
            // In the police branch, slot 0 (odd day round 1) wraps to slot 7, the last round of
            // the previous even day. The other police slots (3, 5, 6) are all above 1, so the
            // condition only changes slot 0.
            _showRound.GetChild(((choose_role_num - 1) > 0) ? choose_role_num - 1 : 7).GetComponent<Image>().sprite = _showRound.GetChild(((choose_role_num - 1) > 0) ? choose_role_num - 1 : 7).GetComponent<Image>().sprite == _iconJackGreen ? _iconJackBlue : _iconPoliceBlue;
        }

        // isAddedDay 1 marks a day change. The expose state is computed, stored and shown, and
        // TakeAwayLight then starts a timed chain that ends in ToastEndBeginLastDay, which runs
        // the same round-start steps as the other branch.
        int isAddDay = (int)data["isAddedDay"];
        if (isAddDay == 1)
        {
            //是否暴露
            bool jackExposeFlag = MrJack_GameMainLogic.JackExposeFlag();
            MrJack_GameMainLogic.ChangeExposeFlag(jackExposeFlag);
            MrJack_GameDefaultManager.Instance._lastRoundExposeFlag = jackExposeFlag;
            TakeAwayLight(jackExposeFlag);
        }
        else
        {
            // Round 1 of an even day deals the even deck. Round 1 of an odd day asks for a new
            // allocation only when the mask is not showing.
            if (MrJack_GameDefaultManager.Instance.CurrentRound == 1)
            {
                if (MrJack_GameDefaultManager.Instance.CurrentDay % 2 == 0) //抽取偶数列表
                {
                    MrJack_UICardListController.Instance.EvenRoundDealCards();
                }
                else
                {
                    //选人结束 危玱第一回合 才由服务器分配第二天牌堆
                    if (!MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
                    {
                        MrJack_GameDefaultManager.Instance.Player_CMD = CMD.system_allocation_card;
                    }
                }
            }

			// The flow and mask controls decide which side can act next.
			MrJack_GameMainLogic.RoundEndGameFlowLogicControl();
			MrJack_GameMainLogic.RoundEndMaskControl();
			// Rounds 2-4 and round 1 of an even day slide in the role card list, whose tween ends the message.
			if (MrJack_GameDefaultManager.Instance.CurrentRound == 1 && MrJack_GameDefaultManager.Instance.CurrentDay % 2 == 1) EndMessageExcute();
        }
    }

    /// <summary>
    /// Last step of the day-change chain, called by name 2 s after ToastDayEnd. It repeats the
    /// round-start part of EndRound, so a change to one should be made in both places.
    /// </summary>
    void ToastEndBeginLastDay()
    {
        UnityEngine.Debug.Log("come to ToastEndBeginLastDay");
        UnityEngine.Debug.Log(MrJack_GameDefaultManager.Instance.CurrentRound);
        UnityEngine.Debug.Log(MrJack_GameDefaultManager.Instance.CurrentDay);

        if (MrJack_GameDefaultManager.Instance.CurrentRound == 1)
        {
            if (MrJack_GameDefaultManager.Instance.CurrentDay % 2 == 0) //抽取偶数列表
            {
                MrJack_UICardListController.Instance.EvenRoundDealCards();
            }
            else
            {
                //选人结束 危玱第一回合 才由服务器分配第二天牌堆
                if (!MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
                {
                    MrJack_GameDefaultManager.Instance.Player_CMD = CMD.system_allocation_card;
                }
            }
        }

        MrJack_GameMainLogic.RoundEndGameFlowLogicControl();
        MrJack_GameMainLogic.RoundEndMaskControl();
        // On odd-day round 1 the queue advances here; on other rounds the role card list animation
        // advances it.
        if (MrJack_GameDefaultManager.Instance.CurrentRound == 1 && MrJack_GameDefaultManager.Instance.CurrentDay % 2 == 1) EndMessageExcute();
    }

    /// <summary>
    /// Destroys the MessageBox popup and hides the popup layer if there is one; if there is none,
    /// nothing happens. Several handlers call this first so a stale popup does not cover the next
    /// animation.
    /// </summary>
    void HideMessageBox()
	{
		//隐藏弹窗
		if (MrJack_PanelMainUIController.Instance.PanelPopupWindow.transform.childCount > 0 && MrJack_PanelMainUIController.Instance.PanelPopupWindow.transform.Find("MessageBox") != null)
		{
			GameObject _tempMessageBox = MrJack_PanelMainUIController.Instance.PanelPopupWindow.transform.Find("MessageBox").gameObject;
			Destroy(_tempMessageBox);
			MrJack_PanelMainUIController.Instance.HideLayer(MrJack_PanelMainUIController.UILayer.L_PopupWindow);
		}
	}

    /// <summary>
    /// 收到我的选择身份信道，赋值到游戏中，开始选择无辜者玩法
    /// </summary>
    /// <param name="data"></param>
    public void ToastRole(JsonData data)
    {
        // Expects 8 comma-separated kind ids for the possible Jack characters. The list is cleared
        // first, so with a wrong count it stays empty and the queue advances without the identity
        // step.
        string jack_cards = (string) data["jack_cards"];
        string[] _tempArray = jack_cards.Split(',');
        MrJack_GameDefaultManager.Instance.RoleChessList.Clear();
        if (_tempArray.Length == 8)
        {
            foreach (string cardId in _tempArray) 
			{
                MrJack_GameDefaultManager.Instance.RoleChessList.Add((ChessUnitKind) int.Parse(cardId));
            }
            
            // The innocent cards are built from RoleChessList, so they must be added after the
            // list is filled.
            MrJack_UICardListController.Instance._innocentCardListScript.AddInnocentCard();
            string _identityMsg = null;
            // The opponent's badge goes on the left bar and the local player's on the right: Jack
            // sees a police badge for the rival, and a detective sees a Jack badge.
            if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack)
            {
                _identityMsg = "本局你的身份是: 杰克";
                _left_bar.Find("UserInfoLeft/avatar/role").GetComponent<Image>().sprite = _iconPoliceGreen; 
                _right_bar.Find("UserInfoRight/avatar/role").GetComponent<Image>().sprite = _iconJackGreen;
            }
            else if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Detective)
            {
                _identityMsg = "本局你的身份是: 警探";

                _left_bar.Find("UserInfoLeft/avatar/role").GetComponent<Image>().sprite = _iconJackGreen;
                _right_bar.Find("UserInfoRight/avatar/role").GetComponent<Image>().sprite = _iconPoliceGreen;
            }
            else
            {
                _identityMsg = "出错了";
            }

            Debug.Log(_identityMsg);
            // The identity text is shown first; the innocent choice opens 2 s later through the
            // coroutine, leaving time to read it.
            MrJack_PanelMainUIController.Instance.ShowIdentityMsg(_identityMsg);

            //显示无辜者选择
            StartCoroutine(ShowInnocentCardList());
        }
        else 
		{
			EndMessageExcute();
            return;
        }
    }

	/// <summary>
	/// After 2 s this sets the pending command and opens the innocent list. Jack has the mask
	/// hidden so he can pick, a detective keeps the mask and waits, and an Undefine role changes
	/// neither. It is also used by the ChooseJackCard reconnect state.
	/// </summary>
	IEnumerator ShowInnocentCardList()
	{
		yield return new WaitForSeconds(2);
		//弹出无辜者选择窗口
		MrJack_GameDefaultManager.Instance.Player_CMD = CMD.jack_choose_card;
		MrJack_UICardListController.Instance.ShowInnocentCardList();

		//我是杰克 我来选 其他人去掉面板 选择无辜者界面等待
		if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack)
		{
			// Hiding the mask is what lets Jack's clicks reach the card list.
			MrJack_PanelMainUIController.Instance.HideLayer(MrJack_PanelMainUIController.UILayer.L_Mask);
		}//我不是杰克，等待无辜者选择
		else if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Detective)
		{
			MrJack_PanelMainUIController.Instance.ShowLayer(MrJack_PanelMainUIController.UILayer.L_Mask);
		}
	}


	IEnumerator AfterRoundEndCheckExpose()
	{
         yield return new WaitForSeconds(2);
	}

    /// <summary>
    /// The 2 s wait keeps the flipped card visible before it is removed from the list and the list
    /// is hidden.
    /// </summary>
    IEnumerator DelayRemoveChooseInnocentCard(ChessUnitKind chessUnitKind)
    {
        yield return new WaitForSeconds(2);
        MrJack_InnocentCardList innocentCardListScript = MrJack_UICardListController.Instance._innocentCardList.GetComponent<MrJack_InnocentCardList>();
        innocentCardListScript.RemoveChooseCard(chessUnitKind);
        //移除无辜者牌
        MrJack_UICardListController.Instance.HideInnocentCardList();
    }

	/// <summary>
	/// Every queued message runs through here: ReceiveMessage starts the first with no delay, and
	/// EndMessageExcute starts the next ones after 0.5 s.
	/// </summary>
	IEnumerator MessageExcuteIEnumerator(JsonData data, string userid, float time)
	{
		yield return new WaitForSeconds(time);
		MessageExcute(data, userid);
	}

    /// <summary>
    /// 选择角色
    /// </summary>
    /// <param name="selectChessUnitKind">Select chess unit kind.</param>
    private void FinishChoose(ChessUnitKind selectChessUnitKind)
    {
        // Handler for the local pick of a role card. The card for this round belongs at slot 4
        // times (1 on even days) plus round minus 1; for example, day 2 round 3 is slot 6. If
        // another card is there, the chosen card and that card swap sibling order and move into
        // each other's places over 1 s.
        UnityEngine.Debug.Log("selectChessUnitKind is " + selectChessUnitKind);

        // Card names are compared with the enum name, so right-bar card objects must be named
        // after their ChessUnitKind, as AddCardToRightBar does.
        if (_roundCardRightBar.GetChild(Mathf.Abs(MrJack_GameDefaultManager.Instance.CurrentDay % 2 - 1) * 4 +
                                        MrJack_GameDefaultManager.Instance.CurrentRound - 1).name != selectChessUnitKind.ToString())
        {
            for (int i = 0; i < _roundCardRightBar.childCount; i++)
            {
                if (_roundCardRightBar.GetChild(i).name == selectChessUnitKind.ToString())
                {
					//交换UI顺序
                    Transform first = _roundCardRightBar.GetChild(Mathf.Abs(MrJack_GameDefaultManager.Instance.CurrentDay % 2 - 1) * 4 + MrJack_GameDefaultManager.Instance.CurrentRound - 1);
                    Transform second = _roundCardRightBar.GetChild(i);
                    // Sibling order is swapped at once so index lookups by slot already see the
                    // new order; the tweens only move the images.
                    int m_first = first.GetSiblingIndex();
                    int m_second = second.GetSiblingIndex();
                    first.SetSiblingIndex(m_second);
                    second.SetSiblingIndex(m_first);

                    // Both targets are read when the tweens are created, before either card moves,
                    // so the two positions are swapped correctly.
                    first.DOLocalMove(second.localPosition, 1).OnComplete(delegate()
                    {
                        UnityEngine.Debug.Log("card  A exchange success");
                    });
                    // FinishChooseEnd is set only when the second tween completes, or at once when
                    // no swap is needed.
                    second.DOLocalMove(first.localPosition, 1).OnComplete(delegate()
                    {
                        UnityEngine.Debug.Log("card  B exchange success");
                        MrJack_RoleCard.FinishChooseEnd = true;
                    });
                    break;
                }
            }
        }
        else
        {
            UnityEngine.Debug.Log("exchange is not necessary");
            MrJack_RoleCard.FinishChooseEnd = true;
        }

        //棋盘交换，游戏先以本地移动交换，信道来了再做服务器互换
        Transform chessList = MrJack_GameDefaultManager._chessTrans;
        // The matching piece on the board is made clickable and clicked locally, so the move can
        // start before the server confirms it.
        foreach (Transform item in chessList)
        {
            MrJack_ChessUnit item_ChessUnit = item.gameObject.GetComponent<MrJack_ChessUnit>();

            if (item_ChessUnit.chessUnitKind == selectChessUnitKind)
            {
                item.GetComponent<MrJack_ChessUnit>()._interactable = true;
                item_ChessUnit.ChessClick();
            }
        }
    }

	/// <summary>
	/// 是否可以撤销
	/// </summary>
	/// <returns></returns>
	public bool CanUndo()
	{
		// Undo availability and the undo itself both come from the command manager created in
		// Awake.
		return _commandManager.IsUndoAvailable();
	}

	/// <summary>
	/// 撤销动作
	/// </summary>
	public void Undo()
	{
		_commandManager.Undo();
	}

    /// <summary>
    /// Day-change chain: first the suspect list is updated and sent, then one light is removed
    /// based on the day just reached (day 2 removes light1 up to day 5 removing light4). After the
    /// 3 s fly-off, or at once when no light applies, the expose message is shown and ToastDayEnd
    /// runs 2 s later.
    /// </summary>
    public void TakeAwayLight(bool JackExposeFlag)
    {
        // Runs before the light is removed, so the expose state is worked out from the board as it
        // stood at the end of the day.
        RemoveCardOnSuspectList();

        GameObject light_ = null;
        string msg = (JackExposeFlag) ? "杰克暴露中" : "杰克隐藏中";

        // CurrentDay has already been set to the new day by EndRound, so day 2 means the first day
        // just ended.
        switch (MrJack_GameDefaultManager.Instance.CurrentDay)
        {
            case 2:
                light_ = MrJack_GameDefaultManager._chessTrans.Find("light1").gameObject;
                break;
            case 3:
                light_ = MrJack_GameDefaultManager._chessTrans.Find("light2").gameObject;
                break;
            case 4:
                light_ = MrJack_GameDefaultManager._chessTrans.Find("light3").gameObject;
                break;
            case 5:
                light_ = MrJack_GameDefaultManager._chessTrans.Find("light4").gameObject;
                break;
            default:
                break;
        }
        if (light_ != null)
        {
            // The light is destroyed and the toasts run in the tween callback, after the fly-off
            // animation is done.
            RemoveChessOnMapUnit(light_, delegate()
            {
                Destroy(light_);
                Debug.Log("RemoveChessOnMap");
                if (msg != null)
                {
                    MrJack_PanelMainUIController.Instance.ShowUIMsgBox(msg);
                    // Invoke calls the method by its name string, so renaming ToastDayEnd breaks
                    // the chain without a compile error.
                    base.Invoke("ToastDayEnd", 2);
                }
            });
        }
        else
        {
            MrJack_PanelMainUIController.Instance.ShowUIMsgBox(msg);
            base.Invoke("ToastDayEnd", 2);

        }

    }

    private void ToastDayEnd()
    {
        Debug.Log("ToastDayEnd");
        // Shows the day that just ended, CurrentDay - 1; for example, CurrentDay 3 shows day 2.
        MrJack_PanelMainUIController.Instance.ShowUIMsgBox("第 " + (MrJack_GameDefaultManager.Instance.CurrentDay - 1) + " 天结束");
        // Also invoked by name; ToastEndBeginLastDay runs 2 s after this toast.
        base.Invoke("ToastEndBeginLastDay", 2);
    }




    /// <summary>
    /// Finds the tile whose placed object is obj, clears it from that tile, and plays a fly-off
    /// animation before calling callback. If no tile holds obj, nothing is played and callback
    /// never runs.
    /// </summary>
    private void RemoveChessOnMapUnit(GameObject obj, TweenCallback callback)
    {
        //删除chue
        foreach (Transform item in MrJack_GameDefaultManager._mapTrans)
        {
            MrJack_MapUnit item_MapUnit = item.GetComponent<MrJack_MapUnit>();
            if (item_MapUnit._putOnObject == obj)
            {
                item_MapUnit._putOnObject = null;

                // Moving the object to the last sibling draws it above the other pieces while it
                // flies.
                obj.transform.SetAsLastSibling();
                Sequence s = DOTween.Sequence();
                s.Append(obj.transform.DOMove(_mapRoot.position, 1.5f));
                // Inserted at time 0, so the scale-up to 2 runs together with the first 1.5 s
                // move.
                s.Insert(0f, obj.transform.DOScale(2, 1.5f));
                // The second move goes to the same point, so it holds the light in place for 1 s
                // before the 0.5 s fade. The callback runs about 3 s after the start.
                s.Append(obj.transform.DOMove(_mapRoot.position, 1));
                s.Append(obj.GetComponent<Image>().DOFade(0, 0.5f));
                s.AppendCallback(callback);

                break;

            }
        }
    }

    /// <summary>
    /// Removes from the left-bar suspect list every kind that the current expose state clears,
    /// grays those pieces on the board, and sends the remaining list with the expose flag to the
    /// server.
    /// </summary>
    private void RemoveCardOnSuspectList()
    {
        // The same expose flag decides which kinds are cleared and what is sent as jack_expose.
        bool jackExposeFlag = MrJack_GameMainLogic.JackExposeFlag();
        UnityEngine.Debug.Log("jackExposeFlag = " + jackExposeFlag);
        List<ChessUnitKind> clearNameList = MrJack_GameMainLogic.ChessExposeStateList(jackExposeFlag);
        Transform suspectList = _left_bar.Find("Suspect/SuspectList");
        foreach (ChessUnitKind item in clearNameList)
        {
            if (suspectList.Find(item.ToString()) != null)
            {
                UnityEngine.Debug.Log("需要清除的chessUnitKind = " + item.ToString());
                // DestroyImmediate, unlike Destroy, removes the card at once, so the list string
                // built right after no longer includes it.
                DestroyImmediate(suspectList.Find(item.ToString()).gameObject);
                ChangeChessPic(item);
            }
        }
        SendSuspectListString(ReturnSuspectListString(suspectList), jackExposeFlag);
    }

    /// <summary>
    /// 高亮或者灰图
    /// </summary>
    /// <param name="chessUnitKind"></param>
    public void ChangeChessPic(ChessUnitKind chessUnitKind)
    {
        // Marks a piece excluded once; a second call for the same kind finds _isExclude already
        // set and does nothing.
        Transform chessList = MrJack_GameDefaultManager._chessTrans;
        foreach (Transform item in chessList)
        {
            MrJack_ChessUnit item_ChessUnit = item.gameObject.GetComponent<MrJack_ChessUnit>();
            if (chessUnitKind == item_ChessUnit.chessUnitKind && !item_ChessUnit._isExclude)
            {
                item_ChessUnit._isExclude = true;
                // Only the eight character kinds get the gray icon, and only if one is assigned;
                // other kinds are marked excluded with no visual change.
                switch (chessUnitKind)
                {
                    case ChessUnitKind.Sherlock_Holmes:
                    case ChessUnitKind.John_H_Watson:
                    case ChessUnitKind.Sergeant_Goodley:
                    case ChessUnitKind.John_Smith:
                    case ChessUnitKind.Inspector_Lestrade:
                    case ChessUnitKind.Miss_Stealthy:
                    case ChessUnitKind.Sir_William_Gull:
                    case ChessUnitKind.Jeremy_Bert:
                        if (item_ChessUnit._grayIcon != null)
                        {
                            item.GetComponent<Image>().sprite = item_ChessUnit._grayIcon;
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }

    private void SendSuspectListString(string str, bool jack_expose)
    {
        JsonData data = new JsonData();
        // ReceiveMessage drops incoming suspect_list messages, so this only reports the state to
        // the server.
        data["action"] = "suspect_list";
        data["suspect_list"] = str;
        // The flag is sent as 1 or 0.
        if (jack_expose)
        {
            data["jack_expose"] = 1;
        }
        else
        {
            data["jack_expose"] = 0;
        }
        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(data);
    }

    /// <summary>
    /// Returns the suspect list string.
    /// </summary>
    /// <returns>The suspect list string.</returns>
    /// <param name="list">List.</param>
    private string ReturnSuspectListString(Transform list)
    {
        // Joins the kind ids of the list's children in sibling order with commas and no trailing
        // comma; for example, children of kinds 2 and 5 give "2,5", and an empty list gives "".
        UnityEngine.Debug.Log("list.childCount = " + list.childCount);
        string tmpStr = string.Empty;
        for (int i = 0; i < list.childCount; i++)
        {
            ChessUnitKind chessUnitKind = list.GetChild(i).GetComponent<MrJack_CardLongPressScaleTool>().chessUnitKind;
            int charNum = (int)chessUnitKind;
            if (i == (list.childCount - 1))
            {
                tmpStr += charNum;

            }
            else
            {
                tmpStr = tmpStr + charNum + ",";
            }
        }
        return tmpStr;
    }

    /// <summary>
    /// Returns the suspect list string.
    /// </summary>
    /// <returns>The suspect list string.</returns>
    /// <param name="list">List.</param>
    private string ReturnSuspectListString(List<ChessUnitKind> list)
    {
        UnityEngine.Debug.Log("list.Count = " + list.Count);
        string tmpStr = string.Empty;
        foreach (ChessUnitKind item in list)
        {
            tmpStr = tmpStr + (int) item + ",";
        }
        if (tmpStr.ToString().Length > 0)
        {
            return tmpStr.ToString().Remove(tmpStr.ToString().Length - 1);
        }
        return string.Empty;
    }

    #region 点击事件
    public void OnClick_SettingBtnClick()
    {
		MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        MrJack_PanelMainUIController.Instance.ShowGameOptionsPanel();
    }

    void ReJoinRoom()
    {
        
    }
    /// <summary>
    /// 回合结束 按钮
    /// </summary>
    public void OnClick_EndRound()
    {
		// The local round and day are advanced before sending, so the message carries the values
		// for the round that comes next.
		MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        UnityEngine.Debug.Log("---EndRound");
        int isAddedDay = RoundControlReturnIsAddedDay();
		// For example, day 1 round 4 becomes day 2 round 1 locally, and end_round is sent with day
		// 2, round 1 and isAddedDay 1.
		SendEndRoundMessage(isAddedDay);

        //结束回合按钮被点击了，回合结束消息以及客户端消息均已发送
        CancelBtnUnable();
        // Both buttons are disabled right after sending, so the same round cannot be ended twice;
        // EndRound disables them again when the reply arrives.
        EndRoundBtnUnable();
        
    }


    /// <summary>
    /// 发送回合结束消息
    /// </summary>
    /// <param name="isAddedDay"></param>
    private static void SendEndRoundMessage(int isAddedDay)
    {
        // Static: all values come from the manager singleton, not from this instance.
        JsonData data = new JsonData();
        data["action"] = "end_round";
        data["day"] = MrJack_GameDefaultManager.Instance.CurrentDay;
        data["round"] = MrJack_GameDefaultManager.Instance.CurrentRound;
        data["isAddedDay"] = isAddedDay;
        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(data);
    }

    void RoundEndCallBack()
    {
        UnityEngine.Debug.Log("RoundEndCallBack success");
        MrJack_GameDefaultManager.Instance._mapScript.EndRoundBtnUnable();
    }
    /// <summary>
    /// 下一回合发生器 工具背景发生器
    /// </summary>
    int RoundControlReturnIsAddedDay()
    {
        // Rounds 1 to 3 just add one and return 0; only round exactly 4 wraps to round 1 of the
        // next day and returns 1.
        int tempRound = MrJack_GameDefaultManager.Instance.CurrentRound;

        if (tempRound != 4)
        {
            MrJack_GameDefaultManager.Instance.CurrentRound++;
            return 0;
        }
        else
        {
            MrJack_GameDefaultManager.Instance.CurrentRound = 1;
            MrJack_GameDefaultManager.Instance.CurrentDay++;
            return 1;
        }
    }

    /// <summary>
    /// Used by other game components to allow ending the round once the acting side has finished.
    /// </summary>
    public void EndRoundBtnEnable()
    {
        UnityEngine.Debug.Log("******EndRoundBtnEnable");
        _endRoundBtn.interactable = true;
    }


    public void EndRoundBtnUnable()
    {
        UnityEngine.Debug.Log("******EndRoundBtnUnable");
        _endRoundBtn.interactable = false;
    }

    /// <summary>
    /// 撤销按钮
    /// </summary>
    private void OnClick_CancelAction()
    {
		// The end-round button is disabled before undoing, so a round cannot be ended on a state
		// that is being rolled back.
		MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        EndRoundBtnUnable();

        Undo();

    }

    /// <summary>
    /// 启动上一步撤销按钮
    /// </summary>
    public void CancelBtnEnable()
    {
        //撤销按钮
        if (!MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)   //没有面板
        {
            // The undo button is enabled only while the mask panel is hidden.
            _cancelBtn.interactable = true;
        }
    }

    /// <summary>
    /// 关闭上一步撤销按钮
    /// </summary>
    public void CancelBtnUnable()
    {
        UnityEngine.Debug.Log("CancelBtnUnable");
        _cancelBtn.interactable = false;
    }

    /// <summary>
    /// Rolls a piece back from tile end_num to tile start_num: position, coordinates and tile
    /// occupancy are restored, the piece stays selected and clickable, the moved flag is cleared,
    /// and the route highlight is reset. Each kind then restores its own follow-up, and the
    /// opponent sees a toast.
    /// </summary>
    private void SyncCancelMove(JsonData data)
    {
        #region 棋盘处理
        // Clearing the selected piece first makes the next click start a fresh selection.
        MrJack_ChessUnit._selectedChess = null;
        Transform cancelChess = null;
        Transform chessList = MrJack_GameDefaultManager._chessTrans;
        foreach (Transform item in chessList)
        {
            if (((int) item.GetComponent<MrJack_ChessUnit>().chessUnitKind) == (int) data["move_chess"])
            {
                cancelChess = item;
                break;
            }
        }
        MrJack_ChessUnit cancelChessUnit = cancelChess.GetComponent<MrJack_ChessUnit>();

        //对应的地图
        MrJack_MapUnit startUnit = MrJack_GameDefaultManager._mapTrans.GetChild((int) data["start_num"]).GetComponent<MrJack_MapUnit>();
        // start_num and end_num are map child indices, like other position fields in the messages.
        MrJack_MapUnit endUnit = MrJack_GameDefaultManager._mapTrans.GetChild((int) data["end_num"]).GetComponent<MrJack_MapUnit>();

        #region 地图处理
        // The end tile's _standOnRole is cleared after the start tile is set, so the piece is on
        // exactly one tile.
        cancelChessUnit.transform.localPosition = startUnit.transform.localPosition;
        cancelChessUnit.transform.Find("select_effect").gameObject.SetActive(true);
        cancelChessUnit.chessUnitXYZ = startUnit.mapUnitXYZ;
        cancelChessUnit._standAtMapTransform = startUnit.transform;
        startUnit._standOnRole = cancelChessUnit.gameObject;
        endUnit._standOnRole = null;
        #endregion

        // The piece can be clicked again to move once more or to use its skill.
        cancelChess.GetComponent<MrJack_ChessUnit>()._interactable = true;
        #endregion

        //杰克撤销按钮关闭
        MrJack_GameDefaultManager.Instance._mapScript.CancelBtnUnable();

        //移动角色未移动，并可以继续使用技能
        MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = false;


        //标绿
        MrJack_HexAStar.ClearHighlightImage(MrJack_GameDefaultManager._routeTrans);
        // After an undo, characters with a skill that can come before or after the move go back to
        // their own flow; Gull and Holmes need no follow-up.
        switch (cancelChessUnit.chessUnitKind)
        {
            case ChessUnitKind.Sergeant_Goodley:
            case ChessUnitKind.John_Smith:
            case ChessUnitKind.Inspector_Lestrade:
            case ChessUnitKind.Jeremy_Bert:
                // Goodley's call state is also reset, so the call can be chosen again.
                if (cancelChessUnit.chessUnitKind == ChessUnitKind.Sergeant_Goodley)
                {
                    MrJack_GameDefaultManager.Instance.GoodlayCallRole = false;
                }

                // If the skill was not used first, every other piece is disabled and stops
                // blinking, and _usingSkillFirst is set to true.
                if (MrJack_GameDefaultManager.Instance._usingSkillFirst == false)
                {
                    Transform all_chess = MrJack_GameDefaultManager._chessTrans;
                    foreach (Transform item in all_chess)
                    {
                        if (item.name == cancelChess.name)
                        {
                            continue;
                        }
                        item.GetComponent<MrJack_ChessUnit>()._interactable = false;
                        item.GetComponent<MrJack_ChessUnit>().ChessIconStopBlink();
                        MrJack_GameDefaultManager.Instance._usingSkillFirst = true;
                    }
                }
                else
                {
                    // If the skill was used first, only the client that sent the undo searches and
                    // sends a new route, so the route request is sent once and not by both
                    // players.
                    cancelChess.GetComponent<MrJack_ChessUnit>()._interactable = false;
                    if ((string)data["userid"] == NetManager.Instance().userData.userid.ToString())
                    {
                        cancelChessUnit._hexAStar.SearchRoute();
                        UnityEngine.Debug.Log("SendSearchRouteMessage 1");
                        cancelChessUnit.SendSearchRouteMessage();
                    }
                }
                break;
            // Stealthy and Watson search and send a route with no sender check.
            case ChessUnitKind.Miss_Stealthy:
                cancelChessUnit._hexAStar.SearchRoute();
                UnityEngine.Debug.Log("SendSearchRouteMessage 2");
                cancelChessUnit.SendSearchRouteMessage();
                break;
            case ChessUnitKind.Sir_William_Gull:
                break;
            case ChessUnitKind.John_H_Watson:
                // The rotate control is hidden and Watson is put back at sibling index 8 among the
                // pieces.
                MrJack_GameDefaultManager._chessTrans.Find("John_H_Watson/RotateAngle").gameObject.SetActive(false);
                MrJack_GameDefaultManager._chessTrans.Find("John_H_Watson").SetSiblingIndex(8);
                foreach (Transform item in MrJack_GameDefaultManager.Instance._John_H_WastonExposeList)
                {
                    MrJack_MapUnit item_MapUnit = item.GetComponent<MrJack_MapUnit>();
                    // Tints each tile in the Watson expose list with (1, 182/255, 182/255, 0.5), a
                    // half-transparent light red.
                    item.Find("highlight_img").GetComponent<Image>().color = new Color(1f, 182 / 255f, 182 / 255f, 0.5f);
                    UnityEngine.Debug.Log(item_MapUnit.mapUnitXYZ);
                }

                cancelChessUnit._hexAStar.SearchRoute();
                UnityEngine.Debug.Log("SendSearchRouteMessage 3");
                cancelChessUnit.SendSearchRouteMessage();
                break;
            case ChessUnitKind.Sherlock_Holmes:
                break;
            default:
                break;
        }

        // The mask is showing only for the side that did not act, so only the opponent sees the
        // undo toast.
        if (MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
        {
            string roleName = MrJack_GameMainLogic.ReturnChineseName(cancelChessUnit.GetComponent<MrJack_ChessUnit>().chessUnitKind);
            MrJack_PanelMainUIController.Instance.ShowUIMsgBox("对手撤回了" + roleName + "的移动");
        }
    }

    /// <summary>
    /// Maps an angle in degrees to a RotateAngle child: 30, 90, 150, 210, 270 and 330 give children
    /// 0 to 5, so the index is (angle - 30) / 60. Any other value is ignored.
    /// </summary>
    public void RedrawWatsonAngle(int angle)
    {
        UnityEngine.Debug.Log("RedrawWatsonAngle");
        UnityEngine.Debug.Log(MrJack_GameDefaultManager.Instance._John_H_WastonAngle);

        Transform _john_H_Waston = MrJack_GameDefaultManager._chessTrans.Find("John_H_Watson/RotateAngle");

        switch (angle)
        {
            case 30:
                
                _john_H_Waston.GetChild(0).GetComponent<MrJack_JohnRotateAngle>().ReceiveBtnClickMessage();
                break;
            case 90:
                _john_H_Waston.GetChild(1).GetComponent<MrJack_JohnRotateAngle>().ReceiveBtnClickMessage();
                break;
            case 150:
                _john_H_Waston.GetChild(2).GetComponent<MrJack_JohnRotateAngle>().ReceiveBtnClickMessage();
                break;
            case 210:
                _john_H_Waston.GetChild(3).GetComponent<MrJack_JohnRotateAngle>().ReceiveBtnClickMessage();
                break;
            case 270:
                _john_H_Waston.GetChild(4).GetComponent<MrJack_JohnRotateAngle>().ReceiveBtnClickMessage();
                break;
            case 330:
                _john_H_Waston.GetChild(5).GetComponent<MrJack_JohnRotateAngle>().ReceiveBtnClickMessage();
                break;
            default:
                break;
        }
    }
    #endregion

    /// <summary>
    /// The card is placed at the world position of slot rightBarCardNum in _roundBg and named
    /// cardName, the name FinishChoose compares with the enum name.
    /// </summary>
    public void AddCardToRightBar(string cardName, int rightBarCardNum)
    {
        GameObject tmp = Instantiate(MrJack_GameResourcesManager.GetRoundCardPrefab(cardName));
        tmp.transform.SetParent(_roundCardRightBar, false);
        // SetParent with worldPositionStays false is followed by setting the world position, so
        // the slot position wins over the prefab's own offset.
        tmp.transform.position = _roundBg.GetChild(rightBarCardNum).position;
        tmp.name = cardName;
    }

    private void DestoryRightBarCard()
    {
        if (MrJack_GameDefaultManager.Instance.CurrentRound == 1 && MrJack_GameDefaultManager.Instance.CurrentDay % 2 == 1 &&
            _roundCardRightBar.childCount != 0)
        {
            foreach (Transform child in _roundCardRightBar)
            {
                UnityEngine.Debug.Log("destroy the gameobject :" + child.name);
                Destroy(child.gameObject);
            }
        }
        UnityEngine.Debug.Log("_roundCardRightBar : " + _roundCardRightBar.childCount);
    }

    /// <summary>
    /// Grays the right-bar card of the round that just ended, using the day and round EndRound has
    /// just set.
    /// </summary>
    private void ShadowRightBarCard() {
        // Odd-day round 1 returns: a new odd day starts, and its cards are replaced through a new
        // allocation.
        if (MrJack_GameDefaultManager.Instance.CurrentRound == 1 && MrJack_GameDefaultManager.Instance.CurrentDay % 2 == 1)
        {
            return;
        }

        Transform shadowCard;
        // On odd days the finished card is at round - 2; for example, round 3 grays child 1, the
        // round 2 card.
        if (MrJack_GameDefaultManager.Instance.CurrentDay % 2 == 1)
        {
            shadowCard = _roundCardRightBar.GetChild(MrJack_GameDefaultManager.Instance.CurrentRound - 1 - 1);
        }
        else
        {
            // On even days the offset is half the child count; with 8 cards, round 1 grays child 1
            // + 4 - 2 = 3, the last odd-day card, and round 2 grays child 4.
            shadowCard = _roundCardRightBar.GetChild(MrJack_GameDefaultManager.Instance.CurrentRound + _roundCardRightBar.childCount / 2 - 1 - 1);
        }
        // Graying uses a fixed half-gray tint; ResetGameWithData uses the same color for chosen
        // cards.
        shadowCard.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
        UnityEngine.Debug.Log("already shadow " + shadowCard.name);
    }

    /// <summary>
    /// Undoes the scene-wide changes made in Start: the AI-room flag, tweens, the static event
    /// subscription, coroutines, the screen sleep setting and the music.
    /// </summary>
    void OnDestroy()
    {
        MrJack_GameDefaultManager.Instance.isRobotRoom = false;
        UnityEngine.Debug.Log("map is destory");
        // Clear(false) kills all DOTween tweens, not only the ones this object started.
        DOTween.Clear(false);
        // A new delegate for the same method removes the earlier subscription, so the static event
        // does not keep calling a destroyed map.
        MrJack_RoleCard._finishChoose -= new MrJack_RoleCard.PlayerFinishChoose(FinishChoose);

        // Stopping coroutines ends any pending delayed message or card removal.
        StopAllCoroutines();
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        if (MrJack_SoundManager.instance)
        {
          MrJack_SoundManager.instance.StopBackgroundMusic();
        }

    }

    /// <summary>
    /// Public so panels, tweens and pieces can call it when their part of a message is done. It
    /// starts the next queued message after 0.5 s, or clears _messageExcuting when the queue is
    /// empty so the next arrival starts at once. With a null queue it does nothing.
    /// </summary>
    public void EndMessageExcute()
    {
        UnityEngine.Debug.Log("消息执行完毕");

        if (_messageQueue != null)
        {
            if (_messageQueue.Count != 0)
            {
                // The sender id is read from the stored message, so each queued message runs with
                // its own sender.
                JsonData data = _messageQueue.Dequeue();
                string userid = (string)data["userid"];
                StartCoroutine(MessageExcuteIEnumerator(data, userid, 0.5f));
            }
            else
            {
                _messageExcuting = false;
            }
        }
    }

	/// <summary>
	/// Rebuilds a match from a gameinfo snapshot: role badges, rival name, Jack's card, both decks,
	/// chosen cards and turn markers, day and round, expose state, suspect list, every piece
	/// position, removed lights and Watson's angle, then the pending choice through
	/// ResetGameStatus. The static snapshot is cleared at the end.
	/// </summary>
	public void ResetGameWithData(JsonData data)
	{
		//choose jack / not jack

		string jack_name = (string)data["jack_name"];
		if (data.Keys.Contains("canoperate"))
		{
			MrJack_GameDefaultManager.Instance.Canoperate = (int)data["canoperate"];
		}
		// jack_name holds a user id; the local user is Jack only when it matches their own id.
		if (jack_name == NetManager.Instance().userData.userid.ToString())
		{
            MrJack_GameDefaultManager.Instance._roleKind = RoleKind.Jack;
            _left_bar.Find("UserInfoLeft/avatar/role").GetComponent<Image>().sprite = _iconPoliceGreen;
            _right_bar.Find("UserInfoRight/avatar/role").GetComponent<Image>().sprite = _iconJackGreen;
		}
		else
		{
            MrJack_GameDefaultManager.Instance._roleKind = RoleKind.Detective;
            _left_bar.Find("UserInfoLeft/avatar/role").GetComponent<Image>().sprite = _iconJackGreen;
            _right_bar.Find("UserInfoRight/avatar/role").GetComponent<Image>().sprite = _iconPoliceGreen;
        }

		//rival Name
        foreach (RoomMemberData playData in NetManager.Instance().userData.roomMemberDataList)
        {
            // Like InitAvatarAndTitle, the first member with a different id is taken as the rival.
            if (playData.userid != NetManager.Instance().userData.userid)
            {
                Transform other_nickName = _left_bar.Find("UserInfoLeft/nickname/RivalNameTxt");
                other_nickName.GetComponent<Text>().text = playData.nickName;

                Image other_head_img = _left_bar.Find("UserInfoLeft/avatar/image").GetComponent<Image>();
                _left_bar.GetComponent<AsyncImageDownload>().SetAsyncImage(playData.iconUrl, other_head_img);

                otherNickName = playData.nickName;
                otherIconUrl = playData.iconUrl;
                break;
            }
        }

        //jack choosed chess card
        if (data["jack_choose_card"].GetJsonType() == JsonType.Int)
		{
			// Only an int value is used; for any other JSON type Jack's card is not rebuilt and a
			// log line is written.
			MrJack_GameDefaultManager.Instance._jackChessUnitKind = (ChessUnitKind) ((int) data["jack_choose_card"]);
			GameObject child = Instantiate(MrJack_GameResourcesManager.GetInnocentCardPrefab(MrJack_GameDefaultManager.Instance._jackChessUnitKind.ToString()));
			child.name = "JackCard";
			child.transform.SetParent(_left_bar.Find("JackCard/JackRole"), false);
			child.transform.localPosition = new Vector3((float) 0.0, (float) 0.0, (float) 0.0);
			// The innocent card is shrunk to 0.42 to fit the left-bar slot; only Jack sees its
			// front, a detective sees the back.
			child.transform.localScale = new Vector3((float) 0.42, (float) 0.42, (float) 1.0);
			if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack)
			{
				child.transform.Find("back").gameObject.SetActive(false);
				child.transform.Find("front").gameObject.SetActive(true);
			}
			else
			{
				child.transform.Find("back").gameObject.SetActive(true);
				child.transform.Find("front").gameObject.SetActive(false);
			}
		}
		else
		{
			Debug.Log("jack_choose_card wrong");
		}

		//全员选角色
		MrJack_GameDefaultManager.Instance._oddRoundCardList.Clear();
        // Both decks are cleared even when game_cards is empty, so an empty string leaves no
        // decks.
        MrJack_GameDefaultManager.Instance._evenRoundCardList.Clear();
		if (((string)data["game_cards"]).Length > 0)
		{
			string game_cards = (string) data["game_cards"];
			string[] _tempArray = game_cards.Split(',');
			// The same 8-entry split as system_allocation_card: indices 0 to 3 are the odd deck
			// and 4 to 7 the even deck. Any other count throws.
			if (_tempArray.Length == 8)
			{
				for (int i = 0; i < _tempArray.Length; i++)
				{
					ChessUnitKind chessUnitKind_ = (ChessUnitKind) int.Parse(_tempArray[i]);
					if (i <= 3)
					{
						MrJack_GameDefaultManager.Instance._oddRoundCardList.Add(chessUnitKind_);
					}
					else
					{
						MrJack_GameDefaultManager.Instance._evenRoundCardList.Add(chessUnitKind_);
					}
				}

				// The role card list is rebuilt for the snapshot's day before the chosen cards are
				// applied to it below.
				MrJack_UICardListController.Instance.ResetRoleCardList((int) data["day"]);
			}
			else
			{
				UnityEngine.Debug.Log("map/System_allocation_card error");
				throw new ArgumentOutOfRangeException();
			}
		}
		else
		{
			Debug.Log("game_cards wrong");
		}

		//回合数
		if (data["choosed_cards"].GetJsonType() == JsonType.Array)
		{
			// Chosen cards are replayed in order: card i is swapped into right-bar slot i,
			// positions swapped at once without a tween, and the matching role card is restored
			// with its isjack flag.
			int count = data["choosed_cards"].Count;
			Transform rightBar =  MrJack_UICardListController.Instance._roleCardList.transform.Find("CardList");
			for (int i = 0; i < count; i++)
			{
				Choosed_card choosed_card = JsonMapper.ToObject<Choosed_card>(data["choosed_cards"][i].ToJson());
				//重排UI
				for (int j = 0; j < _roundCardRightBar.childCount; j++)
				{
					// Cards are matched by the kind on their MrJack_CardLongPressScaleTool,
					// compared as an int with the chosen card id.
					ChessUnitKind roomCardChessUnitKind = _roundCardRightBar.GetChild(j).GetComponent<MrJack_CardLongPressScaleTool>().chessUnitKind;
					if ((int) roomCardChessUnitKind == choosed_card.card)
					{
						//交换UI顺序
						Transform first = _roundCardRightBar.GetChild(i);
						Transform second = _roundCardRightBar.GetChild(j);
						int m_first = first.GetSiblingIndex();
						int m_second = second.GetSiblingIndex();
						first.SetSiblingIndex(m_second);
						second.SetSiblingIndex(m_first);
						// Positions are swapped together with sibling order, so slot i both holds
						// and shows the chosen card.
						Vector3 tempPosition = first.localPosition;
						first.localPosition = second.localPosition;
						second.localPosition = tempPosition;
						tempPosition = Vector3.zero;
						break;
					}
				}

				//underRightBar
				for (int j = 0; j < rightBar.childCount; j++)
				{
					ChessUnitKind roleCard = rightBar.GetChild(j).GetComponent<MrJack_RoleCard>().chessUnitKind;
					//如果从所选角色UI中的找到
					if ((int) roleCard == choosed_card.card)
					{
						//鲜艳-背光-不可点击
						Transform _chooseRoleCard = rightBar.GetChild(j);
						// ResetRoleCard marks the card as chosen, passing isjack from the
						// snapshot.
						_chooseRoleCard.GetComponent<MrJack_RoleCard>().ResetRoleCard(choosed_card.isjack);
						break;
					}
				}

				//动态回合显示出角色图片
				_showRound.GetChild(0).GetComponent<Image>().sprite = _iconPoliceBlue;
				// Every chosen card but the last is grayed; the last is grayed only when count is
				// below the limit (round on odd days, round + 1 on even days). For example, odd
				// day round 3 with 3 chosen leaves the third card, this round's, ungrayed, while 2
				// chosen grays both.
				if (i < (count - 1) || (i == count - 1 && count < (1 - (int)data["day"] % 2 + (int)data["round"])))
				{
					_roundCardRightBar.GetChild(i).GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
				}

			}

			// Marks the current round's slot Green with the same pattern as EndRound: on odd days
			// rounds 1 and 4 are police and 2 and 3 Jack, on even days the reverse, offset by 4.
			if ((int) data["day"] % 2 == 1)
			{
				if ((int) data["round"] == 1 || (int) data["round"] == 4)
				{
					_showRound.GetChild((int) data["round"] - 1).GetComponent<Image>().sprite = _iconPoliceGreen;
				}
				else
				{
					_showRound.GetChild((int) data["round"] - 1).GetComponent<Image>().sprite = _iconJackGreen;
				}
			}
			else
			{
				if ((int) data["round"] == 1 || (int) data["round"] == 4)
				{
					_showRound.GetChild(4 + (int) data["round"] - 1).GetComponent<Image>().sprite = _iconJackGreen;
				}
				else
				{
					_showRound.GetChild(4 + (int) data["round"] - 1).GetComponent<Image>().sprite = _iconPoliceGreen;
				}
			}
		}
		else
		{
			Debug.Log("choosed_cards wrong");
		}

		//天数
		MrJack_GameDefaultManager.Instance.CurrentDay = (int) data["day"];
		// Day and round are stored before ResetGameFlowLogicControl, which takes them as
		// arguments, and before the title and light steps below read CurrentDay.
		MrJack_GameDefaultManager.Instance.CurrentRound = (int) data["round"];

		//状态设置
		MrJack_GameMainLogic.ResetGameFlowLogicControl(MrJack_GameDefaultManager.Instance.CurrentDay, MrJack_GameDefaultManager.Instance.CurrentRound);

		//end round changed
		MrJack_GameMainLogic.RoundEndMaskControl();

		//翻天
        switch ((MrJack_GameDefaultManager.Instance.CurrentDay - 1) / 2)
        {
            // (day - 1) / 2 groups days in pairs: days 1 and 2 give 0, 3 and 4 give 1, up to 7 and
            // 8 giving 3; day 9 or more throws.
            case 0:
                _oddDayTitle.text = "第一天";
                _evenDayTitle.text = "第二天";
                break;
            case 1:
                _oddDayTitle.text = "第三天";
                _evenDayTitle.text = "第四天";
                break;
            case 2:
                _oddDayTitle.text = "第五天";
                _evenDayTitle.text = "第六天";
                break;
            case 3:
                _oddDayTitle.text = "第七天";
                _evenDayTitle.text = "第八天";
                break;
            default:
                UnityEngine.Debug.Log("day error");
                throw new ArgumentOutOfRangeException();
        }

		//jack expose
		if ((int) data["jack_expose"] == 0)
		{
			// jack_expose 0 means hidden and any other value means exposed; the value is stored as
			// the last round's flag too.
			MrJack_GameMainLogic.ChangeExposeFlag(false);
			MrJack_GameDefaultManager.Instance._lastRoundExposeFlag = false;
		}
		else
		{
			MrJack_GameMainLogic.ChangeExposeFlag(true);
			MrJack_GameDefaultManager.Instance._lastRoundExposeFlag = true;
		}

		// RoleChessList is rebuilt from jack_cards without the 8-entry check used in ToastRole.
		if (((string)data["jack_cards"]).Length > 0)
		{
			//suspect
			string jack_cards = (string) data["jack_cards"];
			MrJack_GameDefaultManager.Instance.RoleChessList.Clear();
			string[] _tempArray = jack_cards.Split(',');
			foreach (string cardId in _tempArray)
			{
				MrJack_GameDefaultManager.Instance.RoleChessList.Add((ChessUnitKind) int.Parse(cardId));
			}

			MrJack_UICardListController.Instance._innocentCardListScript.AddInnocentCard();

			Transform sus = _left_bar.Find("Suspect/SuspectList");
			//suspect list string
			string suspect_cards = null;
			// Each role has its own suspect list in the snapshot: Jack reads jack_suspect_list and
			// a detective reads detective_suspect_list.
			if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack)
			{
				suspect_cards = (string) data["jack_suspect_list"];
			}
			else
			{
				suspect_cards = (string) data["detective_suspect_list"];
			}
			//重排左侧列表
			string[] suspectArray = suspect_cards.Split(',');
			// A list of 8 or more entries leaves the left-bar list as it is; a shorter list
			// removes every card whose kind id is not in it.
			Debug.Log("suspect_cards " + suspect_cards);
			//受影响才需要重排
            if (suspectArray.Length < 8)
            {
                // Runs backward because DestroyImmediate shifts later children down, and going
                // from the end keeps the indices not yet visited valid.
                for (int i = sus.childCount - 1; i >= 0; i--)
                {
                    ChessUnitKind name = sus.GetChild(i).GetComponent<MrJack_CardLongPressScaleTool>().chessUnitKind;
                    string nameStr = ((int)name).ToString();
                    Debug.Log("chessUnitKind_str " + nameStr);
                    // Compared as strings of the kind's int value, so the snapshot ids must be
                    // plain decimal ints.
                    if (System.Array.IndexOf(suspectArray, nameStr) == -1)
                    {
                        UnityEngine.Debug.Log("需要清除的chessUnitKind = " + name.ToString());
						// Removed cards also gray their board piece through ChangeChessPic, as at
						// a day change.
						DestroyImmediate(sus.Find(name.ToString()).gameObject);
                        ChangeChessPic(name);
                    }
                    
                }


            }
		}
		else
		{
			Debug.Log("Jack_cards error");
		}

		//chess
		//全玩家遍历地图
		Transform mapTrans = MrJack_GameDefaultManager._mapTrans;
        // Clears the board before placing pieces: police boards are reset to the empty kind and
        // hidden, and every other piece's current tile loses its role and placed object.
        foreach (Transform chess in MrJack_GameDefaultManager._chessTrans)
        {
            MrJack_ChessUnit chessUnit = chess.GetComponent<MrJack_ChessUnit>();
			// A board is shown again only if the locations below put board A or B on a holder.
			if (chessUnit.chessUnitKind == ChessUnitKind.PoliceBoardA ||
				chessUnit.chessUnitKind == ChessUnitKind.PoliceBoardB ||
				chessUnit.chessUnitKind == ChessUnitKind.PoliceBoardEmpty)
			{
				chessUnit.chessUnitKind = ChessUnitKind.PoliceBoardEmpty;
				chessUnit.gameObject.SetActive(false);
			}
			else
			{
				//遍历每个力量所在地的角色
				MrJack_MapUnit item_MapUnit = chessUnit._standAtMapTransform.GetComponent<MrJack_MapUnit>();
				// Both references are cleared on the tile a piece stands on, so a light or cap and
				// a character there are both removed until a location restores them.
				item_MapUnit._standOnRole = null;
				item_MapUnit._putOnObject = null;
			}

		}

		//locationdata :
		//移动的角色GameObject所在的位置，需要找到它，一条一条的取赋值，需要枚举
		foreach (JsonData card_location_json in data["locations"])
		{
			// Each location names a map child index and a piece kind.
			CardLocation cardLocation = JsonMapper.ToObject<CardLocation>(card_location_json.ToJson());
			MrJack_MapUnit mapUnit = mapTrans.GetChild(cardLocation.map_num).GetComponent<MrJack_MapUnit>();
			MrJack_ChessUnit chessUnit = null;

            // The loop does not stop at a match, so if two pieces share a kind, the last child
            // wins.
            foreach (Transform chess in MrJack_GameDefaultManager._chessTrans)
            {

                if ((int) chess.GetComponent<MrJack_ChessUnit>().chessUnitKind == cardLocation.chess_num)
                {
                    chessUnit = chess.GetComponent<MrJack_ChessUnit>();
                }
            }

			//桥上情况不考虑
			switch (mapUnit.mapUnitKind)
			{
				// On streets, wells and light holders, lights and caps become the tile's placed
				// object and characters become the tile's standing role. Every piece found, of any
				// kind, is moved there and given the tile's coordinates.
				case MapUnitKind.Street:
				case MapUnitKind.Well:
				case MapUnitKind.LightHolder:
					switch (chessUnit.chessUnitKind)
					{
						case ChessUnitKind.light1:
						case ChessUnitKind.light2:
						case ChessUnitKind.light3:
						case ChessUnitKind.light4:
						case ChessUnitKind.light5:
						case ChessUnitKind.light6:
						case ChessUnitKind.cap0:
						case ChessUnitKind.cap1:
							mapUnit._putOnObject = chessUnit.gameObject;
							break;
						case ChessUnitKind.Sherlock_Holmes:
						case ChessUnitKind.John_H_Watson:
						case ChessUnitKind.Sergeant_Goodley:
						case ChessUnitKind.John_Smith:
						case ChessUnitKind.Inspector_Lestrade:
						case ChessUnitKind.Miss_Stealthy:
						case ChessUnitKind.Sir_William_Gull:
						case ChessUnitKind.Jeremy_Bert:
							mapUnit._standOnRole = chessUnit.gameObject;
							break;
						default:
							break;
					}
					chessUnit.transform.localPosition = mapUnit.transform.localPosition;
					chessUnit.chessUnitXYZ = mapUnit.mapUnitXYZ;
					chessUnit._standAtMapTransform = mapUnit.transform;
					break;
				// Boards are restored on the holder's existing object. Boards A and B are shown at
				// full opacity, and the empty board only changes kind.
				case MapUnitKind.PoliceBoardHolder:
					switch (cardLocation.chess_num)
					{
						case (int) ChessUnitKind.PoliceBoardA:
						case (int) ChessUnitKind.PoliceBoardB:
							mapUnit._putOnObject.GetComponent<MrJack_ChessUnit>().chessUnitKind = (ChessUnitKind) cardLocation.chess_num;
							mapUnit._putOnObject.GetComponent<Image>().color = new Color(1, 1, 1, 1);
							mapUnit._putOnObject.gameObject.SetActive(true);
							break;
						case (int) ChessUnitKind.PoliceBoardEmpty:
							mapUnit._putOnObject.GetComponent<MrJack_ChessUnit>().chessUnitKind = (ChessUnitKind) cardLocation.chess_num;
							break;
					}
					break;
				default:
					break;
			}
		}

		//宣告暴露区域
		switch (MrJack_GameDefaultManager.Instance.CurrentDay)
		{
			// Lights already removed by the snapshot's day are destroyed again: day 2 removes
			// light1, day 3 lights 1 to 2, day 4 lights 1 to 3, and days 5 to 8 lights 1 to 4,
			// matching the one-per-day removal in TakeAwayLight.
			case 2:
				Destroy(MrJack_GameDefaultManager._chessTrans.Find("light1").gameObject);
				break;
			case 3:
				Destroy(MrJack_GameDefaultManager._chessTrans.Find("light1").gameObject);
				Destroy(MrJack_GameDefaultManager._chessTrans.Find("light2").gameObject);
				break;
			case 4:
				Destroy(MrJack_GameDefaultManager._chessTrans.Find("light1").gameObject);
				Destroy(MrJack_GameDefaultManager._chessTrans.Find("light2").gameObject);
				Destroy(MrJack_GameDefaultManager._chessTrans.Find("light3").gameObject);
				break;
			case 5:
			case 6:
			case 7:
			case 8:
				Destroy(MrJack_GameDefaultManager._chessTrans.Find("light1").gameObject);
				Destroy(MrJack_GameDefaultManager._chessTrans.Find("light2").gameObject);
				Destroy(MrJack_GameDefaultManager._chessTrans.Find("light3").gameObject);
				Destroy(MrJack_GameDefaultManager._chessTrans.Find("light4").gameObject);
				break;
		}

        // Watson's facing is restored through the reset method on the chosen RotateAngle child,
        // not the click method that john_H_Waston_rotate uses.
        int _john_H_Waston_angle_index = (int) data["john_H_Waston_angle_index"];
        
        Transform _john_H_Waston = MrJack_GameDefaultManager._chessTrans.Find("John_H_Watson/RotateAngle");
        
        _john_H_Waston.gameObject.SetActive(true);
        
        // The index picks one of the six RotateAngle children, so it must be 0 to 5.
        _john_H_Waston.GetChild(_john_H_Waston_angle_index).GetComponent<MrJack_JohnRotateAngle>().ReceiveResetGameMessage();


		// The pending choice is restored last, after every piece is in place.
		ResetGameStatus(data);


		// Cleared so the next scene load starts a fresh match unless a new gameinfo arrives.
		_resetGameData = null;
	}

	/// <summary>
	/// Reopens whatever was pending in the snapshot. status must be an int; otherwise a log line is
	/// written and nothing is reopened.
	/// </summary>
	private void ResetGameStatus(JsonData data)
	{
		if (data["status"].GetJsonType() != JsonType.Int)
		{
			Debug.Log("status wrong");
			return;
		}

		switch ((ResetGame_Status) (int) data["status"])
		{
			case ResetGame_Status.ServerUnknown:
				Debug.Log("服务器未知情况");
				break;
			// Jack had not chosen his character: the command is set and the innocent list opens
			// after the usual 2 s.
			case ResetGame_Status.ChooseJackCard:
			{
				MrJack_GameDefaultManager.Instance.Player_CMD = CMD.jack_choose_card;
				StartCoroutine(ShowInnocentCardList());
			}
				break;
			// A role card pick was pending, so the role card list is shown again.
			case ResetGame_Status.ChoosePlayerCard:
			{
				MrJack_UICardListController.Instance.ShowRoleCardList();
			}
				break;
			case ResetGame_Status.ChooseSkillOrMoveWindow:
			{
				ChessUnitKind name = (ChessUnitKind) (int) data["current_round_card"];

                // Only these five characters get their skill-or-move popup back, through a
                // simulated click after being made clickable; for other kinds nothing is reopened.
                if (name == ChessUnitKind.John_Smith
                    || name == ChessUnitKind.Inspector_Lestrade
                    || name == ChessUnitKind.Jeremy_Bert
                    || name == ChessUnitKind.Sir_William_Gull
                    || name == ChessUnitKind.Sergeant_Goodley)
				{
					//恢复弹出窗口 - 重连弹窗
					Transform temp = MrJack_GameDefaultManager._chessTrans.Find(name.ToString());
					MrJack_ChessUnit chessUnit = temp.GetComponent<MrJack_ChessUnit>();
					//交互状态设置为true,选中状态需自己点击一遍
					temp.GetComponent<MrJack_ChessUnit>()._interactable = true;
					chessUnit.ChessClick();
				}
			}
				break;
			// The skill target choice was pending. move_status 1 means the piece already moved and
			// the skill comes second; any other value means the skill is being used first and no
			// move has been made. The skill is marked unused in both cases.
			case ResetGame_Status.ChooseSkillThing:
			{
				ChessUnitKind name = (ChessUnitKind) (int) data["current_round_card"];
				int moveStatus = (int) data["move_status"];

				//1技能已经选择 2 移动路径已经选择
				if (moveStatus == 1)
				{
					MrJack_GameDefaultManager.Instance._usingSkillFirst = false;
					MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = true;
				}
				else
				{
					MrJack_GameDefaultManager.Instance._usingSkillFirst = true;
					MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = false;
				}

				//敬请继续使用技能
				MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = false;

				switch (name)
				{
					// Smith's skill targets the lights, so the light pieces are made clickable and
					// start blinking.
					case ChessUnitKind.John_Smith:
						//恢复技能状态 paocao  选择技能：高亮路灯，只有路灯状态可选为true
						int forNum_John_Smith = MrJack_GameDefaultManager._chessTrans.childCount;
						for (int i = 0; i < MrJack_GameDefaultManager._chessTrans.childCount; i++)
						{
							if (forNum_John_Smith == 0)
							{
								break;
							}

							MrJack_ChessUnit chessUnit = MrJack_GameDefaultManager._chessTrans.GetChild(i).GetComponent<MrJack_ChessUnit>();
							switch (chessUnit.chessUnitKind)
							{
								case ChessUnitKind.light1:
								case ChessUnitKind.light2:
								case ChessUnitKind.light3:
								case ChessUnitKind.light4:
								case ChessUnitKind.light5:
								case ChessUnitKind.light6:
									chessUnit.GetComponent<MrJack_ChessUnit>()._interactable = true;
									chessUnit.GetComponent<MrJack_ChessUnit>().ChessIconStartBlink();
									i--;
									break;
							}
							forNum_John_Smith--;
						}
						break;
					// Lestrade's skill targets the police boards, so only visible boards A and B
					// blink.
					case ChessUnitKind.Inspector_Lestrade:
						//恢复技能状态 巡长  选择技能：高亮人物头盔，显示状态
						int forNum_Inspector_Lestrade = MrJack_GameDefaultManager._chessTrans.childCount;
						for (int i = 0; i < MrJack_GameDefaultManager._chessTrans.childCount; i++)
						{
							if (forNum_Inspector_Lestrade == 0)
							{
								break;
							}
							MrJack_ChessUnit chessUnit = MrJack_GameDefaultManager._chessTrans.GetChild(i).GetComponent<MrJack_ChessUnit>();
							switch (chessUnit.chessUnitKind)
							{
								case ChessUnitKind.PoliceBoardA:
								case ChessUnitKind.PoliceBoardB:
									if (chessUnit.gameObject.activeSelf)
									{
										chessUnit.GetComponent<MrJack_ChessUnit>()._interactable = true;
										chessUnit.GetComponent<MrJack_ChessUnit>().ChessIconStartBlink();
										i--;
									}
									break;
							}
							forNum_Inspector_Lestrade--;
						}
						break;
					case ChessUnitKind.Jeremy_Bert:
						//恢复技能状态 鸖嵨  选择技能：高亮井盖，置顶显示
						int forNum_Jeremy_Bert = MrJack_GameDefaultManager._chessTrans.childCount;
						// Bert's skill targets the caps. Moving a cap to the last sibling shifts
						// the next child into slot i, so i-- reads that slot again, and forNum
						// limits the loop to the original child count so caps already moved are
						// not visited again.
						for (int i = 0; i < MrJack_GameDefaultManager._chessTrans.childCount; i++)
						{
							if (forNum_Jeremy_Bert == 0)
							{
								break;
							}
							MrJack_ChessUnit chessUnit = MrJack_GameDefaultManager._chessTrans.GetChild(i).GetComponent<MrJack_ChessUnit>();
							switch (chessUnit.chessUnitKind)
							{
								case ChessUnitKind.cap0:
								case ChessUnitKind.cap1:
									chessUnit.GetComponent<MrJack_ChessUnit>()._interactable = true;
									chessUnit.GetComponent<MrJack_ChessUnit>().ChessIconStartBlink();
									chessUnit.transform.SetAsLastSibling();
									i--;
									break;
							}
							forNum_Jeremy_Bert--;
						}
						break;
				}
			}
				break;
			// A move route was pending. skill_status 1 means the skill was already used first;
			// otherwise it was not. In both cases the piece has not moved, and the route is drawn
			// again for the current round's piece.
			case ResetGame_Status.MoveSearchRoute:
			{
				//弹窗隐藏
				HideMessageBox();

				RouteForm form = (RouteForm) (int) data["route_form"];
				ChessUnitKind chess_Kind_InServer = (ChessUnitKind) (int) data["current_round_card"];
				int skillStatus = (int) data["skill_status"];
				//1技能已经选择 2 移动路径已经选择
				if (skillStatus == 1)
				{
					//已经选择了技能
					MrJack_GameDefaultManager.Instance._usingSkillFirst = true;
					MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = true;
				}
				else
				{
					MrJack_GameDefaultManager.Instance._usingSkillFirst = false;
					MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = false;
				}
				MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = false;

				Transform myTmpChess = null;

				foreach (Transform chess in MrJack_GameDefaultManager._chessTrans)
				{
					if ((chess.GetComponent<MrJack_ChessUnit>().chessUnitKind == chess_Kind_InServer))
					{
						myTmpChess = chess;
						break;
					}
				}

				// current_round_card must match a piece on the board, or myTmpChess stays null.
				myTmpChess.Find("select_effect").gameObject.SetActive(true);

				//清除路线图
				MrJack_HexAStar.ClearHighlightImage(MrJack_GameDefaultManager._routeTrans);
				//画图
				string chess_kind = "person";

				// A Jack-form route is drawn as is only for Jack; a detective sees the same route
				// in the default form.
				if (form == RouteForm.jackForm)
				{
					if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack)
					{
						myTmpChess.GetComponent<MrJack_ChessUnit>().SyncRoute(form, chess_kind);
					}
					else
					{
						myTmpChess.GetComponent<MrJack_ChessUnit>().SyncRoute(RouteForm.defaultForm, chess_kind);
					}
				}
				else
				{
					myTmpChess.GetComponent<MrJack_ChessUnit>().SyncRoute(form, chess_kind);
				}


			}
				break;
			// Same as the holmes_show_innocent_list message: the list opens and the pending
			// command is set to Holmes' pick.
			case ResetGame_Status.HolmesChooseInnocent:
				//显示无辜者列表
				MrJack_UICardListController.Instance.ShowInnocentCardList();
				//弹出选择无辜者窗口 
				MrJack_GameDefaultManager.Instance.Player_CMD = CMD.holmes_choose_innocent;
				break;
			// Watson had moved and was choosing a facing: the rotate control is shown, Watson is
			// moved to the top of the sibling order, and the map's end-of-rotation handler is
			// subscribed to the static angle event.
			case ResetGame_Status.WatsonChooseSkill:
				//重连选择露台旋转状态，选中状态设为true
				Transform _john_H_Waston = MrJack_GameDefaultManager._chessTrans.Find("John_H_Watson/RotateAngle");

				_john_H_Waston.gameObject.SetActive(true);
                MrJack_GameDefaultManager._chessTrans.Find("John_H_Watson").SetSiblingIndex(100);
				MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = true;
				// This adds a subscription each time the state is restored; the angle event calls
				// MrJack_MapUnit.JohnEndChangeAngle when the facing is chosen.
				MrJack_JohnRotateAngle._johnChangeAngle +=  MrJack_MapUnit.JohnEndChangeAngle;
				break;
			// Goodley's call was pending. movenum must be 0, 1 or 2 and the steps left are 3 -
			// movenum; for example, movenum 1 leaves 2 steps. All characters except Goodley blink
			// and can be clicked, and the call flag is set.
			case ResetGame_Status.GoodleyChooseRole:
				//search status
				//movenum 古德莱使用
				if (data["movenum"].GetJsonType() == JsonType.Int)
				{
					int movenum = (int) data["movenum"];
					if (movenum == 0 || movenum == 1 || movenum == 2)
					{
						MrJack_GameDefaultManager.Instance._totalSteps = 3 - movenum;
						//动画播出
						int forNum = MrJack_GameDefaultManager._chessTrans.childCount;
						for (int i = 0; i < MrJack_GameDefaultManager._chessTrans.childCount; i++)
						{
							if (forNum == 0)
							{
								break;
							}

							MrJack_ChessUnit chessUnit = MrJack_GameDefaultManager._chessTrans.GetChild(i).GetComponent<MrJack_ChessUnit>();
							switch (chessUnit.chessUnitKind)
							{
								case ChessUnitKind.Sherlock_Holmes:
								case ChessUnitKind.John_H_Watson:
								case ChessUnitKind.John_Smith:
								case ChessUnitKind.Inspector_Lestrade:
								case ChessUnitKind.Miss_Stealthy:
								case ChessUnitKind.Sir_William_Gull:
								case ChessUnitKind.Jeremy_Bert:
									chessUnit.GetComponent<MrJack_ChessUnit>()._interactable = true;
									chessUnit.GetComponent<MrJack_ChessUnit>().ChessIconStartBlink();
									MrJack_GameDefaultManager.Instance.GoodlayCallRole = true;
									i--;
									break;
								default:
									break;
							}
							forNum--;
						}
						// The moved flag is set only for a valid movenum, since Goodley had
						// already moved before his call.
						MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = true;
					}
				}
				break;
			// Waiting for the end needs nothing reopened.
			case ResetGame_Status.WaitForEnd:
				break;
			default:
				break;
		}
	}


    #region 送礼相关


    /// <summary>
    /// The right avatar is the local user, so the gift dialog opens with myId.
    /// </summary>
    void OnClick_RightAvatar()
    {
        UnityEngine.Debug.Log("OnClick_RightAvatar");
        CreatGiftPanel(myId);
    }

    /// <summary>
    /// The left avatar is the opponent; in an AI room this button was disabled in InitAIGameUI.
    /// </summary>
    void OnClick_LeftAvatar()
    {
        UnityEngine.Debug.Log("OnClick_LeftAvatar");
        CreatGiftPanel(otherId);
    }

    /// <summary>
    /// Does nothing if the ImageGift object or its GiftDlg component is missing.
    /// </summary>
    void CreatGiftPanel(int userid)
    {
        Transform giftT = MrJack_PanelMainUIController.Instance.PanelPopupTip.transform.Find("ImageGift");
        if (giftT != null)
        {
            GiftDlg giftDlg = giftT.GetComponent<GiftDlg>();
            if (giftDlg != null)
            {
                giftDlg.ShowDialogGift(userid);
            }
        }
    }

    /// <summary>
    /// The target avatar is chosen by targetuserid: myId gives the right avatar, otherId the left,
    /// and any other id the zero vector.
    /// </summary>
    internal void PlayMrJackGiftAnim(ReceiveGiftData receiveGiftData)
    {
        Vector3 targetPos = Vector3.zero;

        if (receiveGiftData.targetuserid == myId)
        {
            targetPos = _rightbarAvatarBtn.transform.position;
        }
        else if(receiveGiftData.targetuserid == otherId)
        {
            targetPos = _leftbarAvatarBtn.transform.position;
        }

        // The sender is looked up in the room member list: a sender found there starts from the
        // left avatar, and one not in the room starts from the top-right screen corner.
        int index = NetManager.Instance().userData.roomMemberDataList.FindIndex(player => player.userid == receiveGiftData.userid);

        Vector3 fromPos = (index == -1) ? new Vector3(Screen.width, Screen.height, 0) : _leftbarAvatarBtn.transform.position;

        GiftAnimUtil.Instance().PlaySendGiftAnim(
            fromPos,
            targetPos,
            receiveGiftData.giftid
        );
    }

    /// <summary>
    /// Animates a gift sent from this client, starting at the gift button the dialog last had
    /// clicked and ending at the target avatar.
    /// </summary>
    internal void StartMrJackSendGiftAnim(ReceiveGiftData receiveGiftData)
    {
        Transform giftT = MrJack_PanelMainUIController.Instance.PanelPopupTip.transform.Find("ImageGift");
        GiftDlg giftDlg = giftT.GetComponent<GiftDlg>();
        // The button path is built from the dialog's btn_click_index, so the dialog's layout must
        // keep matching Gift and Button names.
        Transform giftButton = giftT.transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + giftDlg.btn_click_index + "/Button" + giftDlg.btn_click_index).transform;
        Vector3 targetPos = Vector3.zero;

        // Any target other than myId is sent to the left avatar, the only other seat.
        if (receiveGiftData.targetuserid == myId)
        {
            targetPos = _rightbarAvatarBtn.transform.position;
        }
        else
        {
            targetPos = _leftbarAvatarBtn.transform.position;
        }

        GiftAnimUtil.Instance().PlayReceiveGiftAnim(
            giftButton.position,
            targetPos,
            receiveGiftData.giftid
        );
    }
    #endregion
}
