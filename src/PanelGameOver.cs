/*
 * End-of-game screen. Show fills one rank row per result in list order and, for the entry that
 * matches the local user, shows the gold, experience and standings gained. The buttons lead out
 * through Back_RoomReady, which stops the voice stream and then either finishes the game for a
 * seated player or loads the Hall scene. In history playback mode, continue, share and return do
 * nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using Manila;

public class PanelGameOver : MonoBehaviour
{   
    public PanelPlayerRankInfo[] playerRankInfo;
    private GlobalListener globalListener;

    public void Show(List<MNL_GameOverData> list)
    {
        AudioManager_Manila.Instance.PlayExfSound("sound_game_win");
        // Rows beyond the result count stay hidden.
        foreach (PanelPlayerRankInfo rankInfo in playerRankInfo)
        {
            rankInfo.gameObject.SetActive(false);
        }
		if (list != null && list.Count > 0) 
		{
			for (int i = 0; i < list.Count; i++) 
			{
                playerRankInfo[i].InitData(list[i], i);
                if (list[i].userid == NetManager.Instance().userData.userid)
                {
                    Text textGold = transform.Find("Content/BottomText/Gold/TextGold").GetComponent<Text>();
                    textGold.text = string.Format("+{0}", list[i].gold);
                    Text textEXP = transform.Find("Content/BottomText/Exp/TextEXP").GetComponent<Text>();
                    textEXP.text = string.Format("+{0}", list[i].exp);
                    Text textPower = transform.Find("Content/BottomText/Power/TextPower").GetComponent<Text>();
                    // Negative standings already carry a minus sign, so the plus is added only to
                    // zero or positive values.
                    if (list[i].standings < 0)
                    {
                        textPower.text = string.Format("{0}", list[i].standings);
                    }
                    else
                    {
                        textPower.text = string.Format("+{0}", list[i].standings);
                    }
                }
			}
		}
		base.gameObject.SetActive(true);
        transform.Find("Content/BunttonShared").GetComponent<Button>().onClick.AddListener(BtnGameShared);
        // Cached for BtnGameShared, which relies on Show having run first.
        globalListener = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
    }

    public void Dismiss()
    {
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        this.Back_RoomReady();
    }

    public void BtnGameContinue()
    {
        if (MNL_MainGame.mode == GameMode.History)
        {
            return;
        }
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        Back_RoomReady();
    }

    private void UpdateUserDataGotoRoom()
    {
        // Destroys the audio manager before handing off to CommonFunc.FinishGame.
        DestroyImmediate(AudioManager_Manila.instance.gameObject);
        CommonFunc.FinishGame();
    }

    public void BtnGameShared()
    {
        if (MNL_MainGame.mode == GameMode.History)
        {
            return;
        }
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        globalListener.ShareSDK_ShareScore();
    }

    private void Back_RoomReady() 
    {
        if (MNL_MainGame.mode == GameMode.History)
        {
            return;
        }

        VoiceController voiceController = GameObject.Find("Canvas").GetComponent<VoiceController>();
        voiceController.StopRtmp();
        // A non-negative own seat number means the user took part as a player; anyone else goes
        // straight to the Hall scene.
        if (MNL_MainGame.GetUserselfSeatnum() >= 0)
        {
            UpdateUserDataGotoRoom();
        }
        else 
        {
            SceneManager.LoadScene("Hall");
        }
    }
}
