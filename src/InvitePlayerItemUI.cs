/*
 * Fills one invite list cell from either the friend list or the recent online list in the user
 * data. The choice comes from the static userType, which every cell shares. The cell's Toggle is
 * mirrored into the bean it shows.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class InvitePlayerItemUI : MonoBehaviour
{
    /// <summary>
    /// 1 selects gangFriendList and 2 selects recentOnlineUsersList; any other value leaves cells
    /// untouched and ignores toggles.
    /// </summary>
    public static int userType = 0;
    private XPGangFriendBean xpBean;
    private XPRecentOnlineUserBean xpRecentBean;

    private void ScrollCellIndex(int idx)
    {
        if(userType == 1)//gangFriend
        {
            // An index past the end of the chosen list leaves the cell showing whatever it already
            // held.
            if (idx >= NetManager.Instance().userData.gangFriendList.Count)
            {
                return;
            }
            XPGangFriendBean bean = NetManager.Instance().userData.gangFriendList[idx];
            Refresh(bean);
        }
        else if (userType == 2)
        {
            if (idx >= NetManager.Instance().userData.recentOnlineUsersList.Count)
            {
                return;
            }
            XPRecentOnlineUserBean bean = NetManager.Instance().userData.recentOnlineUsersList[idx];
            Refresh(bean);
        }
        else
        {
            return;
        }
    }

    public void Refresh(XPGangFriendBean bean)
    {
        Debug.Log("XPGangFriendBean Refresh");
        xpBean = bean;
        Transform headTrans = transform.Find("Head/Avatar");
        RectangleImage headImage = headTrans.GetComponent<RectangleImage>();
        this.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(xpBean.bean.iconurl, headImage);

        Transform nickname = transform.Find("Head/Nickname");
        Text txtNickname = nickname.GetComponent<Text>();
        txtNickname.text = xpBean.bean.nickname;

        // The bean's stored flag sets the toggle, so a refreshed cell shows that row's saved
        // selection.
        this.GetComponent<Toggle>().isOn = bean.isSelected;

    }

    public void Refresh(XPRecentOnlineUserBean bean)
    {
        Debug.Log("XPRecentOnlineUserBean Refresh");
        xpRecentBean = bean;
        Transform headTrans = transform.Find("Head/Avatar");
        RectangleImage headImage = headTrans.GetComponent<RectangleImage>();
        this.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(xpRecentBean.bean.iconurl, headImage);

        Transform nickname = transform.Find("Head/Nickname");
        Text txtNickname = nickname.GetComponent<Text>();
        txtNickname.text = xpRecentBean.bean.nickname;

        this.GetComponent<Toggle>().isOn = bean.isSelected;

    }

    /// <summary>
    /// Writes into the bean last given to Refresh for the current userType. That bean is the same
    /// instance held in the user data list, so the list entry changes too.
    /// </summary>
    public void OnValueChange(bool isOn)
    {
        if(userType == 1)
        {
            xpBean.isSelected = isOn;
        }
        else if (userType == 2)
        {
            xpRecentBean.isSelected = isOn;
        }

    }
}
