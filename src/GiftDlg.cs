/*
 * Runs the gift window: opening it for a target user, filling gift slots from the gift list in
 * userData, checking the chosen gift and sending the gift request. When the server's reply
 * arrives, one of the Start…SendGiftAnim methods finds the target's on-screen position for its
 * scene and plays the send animation from the clicked gift button. sending marks a request in
 * flight; the animation starters clear it and close the panel, and StopSendAinm does the same when
 * no target is found.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 送礼窗口（房间 Canvas/Room/ImageGift，游戏场景 Canvas/ImageGift 等）：点头像打开，选礼物后 SendGiftService；
/// 服务器转发 107 后播放送礼动画（从所选礼物按钮飞向接收者），同时关闭窗口。
/// ImageGift 本身一直显示（各处用 GameObject.Find 找它），打开关闭的是礼物面板 BoomGiftInfo。
/// 礼物按钮：BoomGiftInfo/ImageGiftInfos/Gift{i}/Button{i}，名称 Gift{i}/TextName，价格 Gift{i}/TextPrice。
/// </summary>
public class GiftDlg : MonoBehaviour
{
    /// <summary>
    /// Read by ButtonPosition as the start point of the send animation.
    /// </summary>
    public int btn_click_index = 0;
    int targetUserid = -1;
    bool sending = false;

    Transform GiftInfos
    {
        get { return transform.Find("BoomGiftInfo/ImageGiftInfos"); }
    }

    void ShowPanel(bool show)
    {
        Transform panel = transform.Find("BoomGiftInfo");
        if (panel != null)
        {
            panel.gameObject.SetActive(show);
        }
    }

    void Awake()
    {
        Transform infos = GiftInfos;
        if (infos == null)
        {
            return;
        }
        // Slot i must hold a child named Button{i}; slots without one get no handler.
        for (int i = 0; i < infos.childCount; ++i)
        {
            Transform button = infos.GetChild(i).Find("Button" + i);
            if (button != null)
            {
                // Copied per iteration so each closure keeps its own index.
                int index = i;
                button.GetComponent<Button>().onClick.AddListener(() => OnClick_Gift(index));
            }
        }
    }

    public void ShowDialogGift(int targetUserid)
    {
        this.targetUserid = targetUserid;
        sending = false;
        gameObject.SetActive(true);
        ShowPanel(true);
        Refresh();
    }

    public void Refresh()
    {
        List<GiftItemData> list = NetManager.Instance().userData.giftItemDataList;
        // An empty list triggers a fetch; the slots stay hidden until Refresh runs again with
        // data.
        if (list.Count == 0)
        {
            WebSendMessage.Instance().SendGetGiftListService();
        }
        Transform infos = GiftInfos;
        if (infos == null)
        {
            return;
        }
        for (int i = 0; i < infos.childCount; ++i)
        {
            Transform gift = infos.GetChild(i);
            // Slots beyond the gift list are hidden; extra gifts with no slot are not shown.
            gift.gameObject.SetActive(i < list.Count);
            if (i >= list.Count)
            {
                continue;
            }
            Transform name = gift.Find("TextName");
            if (name != null)
            {
                name.GetComponent<Text>().text = list[i].title;
            }
            Transform price = gift.Find("TextPrice");
            if (price != null)
            {
                // A gift priced in gems shows the gem price; otherwise its gold price.
                price.GetComponent<Text>().text = list[i].diamond > 0 ? list[i].diamond + "宝石" : list[i].gold + "金币";
            }
        }
    }

    public void OnClick_Gift(int index)
    {
        UserData userData = NetManager.Instance().userData;
        // Ignores slots without a gift, which can happen while the list is still loading.
        if (index >= userData.giftItemDataList.Count)
        {
            return;
        }
        if (targetUserid == userData.userid)
        {
            CommonFunc.ShowMessage("不能给自己送礼物", 0f, null);
            return;
        }
        GiftItemData gift = userData.giftItemDataList[index];
        // Both gold and gem balances are checked, since a gift may have either price.
        if (userData.gold < gift.gold || userData.diamond < gift.diamond)
        {
            CommonFunc.ShowMessage(gift.diamond > 0 ? "宝石不足" : "金币不足", 0f, null);
            return;
        }
        btn_click_index = index;
        sending = true;
        WebSendMessage.Instance().SendSendGiftService(gift.id, targetUserid);
    }

    public void OnClick_Close()
    {
        ShowPanel(false);
    }

    Vector3 ButtonPosition()
    {
        Transform infos = GiftInfos;
        if (infos != null && btn_click_index < infos.childCount)
        {
            Transform button = infos.GetChild(btn_click_index).Find("Button" + btn_click_index);
            if (button != null)
            {
                return button.position;
            }
        }
        // Falls back to the dialog's own position when the clicked button cannot be found.
        return transform.position;
    }

    void PlaySendAnim(Vector3 target, int giftid)
    {
        GiftAnimUtil.Instance().PlaySendGiftAnim(ButtonPosition(), target, giftid);
        sending = false;
        ShowPanel(false);
    }

    public void StartHallSendGiftAnim(ReceiveGiftData data)
    {
        Transform root = GameObject.Find("Canvas/Room/PlayerInfoRoot").transform;
        for (int i = 0; i < root.childCount; ++i)
        {
            RoomMemberItem item = root.GetChild(i).GetComponent<RoomMemberItem>();
            // Only the member matching the target plays the animation; with no match the window
            // just closes.
            if (item != null && item.IsMySelf(data.targetuserid))
            {
                PlaySendAnim(root.GetChild(i).position, data.giftid);
                return;
            }
        }
        StopSendAinm();
    }

    public void StartManilaSendGiftAnim(ReceiveGiftData data)
    {
        GameObject players = GameObject.Find("Canvas/PlayerInfo");
        if (players != null)
        {
            for (int i = 0; i < players.transform.childCount; ++i)
            {
                PanelPlayer panelPlayer = players.transform.GetChild(i).GetComponent<PanelPlayer>();
                if (panelPlayer != null && panelPlayer.GetPlayerInfoData() != null && panelPlayer.GetPlayerInfoData().userid == data.targetuserid)
                {
                    PlaySendAnim(panelPlayer.transform.position, data.giftid);
                    return;
                }
            }
        }
        StopSendAinm();
    }

    public void StartDuelSendGiftAnim(ReceiveGiftData data)
    {
        ShowPanel(false);
        sending = false;
        // The duel scene plays its own gift animation, so this dialog only closes its panel.
        Duel_Game game = FindObjectOfType<Duel_Game>();
        if (game != null)
        {
            game.PlayDuelGiftAnim(data);
        }
    }

    public void StartBricksSendGiftAnim(Vector3 target, int giftid)
    {
        PlaySendAnim(target, giftid);
    }

    /// <summary>
    /// 送出后没有收到自己的送礼消息（房间成员刷新）时，结束等待并关闭窗口
    /// </summary>
    public void StopSendAinm()
    {
        // Does nothing when no gift request is in flight.
        if (sending)
        {
            sending = false;
            ShowPanel(false);
        }
    }
}
