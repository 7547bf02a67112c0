/*
 * Tracks who is speaking in the current room's RTMP voice channel, along with the local publisher
 * and player states, and reports changes through three callbacks registered by InitCallback.
 * speakUserID holds the current speaker, with a non-positive value meaning none; HandlePlay and
 * UpdateStatus set it and StopRtmp clears it. The publisher and player state-change handlers store
 * the new state, and on reaching Stoped they act on one-shot flags that re-report publishing or
 * playing. Room checks read NetManager's curRoomData, where a non-positive roomid or an empty
 * rtmpServer ends most operations early.
 */
using UnityEngine;
using RtmpClient = Rtmp.RtmpClient;

public enum ENUMPublishStatus
{
    ePS_Close,
    ePS_Pushing,
    ePS_PushStart
}
public enum ENUMPlayStatus
{
    ePS_Close,
    ePS_Playing,
    ePS_PlayStart
}
[RequireComponent(typeof(Canvas))]
public class VoiceController : MonoBehaviour
{
    /// <summary>
    /// The speaker's user ID, or -1 for none. Comparing it with the local userid tells publishing
    /// (the local user speaks) from playing (someone else speaks).
    /// </summary>
    private int speakUserID = -1;
    /// <summary>
    /// Each flag is read and cleared once, when the matching publisher or player state reaches
    /// Stoped; ResetBoolValues clears all four.
    /// </summary>
    private bool bRePublish = false;
    private bool bRePlay = false;
    //本地
    private bool bRequestPublish = false;
    //远程
    private bool bRequestPlay = false;
    private string strPublishUrl = string.Empty;
    private string strPlayUrl = string.Empty;
    /// <summary>
    /// Written by the state-change handlers. CanSpeak, HandlePublish and UpdateStatus branch on it.
    /// </summary>
    public RtmpClient.RtmpPublisherState curPublisherState;
    public RtmpClient.RtmpPlayerState curPlayerState;
    #region 获取今日语音人ID,是否已经获取过语音
    public int GetSpeakUserID()
    {
        return speakUserID;
    }
    #endregion
    #region RTMP回调
    private StartPublishCallback _startPublishCallback;
    private StopPublishCallback _stopPublishCallback;
    private RefreshPlayStatusCallback _refreshPlayStatusCallback;
    /// <summary>
    /// The callbacks are stored before the recovery step because UpdateStatus reports through them.
    /// A saved recoverSpeakUserID above zero is replayed once and then set to -1, so a later
    /// InitCallback does not replay it.
    /// </summary>
    public void InitCallback(StartPublishCallback startFunc, StopPublishCallback stopFunc, RefreshPlayStatusCallback refreshPlayFunc)
    {
        _startPublishCallback = startFunc;
        _stopPublishCallback = stopFunc;
        _refreshPlayStatusCallback = refreshPlayFunc;
        if (NetManager.Instance().userData.recoverSpeakUserID > 0)
        {
            UpdateStatus(NetManager.Instance().userData.recoverSpeakUserID);
            NetManager.Instance().userData.recoverSpeakUserID = -1;
        }
    }
    private void ResetCallback()
    {
        _startPublishCallback = null;
        _stopPublishCallback = null;
        _refreshPlayStatusCallback = null;
    }
    private void ResetBoolValues()
    {
        bRePublish = false;
        bRePlay = false;
        bRequestPublish = false;
        bRequestPlay = false;
    }

    /// <summary>
    /// Refuses while the publisher is starting or stopping, or when the room has no id or no server
    /// address; each refusal shows a message and returns false.
    /// </summary>
    private bool CanSpeak()
    {
        if (curPublisherState == RtmpClient.RtmpPublisherState.PreparePublish)
        {
            CommonFunc.ShowMessage("正在启动语音，请稍后...", 0f);
            return false;
        }
        if (curPublisherState == RtmpClient.RtmpPublisherState.StopPublishing)
        {
            CommonFunc.ShowMessage("正在停止语音，请稍后...", 0f);
            return false;
        }
        RoomData roomData = NetManager.Instance().userData.curRoomData;
        if(roomData.roomid <= 0 || string.IsNullOrEmpty(roomData.rtmpServer))
        {
            CommonFunc.ShowMessage("语音服务器地址错误...", 0f);
            return false;
        }
        return true;
    }
    /// <summary>
    /// 申请发言
    /// </summary>
    /// <returns></returns>
    public bool RequestSpeak()
    {
        // Always refuses with a message and returns false, so no publish starts from here.
        CommonFunc.ShowMessage("电脑版本目前暂不支持语音！");
        return false;
       
    }

