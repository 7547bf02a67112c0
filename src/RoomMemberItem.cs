/*
 * Per-seat component that holds the member data written by RoomDlg.RefreshRoom, with null marking
 * an empty seat. It answers identity checks for gift animations, opens the gift dialog for its
 * member, and switches its ready and seat-number sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomMemberItem : MonoBehaviour
{
    [SerializeField] private Sprite spriteReady;
    [SerializeField] private Sprite spriteOffLine;
    [SerializeField] private Sprite spriteMyNumberBg;       // 本人的座位号背景
    [SerializeField] private Sprite spriteOtherNumberBg;    // 他人的座位号背景
    [HideInInspector]
    public RoomMemberData roomMemberData;

    public void OnClick_Avatar()
    {
        // Empty seats ignore clicks, and nothing opens unless the gift dialog node exists.
        if (roomMemberData == null )
        {
            return;
        }
        GameObject objRoom = GameObject.Find("Canvas/Room/ImageGift");
        if (objRoom == null)
            return;
        GiftDlg itemGift = objRoom.GetComponent<GiftDlg>();
        if (itemGift != null)
            itemGift.ShowDialogGift(roomMemberData.userid);
    }

    public bool IsMySelf(int userid)
    {
        if(roomMemberData == null)
        {
            return false;
        }
        return roomMemberData.userid == userid;
    }

    public void SetReadyImage(bool offline, bool readyStatus)
    {
        // Offline takes priority: the badge shows the offline sprite whatever the ready status.
        // Otherwise it shows the ready sprite only when ready and is hidden when not.
        if (offline)
        {
            transform.Find("ImageReady").gameObject.SetActive(true);
            transform.Find("ImageReady").GetComponent<Image>().sprite = spriteOffLine;
        }
        else
        {
            transform.Find("ImageReady").gameObject.SetActive(readyStatus);
            if (readyStatus)
            {
                transform.Find("ImageReady").GetComponent<Image>().sprite = spriteReady;
            }
        }
    }

    // 设置座位号的背景
    public void SetNumBg(bool isMe)
    {
        Image ImageNumBg = transform.Find("ImageNumBg").GetComponent<Image>();
        if (isMe)
        {
            ImageNumBg.sprite = spriteMyNumberBg;
        }
        else
        {
            ImageNumBg.sprite = spriteOtherNumberBg;
        }
    }
}
