/*
 * Asks whether to mortgage stock to cover a shortfall. Confirming opens PanelMortgageStock with
 * the same type, and cancelling undoes the pending action for that type.
 */
using UnityEngine;
using Manila;

public class PanelMortgageHintMessage : MonoBehaviour
{
    public PanelMortgageStock panelMortgageStock;
    private int type = -1;

    public void Show(int type)
    {
        // Lets skipping partner placement close this prompt.
        PanelSkipPutPartner.eventSkipPutpartner = Dismiss;
        this.type = type;
        base.gameObject.SetActive(true);
        base.Invoke("Dismiss", MNL_MainGame.ACTION_TIMEOUT);
    }

    private void Dismiss()
    {        
        base.gameObject.SetActive(false);
        CancelInvoke("Dismiss");
    }

    public void Confirm()
    {
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        panelMortgageStock.Show(this.type);
        Dismiss();
    }

    public void Cancel()
    {
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        // Type 3 re-enables partner placement and type 1 gives up the bid; type 2 only closes the
        // prompt.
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
