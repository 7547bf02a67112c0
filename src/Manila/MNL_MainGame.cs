/*
 * Runs the client side of a Manila board-game table. The network layer calls the OnRecv...
 * handlers here. Each "start" handler records the acting seat. It shows the action panel to the
 * local user if that seat is theirs; everyone else gets a hint and a countdown. Each "complete"
 * handler clears the acting seat, hides those panels, updates cached money, stocks and partners,
 * and drives ship, dice and coin animations. Static state (the seat-indexed players array, the
 * local seat, gameScenceFine, isGameCalculating) is shared through static getters. Round starts
 * and recovery snapshots both reset the board and rebuild players first; scoring coroutines stop
 * early once isGameCalculating turns false.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using LitJson;
using xlXmpp;

namespace Manila
{

    /// <summary>
    /// Implements NetRecvMsgManilaCallback so the message layer can call the handlers below. As a
    /// MonoBehaviour, Awake wires every event before Start plays music, so subscriptions exist
    /// before any ship, dice or placement event can fire.
    /// </summary>
    public class MNL_MainGame : MonoBehaviour, NetRecvMsgManilaCallback
    {
        /// <summary>
        /// Raised only from OnRecvLoanComplete, and only when the loan result is for the local
        /// user's seat. It passes temp_loan_type so the listener knows which loan action completed.
        /// </summary>
        public delegate void EventStockLoanComplete(int type);
        public static EventStockLoanComplete eventStockLoanComplete;
        /// <summary>
        /// Default action time in seconds. InitGamePanel replaces it with the room's timeOut when
        /// the room id is positive. GetPlayerActionTimeout returns it for online seats, and the
        /// settlement hint uses it as its display duration.
        /// </summary>
        public static int ACTION_TIMEOUT = 20;
        /// <summary>
        /// Countdown length GetPlayerActionTimeout returns when the room member sitting in a seat
        /// is flagged offline.
        /// </summary>
        public static int ACTION_TIMEOUT_OFFLINE = 10;

        #region user interface
        public PanelBidDirector panelBidDirector;
        public PanelBuyStock panelBuyStock;
        public PanelSelectStock panelSelectStock;
        public PanelShipSetPoint panelShipSetPoint;
        
        public PanelMortgageHintMessage panelMortgageHintMessage;
        public PanelGameActionHint panelGameActionHint;
        public PanelGameOver panelGameOver;
        public PanelNavigatorMoveShip panelNavigatorMoveShip;
        public PanelMortgageStock panelMortgageStock;
        public PanelPirateBoardAction panelPirateBoardAction;
        public PanelPirateRobberyAction panelPirateRobberyAction;
        public PanelPutPartnerToShip panelPutPartnerToship;
        public PanelMarketStockPrice panelMarketStockPrice;
        public DicesRock dicesRock;
        public PanelPlayer[] panelPlayers;
        public PanelUserInfo panelPlayerSelf;
        public PanelSkipPutPartner panelSkipPutPartner;
        public PanelUnableActionHintMessage panelUnableActionHintMessage;
        public PanelPayCoinHint panelPayCoinHint;
        public PanelGoods panelGoods;
        public PanelSpeaker panelSpeaker;
        public Text textRoomName;
        public Text textRoomID;
        public Pirates pirates;
        public Ship[] ships;
        public Goods[] goods;
        public Port[] ports;
        public RedCostButton[] redCostButtons;        
        #endregion

        /// <summary>
        /// In GameMode.History, InitPlayerInfoData never marks any entry as the local user. The
        /// self panel and speaker then stay hidden and userself_seatnum stays -1.
        /// </summary>
        public static GameMode mode = GameMode.Online;
        /// <summary>
        /// Indexed by seat number 0 to 4; empty seats hold null. It is replaced by a fresh array on
        /// each non-empty InitPlayerInfoData call and is null until the first one.
        /// </summary>
        private static MNL_Player[] players;
        /// <summary>
        /// -1 means the local user has no seat in the current player list. GetPlayer then returns
        /// null, and ShowGameOverResult leaves the room when no result data exists.
        /// </summary>
        private static int userself_seatnum = -1;
        /// <summary>
        /// Seat whose action is in progress. Start handlers set it and complete handlers reset it
        /// to -1. OnRecvFlushRoomPlayers reads it to correct that seat's countdown when the player
        /// comes back online.
        /// </summary>
        private int current_seatnum = -1;
        /// <summary>
        /// Gate for ship movement from dice results and for stock price rises on port arrival. A
        /// pause clears it and GameRestore sets it again, so queued events are ignored until the
        /// scene is rebuilt.
        /// </summary>
        public static bool gameScenceFine = false;
        /// <summary>
        /// True while the round-end scoring coroutine runs. ResetNewGameRound clears it, and every
        /// scoring loop and OnCalculate... callback checks it, so a reset stops scoring and its
        /// money updates.
        /// </summary>
        public static bool isGameCalculating = false;

        /// <summary>
        /// Highest bid recorded so far and its seat, compared in OnRecvBidDirectorPlayerFinish.
        /// ResetNewGameRound sets both to 0, and GameRestore reloads them from the snapshot's
        /// harborMaster during bidding actions.
        /// </summary>
        private int bidDirector_seatnum;
        private int bidDirector_price;

        // 海盗加速地点备选船只
        private List<Ship> boardlist = new List<Ship>();
        /// <summary>
        /// Only read when the local user's loan result arrives, where it is passed to
        /// eventStockLoanComplete.
        /// </summary>
        public static int temp_loan_type = 0;

        // system function - Start, Awake
        #region system functions
        void Start()
        {
            Debug.Log(" $$$$$ MNL_MainGame Start");
            // Invoke looks the method up by its name string, so renaming music stops background
            // music without any compile error. The one-second delay runs after Awake has already
            // played the start sound.
            Invoke("music", 1);
        }

        void music()
        {
            AudioManager_Manila.Instance.PlayBackgroundMusic();
            // The speaker panel is given the seat panels only here, one second after Start, so it
            // is not initialised during Awake.
            panelSpeaker.Init(panelPlayers);
        }

        private void Awake()
        {
            Debug.Log(" $$$$$ MNL_MainGame Awake --- begin");
            Application.targetFrameRate = 60;
            // Keeps the application, and with it network traffic and coroutines, running while the
            // window is unfocused.
            Application.runInBackground = true;

            AudioManager_Manila.Instance.PlayExfSound("sound_game_start");

            // Runs in Awake so ship, dice and placement events are subscribed before Start and
            // before any server message is handled.
            InitLocalData();
            Debug.Log(" $$$$$ MNL_MainGame Awake --- end");
            
        }

        void OnApplicationPause(bool isPause)
        {
            Debug.Log(" $$$$$ 游戏继续运行 $$$$ 游戏继续运行 $$$$ 游戏继续运行 $$$$ -- isPause:"+ isPause);
            // On resume, the client asks for a full recovery snapshot instead of trusting its own
            // state. The reply arrives through OnRecvDataSyn and GameRestore, which sets
            // gameScenceFine back to true.
            if (isPause == false)
            {
                Debug.Log(" $$$$$ 发送恢复数据请求 $$$$ 发送恢复数据请求 $$$$ 发送恢复数据请求 $$$$");
                NetSendMsgManila netSendMsgManila = new NetSendMsgManila();
                netSendMsgManila.Send_RequestRecover();
            }
            else
            {
                Debug.Log(" $$$$$ 游戏继续暂停 $$$$ 游戏继续暂停 $$$$ 游戏继续暂停 $$$$ -- isPause:" + isPause);
                // Clearing the flag while paused makes StartShipMove and OnShipArrivedPort ignore
                // events until GameRestore has rebuilt the scene.
                gameScenceFine = false;
            }            
        }

        void OnApplicationFocus(bool isFocus)
        {
            Debug.Log(" $$$$$ MNL_MainGame OnApplicationPause isFocus:" + isFocus);
        }

        #endregion

        void InitLocalData()
        {
            Debug.Log(" $$$$$ MNL_MainGame NetManager.Instance().netRecvMsg.manila.setNetRecvMessageCallback(this)");
            // A placement outcome from the partner panel is passed straight on to the
            // RedCostButton that requested it, through PutPartnerSuccess.
            panelPutPartnerToship.eventPutPartnerSuccess += PutPartnerSuccess;
            InitGamePanel();
            InitShip();
            InitDicesRock();
            InitRedCostButtons();
            InitPirates();
        }

        #region 初始化
        void InitGamePanel()
        {
            // Every seat panel starts hidden. The room member loop below then enables only the
            // seats someone occupies.
            for (int i = 0; i < panelPlayers.Length; i++)
            {
                panelPlayers[i].gameObject.SetActive(false);
            }

            //设置头像和房间标题
            RoomData currentRoomData = NetManager.Instance().userData.curRoomData;
            // Title, room id and timeout are applied only for a positive room id. Otherwise
            // ACTION_TIMEOUT keeps its default of 20.
            if (currentRoomData.roomid > 0)
            {
                textRoomName.text = currentRoomData.title;
                textRoomID.text = string.Format("房号:{0}", currentRoomData.roomid);
                //设置超时时间配置
                ACTION_TIMEOUT = currentRoomData.timeOut;
            }

            foreach (RoomMemberData data in NetManager.Instance().userData.roomMemberDataList)
            {
                Debug.Log("roomMemberData.iconUrl = " + data.iconUrl);
                // seatNum is used directly as an index into panelPlayers, so each member's seat
                // must lie within that array. The offline icon is found by child name.
                panelPlayers[data.seatNum].gameObject.SetActive(true);
                panelPlayers[data.seatNum].SetPlayerAvatar(data.iconUrl);
                panelPlayers[data.seatNum].transform.Find("IconOffline").gameObject.SetActive(data.offLine);
            }

            // The button is located by its full hierarchy path in the scene and the component is
            // read straight from the result.
            Button btnBackGame = GameObject.Find("Canvas/RoomTop/Content/BtnGameBack").GetComponent<Button>();
            UserData user = NetManager.Instance().userData;
            if (user != null && btnBackGame != null)
            {
                // A user who already holds a seat in the room gets no back button here. A user
                // without a seat, such as a watcher, gets it so they can leave.
                if (user.GetIndexOfRoomMemberDataByUserID(user.userid) >= 0)
                {//座位已存在

                    btnBackGame.gameObject.SetActive(false);
                }
                else
                {
                    btnBackGame.gameObject.SetActive(true);
                }
            }

            // The self panel and speaker stay hidden until InitPlayerInfoData finds the local user
            // in the player list.
            panelPlayerSelf.gameObject.SetActive(false);
            panelSpeaker.gameObject.SetActive(false);
        }       

        void PutPartnerSuccess(RedCostButton redCostButton, bool flag)
        {
            // A null button is ignored, so a placement result without a requesting button has no
            // effect.
            if (redCostButton != null)
            {
                redCostButton.Callback(flag);
            }
        }

        void InitMarketStockData(List<StockData> stockDataList)
        {
            panelMarketStockPrice.InitStockPrice(stockDataList);
        }

        void InitShip()
        {
            for (int i = 0; i < ships.Length; i++)
            {
                // InitShip runs once per scene load from Awake, so each ship carries exactly one
                // subscription per handler.
                ships[i].onArrivedPortEvent += OnShipArrivedPort;
                ships[i].onArrivedWreckEvent += OnShipArrivedWreck;
                ships[i].Init(panelPutPartnerToship);
            }
        }

        void InitDicesRock()
        {
            dicesRock.onDicesRockResultEvent += OnDicesRockResult;
        }

        void InitRedCostButtons()
        {
            for(int i = 0; i < redCostButtons.Length; i++)
            {
                // Every cost button shares the same three hint panels. Laying partners starts
                // disabled until a put-partner turn enables it for the local user.
                redCostButtons[i].Init(panelPayCoinHint, panelMortgageHintMessage, panelUnableActionHintMessage);
                redCostButtons[i].SetLayPartnerEnable(false);
            }
        }

        void InitPirates()
        {
            // The scene may have no pirates object; InitPlayerInfo still receives the field as it
            // is.
            if(pirates != null)
            {
                pirates.Init(panelPayCoinHint);
            }            
        }

        /// <summary>
        /// Each player is stored at the index of its seatnum, and seats outside 0 to 4 are skipped;
        /// the array has an entry per seat 0 to 4, and seats nobody sits on stay null.
        /// </summary>
        void InitPlayerInfoData(List<PlayerInfoData> list)
        {
            // A null or empty list returns early and leaves the previous players array and
            // userself_seatnum unchanged.
            if (list != null && list.Count > 0)
            {
                //设置自己的座位号
                userself_seatnum = -1;                
                // A new array on each call means references taken from an earlier call through
                // GetPlayers point at the old array.
                players = new MNL_Player[5];
                for (int i = 0; i < list.Count; i++)
                {
                    // Only the player object setup is limited to seats 0 to 4. The local-user
                    // check at the bottom of the loop runs for every entry.
                    if (list[i].seatnum >= 0 && list[i].seatnum < 5)
                    {                                      
                        string nickName = string.Empty;

                        // The nickname comes from the room member in the same seat and stays empty
                        // when no member matches.
                        foreach(RoomMemberData data in NetManager.Instance().userData.roomMemberDataList)
                        {
                            if(list[i].seatnum == data.seatNum)
                            {
                                nickName = data.nickName;
                                break;
                            }
                        }

                        //初始化player对象
                        players[list[i].seatnum] = GameObject.Find("/Game/Players/player" + list[i].seatnum).GetComponent<MNL_Player>();
                        // The MNL_Player component comes from a scene object named by seat under
                        // /Game/Players. It shares the cost buttons, ships and pirates with every
                        // player.
                        players[list[i].seatnum].SavePlayerInfo(list[i]);
                        players[list[i].seatnum].InitPlayerInfo(list[i].userid, list[i].seatnum, nickName, redCostButtons, ships, pirates);
                        panelPlayers[list[i].seatnum].Init(list[i]);
                    }

                    // Matching is by user id. In History mode the match is skipped, so a replay
                    // viewer never gets the self panel or a seat number.
                    if (list[i] != null && NetManager.Instance().userData.userid == list[i].userid && mode != GameMode.History)
                    {
                        panelSpeaker.gameObject.SetActive(true);
                        panelPlayerSelf.gameObject.SetActive(true);
                        panelPlayerSelf.Init(list[i]);

                        panelPlayerSelf.UpdateUserStockNumIcon(list[i].stocks);
                        panelPlayerSelf.SetPlayerAvatar(NetManager.Instance().userData.iconurl);

                        userself_seatnum = list[i].seatnum;
                    }
                }
            }
        }
        #endregion

        #region UI界面响应

        /// <summary>
        /// 返回按钮
        /// </summary>
        public void Btn_BackGame()
        {
            // Stops voice streaming if the canvas has a VoiceController, then stops music, leaves
            // the room and loads the Hall scene. ShowGameOverResult also calls this to leave.
            VoiceController instance = GameObject.Find("Canvas").GetComponent<VoiceController>();
            if(instance != null)
            {
                instance.StopRtmp();
            }

            AudioManager_Manila.Instance.StopBackgroundMusic();
            NetManager.Instance().RequestLeaveRoom();
            SceneManager.LoadScene("Hall");
        }

        #endregion

        #region 响应服务器回消息
        /// <summary>
        /// 处理服务器发回的初始化数据，玩家数据
        /// </summary>
        /// <param name="initGameData">Init game data.</param>
        public void OnRecvInitPlayerInfoData(InitGameData initGameData)
        {
            // 重置座位号
            current_seatnum = -1;

            // The reset runs before InitPlayerInfoData, so ResetPlayer reaches the players of the
            // old array before it is replaced.
            ResetNewGameRound();

            //初始化自己的资料
            InitPlayerInfoData(initGameData.playerlist);
            
            //初始化股票市场价格
            InitMarketStockData(initGameData.stocks);

            panelGameActionHint.Dismiss();
        }

        /// <summary>
        /// 处理服务器发回的通知指定用户开始报价的消息
        /// </summary>
        public void OnRecvBidDirectorPlayerStart(int seatnum, int price, int timeout)
        {
            // 设置座位号
            current_seatnum = seatnum;

            // current_seatnum is already set when this check returns, so an out-of-range seat
            // still counts as the acting seat for OnRecvFlushRoomPlayers.
            if (seatnum >= MNL_MainGame.players.Length || seatnum < 0)
            {
                return;
            }

            // The local seat gets the bid panel with a negative price shown as 0. Others see a
            // hint naming the leader, or an empty name while no bid above 0 is recorded. For
            // example, after seat 2 bids 8, seat 3's turn shows seat 2's nickname and 8.
            if (MNL_MainGame.userself_seatnum == seatnum)
            {
                if (price < 0)
                {
                    price = 0;
                }

                panelBidDirector.Show(price, timeout);

                //报价提示
                AudioManager_Manila.Instance.PlayExfSound("sound_start_for_you");
            }
            else
            {
                //显示动作提示
                panelGameActionHint.ShowBidDirector(bidDirector_price > 0 ? players[bidDirector_seatnum].nickname : string.Empty, bidDirector_price, players[seatnum].nickname, timeout);
                panelBidDirector.Dismiss();
            }

            // Starts the timer on the acting seat and stops it on every other seat that has player
            // data.
            PanelPlayerStartCountDown(seatnum, timeout);            

        }

        /// <summary>
        /// 处理服务器发回的用户结束报价的消息
        /// </summary>
        /// <param name="seatnum">Seatnum.</param>
        public void OnRecvBidDirectorPlayerFinish(int seatnum, int price)
        {
            // 重置座位号
            current_seatnum = -1;

            if (seatnum >= MNL_MainGame.players.Length || seatnum < 0)
            {
                return;
            }

            // Strictly greater keeps the earlier bidder on a tie. Bids of 5 from seat 1 then 5
            // from seat 3 leave seat 1 recorded.
            if (price > bidDirector_price)
            {
                bidDirector_price = price;
                bidDirector_seatnum = seatnum;
            }

            if (MNL_MainGame.userself_seatnum == seatnum)
            {
                panelBidDirector.Dismiss();
            }
            else
            {
                panelGameActionHint.Dismiss();
            }

            panelPlayers[seatnum].StopCountDown();

        }

        /// <summary>
        /// 处理服务器发回的领航员经理的产生的消息
        /// </summary>
        public void OnRecvBidDirectorComplete(int seatnum, int coinnum)
        {
            // 重置座位号
            current_seatnum = -1;

            // A negative coin count or a bad seat drops the whole message, so neither money nor
            // the director icon is updated.
            if (coinnum < 0 || seatnum >= MNL_MainGame.players.Length || seatnum < 0)
            {
                return;
            }

            //更新玩家金额
            players[seatnum].UpdatePlayerCoin(coinnum);
            // The panel shows the cached money after UpdatePlayerCoin, not a value from the
            // message.
            panelPlayers[seatnum].SetPlayerCoinNum(players[seatnum].GetPlayerInfo().money);

            //显示领航员标志
            panelPlayers[seatnum].ShowDirectorIcon(true);

            //更新自己玩家的信息
            if (MNL_MainGame.userself_seatnum == seatnum)
            {
                panelPlayerSelf.SetPlayerCoinNum(players[seatnum].GetPlayerInfo().money);
                panelPlayerSelf.ShowDirectorIcon(true);
            }

            // The floating score shows the paid price as a negative number, for example -12 for a
            // winning bid of 12.
            PanelPlayerScoreAnimPlay(seatnum, -coinnum);

            //领航员胜者音效
            AudioManager_Manila.Instance.PlayExfSound("sound_win_director");
        }

        public void PanelPlayerScoreAnimPlay(int seatnum, int coinnum)
        {
            // Each call builds a new one-off animation object bound to this seat's panel.
            Anim_PanelPlayerScore animPanelPlayerScore = new Anim_PanelPlayerScore(this, panelPlayers[seatnum], coinnum);
            animPanelPlayerScore.Play();
        }

        /// <summary>
        /// 处理服务器发回的指定用户开始买股票的消息
        /// </summary>
        public void OnRecvBuyStockStart(int seatnum, List<StockData> list, int timeout)
        {
            // 设置座位号
            current_seatnum = seatnum;

            if (seatnum >= MNL_MainGame.players.Length || seatnum < 0)
            {
                return;
            }

            if (MNL_MainGame.userself_seatnum == seatnum)
            {
                // Only the buying player gets the stock list; the others get a hint and the buy
                // panel is closed.
                panelBuyStock.Show(list, timeout);
            }
            else
            {
                //显示动作提示
                panelGameActionHint.ShowAction(players[seatnum].nickname, "正在购买股票", timeout);
                panelBuyStock.Dismiss();
            }

            PanelPlayerStartCountDown(seatnum, timeout);

        }

        /// <summary>
        /// 处理服务器发回的用户结束买股票的消息
        /// </summary>
        public void OnRecvBuyStockComplete(int seatnum, int stockflag, bool isskip)
        {
            // 重置座位号
            current_seatnum = -1;

            if (seatnum >= MNL_MainGame.players.Length || seatnum < 0)
            {
                return;
            }

            // Stock info is updated for skipped and non-skipped purchases alike, before the skip
            // check.
            players[seatnum].UpdateStockInfo(stockflag);

            if (MNL_MainGame.userself_seatnum == seatnum)
            {
                panelBuyStock.Dismiss();
            }
            else
            {
                panelGameActionHint.Dismiss();
            }

            // 若不是跳过购买，则扣金币
            if (!isskip)
            {
                //扣金币
                int[] stockPrices = panelMarketStockPrice.GetStockPrice();
                // The loop only locates index stockflag, so a stockflag outside the price array
                // charges nothing.
                if (stockPrices != null)
                {
                    for (int i = 0; i < stockPrices.Length; i++)
                    {
                        if (stockflag == i)
                        {
                            int money = 0;
                            // The cost is the market price with a floor of 5. Price 0 or 5 costs
                            // 5; price 10 costs 10.
                            if (stockPrices[stockflag] <= 5)
                            {
                                money = 5;
                            }
                            else
                            {
                                money = stockPrices[stockflag];
                            }
                            players[seatnum].UpdatePlayerCoin(money);
                            panelPlayers[seatnum].SetPlayerCoinNum(players[seatnum].GetPlayerInfo().money);
                            //显示股票数量标识
                            panelPlayers[seatnum].UpdateStockNumIcon(players[seatnum].GetPlayerInfo().stocks);

                            if (MNL_MainGame.userself_seatnum == seatnum)
                            {
                                panelPlayerSelf.SetPlayerCoinNum(players[seatnum].GetPlayerInfo().money);
                                panelPlayerSelf.UpdateUserStockNumIcon(players[seatnum].GetPlayerInfo().stocks);
                            }

                            //购买股票的扣金币动画效果
                            PanelPlayerScoreAnimPlay(seatnum, -money);

                            //购买股票的音效
                            AudioManager_Manila.Instance.PlayExfSound("sound_get_stock");
                        }
                    }
                }

            }

            // The countdown stops even when the complete message arrives for another seat than the
            // one counting.
            panelPlayers[seatnum].StopCountDown();
        }

        /// <summary>
        /// 处理服务器发回的指定用户开始挑选货物的消息
        /// </summary>
        public void OnRecvSelectStockStart(int seatnum, int timeout)
        {
            // 设置座位号
            current_seatnum = seatnum;

            if (seatnum >= MNL_MainGame.players.Length || seatnum < 0)
            {
                return;
            }

            if (MNL_MainGame.userself_seatnum == seatnum)
            {
                panelSelectStock.Show(timeout);
            }
            else
            {
                //显示动作提示
                panelGameActionHint.ShowAction(players[seatnum].nickname, "正在挑选货物上船", timeout);
                panelSelectStock.Dismiss();
            }

            PanelPlayerStartCountDown(seatnum, timeout);

        }

        /// <summary>
        /// 处理服务器发回的用户结束挑选货物的消息
        /// </summary>
        public void OnRecvSelectStockComplete(int seatnum, int[] goodids)
        {
            // 重置座位号
            current_seatnum = -1;

            if (seatnum >= MNL_MainGame.players.Length || seatnum < 0)
            {
                return;
            }

            // Goods are loaded onto the ships before the panels close.
            StartShipsCarryGoods(goodids);

            if (MNL_MainGame.userself_seatnum == seatnum)
            {
                panelSelectStock.Dismiss();
            }
            else
            {
                panelGameActionHint.Dismiss();
            }

            panelPlayers[seatnum].StopCountDown();
        }

        /// <summary>
        /// Entry i of goodIds picks the goods object for ship i. For example, {2, 0, 3} gives ship
        /// 0 goods[2] and ship 1 goods[0]. The length guard checks for 3 entries, while the loop
        /// reads as many entries as there are ships.
        /// </summary>
        void StartShipsCarryGoods(int[] goodIds)
        {
            //non-sparrow server: BUG, goodIDs不是每次发10个数据。
            if (goodIds == null || goodIds.Length < 3)
            {
                return;
            }

            for (int i = 0; i < ships.Length; i++)
            {
                ships[i].CarryGoods(goods[goodIds[i]]);
            }
        }

        /// <summary>
        /// 处理服务器发回的用户开始设置起始点的消息
        /// </summary>
        public void OnRecvSetShipPointStart(int seatnum, int timeout)
        {
            // 设置座位号
            current_seatnum = seatnum;

            if (seatnum >= MNL_MainGame.players.Length || seatnum < 0)
            {
                return;
            }

            if (MNL_MainGame.userself_seatnum == seatnum)
            {
                // The local player's panel receives the live ship objects so it can position them.
                panelShipSetPoint.Show(ships, timeout);
            }
            else
            {
                //显示动作提示
                panelGameActionHint.ShowAction(players[seatnum].nickname, "正在设置船只起始位置", timeout);
                panelShipSetPoint.Dismiss();
            }

            PanelPlayerStartCountDown(seatnum, timeout);
        }

        /// <summary>
        /// 处理服务器发回的用户结束设置起始点的消息
        /// </summary>
        public void OnRecvSetShipPointComplete(int seatnum, int[] steps)
        {
            // 重置座位号
            current_seatnum = -1;

            if (MNL_MainGame.userself_seatnum == seatnum)
            {
                panelShipSetPoint.Dismiss();
            }
            else
            {
                panelGameActionHint.Dismiss();
            }

            // Ships are placed after the panels are dismissed.
            SetShipStartPoint(steps);

            panelPlayers[seatnum].StopCountDown();
        }

        /// <summary>
        /// point[i] is the step count for ship i. Ships already docked are skipped, so with point
        /// {2, 4, 3} and ship 1 docked, only ships 0 and 2 move.
        /// </summary>
        void SetShipStartPoint(int[] point)
        {
            if (point == null || point.Length == 0)
            {
                return;
            }

            for (int i = 0; i < ships.Length; i++)
            {
                if (ships[i].isShipArrivedPort() == false)
                {
                    ships[i].nextMove(point[i]);
                }
            }
        }

        /// <summary>
        /// 处理服务器发回的指定用户开始放置仆从的消息
        /// </summary>
        public void OnRecvPutPartnerStart(int seatnum, int timeout)
        {
            // 设置座位号
            current_seatnum = seatnum;

            if (seatnum >= MNL_MainGame.players.Length || seatnum < 0)
            {
                return;
            }

            if (MNL_MainGame.userself_seatnum == seatnum)
            {
                // For the local player this shows a prompt and the skip panel and enables laying
                // through the player object. GetPlayer returns players[userself_seatnum].
                CommonFunc.ShowMessage("请放置仆从");
                panelSkipPutPartner.Show(timeout);                
                MNL_MainGame.GetPlayer().EnableLayPartner(true);

                AudioManager_Manila.Instance.PlayExfSound("sound_start_for_you");
            }
            else
            {
                //显示动作提示
                panelGameActionHint.ShowAction(players[seatnum].nickname, "正在放置仆从", timeout);
                // A watcher has no player object, so GetPlayer is null and there is nothing to
                // disable.
                if (MNL_MainGame.GetPlayer() != null)
                {
                    MNL_MainGame.GetPlayer().EnableLayPartner(false);
                }
                
                panelSkipPutPartner.Dismiss();
            }

            PanelPlayerStartCountDown(seatnum, timeout);
        }

        /// <summary>
        /// 处理服务器发回的用户结束放置仆从的消息
        /// </summary>
        public void OnRecvPutPartnerComplete(int seatnum, bool isskip, int positionflag, int coinnum)
        {
            // 重置座位号
            current_seatnum = -1;

            // A negative position or coin count drops the message entirely, including the
            // countdown stop at the end.
            if (seatnum >= MNL_MainGame.players.Length || seatnum < 0 || positionflag < 0 || coinnum < 0)
            {
                return;
            }

            if (MNL_MainGame.userself_seatnum == seatnum)
            {
                MNL_MainGame.GetPlayer().EnableLayPartner(false);                
                panelSkipPutPartner.Dismiss();
            }
            else
            {
                panelGameActionHint.Dismiss();
            }            

            if (!isskip)
            {

                RedCostButton targetRedCostButton = null;

                Partner partner = null;
                if (players[seatnum] != null)
                {
                    // The free partner is requested for the target position. A missing player
                    // object only logs, and the placement is skipped.
                    partner = players[seatnum].GetFreePartner(positionflag);
                }
                else
                {
                    Debug.Log("PPPPPPPPPPPP partner is null ");
                }

                if (redCostButtons[positionflag] != null)
                {
                    targetRedCostButton = redCostButtons[positionflag];
                }

                // Partner moves and the count update happen only when both a partner and a button
                // exist, so a failed lookup changes nothing.
                if (partner != null && targetRedCostButton != null)
                {
                    //设置partner位置
                    targetRedCostButton.SetPartnerStayOn(partner, true);

                    // Position 10 is the insurance button that the round-end scoring also reads.
                    // Placing there plays a 10-coin gain credited one step at a time through
                    // OnPartnerOneScoreAnimFinish, and coinnum is ignored. Other positions charge
                    // coinnum through PutPartnerAnimPlay.
                    if(positionflag == 10)
                    {
                        Anim_PartnerScore animPartnerScore = new Anim_PartnerScore(this, panelPlayers[seatnum], targetRedCostButton.transform, Math.Abs(10));
                        animPartnerScore.eventPartnerScoreAnimFinish = OnPartnerScoreAnimFinish;
                        animPartnerScore.eventPartnerOneScoreAnimFinish = OnPartnerOneScoreAnimFinish;
                        animPartnerScore.Play();
                        // For position 10 the partner is seated at once. For other positions
                        // seating waits for OnPutPartnerAnimFinish.
                        partner.stayOnRedCostButton(targetRedCostButton, true, true);
                    }
                    else
                    {                        
                        PutPartnerAnimPlay(seatnum, targetRedCostButton, partner, coinnum);
                    }

                    // The partner count shown on both panels is read back from the cached player
                    // info after the update.
                    players[seatnum].UpdatePlayerPartnerNum(1);
                    panelPlayers[seatnum].SetPlayerPartnerNum(players[seatnum].GetPlayerInfo().partnernum);

                    if (MNL_MainGame.userself_seatnum == seatnum)
                    {
                        panelPlayerSelf.SetPlayerPartnerNum(players[seatnum].GetPlayerInfo().partnernum);
                    }
                }
            }

            panelPlayers[seatnum].StopCountDown();

        }

        public void PutPartnerAnimPlay(int seatnum, RedCostButton targetRedCostButton, Partner partner, int coinnum)
        {
            // Money is not changed here. Each coin that starts flying calls OnOneCoinFlyAnimStart,
            // which adjusts the cached money, while the second animation shows the whole -coinnum
            // at once.
            Anim_PutPartner anim = new Anim_PutPartner(this, panelPlayers[seatnum],
                                                                                        targetRedCostButton.transform,
                                                                                        partner.gameObject,
                                                                                        coinnum);
            anim.eventPutPartnerAnimFinish = OnPutPartnerAnimFinish;
            anim.eventOneCoinFlyAnimStart = OnOneCoinFlyAnimStart;
            anim.Play();

            Anim_PanelPlayerScore anim_PanelPlayerScore = new Anim_PanelPlayerScore(this, panelPlayers[seatnum], -coinnum);
            anim_PanelPlayerScore.Play();
        }

        public void OnOneCoinFlyAnimStart(PanelPlayer panelPlayer, int score)
        {
            int seatnum = panelPlayer.GetPlayerInfoData().seatnum;
            // The cached money changes by score on each coin event, and both the seat panel and
            // the self panel show the new total.
            players[seatnum].UpdatePlayerCoinNew(score);
            panelPlayers[seatnum].SetPlayerCoinNum(players[seatnum].GetPlayerInfo().money);
            if (MNL_MainGame.userself_seatnum == seatnum)
            {
                panelPlayerSelf.SetPlayerCoinNum(players[seatnum].GetPlayerInfo().money);
            }

            
        }

        public void OnCalculateOneCoinFlyAnimStart(PanelPlayer panelPlayer, int score)
        {
            // During round-end scoring, coin events after a reset are dropped so a stale animation
            // cannot change money.
            if(isGameCalculating == false)
            {
                return;
            }

            OnOneCoinFlyAnimStart(panelPlayer, score);
        }

        public void OnPutPartnerAnimFinish(Partner partner, RedCostButton redCostButton)
        {
            Debug.Log("OnPutPartnerAnimFinish called");
            // The partner is seated only once the animation ends, and only when both references
            // are set.
            if (partner != null && redCostButton != null)
            {
                partner.stayOnRedCostButton(redCostButton, true, true);
            }
        }

        /// <summary>
        /// 处理服务器发回的指定用户开始掷骰子的消息
        /// </summary>
        public void OnRecvRockDiceStart(int[] nums)
        {
            // 重置座位号
            current_seatnum = -1;

            //掷骰子动画
            StartDicesRock(nums);

            // The navigator and hint panels close as soon as dice are rolled, because no seat is
            // acting.
            panelNavigatorMoveShip.Dismiss();
            panelGameActionHint.Dismiss();
        }

        /// <summary>
        /// 开始骰子动画
        /// </summary>
        /// <param name="dicenums">Dicenums.</param>
        public void StartDicesRock(int[] dicenums)
        {
            // A null or empty dice array plays nothing, so no result event follows and no ship
            // moves.
            if (dicenums == null || dicenums.Length <= 0)
            {
                return;
            }

            // The dice show receives each ship's current goods id along with the numbers. Its
            // result event, subscribed in InitDicesRock, leads to OnDicesRockResult and then
            // StartShipMove.
            dicesRock.showDicesRock(GetSelectGoodsIDs(),dicenums);
        }

        /// <summary>
        /// 处理服务器发回的指定用户开始船只移动的消息
        /// </summary>
        void OnDicesRockResult(int[] nums)
        {
            // The same coroutine moves ships for dice results and for navigator steps.
            StartCoroutine(StartShipMove(nums));
        }

        /// <summary>
        /// 处理骰子动画之后的船只移动动画
        /// </summary>
        /// <param name="diceNums">Dice nums.</param>
        IEnumerator StartShipMove(int[] diceNums)
        {
            // diceNums[i] moves ship i; docked ships are skipped. With dice {3, 5, 1} ship 0 moves
            // 3 and ship 2 moves 1. Nothing moves while gameScenceFine is false, and all moves are
            // issued before the first yield.
            if (diceNums != null && diceNums.Length > 0)
            {
                for (int i = 0; i < ships.Length; i++)
                {
                    if (ships[i].isShipArrivedPort() == false && gameScenceFine == true)
                    {
                        ships[i].nextMove(diceNums[i]);
                    }
                }
            }

            yield return null;
        }

        /// <summary>
        /// 处理服务器发回的指定用户开始领航员移动船只消息
        /// </summary>
        public void OnNavigatorMoveShipStart(int seatnum, int positionflag, int timeout)
        {
            // 设置座位号
            current_seatnum = seatnum;

            if (seatnum >= MNL_MainGame.players.Length || seatnum < 0 || positionflag < 0)
            {
                return;
            }

            if (MNL_MainGame.userself_seatnum == seatnum)
            {
                // A snapshot of every ship's current channel is passed to the panel alongside the
                // ships.
                int[] channels = new int[ships.Length];
                int navigatorType = PanelNavigatorMoveShip.TYPE_NAVIGATOR_SMALL;
                for (int i = 0; i < ships.Length; i++)
                {
                    channels[i] = ships[i].GetCurrentChannel();
                }

                if (positionflag == 0)
                {
                    navigatorType = PanelNavigatorMoveShip.TYPE_NAVIGATOR_SMALL;   // 全体玩家领航员提供的方式
                }
                else
                {
                    navigatorType = PanelNavigatorMoveShip.TYPE_NAVIGATOR_BIG;   // 领航员玩家提供的方式
                }

                // The panel type depends only on whether positionflag is 0.
                panelNavigatorMoveShip.Show(ships, channels, navigatorType, timeout);
            }
            else
            {
                //显示动作提示
                panelGameActionHint.ShowAction(players[seatnum].nickname, "正在执行领航员动作", timeout);
                panelNavigatorMoveShip.Dismiss();
            }

            PanelPlayerStartCountDown(seatnum, timeout);
        }

        /// <summary>
        /// 处理服务器发回的用户结束领航员移动船只的消息
        /// </summary>
        public void OnNavigatorMoveShipComplete(int seatnum, int[] steps)
        {
            // 重置座位号
            current_seatnum = -1;

            if (seatnum >= MNL_MainGame.players.Length || seatnum < 0)
            {
                return;
            }

            if (MNL_MainGame.userself_seatnum == seatnum)
            {
                panelNavigatorMoveShip.Dismiss();
            }
            else
            {
                panelGameActionHint.Dismiss();
            }

            // Navigator steps use the same per-ship rule as dice, so docked ships ignore their
            // entries.
            StartCoroutine(StartShipMove(steps));

            panelPlayers[seatnum].StopCountDown();
        }

        void ResetNewGameRound()
        {
            // Clearing this first makes any running scoring coroutine stop at its next check and
            // blocks its pending coin callbacks.
            isGameCalculating = false;

            //初始化保存领航员信息
            bidDirector_seatnum = 0;
            bidDirector_price = 0;

            //设置船到初始状态，包括颜色，位置，是否到达码头等
            if (ships != null && ships.Length == 3)
            {
                // Ships are reset only when exactly three are configured.
                for (int i = 0; i < ships.Length; i++)
                {               
                    ships[i].ResetShip();
                }                
            }

            if (players != null && players.Length > 0)
            {
                for (int i = 0; i < players.Length; i++)
                {
                    // Empty seats are null in the players array and are skipped.
                    if (players[i] != null) players[i].ResetPlayer();
                }
            }

            if (redCostButtons != null && redCostButtons.Length > 0)
            {
                for (int i = 0; i < redCostButtons.Length; i++)
                {
                    redCostButtons[i].ResetRedCostButton();
                }
            }

            if (ports != null && ports.Length > 0)
            {
                for (int i = 0; i < ports.Length; i++)
                {
                    // Ports go back to their initial state through Init, not through a separate
                    // reset call.
                    ports[i].Init();
                }
            }

            if (panelPlayers != null && panelPlayers.Length > 0)
            {
                for (int i = 0; i < panelPlayers.Length; i++)
                {
                    // Every countdown stops, including countdowns on hidden seat panels.
                    panelPlayers[i].StopCountDown();
                }
            }

            panelGameActionHint.Dismiss();

            panelSkipPutPartner.Dismiss();

            // A dice roll still in progress is stopped, so its result event does not move the
            // freshly reset ships.
            dicesRock.ForceStopDicesRock();
        }

        void OnShipArrivedPort(Ship ship)
        {
            // While the scene is not ready, an arrival raises no price. GameRestore re-derives the
            // rises from the snapshot instead.
            if(gameScenceFine == false)
            {
                return;
            }

            // The rise uses the id of the goods the arriving ship carries.
            panelMarketStockPrice.StockPriceRise(ship.GetGoods().id);
        }

        /// <summary>
        /// A ship reaching the wreck has no client-side effect here.
        /// </summary>
        void OnShipArrivedWreck(Ship ship)
        {
            
        }

        /// <summary>
        /// 处理服务器发回的海盗开始登船消息
        /// </summary>
        /// <param name="seatnum">Seatnum.</param>
        public void OnRecvPirateStartBoard(int seatnum, int position, int timeout)
        {
            // 设置座位号
            current_seatnum = seatnum;

            if (seatnum >= MNL_MainGame.players.Length || seatnum < 0)
            {
                return;
            }

            if (MNL_MainGame.userself_seatnum == seatnum)
            {
                //清空临时数据
                boardlist.Clear();
                // Boarding candidates are ships in the pirate channel that still have a free
                // partner spot.
                foreach (Ship ship in ships)
                {
                    if (ship.GetCurrentChannel() == Ship.CHANNEL_PIRATE && !ship.isPartnersFull())
                    {
                        boardlist.Add(ship);
                    }
                }

                // With no candidate, a message appears and after two seconds the client reports
                // boarding complete with target -1 and no boarding, on the user's behalf.
                if (boardlist == null || boardlist.Count <= 0)
                {
                    CommonFunc.ShowMessage("船只已满。");
                    StartCoroutine(PirateUnableBoard(position));
                }
                else
                {
                    // The panel gets the pirate's position so its choice can be sent back together
                    // with it.
                    panelPirateBoardAction.Show(position, boardlist, timeout);
                }
            }
            else
            {
                //显示动作提示
                panelGameActionHint.ShowAction(players[seatnum].nickname, "正在执行海盗动作", timeout);
                panelPirateBoardAction.Dismiss();
            }

            PanelPlayerStartCountDown(seatnum, timeout);            
        }

        IEnumerator PirateUnableBoard(int position)
        {
            // The two-second delay lets the message stay visible before the automatic reply.
            yield return new WaitForSeconds(2);

            // The -1 target and false flag tell the server no ship was boarded. The server's
            // completion message then arrives through OnRecvPirateBoardComplete.
            NetManager.Instance().netSendMsg.manila.Send_PirateBoardComplete(position, -1, false);
        }

        /// <summary>
        /// 处理服务器发回的海盗结束登船消息
        /// </summary>
        /// <param name="seatnum">Seatnum.</param>
        public void OnRecvPirateBoardComplete(int seatnum, int position, int toposition, bool isboarding)
        {
            // 重置座位号
            current_seatnum = -1;

            if (seatnum >= MNL_MainGame.players.Length || seatnum < 0)
            {
                return;
            }

            if (MNL_MainGame.userself_seatnum == seatnum)
            {
                panelPirateBoardAction.Dismiss();

                //拿走所有船的保护
                for (int i = 0; i < ships.Length; i++)
                {
                    // After the local pirate's turn, partners can no longer be placed on any ship.
                    ships[i].SetStayOnShipEnable(false);
                }
            }
            else
            {
                panelGameActionHint.Dismiss();
            }

            //执行登船动作
            if (isboarding)
            {
                RedCostButton fromRedCostButton = null;
                RedCostButton toRedCostButton = null;

                // The partner comes from the pirate's own button at position. The target button is
                // marked as holding it before the animation, and OnPirateBoardAnimFinish completes
                // the move.
                Partner partner = null;
                //更换hold状态
                if (redCostButtons[position] != null)
                {
                    fromRedCostButton = redCostButtons[position];
                    partner = fromRedCostButton.GetPartner();                    
                }

                if (redCostButtons[toposition] != null)
                {
                    toRedCostButton = redCostButtons[toposition];
                }
                toRedCostButton.SetPartnerStayOn(partner, true);

                //执行登船动作
                PirateBoardAnimPlay(partner, toRedCostButton);

                // The boarding sound plays for every client, not only the acting one.
                AudioManager_Manila.Instance.PlayExfSound("sound_pirate_board_ship");                
            }
            else
            {
                //海盗驾船失败的情况下，海盗1驾船，海盗2在船上则转移到海盗1座位上。
                if (position == 3)
                {
                    // The partner is removed from Pirate2 before it is put on Pirate1, so it never
                    // sits on both buttons.
                    Partner partner = pirates.redCostButton_Pirate2.GetPartner();
                    if (pirates.redCostButton_Pirate1.HasPartnerStayOn() == false &&
                        pirates.redCostButton_Pirate2.HasPartnerStayOn() == true &&
                        partner != null)
                    {
                        partner.stayOnRedCostButton(pirates.redCostButton_Pirate2, false);
                        partner.stayOnRedCostButton(pirates.redCostButton_Pirate1, true);
                    }
                }
            }

            panelPlayers[seatnum].StopCountDown();
        }

        public void PirateBoardAnimPlay(Partner partner, RedCostButton toRedCostButton)
        {
            // The animation carries the partner and target button; its finish callback receives
            // the source and target buttons.
            Anim_PirateBoard anim = new Anim_PirateBoard(partner, toRedCostButton);
            anim.eventPirateBoardAnimFinish = OnPirateBoardAnimFinish;
            anim.Play();
        }

        public void OnPirateBoardAnimFinish(Partner partner, RedCostButton fromRedCostButton, RedCostButton toRedCostButton)
        {
            if (partner != null && fromRedCostButton != null && toRedCostButton != null)
            {
                // Detaching before attaching keeps the partner registered on a single button.
                partner.stayOnRedCostButton(fromRedCostButton, false);                
                partner.stayOnRedCostButton(toRedCostButton, true);
            }
        }

        /// <summary>
        /// 处理服务器发回的海盗开始抢劫消息
        /// </summary>
        /// <param name="seatnum">Seatnum.</param>
        public void OnRecvPirateStartRobbery(int seatnum, int position, int timeout)
        {
            // 设置座位号
            current_seatnum = seatnum;

            if (seatnum >= MNL_MainGame.players.Length || seatnum < 0)
            {
                return;
            }

            if (MNL_MainGame.userself_seatnum != seatnum)
            {
                //显示动作提示
                panelGameActionHint.ShowAction(players[seatnum].nickname, "正在执行海盗动作", timeout);
                panelPirateRobberyAction.Dismiss();
            }
            else
            {
                //清空临时数据
                boardlist.Clear();
                // Unlike boarding, robbery candidates include every ship in the pirate channel,
                // even full ones.
                foreach (Ship ship in ships)
                {
                    if (ship.GetCurrentChannel() == Ship.CHANNEL_PIRATE)
                    {
                        boardlist.Add(ship);
                    }
                }

                // With no candidate ship, no panel opens and no automatic reply is sent.
                if (boardlist != null && boardlist.Count > 0)
                {
                    panelPirateRobberyAction.Show(boardlist, timeout);

                }
            }

            PanelPlayerStartCountDown(seatnum, timeout);

            // The robbery sound plays on every client when the action starts.
            AudioManager_Manila.Instance.PlayExfSound("sound_pirate_rob_ship");
        }

        /// <summary>
        /// 处理服务器发回的海盗结束抢劫消息
        /// </summary>
        /// <param name="seatnum">Seatnum.</param>
        public void OnRecvPirateRobberyComplete(int seatnum, Dictionary<string, bool> dictionary)
        {
            // 重置座位号
            current_seatnum = -1;

            if (seatnum >= MNL_MainGame.players.Length || seatnum < 0 || dictionary == null)
            {
                return;
            }

            // Keys are ship indices as strings; true sends the ship to port and false to the
            // wreck. {"0": true, "2": false} docks ship 0 and wrecks ship 2. Both become
            // unprotected and marked robbed, and PartnerScoreAnimPlay reads that mark.
            foreach (string key in dictionary.Keys)
            {
                if (dictionary[key] == true)
                {
                    ships[int.Parse(key)].moveToPort();
                }
                else
                {
                    ships[int.Parse(key)].moveToWreck();
                }

                //驶离港口去抢劫，拿走所有船的保护
                ships[int.Parse(key)].SetStayOnShipEnable(false);
                //抢劫过的船失去保护
                ships[int.Parse(key)].SetShipPirateRobbery(true);
            }
           
            if (MNL_MainGame.userself_seatnum != seatnum)
            {
                panelGameActionHint.Dismiss();
            }
            else
            {
                panelPirateRobberyAction.Dismiss();
            }

            panelPlayers[seatnum].StopCountDown();
        }

        /// <summary>
        /// 处理服务器发回的单局游戏结束消息
        /// </summary>
        /// <param name="list">List.</param>
        public void OnRecvGameRoundOver(List<PlayerScore> list)
        {
            // 重置座位号
            current_seatnum = -1;
            // The scoring delay stays 0 when every ship is already docked, and becomes 3 seconds
            // when any ship still has to sail.
            float timeout = 0;

            //全部航海
            if (ships != null)
            {
                for (int i = 0; i < ships.Length; i++)
                {
                    // Undocked ships in the pirate channel finish in port and all other undocked
                    // ships are wrecked.
                    if (ships[i].isShipArrivedPort() == false)
                    {
                        if (ships[i].GetCurrentChannel() == Ship.CHANNEL_PIRATE)
                        {
                            ships[i].moveToPort();
                        }
                        else
                        {
                            ships[i].moveToWreck();
                        }

                        timeout = 3.0f;
                    }
                }
            }

            //分数动画
            if (list != null)
            {
                // Without a score list only the settlement hint is shown, and no scoring animation
                // runs.
                StartCoroutine(CalculatePlayerScore(list, timeout));                
            }
            else
            {
                //显示动作提示
                panelGameActionHint.Show(string.Format("游戏正在结算，请稍侯..."), ACTION_TIMEOUT);
            }
        }

        public IEnumerator CalculatePlayerScore(List<PlayerScore> list, float animationTimeout)
        {
            // The flag is set before the wait, so a reset during the ship animation already stops
            // the scoring that follows.
            isGameCalculating = true;

            yield return new WaitForSeconds(animationTimeout);

            // The scoring runs as its own coroutine, so the hint below appears right after the
            // wait without waiting for scoring.
            StartCoroutine(PartnerScoreAnimPlay(list));
            
            //显示动作提示
            panelGameActionHint.Show(string.Format("游戏正在结算，请稍侯..."), ACTION_TIMEOUT);
        }

        /// <summary>
        /// 仆从得分动画
        /// </summary>
        /// <returns></returns>
        public IEnumerator PartnerScoreAnimPlay(List<PlayerScore> list)
        {
            //海盗成功抢劫，货物金币归于护卫的仆从
            foreach (Ship ship in ships)
            {
                // A robbed ship's goods value goes to the partners on buttons 2 and 3. For
                // example, value 24 with both occupied gives 12 each. Integer division drops a
                // remainder: 25 also gives 12 each.
                if (ship.isShipPirateRobbery() == true)
                {
                    //计算海盗抢劫船得的股票分数
                    int totalCoinnum = ship.GetGoods().GetCoinnum();
                    List<Partner> partnerList = new List<Partner>();
                    // Buttons 2 and 3 are checked for every robbed ship, whichever ship was
                    // robbed.
                    for (int i = 2; i <= 3; i++)
                    {
                        RedCostButton redCostButton = redCostButtons[i];
                        //目标红色花费按钮上有仆从，货物价值归以船长和船副
                        if (redCostButton.GetPartner() != null)
                        {
                            partnerList.Add(redCostButton.GetPartner());
                        }
                    }

                    if (partnerList.Count == 0)
                    {
                        continue;
                    }

                    int partnerWinCoinnum = totalCoinnum / partnerList.Count;
                    foreach (Partner partner in partnerList)
                    {
                        if (isGameCalculating == false)
                        {
                            yield break;
                        }
                        ScoreAnimPlay(partner.playerSeatnum, partner.GetRedCostButton(), partnerWinCoinnum);
                    }
                    // A two-second pause follows each robbed ship that had at least one partner.
                    yield return new WaitForSeconds(2.0f);
                }
            }

            //船舶带货物到达港口
            for (int i = 4; i <= 6; i++)
            {

                // Buttons 4 to 6 map to ports 0 to 2. Empty ports and ports without an arrived
                // ship are skipped.
                Port port = ports[i - 4];
                if (port == null || port.isShipArrived() == false)
                {
                    continue;
                }

                Ship ship = port.GetArrivedShip();
                // A robbed ship was already paid in the first stage and is skipped here.
                if (ship.isShipPirateRobbery() == true)
                {
                    continue;
                }

                Goods goods = ship.GetGoods();
                int totalCoinnum = goods.GetCoinnum();
                // This local array holds the goods' own buttons and hides the field of the same
                // name inside this loop.
                RedCostButton[] redCostButtons = goods.GetRedCostButtons();

                List<Partner> partnerList = new List<Partner>();
                foreach (RedCostButton redCostButton in redCostButtons)
                {
                    //目标红色花费按钮上有仆从，货物价值归以船长和船副
                    if (redCostButton.HasPartnerStayOn())
                    {
                        partnerList.Add(redCostButton.GetPartner());
                    }
                }

                if (partnerList.Count == 0)
                {
                    continue;
                }

                // Goods worth 18 with three occupied buttons give 6 to each partner. The partners
                // are animated 0.2 seconds apart.
                int partnerWinCoinnum = totalCoinnum / partnerList.Count;
                foreach (Partner partner in partnerList)
                {
                    if (isGameCalculating == false)
                    {
                        yield break;
                    }
                    ScoreAnimPlay(partner.playerSeatnum, partner.GetRedCostButton(), partnerWinCoinnum);
                    yield return new WaitForSeconds(0.2f);
                }
                yield return new WaitForSeconds(2.0f);

            }


            //船舶失去保护，仆从得分。
            for (var i = 4; i <= 9; i++)
            {
                // Buttons 4 to 9 are paired with ports 0 to 5. An occupied button whose port
                // reports an arrival pays its own GetCoinnum to the partner's seat.
                RedCostButton redCostButton = redCostButtons[i];
                if (redCostButton.HasPartnerStayOn() && ports[i - 4].isShipArrived())
                {

                    int seatnum = redCostButton.GetPartner().playerSeatnum;
                    int partnerWinCoinnum = redCostButton.GetCoinnum();
                    
                    if (isGameCalculating == false)
                    {
                        yield break;
                    }

                    ScoreAnimPlay(seatnum, redCostButton, partnerWinCoinnum);
                    yield return new WaitForSeconds(2.0f);
                }
            }

            //保险公司得分(扣分)
            RedCostButton redButtonInsurance = redCostButtons[10];
            // The insurance holder loses the sum of GetCoinnum from buttons 7 to 9 whose ports 3
            // to 5 report an arrival. Buttons 7 and 9 worth 6 and 8 give -14.
            if (redButtonInsurance != null && redButtonInsurance.HasPartnerStayOn())
            {
                int totalCoinnum = 0;
                int seatnum = redButtonInsurance.GetPartner().playerSeatnum;

                //扣除损失
                for (var i = 7; i <= 9; i++)
                {
                    if (ports[i - 4].isShipArrived())
                    {
                        RedCostButton targetRedCostButton = redCostButtons[i];
                        totalCoinnum += targetRedCostButton.GetCoinnum();
                    }
                }

                if (isGameCalculating == false)
                {
                    yield break;
                }

                ScoreAnimPlay(seatnum, redButtonInsurance, -totalCoinnum);
                yield return new WaitForSeconds(2.0f);
            }

            //市场价格得分
            int[] stockPrices = panelMarketStockPrice.GetStockPrice();
            // The first price at or above 30 plays the stock animation, waits 10 seconds, shows
            // the result and ends the loop. If no price reaches 30, this coroutine never opens the
            // result panel.
            foreach (int price in stockPrices)
            {
                if (price >= 30)
                {
                    if (isGameCalculating == false)
                    {
                        yield break;
                    }

                    Anim_StockCalculate anim = new Anim_StockCalculate(this);
                    anim.PlayStockAnim();
                    yield return new WaitForSeconds(10);

                    //好了, 投资人信息panel直接出来
                    ShowGameOverResult();
                    break;
                }
            }
        }

        public void ScoreAnimPlay(int seatnum, RedCostButton targetRedCostButton, int coinnum)
        {
            //仅显示动画，并不实际更新分数。
            if (coinnum >= 0)
            {
                // A gain uses the partner-score animation, whose per-step callbacks adjust money
                // only while isGameCalculating is true.
                Anim_PartnerScore animPartnerScore = new Anim_PartnerScore(this, panelPlayers[seatnum], targetRedCostButton.transform, Math.Abs(coinnum));
                animPartnerScore.eventPartnerScoreAnimFinish = OnCalculatePartnerScoreAnimFinish;
                animPartnerScore.eventPartnerOneScoreAnimFinish = OnCalculatePartnerOneScoreAnimFinish;
                animPartnerScore.Play();
            }
            else
            {                
                // A loss reuses the coin-fly animation without a partner object. Its per-coin
                // callback adjusts money, and a second animation shows the negative total at once.
                Anim_PutPartner anim_PutPartner = new Anim_PutPartner(this, panelPlayers[seatnum], targetRedCostButton.transform, null, Math.Abs(coinnum));
                anim_PutPartner.eventOneCoinFlyAnimStart = OnCalculateOneCoinFlyAnimStart;
                anim_PutPartner.Play();

                Anim_PanelPlayerScore anim_PanelPlayerScore = new Anim_PanelPlayerScore(this, panelPlayers[seatnum], coinnum);
                anim_PanelPlayerScore.Play();
            }
        }        

        public void OnPartnerOneScoreAnimFinish(PanelPlayer panelPlayer, int score)
        {           
            int seatnum = panelPlayer.GetPlayerInfoData().seatnum;
            // Each step adds score to the cached money, then both the seat panel and, for the
            // local seat, the self panel are refreshed.
            players[seatnum].UpdatePlayerCoinNew(score);
            panelPlayers[seatnum].SetPlayerCoinNum(players[seatnum].GetPlayerInfo().money);
            if (seatnum == userself_seatnum)
            {
                panelPlayerSelf.SetPlayerCoinNum(players[seatnum].GetPlayerInfo().money);
            }
        }

        public void OnCalculatePartnerOneScoreAnimFinish(PanelPlayer panelPlayer, int score)
        {
            // Scoring steps that arrive after ResetNewGameRound are dropped.
            if (isGameCalculating == false)
            {
                return;
            }

            OnPartnerOneScoreAnimFinish(panelPlayer, score);            
        }

        public void OnPartnerScoreAnimFinish(PanelPlayer panelPlayer, int score)
        {            
            // Shows the total floating score on the panel once the coin steps have finished.
            Anim_PanelPlayerScore anim = new Anim_PanelPlayerScore(this, panelPlayer, score);
            anim.Play();
        }

        public void OnCalculatePartnerScoreAnimFinish(PanelPlayer panelPlayer, int score)
        {
            // The final popup is skipped when scoring was cancelled by a reset.
            if (isGameCalculating == false)
            {
                return;
            }

            OnPartnerScoreAnimFinish(panelPlayer, score);            
        }

        /// <summary>
        /// Stored by OnRecvGameOver and shown by ShowGameOverResult, either at once or after the
        /// stock stage of PartnerScoreAnimPlay.
        /// </summary>
        List<MNL_GameOverData> gameOverResult;

        /// <summary>
        /// 处理服务器发回的游戏结束消息
        /// </summary>
        /// <param name="list">List.</param>
        public void OnRecvGameOver(List<MNL_GameOverData> list)
        {
            // 重置座位号
            current_seatnum = -1;

            gameOverResult = list;
            // The result is shown at once only when the first entry's iscomplete is false.
            // Otherwise it is kept for the scoring coroutine to show.
            if (list != null && list.Count > 0 && list[0] != null && list[0].iscomplete == false)
            {
                ShowGameOverResult();
            }

        }

        //显示结算窗口。
        public void ShowGameOverResult()
        {
            // With result data the panel opens. Without data, a watcher gets a message and leaves
            // the room, while a seated user only has the panels reset.
            if (gameOverResult != null && gameOverResult.Count > 0)
            {
                panelGameOver.Show(gameOverResult);
            }
            else if (userself_seatnum < 0)
            {
                CommonFunc.ShowMessage("游戏结束！");
                Btn_BackGame();
            }

            panelPlayerSelf.ResetPanel();
            panelGameActionHint.Dismiss();

            //游戏结束的音效
            AudioManager_Manila.Instance.StopBackgroundMusic();
        }

        /// <summary>
        /// 处理服务器发回的股票抵押贷款结束消息
        /// </summary>
        /// <param name="infodata">Infodata.</param>
        public void OnRecvLoanComplete(PlayerInfoData infodata)
        {
            // 重置座位号
            current_seatnum = -1;

            if (infodata == null)
            {
                return;
            }

            //更新股票数量
            int amount = 0;
            // Loan counts are matched by stock flag, and the player's loannum becomes the running
            // sum of the matched counts. Received loans of 1 and 2 on two held stocks give a total
            // of 3.
            foreach (StockData stock in players[infodata.seatnum].GetPlayerInfo().stocks)
            {
                foreach (StockData recvStock in infodata.stocks)
                {
                    if (stock.flag == recvStock.flag)
                    {
                        stock.loannum = recvStock.loannum;
                        amount += recvStock.loannum;
                        players[infodata.seatnum].GetPlayerInfo().loannum = amount;
                    }
                }
            }

            //更新货币数量
            players[infodata.seatnum].GetPlayerInfo().money = infodata.money;

            // Money is overwritten with the server's value rather than adjusted by a difference.
            panelPlayers[infodata.seatnum].SetPlayerCoinNum(infodata.money);
            panelPlayers[infodata.seatnum].UpdateStockNumIcon(players[infodata.seatnum].GetPlayerInfo().stocks);

            //自己股票变化
            if (infodata.seatnum == userself_seatnum)
            {
                // Only the local user's loan result raises the event, before the self panel is
                // refreshed.
                eventStockLoanComplete(temp_loan_type);
                panelPlayerSelf.SetPlayerCoinNum(infodata.money);
                panelPlayerSelf.UpdateUserStockNumIcon(players[infodata.seatnum].GetPlayerInfo().stocks);
            }

        }

        #endregion

        #region 提供玩家和自己数据

        /// <summary>
        /// 供外部获取，本玩家和其他玩家信息数据
        /// </summary>
        /// <returns>The players.</returns>
        public static MNL_Player[] GetPlayers()
        {
            // Returns the shared array itself. It is null before the first player list and has
            // null entries for empty seats.
            return players;
        }

        /// <summary>
        /// 提供外部获取，本玩家信息数据
        /// </summary>
        /// <returns>The player.</returns>
        public static MNL_Player GetPlayer()
        {
            // Returns null while there is no player array or the local user has no seat in the 0
            // to array-length range.
            if(players != null && userself_seatnum < players.Length && userself_seatnum >= 0)
            {
                return players[userself_seatnum];
            }
            else
            {
                return null;
            }
        }

        public static int GetUserselfSeatnum()
        {
            return userself_seatnum;
        }

        #endregion

        #region function tool

        /// <summary>
        /// Each entry is the goods id of the ship at the same index, or 0 when that ship carries
        /// nothing. The result is null when no ships are configured.
        /// </summary>
        int[] GetSelectGoodsIDs()
        {
            if (ships != null && ships.Length > 0)
            {
                int[] tmp = new int[ships.Length];
                for(int i = 0; i < ships.Length; i++)
                {
                    if(ships[i].GetGoods() != null)
                    {
                        tmp[i] = ships[i].GetGoods().id;
                    }
                    else
                    {
                        tmp[i] = 0;
                    }                    
                }
                return tmp;
            }
            return null;
        }

        #endregion

        #region 服务器数据恢复过程
        /// <summary>
        /// Only a snapshot whose userid matches the local user starts a restore.
        /// </summary>
        public void OnRecvDataSyn(GameAllData data)
        {
            if (data != null)
            {
                if (data.userid == NetManager.Instance().userData.userid)
                {
                    StartCoroutine(GameRestore(data));
                }
            }
        }

        /// <summary>
        /// The restore stops all coroutines on this object, resets the round and rebuilds players.
        /// It then restores prices, goods, partners and ship positions in that order, and finally
        /// replays the current action as a synthetic server message.
        /// </summary>
        public IEnumerator GameRestore(GameAllData data)
        {
            if (data != null)
            {
                if (data.player != null)
                {
                    Debug.Log("GameRestore data.player.userid:" + data.player.userid);
                    Debug.Log("data.player -- isonline:" + data.player.isonline + " isready:" + data.player.isready
                        + " seatnum:" + data.player.seatnum + " userid:" + data.player.userid);
                }

                Debug.Log("data.gameinfo -- " + " harborMaster:" + data.gameinfo.harborMaster + " positions:" + data.gameinfo.positions.Count
                    + " ships:" + data.gameinfo.ships.Count + " stocks:" + data.gameinfo.stocks.Count);

                Debug.Log("data.playerlist.Count:" + data.playerlist.Count);

                Debug.Log("data.action:" + data.action);
                
                //停止前后场景使用的所有协程
                StopAllCoroutines();

                //执行恢复
                ResetNewGameRound();

                //恢复玩家信息数据
                InitPlayerInfoData(data.playerlist);

                //恢复股票市场价格，修改为根据船的货物和第一阶段船的位置恢复
                Debug.Log("恢复股票市场价格");
                InitMarketStockData(data.gameinfo.stocks);
                // Before round-over, each ship whose saved step is beyond Ship.CHANNEL_PIRATE adds
                // one StockPriceRise for its goods flag to the loaded prices.
                if(data.action < MsgCode_Manila.CODE_GAME_ROUND_OVER)
                {
                    for(int i = 0; i < ships.Length; i++)
                    {
                        if(data.gameinfo.ships != null)
                        {
                            if(i < data.gameinfo.ships.Count)
                            {
                                if(data.gameinfo.ships[i] != null)
                                {
                                    int step = data.gameinfo.ships[i].step;
                                    if(step > Ship.CHANNEL_PIRATE)
                                    {
                                        panelMarketStockPrice.StockPriceRise(data.gameinfo.ships[i].goods.flag);
                                    }
                                }
                                
                            }
                        }
                    }
                }                

                //根据履历条件恢复船的货物
                Debug.Log("恢复船的货物");
                // The goods flag indexes this object's goods array; the local variable holds only
                // the snapshot goods.
                for (int i = 0; i < ships.Length; i++)
                {
                    if (data.gameinfo.ships != null && i < data.gameinfo.ships.Count && data.gameinfo.ships[i] != null)
                    {
                        GameInfo.GameInfo_Goods goods = data.gameinfo.ships[i].goods;
                        if (goods != null)
                        {
                            ships[i].CarryGoods(this.goods[goods.flag]);
                        }                          
                    }
                }

                //恢复花费按钮上的仆从
                Debug.Log("恢复仆从位置");
                // A position with seat -1 is empty. Any other position takes a free partner of
                // that seat and places it on the button with the position's flag.
                for (int i = 0; i < data.gameinfo.positions.Count; i++)
                {
                    //根据恢复数据设置仆从位置
                    int seatnum = data.gameinfo.positions[i].seatnum;
                    if (seatnum > -1)
                    {
                        int redCostflag = data.gameinfo.positions[i].flag;
                        RedCostButton redCostButton = redCostButtons[redCostflag];
                        players[seatnum].GetFreePartner(redCostflag).stayOnRedCostButton(redCostButton, true);
                    }
                }

                //根据履历条件恢复船的最终位置
                Debug.Log("恢复船的位置");
                // Ship positions are restored after goods and partners, so each ship is placed
                // with its cargo and crew already set.
                for (int i = 0; i < ships.Length; i++)
                {
                    if (data.gameinfo.ships != null && i < data.gameinfo.ships.Count && data.gameinfo.ships[i] != null)
                    {
                        ships[i].RestoreScence(data.gameinfo.ships[i]);
                    }                        
                }

                //根据履历条件进行相应动作
                Debug.Log("恢复玩家执行动作");
                // The message body starts with the acting seat and a timeout clamped to at least
                // 0. Per-action fields are added below; for a buy-stock start the body holds
                // seatnum, timeout and stocks.
                JsonData js = new JsonData();
                if (data.player != null)
                {
                    js["seatnum"] = data.player.seatnum;
                }

                if (data.timeout >= 0)
                {
                    js["timeout"] = data.timeout;
                }
                else
                {
                    js["timeout"] = 0;
                }

                switch (data.action)
                {
                    // The init action replaces the body completely, so seatnum and timeout are not
                    // sent with it.
                    case MsgCode_Manila.CODE_INIT_PLAYER_DATA:
                        js = JsonMapper.ToObject(JsonMapper.ToJson(new InitGameData { playerlist = data.playerlist, stocks = data.gameinfo.stocks }));
                        break;
                    case MsgCode_Manila.CODE_BID_DIRECTOR_PLAYER_START:
                    case MsgCode_Manila.CODE_BID_DIRECTOR_PLAYER_FINISH:
                    case MsgCode_Manila.CODE_BID_DIRECTOR_COMPLETE:
                        if (data.gameinfo.harborMaster != null)
                        {
                            // Restoring during bidding also refills the leader fields that
                            // OnRecvBidDirectorPlayerStart shows in its hint.
                            bidDirector_seatnum = data.gameinfo.harborMaster.seatnum;
                            bidDirector_price = data.gameinfo.harborMaster.price;
                            js["price"] = data.gameinfo.harborMaster.price;
                        }                        
                        break;
                    case MsgCode_Manila.CODE_BUY_STOCK_START:
                        if (data.gameinfo.stocks != null)
                        {
                            js["stocks"] = JsonMapper.ToObject(JsonMapper.ToJson(data.gameinfo.stocks));
                        }
                        break;
                    case MsgCode_Manila.CODE_FORWARD_START:
                    case MsgCode_Manila.CODE_PIRATE_START_BOARD:
                    case MsgCode_Manila.CODE_PIRATE_START_ROBBERY:
                        js["position"] = data.position;
                        break;
                    case MsgCode_Manila.CODE_GAME_ROUND_OVER:
                        // The round-over action receives an empty body.
                        js = new JsonData();
                        break;
                    case MsgCode_Manila.CODE_FORWARD_COMPLETE:
                        break;
                    case MsgCode_Manila.CODE_PIRATE_BOARD_COMPLETE:
                        break;
                    case MsgCode_Manila.CODE_PIRATE_ROBBERY_COMPLETE:
                        break;
                }

                //显示领航员标志
                if(data.action > MsgCode_Manila.CODE_BID_DIRECTOR_COMPLETE) {
                    // For actions after the director is chosen, the director icon is restored from
                    // harborMaster on the seat panel and, for the local seat, on the self panel.
                    panelPlayers[data.gameinfo.harborMaster.seatnum].ShowDirectorIcon(true);
                    //更新自己玩家的信息
                    if (MNL_MainGame.userself_seatnum == data.gameinfo.harborMaster.seatnum)
                    {
                        panelPlayerSelf.ShowDirectorIcon(true);
                    }
                }                

                //开启游戏场景
                gameScenceFine = true;

                //推送到游戏相应处理模块
                MessageBaseBean param = new MessageBaseBean();
                // gameScenceFine is already true here, so ship moves and price rises caused by the
                // replayed message take effect.
                param.code = data.action;
                param.body = JsonMapper.ToJson(js);
                // The synthetic message goes through the normal receive path, so the matching
                // OnRecv handler rebuilds the panels and countdown.
                NetManager.Instance().netRecvMsg.manila.RecvMessageInGame(param);

            }

            yield return null;
        }

        #endregion

        #region 礼物系统
        /// <summary>
        /// The avatar index is used as a seat in the players array, and the dialog opens for that
        /// player's user id.
        /// </summary>
        public void Click_Avatar(int index)
        {
            AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
            GameObject objCanvas = GameObject.Find("Canvas");
            if (objCanvas == null)
                return;

            Transform trans = objCanvas.transform.Find("ImageGift").transform;

            GiftDlg giftDlg = trans.GetComponent<GiftDlg>();
            if (giftDlg != null)
            {
                giftDlg.ShowDialogGift(players[index].GetPlayerInfo().userid);
            }

            //发送查询礼物列表消息。
            WebSendMessage.Instance().SendGetGiftListService();
        }

        public void PlayManilaGiftAnim(ReceiveGiftData receiveGiftData)
        {
            Transform transSendUser = null;
            Transform transReceiveUser = null;

            Transform panel_players = GameObject.Find("Canvas/PlayerInfo").transform;
            if (panel_players != null)
            {
                // Sender and receiver are found by comparing user ids with each seat panel's
                // player data. Panels without data are skipped.
                for (int i = 0; i < panel_players.childCount; i++)
                {
                    Transform oneTransform = panel_players.GetChild(i);
                    PanelPlayer panelPlayer = oneTransform.GetComponent<PanelPlayer>();
                    if (panelPlayer.GetPlayerInfoData() != null)
                    {
                        if (panelPlayer.GetPlayerInfoData().userid == receiveGiftData.userid)
                        {
                            transSendUser = oneTransform;
                        }

                        if (panelPlayer.GetPlayerInfoData().userid == receiveGiftData.targetuserid)
                        {
                            transReceiveUser = oneTransform;
                        }
                    }
                }
            }

            //观战者的场景
            if (transSendUser == null)
            {
                // A sender without a seat panel animates from the watch position.
                transSendUser = GameObject.Find("Canvas/WatchPosition").transform;
            }

            // No animation plays when the receiver has no seat panel.
            if (transSendUser != null && transReceiveUser != null)
            {
                GiftAnimUtil.Instance().PlayReceiveGiftAnim(transSendUser.position, transReceiveUser.position, receiveGiftData.giftid);
            }
        }

        #endregion

        #region 掉线
        public void OnRecvFlushRoomPlayers()
        {
            foreach (RoomMemberData data in NetManager.Instance().userData.roomMemberDataList)
            {
                // Only the offline icons follow the refreshed member list; other seats keep their
                // countdown length.
                panelPlayers[data.seatNum].transform.Find("IconOffline").gameObject.SetActive(data.offLine);

                //较正当前玩家倒计时时长
                if(data.seatNum == current_seatnum && data.offLine == false)
                {
                    // When the acting seat is back online, its countdown total is reset to the
                    // online timeout. An offline acting seat keeps its current total.
                    panelPlayers[data.seatNum].actionTotalTime = GetPlayerActionTimeout(data.seatNum);
                }
            }


        }

        public static int GetPlayerActionTimeout(int seatnum)
        {
            // An offline seat gets 10 seconds and an online one ACTION_TIMEOUT. A seat with no
            // room member falls through to ACTION_TIMEOUT as well.
            foreach (RoomMemberData data in NetManager.Instance().userData.roomMemberDataList)
            {
                if (seatnum == data.seatNum)
                {
                    if (data.offLine == true)
                    {
                        return ACTION_TIMEOUT_OFFLINE;
                    }
                    else
                    {
                        return ACTION_TIMEOUT;
                    }                    
                }
            }

            return ACTION_TIMEOUT;
        }

        public void PanelPlayerStartCountDown(int seatnum, int timeout)
        {
            foreach (PanelPlayer panelPlayer in panelPlayers)
            {
                // Panels without player data are skipped, so empty seats keep whatever countdown
                // state they had.
                if (panelPlayer != null && panelPlayer.GetPlayerInfoData() != null)
                {
                    if (panelPlayer.GetPlayerInfoData().seatnum == seatnum)
                    {
                        panelPlayer.StartCountDown(timeout);
                    }
                    else
                    {
                        panelPlayer.StopCountDown();
                    }
                }
            }
        }

        #endregion
    }
}
