/*
 * Drives the speak button through the VoiceController found on the "Canvas" object. Start
 * registers three callbacks. A click asks the controller to start speaking and disables the button
 * until the start or stop callback swaps the sprite and enables it again. The refresh callback
 * shows the speaking mark for only one user.
 */
using UnityEngine;
using UnityEngine.UI;

public class Duel_PanelSpeaking : MonoBehaviour {

    private const int SPEAKER_STATE_ON = 1;
    private const int SPEAKER_STATE_OFF = 0;
    [SerializeField]
    private Sprite sprSpeakOff; 
    [SerializeField]
    private Sprite sprSpeakOn;  

    private void Start() {
        // Callbacks are registered once, at Start; the click handler looks the controller up again
        // on each click.
        VoiceController cs = GameObject.Find("Canvas").GetComponent<VoiceController>(); 
        cs.InitCallback(OnSpeakStartCallback, OnStopSpeakCallback,this.OnRefreshSpeakStatusCallback);
    }

    public void OnClick_Speak() {
        Debug.Log(" *** PanelSpeaker OnClick_Speak 111");
		if (Duel_Game.runMode == Duel_RunMode.PLAY_VEDIO) {
            return;
		}
        VoiceController cs = GameObject.Find("Canvas").GetComponent<VoiceController>(); 
        if (cs == null) { 
			return;
		}
        // If the request is refused, the button stays enabled and no sound plays.
        if(!cs.RequestSpeak()){
            return;
        }
		// Disabled to block repeat clicks until OnSpeakStartCallback or OnStopSpeakCallback
		// enables it again.
		transform.GetComponent<Button> ().interactable = false;
        Debug.Log(" *** PanelSpeaker OnClick_Speak 222");
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick"); 
	}
    public void OnSpeakStartCallback()
    {
        transform.GetComponent<Image>().sprite = sprSpeakOn;
        transform.GetComponent<Button>().interactable = true;
    }
    public void OnStopSpeakCallback()
    {
        transform.GetComponent<Image>().sprite = sprSpeakOff;
        transform.GetComponent<Button>().interactable = true;
    }

    public void OnRefreshSpeakStatusCallback(int userid,bool visible)
    {
        if (Duel_Game.Instance().GetPlayerInfos() == null)
        {
            return;
        }
        // Every player panel is updated: the matching userid gets visible, all others get false.
        // Null entries and players without a panel are skipped.
        for (int i = 0; i < Duel_Game.Instance().GetPlayerInfos().Length; i++)
        {
            Duel_PlayerInfo info = Duel_Game.Instance().GetPlayerInfos()[i];
            if (info == null)
            {
                continue;
            }
            Duel_PanelPlayerInfo playerInfo = Duel_Game.Instance().GetPanelPlayerInfoById(info.playerId);
            if (playerInfo != null)
            {
                if (info.playerId == userid) {
                    playerInfo.UpdateSpeakStatus(visible);
                }else{
                    playerInfo.UpdateSpeakStatus(false);
                }
            }
        }
    }

}
