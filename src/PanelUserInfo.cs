/*
 * Displays one player's Manila status: gold, partner count, seat and partner icons, director icon,
 * held stocks and avatar. Init fills the panel from a PlayerInfoData and shows it. The other
 * setters update single parts as game data changes.
 */
using UnityEngine;
using System.Collections.Generic;
using Manila;
using UnityEngine.UI;

public class PanelUserInfo : MonoBehaviour
{
    public Text textGoldNum;
    public Text textPartnerNum;
    public Image imageDirectorIcon;
    public Image[] stocks;
    public Sprite[] spriteStock;
    public Sprite[] spriteMortgageStock;
    public Sprite[] spritePartner;
    public Sprite[] spriteSeatnum;
    public Image imageSeatnum;
    public Image imagePartner;

    public void ResetPanel()
    {
    }

    public void Init(PlayerInfoData playerInfoData)
    {
        if (playerInfoData == null)
        {
            return;
        }

        imageDirectorIcon.gameObject.SetActive(false);
        // seatnum is used as an index into both spriteSeatnum and spritePartner, so it must be
        // within both arrays.
        imageSeatnum.sprite = spriteSeatnum[playerInfoData.seatnum];
        imagePartner.sprite = spritePartner[playerInfoData.seatnum];
        SetPlayerCoinNum(playerInfoData.money);
        SetPlayerPartnerNum(playerInfoData.partnernum);

        this.gameObject.SetActive(true);
    }

    public void SetPlayerCoinNum(int coinnum)
    {
        // A negative amount displays as 0 during play.
        if (coinnum < 0)
        {
            coinnum = 0;
        }
        textGoldNum.text = coinnum + string.Empty;
    }

    /// <summary>
    /// 由于服务器Flush_Player_Data会在Gmae_End自动执行，所以会导致游戏结束后，
    /// 而无法显示正确的信息。所以游戏结束消息需要调用这个函数
    /// </summary>
    /// <param name="coinnum"></param>
    public void SetGameOverPlayerCoinNum(int coinnum)
    {
        // Unlike SetPlayerCoinNum, this does not clamp negatives, so the game-over amount is shown
        // as given.
        textGoldNum.text = coinnum + string.Empty;
    }

    public void SetPlayerPartnerNum(int partnernum)
    {
        if (partnernum < 0)
        {
            // A negative count leaves the previous text unchanged.
            return;
        }
        textPartnerNum.text = partnernum + string.Empty;
    }

    /// <summary>
    /// 显示导航员图标
    /// </summary>
    /// <param name="isvisible"></param>
    public void ShowDirectorIcon(bool isvisible)
    {
        imageDirectorIcon.gameObject.SetActive(isvisible);
    }

    /// <summary>
    /// 更新玩家持有股票的显示
    /// </summary>
    /// <param name="list"></param>
    public void UpdateUserStockNumIcon(List<StockData> list)
    {
        if (list != null)
        {
            // iconcnt runs across all stock entries, and within each kind the mortgaged copies
            // come first. For example, {flag 2, num 3, loannum 1} then {flag 0, num 1} sets slot 0
            // to mortgaged sprite 2, slots 1 and 2 to sprite 2, and slot 3 to sprite 0. Unused
            // slots keep their old sprites, and the total held must not exceed stocks.Length.
            int iconcnt = 0;
            foreach(StockData item in list)
            {
                int looncnt = item.loannum;

                if (item.num > 0)
                {
                    for (int i = 0; i < item.num; i++)
                    {
                        if (looncnt > 0)
                        {
                            stocks[iconcnt].sprite = spriteMortgageStock[item.flag];
                            looncnt--;
                        }
                        else
                        {
                            stocks[iconcnt].sprite = spriteStock[item.flag];
                        }
                        iconcnt++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 设置玩家头像
    /// </summary>
    /// <param name="iconurl"></param>
    public void SetPlayerAvatar(string iconurl)
    {
        // A null or empty URL leaves the current avatar in place.
        if((iconurl == null) || (iconurl.Length <= 0))
        {
            return;
        }

        // Requires a child named ImagePlayerAvatar with a CircleImage, and an AsyncImageDownload
        // on this same object.
        CircleImage userImage = transform.Find("ImagePlayerAvatar").GetComponent<CircleImage>();
        GetComponent<AsyncImageDownload>().SetAsyncCircleImage(iconurl, userImage);
    }
}
