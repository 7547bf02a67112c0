/*
 * Previews placing the local player's partner on the next free seat of a ship and shows its cost.
 * The choice is reported through eventPutPartnerSuccess. Show fills the seat icons, picks the
 * target RedCostButton, disables partner laying, and points PanelSkipPutPartner's static skip
 * handler at this panel's Dismiss. Confirm reports true and Cancel reports false, and Cancel also
 * turns partner laying back on.
 */
using Manila;
using UnityEngine;
using UnityEngine.UI;

public class PanelPutPartnerToShip : MonoBehaviour {
    /// <summary>
    /// Receives the previewed seat button and whether the player accepted it.
    /// </summary>
    public delegate void EventPutPartnerSuccess(RedCostButton redCostButton,bool flag);

    public EventPutPartnerSuccess eventPutPartnerSuccess;

    public Image[] imagePosition;
    public Sprite[] spritePartnerIcon;
    public Sprite[] spriteShipIcon;
    public Image imageShip;
    public Text textCostHint;

    private RedCostButton targetRedCostButton;

    public void Confirm()
    {
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        eventPutPartnerSuccess(targetRedCostButton,true);
        Dismiss();
    }

    public void Cancel()
    {
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        // Show turned partner laying off, so it is turned back on here before reporting the
        // refusal.
        MNL_MainGame.GetPlayer().EnableLayPartner(true);
        eventPutPartnerSuccess(targetRedCostButton,false);
        Dismiss();
    }

    private void Dismiss()
    {
        gameObject.SetActive(false);
        CancelInvoke("Dismiss");
    }

    public void Show(Ship ship)
    {
        foreach (Image item in imagePosition)
        {
            item.gameObject.SetActive(false);
        }

        // The skip closes this dialog; assignment replaces the handler set by the last open.
        PanelSkipPutPartner.eventSkipPutpartner = Dismiss;

        imageShip.sprite = spriteShipIcon[ship.GetGoods().id];
        RedCostButton[] buttons = ship.GetGoods().GetRedCostButtons();

        // Seat icons are drawn only when there is an image for every button on the ship.
        if (imagePosition != null && buttons != null && buttons.Length <= imagePosition.Length)
        {
            int j = 0;
            // j counts occupied seats and packs their icons into the first j images, one per
            // partner's seat number.
            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i] != null)
                {
                    Partner partner = buttons[i].GetPartner();
                    if (partner != null)
                    {
                        imagePosition[j].gameObject.SetActive(true);
                        imagePosition[j].sprite = spritePartnerIcon[partner.playerSeatnum];
                        j++;
                    }
                }
            }

            // The free seat is taken to be buttons[j], the one right after the occupied count.
            // Example: three seats with one taken gives j = 1, so the player's icon goes to image
            // 1 and the cost comes from buttons[1].
            if (j < buttons.Length)
            {
                imagePosition[j].gameObject.SetActive(true);
                imagePosition[j].sprite = spritePartnerIcon[MNL_MainGame.GetPlayer().GetPlayerInfo().seatnum];

                targetRedCostButton = buttons[j];

                textCostHint.text = string.Format("您需要为此支付{0}金币", buttons[j].cost);
            }
        }

        MNL_MainGame.GetPlayer().EnableLayPartner(false);

        gameObject.SetActive(true);

        // When the timeout runs out, the panel is only hidden and eventPutPartnerSuccess is not
        // called.
        Invoke("Dismiss", MNL_MainGame.ACTION_TIMEOUT);
    }
}
