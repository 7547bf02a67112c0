/*
 * Shows a dialog asking whether to pay coins to take a board position, and reports the player's
 * choice. Show sets the position name and cost, opens the panel, turns off partner placement for
 * the current player, and sets the skip action to close the dialog. Confirm and Cancel each play a
 * click sound, pass true or false to evetConfirmCancel, and hide the panel. Only Cancel turns
 * partner placement back on.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelPayCoinHint : MonoBehaviour
{
    public EventConfirmCancel evetConfirmCancel;
    public Text textCostNum;
    public Text textPositionName;
    public delegate void EventConfirmCancel(bool flag);
    /// <summary>
    /// Kept between calls, so a position outside 0–10 shows the last name set, or nothing on the
    /// first call.
    /// </summary>
    private string positionname = string.Empty;
    public void Confirm()
    {
        Manila.AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        // Calling this while evetConfirmCancel is unassigned throws a NullReferenceException.
        evetConfirmCancel(true);
        Dismiss();
    }
    public void Cancel()
    {
        Manila.AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        Manila.MNL_MainGame.GetPlayer().EnableLayPartner(true);
        evetConfirmCancel(false);
        Dismiss();
    }

    void Dismiss()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 显示支付对话框
    /// </summary>
    /// <param name="position">岗位/0小1大2海盗船长3海盗4A5B6C码头7A8B9C修理厂10保险</param>
    /// <param name="content">数值</param>
    public void Show(int position, string content)
    {
        // If partner placement is skipped, Dismiss runs and closes this dialog.
        PanelSkipPutPartner.eventSkipPutpartner = Dismiss;
        switch (position)
        {
            case 0:
                positionname = "小领航员";
                break;
            case 1:
                positionname = "大领航员";
                break;
            case 2:
                positionname = "海盗船长";
                break;
            case 3:
                positionname = "海盗";
                break;
            case 4:
                positionname = "码头A";
                break;
            case 5:
                positionname = "码头B";
                break;
            case 6:
                positionname = "码头C";
                break;
            case 7:
                positionname = "修理厂A";
                break;
            case 8:
                positionname = "修理厂B";
                break;
            case 9:
                positionname = "修理厂C";
                break;
            case 10:
                positionname = "保险公司";
                break;
        }
        if (positionname != null && positionname.Length > 0)
        {
            textPositionName.text = positionname;
        }
        // The cost is set only when content is not null and a name has been set.
        if (content != null && positionname.Length > 0)
        {
            textCostNum.text = content;
        }
        gameObject.SetActive(true);
        Manila.MNL_MainGame.GetPlayer().EnableLayPartner(false);
    }
}
