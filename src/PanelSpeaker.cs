/*
 * Drives the voice-chat button and the speaking markers on the player seats. Start registers three
 * callbacks with the VoiceController on Canvas. OnClick_Speak asks that controller to start
 * speaking and disables the button until the start or stop callback re-enables it. The refresh
 * callback shows a speaking icon on one seat and pauses or resumes background music.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSpeaker : MonoBehaviour
{
    [SerializeField] private Sprite sprSpeakOff;
    [SerializeField] private Sprite sprSpeakOn;

    private const int SPEAKER_STATE_ON = 1;
    private const int SPEAKER_STATE_OFF = 0;


    private PanelPlayer[] panelPlayers;

    void Start()
    {
        VoiceController voice = GameObject.Find("Canvas").GetComponent<VoiceController>();
        // Registration happens in Start, so callbacks can only arrive after this object has
        // started.
        voice.InitCallback(OnSpeakStartCallback, OnStopSpeakCallback, OnRefreshSpeakStatusCallback);
    }

    public void Init(PanelPlayer[] panelPlayers)
    {
        this.panelPlayers = panelPlayers;
    }

    public void OnClick_Speak()
    {
        Debug.Log(" *** PanelSpeaker OnClick_Speak 111");
        Manila.AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        VoiceController voice = GameObject.Find("Canvas").GetComponent<VoiceController>();
        // The button stays enabled if the controller is missing or refuses the request.
        if (voice == null || voice.RequestSpeak() == false) return;
        transform.GetComponent<Button>().interactable = false;
        Debug.Log(" *** PanelSpeaker OnClick_Speak 222");
    }

    public void OnSpeakStartCallback()
    {
        transform.GetComponent<Image>().sprite = sprSpeakOn;
        transform.GetComponent<Button>().interactable = true;
        Manila.AudioManager_Manila.Instance.PauseBackgroundMusic();
    }

    public void OnStopSpeakCallback()
    {
        transform.GetComponent<Image>().sprite = sprSpeakOff;
        transform.GetComponent<Button>().interactable = true;
        Manila.AudioManager_Manila.Instance.UnPauseBackgroundMusic();
    }

    /// <summary>
    /// Needs Init to have supplied panelPlayers, or the call does nothing. Only the seat whose user
    /// id matches follows visible, and every other listed seat is hidden.
    /// </summary>
    public void OnRefreshSpeakStatusCallback(int userid, bool visible)
    {
        if (panelPlayers != null && Manila.MNL_MainGame.GetPlayers() != null)
        {
            for (int i = 0; i < Manila.MNL_MainGame.GetPlayers().Length; i++)
            {
                if (Manila.MNL_MainGame.GetPlayers()[i] == null) continue;
                int _userid = Manila.MNL_MainGame.GetPlayers()[i].userid;
                int _seatnum = Manila.MNL_MainGame.GetPlayers()[i].seatnum;
                if (_seatnum >= 0 && _seatnum < panelPlayers.Length)
                {
                    Transform tf = panelPlayers[_seatnum].transform.Find("ImageSpeak");
                    if (_userid == userid)
                    {
                        tf.gameObject.SetActive(visible);
                    }
                    else
                    {
                        tf.gameObject.SetActive(false);
                    }
                }
            }
            // Other players' speech also pauses the music and resumes it when they stop.
            if (visible == true)
            {
                Manila.AudioManager_Manila.instance.PauseBackgroundMusic();
            }
            else
            {
                Manila.AudioManager_Manila.instance.UnPauseBackgroundMusic();
            }
        }
    }

}
