/*
 * Represents one row of the hall room list. Refresh fills its title, head count and status, and a
 * click throttles, leaves the current room and asks to enter this one. Entry details come from the
 * room item data looked up by roomID, not from the row's labels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class RoomItem : MonoBehaviour
{
    [HideInInspector]
    public string roomTitle;
    public int roomID;

    public void OnClick_EnterRoom()
    {
        AudioManager.Instance().PlayBtnClick();

        Transform tf = GameObject.Find("Canvas/Hall").transform;
        HallDlg hallDlg = tf.GetComponent<HallDlg>();
        // HallDlg.lastClickTime is shared by every row, so any two enter clicks within 2.5 seconds
        // are refused.
        if (Time.time - hallDlg.lastClickTime < 2.5f)
        {
            CommonFunc.ShowMessage("进出房间速度过快，请稍等再进", 0);
            return;
        }
        hallDlg.lastClickTime = Time.time;
        NetManager.Instance().RequestLeaveRoom();
        RequestEnterRoom();
    }

    private void RequestEnterRoom()
    {
        RoomItemData data = NetManager.Instance().userData.GetRoomItemDataByID(roomID);
        // No entry, or a room id of zero or below, means the room is gone.
        if (data == null || data.roomid <= 0)
        {
            CommonFunc.ShowMessage("此房间已销毁，无法加入", 0);
            return;
        }
        Transform tf = GameObject.Find("Canvas/Hall").transform;
        HallDlg hallDlg = tf.GetComponent<HallDlg>();
        if (!string.IsNullOrEmpty(data.password))
        {
            // Password rooms only open the prompt and store the room id on HallDlg; no join
            // request is sent here.
            tf.Find("AskInputPwd").gameObject.SetActive(true);
            hallDlg.clickedRoomID = roomID;
        }
        else
        {
            // A room that has started is entered as a watcher.
            NetManager.Instance().watchMode = data.status != 0;
            hallDlg.SendCanJoinService(roomID, string.Empty);
        }
    }

    public void Refresh(int roomid, string strTitle, int nowNum, int limitNum, int status)
    {
        roomID = roomid;
        roomTitle = strTitle;

        Text text = transform.Find("TextTitle").GetComponent<Text>();
        text.text = strTitle;

        text = transform.Find("TextNum").GetComponent<Text>();

        string strNum = string.Format("{0}/{1}", nowNum, limitNum);
        // Status 0 colours the count and label green as not started; any other status colours them
        // red as started.
        text.text = (status == 0 ? "<color=#2edb4fff>" : "<color=#db2e4bff>") + strNum + "</color>";

        text = transform.Find("TextStatus").GetComponent<Text>();
        text.text = (status == 0 ? "<color=#2edb4fff>未开始</color>" : "<color=#db2e4bff>已开始</color>");
    }

    private void ScrollCellIndex(int idx)
    {
        List<RoomItemData> listRoomItem = NetManager.Instance().userData.roomItemDataList;
        // idx indexes roomItemDataList directly, so it must be below the list's count.
        RoomItemData data = listRoomItem[idx];
        Refresh(data.roomid, data.title, data.nowNum, data.maxNum, data.status);
    }
}
