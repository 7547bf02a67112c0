/*
 * Drives the room screen: the seat grid, the ready and seat buttons, the speak button, the
 * call-members cooldown, a countdown label and gift animations. Nearly all state is read from the
 * NetManager user data (current room, member list, local user id, cooldown timestamps), so
 * RefreshRoom must run after that data changes to rebuild the grid and the ready button. The shown
 * click handlers only send requests through WebSendMessage and leave the local data untouched.
 * VoiceController reports speaking events back through the three callbacks registered in OnEnable.
 */
using SG;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Mr_Jack;

public class RoomDlg : MonoBehaviour
{
    /// <summary>
    /// Countdown sequence; StopCountdown kills it, and ShowCancelReady uses its active state to
    /// decide whether to announce a cancel.
    /// </summary>
    private Sequence seq;
    private GlobalListener globalListener;
    /// <summary>
    /// Per-step delay for the cooldown coroutine, rebuilt in CalledRoomMember as one two-hundredth
    /// of the full cooldown.
    /// </summary>
    private WaitForSeconds coolDownWaits;          // 房间召集冷却时间

    [SerializeField] private Sprite sprSpeakOff;       // “麦克—开”图片
    [SerializeField] private Sprite sprSpeakOn;        // “麦克—关”图片
    [SerializeField] private Sprite sprSeatUp;         // “上座”图片
    [SerializeField] private Sprite sprSeatDown;       // “下座”图片
    [SerializeField] private Sprite sprCallNormal;     // 房间召集图片
    [SerializeField] private Sprite sprCalling;        // 房间召集冷却中按钮图片
    [SerializeField] private GameObject invitePrefab;
    [SerializeField] private Image callRoomMember;     // 召集指定玩家按钮节点, 用于控制召集按钮显示
    [SerializeField] private Image callCoolDown;       // 召集按钮冷却动画节点, 用于控制动画显示
    [SerializeField] private Button buttonReady;       // 准备按钮

    /// <summary>
    /// Target user ids of gift animations received since the last RefreshRoom; StopSendAnim walks
    /// the list and then clears it.
    /// </summary>
    List<int> listId = new List<int>();

    private void OnEnable()
    {
        // Registering on every enable keeps the voice events pointed at this dialog's speak button
        // and seat icons.
        VoiceController voiceController = GameObject.Find("Canvas").GetComponent<VoiceController>();
        voiceController.InitCallback(SpeakRequestSuccess, StopSpeakStatus, SetPlayIconVisible);

        // 如果启动了，就播放一下
        if (NetManager.Instance().netLouder.HallLouderReady && NetManager.Instance().netLouder.RoomLouderReady)
        {
            NetManager.Instance().netLouder.PlayLouder();
        }

        // 根据保存的战果在打开界面时候显示时间节点
        float fCoolDown = NetManager.Instance().userData.callRoomMemberCoolDownTime;
        // coolDown > 0说明已经开始了冷却, 此时再次显示页面的话需要根据状态显示节点和冷却时间
        // 只有当开始冷却后才需要计算当前剩余时间, 更新冷却节点显示动画
        if (NetManager.Instance().userData.callRoomMemberRealTime > 0)
        {
            // Remaining time is the configured cooldown minus the realtime elapsed since the call
            // was made: a 30 s cooldown started at 100 s and reopened at 112 s leaves 18 s. A
            // start time of zero or less means no call was made, so no cooldown state is applied.
            CalledRoomMember(fCoolDown - (Time.realtimeSinceStartup - NetManager.Instance().userData.callRoomMemberRealTime));
        }
    }

    /// <summary>
    /// 重设房间内最大座位数
    /// </summary>
    /// <param name="count"></param>
    private void ResetRoomMembers(int count)
    {
        Transform tf = transform.Find("PlayerInfoRoot");
        // The loops touch children 0 to 8, so PlayerInfoRoot needs nine seat children and count
        // should be at most nine; seats from count upward are hidden.
        for (int i = 0; i < count; i++)
        {
            Transform child = tf.GetChild(i);
            child.gameObject.SetActive(true);
        }
        for (int i = count; i < 9; i++)
        {
            Transform child = tf.GetChild(i);
            child.gameObject.SetActive(false);
        }
    }

