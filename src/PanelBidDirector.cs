/*
 * Dialog for bidding on the director post. It opens at one above the current bid, lets the player
 * raise or lower the offer without going below that floor, and closes itself after the timeout. On
 * confirm, the offer is sent if the player's coins cover it. Otherwise the player is steered to
 * the mortgage dialog, and StockLoanComplete retries the bid once a loan of type 1 finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using Manila;

public class PanelBidDirector : MonoBehaviour
{
    public PanelMortgageHintMessage panelHintMessage;
    public PanelUnableActionHintMessage panelUnableActionHintMessage;
    private int currentPrice = 0;
    private int price = 0;
    public Text textPrice;
    public Text textCurrentPrice;

    public void Show(int curPrice, int timeout)
    {
        if (curPrice < 0)
        {
            curPrice = 0;
        }
        textCurrentPrice.text = curPrice.ToString();
        price = curPrice + 1;
        currentPrice = curPrice;
        textPrice.text = price.ToString();
        
        base.gameObject.SetActive(true);
        // Invoke takes seconds. Dismiss cancels the pending call, so a manual close does not leave
        // it armed.
        base.Invoke("Dismiss", timeout);
    }

    public void Dismiss()
    {
        base.gameObject.SetActive(false);
        CancelInvoke("Dismiss");
    }

    public void OnClickInc()
    {
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        price++;
        textPrice.text = price.ToString();
    }

    public void OnClickDec()
    {
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        // Keeps the offer at least one above the current bid.
        if (price <= currentPrice + 1)
        {
           return;
        }
        price--;
        textPrice.text = price.ToString();
    }

    public void Confirm()
    {
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");

        // Registers the retry callback and loan type 1 before checking coins, so a mortgage
        // started from here resumes this bid.
        MNL_MainGame.eventStockLoanComplete = StockLoanComplete;
        MNL_MainGame.temp_loan_type = 1;
        if (this.price > currentPrice)
		{        
            BidPriceComplelte();
        }
    }

    public void Cancel()
    {
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        // Sends a zero bid flagged as giving up.
        NetManager.Instance().netSendMsg.manila.Send_BidDirectorPlayerFinish(0, true);
        Dismiss();
    }

    private void StockLoanComplete(int type)
    {
        if (type == 1)
        {
            BidPriceComplelte();
        }
    }

    private void BidPriceComplelte()
    {
        if (MNL_MainGame.GetPlayer().CompareCoin(price))
        {
            NetManager.Instance().netSendMsg.manila.Send_BidDirectorPlayerFinish(price, false);
            Dismiss();
        }
        else if (MNL_MainGame.GetPlayer().CompareLoanStock(price))
        {
            panelHintMessage.Show(1);
        }
        else
        {
            panelUnableActionHintMessage.Show(1);
        }
    }
}
