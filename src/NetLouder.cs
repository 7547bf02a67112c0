/*
 * Queues and plays broadcast chat banners. ReceiveLouder parses each incoming JSON message into a
 * "[nickname]msg" line and adds it to both the history and the pending queue. It then refreshes
 * any open notification dialog and either hurries or finishes the running tween, or plays at once.
 * PlayLouder finds the visible banner in the active scene, takes the next pending line (or
 * sysLouder when the queue is empty), marks that banner not ready and starts its tween. Setting a
 * ready flag from false back to true calls PlayLouder again, which is how the queue advances.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class NetLouder
{
    public List<string> louderRecords = new List<string>();     //聊天记录，有限数量
    public List<string> louderMsgs = new List<string>();        //缓存消息，只存当次的
    public string sysLouder;
    private string strEnableLouder;
    private bool bEnLouderReady = true;      //英文喇叭可以使用
    private bool bFiLouderReady = true;      //喇叭可以使用
    private bool bHallLouderReady = true;    //大厅喇叭可以使用
    private bool bRoomLouderReady = true;    //房间喇叭可以使用

    public int maxMsgsCount = 10;
    public int maxRecordsCount = 20;

    /// <summary>
    /// Both statics are shared by every instance, so only one banner tween is tracked at a time.
    /// </summary>
    public static DG.Tweening.Tweener playingTweener;  //当正在播放时，点击玩家聊天，强制播完
    public static LouderType playingLouderType;        //玩家踢系统，等待完成

    /// <summary>
    /// 每当游戏内场景变换时，强制完成tween动画
    /// 每当返回登陆界面和大厅时，重置喇叭状态，等待完成时专用播放
    /// </summary>
    /// <param name="arg0"></param>
    private void resetPlayingTweenerOnSceneChanged(UnityEngine.SceneManagement.Scene arg0)
    {
        // This runs on sceneUnloaded, so arg0 is the scene being left. Leaving Login or Hall
        // finishes the running tween and re-arms every banner, while leaving any other scene only
        // trims the pending queue.
        if (arg0.name == "Login" || arg0.name == "Hall")
        {
            if (playingTweener != null)
            {
                // Complete(true) jumps the tween to its end and fires its callbacks.
                playingTweener.Complete(true);
            }
            ResetReadyStatus();
        }
        else
        {
            CutMsgs();
        }
    }

    #region 控制喇叭的状态
    public bool EnLouderReady
    {
        get { return bEnLouderReady; }
        set
        {
            if (!bEnLouderReady && value)
            {
                bEnLouderReady = value;
                // The two Login banners replay only when both flags end up true. If En turns true
                // while Fi is still false, nothing plays.
                if (bEnLouderReady == bFiLouderReady)
                {
                    PlayLouder();
                } 
            }
            else
            {
                bEnLouderReady = value;
            }
        }
    }

    public bool FiLouderReady
    {
        get { return bFiLouderReady; }
        set
        {
            if (!bFiLouderReady && value)
            {
                bFiLouderReady = value;
                if (bEnLouderReady == bFiLouderReady)
                {
                    PlayLouder(); 
                } 
            }
            else
            {
                bFiLouderReady = value;
            }
        }
    }

    public bool HallLouderReady
    {
        get { return bHallLouderReady; }
        set
        {
            if (!bHallLouderReady && value)
            {
                bHallLouderReady = value;
                // The Hall and Room banners replay on their own flag alone, without checking any
                // other flag.
                PlayLouder();
            }
            else
            {
                bHallLouderReady = value;
            }
        }
    }

    public bool RoomLouderReady
    {
        get { return bRoomLouderReady; }
        set
        {
            if (!bRoomLouderReady && value)
            {
                bRoomLouderReady = value;
                PlayLouder();
            }
            else
            {
                bRoomLouderReady = value;
            }
        }
    }
    #endregion

    public NetLouder()
    {
        UnityEngine.SceneManagement.SceneManager.sceneUnloaded += resetPlayingTweenerOnSceneChanged;
    }

    public void ResetReadyStatus()
    {
        // The backing fields are written directly, so a reset never triggers PlayLouder.
        bEnLouderReady = true;
        bFiLouderReady = true;
        bHallLouderReady = true;
        bRoomLouderReady = true;
    }

    public void ReceiveLouder(string message)
    {    
        if(string.IsNullOrEmpty(message))
            return;

        // The outer object's "data" field holds a second JSON string, which is parsed again. For
        // example, data {"nickname":"A","msg":"hi"} gives "[A]hi".
        LitJson.JsonData jsonTmp = LitJson.JsonMapper.ToObject(message);

        if (jsonTmp["data"] == null)
            return;
        
        string data = jsonTmp["data"].ToString();

        LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(data);

        string msg = string.Format("[{0}]{1}", jsonData["nickname"], jsonData["msg"]);

        // Records are only trimmed by CutRecords, and pending messages only by CutMsgs.
        louderRecords.Add(msg);
        louderMsgs.Add(msg);

        //刷新通知窗口
        if (GameObject.Find("Canvas/UIRoot"))
        {
            Transform notifacationDlg = UIRootManager.Instance.transPopWindow.Find("NotificationDlg");
            if (notifacationDlg)
                notifacationDlg.GetComponent<NotificationDlg>().RefreshNotification();
        }


        GameObject Notification = GameObject.Find("Canvas/NotificationDlg");
        if (Notification)
        {
            Notification.GetComponent<NotificationDlg>().RefreshNotification();
        }


        // A running player line is played at double speed so the new line follows sooner. A
        // running system line is cut short at once, firing its completion callbacks.
        if (playingTweener != null && playingTweener.IsPlaying())
        {
            if (playingLouderType == LouderType.normalPlayer)
            {
                playingTweener.timeScale = 2;
            }
            else
                playingTweener.Complete(true);
        }
        else
        {
            PlayLouder();
        }
    }


    public void PlayLouder()
    {
        // Only the Login and Hall scenes have banners. In any other scene nothing plays and lines
        // stay queued.
        switch (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name)
        {
            case "Login":
                Transform MainPanel = UIRootManager.Instance.transMainPanel.Find("UpPanel");

                Transform top1 = MainPanel.Find("Encyclopedia");
                Transform subLou1 = top1.GetComponentInChildren<NotificationAnimation>(true).transform;
                // In Login the Encyclopedia banner takes priority over Fight. The method breaks
                // after the first active banner, even if there was nothing to show.
                if (subLou1.gameObject.activeInHierarchy)
                {
                    NotificationAnimation ShowMsg = subLou1.GetComponent<NotificationAnimation>();
                    // playingLouderType is updated even when the chosen text is empty and no tween
                    // starts.
                    playingLouderType = ReFreshEnableLouder();
                    if (!string.IsNullOrEmpty(strEnableLouder))
                    {

                        // Setting the flag to false through the property never triggers playback;
                        // only a false-to-true change does.
                        EnLouderReady = false;
                        NotificationAnimation.strShow = strEnableLouder;
                        // Passes 1 when no player lines remain queued after this one, and 2
                        // otherwise.
                        playingTweener = ShowMsg.ShowNotification(louderMsgs.Count == 0 ? 1 : 2);
                    }
                    break;
                }

                Transform top2 = MainPanel.Find("Fight");
                Transform subLou2 = top2.GetComponentInChildren<NotificationAnimation>(true).transform;
                if (subLou2.gameObject.activeInHierarchy)
                {
                    NotificationAnimation ShowMsg = subLou2.GetComponent<NotificationAnimation>();
                    playingLouderType = ReFreshEnableLouder();
                    if (!string.IsNullOrEmpty(strEnableLouder))
                    {
                        FiLouderReady = false;
                        NotificationAnimation.strShow = strEnableLouder;
                        playingTweener = ShowMsg.ShowNotification(louderMsgs.Count == 0 ? 1 : 2);
                    }
                    break;
                }

                break;
            case "Hall":
                Transform canvas = GameObject.Find("Canvas").transform;
                Transform hallTop = canvas.Find("Hall/Top/ImageBG/ImageTrump/NotificationHall");
                if (hallTop.gameObject.activeInHierarchy)
                {
                    NotificationAnimation ShowMsg = hallTop.GetComponent<NotificationAnimation>();
                    playingLouderType = ReFreshEnableLouder();
                    if (!string.IsNullOrEmpty(strEnableLouder))
                    {
                        HallLouderReady = false;
                        NotificationAnimation.strShow = strEnableLouder;
                        playingTweener = ShowMsg.ShowNotification(louderMsgs.Count == 0 ? 1 : 2);
                    }

                }
                else
                {
                    hallTop = canvas.Find("Room/ImageTop/ImageTrump/NotificationRoom");
                    if (hallTop.gameObject.activeInHierarchy) 
                    {
                        NotificationAnimation ShowMsg = hallTop.GetComponent<NotificationAnimation>();
                        playingLouderType = ReFreshEnableLouder();
                        if (!string.IsNullOrEmpty(strEnableLouder))
                        {
                            RoomLouderReady = false;
                            NotificationAnimation.strShow = strEnableLouder;
                            playingTweener = ShowMsg.ShowNotification(louderMsgs.Count == 0 ? 1 : 2);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Dequeues the oldest pending line as a player message. With an empty queue it returns
    /// sysLouder without consuming it, so system text can repeat on every call.
    /// </summary>
    LouderType ReFreshEnableLouder()
    {
        if (louderMsgs.Count != 0)
        {
            strEnableLouder = louderMsgs[0];
            louderMsgs.RemoveAt(0);
            return LouderType.normalPlayer;
        }
        else
        {
            strEnableLouder = sysLouder;
            return LouderType.system;
        }
    }

    internal void CutMsgs()
    {
        if (louderMsgs.Count > maxMsgsCount)
        {
            // Drops the oldest pending lines beyond the limit. For example, 13 lines with a
            // maximum of 10 removes the first 3.
            louderMsgs.RemoveRange(0, louderMsgs.Count - maxMsgsCount);
        }
    }

    internal void CutRecords()
    {
        if (louderRecords.Count > maxRecordsCount)
        {
            // Removal starts at index 1, so the first record is always kept. For example, 25
            // records with a maximum of 20 removes the entries at indexes 1 to 5.
            louderRecords.RemoveRange(1, louderRecords.Count - maxRecordsCount);
        }
    }
}
