/*
 * Plays back a recorded game by feeding the stored server messages one at a time to the network
 * receiver, as if they were arriving live. StartPlay loads the list, sets the pace for the game
 * type and moves index to the first message to deliver. Update adds up elapsed time in fTime. When
 * the gap since fLastPlayTime passes interval, it delivers the next message or, for the by-game
 * types, only starts the first one. After each message the interval may be re-chosen from that
 * message's code. The progress bar, counter and countdown fill are then redrawn from index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class ReplayDlg : MonoBehaviour
{
    /// <summary>
    /// Seconds between automatic plays. StartPlay sets it to 3 for most games. ChangeIntervalByCode
    /// or PlayReplayMsgByGame may reset it after each message.
    /// </summary>
    private float interval = 2.5f;
    [SerializeField]
    private GameObject play;
    [SerializeField]
    private GameObject pause;
    [SerializeField]
    private Button next;

    [SerializeField]
    private Text num;
    [SerializeField]
    private Image progress;
    [SerializeField]
    private GameObject progressHandle;

    [SerializeField]
    private Image countDown;

    /// <summary>
    /// Delay handed to PlayReplayMsgByGame for the first message of Stones and Bricks replays.
    /// </summary>
    private float firstIntervalByGame;

    private bool bPause;
    /// <summary>
    /// Position in list of the next message to deliver.
    /// </summary>
    private int index;
    /// <summary>
    /// fTime as it stood at the last play. The difference from fTime drives both the timer and the
    /// countdown fill.
    /// </summary>
    private float fLastPlayTime;
    private float fTime;

    public static bool bGoBackLogin = false;

    public void OnClick_Return()
    {
        CommonFunc.ReturnSceneFromReplay();
    }

    public void OnClick_Restart()
    {
        play.SetActive(true);
        pause.SetActive(false);
        CommonFunc.ReplayStart();
    }
    public void OnClick_Play()
    {
        // In by-game mode Update only starts the first message, so resuming delivers the next one
        // at once.
        bPause = false;
        play.SetActive(false);
        pause.SetActive(true);
        next.interactable = false;
        if (bPlayByGame)
        {
            PlayMsgInside();
        }
    }
    public void OnClick_Pause()
    {
        bPause = true;
        play.SetActive(true);
        pause.SetActive(false);
    }

    public void OnClick_PlayNext()
    {
        next.interactable = false;
        //当前是播放第index条消息
        fLastPlayTime = fTime;
        PlayMsgInside();
    }

    List<string> list = new List<string>();//服务器发送的所有游戏协议记录
    /// <summary>
    /// Upper bound on index for PlayMsgInside.
    /// </summary>
    int nLoopMsgCount;//需要循环播放的消息数量
    public void StartPlay()
    {
        GameStart();
        bPause = false;
        index = 1;//从第index开始播放，方便进入界面看到最近出牌
        fLastPlayTime = 0.0f;
        fTime = 0.0f;
        list = NetManager.Instance().userData.replayNetMsgList;
        // nLoopMsgCount ends up as list.Count in every branch. Stones and Bricks keep the current
        // interval and switch to by-game playback.
        nLoopMsgCount = list.Count;
        switch ((GameType)(NetManager.Instance().userData.gameid))
        {
            case GameType.Carcassonne:
                interval = 3.0f;
                nLoopMsgCount = list.Count;
                break;
            case GameType.Duel:
                interval = 3.0f;
                nLoopMsgCount = list.Count;
                break;
            case GameType.Stones:
            case GameType.Bricks:
                bPlayByGame = true;
                firstIntervalByGame = 1.0f;
                break;
            default:
                interval = 3.0f;
                nLoopMsgCount = list.Count;
                break;
        }

        play.SetActive(false);
        pause.SetActive(true);
        next.interactable = false;
        // index is still 1 here, so the counter starts at zero: 12 messages show 0/10 with the
        // handle at x -300.
        RefreshProgress();

        // Makes list[2] the first message delivered.
        index = 2;
    }

    void GameStart()
    {
        GameType gameType = ((GameType)NetManager.Instance().userData.gameid);
        switch (gameType)
        {
            case GameType.Carcassonne:
                // Carcassonne runs its game-start handler in replay mode before any recorded
                // message arrives.
                NetManager.Instance().netRecvMsg.ccs.NetGameStart(true);
                break;
        }
    }

    void Update()
    {
        fTime += Time.deltaTime;
        if ((fTime - fLastPlayTime) > interval)
        {
            fLastPlayTime = fTime;
            if (index < list.Count)
            {
                countDown.fillAmount = 1f;
                // Once the timer runs out while paused and messages remain, Next is enabled so the
                // user can step.
                if (bPause && !next.IsInteractable())
                {
                    next.interactable = true;
                }
            }
            if (bPause)
            {
                return;
            }

            if (!bPlayByGame)
            {
                PlayMsgInside();
            }
            // Only fires while index is 2, so this path starts just the first by-game message.
            if (bPlayByGame && (index == 2))
            {
                PlayReplayMsgByGame(firstIntervalByGame);
            }
        }
        else if (index < list.Count)
        {
            // While paused the fill freezes at full instead of being recomputed.
            if (bPause && (Mathf.Abs(countDown.fillAmount - 1) <= 0.001f))
            {
                return;
            }
            // Elapsed fraction of the interval: with interval 3 and 1.5 s since the last play the
            // fill is 0.5.
            countDown.fillAmount = (fTime - fLastPlayTime) / interval;
        }
    }
    //播放消息，先切换，后发送
    void PlayMsgInside(bool bEndMsg = false)
    {
        if (bEndMsg)
        {
            // Jumps straight to the last message, skipping any still unplayed.
            index = list.Count - 1;
        }
        else
        {
            if (index >= nLoopMsgCount) return;
        }
        NetManager.Instance().netRecvMsg.RecvMessageInGame(list[index]);
        // Runs before ++index, so GetCode and the interval lookup read the message just delivered.
        ChangeIntervalByCode();
        Refresh();
        ++index;
    }
    public void PlayFinalReplayMsg()
    {
        PlayMsgInside(true);
    }
    public string GetReplayMsg()
    {
        if (index < list.Count)
        {
            return list[index];
        }
        return string.Empty;
    }
    bool bPlayByGame = false;
    public void PlayReplayMsgByGame(float fInterval)
    {
        if (bPause)
        {
            return;
        }

        if (index >= list.Count)
        {
            return;
        }

        NetManager.Instance().netRecvMsg.RecvMessageInGame(list[index]);
        // The caller's delay replaces the interval, and no per-code lookup is done.
        interval = fInterval;
        Refresh();

        ++index;
    }
    void RefreshProgress()
    {
        // With 12 messages and index 6: 5/10 = 0.5, so the fill is half, the handle sits at x 0
        // and the text reads 5/10. The handle spans x -300 to 300.
        float fAmount = ((index - 1) * 1.0f) / ((list.Count - 2) * 1.0f);
        progress.fillAmount = fAmount;
        progressHandle.transform.localPosition = new Vector2(fAmount * 600 - 300, 0);
        num.text = string.Format("{0}/{1}", index - 1, list.Count - 2);
    }
    void Refresh()
    {
        RefreshProgress();

        // index is not yet incremented, so this is the last message just played. All playback
        // buttons are disabled and the countdown shows full.
        if (index == list.Count - 1)
        {
            play.GetComponent<Button>().interactable = false;
            pause.GetComponent<Button>().interactable = false;
            next.interactable = false;
            countDown.fillAmount = 1f;
        }
        else
        {
            // Empty fill starts the next countdown.
            countDown.fillAmount = 0f;
        }
    }

    //获取index消息的code，用于确认不同code下消息的间隔时间
    int GetCode()
    {
        //2014-10-23 15:57:37.062583   23471 I Unity   : [Recv]{pro:31,code:221, 0:0:[221,1,464400,41,3,184];}---end---
        int n = list[index].IndexOf(',');
        // The code is the text from character 8 up to the first comma: a comma at position 11
        // yields characters 8-10 parsed as an int. A first comma at or before 8 gives 0.
        if (n > 8)
        {
            string strCode = list[index].Substring(8, n - 8);
            return int.Parse(strCode);
        }
        return 0;
    }
    //不同消息的间隔时间
    void ChangeIntervalByCode()
    {
        GameType gameType = (GameType)(NetManager.Instance().userData.gameid);
        switch (gameType)
        {
            case GameType.Carcassonne:
                int nCode = GetCode();
                switch (nCode)
                {
                    case MsgCode_CCS.GAME_ROUND_CRAD:
                        interval = 3f;
                        break;
                    case MsgCode_CCS.GAME_ROUND_END:
                        interval = 2.5f;
                        //如果旗子是从手中飞出的，那么需要额外延迟一段时间
                        GameObject obj = GameObject.Find("/TileRoot");
                        if (obj != null)
                        {
                            CCS_TilesMgr comp = obj.GetComponent<CCS_TilesMgr>();
                            if (comp.m_nAnimFlagFly > 0)
                            {
                                // m_nAnimFlagFly 20 gives 20 / 10 + 1.5 = 3.5 s.
                                interval = comp.m_nAnimFlagFly / 10.0f + 1.5f;
                            }
                        }
                        break;
                    case MsgCode_CCS.SHOW_SCORE:
                        interval = 1.5f;
                        break;
                    default:
                        interval = 3f;
                        break;
                }
                break;
            case GameType.Manila:
                //马尼拉的间隔时间是根据动画播放完成所设置的
                {
                    int nManilaCode = GetCode();
                    // Manila asks its own handler for a delay by code, and Duel by the full
                    // message text. If that handler is null, or for other game types, interval
                    // keeps its previous value.
                    if (NetManager.Instance().netRecvMsg.manila != null)
                    {
                        interval = NetManager.Instance().netRecvMsg.manila.GetReplayMessageDelayTime(nManilaCode);
                    }
                }
                break;
            case GameType.Duel:
                if (NetManager.Instance().netRecvMsg.duel != null)
                {
                    interval = NetManager.Instance().netRecvMsg.duel.GetReplayMessageDelayTime(list[index]);
                }
                break;
        }
    }
}
