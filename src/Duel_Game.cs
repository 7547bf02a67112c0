/*
 * Runs the client side of a two-player card duel in a Unity scene. Network callbacks arrive
 * through INetRecvMsgDuelCallback and update the two Duel_PlayerInfo slots and the shared table
 * data, then start panels, countdowns and animations. Slot 0 holds the local seated player, or the
 * first room member for a spectator, and slot 1 holds the opponent. The id-based lookups resolve
 * to one of those two slots. Many handlers end by calling
 * Duel_AnimationManager.FinishToContinueMessage, either directly or from an animation's finish
 * callback, so the next queued step can run. A reconnect clears the table and rebuilds all state
 * from a restore snapshot.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class Duel_Game : MonoBehaviour, INetRecvMsgDuelCallback
{
    /// <summary>
    /// Static, so it outlives the scene unless OnDestroy clears it. A leftover value would point at
    /// a component that has already been destroyed.
    /// </summary>
    private static Duel_Game instance = null;

    /// <summary>
    /// Static and read by InitPlayerInfo, Click_Avatar, SendAdmitGameDefeat and
    /// SelectedDevelopCardStart. It must be set before this scene's Awake runs, and Btn_BackRoom
    /// sets it back to ONLINE when the player leaves.
    /// </summary>
    public static Duel_RunMode runMode = Duel_RunMode.ONLINE;

    public Duel_PanelPlayerInfo panelPlayerOpponentInfo;
    public Duel_PanelPlayerInfo panelPlayerSelfInfo;

    public Duel_PanelSelectWonderCard panelSelectWonderCard;

    public Duel_PanelLeftConflict panelLeftConflict;               // 战争的火焰
    public Duel_PanelRightDevelop panelRightDevelop;               // 发展科技卡牌面板

    public Duel_PanelBuildDevelopCard panelBuildDevelopCard;       // 选择建造科技卡牌
    public Duel_PanelSelectNewEraPlayerStart panelSelectNewEraPlayerStart; //选择先手玩家

    public Duel_PanelSeeOrBuildEraCards panelSeeOrBuildEraCards;   //弃牌堆和建立对手手牌的时代卡牌
    public Duel_PanelGameOver panelGameOver;                       // 游戏结束界面

    public Duel_PanelSeeOrBuildWonderCard panelSeeOrBuildWonderCard;   //查看或建立玩家的奇观卡面板
    public Duel_PanelGameActionHint panelGameActionHint;           // 游戏行为提示

    public Duel_PanelAdmitGameDefeat panelAdmitGameDefeat;         //认输

    public Duel_PanelBuildEraCard panelBuildEraCard;               //建造时代卡面板

    public Duel_AnimPanelCalculate animPanelCalculate;             // 结算滚动动画面板

    public Duel_AnimPanelBuildWonderFinish animPanelBuildWonderFinish;   //建造奇观后的背景动画面板

    /// <summary>
    /// Screen anchors for gift and card-destruction animations. transformWatch is the start point
    /// for gifts sent by someone who is not seated at the table.
    /// </summary>
    public Transform transformSelf;
    public Transform transformOppo;
    public Transform transformWatch;

    /// <summary>
    /// InitPlayerInfo toggles these three buttons to match the viewer's role: replay, seated member
    /// or spectator.
    /// </summary>
    public Transform transformBtnBack;
    public Transform transformDefeat;
    public Transform transformBtnAbandon;
    /// <summary>
    /// Index 0 is always the local side and index 1 the other side. GetSelfPlayerInfo and
    /// GetOppoPlayerInfo return these fixed slots, and the id lookups compare against the playerId
    /// stored in each slot.
    /// </summary>
    public Duel_PlayerInfo[] playerInfoArray = new Duel_PlayerInfo[2];

    /// <summary>
    /// Static and shared by every era-card lookup, so it survives a scene reload. InitTableData and
    /// OnRecvGameStart clear it, and a restore fills it with table, built and abandoned card
    /// objects.
    /// </summary>
    public static List<Duel_TableEraCard> tableEraCardList = new List<Duel_TableEraCard>();

    /// <summary>
    /// Entries are overwritten with -1 as wonders are taken. Indexes 0–3 form the first selection
    /// group and 4–7 the second.
    /// </summary>
    private List<int> wonderList;                        // 7张奇观卡

    private int selfID;                                  // 自己的ID
    /// <summary>
    /// The player whose action is pending. It decides whether table cards become clickable again
    /// when a panel closes.
    /// </summary>
    private int currentPlayerID;                         // 当前玩家的ID

    public Duel_TableGameData tableGameData = new Duel_TableGameData();  //桌面数据

    /// <summary>
    /// Static default, replaced by the room's timeOut in InitPlayerInfo.
    /// </summary>
    public static int ACTION_TIMEOUT = 45;              //玩家时间默认是45秒

    /// <summary>
    /// Returned by GetPlayerActionTimeout instead of ACTION_TIMEOUT when the acting member is
    /// marked offline.
    /// </summary>
    public static int ACTION_TIMEOUT_OFFLINE = 10;      //玩家离线时间

    /// <summary>
    /// Cleared when the app is paused and set back to true once a restore snapshot has been
    /// applied.
    /// </summary>
    public static bool gameScenceFine = false;

    /// <summary>
    /// Instance must run before the two init calls, because InitPlayerInfo and later handlers rely
    /// on the cached singleton and on the serialized panel references being present.
    /// </summary>
    private void Awake()
    {
        Instance();
        Application.runInBackground = true;
        InitPlayerInfo();
        InitTableData();
    }

    /// <summary>
    /// Looks up the GameObject named "Game" only while no instance is cached. It returns null when
    /// no such object exists, for example after the scene has unloaded.
    /// </summary>
    public static Duel_Game Instance()
    {
        if (null == instance && GameObject.Find("Game") != null)
        {
            instance = GameObject.Find("Game").GetComponent<Duel_Game>();
        }
        return instance;
    }

    /// <summary>
    /// Searches the scene by path on every call and does no caching. A missing object makes the
    /// chained GetComponent throw.
    /// </summary>
    public SpriteManager GetSpriteManager()
    {
        return GameObject.Find("Game/SpriteManager").GetComponent<SpriteManager>();
    }

    // 在游戏销毁的时候设置实例为空,  便于下次游戏场景的时候重新构建
    void OnDestroy()
    {
        Debug.Log("Duel_Game Destroy !!!!!!!!!");
        instance = null;
    }
    
    private void Music()
    {
        //播背景音乐
        Duel_AudioManager.Instance.PlayLongSound("Sound_GameStart");
    }

    public void Start()
    {
        // Music is started by name after one second. Renaming the private method silently stops
        // the background track.
        Invoke("Music", 1.0f);
    }

    void OnApplicationPause(bool isPause)
    {
        // Pausing marks the scene as not in sync, and resuming asks the server for a restore
        // snapshot. That snapshot comes back through OnRecvGameDataSyn, which rebuilds the table.
        Debug.Log(" $$$$$ 游戏继续运行 $$$$ 游戏继续运行 $$$$ 游戏继续运行 $$$$ -- isPause:" + isPause);

        // 发送恢复数据请求
        if (!isPause)
        {
            Debug.Log(" $$$$$ 发送恢复数据请求 $$$$ 发送恢复数据请求 $$$$ 发送恢复数据请求 $$$$");
            NetSendMsgDuel netSendMsg = new NetSendMsgDuel();
            netSendMsg.Send_RequestRecover();
        }
        else
        {
            Debug.Log(" $$$$$ 游戏继续暂停 $$$$ 游戏继续暂停 $$$$ 游戏继续暂停 $$$$ -- isPause:" + isPause);
            gameScenceFine = false;
        }

    }

    // 初始化玩家信息
    public void InitPlayerInfo()
    {
        // The room's timeout replaces the static default when room data exists, so every later
        // countdown uses the room's setting.
        RoomData curRoomData = NetManager.Instance().userData.curRoomData;
        if(curRoomData!=null){
            ACTION_TIMEOUT = curRoomData.timeOut;
        }
        selfID = NetManager.Instance().userData.userid;
        // Decides whether the local user is one of the seated members or only a spectator. That
        // choice controls how the two slots are filled.
        bool selfIsPlayingMember = false;
        foreach (RoomMemberData roomMember in NetManager.Instance().userData.roomMemberDataList)
        {
            if (roomMember.userid == NetManager.Instance().userData.userid)
            {
                selfIsPlayingMember = true;
            }
        }

        playerInfoArray[0] = new Duel_PlayerInfo();
        playerInfoArray[1] = new Duel_PlayerInfo();

        // A replay whose room holds a single member is handled like an AI game, so the missing
        // opponent is filled in as the robot.
        if (selfIsPlayingMember)
        {
            // 人机对局的录像：房间里只有自己，对手是机器人
            switch (runMode == Duel_RunMode.PLAY_VEDIO && NetManager.Instance().userData.roomMemberDataList.Count == 1 ? Duel_RunMode.AI : runMode)
            {
                case Duel_RunMode.AI:
                    {
                        foreach (RoomMemberData roomMember in NetManager.Instance().userData.roomMemberDataList)
                        {
                            if (roomMember.userid == NetManager.Instance().userData.userid)
                            {
                                playerInfoArray[0].playerId = roomMember.userid;
                                playerInfoArray[0].nickname = roomMember.nickName;
                                playerInfoArray[0].avatarurl = roomMember.iconUrl;
                                playerInfoArray[0].InitData();
                            }
                        }

                        // The robot always gets playerId 0. Click_Avatar checks for that id to
                        // refuse gifts in AI games.
                        playerInfoArray[1].playerId = 0;
                        playerInfoArray[1].nickname = "机器人";
                        playerInfoArray[1].avatarurl = "http://cdn.game.example/avatar/robot_face.png";    //机器人头像
                        playerInfoArray[1].InitData();
                    }
                    break;
                case Duel_RunMode.ONLINE:
                    {
                        // Any member that is not the local user is written into slot 1. With more
                        // than two members, the last non-local member ends up there.
                        foreach (RoomMemberData roomMember in NetManager.Instance().userData.roomMemberDataList)
                        {
                            if (roomMember.userid == NetManager.Instance().userData.userid)
                            {
                                playerInfoArray[0].playerId = roomMember.userid;
                                playerInfoArray[0].nickname = roomMember.nickName;
                                playerInfoArray[0].avatarurl = roomMember.iconUrl;
                                playerInfoArray[0].InitData();
                            }
                            else
                            {
                                playerInfoArray[1].playerId = roomMember.userid;
                                playerInfoArray[1].nickname = roomMember.nickName;
                                playerInfoArray[1].avatarurl = roomMember.iconUrl;
                                playerInfoArray[1].InitData();
                            }
                        }
                    }
                    break;
                case Duel_RunMode.PLAY_VEDIO:
                    {
                        foreach (RoomMemberData roomMember in NetManager.Instance().userData.roomMemberDataList)
                        {
                            if (roomMember.userid == NetManager.Instance().userData.userid)
                            {
                                playerInfoArray[0].playerId = roomMember.userid;
                                playerInfoArray[0].nickname = roomMember.nickName;
                                playerInfoArray[0].avatarurl = roomMember.iconUrl;
                                playerInfoArray[0].InitData();
                            }
                            else
                            {
                                playerInfoArray[1].playerId = roomMember.userid;
                                playerInfoArray[1].nickname = roomMember.nickName;
                                playerInfoArray[1].avatarurl = roomMember.iconUrl;
                                playerInfoArray[1].InitData();
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        else
        {
            // Spectators see the members in room order, and only when exactly two are present.
            // Otherwise both slots keep their freshly constructed values.
            List<RoomMemberData> roomMember = NetManager.Instance().userData.roomMemberDataList;
            if (roomMember.Count == 2)
            {
                playerInfoArray[0].playerId = roomMember[0].userid;
                playerInfoArray[0].nickname = roomMember[0].nickName;
                playerInfoArray[0].avatarurl = roomMember[0].iconUrl;
                playerInfoArray[0].InitData();

                playerInfoArray[1].playerId = roomMember[1].userid;
                playerInfoArray[1].nickname = roomMember[1].nickName;
                playerInfoArray[1].avatarurl = roomMember[1].iconUrl;
                playerInfoArray[1].InitData();
            }
        }

        // A new or restored game starts with the war marker centred.
        tableGameData.conflictIndicator = 0;

        // The panels are found by slot id, so this loop has to run after both slot ids are
        // assigned.
        foreach (Duel_PlayerInfo playerInfo in playerInfoArray)
        {
            GetPanelPlayerInfoById(playerInfo.playerId).InitPanelInfo();
            GetPanelPlayerInfoById(playerInfo.playerId).UpdateAvatarIcon(playerInfo.avatarurl);
        }

        UserData userData = NetManager.Instance().userData;
        if (userData != null)
        {
            // A replay shows back and defeat but hides abandon. It returns early, so
            // OnRecvFlushRoomPlayers is not called in replay mode.
            if (runMode == Duel_RunMode.PLAY_VEDIO)
            {
                transformBtnBack.gameObject.SetActive(true);
                transformDefeat.gameObject.SetActive(true);
                transformBtnAbandon.gameObject.SetActive(false);
                return;
            }
            else if (userData.GetIndexOfRoomMemberDataByUserID(userData.userid) >= 0)
            {
                transformBtnBack.gameObject.SetActive(false);
                transformDefeat.gameObject.SetActive(true);
                transformBtnAbandon.gameObject.SetActive(true);
            }
            else
            {
                transformBtnBack.gameObject.SetActive(true);
                transformDefeat.gameObject.SetActive(false);
                transformBtnAbandon.gameObject.SetActive(false);
            }
        }


        // Copies each member's offline flag onto its panel right after the panels are initialised.
        OnRecvFlushRoomPlayers();
    }

    // 初始化桌面数据
    public void InitTableData()
    {
        // Resets the era to 0 and empties the shared static card list. A reconnect calls this
        // after InitPlayerInfo, before the table is rebuilt.
        tableGameData.earAge = 0;
        if (tableEraCardList != null)
        {
            tableEraCardList.Clear();
        }
    }

    // 获取桌面时代卡牌
    public Duel_TableEraCard GetTableEraCard(int cardNo)
    {
        // Linear search that returns the first table card whose data ID matches. Cards without
        // data are skipped, and null is returned when nothing matches.
        foreach (Duel_TableEraCard item in tableEraCardList)
        {
            if (item.eraCard != null && item.eraCard.GetCardData() != null && cardNo == item.eraCard.GetCardData().ID)
            {
                return item;
            }
        }
        return null;
    }

    //全局获取卡牌信息 
    public Duel_EraCard_Data GetCardInfo(int cardid)
    {
        // Thin wrapper so callers can look up card data through the game instance.
        return Duel_Create_EraCard.GetInstance().GetEraCardData(cardid);
    }

    #region 获取玩家信息
    // 获取自己的ID
    public int GetSelfID()
    {
        // The local user's id, taken from NetManager in InitPlayerInfo. It is compared against
        // playerIds to decide whether an action belongs to this client.
        return selfID;
    }

    // 获取对手的游戏玩家信息
    public Duel_PlayerInfo GetOppoPlayerInfo()
    {
        // Always slot 1, whatever ids the slots hold.
        return playerInfoArray[1];
    }

    // 获取自己的游戏玩家信息
    public Duel_PlayerInfo GetSelfPlayerInfo()
    {
        return playerInfoArray[0];
    }

    // 获取玩家信息列表
    public Duel_PlayerInfo[] GetPlayerInfos()
    {
        return playerInfoArray;
    }

    // 获取桌面数据
    public Duel_TableGameData GetTableGameData()
    {
        return tableGameData;
    }

    // 根据ID获取游戏玩家信息
    public Duel_PlayerInfo GetPlayerInfoById(int playerId)
    {
        // Returns null for an id that matches neither slot. Callers that dereference the result
        // assume the id is seated.
        if (playerId == playerInfoArray[0].playerId)
        {
            return playerInfoArray[0];
        }
        else if (playerId == playerInfoArray[1].playerId)
        {
            return playerInfoArray[1];
        }
        else
        {
            return null;
        }
    }

    // 根据ID获取游戏玩家对手信息
    public Duel_PlayerInfo GetOppoPlayerInfoById(int playerId)
    {
        // Unlike GetPlayerInfoById, any id that does not match slot 0 yields slot 0. An unknown id
        // therefore returns the local-side slot instead of null.
        if (playerId == playerInfoArray[0].playerId)
        {
            return playerInfoArray[1];
        }
        else
        {
            return playerInfoArray[0];
        }
    }

    // 根据ID获取面板玩家信息
    public Duel_PanelPlayerInfo GetPanelPlayerInfoById(int playerId)
    {
        // Maps a seated id to its panel. It returns null for unknown ids, which
        // OnRecvFlushRoomPlayers uses as its stop signal.
        if (playerId == playerInfoArray[0].playerId)
        {
            return panelPlayerSelfInfo;
        }
        else if (playerId == playerInfoArray[1].playerId)
        {
            return panelPlayerOpponentInfo;
        }
        else
        {
            return null;
        }
    }

    // 根据ID获取面板玩家对手信息
    public Duel_PanelPlayerInfo GetOppoPanelPlayerInfoById(int playerId)
    {
        // The mirror of GetPanelPlayerInfoById: slot 0's id gives the opponent panel and slot 1's
        // id gives the self panel.
        if (playerId == playerInfoArray[0].playerId)
        {
            return panelPlayerOpponentInfo;
        }
        else if (playerId == playerInfoArray[1].playerId)
        {
            return panelPlayerSelfInfo;
        }
        else
        {
            return null;
        }
    }
    #endregion

    //玩家建造卡牌后刷新玩家信息
    public void BuildCardToUpdatePlayerInfo(int playerId, int cardNo)
    {
        // Applies every effect of one built era card to the builder's data. The reward counts
        // below read earCards after AddEarCardInfo has run for this card. The method ends by
        // adding the card's conflict to forcePoint and calling MilitaryGoldByWarFlag. That call's
        // returned amounts are discarded, but it still clears any punishment slots the current
        // marker reaches.
        Duel_PlayerInfo playerInfo = GetPlayerInfoById(playerId);
        // The card data is used without a null check, so cardNo must be a known era card id.
        Duel_EraCard_Data worthCard = Duel_Create_EraCard.GetInstance().GetEraCardData(cardNo);

        //添加金币
        playerInfo.rGold += worthCard.worth.gold;
        playerInfo.score += worthCard.worth.score;
        //添加链条卡
        playerInfo.AddChainFlag(worthCard.worth.chainEraCardID);
        //添加三种资源
        playerInfo.AddResources(worthCard.worth.resources, GetOppoPlayerInfoById(playerId).resource);
        //添加随机资源
        playerInfo.AddFixedResources(worthCard.worth.oneResources);
        //临时资源增加
        playerInfo.AddTempResources(worthCard.worth.orResources);
        //添加科技图标
        playerInfo.AddScience(worthCard.worth.scienceID);
        //计算卡牌类奖励
        playerInfo.AddEarCardInfo(worthCard.type, worthCard.ID);

        //计算建造某种类型类型卡牌获得金币
        Duel_EraCard_Data.SameTypeReward sameTypeReward = worthCard.worth.reward;
        // With eachWinGold 2 and three owned cards of the named type, the builder gains 6 gold.
        // The WONDER branch runs only when earCards has no key for the type, and then counts built
        // wonders instead.
        if (sameTypeReward != null)
        {
            if (playerInfo.earCards.ContainsKey(sameTypeReward.elementType))
            {
                playerInfo.rGold += sameTypeReward.eachWinGold * playerInfo.earCards[sameTypeReward.elementType].Count;
            }
            else if (sameTypeReward.elementType == (int)Duel_EraCard_TYPE.WONDER)
            {
                int wondersCount = 0;
                // Counts only wonders marked isBuilt. Wonders that are held but not yet built earn
                // nothing.
                foreach (Duel_WonderCardBean item in playerInfo.wonders.Values)
                {
                    if (item.isBuilt)
                    {
                        wondersCount++;
                    }
                }
                playerInfo.rGold += sameTypeReward.eachWinGold * wondersCount;
            }
        }

        //计算建造某两种类型中数量最多类型的喜爱类型卡牌获得的金币
        Duel_EraCard_Data.AdvancedSameTypeReward advSameTypeReward = worthCard.worth.advReward;
        if (advSameTypeReward != null)
        {
            // Both players' cards across all listed types are summed. Example: eachWinGold 1, self
            // 3, opponent 4 gives the builder 4 gold. A tie pays on the builder's own count.
            int selfTypeCount = 0;                                     // 自己符合类型的卡牌数量
            int oppoTypeCount = 0;                                     // 对手符合类型的卡牌数量
            foreach (int type in advSameTypeReward.elementTypes)
            {
                if (playerInfo.earCards.ContainsKey(type))
                {
                    selfTypeCount += playerInfo.earCards[type].Count;
                }
                if (GetOppoPlayerInfoById(playerId).earCards.ContainsKey(type))
                {
                    oppoTypeCount += GetOppoPlayerInfoById(playerId).earCards[type].Count;
                }
            }
            // 按双方中符合类型卡牌较多的数量计算金币
            if (selfTypeCount >= oppoTypeCount)
            {
                playerInfo.rGold += advSameTypeReward.eachWinGold * selfTypeCount;
            }
            else
            {
                playerInfo.rGold += advSameTypeReward.eachWinGold * oppoTypeCount;
            }
        }

        //计算军事战火
        playerInfo.forcePoint += worthCard.worth.conflict;
        //计算军事战火带来的分数和金币处罚
        MilitaryGoldByWarFlag();
    }

    //玩家建造奇观后更新信息
    public void BuildWonderToUpdatePlayerInfo(int playerId, int wonderCardNo)
    {
        // Non-positive card numbers and negative player ids are ignored, so no gold, score or
        // conflict changes.
        if (wonderCardNo <= 0 || playerId < 0)
        {
            return;
        }
        Duel_WonderCard_Data wonderCardData = Duel_WonderCardHelper.GetInstance().GetWonderCardData(wonderCardNo);
        Duel_PlayerInfo playerInfo = GetPlayerInfoById(playerId);

        // The builder's gain and the opponent's loss are applied independently. The loss can
        // exceed what the opponent holds.
        playerInfo.rGold += wonderCardData.worth.gold;
        GetOppoPlayerInfoById(playerId).rGold -= wonderCardData.worth.oppoLoseGold;
        // Gold never goes below zero. An opponent with 2 gold facing a loss of 3 ends at 0, not
        // -1.
        if (GetOppoPlayerInfoById(playerId).rGold < 0)
        {
            GetOppoPlayerInfoById(playerId).rGold = 0;
        }
        // Wonder resources go into the temporary pool rather than the fixed resource counts.
        playerInfo.AddTempResources(wonderCardData.worth.orResources);

        playerInfo.score += wonderCardData.worth.score;
        //计算军事战火
        playerInfo.forcePoint += wonderCardData.worth.conflict;
    }

    // 更新战争的火焰和响应的资源数量(资源卡只有在建造时才会让军事战争前线移动）
    private void UpdateWarFireFlag(int playerId, int conflictIndicator, bool isEraCard)
    {
        // Callers pass only positive conflict. With zero or less nothing happens, and no continue
        // message is sent from here.
        if (conflictIndicator > 0)
        {
            // The old marker position is needed as the animation's start point, because
            // UpdateConflictIndicator moves it.
            int lastConflictIndicator = tableGameData.conflictIndicator;
            int currentConflictIndicator = tableGameData.UpdateConflictIndicator(playerId, conflictIndicator, isEraCard);
            // The marker can stay put, for example when it is already at a limit. In that case
            // there is nothing to animate and the queue is released at once.
            if (lastConflictIndicator != currentConflictIndicator)
            {
                // The callback is assigned before playback so the end of the war animation
                // releases the queued message.
                panelLeftConflict.eventAnimFinish = OnWarFireAnimFinish;
                // MilitaryGoldByWarFlag runs here, after the marker moved. It clears the reached
                // punishment slots and passes the amounts (index 0 = 2, index 1 = 5) to the
                // animation.
                panelLeftConflict.PlayWarFireAnimation(lastConflictIndicator, currentConflictIndicator, MilitaryGoldByWarFlag(), playerId);
            }
            else
                Duel_AnimationManager.Instance.FinishToContinueMessage();
        }
    }

    // 根据战争旗帜位置计算惩罚数值
    private int[] MilitaryGoldByWarFlag()
    {
        // Reads the marker position from tableGameData. Positive values punish slot 1 and negative
        // values punish slot 0. A slot still holding its marker value (2 or 5) is reset to 0 and
        // reported, so each threshold pays out at most once.
        int[] result = new int[2];
        // At 6 or more both slot-1 thresholds are checked, so a jump straight from 2 to 6 reports
        // 2 and 5 together.
        if (tableGameData.conflictIndicator >= 6)
        {
            if (playerInfoArray[1].militaryGoldPunishment[1] == 2)
            {
                playerInfoArray[1].militaryGoldPunishment[1] = 0;
                result[0] = 2;
            }
            if (playerInfoArray[1].militaryGoldPunishment[2] == 5)
            {
                playerInfoArray[1].militaryGoldPunishment[2] = 0;
                result[1] = 5;
            }
        }
        else if (tableGameData.conflictIndicator >= 3)
        {
            if (playerInfoArray[1].militaryGoldPunishment[1] == 2)
            {
                playerInfoArray[1].militaryGoldPunishment[1] = 0;
                result[0] = 2;
            }
        }
        else if (tableGameData.conflictIndicator <= -3 && tableGameData.conflictIndicator > -6)
        {
            if (playerInfoArray[0].militaryGoldPunishment[1] == 2)
            {
                playerInfoArray[0].militaryGoldPunishment[1] = 0;
                result[0] = 2;
            }
        }
        else if (tableGameData.conflictIndicator <= -6)
        {
            if (playerInfoArray[0].militaryGoldPunishment[1] == 2)
            {
                playerInfoArray[0].militaryGoldPunishment[1] = 0;
                result[0] = 2;
            }
            if (playerInfoArray[0].militaryGoldPunishment[2] == 5)
            {
                playerInfoArray[0].militaryGoldPunishment[2] = 0;
                result[1] = 5;
            }
        }

        // Values from -2 to 2 leave the result as {0, 0}.
        return result;
    }

    /// <summary>
    /// Finish callback for the war-marker animation. It releases the queued message that
    /// UpdateWarFireFlag held back.
    /// </summary>
    public void OnWarFireAnimFinish()
    {
        Duel_AnimationManager.Instance.FinishToContinueMessage();
    }

    // 获得新的科技动画
    public void PlayGainNewScienceAnimation(int playerId, int scienceID)
    {
        // Each call builds a new animation object. Its finish callback releases the message queue,
        // so the caller must not release it separately.
        Duel_PlayerInfo playerInfo = GetPlayerInfoById(playerId);
        Duel_PanelPlayerInfo panelPlayerInfo = GetPanelPlayerInfoById(playerId);
        Duel_AnimGainScience anim = new Duel_AnimGainScience(this, scienceID, panelPlayerInfo, playerInfo);
        anim.eventAnimFinish = OnGainNewScienceAnimFinish;
        anim.Play();
    }

    public void OnGainNewScienceAnimFinish()
    {
        Duel_AnimationManager.Instance.FinishToContinueMessage();
    }

    // 选择或未选择某个时代卡牌时刷新桌面上的时代卡牌
    public void RefreshTableEraCards(Duel_PlayerInfo info)
    {
        // The highlight depends on the given player's data. StartSelectedEraCard passes the local
        // player's info on both the local and the opponent's turn.
        for (int i = 0; i < tableEraCardList.Count; i++)
        {
            Duel_TableEraCard tableEraCard = tableEraCardList[i];
            if (tableEraCard != null)
            {
                tableEraCard.UpdateHighLightIcon(info);
            }
        }
    }

    // 设置时代卡牌是否可点击
    void SetTableEraCardClickedEnable(bool isClicked)
    {
        // The Unity object check skips null entries and destroyed cards, since destroyed
        // components compare as false.
        for (int i = 0; i < tableEraCardList.Count; i++)
        {
            Duel_TableEraCard tableEraCard = tableEraCardList[i];
            if (tableEraCard)
            {
                tableEraCard.SetClickEnable(isClicked);
            }
        }
    }

    public void UpdateTableEraCardStatePanelShowOrClose(bool isShow)
    {
        // While a panel is open, table cards cannot be clicked. When it closes, they become
        // clickable again only if the pending action belongs to the local player.
        if (isShow)
        {
            SetTableEraCardClickedEnable(false);
        }
        else
        {
            SetTableEraCardClickedEnable(currentPlayerID == selfID);
        }
    }

    // 设置是否建造奇观卡
    public void SetBuildWonder(bool isBuildWonder)
    {
        // Puts every table card into or out of wonder-foundation mode, then toggles the matching
        // hint and background.
        for (int i = 0; i < tableEraCardList.Count; i++)
        {
            Duel_TableEraCard tableEraCard = tableEraCardList[i];
            if (tableEraCard)
            {
                tableEraCard.SetBuildWonder(isBuildWonder);
            }
        }

        // Found by name on every call. A missing "Canvas" object throws here before either branch
        // runs.
        Transform transformCanvas = GameObject.Find("Canvas").transform;
        if (isBuildWonder)
        {
            panelGameActionHint.Show("请选择一张卡牌作为奇观的基石！");
            // Entering wonder mode also enables clicking, so a card can be picked as the
            // foundation.
            SetTableEraCardClickedEnable(isBuildWonder);
            transformCanvas.Find("BgBuildFoundationAction").gameObject.SetActive(true);
        }
        else
        {
            transformCanvas.Find("BgBuildFoundationAction").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 播放翻开卡牌动画
    /// </summary>
    public void AnimationTurnEraCards()
    {
        // Flips face-down cards that have become selectable. It is called after each action,
        // because removing a card can uncover others.
        foreach (Duel_TableEraCard item in tableEraCardList)
        {
            if (item != null && item.EnableSelected() && !item.IsDisplayFront())
            {
                Duel_AnimTurnEraCard anim = new Duel_AnimTurnEraCard(this, item);
                anim.Play();
            }
        }
    }

    /// <summary>
    /// 初始化游戏数据
    /// </summary>
    public void InitGameData(int[] wonders, int[] develops)
    {
        // A null wonder array keeps the previous wonderList, while the develop cards are always
        // passed on.
        if (wonders != null)
        {
            wonderList = new List<int>(wonders);
        }
        panelRightDevelop.InitCardInfo(develops);
    }

    //接收到奇观与成就可选择开始通知
    public void OnRecvInitGameData(int playerId, int[] wonders, int[] develops, int turn)
    {
        // Accepts 1 to 8 wonders and 1 to 5 develop cards. Anything else is logged and the whole
        // start is ignored.
        if (wonders == null || wonders.Length == 0 || wonders.Length > 8)
        {
            Debug.Log("初始化奇观卡数据不正确");
            return;
        }
        if (develops == null || develops.Length == 0 || develops.Length > 5)
        {
            Debug.Log("初始化成就卡数据不正确");
            return;
        }

        // Data is stored before the selection state is set, because SetSelectedWondersCardStart
        // hands wonderList to the panel.
        InitGameData(wonders, develops);
        SetSelectedWondersCardStart(playerId, turn);

        // The wonder-selection phase shows panel state 0. Era play later switches both panels to
        // state 1.
        panelPlayerSelfInfo.ShowPanelInfo(0);
        panelPlayerOpponentInfo.ShowPanelInfo(0);
    }

    //可选择的奇观已确定，玩家完成选择奇观通知
    public void OnRecvSelectWonderCardComplete(int playerId, int turn, int confirmId, int[] wonderNos)
    {
        // The countdown stops at once, while the visual update waits in PlayAnim.
        StopCountDownTime();
        //延迟显示跳转黄色处罚提示，避免动画未结束
        StartCoroutine(PlayAnim(playerId, turn, confirmId, wonderNos));     
    }

    //延迟显示跳转黄色处罚提示，避免动画未结束
    private IEnumerator PlayAnim(int playerId, int turn, int confirmId, int[] wonderNos)
    {
            // Turns 3 and -1 wait 0.8 seconds before the panel is told the selection finished.
            // Other turns continue in the same frame.
            if (turn == 3 || turn == -1)
            {
                yield return new WaitForSeconds(0.8f);
            }
            panelSelectWonderCard.SelectedWondersFinshed(playerId, turn, confirmId, wonderNos);
    }

    /// <summary>
    /// confirmId is the player who receives the chosen wonders, and playerId is the player who
    /// chooses next. Both the data and the panel are updated before wonderList is marked.
    /// </summary>
    public void PlayAnimSelectedWondersFishedUpdateInfo(int playerId, int turn, int confirmId, int[] wonderNos)
    {
        Duel_PanelPlayerInfo panelPlayerInfo = GetPanelPlayerInfoById(confirmId);
        Duel_PlayerInfo playerInfo = GetPlayerInfoById(confirmId);
        // 刷新相关奇观
        playerInfo.AddWonderCardsInfo(wonderNos);
        panelPlayerInfo.AddWondersCard(wonderNos);
        //计算卡牌是否全部选择完毕
        UpdateWonderCardsData(wonderList, wonderNos);

        // In AI mode the method returns after the data and panel updates. No next selection or
        // automatic pick starts from here.
        if (runMode == Duel_RunMode.AI) return;

        // Turn -1 ends wonder selection by closing the panel.
        if (turn == -1)
        {
            panelSelectWonderCard.Dismiss();
        }
        else
        {
            SetSelectedWondersCardStart(playerId, turn);
            // On turns 2 and 5, when the local player is next, the last remaining wonder of the
            // group is sent automatically. Turn 2 uses group 0–3 and turn 5 uses group 4–7.
            if (selfID == playerId)
            {
                if (turn == 2)
                {
                    Selected_EndWonderCard(0, turn);
                }
                else if (turn == 5)
                {
                    Selected_EndWonderCard(4, turn);
                }
            }
        }
    }

    // 选择最后一张奇观卡，用于启动判断是否可以结束第一轮选择的流程
    private void Selected_EndWonderCard(int startIndex, int turn)
    {
        // Takes four entries starting at startIndex, so wonderList needs at least startIndex + 4
        // entries. It sends the first one not yet marked -1. Example: {-1, -1, 12, -1} sends 12.
        // If all four are -1, nothing is sent.
        List<int> newWonders = wonderList.GetRange(startIndex, 4);
        foreach (int cardId in newWonders)
        {
            if (cardId != -1)
            {
                NetManager.Instance().netSendMsg.duel.Send_SelectWonderCardComplete(new int[] { cardId }, turn);
                return;
            }
        }
    }

    // 获取奇观卡牌中的位置下标
    public int GetWonderCardPositionIndex(int cardNo)
    {
        // The last matching index wins. Indexes 4–7 fold onto 0–3, so a card at index 5 returns 1.
        // An unknown card, or an empty or null list, returns -1.
        int index = -1;
        if (wonderList != null && wonderList.Count > 0)
        {
            for (int i = 0; i < wonderList.Count; i++)
            {
                if (cardNo == wonderList[i])
                {
                    index = i;
                }
            }
        }
        index = index > 3 ? index - 4 : index;
        return index;
    }

    // 设置选择奇观卡的状态
    private void SetSelectedWondersCardStart(int playerId, int turn)
    {
        // Turn -1 only closes the panel and leaves currentPlayerID and the countdown unchanged.
        if (turn == -1)
        {
            panelSelectWonderCard.Dismiss();
            return;
        }

        // The countdown starts for whichever player is choosing, and only the local player's panel
        // is made selectable.
        currentPlayerID = playerId;
        UpdateCountDownTime(playerId);
        panelSelectWonderCard.InitWonderCardsData(wonderList, turn);
        if (selfID == playerId)
        {
            panelSelectWonderCard.SetSelectedEnable(true);
            CommonFunc.ShowMessage("请开始选择奇观卡", 0);
        }
        else
        {
            panelSelectWonderCard.SetSelectedEnable(false);
            panelSelectWonderCard.UpdateTitleHint(GetPlayerInfoById(playerId).nickname + " 正在选择奇观卡！");
        }
    }

    // 更新奇观卡牌数据
    private void UpdateWonderCardsData(List<int> wonders, int[] selectedCard)
    {
        // Each selected id replaces its first match in the list with -1, in place. Example: list
        // {5, 8, 9} with selection {8} becomes {5, -1, 9}. An id not in the list changes nothing.
        if (selectedCard != null && selectedCard.Length > 0)
        {
            foreach (int id in selectedCard)
            {
                for (int i = 0; i < wonders.Count; i++)
                {
                    if (id == wonders[i])
                    {
                        wonders[i] = -1;
                        break;
                    }
                }
            }
        }
    }

    // 初始话游戏分发时代卡牌
    public void OnRecvGameStart(int playerId, int eraAge, int conflictIndicator, int[] eraData)
    {
        // Deals the first era. Empty data is rejected before the static card list is cleared.
        if (eraData == null || eraData.Length <= 0)
        {
            Debug.Log("初始时代卡牌信息错误");
            return;
        }
        // Clearing first means stale card objects from a previous game cannot be matched by
        // GetTableEraCard.
        tableEraCardList.Clear();

        List<Duel_TableEraCard> newEraTableCards;
        // This path handles era 1 only. Later eras arrive through OnRecvNewEraGameStart.
        if (eraAge == 1)
        {
            newEraTableCards = Duel_Create_EraCard.GetInstance().CreateEraCard_1(eraData);
            tableEraCardList.AddRange(newEraTableCards);
        }
        else
        {
            Debug.Log("游戏时代错误");
            return;
        }

        // The server's starting marker is stored before the conflict panel is drawn, so both
        // agree.
        tableGameData.conflictIndicator = conflictIndicator;
        panelLeftConflict.RefreshPanel(conflictIndicator);
        panelPlayerSelfInfo.ShowPanelInfo(1);
        panelPlayerOpponentInfo.ShowPanelInfo(1);

        // Card selection starts only after the dealing animation finishes, through
        // OnPlaceEraCardsFinishToSelectCard.
        Duel_AnimPlaceEraCards anim = new Duel_AnimPlaceEraCards(this, newEraTableCards, playerId);
        anim.eventAnimFinish = OnPlaceEraCardsFinishToSelectCard;
        anim.Play();
    }

    // 摆放时代卡牌动画完成事件
    public void OnPlaceEraCardsFinishToSelectCard(int playerId)
    {
        // Finish callback of the dealing animation when the starting player is already known.
        StartSelectedEraCard(playerId);
    }

    public void OnPlaceEraCardsFinishToSelectPlayer(int playerId)
    {
        // Finish callback of the dealing animation when the starting player must first be chosen.
        SetNewEraPlayerStart(playerId);
    }

    //建造时代卡牌完成
    public void OnBuildEraCardsFinish(int eraCardId, int playerId)
    {
        // Decides which follow-up releases the queue. Conflict takes priority over science, and a
        // card with neither releases it at once. Card, gold and resource display updates run in
        // every case.
        Duel_PlayerInfo playerInfo = GetPlayerInfoById(playerId);
        Duel_EraCard_Data eraCardData = Duel_Create_EraCard.GetInstance().GetEraCardData(eraCardId);
        if (eraCardData.worth.conflict > 0)
        {
            UpdateWarFireFlag(playerId, eraCardData.worth.conflict, true);
        }
        else if (eraCardData.worth.scienceID > 0)
        {
            // A count of exactly 1 plays the gain animation, which releases the queue itself. Any
            // other count releases the queue directly.
            if (playerInfo.ownScience[eraCardData.worth.scienceID] == 1)
            {
                PlayGainNewScienceAnimation(playerId, eraCardData.worth.scienceID);
            }
            else
            {
                //已经拥有此科技图标 -> 直接发送动画结束消息
                Duel_AnimationManager.Instance.FinishToContinueMessage();
            }
        }
        else
        {
            Duel_AnimationManager.Instance.FinishToContinueMessage();
        }
        // The card is added to the builder's panel regardless of which branch ran above.
        GetPanelPlayerInfoById(playerId).AddEraCard(eraCardId);
        // isFinish is false here, because one of the branches above already handles releasing the
        // queue.
        StartCoroutine(PlayGoldAndScoreAnim(eraCardId, playerId, false));
        Refresh_ResPanel();
    }

    // 建造奇观
    public void OnBuildWonderCardsFinish(int wonderCard, int playerId, int eraCard)
    {
        // Same pattern as OnBuildEraCardsFinish: positive conflict moves the war marker and
        // releases the queue after its animation, and otherwise the queue is released at once.
        Duel_PlayerInfo playerInfo = GetPlayerInfoById(playerId);
        Duel_PanelPlayerInfo panelPlayerInfo = GetPanelPlayerInfoById(playerId);

        Duel_WonderCard_Data wonderCardData = Duel_WonderCardHelper.GetInstance().GetWonderCardData(wonderCard);
        if (wonderCardData.worth.conflict > 0)
        {
            UpdateWarFireFlag(playerId, wonderCardData.worth.conflict, false);
        }
        else
        {
            Duel_AnimationManager.Instance.FinishToContinueMessage();
        }

        // 更新建造奇观卡牌数据
        if (playerInfo.wonders.ContainsKey(wonderCard))
        {
            // Only wonders the player actually holds are marked as built on the panel.
            panelPlayerInfo.BuildWonderFinished(playerInfo.wonders[wonderCard]);
        }

        // The gold and score animation starts after the data was applied and never releases the
        // queue itself.
        StartCoroutine(PlayGoldAndScoreAnim(wonderCard, playerId, false));
        Refresh_ResPanel();
    }

    //可以开始选择时代卡牌
    public void StartSelectedEraCard(int playerId)
    {
        // Records the acting player and restarts the countdown for them before deciding which side
        // may click.
        currentPlayerID = playerId;
        UpdateCountDownTime(playerId);
        // On the local turn, cards are highlighted for the local player, clicking is enabled and
        // the wonder-build panel allows building.
        if (selfID == playerId)
        {
            RefreshTableEraCards(GetPlayerInfoById(playerId));
            SetTableEraCardClickedEnable(true);
            SetBuildWonder(false);
            CommonFunc.ShowMessage("请开始选择卡牌", 0);
            panelSeeOrBuildWonderCard.SetIsBuildEnable(true);
            panelGameActionHint.Dismiss();
        }
        else
        {
            // On the opponent's turn, GetOppoPlayerInfoById with the opponent's id gives the local
            // player's data, so the highlight still reflects the local side.
            RefreshTableEraCards(GetOppoPlayerInfoById(playerId));
            SetTableEraCardClickedEnable(false);
            SetBuildWonder(false);
            panelGameActionHint.Show(GetPlayerInfoById(playerId).nickname + " 正在选择卡牌！");
            panelSeeOrBuildWonderCard.SetIsBuildEnable(false);
        }
    }

    // 初始化新时代分发卡牌
    public void OnRecvNewEraGameStart(int playerId, int eraAge, int startType, int[] eraData)
    {
        // Deals era 2 or 3. The new cards are appended to the existing list instead of replacing
        // it.
        if (eraData == null || eraData.Length <= 0)
        {
            Debug.Log("初始卡牌信息错误");
            return;
        }

        List<Duel_TableEraCard> newEraTableCards;
        // Any era other than 2 or 3 is logged and ignored, with nothing dealt.
        switch (eraAge)
        {
            case 2:
                {
                    newEraTableCards = Duel_Create_EraCard.GetInstance().CreateEraCard_2(eraData);
                    Duel_AudioManager.Instance.PlayLongSound("Sound_Age1To2");
                    break;
                }
            case 3:
                {
                    newEraTableCards = Duel_Create_EraCard.GetInstance().CreateEraCard_3(eraData);
                    Duel_AudioManager.Instance.PlayLongSound("Sound_Age2To3");
                    break;
                }
            default:
                Debug.Log("游戏时代错误");
                return;
        }

        // Earlier cards stay in the list, so lookups by card ID still find cards from previous
        // eras.
        tableEraCardList.AddRange(newEraTableCards);

        // Clicks stay off during the dealing animation. The finish callback re-enables them if the
        // turn is local.
        SetTableEraCardClickedEnable(false);
        panelPlayerSelfInfo.ShowPanelInfo(1);
        panelPlayerOpponentInfo.ShowPanelInfo(1);

        Duel_AnimPlaceEraCards anim = new Duel_AnimPlaceEraCards(this, newEraTableCards, playerId);
        // startType 0 goes straight to card selection and 1 first asks for the starting player.
        // Only these two values attach a continuation to the animation.
        if (startType == 0)
        {
            anim.eventAnimFinish = OnPlaceEraCardsFinishToSelectCard;
        }
        else if (startType == 1)
        {
            anim.eventAnimFinish = OnPlaceEraCardsFinishToSelectPlayer;
        }
        anim.Play();
    }

    // 设置轮流优先玩家
    private void SetNewEraPlayerStart(int playerId)
    {
        // Negative ids are rejected before any panel or countdown changes.
        if (playerId < 0)
        {
            Debug.Log("不存在此玩家！");
            return;
        }
        if (selfID == playerId)
        {
            panelSelectNewEraPlayerStart.Show();
            CommonFunc.ShowMessage("请选择先手玩家！", 0);
            panelGameActionHint.Dismiss();
        }
        else
        {
            panelGameActionHint.Show(GetPlayerInfoById(playerId).nickname + " 正在选择先手玩家！");
        }
        // The countdown runs for the choosing player whichever side that is.
        UpdateCountDownTime(playerId);
    }

    // 选择科技标签完成（自动选择不用发送通知）
    public void OnRecvSelectedDevelopCardComplete(int playerId, int cardNo)
    {
        // The countdown stops even when the card number is rejected below.
        StopCountDownTime();
        if (cardNo <= 0)
        {
            Debug.Log("建造成就卡ID错误");
            return;
        }
        Duel_PlayerInfo playerInfo = GetPlayerInfoById(playerId);

        // The card is recorded on the player before the resource panel refresh, so the refresh
        // shows it.
        playerInfo.AddDevelopCard(cardNo);
        Duel_PanelPlayerInfo panelPlayerInfo = GetPanelPlayerInfoById(playerId);
        panelPlayerInfo.Refresh_ResPanel(playerInfo);
        panelRightDevelop.BuildFinished(cardNo);
        panelBuildDevelopCard.Dismiss();
        Duel_AudioManager.Instance.PlayGameSound("Sound_GetDevelop");

        // 获得新的科技图标提示
        if (cardNo == 404)
        {
            // Card number 404 plays the science-gain animation with science ID 0. That animation's
            // finish releases the message queue.
            PlayGainNewScienceAnimation(playerId, 0);
        }

        SetTableEraCardClickedEnable(false);
        panelGameActionHint.Dismiss();
    }

    // 接收到开始选择下一轮先手玩家的通知
    public void OnRecvNewEraPlayerStartAction(int playerId)
    {
        // The choice panel closes and card selection starts for the chosen player.
        panelSelectNewEraPlayerStart.Dismiss();
        StartSelectedEraCard(playerId);
    }

    // 选择解除战火获得一张新的时代卡牌
    public void OnRecvBuildAbandonCardComplete(int playerId, int eraCard)
    {
        // Applies a build taken from the discard pile. Gold and score for both players are
        // snapshotted first, so the later animation can run from the old values.
        StopCountDownTime();
        panelSeeOrBuildEraCards.Dismiss();

        Duel_PlayerInfo playerInfo = GetPlayerInfoById(playerId);
        Duel_PlayerInfo oppoPlayerInfo = GetOppoPlayerInfoById(playerId);
        Duel_PanelPlayerInfo panelPlayerInfo = GetPanelPlayerInfoById(playerId);
        Duel_PanelPlayerInfo panelPlayerInfo_oppo = GetPanelPlayerInfoById(oppoPlayerInfo.playerId);
        panelPlayerInfo.SaveOldGoldAndScore(playerInfo);
        panelPlayerInfo_oppo.SaveOldGoldAndScore(oppoPlayerInfo);

        Debug.Log("玩家 " + playerId + " 建造弃牌堆里的卡牌完成 -- eraCard：" + eraCard);
        // If the card is not on the table, the queue is released directly so the game does not
        // stall waiting for an animation.
        if (GetTableEraCard(eraCard) != null)
        {
            // The true argument marks this as a build taken from the discard pile.
            // OnRecvSelectedCardComplete passes false for a normal build.
            GetTableEraCard(eraCard).BuildBy(playerId, true);
            Duel_AudioManager.Instance.PlayGameSound("Sound_CardBuy");

            Duel_AnimBuildEraCard anim = new Duel_AnimBuildEraCard(this, GetTableEraCard(eraCard), GetPanelPlayerInfoById(playerId), playerId);
            anim.eventAnimFinish = OnBuildEraCardsFinish;
            anim.Play();
        }
        else
            Duel_AnimationManager.Instance.FinishToContinueMessage();
        SetTableEraCardClickedEnable(false);
        panelGameActionHint.Dismiss();

        // Flipping and the discard-pile update run whether or not the card was found.
        AnimationTurnEraCards();
        // The built card leaves the local discard list that Btn_Abandon shows.
        AddOrRemoveInAbandonCards(eraCard, false);
    }

    public void OnRecvAbandonOppoHandCardComplete(int playerId, int oppoPlayerId, int cardNo, int cardType)
    {
        // cardNo -1 means nothing was destroyed. The method logs this, releases the queue and
        // returns before touching any data.
        panelSeeOrBuildEraCards.Dismiss();
        StopCountDownTime();
        if (cardNo == -1)
        {
            Debug.Log(GetPlayerInfoById(oppoPlayerId).nickname + "无此类型的卡牌!");
            Duel_AnimationManager.Instance.FinishToContinueMessage();
            return;
        }

        Vector3 fromPos;
        // The destruction animation starts at the avatar of the player who owned the card.
        if (oppoPlayerId == GetSelfPlayerInfo().playerId)
        {
            fromPos = transformSelf.position;
        }
        else
        {
            fromPos = transformOppo.position;
        }
        Duel_AnimDestroyCard.Instance().PlayDestroyCardAnim(cardNo, fromPos);

        // The removal is followed by break, because changing a List during foreach makes the next
        // iteration throw. Only the first matching card is removed.
        foreach (int earCardNoData in GetOppoPlayerInfoById(playerId).earCards[cardType])
        {
            if (earCardNoData == cardNo)
            {
                // 删除建造时代卡牌数据
                GetOppoPlayerInfoById(playerId).earCards[cardType].Remove(cardNo);
                break;
            }
        }
        // 删除资源
        GetOppoPlayerInfoById(playerId).RemoveResources(Duel_Create_EraCard.GetInstance().GetEraCardData(cardNo).worth.resources, GetOppoPlayerInfoById(playerId).resource, GetPlayerInfoById(playerId).resource);
        //更新信息
        GetPanelPlayerInfoById(oppoPlayerId).AbandonEraCard(cardNo, cardType);
        // The opponent's resources were reduced above using both players' resource sets. Both
        // panels now redraw, and the card is then added to the discard list.
        Refresh_ResPanel();
        AddOrRemoveInAbandonCards(cardNo, true);
        Duel_AudioManager.Instance.PlayGameSound("Sound_DestroyOppoCard");
    }

    /// <summary>
    /// Applies the active player's chosen action: build an era card, discard it for gold, or use it
    /// under a wonder. The countdown stops, the panel closes and gold and score are snapshotted for
    /// both sides before any change.
    /// </summary>
    public void OnRecvSelectedCardComplete(int playerId, int eraCard, int wonderCard, int actionType)
    {
        StopCountDownTime();
        panelBuildEraCard.Dismiss();

        Duel_PlayerInfo playerInfo = GetPlayerInfoById(playerId);
        Duel_PlayerInfo oppoPlayerInfo = GetOppoPlayerInfoById(playerId);
        Duel_PanelPlayerInfo panelPlayerInfo = GetPanelPlayerInfoById(playerId);
        Duel_PanelPlayerInfo panelPlayerInfo_oppo = GetPanelPlayerInfoById(oppoPlayerInfo.playerId);
        panelPlayerInfo.SaveOldGoldAndScore(playerInfo);     // 记录建造之前自己金币和分数数据，用于后面数据改变产生的动画
        panelPlayerInfo_oppo.SaveOldGoldAndScore(oppoPlayerInfo);//  记录建造之前对手金币和分数数据，用于后面数据改变产生的动画

        // An unknown actionType skips all three cases. The clean-up below still runs.
        switch (actionType)
        {
            case (int)Duel_SelectedCardType.BUILD_EARCARD: // 建造时代卡
                {
                    if (GetTableEraCard(eraCard) != null)
                    {
                        // The build animation's finish callback goes to OnBuildEraCardsFinish,
                        // which applies the follow-up effects and releases the queue.
                        GetTableEraCard(eraCard).BuildBy(playerId, false);
                        Duel_AudioManager.Instance.PlayGameSound("Sound_CardBuy");

                        Duel_AnimBuildEraCard anim = new Duel_AnimBuildEraCard(this, GetTableEraCard(eraCard), GetPanelPlayerInfoById(playerId), playerId);
                        anim.eventAnimFinish = OnBuildEraCardsFinish;
                        anim.Play();
                    }
                    else
                        Duel_AnimationManager.Instance.FinishToContinueMessage();
                    break;
                }
            case (int)Duel_SelectedCardType.ABANDON: // 弃牌
                {
                    if (GetTableEraCard(eraCard) != null)
                    {
                        // A discarded card releases the queue through PlayGoldAndScoreAnim with
                        // isFinish true, 1.5 seconds after the gold animation starts.
                        GetTableEraCard(eraCard).AbandonBy(playerId);
                        Duel_AudioManager.Instance.PlayGameSound("Sound_CardSell");

                        StartCoroutine(PlayGoldAndScoreAnim(eraCard, playerId, true));

                        Refresh_ResPanel();
                        // The discarded card joins the local discard list only when it was found
                        // on the table.
                        AddOrRemoveInAbandonCards(eraCard, true);
                    }
                    else
                        Duel_AnimationManager.Instance.FinishToContinueMessage();
                    break;
                }

            case (int)Duel_SelectedCardType.BUILD_WONDERCARD: // 建造奇观
                {
                    // Leaves foundation mode first, so the table is no longer waiting for a
                    // foundation pick.
                    SetBuildWonder(false);    // 取消建立奇观状态

                    Duel_AudioManager.Instance.PlayGameSound("Sound_BuildWonderSuccess");
                    // The wonder is recorded as built on the era card before the card is covered
                    // on the table.
                    Duel_WonderCardHelper.GetInstance().BuildBy(playerId, eraCard, wonderCard);
                    if (GetTableEraCard(eraCard) != null)
                    {
                        GetTableEraCard(eraCard).CoverBy(playerId);
                    }
                    // The wonder animation ends in OnBuildWonderCardsFinish, which applies
                    // conflict and releases the queue.
                    animPanelBuildWonderFinish.eventAnimFinish = OnBuildWonderCardsFinish;
                    animPanelBuildWonderFinish.Play(wonderCard, playerId, eraCard);
                    break;
                }
        }
        
        // Every action ends the local turn, so clicks are disabled until the next
        // StartSelectedEraCard.
        SetTableEraCardClickedEnable(false);
        panelGameActionHint.Dismiss();
        
        AnimationTurnEraCards();
    }

    // 玩家信息金币和科技分数刷新动画
    private IEnumerator PlayGoldAndScoreAnim(int cardNo, int playerId, bool isFinish)
    {
        // 刷新玩家信息
        Duel_PlayerInfo playerInfo = GetPlayerInfoById(playerId);
        // Animates both players at once, since one action can change the opponent's gold as well.
        // Only when isFinish is true does it release the queue after 1.5 seconds.
        Duel_PlayerInfo playerInfo_oppo = GetOppoPlayerInfoById(playerId);
        Duel_PanelPlayerInfo panelPlayerInfo = GetPanelPlayerInfoById(playerId);
        Duel_PanelPlayerInfo panelPlayerInfo_oppo = GetPanelPlayerInfoById(playerInfo_oppo.playerId);
        panelPlayerInfo.PlayGoldAndScoreAnim(playerInfo);
        panelPlayerInfo_oppo.PlayGoldAndScoreAnim(playerInfo_oppo);

        // The 1.5 second wait runs in every call, but it matters only when isFinish is set.
        yield return new WaitForSeconds(1.5f);
        if (isFinish)
        {
            Duel_AnimationManager.Instance.FinishToContinueMessage();
        }
    }

    // 刷新资源面板
    void Refresh_ResPanel()
    {
        // Redraws both resource panels from the fixed slots, independent of who acted.
        Duel_PlayerInfo playerInfo = GetSelfPlayerInfo();
        Duel_PlayerInfo oppoPlayerInfo = GetOppoPlayerInfo();
        panelPlayerSelfInfo.Refresh_ResPanel(playerInfo);
        panelPlayerOpponentInfo.Refresh_ResPanel(oppoPlayerInfo);
    }

    // 第一时代之后接收游戏开始（第二时代和第三时代调用）
    public void OnRecvGameTurnPlayer(int playerId)
    {
        // Same steps as OnRecvNewEraPlayerStartAction: close the choice panel and start selection.
        panelSelectNewEraPlayerStart.Dismiss();
        StartSelectedEraCard(playerId);
    }

    // 可以开始选择成就卡牌
    public void OnRecvSelectedDevelopCardStart(int playerId, int[] develop, int from)
    {
        // The countdown and currentPlayerID are set immediately, while the local card display is
        // delayed by the coroutine.
        currentPlayerID = playerId;
        UpdateCountDownTime(playerId);
        if (playerId == selfID)
        {
            panelGameActionHint.Dismiss();
            StartCoroutine(SelectedDevelopCardStart(develop, from));
        }
        else
        {
            panelGameActionHint.Show(GetPlayerInfoById(playerId).nickname + " 正在选择成就卡！");
        }
    }

    private IEnumerator SelectedDevelopCardStart(int[] develop, int from)
    {
        // Waits 2.5 seconds outside AI mode before showing the cards.
        if (runMode != Duel_RunMode.AI)
            yield return new WaitForSeconds(2.5f);

        // from 1 shows the five cards as they arrive. Any other value goes through the three-card
        // layout.
        if (from == 1)        // 战争失败选择成就
        {
            if (develop.Length != 5)
            {
                Debug.Log("成就卡信息不正确， length = " + develop.Length);
                yield return null;
            }

            panelBuildDevelopCard.ShowDevelopCard(develop, false);
        }
        else                 // 建造奇观完成选择成就
        {
            // The wonder-finish animation panel is closed before the cards are shown.
            animPanelBuildWonderFinish.Dismiss();

            if (develop.Length != 3)
            {
                Debug.Log("成就卡信息不正确， length = " + develop.Length);
                yield return null;
            }

            // Three cards are padded to five slots with -1 at both ends. Example: {11, 12, 13}
            // becomes {-1, 11, 12, 13, -1}.
            int[] tempDevelop = new int[5];
            for (int i = 0; i < tempDevelop.Length; i++)
            {
                if (i == 0)
                {
                    tempDevelop[i] = -1;    // 两侧留空白格子
                }
                else if (i == tempDevelop.Length - 1)
                {
                    tempDevelop[i] = -1;    // 两侧留空白格子
                }
                else
                {
                    tempDevelop[i] = develop[i - 1];
                }
            }
            panelBuildDevelopCard.ShowDevelopCard(tempDevelop, true);
        }
    }

    // 可以开始选择建造弃牌堆里的时代卡牌
    public void OnRecvBuildAbandonCardStart(int playerId, int[] abandonEra)
    {
        // Delegates to a coroutine so the prompt appears one second later.
        StartCoroutine(BuildAbandonCardStart(playerId, abandonEra));
    }

    private IEnumerator BuildAbandonCardStart(int playerId, int[] abandonEra)
    {
        // The one-second wait lets the preceding animation finish before the countdown and panels
        // change.
        yield return new WaitForSeconds(1);
        UpdateCountDownTime(playerId); 
        animPanelBuildWonderFinish.Dismiss();
        // An empty or null pile skips the choice. The local player replies -1 automatically, and
        // the other client just waits.
        if (abandonEra == null || abandonEra.Length <= 0)
        {
            // 玩家建造结束选择弃牌堆卡牌，弃牌堆没有卡牌
            if (playerId == selfID)
            {
                // Only the acting client sends the reply, so the server gets exactly one response.
                NetManager.Instance().netSendMsg.duel.Send_BuildAbandonCard(-1);
            }
        }
        else
        {
            // currentPlayerID is updated only when there are cards to choose from.
            currentPlayerID = playerId;
            if (playerId == selfID)
            {
                panelGameActionHint.Dismiss();
                panelSeeOrBuildEraCards.Show(abandonEra, Duel_PanelSeeOrBuildEraCards.SeeOrBuildType.BuildEraCard);
            }
            else
            {
                panelGameActionHint.Show(GetPlayerInfoById(playerId).nickname + "正在建造弃牌里面的卡牌！");
            }
        }
    }

    public void OnRecvAbandonOppoHandCardStart(int playerId, int oppoPlayerId, int[] eraCards, int abandonType)
    {
        StartCoroutine(AbandonOppoHandCardStart(playerId, oppoPlayerId, eraCards, abandonType));   
    }
    private IEnumerator AbandonOppoHandCardStart(int playerId, int oppoPlayerId, int[] eraCards, int abandonType)
    {
        // Same one-second wait and empty-list handling as BuildAbandonCardStart.
        yield return new WaitForSeconds(1);   
        UpdateCountDownTime(playerId);
        animPanelBuildWonderFinish.Dismiss();
        if (eraCards == null || eraCards.Length <= 0)
        {
            // 建造结束后选择摧毁对手手里的卡牌，其中一方手里没有
            if (playerId == selfID)
            {
                // -1 tells the server there is no card to destroy. The same -1 comes back to
                // OnRecvAbandonOppoHandCardComplete.
                NetManager.Instance().netSendMsg.duel.Send_AbandonOppoHandCard(oppoPlayerId, -1, abandonType);
            }
        }
        else
        {
            currentPlayerID = playerId;
            if (playerId == selfID)
            {
                panelGameActionHint.Dismiss();
                animPanelBuildWonderFinish.Dismiss();
                // The panel needs the target player and card type set after Show, so the pick can
                // be reported with both.
                panelSeeOrBuildEraCards.Show(eraCards, Duel_PanelSeeOrBuildEraCards.SeeOrBuildType.AbandonOppoCard);
                panelSeeOrBuildEraCards.SetAbandonCardType(oppoPlayerId, abandonType);
            }
            else
            {
                panelGameActionHint.Show(GetPlayerInfoById(playerId).nickname + " 正在选择摧毁对手的卡牌！！！");
            }
        }
    }

    public void OnRecvGameOver(Duel_GameOverData gameOverData)
    {
        // Science, war and defeat wins show the result panel immediately after scoring. Every
        // other win type first plays the calculation animation.
        Debug.Log("Game over playerList = " + JsonMapper.ToJson(gameOverData));
        StopCountDownTime();
        if (gameOverData.winType == (int)Duel_GameWinType.SCIENCE || gameOverData.winType ==(int)Duel_GameWinType.WAR || gameOverData.winType == (int)Duel_GameWinType.DEFEAT)
        {
            //认输、时间失败和发展失败
            panelGameOver.CalculateScore();
            Refresh_ResPanel();
            panelGameOver.Show(gameOverData);
        }
        else
        {
            // The animation's finish callback opens the result panel with the same data.
            animPanelCalculate.eventAnimFinish = OnAnimCalulateFinish;
            animPanelCalculate.Play(gameOverData);
        }
    }

    /// <summary>
    /// Finish callback of the calculation animation. It only opens the result panel.
    /// </summary>
    public void OnAnimCalulateFinish(Duel_GameOverData gameOverData)
    {
        panelGameOver.Show(gameOverData);
    }

    public void OnRecvGameDataSyn(Duel_GameRestoreData gameRestoreData)
    {
        // Rebuilds the whole game from a reconnect snapshot. Snapshots meant for another user are
        // ignored.
        if (gameRestoreData == null)
        {
            return;
        }
        Debug.Log("断线重连数据 = currentPlayerId:" + gameRestoreData.currentPlayerId + " playerId：" + gameRestoreData.playerId + " NetManager.Instance().userData.userid:" + NetManager.Instance().userData.userid);
        if (gameRestoreData == null || gameRestoreData.playerId != NetManager.Instance().userData.userid)
        {
            return;
        }

        // Order matters: old table objects are destroyed, player slots are rebuilt and the shared
        // card list is cleared before any restored data is written.
        ResetGameTable();
        InitPlayerInfo();
        InitTableData();

        // The player who must act now. The resume branches below hand this id to the normal start
        // handlers.
        int currentPlayerId = gameRestoreData.currentPlayerId;
        int resumeType = gameRestoreData.resumeType;

        Duel_GameRestoreData.Duel_RestoreAction restoreAction = gameRestoreData.data.action;
        List<Duel_GameRestoreData.Duel_RestorePlayerInfo> restorePlayerInfos = gameRestoreData.data.players;

        // 重连时轮到谁下
        int turn = gameRestoreData.data.turn;

        // The restored table layout and era are stored first, because the card rebuild below
        // switches on earAge.
        tableGameData.eraGameTable = gameRestoreData.data.eraGameTable;
        tableGameData.earAge = gameRestoreData.data.earAge;

        if (gameRestoreData.data.abandonEra != null)
        {
            tableGameData.abandonEra = new List<int>(gameRestoreData.data.abandonEra);
        }
        // 断线重连的游戏数据
        if (gameRestoreData.data.develops != null)
        {
            // When the snapshot has no develops array, activeDevelop supplies the develop cards
            // instead.
            InitGameData(gameRestoreData.data.wonders, gameRestoreData.data.develops);
        }
        else
        {
            // 没有成就卡数据时用activeDevelop取代
            InitGameData(gameRestoreData.data.wonders, gameRestoreData.data.activeDevelop);
        }

        // 重连选择奇观卡的数据
        if (resumeType == 0)
        {
            // resumeType 0 means the game was still in wonder selection. Only wonders are
            // restored, and the method returns before the table is rebuilt.
            foreach (Duel_GameRestoreData.Duel_RestorePlayerInfo restorePlayerInfo in restorePlayerInfos)
            {
                Duel_PlayerInfo playerInfo = GetPlayerInfoById(restorePlayerInfo.playerId);
                Duel_PanelPlayerInfo panelPlayerInfo = GetPanelPlayerInfoById(restorePlayerInfo.playerId);
                for (int i = 0; i < restorePlayerInfo.wonders.Count; i++)
                {
                    // Dictionary.Add throws on a repeated key, so this relies on the player
                    // objects InitPlayerInfo just rebuilt.
                    playerInfo.wonders.Add(restorePlayerInfo.wonders[i].cardNo, restorePlayerInfo.wonders[i]);
                    panelPlayerInfo.AddWondersCard(new int[] { restorePlayerInfo.wonders[i].cardNo });
                }
                panelPlayerInfo.ShowPanelInfo(0);
            }
            gameScenceFine = true;
            // Reopens wonder selection for the acting player at the restored turn.
            SetSelectedWondersCardStart(currentPlayerId, turn);
            return;
        }

        // ========== 重连选择时代或建造某个时代覆盖动画的数据 ==========
        switch (tableGameData.earAge)
        {
            // Recreates the cards still on the table for the restored era. An era outside 1–3
            // creates none.
            case 1:
                tableEraCardList.AddRange(Duel_Create_EraCard.GetInstance().CreateEraCard_1(tableGameData.eraGameTable));
                break;
            case 2:
                tableEraCardList.AddRange(Duel_Create_EraCard.GetInstance().CreateEraCard_2(tableGameData.eraGameTable));
                break;
            case 3:
                tableEraCardList.AddRange(Duel_Create_EraCard.GetInstance().CreateEraCard_3(tableGameData.eraGameTable));
                break;
        }
        // Cards each player has built are recreated as Build objects so later lookups by card ID
        // find them.
        foreach (Duel_GameRestoreData.Duel_RestorePlayerInfo restorePlayerInfo in restorePlayerInfos)
        {
            Dictionary<string, List<int>> earCards = restorePlayerInfo.earCards;
            Debug.Log(" *** restorePlayerInfo.earCards.Keys:" + restorePlayerInfo.earCards.Keys);
            foreach (string key in earCards.Keys)
            {
                List<int> earCardsList = earCards[key];
                foreach (int cardID in earCardsList)
                {
                    Duel_TableEraCard tableEraCardItem = Duel_Create_EraCard.GetInstance().RestoreEraCard(cardID, Duel_TableEraCard.UseType.Build);
                    tableEraCardList.Add(tableEraCardItem);
                }
            }
        }

        // Discarded cards are recreated too, from the snapshot's abandon list.
        List<Duel_TableEraCard> abandonTableEraCardList = Duel_Create_EraCard.GetInstance().RestoreEraCards(gameRestoreData.data.abandonEra, Duel_TableEraCard.UseType.Abandon);
        tableEraCardList.AddRange(abandonTableEraCardList);

        foreach (Duel_TableEraCard tableEraCard in tableEraCardList)
        {
            if (tableEraCard != null)
            {
                // Cards still free on the table are shown, and the selectable ones face up. Cards
                // that are not free are hidden but stay in the list.
                if (tableEraCard.IsFree())
                {
                    tableEraCard.gameObject.SetActive(true);
                    if (tableEraCard.EnableSelected())
                    {
                        tableEraCard.SetDisplayFront(true);
                    }
                }
                else
                {
                    tableEraCard.gameObject.SetActive(false);
                }
            }
        }
        // ========== 重连操作的动画数据 END ==========



        // ========== 重连其他数据 ==========
        foreach (Duel_GameRestoreData.Duel_RestorePlayerInfo restorePlayerInfo in restorePlayerInfos)
        {
            Duel_PlayerInfo playerInfo = GetPlayerInfoById(restorePlayerInfo.playerId);

            // 金币
            playerInfo.rGold = restorePlayerInfo.rGold;
            // Scalar values and the punishment slots are taken straight from the snapshot.
            // MilitaryGoldByWarFlag then continues from these slot values.
            playerInfo.score = restorePlayerInfo.score;
            // 处罚金币
            playerInfo.militaryGoldPunishment = restorePlayerInfo.militaryGoldPunishment;
            // 拥有的链条卡牌
            playerInfo.chainFlag = restorePlayerInfo.ownChainSign;
            // 已建造成就卡
            playerInfo.ownDevelop = restorePlayerInfo.ownDevelop;
            // 军事分数
            playerInfo.forcePoint = restorePlayerInfo.forcePoint;
            // 科技标签
            foreach (string key in restorePlayerInfo.ownScience.Keys)
            {
                // Snapshot keys are strings and are parsed to int ids. A non-numeric key throws
                // FormatException.
                playerInfo.ownScience.Add(int.Parse(key), restorePlayerInfo.ownScience[key]);
            }

            foreach (int developCardNo in playerInfo.ownDevelop)
            {
                // Owning develop card 404 adds science ID 0 with count 1, the same as
                // PlayGainNewScienceAnimation does for that card during play.
                if (developCardNo == 404)
                {
                    if (playerInfo.ownScience != null)
                    {
                        playerInfo.ownScience.Add(0, 1);
                    }
                    break;
                }
            }
            // 已建造的时代卡牌
            foreach (string key in restorePlayerInfo.earCards.Keys)
            {
                // Built cards are stored by numeric type, the shape BuildCardToUpdatePlayerInfo
                // and the destroy handler read.
                playerInfo.earCards.Add(int.Parse(key), restorePlayerInfo.earCards[key]);
            }
            // 当前资源
            playerInfo.resource.rsChina.resourceNum = restorePlayerInfo.resource.china;
            playerInfo.resource.rsClay.resourceNum = restorePlayerInfo.resource.clay;
            playerInfo.resource.rsSilk.resourceNum = restorePlayerInfo.resource.silk;
            playerInfo.resource.rsStone.resourceNum = restorePlayerInfo.resource.stone;
            playerInfo.resource.rsWood.resourceNum = restorePlayerInfo.resource.wood;
            // 减少资源消耗
            playerInfo.resFixedCost.rsChina.resourceNum = restorePlayerInfo.resFixedCost.china;
            // A fixed-cost entry greater than 0 sets that resource's price flag to 1. It is
            // checked again below when computing prices.
            playerInfo.resFixedCost.rsChina.resourcePrice = restorePlayerInfo.resFixedCost.china > 0 ? 1 : 0;
            playerInfo.resFixedCost.rsClay.resourceNum = restorePlayerInfo.resFixedCost.clay;
            playerInfo.resFixedCost.rsClay.resourcePrice = restorePlayerInfo.resFixedCost.clay > 0 ? 1 : 0;
            playerInfo.resFixedCost.rsSilk.resourceNum = restorePlayerInfo.resFixedCost.silk;
            playerInfo.resFixedCost.rsSilk.resourcePrice = restorePlayerInfo.resFixedCost.silk > 0 ? 1 : 0;
            playerInfo.resFixedCost.rsStone.resourceNum = restorePlayerInfo.resFixedCost.stone;
            playerInfo.resFixedCost.rsStone.resourcePrice = restorePlayerInfo.resFixedCost.stone > 0 ? 1 : 0;
            playerInfo.resFixedCost.rsWood.resourceNum = restorePlayerInfo.resFixedCost.wood;
            playerInfo.resFixedCost.rsWood.resourcePrice = restorePlayerInfo.resFixedCost.wood > 0 ? 1 : 0;

            // 临时资源
            foreach (Duel_GameRestoreData.Duel_RestoreResourceBean tempRestoreResource in restorePlayerInfo.tempResource)
            {
                // Each temporary resource entry becomes its own bean with five counts.
                Duel_ResourceBean tempResource = new Duel_ResourceBean();
                tempResource.rsChina.resourceNum = tempRestoreResource.china;
                tempResource.rsClay.resourceNum = tempRestoreResource.clay;
                tempResource.rsSilk.resourceNum = tempRestoreResource.silk;
                tempResource.rsStone.resourceNum = tempRestoreResource.stone;
                tempResource.rsWood.resourceNum = tempRestoreResource.wood;
                playerInfo.tempResource.Add(tempResource);
            }

            Duel_PanelPlayerInfo panelPlayerInfo = GetPanelPlayerInfoById(playerInfo.playerId);

            // 奇观卡计算时调用
            for (int i = 0; i < restorePlayerInfo.wonders.Count; i++)
            {
                // Built wonders are also drawn as finished on the panel, so the display matches
                // the restored state.
                playerInfo.wonders.Add(restorePlayerInfo.wonders[i].cardNo, restorePlayerInfo.wonders[i]);
                panelPlayerInfo.AddWondersCard(new int[] { restorePlayerInfo.wonders[i].cardNo });
                if (restorePlayerInfo.wonders[i].isBuilt)
                {
                    panelPlayerInfo.panelPlayerWondersCard.BuildFinished(restorePlayerInfo.wonders[i]);
                }
            }

            // Every restored era card is added to the owner's panel, grouped by type.
            foreach (int type in playerInfo.earCards.Keys)
            {
                foreach (int cardNo in playerInfo.earCards[type])
                {
                    panelPlayerInfo.AddEraCard(cardNo);
                }
            }
        }

        // Each resource price is 1 when the buyer has a fixed cost for it, otherwise the
        // opponent's count plus Duel_PlayerInfo.DEFAULT_PRICE. Example: opponent holds 2 stone and
        // no fixed cost, so the price is 2 + DEFAULT_PRICE.
        GetSelfPlayerInfo().resource.rsChina.resourcePrice = (GetSelfPlayerInfo().resFixedCost.rsChina.resourcePrice > 0) ? 1 : GetOppoPlayerInfo().resource.rsChina.resourceNum + Duel_PlayerInfo.DEFAULT_PRICE;
        GetSelfPlayerInfo().resource.rsClay.resourcePrice = (GetSelfPlayerInfo().resFixedCost.rsClay.resourcePrice > 0) ? 1 : GetOppoPlayerInfo().resource.rsClay.resourceNum + Duel_PlayerInfo.DEFAULT_PRICE;
        GetSelfPlayerInfo().resource.rsSilk.resourcePrice = (GetSelfPlayerInfo().resFixedCost.rsSilk.resourcePrice > 0) ? 1 : GetOppoPlayerInfo().resource.rsSilk.resourceNum + Duel_PlayerInfo.DEFAULT_PRICE;
        GetSelfPlayerInfo().resource.rsStone.resourcePrice = (GetSelfPlayerInfo().resFixedCost.rsStone.resourcePrice > 0) ? 1 : GetOppoPlayerInfo().resource.rsStone.resourceNum + Duel_PlayerInfo.DEFAULT_PRICE;
        GetSelfPlayerInfo().resource.rsWood.resourcePrice = (GetSelfPlayerInfo().resFixedCost.rsWood.resourcePrice > 0) ? 1 : GetOppoPlayerInfo().resource.rsWood.resourceNum + Duel_PlayerInfo.DEFAULT_PRICE;
        // Same rule for the opponent, priced against the local player's counts.
        GetOppoPlayerInfo().resource.rsChina.resourcePrice = (GetOppoPlayerInfo().resFixedCost.rsChina.resourcePrice > 0) ? 1 : GetSelfPlayerInfo().resource.rsChina.resourceNum + Duel_PlayerInfo.DEFAULT_PRICE;
        GetOppoPlayerInfo().resource.rsClay.resourcePrice = (GetOppoPlayerInfo().resFixedCost.rsClay.resourcePrice > 0) ? 1 : GetSelfPlayerInfo().resource.rsClay.resourceNum + Duel_PlayerInfo.DEFAULT_PRICE;
        GetOppoPlayerInfo().resource.rsSilk.resourcePrice = (GetOppoPlayerInfo().resFixedCost.rsSilk.resourcePrice > 0) ? 1 : GetSelfPlayerInfo().resource.rsSilk.resourceNum + Duel_PlayerInfo.DEFAULT_PRICE;
        GetOppoPlayerInfo().resource.rsStone.resourcePrice = (GetOppoPlayerInfo().resFixedCost.rsStone.resourcePrice > 0) ? 1 : GetSelfPlayerInfo().resource.rsStone.resourceNum + Duel_PlayerInfo.DEFAULT_PRICE;
        GetOppoPlayerInfo().resource.rsWood.resourcePrice = (GetOppoPlayerInfo().resFixedCost.rsWood.resourcePrice > 0) ? 1 : GetSelfPlayerInfo().resource.rsWood.resourceNum + Duel_PlayerInfo.DEFAULT_PRICE;

        // 重连计算数据
        Refresh_ResPanel();

        // The marker equals the local player's forcePoint minus the opponent's. Example: 5 and 2
        // give +3, which is on the side MilitaryGoldByWarFlag treats as punishing slot 1.
        panelLeftConflict.RefreshPanel(GetSelfPlayerInfo().forcePoint - GetOppoPlayerInfo().forcePoint);
        tableGameData.conflictIndicator = GetSelfPlayerInfo().forcePoint - GetOppoPlayerInfo().forcePoint;
        // The scene counts as in sync only after every value is restored and before the pending
        // action is resumed.
        gameScenceFine = true;
        // ========== 重连其他数据 END ==========
        switch (resumeType)
        {
            // resumeType 1 resumes mid-turn. The pending action type picks the same start handler
            // the live message would have called.
            case 1: // 建造卡牌
                {
                    switch (restoreAction.actionType)
                    {
                        case DuelData.DUEL_ACTION.DISCARD: // 摧毁对手的牌
                            {
                                OnRecvAbandonOppoHandCardStart(currentPlayerId, restoreAction.rivalId, restoreAction.rivalCards, restoreAction.abandonType);
                                break;
                            }
                        case DuelData.DUEL_ACTION.DEVELOP: // 选择成就
                            {
                                OnRecvSelectedDevelopCardStart(currentPlayerId, restoreAction.develop, restoreAction.from);
                                break;
                            }
                        case DuelData.DUEL_ACTION.BUILDING: // 建造弃牌堆卡牌
                            {
                                OnRecvBuildAbandonCardStart(currentPlayerId, restoreAction.abandonEra);
                                break;
                            }
                        // Action type 0 means no follow-up is pending, so normal card selection
                        // restarts.
                        case 0:
                            {
                                OnRecvGameTurnPlayer(currentPlayerId);
                                break;
                            }
                    }
                    break;
                }
            // resumeType 2 resumes the choice of the next era's starting player. Other resume
            // types end after the data restore.
            case 2: // 选择新时代先手玩家
                {
                    SetNewEraPlayerStart(currentPlayerId);
                    break;
                }
        }
    }



    // 重连时重置桌面数据
    public void ResetGameTable()
    {
        // Clears the children of the three era table roots found by absolute path. A missing root
        // throws here.
        for (int i = 1; i <= 3; i++)
        {
            Transform table = GameObject.Find("/Game/TableEraCard_" + i).transform;
            for (int j = 0; j < table.childCount; j++)
            {
                // Unity destroys the objects at the end of the frame, so they still exist while
                // the rest of the restore runs.
                GameObject.Destroy(table.GetChild(j).gameObject);
            }
        }
        // Closes every modal panel so none of the old prompts stay open over the restored table.
        panelSelectWonderCard.Dismiss();
        panelBuildDevelopCard.Dismiss();
        panelSelectNewEraPlayerStart.Dismiss();
        panelSeeOrBuildEraCards.Dismiss();
        panelGameOver.Dismiss();
        panelSeeOrBuildWonderCard.Dismiss();
        panelGameActionHint.Dismiss();
        panelAdmitGameDefeat.Dismiss();
    }

    public void OnRecvErrorMessage(int playerId)
    {
        Debug.Log("<color=#FB1436FF>>>> 建造卡牌错误 <<<</color>");
        // Only the player whose action failed requests a restore, so just that client
        // resynchronises.
        if (playerId == selfID)
        {
            NetManager.Instance().netSendMsg.duel.Send_RequestRecover();
        }
    }

    //点击头像获得金币功能
    public void Click_Avatar(bool isSelf)
    {
        if (!NetManager.Instance().systemConfigData.isOpenGame)
        {
        }

        //观战方无法点击头像
        if (runMode == Duel_RunMode.PLAY_VEDIO)
        {
            // Replays cannot send gifts.
            return;
        }

        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");

        // The gift dialog is looked up under Canvas by name. A missing ImageGift child would throw
        // in GetComponent.
        GameObject Canvas = GameObject.Find("Canvas");
        if (Canvas == null)
        {
            return;
        }
        //找到 Image 游戏场景上显示的  左上角玩家头像上的 赠送礼物对话框
        Transform ImageGift = Canvas.transform.Find("ImageGift");
        GiftDlg giftDlg = ImageGift.GetComponent<GiftDlg>();
        if (giftDlg != null)
        {
            //显示赠送礼物会话框
            int playerId = -1;
            if (isSelf)
            {
                playerId = GetSelfPlayerInfo().playerId;
            }
            else
            {
                playerId = GetOppoPlayerInfo().playerId;
            }
            // In AI mode the robot's id 0 gets a message instead of the gift dialog.
            if (runMode == Duel_RunMode.AI && playerId == 0)
            {
                CommonFunc.ShowMessage("对不起，机器人拒绝接受任何礼物。");
                return;
            }
            giftDlg.ShowDialogGift(playerId);
        }
    }

    //播放礼物动画
    public void PlayDuelGiftAnim(ReceiveGiftData receiveGiftData)
    {
        // The sender resolves to a seat, or to the spectator anchor if not seated. The recipient
        // must be seated, otherwise no animation plays.
        Transform giftFromTrans = null;
        Transform giftToTrans = null;
        if (GetSelfPlayerInfo().playerId == receiveGiftData.userid)
        {
            giftFromTrans = transformSelf;
        }
        else if (GetOppoPlayerInfo().playerId == receiveGiftData.userid)
        {
            giftFromTrans = transformOppo;
        }
        else
        {
            giftFromTrans = transformWatch;
        }

        if (GetSelfPlayerInfo().playerId == receiveGiftData.targetuserid)
        {
            giftToTrans = transformSelf;
        }
        else if (GetOppoPlayerInfo().playerId == receiveGiftData.targetuserid)
        {
            giftToTrans = transformOppo;
        }

        if (giftFromTrans != null && giftToTrans != null)
        {
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(giftFromTrans.position, giftToTrans.position, receiveGiftData.giftid);
        }

    }

    //点击按钮
    public void Btn_BackRoom()
    {
        // A replay returns through the replay exit, and a live game leaves the room and loads the
        // Hall scene.
        if ( runMode == Duel_RunMode.PLAY_VEDIO)
        {
            //从录像退回
            CommonFunc.ReturnSceneFromReplay();
        }
        else
        {
            //返回房间
            NetManager.Instance().RequestLeaveRoom();
            SceneManager.LoadScene("Hall");
            
        }
        // runMode is static, so resetting it here makes the next scene start in online mode.
        runMode = Duel_RunMode.ONLINE;
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }
            
    public void Btn_Abandon()
    {
        // Shows the discard pile read-only. An empty or null list shows a message instead.
        if (tableGameData.abandonEra != null && tableGameData.abandonEra.Count > 0)
        {
            panelSeeOrBuildEraCards.Show(tableGameData.abandonEra.ToArray(), Duel_PanelSeeOrBuildEraCards.SeeOrBuildType.SeeEraCard);
        }
        else
        {
            CommonFunc.ShowMessage("对不起，弃牌堆还没有卡牌。");
        }
    }
    
    // 更新弃牌堆中的卡牌
    public void AddOrRemoveInAbandonCards(int eraCardID, bool isAdd)
    {
        // Does nothing when abandonEra is null. Removal drops only the first matching id, so
        // duplicates stay in the list.
        if (tableGameData != null && tableGameData.abandonEra != null)
        {
            if(isAdd)
                tableGameData.abandonEra.Add(eraCardID);
            else
            {
                if (tableGameData.abandonEra.Contains(eraCardID))
                    tableGameData.abandonEra.Remove(eraCardID);
            }
        }
    }

    public void OnRecvFlushRoomPlayers()
    {
        // Iteration stops at the first member that maps to no panel, so members after it are not
        // updated.
        foreach (RoomMemberData roomMemberData in NetManager.Instance().userData.roomMemberDataList)
        {
            if (GetPanelPlayerInfoById(roomMemberData.userid) == null)
            {
                return;
            }
                GetPanelPlayerInfoById(roomMemberData.userid).UpdateOfflineStatus(roomMemberData.offLine);
        }
    }

    // 认输
    public void SendAdmitGameDefeat()
    {
        // Replays cannot open the concede panel.
        if (runMode == Duel_RunMode.PLAY_VEDIO)
        {
            return;
        }
        panelAdmitGameDefeat.Show();
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

    // 获取时代超时时间
    // 根据玩家是否离线来获取timeout
    public int GetPlayerActionTimeout(int playerId)
    {
        // An offline member gets the short offline timeout. A member who is online, or an id not
        // in the room, gets ACTION_TIMEOUT.
        foreach (RoomMemberData member in NetManager.Instance().userData.roomMemberDataList)
        {
            if (playerId == member.userid)
            {
                if (member.offLine)
                {
                    return ACTION_TIMEOUT_OFFLINE;
                }
                return ACTION_TIMEOUT;
            }
        }
        return ACTION_TIMEOUT;
    }
    
    private void UpdateCountDownTime(int playerId)
    {
        // Starts the countdown on the acting side's panel and stops the other. An id matching
        // neither slot leaves both countdowns unchanged.
        int time = GetPlayerActionTimeout(playerId);
        if (playerId == GetSelfPlayerInfo().playerId)
        {
            //由自己操作
            panelPlayerSelfInfo.StartCountDown(time);
            panelPlayerOpponentInfo.StopCountDown();       
        }
        else if (playerId == GetOppoPlayerInfo().playerId)
        {
            //由对手操作
            panelPlayerOpponentInfo.StartCountDown(time);
            panelPlayerSelfInfo.StopCountDown();          
        }
    }

    /// <summary>
    /// 停止，玩家 timeout ，玩家就不用考虑离线
    /// </summary>
    private void StopCountDownTime()
    {
        // Null checks let this run during teardown or before the panels are assigned.
        if (panelPlayerSelfInfo != null)
        {
            panelPlayerSelfInfo.StopCountDown();
        }
        if (panelPlayerOpponentInfo != null)
        {
            panelPlayerOpponentInfo.StopCountDown();
        }
    }

  
    public bool IsBuildWondersCard()
    {
        // Counts built wonders across both players. Reaching 7 or more in total returns true.
        int buildNums = 0;
        foreach (int item in GetSelfPlayerInfo().wonders.Keys)
        {
            if (GetSelfPlayerInfo().wonders[item].isBuilt)
            {
                buildNums++;
            }
        }
        foreach (int item in GetOppoPlayerInfo().wonders.Keys)
        {
            if (GetOppoPlayerInfo().wonders[item].isBuilt)
            {
                buildNums++;
            }
        }
        return buildNums >= 7;
    }
}