    public void OnClick_ImageTrump()
    {
        Transform _TfCanvas = GameObject.Find("Canvas").transform;
        _TfCanvas.Find("NotificationDlg").gameObject.SetActive(true);
    }

    public void OnClick_Return()
    {
        AudioManager.Instance().PlayBtnClick();
        // The leave request goes out before the screen swaps back to the hall; the ready toggle,
        // voice stream and gift effects are then reset so the next room starts clean.
        NetManager.Instance().RequestLeaveRoom();

        Transform tfHallBottom = GameObject.Find("Canvas").transform.Find("HallBottom");
        tfHallBottom.gameObject.SetActive(true);

        Transform tf = GameObject.Find("Canvas").transform.Find("Hall");
        tf.gameObject.SetActive(true);

        Transform tfRoom = GameObject.Find("Canvas").transform.Find("Room");
        tfRoom.gameObject.SetActive(false);

        // A ready toggle left on is flipped back through ChangeButtonImage.
        ToggleButtonController ctr = buttonReady.GetComponent<ToggleButtonController>();
        if (ctr.isOn)
        {
            ctr.ChangeButtonImage();
        }

        VoiceController voiceController = GameObject.Find("Canvas").GetComponent<VoiceController>();
        if (voiceController != null)
        {
            voiceController.StopRtmp();
        }

        // 离开房间时清除礼物动画
        GiftAnimUtil.Instance().StopAllAnim();
    }

    public void OnClick_Watch()
    {
        AudioManager.Instance().PlayBtnClick();

        WebSendMessage.Instance().SendGetLookerListService(NetManager.Instance().userData.curRoomData.roomid);
        Transform tf = transform.Find("Watch");
        tf.gameObject.SetActive(true);
    }

    public void OnClick_Ready()
    {
        AudioManager.Instance().PlayBtnClick();

        // The toggle state is inverted when sent, so the request asks for the opposite of what the
        // button shows.
        bool isReady = buttonReady.GetComponent<ToggleButtonController>().isOn;
        if (NetManager.Instance().userData.curRoomData.roomid == -1)
        {
            return;
        }
        RoomData roomData = NetManager.Instance().userData.curRoomData;
        if (roomData.roomid <= 0)
            return;

        bool bExist = false;
        int userid = NetManager.Instance().userData.userid;
        List<RoomMemberData> lst = NetManager.Instance().userData.roomMemberDataList;
        // Readying is allowed only for users found in the seated member list; anyone else gets a
        // message and no request.
        for (int i = 0; i < lst.Count; i++)
        {
            if (lst[i].userid == userid)
            {
                bExist = true;
                break;
            }
        }
        if (!bExist)
        {
            CommonFunc.ShowMessage("未上座，无法准备", 0);
            return;
        }
        else
        {
            WebSendMessage.Instance().SendReadyService(NetManager.Instance().userData.curRoomData.roomid, !isReady);
        }
    }

    public void OnClick_Seat()
    {
        AudioManager.Instance().PlayBtnClick();
        // Seated users request to stand and unseated users request to sit, decided by whether
        // their id is in the member list.
        WebSendMessage.Instance().SendSeatService(NetManager.Instance().userData.curRoomData.roomid, !CheckSeatStatus());
    }

    public void OnClick_Invite()
    {
        AudioManager.Instance().PlayBtnClick();
        // A new invite dialog is instantiated under the room on each click.
        GameObject dlg = Instantiate(invitePrefab);
        dlg.name = "Invite";
        dlg.transform.SetParent(transform, false);
    }

    public void OnClick_Share()
    {
        AudioManager.Instance().PlayBtnClick();
        GameObject.Find("GlobalListener").GetComponent<GlobalListener>().ShareSDK_Invite();
    }

    public void OnClick_Speak()
    {
        AudioManager.Instance().PlayBtnClick();
        VoiceController voiceController = GameObject.Find("Canvas").GetComponent<VoiceController>();
        // The button is disabled only when the request is accepted; SpeakRequestSuccess or
        // StopSpeakStatus re-enable it through the callbacks registered in OnEnable.
        if (!voiceController.RequestSpeak())
        {
            return;
        }
        Transform tf = transform.Find("ImageBottomBg/ButtonSpeak");
        tf.GetComponent<Button>().interactable = false;
    }