    /// <summary>
    /// 停止推送
    /// </summary>
    #region RTMP
    public void HandlePublish()
    {
        // The start callback fires first, even when the room checks below return early.
        if (_startPublishCallback != null)
        {
            _startPublishCallback();
        }
        RoomData roomData = NetManager.Instance().userData.curRoomData;
        if (roomData.roomid <= 0)
        {
            return;
        }
        if (string.IsNullOrEmpty(roomData.rtmpServer))
        {
            CommonFunc.ShowMessage("语音服务器地址错误");
            return;
        }
        strPublishUrl = roomData.rtmpServer;
        // In the Stoped state the server address is kept in strPublishUrl; in the Publishing state
        // it is cleared along with bRePublish.
        if (curPublisherState == RtmpClient.RtmpPublisherState.Stoped)
        {
            return;
        }
        else if (curPublisherState == RtmpClient.RtmpPublisherState.Publishing)
        {
            bRePublish = false;
            strPublishUrl = string.Empty;
            return;
        }
    }
    void publisherStateChanged(string publishUrl, RtmpClient.RtmpPublisherState state)
    {
        // The state is recorded before any branch, so even a denied microphone leaves
        // curPublisherState set to StopedPermissionDenied.
        curPublisherState = state;
        if (state == RtmpClient.RtmpPublisherState.StopedPermissionDenied)
        {
            CommonFunc.ShowMessage("未开放麦克风权限，无法语音");
            return;
        }
        else if (state == RtmpClient.RtmpPublisherState.Publishing)
        {
            //开始语音
            if (speakUserID != NetManager.Instance().userData.userid && !string.IsNullOrEmpty(strPublishUrl))
            {
                //且不是主动请求发言的
                //还在发言者
            }
        }
        else if (state == RtmpClient.RtmpPublisherState.Stoped)
        {
            //发言结束
            StopPublishStatus();
            // The stop callback has already fired, so the UI shows a stop before any restart. The
            // two flags are checked independently, so if both are set the start callback fires
            // twice.
            if (bRePublish)
            {
                bRePublish = false;
                if (_startPublishCallback != null)
                {
                    _startPublishCallback();
                }
                //被停止了，重新开始推流
                SyncPlayStatus(NetManager.Instance().userData.userid, true);
            }
            if (bRequestPublish)
            {
                bRequestPublish = false;
                if (_startPublishCallback != null)
                {
                    _startPublishCallback();
                }
            }
        }
    }
    void publisherPeakPowerChanged(string publishUrl, float peakPower)
    {
    }
    /// <summary>
    /// Sets the speaker and reports its play status. Example with local userid 7: if the speaker is
    /// 7, HandlePlay(9, false) clears bRePublish, sets the speaker to -1 and, in a valid room,
    /// reports (-1, false). HandlePlay(7, true) sets the speaker to 7 and reports (7, true) at
    /// once, skipping the room checks.
    /// </summary>
    public void HandlePlay(int userid, bool bPlay)
    {
        if (!bPlay)
        {
            userid = -1;
        }
        // These checks read the previous speaker, so they must stay above the line that overwrites
        // speakUserID.
        if (!bPlay && speakUserID == NetManager.Instance().userData.userid)
        {
            //自己被停止了，也不重新播放推流
            bRePublish = false;
        }
        if (!bPlay && speakUserID != NetManager.Instance().userData.userid)
        {
            bRePlay = false;
        }
        speakUserID = userid;
        if (bPlay && userid == NetManager.Instance().userData.userid)
        {
            //是自己并且开始播放的话就直接播放了，不需要拉流
            SyncPlayStatus(userid, bPlay);
            return;
        }
        RoomData roomData = NetManager.Instance().userData.curRoomData;
        // With no room the requested status is still reported; with a room but no server address,
        // play is reported as off.
        if (roomData.roomid <= 0)
        {
            SyncPlayStatus(userid, bPlay);
            return;
        }
        if (string.IsNullOrEmpty(roomData.rtmpServer))
        {
            CommonFunc.ShowMessage("语音服务器地址错误");
            SyncPlayStatus(userid, false);
            return;
        }
        strPlayUrl = roomData.rtmpServer;
        if (bPlay)
        {
            //开始播放
            SyncPlayStatus(speakUserID, true);
        }
        else
        {
            //停止播放
            bRePlay = false;
            SyncPlayStatus(speakUserID, false);
            strPlayUrl = string.Empty;
        }
    }
    void playerStateChanged(string playurl, RtmpClient.RtmpPlayerState state)
    {
        curPlayerState = state;
        if (state == RtmpClient.RtmpPlayerState.Playing)
        {

            //是否有误判的情况
            if (speakUserID == NetManager.Instance().userData.userid && !string.IsNullOrEmpty(strPlayUrl))
            {
            }
        }
        // Each one-shot flag re-reports the current speaker as playing once the player has
        // stopped.
        if (state == RtmpClient.RtmpPlayerState.Stoped)
        {
            if (bRePlay)
            {
                bRePlay = false;
                SyncPlayStatus(speakUserID, true);
            }
            if (bRequestPlay)
            {
                //不重设touch标志位
                bRequestPlay = false;
                SyncPlayStatus(speakUserID, true);
            }
        }
    }
    #endregion

