/*
 * Keeps the top player bar in step with CCS_Data.playerList. Item i under ImageBg/Player shows
 * player i, so every update finds a player's item by list position. Refresh clones the first child
 * until there are enough items, hides the spare ones and rewrites names and scores. The Update
 * methods change one field of one item, and the gift methods look up the sender's and the target's
 * items by userid to place the animation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 卡卡颂顶部的玩家栏：名字、得分、剩余旗帜、当前行动者、离线标记、送礼动画
/// 每个玩家一项（ImageBg/Player 下，第一项为模板）：TextName、TextScore、TextFlag、ImageAct、ImageOffline、ImageTrumpet
/// </summary>
public class CCS_GameTopDlg : MonoBehaviour
{
    private Transform GetPlayerRoot()
    {
        return transform.Find("ImageBg/Player");
    }

    private Transform GetItem(int index)
    {
        Transform root = GetPlayerRoot();
        // An index out of range gives null, and the callers then skip that player.
        return index >= 0 && index < root.childCount ? root.GetChild(index) : null;
    }

    private void SetText(Transform item, string path, string text)
    {
        // A missing child is skipped without error.
        Transform t = item.Find(path);
        if (t != null)
        {
            t.GetComponent<Text>().text = text;
        }
    }

    private void SetVisible(Transform item, string path, bool visible)
    {
        Transform t = item.Find(path);
        if (t != null)
        {
            t.gameObject.SetActive(visible);
        }
    }

    public void Refresh()
    {
        Transform root = GetPlayerRoot();
        List<CCS_Player> players = CCS_Data.Instance().playerList;
        // Items are cloned only when there are more players than items; one template and three
        // players adds Player1 and Player2. Items are not destroyed here, only hidden.
        for (int i = root.childCount; i < players.Count; i++)
        {
            GameObject item = Instantiate(root.GetChild(0).gameObject, root);
            item.name = "Player" + i;
        }
        for (int i = 0; i < root.childCount; i++)
        {
            Transform item = root.GetChild(i);
            item.gameObject.SetActive(i < players.Count);
            if (i >= players.Count)
            {
                continue;
            }
            SetText(item, "TextName", players[i].nickname);
            SetText(item, "TextScore", players[i].score.ToString());
            // For every shown player the flag text, the act marker and the gift marker are reset,
            // and the score comes from the player object.
            SetText(item, "TextFlag", "7");
            SetVisible(item, "ImageAct", false);
            SetVisible(item, "ImageTrumpet", false);
        }
        RefreshAllMembersOffLine();
    }

    public void UpdateFlagCount(int playerIndex, int count)
    {
        Transform item = GetItem(playerIndex);
        if (item != null)
        {
            SetText(item, "TextFlag", count.ToString());
        }
    }

    public void UpdateScore(int playerIndex, int score)
    {
        Transform item = GetItem(playerIndex);
        if (item != null)
        {
            SetText(item, "TextScore", score.ToString());
        }
    }

    public void UpdateWhoAct(int userid)
    {
        List<CCS_Player> players = CCS_Data.Instance().playerList;
        for (int i = 0; i < players.Count; i++)
        {
            Transform item = GetItem(i);
            if (item != null)
            {
                SetVisible(item, "ImageAct", players[i].userid == userid);
            }
        }
    }

    public void RefreshAllMembersOffLine()
    {
        List<CCS_Player> players = CCS_Data.Instance().playerList;
        UserData userData = NetManager.Instance().userData;
        for (int i = 0; i < players.Count; i++)
        {
            Transform item = GetItem(i);
            // In AI mode no item's offline marker is changed.
            if (item == null || CCS_Data.Instance().runMode == CCS_RunMode.AI)
            {
                continue;
            }
            int index = userData.GetIndexOfRoomMemberDataByUserID(players[i].userid);
            // A player missing from the room member list counts as offline.
            bool offLine = index < 0 || userData.roomMemberDataList[index].offLine;
            SetVisible(item, "ImageOffline", offLine);
        }
    }

    private Transform GetItemByUserid(int userid)
    {
        List<CCS_Player> players = CCS_Data.Instance().playerList;
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].userid == userid)
            {
                return GetItem(i);
            }
        }
        return null;
    }

    public void StartCarcassonneSendGiftAnim(ReceiveGiftData receiveGiftData)
    {
        Transform from = GetItemByUserid(receiveGiftData.userid);
        Transform to = GetItemByUserid(receiveGiftData.targetuserid);
        // The sender and the target must both be shown players, or no animation plays.
        if (from != null && to != null)
        {
            GiftAnimUtil.Instance().PlaySendGiftAnim(from.position, to.position, receiveGiftData.giftid);
        }
    }

    public void PlayCarcassonneGiftAnim(ReceiveGiftData receiveGiftData)
    {
        Transform from = GetItemByUserid(receiveGiftData.userid);
        Transform to = GetItemByUserid(receiveGiftData.targetuserid);
        if (from != null && to != null)
        {
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(from.position, to.position, receiveGiftData.giftid);
        }
    }
}