    public void SpeakRequestSuccess()
    {
        Transform tf = transform.Find("ImageBottomBg/ButtonSpeak");
        tf.GetComponent<Image>().sprite = sprSpeakOn;
        tf.GetComponent<Button>().interactable = true;
    }

    public void StopSpeakStatus()
    {
        Transform tf = transform.Find("ImageBottomBg/ButtonSpeak");
        tf.GetComponent<Image>().sprite = sprSpeakOff;
        tf.GetComponent<Button>().interactable = true;
    }

    // 设置播放图像的显示
    void SetPlayIconVisible(int userid, bool visible)
    {
        Transform tfPlayerRoot = transform.Find("PlayerInfoRoot");
        // Hiding clears the speak icon on every seat; showing lights only seats whose member
        // matches userid and clears all the others.
        int roomMems = tfPlayerRoot.childCount;

        // 只要隐藏，一定执行隐藏
        if (!visible)
        {
            for (int i = 0; i < roomMems; ++i)
            {
                Transform child = tfPlayerRoot.GetChild(i);
                Transform imgSpeak = child.Find("ImageSpeak");
                imgSpeak.gameObject.SetActive(visible);

            }
        }
        else
        {
            // 显示化，则需要判断一下
            for (int i = 0; i < roomMems; ++i)
            {
                Transform child = tfPlayerRoot.GetChild(i);
                RoomMemberItem itemInfo = child.GetComponent<RoomMemberItem>();
                if (visible && itemInfo.roomMemberData != null && itemInfo.roomMemberData.userid == userid)
                {
                    Transform imgSpeak = child.Find("ImageSpeak");
                    imgSpeak.gameObject.SetActive(true);
                }
                else
                {
                    Transform imgSpeak = child.Find("ImageSpeak");
                    imgSpeak.gameObject.SetActive(false);
                }

            }
        }
    }

    /// <summary>
    /// 召集房间成员
    /// </summary>
    public void OnClick_CallRoomMember()
    {
        AudioManager.Instance().PlayBtnClick();
        UserData data = NetManager.Instance().userData;
        // Sends the call request with the room id, password and title; this method does not start
        // the cooldown display.
        WebSendMessage.Instance().SendInviteRecentService(data.nickname,
            CommonFunc.GetGameChineseName(data.gameid), data.curRoomData.roomid, data.curRoomData.password, data.curRoomData.title, 2);
    }