    /// <summary>
    /// 停止发言、监听状态栏显示
    /// </summary>
    public void StopPublishStatus()
    {
        if (_stopPublishCallback != null)
        {
            _stopPublishCallback();
        }
    }
    /// <summary>
    /// Does nothing while no callback is registered, that is, before InitCallback or after
    /// StopRtmp.
    /// </summary>
    private void SyncPlayStatus(int userid, bool bPlay)
    {
        if (_refreshPlayStatusCallback != null)
        {
            _refreshPlayStatusCallback(userid, bPlay);
        }
    }
    #region 切后台停止rtmp处理部分
    /// <summary>
    /// 停止发言+停止监听----不发消息
    /// </summary>
    public void StopPublishAndPlay()
    {
        ResetBoolValues();
    }
    /// <summary>
    /// 强制停止----不发消息
    /// </summary>
    public void StopRtmp()
    {
        // Listeners are told first that publishing stopped and the speaker is not playing. The
        // callbacks are then dropped so later state changes reach no listener, and finally the
        // flags and the speaker are reset.
        StopPublishStatus();
        SyncPlayStatus(speakUserID, false);
        ResetCallback();
        StopPublishAndPlay();
        speakUserID = -1;
    }
    #endregion
    #region 恢复比赛以后处理
    /// <summary>
    /// Restores voice state after a match resumes, reporting the status first. UpdateStatus(12)
    /// reports (12, true), while UpdateStatus(0) reports (0, false) and then resets to no speaker.
    /// </summary>
    public void UpdateStatus(int tmpUserID)
    {
        speakUserID = tmpUserID;
        SyncPlayStatus(speakUserID, speakUserID > 0);
        if (speakUserID <= 0)
        {
            //还原状态
            if (_stopPublishCallback != null)
            {
                _stopPublishCallback();
            }
            StopPublishAndPlay();
            return;
        }
        RoomData roomData = NetManager.Instance().userData.curRoomData;
        if (roomData.roomid <= 0)
        {
            return;
        }
        if (string.IsNullOrEmpty(roomData.rtmpServer))
        {
            CommonFunc.ShowMessage("语音服务器地址错误");
            return;
        }
        if (speakUserID == NetManager.Instance().userData.userid)
        {
            //说话人为自己
            if (_startPublishCallback != null)
            {
                _startPublishCallback();
            }
            // A publisher that is already starting or publishing needs nothing more, and Stoped
            // only records the address. StopPublishing sets bRequestPublish so the start callback
            // fires once publishing reaches Stoped, and other states clear it; bRequestPlay is
            // dropped because the local user is the speaker.
            if (curPublisherState == RtmpClient.RtmpPublisherState.PreparePublish || curPublisherState == RtmpClient.RtmpPublisherState.Publishing)
            {
                return;
            }
            else if (curPublisherState == RtmpClient.RtmpPublisherState.Stoped)
            {
                strPublishUrl = roomData.rtmpServer;
            }
            else
            {
                if (curPublisherState == RtmpClient.RtmpPublisherState.StopPublishing)
                {
                    bRequestPublish = true;
                }
                else
                {
                    bRequestPublish = false;
                }
                //关闭远程拉流 重置Toggle
                bRequestPlay = false;
                strPublishUrl = roomData.rtmpServer;
            }
        }
        else
        {
            //说话人是其它玩家
            if (_stopPublishCallback != null)
            {
                _stopPublishCallback();
            }
            // Mirrors the self branch for the player: StopPlaying sets bRequestPlay so the speaker
            // is re-reported as playing once the player reaches Stoped, and bRequestPublish is
            // dropped.
            if (curPlayerState == RtmpClient.RtmpPlayerState.PreparePlay || curPlayerState == RtmpClient.RtmpPlayerState.Playing)
            {
                return;
            }
            else if (curPlayerState == RtmpClient.RtmpPlayerState.Stoped)
            {
                strPlayUrl = roomData.rtmpServer;
            }
            else
            {
                if (curPlayerState == RtmpClient.RtmpPlayerState.StopPlaying)
                {
                    bRequestPlay = true;
                }
                else
                {
                    bRequestPlay = false;
                }
                bRequestPublish = false;
                strPlayUrl = roomData.rtmpServer;
            }
        }
    }
    #endregion
    #region RTMP回调delegate
    /// <summary>
    /// Callback types stored by InitCallback; RefreshPlayStatusCallback receives the speaker ID and
    /// whether that speaker is playing.
    /// </summary>
    public delegate void StartPublishCallback();
    public delegate void StopPublishCallback();
    public delegate void RefreshPlayStatusCallback(int userid, bool status);
    #endregion
    #endregion
}
