/*
 * Shows a hint panel for an action type and hides it automatically after
 * MNL_MainGame.ACTION_TIMEOUT seconds. Confirm gives up the stock loan for that type through the
 * local player. Cancel re-enables partner placement when the type is 3. Both buttons play a click
 * sound and hide the panel.
 */
using Manila;
using UnityEngine;
using UnityEngine.UI;

public class PanelUnableActionHintMessage : MonoBehaviour
{
    private int type = -1;

    public void Show(int type)
    {
        this.type = type;
        this.gameObject.SetActive(true);
        Invoke("Dismiss", MNL_MainGame.ACTION_TIMEOUT);
    }

    void Dismiss()
    {
        this.gameObject.SetActive(false);
        // Clears any timer still pending, so a manual dismissal leaves no scheduled Dismiss
        // behind.
        CancelInvoke("Dismiss");
    }

    public void Confirm()
    {
        AudioManager_Manila.Instance.PlayExfSound(AudioType_Manila.Sound_Btn_Click);

        MNL_MainGame.GetPlayer().GiveupStockLoan(type);
        Dismiss();
    }

    public void Cancel()
    {
        AudioManager_Manila.Instance.PlayExfSound(AudioType_Manila.Sound_Btn_Click);

        if(type == 3)
        {            
            MNL_MainGame.GetPlayer().EnableLayPartner(true);
        }

        Dismiss();
    }
}
