/*
 * Dialog for buying one share. Show fills in each type's price and remaining count, Onclick
 * selects a type by highlighting its image, and Confirm sends the purchase when coins suffice.
 * When coins fall short but mortgaging stock would cover the price, it opens the mortgage hint as
 * type 2, and StockLoanComplete re-runs Confirm after the loan. Cancel sends index -1 as a
 * give-up.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Manila;

public class PanelBuyStock : MonoBehaviour
{
    public PanelMortgageHintMessage panelHintMessage;
    public PanelUnableActionHintMessage panelUnableActionHintMessage;
    public Image[] stocks;
    public Text[] nums;
    public Text[] prices;
    /// <summary>
    /// Indexed by stock flag and filled by Show.
    /// </summary>
    private int[] stockPrice = new int[4];
    private int[] stockNum = new int[4];

    /// <summary>
    /// -1 means nothing is selected; Confirm does nothing until Onclick sets a type.
    /// </summary>
    private int stock_index = -1;

    public void Onclick(int index)
    {
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        stock_index = index;
        for (int i = 0; i < stocks.Length; i++)
        {
            if (i == index)
            {
                stocks[i].gameObject.SetActive(true);
            }
            else
            {
                stocks[i].gameObject.SetActive(false);
            }
        }
    }

    public void Show(List<StockData> list, int timeout)
    {
        stock_index = -1;
        for (int i = 0; i < stocks.Length; i++)
        {
            stocks[i].gameObject.SetActive(false);
        }
        if (list != null && list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // A price of 5 or less is shown and charged as 5, so a stock whose market price is
                // still 0 costs 5.
                if (list[i].price <= 5)
                {
                    this.stockPrice[list[i].flag] = 5;
                }
                else
                {
                    this.stockPrice[list[i].flag] = list[i].price;
                }
                this.stockNum[list[i].flag] = list[i].num;
                nums[list[i].flag].text = string.Format("{0}", this.stockNum[list[i].flag]);
                prices[list[i].flag].text = string.Format("{0}金", this.stockPrice[list[i].flag]);
            }
        }
        base.gameObject.SetActive(true);
        base.Invoke("Dismiss", timeout);
    }

    public void Dismiss()
    {
        base.gameObject.SetActive(false);
        CancelInvoke("Dismiss");
    }

    public void Confirm()
    {
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");

        if (stock_index >= 0)
        {
            // A type with no shares left shows a message and keeps the dialog open for another
            // choice.
            if (stockNum[stock_index] <= 0)
            {
                CommonFunc.ShowMessage("此股票已经买完，请重新选择股票种类", 0f, null);
                return;
            }

            // Type 2 lets the loan-complete callback route back to this dialog.
            MNL_MainGame.eventStockLoanComplete = StockLoanComplete;
            MNL_MainGame.temp_loan_type = 2;
            if (MNL_MainGame.GetPlayer().CompareCoin(this.stockPrice[stock_index]))
            {
                NetManager.Instance().netSendMsg.manila.Send_BuyStockComplete(stock_index, false);
                Dismiss();
            }
            else if (MNL_MainGame.GetPlayer().CompareLoanStock(this.stockPrice[stock_index]))
            {
                panelHintMessage.Show(2);
            }
            else
            {
                panelUnableActionHintMessage.Show(2);
            }
        }
    }

    public void Cancel()
    {
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_back");
        NetManager.Instance().netSendMsg.manila.Send_BuyStockComplete(-1, true);
        Dismiss();
    }

    private void StockLoanComplete(int type)
    {
        if (type == 2)
        {
            Confirm();
        }
    }
}