    /// <summary>
    /// 冷却召集按钮
    /// </summary>
    /// <param name="fTime">剩余时间</param>
    public void CalledRoomMember(float fTime)
    {
        float coolDownTime = NetManager.Instance().userData.callRoomMemberCoolDownTime;
        // A remaining time outside (0, cooldown] restores the normal sprite and hides the overlay;
        // inside it the button is disabled and the coroutine animates what is left.
        if (fTime > 0f && fTime <= coolDownTime)
        {
            callRoomMember.sprite = sprCalling;
            callRoomMember.GetComponent<Button>().interactable = false;
            callCoolDown.gameObject.SetActive(true);

            // coolDownWaits must be set before the coroutine starts, because every step yields it.
            coolDownWaits = new WaitForSeconds(coolDownTime / 200f);
            StartCoroutine(CallRoomMemberCoolDown(fTime));
        }
        else
        {
            callRoomMember.sprite = sprCallNormal;
            callRoomMember.GetComponent<Button>().interactable = true;
            callCoolDown.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 召集按钮冷却动画协程
    /// </summary>
    /// <param name="fTime">剩余时间</param>
    IEnumerator CallRoomMemberCoolDown(float fTime)
    {
        float coolDownTime = NetManager.Instance().userData.callRoomMemberCoolDownTime;
        // The fill runs in 200 steps of cooldown/200 seconds, and index is how many steps remain.
        // With a 10 s cooldown and 4 s left, index is 80, i runs from 120 to 199, fillAmount falls
        // from 0.395 to 0, and 80 waits of 0.05 s take 4 s.
        int index = (int)(200 / coolDownTime * fTime);

        for (int i = 200 - index; i < 200; ++i)
        {
            callCoolDown.fillAmount = 0.995f - i * 0.005f;
            yield return coolDownWaits;
        }

        // When the loop ends the button returns to its callable state.
        callRoomMember.sprite = sprCallNormal;
        callRoomMember.GetComponent<Button>().interactable = true;
        callCoolDown.gameObject.SetActive(false);
    }

    public void OnClick_Chat()
    {
        Transform _TfChat = transform.Find("Chat");
        _TfChat.gameObject.SetActive(true);
    }

    private void OnDisable()
    {
        // Disabling the room stops any running countdown and hides its label.
        StopCountdown();
    }

    /// <summary>
    /// 刷新房间名
    /// </summary>
    /// <param name="strTitleName"></param>
    public void RefreshRoomTitle(string strTitleName)
    {
        Transform tf = transform.Find("ImageTop/Title");
        Text text = tf.GetComponent<Text>();
        text.text = strTitleName;
    }

    /// <summary>
    /// 根据位置更新数据，带空位置补位为null
    /// </summary>
    /// <param name="maxSeat"></param>
    /// <returns></returns>
    private List<RoomMemberData> GetArrangeRoomMemeberDataList(int maxSeat)
    {
        // Builds a list indexed by seat: each seat gets the members whose seatNum equals it, or
        // null when none matched, detected by the list length still equalling i. For maxSeat 3
        // with members in seats 0 and 2 the result is [member0, null, member2].
        List<RoomMemberData> roomDataList = NetManager.Instance().userData.roomMemberDataList;
        List<RoomMemberData> arrangeRoomMemberDataList = new List<RoomMemberData>();
        for (int i = 0; i < maxSeat; ++i)
        {
            for (int j = 0; j < roomDataList.Count; ++j)
            {
                if (roomDataList[j].seatNum == i)
                {
                    arrangeRoomMemberDataList.Add(roomDataList[j]);
                }
            }

            // 如果一个都没找到，补空位
            if (arrangeRoomMemberDataList.Count == i)
            {
                arrangeRoomMemberDataList.Add(null);
            }
        }
        return arrangeRoomMemberDataList;
    }

    public void RefreshRoom()
    {
        RoomData roomData = NetManager.Instance().userData.curRoomData;
        // With no room id above zero there is no room to draw, so the grid is left as it is.
        if (roomData.roomid <= 0)
            return;
        List<RoomMemberData> roomDataList = GetArrangeRoomMemeberDataList(roomData.maxNum);

        Transform tf = transform.Find("PlayerInfoRoot");
        tf.gameObject.SetActive(true);
        // Seat children past maxNum are hidden before the arranged list is written into the first
        // maxNum children.
        ResetRoomMembers(roomData.maxNum);

        // UI上座按钮状态
        Transform btnSeat = transform.Find("ImageBottomBg/ButtonSeat");
        if (CheckSeatStatus())
        {
            btnSeat.GetComponent<Image>().sprite = sprSeatDown;
        }
        else
        {
            btnSeat.GetComponent<Image>().sprite = sprSeatUp;
        }

        Transform tfPlayers = transform.Find("PlayerInfoRoot");
        RoomMemberData roomMemberData = null;
        for (int i = 0; i < roomDataList.Count; ++i)
        {

            roomMemberData = roomDataList[i];

            Transform child = tfPlayers.GetChild(i);
            RoomMemberItem itemInfo = child.GetComponent<RoomMemberItem>();
            // The item keeps the reference, null for an empty seat, so avatar clicks and gift
            // lookups can find the member by seat.
            itemInfo.roomMemberData = roomMemberData;
            if (roomMemberData == null )
            {
                ResetItem(child);
                continue;
            }
            
            RefreshItem(child,roomMemberData);
        }
        // Gift bookkeeping and the ready toggle are synced after the grid, so both see the new
        // member list.
        StopSendAnim();
        RefreshReadyButton();
    }

    // 检查座位情况
    private bool CheckSeatStatus()
    {
        // 房间未上座玩家数据
        bool bSeat = false;
        // Returns true only when the local user id appears among the room members.
        List<RoomMemberData> lst = NetManager.Instance().userData.roomMemberDataList;
        if (lst.Count <= 0)
            bSeat = false;
        foreach (RoomMemberData roomMamberData in lst)
        {
            if (roomMamberData.userid == NetManager.Instance().userData.userid)
            {
                bSeat = true;
                break;
            }
        }
        return bSeat;
    }

    private void ResetItem(Transform child)
    {
        // Clears every label and badge of an empty seat and resets its avatar image.
        Text text = child.Find("TextName").GetComponent<Text>();
        text.text = string.Empty;
        text = child.Find("TextPower").GetComponent<Text>();
        text.text = string.Empty;
        child.Find("ImagePower").gameObject.SetActive(false);
        child.Find("ImageSpeak").gameObject.SetActive(false);
        child.Find("ImageReady").gameObject.SetActive(false);
        child.GetComponent<RoomMemberItem>().SetNumBg(false);
        child.Find("ImageTitle").gameObject.SetActive(false);
        child.Find("TextTitle").gameObject.SetActive(false);

        Transform btnAvatar = child.Find("ButtonAvatar");
        Image imgAvatar = btnAvatar.GetComponent<Image>();
        btnAvatar.GetComponent<AsyncImageDownload>().ResetImage(imgAvatar);
    }

    private void RefreshItem(Transform child, RoomMemberData data)
    {
        Text text = child.Find("TextName").GetComponent<Text>();
        text.text = data.nickName;
        if (data.userid == NetManager.Instance().userData.userid)
        {
            // The local user's name is tinted (0, 1, 0.82) in RGB; every other name is white.
            text.color = new Color(0, 255f / 255, 210f / 255);
        }
        else
        {
            text.color = Color.white;
        }
        text = child.Find("TextPower").GetComponent<Text>();
        text.text = string.Format("战力:{0}", data.userGameData.standings.ToString());
        text.color = CommonFunc.GetColorByPower(data.userGameData.standings);
        child.Find("ImagePower").gameObject.SetActive(true);

        RoomMemberItem itemInfo = child.GetComponent<RoomMemberItem>();
        // Offline status takes priority over ready status inside SetReadyImage.
        itemInfo.SetReadyImage(data.offLine, data.readyStatus);
        itemInfo.SetNumBg(data.userid == NetManager.Instance().userData.userid);

        // The avatar is loaded from the first skin URL, and only when the list has one.
        if (data.skinUrlList.Count > 0)
        {
            Transform btnAvatar = child.Find("ButtonAvatar");
            Image imgAvatar = btnAvatar.GetComponent<Image>();
            AsyncImageDownload asyncImageDown = btnAvatar.GetComponent<AsyncImageDownload>();
            asyncImageDown.SetAsyncImage(data.skinUrlList[0], imgAvatar);
        }

        Transform tfTitle = child.Find("TextTitle");
        Transform tfTitleBg = child.Find("ImageTitle");

        // The title text and its background are shown together, and only for a non-empty title.
        if (string.IsNullOrEmpty(data.title))
        {
            tfTitle.gameObject.SetActive(false);
            tfTitleBg.gameObject.SetActive(false);
        }
        else
        {
            tfTitle.gameObject.SetActive(true);
            tfTitleBg.gameObject.SetActive(true);
            tfTitle.GetComponent<Text>().text = data.title;
        }
    }

    /// <summary>
    /// 根据自身准备情况更新图片
    /// </summary>
    private void RefreshReadyButton()
    {
        // With no member entry for the local user, isOn is set true before ChangeButtonImage runs;
        // with an entry, ChangeButtonImage runs only when readyStatus and isOn differ.
        RoomMemberData data = NetManager.Instance().userData.GetRoomMemberDataByUserID(NetManager.Instance().userData.userid);
        if (data == null)
        {
            ToggleButtonController ctr = buttonReady.GetComponent<ToggleButtonController>();
            ctr.isOn = true;
            ctr.ChangeButtonImage();
        }
        else
        {
            ToggleButtonController ctr = buttonReady.GetComponent<ToggleButtonController>();
            if (data.readyStatus != ctr.isOn)
            {
                ctr.ChangeButtonImage();
            }
        }
    }

    private void OnComplete()
    {
        Transform tf = transform.Find("Countdown");
        Text text = tf.GetComponentInChildren<Text>();
        // The label holds an integer that drops by one on each call, and the Countdown node hides
        // when it reaches zero; a non-numeric label makes int.Parse throw.
        int value = int.Parse(text.text) - 1;
        text.text = value.ToString();

        if (value == 0)
        {
            tf.gameObject.SetActive(false);
        }
    }

    public void StopCountdown()
    {
        if (seq != null)
        {
            // Only an existing sequence is killed, and the label is hidden along with it.
            seq.Kill();
            Transform tf = transform.Find("Countdown");
            tf.gameObject.SetActive(false);
        }
    }

    internal void ShowCancelReady(bool bReady, string sNickName)
    {
        // A cancel notice appears only for an unready event while the countdown sequence is still
        // active.
        if (!bReady && seq != null && seq.IsActive())
        {
            CommonFunc.ShowMessage(sNickName + "取消了准备", 0);
        }
    }

    public void ShowGift()
    {
        // Nothing happens when the room node is not in the scene.
        GameObject objRoom = GameObject.Find("Canvas/Room");
        if(objRoom == null)
        {
            return;
        }
        Transform tf = objRoom.transform.Find("ImageGift");
        tf.gameObject.SetActive(true);
        tf.GetComponent<GiftDlg>().Refresh();
    }

    // 收到了礼物动画信息
    public void PlayGiftAnim(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
            return;

        // 把ID添加至数组
        listId.Add(receiveGiftData.targetuserid);

        // 如果是自己送的礼物，需要立即开始动画，随着收到消息断开动画。
        if (receiveGiftData.userid == NetManager.Instance().userData.userid)
        {
            PlaySendGiftAnim(receiveGiftData);
        }
        else
        {
            PlayReceiveGiftAnim(receiveGiftData);
        }
    }

    // 自己送出礼物
    public void PlaySendGiftAnim(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
            return;

        // Both the node and its GiftDlg are checked, so a missing gift dialog skips the animation
        // without error.
        GameObject objRoom = GameObject.Find("Canvas/Room/ImageGift");
        if (objRoom != null)
        {
            GiftDlg objGift = objRoom.GetComponent<GiftDlg>();
            if (objGift != null)
                objGift.StartHallSendGiftAnim(receiveGiftData);
        }
    }

    // 他人送出礼物
    // 接受者礼物动画
    public void PlayReceiveGiftAnim(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
            return;

        Transform meInfo = null;
        Transform targetInfo = null;
        Transform tfPlayerRoot = transform.Find("PlayerInfoRoot").transform;

        // 截取目标头像的位置（接收者）
        // 找到自己和目标的两个人，然后执行道
        if (tfPlayerRoot != null)
        {

            // Scans every seat for the sender and the receiver; empty seats never match, because
            // IsMySelf returns false on null data.
            for (int i = 0; i < tfPlayerRoot.childCount; ++i)
            {
                Transform child = tfPlayerRoot.GetChild(i);
                RoomMemberItem itemInfo = child.GetComponent<RoomMemberItem>();

                if (itemInfo != null)
                {
                    if (itemInfo.IsMySelf(receiveGiftData.userid))
                    {
                        meInfo = child;
                    }

                    if (itemInfo.IsMySelf(receiveGiftData.targetuserid))
                    {
                        targetInfo = child;
                    }
                }
            }
        }

        // With both seats found the animation flies from sender to receiver; with only the
        // receiver seated it plays in place at the receiver; with no receiver seat nothing plays.
        if (meInfo != null && targetInfo != null)
        {
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(meInfo.position, targetInfo.position, receiveGiftData.giftid);
        }

        // 送礼者不在座位上时，只在接收者处播放
        if (meInfo == null && targetInfo != null)
        {
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(targetInfo.position, targetInfo.position, receiveGiftData.giftid);
        }
    }

    private void StopSendAnim()
    {
        // For each recorded target id, the gift dialog's StopSendAinm is called once per room
        // member whose id differs from that target; the list is then emptied so the same ids are
        // not handled again.
        foreach (int otherInfoId in listId)
        {
            List<RoomMemberData> roomDataList = NetManager.Instance().userData.roomMemberDataList;
            {
                for (int i = 0; i < roomDataList.Count; ++i)
                {
                    if (otherInfoId != roomDataList[i].userid)
                    {
                        GameObject objRoom = GameObject.Find("Canvas/Room/ImageGift");
                        if (objRoom != null)
                        {
                            GiftDlg objGift = objRoom.GetComponent<GiftDlg>();
                            if (objGift != null)
                                objGift.StopSendAinm();
                        }
                    }
                }
            }
        }
        listId.Clear();
    }
}
