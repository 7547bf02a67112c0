/*
 * Lets a room owner invite recent online players or community friends to the current room. The
 * shared static InvitePlayerItemUI.userType picks the list, 1 for community friends and 2 for
 * recent online users, and both Refresh and OnClick_Invite read it. Recent users are fetched from
 * the server, and HallReplies calls Refresh when they arrive; friends are shown straight from
 * userData. A successful invite goes through AfterInvite, which closes the window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 房间邀请（RoomDlg.invitePrefab，名为 Room/Invite）：列出最近在线玩家（社群好友需社群 SDK），勾选后 InviteUserService。
/// 列表是 ScrollView 上的 LoopVerticalScrollRect，格子是 InvitePlayerItemUI。
/// </summary>
public class InviteDlg : MonoBehaviour
{
    void OnEnable()
    {
        // Each opening starts on the recent-online list and fetches it again.
        OnClick_Recent();
    }

    public void OnClick_Recent()
    {
        InvitePlayerItemUI.userType = 2;
        WebSendMessage.Instance().SendQueryRecentOnlineUsers();
    }

    public void OnClick_GangFriend()
    {
        // Community friends exist only after a successful community SDK login.
        if (!NetManager.Instance().userData.isGangSDKInit)
        {
            CommonFunc.ShowMessage("社群初始化失败，无法获取好友", 0f, null);
            return;
        }
        InvitePlayerItemUI.userType = 1;
        Refresh();
    }

    public void Refresh()
    {
        UserData userData = NetManager.Instance().userData;
        int count = InvitePlayerItemUI.userType == 1 ? userData.gangFriendList.Count : userData.recentOnlineUsersList.Count;
        Transform scroll = transform.Find("ScrollView");
        // Sets the row count and refills cells so rows rebuild from the current list.
        scroll.GetComponent<LoopVerticalScrollRect>().totalCount = count;
        scroll.GetComponent<LoopVerticalScrollRect>().RefillCells();
        transform.Find("TextEmpty").gameObject.SetActive(count == 0);
    }

    public void OnClick_Invite()
    {
        UserData userData = NetManager.Instance().userData;
        List<string> ids = new List<string>();
        if (InvitePlayerItemUI.userType == 1)
        {
            // Friends are invited by friend id; recent users by user id converted to text.
            foreach (XPGangFriendBean bean in userData.gangFriendList)
                if (bean.isSelected)
                    ids.Add(bean.bean.friendid);
        }
        else
        {
            foreach (XPRecentOnlineUserBean bean in userData.recentOnlineUsersList)
                if (bean.isSelected)
                    ids.Add(bean.bean.userid.ToString());
        }
        if (ids.Count == 0)
        {
            CommonFunc.ShowMessage("请选择要邀请的玩家", 0f, null);
            return;
        }
        RoomData room = userData.curRoomData;
        // Selected ids are sent comma-joined, e.g. "12,34", with the room's id, password and
        // title.
        WebSendMessage.Instance().SendInviteUsers(string.Join(",", ids.ToArray()), userData.nickname, CommonFunc.GetGameChineseName(userData.gameid),
            room.roomid, room.password, room.title, InvitePlayerItemUI.userType);
    }

    public void OnClick_Close()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// InviteUserService 成功：清除勾选，关闭窗口
    /// </summary>
    public static void AfterInvite()
    {
        // Clears the recent-online selections so a later invite starts unchecked.
        foreach (XPRecentOnlineUserBean bean in NetManager.Instance().userData.recentOnlineUsersList)
            bean.isSelected = false;
        GameObject go = GameObject.Find("Canvas/Room/Invite");
        if (go != null)
        {
            Destroy(go);
        }
    }
}
