/*
 * Ends a two-player duel: it adds the final scoring bonuses to each player's score, then fills a
 * results panel from the shared game state. CalculateScore adds military, science-card, guild and
 * gold bonuses onto each player's score, and Show only reads that score, so the bonuses appear
 * only if CalculateScore ran first. Each CalculateScore call adds again. Show puts the winner in
 * column 1 and the winner's opponent in column 2, badges the win type, lists the local user's
 * rewards, plays a result sound and finally activates the panel. The two buttons are ignored in
 * guide and replay modes; otherwise they leave the match or share the score.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// 游戏结束结算面板
/// </summary>
public class Duel_PanelGameOver : MonoBehaviour {
    /// <summary>
    /// Column 1 widgets are always filled from the winner id in the game-over data, and column 2
    /// from that player's opponent.
    /// </summary>
    public Text textName_1;
    public Text textWar_1;
    public Text textGold_1;
    public Text textWonder_1;
    public Text textScience_1;
    public Text textScore_1;
    public Image imageAvatar_1;
    public Image imageWinType_1;
    public Image iconSelf_1;
    public Text textName_2;
    public Text textWar_2;
    public Text textGold_2;
    public Text textWonder_2;
    public Text textScience_2;
    public Text textScore_2;
    public Image imageAvatar_2;
    public Image imageWinType_2;
    public Image iconSelf_2;
    /// <summary>
    /// Reward lines for the local user only; they carry rich-text colour tags, so the Text
    /// component must have rich text enabled.
    /// </summary>
    public Text textEXP;
    public Text textGold;
    public Text textStanding;

    /// <summary>
    /// Indexed directly by the integer win type, so it needs an entry at every Duel_GameWinType
    /// value that Show handles.
    /// </summary>
    public Sprite[] spriteWinType;

    //展示游戏结束面板  
    public void Show(Duel_GameOverData gameOverData)
    {
        // Returning here leaves the panel in its current active state and touches no widgets.
        if (gameOverData == null)
        {
            Debug.Log("游戏数据错误");
            return;
        }
        //展示表格
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(true);

        Duel_PlayerInfo winPlayerInfo = Duel_Game.Instance().GetPlayerInfoById(gameOverData.winner);
        // Both columns are looked up from the winner id, so on a draw the reported winner still
        // decides which side is on the left.
        Duel_PlayerInfo losePlayerInfo = Duel_Game.Instance().GetOppoPlayerInfoById(gameOverData.winner);

        int wonderCount1 = 0;
        int wonderCount2 = 0;
        // Only wonders flagged as built are counted, not every entry in the dictionary.
        foreach (var item in winPlayerInfo.wonders.Values)
        {
            if (item.isBuilt == true)
                wonderCount1++;
        }

        foreach (var item in losePlayerInfo.wonders.Values)
        {
            if (item.isBuilt == true)
                wonderCount2++;
        }


        textName_1.text = winPlayerInfo.nickname;
        textWar_1.text = winPlayerInfo.forcePoint.ToString();
        textGold_1.text = winPlayerInfo.rGold.ToString();
        textWonder_1.text = wonderCount1.ToString();
        textScience_1.text = CalculateScienceNum(winPlayerInfo).ToString();
        textScore_1.text = winPlayerInfo.score.ToString();

        // Needs an AsyncImageDownload component on this same GameObject, and the avatar appears
        // whenever the download finishes.
        this.GetComponent<AsyncImageDownload>().SetAsyncImage(winPlayerInfo.avatarurl, imageAvatar_1);
        // The self marker is shown on whichever column holds the id returned by GetSelfID.
        iconSelf_1.gameObject.SetActive(winPlayerInfo.playerId == Duel_Game.Instance().GetSelfID());

        textName_2.text = losePlayerInfo.nickname;
        textWar_2.text = losePlayerInfo.forcePoint.ToString();
        textGold_2.text = losePlayerInfo.rGold.ToString();
        textWonder_2.text = wonderCount2.ToString();
        textScience_2.text = CalculateScienceNum(losePlayerInfo).ToString();
        textScore_2.text = losePlayerInfo.score.ToString();
        this.GetComponent<AsyncImageDownload>().SetAsyncImage(losePlayerInfo.avatarurl, imageAvatar_2);
        iconSelf_2.gameObject.SetActive(losePlayerInfo.playerId == Duel_Game.Instance().GetSelfID());

        // SCORE, SCIENCE and WAR badge only the winner's column; DRAW badges both columns with the
        // same sprite; DEFEAT badges only column 2. Any other value leaves both badges as they
        // were on the previous show.
        switch (gameOverData.winType)
        {
            case (int)Duel_GameWinType.SCORE:
            case (int)Duel_GameWinType.SCIENCE:
            case (int)Duel_GameWinType.WAR:
                imageWinType_1.sprite = spriteWinType[gameOverData.winType];
                imageWinType_1.gameObject.SetActive(true);
                imageWinType_2.gameObject.SetActive(false);
                break;
            case (int)Duel_GameWinType.DRAW:
                imageWinType_1.sprite = spriteWinType[gameOverData.winType];
                imageWinType_2.sprite = spriteWinType[gameOverData.winType];
                imageWinType_1.gameObject.SetActive(true);
                imageWinType_2.gameObject.SetActive(true);
                break;
            case (int)Duel_GameWinType.DEFEAT:
                imageWinType_1.gameObject.SetActive(false);
                imageWinType_2.sprite = spriteWinType[gameOverData.winType];
                imageWinType_2.gameObject.SetActive(true);
                break;
            default:
                break;
        }


        // The reward lines end up showing the entry whose id matches NetManager's user id, found
        // anywhere in the list. If the list is non-empty and has no match, every line shows 0. If
        // the list is empty, the lines keep their old text.
        foreach (Duel_GameOverData.Duel_GameOverPlayerInfo item in gameOverData.playerlist)
        {
            // The match uses NetManager's user id, not Duel_Game.GetSelfID as the self icons do.
            if (item.playerId == NetManager.Instance().userData.userid)
            {
                textEXP.text = item.addExp + "<color=#28CA00FF>经验</color>";
                textGold.text = item.addGold + "<color=#FECA00FF>金币</color>";
                textStanding.text = item.addStanding + "<color=#FF0301FF>战力</color>";
                break;
            }
            else
            {
                textEXP.text = 0 + "<color=#28CA00FF>经验</color>";
                textGold.text = 0 + "<color=#FECA00FF>金币</color>";
                textStanding.text = 0 + "<color=#FF0301FF>战力</color>";
            }
        }

        // A draw plays the win sound for both players. Otherwise the sound depends on whether the
        // winner's id is the local player's.
        if (gameOverData.winType == (int)Duel_GameWinType.DRAW)    //语音判断平局
        {
            Duel_AudioManager.Instance.PlayLongSound("Sound_GameWin");
        }
        else
        {
            if (winPlayerInfo.playerId == Duel_Game.Instance().GetSelfPlayerInfo().playerId)
            {
                Duel_AudioManager.Instance.PlayLongSound("Sound_GameWin");
            }
            else
            {
                Duel_AudioManager.Instance.PlayLongSound("Sound_GameLose");
            }
        }

        // Activated only after every widget is filled, so the panel never shows half-updated
        // values.
        this.gameObject.SetActive(true);
    }
    //隐藏
    public void Dismiss()
    {
        this.gameObject.SetActive(false);
    }
    //计算科技数量
    private int CalculateScienceNum(Duel_PlayerInfo playerInfo)
    {
        // Counts the science entries whose value is above zero. For example, values {1:2, 3:0,
        // 5:1} give 2, and a null dictionary gives 0.
        int num = 0;

        if (playerInfo.ownScience != null)
        {
            foreach (int key in playerInfo.ownScience.Keys)
            {
                if (playerInfo.ownScience[key] > 0)
                    num++;
            }
        }
        return num;
    }


    /// <summary>
    /// 游戏中分数结算
    /// </summary>
    public void CalculateScore()
    {

        // These two locals are not used. Each helper fetches its own players from Duel_Game.
        Duel_PlayerInfo playerInfo_1 = Duel_Game.Instance().GetSelfPlayerInfo();
        Duel_PlayerInfo playerInfo_2 = Duel_Game.Instance().GetOppoPlayerInfo();

        //军事分数
        CalculateScore_Military();


        //科技分数
        CalculateScore_Science();

        //公会分数
        CalculateScore_Guild(playerInfo_1);
        // Called for each side, so each player scores only from the guild cards that player owns.
        CalculateScore_Guild(playerInfo_2);

        //银子分数
        CalculateScore_Gold();
    }

    //军事分数
    private void CalculateScore_Military()
    {
        // Here player 1 is always the local player and player 2 the opponent. A positive indicator
        // favours the local player, and a negative one the opponent.
        Duel_PlayerInfo playerInfo_1 = Duel_Game.Instance().GetSelfPlayerInfo();
        Duel_PlayerInfo playerInfo_2 = Duel_Game.Instance().GetOppoPlayerInfo();

        Duel_TableGameData tableData = Duel_Game.Instance().GetTableGameData();
        //      * 最终得分取决于最后的标记点数。具体如下：
        //* 标志点数大于等于6点得 10分
        //* 3-5点得5分
        //* 1-2点得2分
        //* 0 无人得分
        //* 负数点数由对手按相同规则得分

        if (tableData.conflictIndicator >= 6)
        {
            // Worked example: an indicator of 4 gives the local player +5, while -7 gives the
            // opponent +10 and 0 gives nobody anything.
            playerInfo_1.score += 10;
        }
        else if (tableData.conflictIndicator >= 3 && tableData.conflictIndicator < 6)
        {
            playerInfo_1.score += 5;
        }
        else if (tableData.conflictIndicator >= 1 && tableData.conflictIndicator < 3)
        {
            playerInfo_1.score += 2;
        }
        else if (tableData.conflictIndicator <= -1 && tableData.conflictIndicator > -3)
        {
            playerInfo_2.score += 2;
        }
        else if (tableData.conflictIndicator <= -3 && tableData.conflictIndicator > -6)
        {
            playerInfo_2.score += 5;
        }
        else if (tableData.conflictIndicator <= -6)
        {
            playerInfo_2.score += 10;
        }
    }

    //科技分数
    private void CalculateScore_Science()
    {
        Duel_PlayerInfo playerInfo_1 = Duel_Game.Instance().GetSelfPlayerInfo();
        Duel_PlayerInfo playerInfo_2 = Duel_Game.Instance().GetOppoPlayerInfo();

        // The local player is checked first, so at most one player gets this bonus, which is 3
        // points per entry in ownDevelop. For example, 4 entries give +12.
        if (playerInfo_1.HasDevelopCard(406) == true)
        {
            playerInfo_1.score += playerInfo_1.ownDevelop.Count * 3;
        }
        else if (playerInfo_2.HasDevelopCard(406) == true)
        {
            playerInfo_2.score += playerInfo_2.ownDevelop.Count * 3;
        }
    }


    //公会分数
    private void CalculateScore_Guild(Duel_PlayerInfo playerInfo)
    {
        // A player with no guild list gets no guild points.
        if (playerInfo.earCards.ContainsKey((int)Duel_EraCard_TYPE.GUILD) == false)
            return;

        List<int> list = playerInfo.earCards[(int)Duel_EraCard_TYPE.GUILD];
        foreach (int cardNO in list)
        {
            // Only the first entry of each guild card's element types is used, and count and
            // oppoCount start at zero again for every card.
            Duel_EraCard_Data cardData = Duel_Game.Instance().GetCardInfo(cardNO);
            Duel_EraCard_Data.AdvancedSameTypeReward reward = cardData.worth.advReward;
            if (reward != null)
            {
                if (reward.elementTypes != null && reward.elementTypes.Length > 0)
                {
                    int type = reward.elementTypes[0];
                    int count = 0;
                    int oppoCount = 0;
                    int maxCount = 0;
                    switch (type)
                    {
                        // RAW and MANUFACTURED guild cards both count raw plus manufactured cards
                        // together. For example, own 2 raw and 1 manufactured (3) against the
                        // opponent's 4 scores +4, because the larger side's count is awarded.
                        case (int)Duel_EraCard_TYPE.RAW:
                        case (int)Duel_EraCard_TYPE.MANUFACTURED:
                            if (playerInfo.earCards.ContainsKey((int)Duel_EraCard_TYPE.RAW) == true)
                            {
                                count += playerInfo.earCards[(int)Duel_EraCard_TYPE.RAW].Count;
                            }

                            if (playerInfo.earCards.ContainsKey((int)Duel_EraCard_TYPE.MANUFACTURED) == true)
                            {
                                count += playerInfo.earCards[(int)Duel_EraCard_TYPE.MANUFACTURED].Count;
                            }

                            Duel_PlayerInfo playerInfo2 = Duel_Game.Instance().
                                GetOppoPlayerInfoById(playerInfo.playerId);

                            if (playerInfo2.earCards.ContainsKey((int)Duel_EraCard_TYPE.RAW) == true)
                            {
                                oppoCount += playerInfo2.earCards[(int)Duel_EraCard_TYPE.RAW].Count;
                            }

                            if (playerInfo2.earCards.ContainsKey((int)Duel_EraCard_TYPE.MANUFACTURED) == true)
                            {
                                oppoCount += playerInfo2.earCards[(int)Duel_EraCard_TYPE.MANUFACTURED].Count;
                            }

                            maxCount = count > oppoCount ? count : oppoCount;

                            playerInfo.score += maxCount;
                            break;





                        // These card types count only cards of that one type, again taking
                        // whichever player has more.
                        case (int)Duel_EraCard_TYPE.COMMERCIAL:
                        case (int)Duel_EraCard_TYPE.CIVILIAN:
                        case (int)Duel_EraCard_TYPE.SCIENTIFIC:
                        case (int)Duel_EraCard_TYPE.MILITARY:
                            if (playerInfo.earCards.ContainsKey(type) == true)
                            {
                                count = playerInfo.earCards[type].Count;
                            }

                            playerInfo2 = Duel_Game.Instance().GetOppoPlayerInfoById(playerInfo.playerId);

                            if (playerInfo2.earCards.ContainsKey(type) == true)
                            {
                                oppoCount = playerInfo2.earCards[type].Count;
                            }

                            maxCount = count > oppoCount ? count : oppoCount;
                            playerInfo.score += maxCount;
                            break;

                        case (int)Duel_EraCard_TYPE.GOLD:    //银子算分
                            count = playerInfo.rGold;
                            playerInfo2 = Duel_Game.Instance().GetOppoPlayerInfoById(playerInfo.playerId);
                            oppoCount = playerInfo2.rGold;

                            maxCount = count > oppoCount ? count : oppoCount;

                            // Integer division of the richer player's gold. For example, 10 gold
                            // against 7 gives 10 / 3 = +3.
                            playerInfo.score += maxCount / 3;
                            break;                                          

                        case (int)Duel_EraCard_TYPE.WONDER:    //奇迹数量成倍加分
                            count = 0;
                            foreach (var wonders in playerInfo.wonders.Values)
                            {
                                if (wonders.isBuilt == true)
                                    count += 1;
                            }
                            playerInfo2 = Duel_Game.Instance().GetOppoPlayerInfoById(playerInfo.playerId);
                            oppoCount = 0;
                            foreach (var wonders in playerInfo2.wonders.Values)
                            {
                                if (wonders.isBuilt == true)
                                    oppoCount += 1;
                            }

                            maxCount = count > oppoCount ? count : oppoCount;
                            // Two points for each built wonder of whichever player has more. For
                            // example, 3 against 2 gives +6.
                            playerInfo.score += maxCount * 2;
                            break;

                        default:
                            break;
                    }
                }
            }
        }
    }


    //银子分数
    private void CalculateScore_Gold()
    {
        Duel_PlayerInfo playerInfo_1 = Duel_Game.Instance().GetSelfPlayerInfo();
        Duel_PlayerInfo playerInfo_2 = Duel_Game.Instance().GetOppoPlayerInfo();

        // Integer division drops remainders, so 8 gold gives +2 and 2 gold gives 0. This bonus is
        // added on top of any gold-based guild bonus.
        playerInfo_1.score += playerInfo_1.rGold / 3;
        playerInfo_2.score += playerInfo_2.rGold / 3;
    }

    /// <summary>
    /// 继续游戏
    /// </summary>
    public void BtnGameContinue()
    {
        // Neither button acts in the guide or while replaying.
        if (Duel_Game.runMode == Duel_RunMode.GUIDE || Duel_Game.runMode == Duel_RunMode.PLAY_VEDIO)
            return;

        // Stops the voice stream and all game sounds before the scene changes, so nothing carries
        // over into the hall.
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
		// GameObject.Find needs an active object named "Canvas" that has a VoiceController
		// component.
		VoiceController voiceController = GameObject.Find("Canvas").GetComponent<VoiceController>();
		voiceController.StopRtmp();
        Duel_AudioManager.Instance.StopAllSound();
        switch (Duel_Game.runMode)
        {
            case Duel_RunMode.AI:
            case Duel_RunMode.GUIDE:
                // The run mode is reset to ONLINE before leaving, so the next match is not started
                // in AI mode. In online mode, CommonFunc.FinishGame handles leaving the match.
                Duel_Game.runMode = Duel_RunMode.ONLINE;
                NetManager.Instance().RequestLeaveRoom();
                UnityEngine.SceneManagement.SceneManager.LoadScene("Hall");
                break;
            case Duel_RunMode.ONLINE:
                CommonFunc.FinishGame();
                break;
        }
    }

    /// <summary>
    /// 分享
    /// </summary>
    public void BtnGameShared()
    {
        if (Duel_Game.runMode == Duel_RunMode.GUIDE || Duel_Game.runMode == Duel_RunMode.PLAY_VEDIO)
            return;

		// Needs an active object named "GlobalListener" that has a GlobalListener component. The
		// click sound plays after the share request has been made.
		GlobalListener listener = GameObject.Find ("GlobalListener").GetComponent<GlobalListener>();
        listener.ShareSDK_ShareScore();
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }
}
