/*
 * Lets the player choose which side starts the new era. Each button sends the chosen player's id
 * to the server through NetManager and closes the panel. During replay (PLAY_VEDIO mode), both
 * buttons do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class Duel_PanelSelectNewEraPlayerStart : MonoBehaviour {

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void BtnSelectedPlayerSelfStart()
    {
        // This log runs before the replay check, so it also fires during replays.
        Debug.Log("Duel_Game.Instance().GetSelfPlayerInfo() = "+ Duel_Game.Instance().GetSelfPlayerInfo());
        if(Duel_Game.runMode == Duel_RunMode.PLAY_VEDIO)
        {
            return;
        }

        // If the player info is null, nothing is sent and the panel stays open.
        if (Duel_Game.Instance().GetSelfPlayerInfo() != null)
        {
            NetManager.Instance().netSendMsg.duel.Send_ConfirmNewEraPlayerStart(Duel_Game.Instance().GetSelfPlayerInfo().playerId);
            Dismiss();
            Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
        }
    }
    public void BtnSelectedPlayerOppoStart()
    {
        if (Duel_Game.runMode == Duel_RunMode.PLAY_VEDIO)
        {
            return;
        }

        Debug.Log("Duel_Game.Instance().GetOppoPlayerInfo() = "+ Duel_Game.Instance().GetOppoPlayerInfo());
        if (Duel_Game.Instance().GetOppoPlayerInfo() != null)
        {
            NetManager.Instance().netSendMsg.duel.Send_ConfirmNewEraPlayerStart(Duel_Game.Instance().GetOppoPlayerInfo().playerId);
            Dismiss();
            Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
        }
    }
    public void Dismiss()
    {
        gameObject.SetActive(false);
    }

}
