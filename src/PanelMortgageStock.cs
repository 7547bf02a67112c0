/*
 * Lets the player pick shares to mortgage. Show works out, per stock flag, how many unmortgaged
 * shares are held and resets the selection; OnClick adds one share of a type up to that limit; and
 * Confirm sends the chosen counts in one loan request. The type passed to Show says which action
 * asked for the loan and decides what Cancel undoes. The panel closes itself after
 * MNL_MainGame.ACTION_TIMEOUT.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Manila;

public class PanelMortgageStock : MonoBehaviour
{
    public Text[] textStockHoldNum;
    public Text[] textStockMortgageNum;
    public Image[] imagStatus;

    /// <summary>
    /// Per-flag counts of shares still free to mortgage and of shares chosen in this session.
    /// </summary>
    private int[] holdNum = new int[4];
    private int[] mortgageNum = new int[4];
    private List<StockData> loanList = new List<StockData>();
    private int type = -1;

    public void Show(int type)
    {
        PanelSkipPutPartner.eventSkipPutpartner = Dismiss;
        this.type = type;
        foreach (Image image in imagStatus)
        {
            image.gameObject.SetActive(false);
        }
        if (MNL_MainGame.GetPlayer().GetPlayerInfo() != null)
        {
            PlayerInfoData playerInfo = MNL_MainGame.GetPlayer().GetPlayerInfo();
            if (playerInfo.stocks != null && playerInfo.stocks.Count > 0)
            {
                for (int i = 0; i < playerInfo.stocks.Count; i++)
                {
                    // Free shares are those held minus those already mortgaged: 3 held with 1 on
                    // loan leaves 2.
                    holdNum[playerInfo.stocks[i].flag] = playerInfo.stocks[i].num - playerInfo.stocks[i].loannum;
                    textStockHoldNum[playerInfo.stocks[i].flag].text = holdNum[playerInfo.stocks[i].flag]+"";

                    mortgageNum[playerInfo.stocks[i].flag] = 0;
                    textStockMortgageNum[playerInfo.stocks[i].flag].text = mortgageNum[playerInfo.stocks[i].flag] + "";
                }
            }
        }
        // Clearing here keeps selections from an earlier showing out of the new request.
        loanList.Clear();
        base.gameObject.SetActive(true);
        base.Invoke("Dismiss", MNL_MainGame.ACTION_TIMEOUT);
    }

    private void Dismiss()
    {
        base.gameObject.SetActive(false);
        CancelInvoke("Dismiss");
    }

    public void OnClick(int index)
    {
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        if (index >= 0)
        {
            // Stops at the free count, so with 2 free a third click does nothing.
            if (mortgageNum[index] < holdNum[index])
            {
                imagStatus[index].gameObject.SetActive(true);
                mortgageNum[index]++;
                textStockMortgageNum[index].text = mortgageNum[index]+"";
                // One entry per type holding the running count: two clicks on one type give one
                // entry with num 2.
                StockData _stockData = new StockData();
                _stockData.flag = index;
                _stockData.num = mortgageNum[index];
                loanList.RemoveAll(item => item.flag == index);
                loanList.Add(_stockData);
            }
        }
    }

    public void Confirm()
    {
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        // An empty selection shows a message and leaves the panel open.
        if (loanList != null && loanList.Count > 0)
        {
            NetManager.Instance().netSendMsg.manila.Send_LoanStart(loanList);
            Dismiss();
        }
        else {
            CommonFunc.ShowMessage("请选择需要抵押的股票。",0.0f, null);
        }
    }

    public void Cancel()
    {        
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");        
        // Same cancel rules as the mortgage hint: type 3 re-enables partner placement and type 1
        // gives up the bid.
        if (type == 3)
        {
            MNL_MainGame.GetPlayer().EnableLayPartner(true);
        }
        else if (type == 1)
        {
            MNL_MainGame.GetPlayer().GiveupStockLoan(type);
        }
        Dismiss();
    }
}
