/*
 * Drives the bottom game bar. Update counts the turn timer down each frame, and RefreshCountdown
 * shows whole seconds and plays a tick at listed seconds. The OK and Cancel buttons step a tile
 * placement through two confirm stages with camera zoom, and RoundEnd closes the round differently
 * for each run mode. Voice callbacks registered in Start swap the speak icon and the players'
 * trumpet icons and pause or resume background music. Scene objects such as Canvas and TileRoot
 * are looked up by name each time they are used.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CCS_GameBottomDlg : MonoBehaviour
{
    /// <summary>
    /// Remaining turn time in seconds; Update clamps it at 0.
    /// </summary>
    private float fCountdown = 0;
    /// <summary>
    /// Mode last passed to SetBtnsVisible; OnClick_OK branches on it.
    /// </summary>
    private int btnMode;
    [SerializeField]
    private Sprite sprSpeakOff;
    [SerializeField]
    private Sprite sprSpeakOn;

    private Transform transEnd;
    private CCS_TilesMgr tilesMgr;

    private Text textCountdown;

    /// <summary>
    /// Whole-second marks that play the countdown sound, in descending order; playIndex points to
    /// the next mark still to be reached.
    /// </summary>
    private int[] playCountdownTimeArray = new int[] { 15, 10, 5, 4, 3, 2, 1, 0 };
    private int playIndex = 0;

    // Start is called before the first frame update
    void Start()
    {
        
        GameObject canvasObj = GameObject.Find("Canvas");
        if (canvasObj != null) {
            transEnd = canvasObj.transform.Find("GameEnd");
        }
        GameObject objRoot = GameObject.Find("TileRoot");
        if (objRoot != null)
            tilesMgr = objRoot.GetComponent<CCS_TilesMgr>();

        textCountdown = transform.Find("TextCountDown").GetComponent<Text>();
        ResetCountdownTime();
        RefreshCountdown();
        // AI and Watch modes hide the voice and chat buttons.
        if (CCS_Data.Instance().runMode == CCS_RunMode.AI || CCS_Data.Instance().runMode == CCS_RunMode.Watch) {
            transform.Find("ButtonVoice").gameObject.SetActive(false);
            transform.Find("ButtonChat").gameObject.SetActive(false);
        }
        // 初始化语音功能回调
        VoiceController vc = GameObject.Find("Canvas").GetComponent<VoiceController>();
        vc.InitCallback(StartSpeakStatus, StopSpeakStatus, SetPlayIconVisible);
    }

    public void ResetCountdownTime()
    {
        playIndex = 0;
        // Restarts the timer from the room's timeout and rearms every sound mark.
        fCountdown = NetManager.Instance().userData.curRoomData.timeOut;
    }

    public void StopCountdownTime()
    {
        // Moving the index past the end stops any further countdown sounds until
        // ResetCountdownTime is called.
        playIndex = playCountdownTimeArray.Length;
        fCountdown = 0;
        textCountdown.text = "0s";
        Transform trans = transform.Find("ImageTile");
        if (trans != null)
            trans.gameObject.SetActive(false);
    }

    public void UpdateFlagCount(int nCount)
    {
        Text text = transform.Find("FlagLeftCount").GetComponent<Text>();
        // Shown as a count over 7, e.g. 3 gives "3/7".
        text.text = string.Format("{0}/7", nCount);
    }

    public void RefreshTileCount(int nCount)
    {
        Text text = transform.Find("TileLeftCount").GetComponent<Text>();
        text.text = nCount.ToString();
    }

    private void RefreshCountdown()
    {
        // The cast truncates, so 4.9 s displays as 4s.
        int nSeconds = (int)fCountdown;
        if (textCountdown != null)
            textCountdown.text = string.Format("{0}s", nSeconds);
        // A mark fires once, when the displayed second first equals it: with a 20 s timeout the
        // sound plays at 15, 10, 5, 4, 3, 2, 1 and 0. The index advances even when the sound is
        // suppressed below, so a skipped mark is not replayed.
        if (playIndex < playCountdownTimeArray.Length && nSeconds == playCountdownTimeArray[playIndex]) {
            playIndex++;
            // No tick plays while the end screen is showing or a flag animation is running.
            if (transEnd != null && transEnd.gameObject.activeSelf) {
                return;
            }
            if (tilesMgr != null && tilesMgr.IsAnimFlagFlying()) {
                return;
            }
            CCS_AudioManager.Instance().PlayExfSound(AudioType.count_down);
        }
    }

    // Update is called once per frame
    void Update()
    {
        fCountdown -= Time.deltaTime;
        if (fCountdown < 0)
            fCountdown = 0;
        RefreshCountdown();
    }

    /// <summary>
    /// Mode 0 shows only OK, mode 1 shows OK and Cancel together, and any other mode hides both;
    /// bVisible false hides both in every mode.
    /// </summary>
    public void SetBtnsVisible(bool bVisible, int mode = 0)
    {
        btnMode = mode;
        GameObject objCanvas = GameObject.Find("Canvas");
        if (objCanvas) {
            bool bOK, bCancel;
            bOK = bCancel = false;
            switch (mode) {
                case 0:
                    bOK = bVisible;
                    break;
                case 1:
                    bOK = bCancel = bVisible;
                    break;
            }
            objCanvas.transform.Find("GameBottom/ButtonOK").gameObject.SetActive(bOK);
            objCanvas.transform.Find("GameBottom/ButtonCancel").gameObject.SetActive(bCancel);
        }
    }

    public void SetBtnsGrey(bool bGrey)
    {
        GameObject objCanvas = GameObject.Find("Canvas");
        if (objCanvas == null)
            return;
        Button ok = objCanvas.transform.Find("GameBottom/ButtonOK").GetComponent<Button>();
        Button cancel= objCanvas.transform.Find("GameBottom/ButtonCancel").GetComponent<Button>();
        // The buttons are interactable when the argument is true, so passing false disables them.
        ok.interactable = bGrey;
        cancel.interactable = bGrey;
    }

    public void OnClick_OK()
    {
        CCS_AudioManager.Instance().PlayExfSound(AudioType.btn_click);
        // Clicks are ignored unless the camera flag is set.
        if (!CCS_CameraController.bCameraIsON)
            return;
        switch (btnMode) {
            // First stage confirms the tile's position. If GoNextStepFlag returns true, the camera
            // zooms in and both buttons reappear in mode 1 after 0.3 s; otherwise the round ends
            // at once.
            case 0:
                SetBtnsVisible(false, btnMode);
                GameObject objTilesMgr = GameObject.Find("TileRoot");
                CCS_TilesMgr tMgr = objTilesMgr.GetComponent<CCS_TilesMgr>();
                tMgr.FinishNewTile();
                bool bFlag = tMgr.GoNextStepFlag();
                if (bFlag) {
                    tMgr.ZoomInCamera();
                    // Invoke finds the method by its name string, so renaming CameraZoomInOver
                    // breaks this call without a compile error.
                    Invoke("CameraZoomInOver", 0.3f);
                }else {
                    RoundEnd();
                }
  
                break;
            // Second stage: in Net mode the buttons stay visible but disabled until the server
            // answers. The round ends 0.3 s after the zoom out starts.
            case 1:
                if (CCS_Data.Instance().runMode == CCS_RunMode.AI) {
                    SetBtnsVisible(false, btnMode);
                } else if (CCS_Data.Instance().runMode == CCS_RunMode.Net) {
                    // 禁用按钮直到收到服务器应答
                    SetBtnsGrey(false);
                }               
                GameObject objTilesMgr1 = GameObject.Find("TileRoot");
                CCS_TilesMgr tMgr1 = objTilesMgr1.GetComponent<CCS_TilesMgr>();
                tMgr1.ZoomOutCamera();
                Invoke("CameraZoomOutOver", 0.3f);
                break;
        }
    }

    private void CameraZoomInOver()
    {
        SetBtnsVisible(true, 1);
    }

    private void CameraZoomOutOver()
    {
        RoundEnd();
    }

    private void RoundEnd()
    {
        GameObject objTilesMgr2 = GameObject.Find("TileRoot");
        CCS_TilesMgr tMgr2 = objTilesMgr2.GetComponent<CCS_TilesMgr>();

        // Watch mode and any other unlisted mode do nothing here.
        switch (CCS_Data.Instance().runMode) {
            case CCS_RunMode.Net:
                // Net mode only reports the placed tile to the server and then waits.
                if (tMgr2.NewTile != null) {
                    CCS_TileController cTC = tMgr2.NewTile.GetComponent<CCS_TileController>();
                    NetManager.Instance().netSendMsg.ccs.Send_GameRoundPrepareEnd(cTC);
                }                
                break;
            case CCS_RunMode.AI:
                if (tMgr2.NewTile != null) {
                    CCS_TileController cTC = tMgr2.NewTile.GetComponent<CCS_TileController>();
                    // AI mode places the tile locally, scores the round, starts the next one and
                    // resets the timer here.
                    cTC.PlaceBorder(0);
                    tMgr2.CalcLastRoundData(false);
                    tMgr2.RoundStart();
                    //刷新倒计时及剩余场景数量
                    GameObject objUI = GameObject.Find("Canvas/GameBottom");
                    if (objUI != null) {
                        CCS_GameBottomDlg dlg = objUI.GetComponent<CCS_GameBottomDlg>();
                        dlg.ResetCountdownTime();
                        // E.g. a current tile index of 11 gives an interval of 10 and a displayed
                        // count of 60.
                        int interval = tMgr2.GetCurTileIndex() - 1;
                        dlg.RefreshTileCount(70 - interval);
                    }
                }
                break;
            case CCS_RunMode.Standalone:
                // Standalone mode skips the NewTile check.
                tMgr2.CalcLastRoundData(false);
                tMgr2.RoundStart();
                break;

        }
    }

    public void OnClick_Cancel()
    {
        CCS_AudioManager.Instance().PlayExfSound(AudioType.btn_click);
        GameObject objTilesMgr = GameObject.Find("TileRoot");
        CCS_TilesMgr tMgr = objTilesMgr.GetComponent<CCS_TilesMgr>();
        // Cancel returns to placing the new tile and zooms out.
        tMgr.RevertToPlaceNewTile();
        tMgr.ZoomOutCamera();
    }

    public void UpdateHintBG(bool visible, string strHint = "")
    {
        GameObject objCanvas = GameObject.Find("Canvas");
        Transform trans = objCanvas.transform.Find("HintBG");
        if (trans != null) {
            trans.gameObject.SetActive(visible);
            if (visible) {
                Text text = trans.GetComponentInChildren<Text>();
                // An empty hint keeps the text already shown.
                if (strHint.Length > 0) {
                    text.text = strHint;
                }
            }
        }
    }

    public void OnClick_TileLibrary()
    {
        GameObject objCanvas = GameObject.Find("Canvas");
        Transform trans = objCanvas.transform.Find("TileLibrary");
        trans.gameObject.SetActive(true);
    }

    public void OnClick_Speak()
    {
        // 语音功能
        VoiceController vc = GameObject.Find("Canvas").GetComponent<VoiceController>();
        vc.RequestSpeak();
    }

    private void StartSpeakStatus()
    {
        // Both speak callbacks leave the button interactable; start pauses the background music
        // and stop resumes it.
        Transform trans = transform.Find("ButtonVoice");
        trans.GetComponent<Image>().sprite = sprSpeakOn;
        Button btn = trans.GetComponent<Button>();
        btn.interactable = true;

        CCS_AudioManager.Instance().PauseBackgroundMusic();
    }

    private void StopSpeakStatus()
    {
        Transform trans = transform.Find("ButtonVoice");
        trans.GetComponent<Image>().sprite = sprSpeakOff;
        Button btn = trans.GetComponent<Button>();
        btn.interactable = true;
        CCS_AudioManager.Instance().UnPauseBackgroundMusic();
    }

    /// <summary>
    /// A userid of -1 sets every trumpet icon to the given visibility and always unpauses music.
    /// Any other id shows the icon only on the child whose index matches that member's position in
    /// roomMemberDataList and hides the rest. Music is paused while the icon is visible.
    /// </summary>
    private void SetPlayIconVisible(int userid, bool visible)
    {
        Transform trans = GameObject.Find("Canvas/GameTop/ImageBg/Player").transform;
        int amount = trans.childCount;
        // -1 == userid: 本人or重连
        // userid: 其他玩家
        if (-1 == userid) {
            // 提供播放前刷新按钮显示功能
            for (int i=0; i < amount; i++){
                Transform sub = trans.GetChild(i);
                sub.Find("ImageTrumpet").gameObject.SetActive(visible);
            }
            CCS_AudioManager.Instance().UnPauseBackgroundMusic();
        } else { 
            for (int i = 0; i < amount; i++) {
                Transform sub = trans.GetChild(i);
                RoomMemberData rmd = null;
                // Children beyond the member list get no data, so their icon is hidden.
                if (i < NetManager.Instance().userData.roomMemberDataList.Count) {
                    rmd = NetManager.Instance().userData.roomMemberDataList[i];
                }
                // 播放前刷新按钮显示功能
                if (visible && rmd != null && rmd.userid == userid) {
                    sub.Find("ImageTrumpet").gameObject.SetActive(true);
                }
                else {
                    sub.Find("ImageTrumpet").gameObject.SetActive(false);
                }
            }
            if (visible) {
                CCS_AudioManager.Instance().PauseBackgroundMusic();
            } else {
                CCS_AudioManager.Instance().UnPauseBackgroundMusic();
            }
        }
    }

    public void OnClick_Chat()
    {
        CommonFunc.ShowChatDlg("Canvas");
    }
}
