/*
 * Asks the player to confirm resigning. Show opens the panel and reports it as open to Duel_Game.
 * Confirm sends the resignation unless a replay is playing, and Cancel closes the panel and
 * reports it closed.
 */
using UnityEngine;

/// <summary>
/// 认输确认面板
/// </summary>
public class Duel_PanelAdmitGameDefeat : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(true);
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }

    public void OnClick_Confirm()
    {
        if (Duel_Game.runMode == Duel_RunMode.PLAY_VEDIO)
            return;
        NetManager.Instance().netSendMsg.duel.Send_AdmitGameDefeat();
        Dismiss();
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

    public void OnClick_Cancel()
    {
        Dismiss();
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(false);
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }
}
