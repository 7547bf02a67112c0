/*
 * Fills and runs the end-of-game screen. RefreshScore clones a row template once per player with
 * name, score, rank or cup, and avatar, then sets the award texts and plays a win or lose sound.
 * MoveInsideAnim slides the panel in, and OnClick_Return clears the cloned rows and leaves
 * according to the run mode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class CCS_GameEndDlg : MonoBehaviour
{
    /// <summary>
    /// Row template; each player's row is a copy under the same parent. ResetGameEnd destroys every
    /// active child there, so the template survives only while it is inactive.
    /// </summary>
    [SerializeField]
    private GameObject playerScore0;
    [SerializeField]
    private Text[] textAwards;

    public void OnClick_Return()
    {
        VoiceController vc = GameObject.Find("Canvas").GetComponent<VoiceController>();
        if(vc != null){
            vc.StopRtmp();
        }
        ResetGameEnd();
        // AI mode clears game data and loads the Hall scene. Watch mode leaves a replay through
        // CommonFunc, or otherwise leaves the room. Any other mode finishes the game through
        // CommonFunc.
        if (CCS_Data.Instance().runMode == CCS_RunMode.AI) {
            ResetData();
            SceneManager.LoadScene("Hall");
        } else if (CCS_Data.Instance().runMode == CCS_RunMode.Watch) {
            //回放场景中
            GameObject replayObj = GameObject.Find("/Canvas/Replay");
            if (replayObj != null) {
                CommonFunc.ReturnSceneFromReplay();
            } else {
                NetManager.Instance().RequestLeaveRoom();
                SceneManager.LoadScene("Hall");
            }
        } else {
            FinishGame();
        }
        
    }

    public void OnClick_Share()
    {
        // 分享得分
        GlobalListener gl = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
        gl.ShareSDK_ShareScore();
    }

    public void RefreshScore(
        List<string> winnerNameList,
        List<string> nameList,
        List<string> strUrlList,
        List<int> scoreList,
        List<int>awards)
    {
        // The other lists are read by position in nameList, so each needs at least as many
        // entries. Equal scores share a rank only when they are adjacent.
        int playerNumber = nameList.Count;//玩家人数
        int curRank = 0;
        for (int i = 0; i < playerNumber; i++) {
            int score = scoreList[i];
            string userName = nameList[i];
            string url = strUrlList[i];

            GameObject objScore = Instantiate(playerScore0, playerScore0.transform.position,
                playerScore0.transform.rotation, playerScore0.transform.parent);
            objScore.name = string.Format("playerScore{0}", i + 1);
            objScore.SetActive(true);

            if (userName.Equals(NetManager.Instance().userData.nickname)) {
                objScore.transform.Find("ImageFrame").gameObject.SetActive(true);
            }

            Transform leftImage = objScore.transform.Find(winnerNameList.Contains(nameList[i])?"ImageCup":"ImageRank");
            leftImage.gameObject.SetActive(true);
            if (leftImage.childCount > 0) {
                // A tied score reuses the current rank; otherwise the rank is the 1-based
                // position, so scores 50, 50, 40 show 1, 1, 3.
                if (i > 0) {
                    if (scoreList[i] == scoreList[i-1]) {
                        leftImage.GetChild(0).GetComponent<Text>().text = curRank.ToString();
                    } else {
                        leftImage.GetChild(0).GetComponent<Text>().text = (i + 1).ToString();
                        curRank = i + 1;
                    }
                }else {
                    leftImage.GetChild(0).GetComponent<Text>().text = 1.ToString();
                    curRank = 1;
                }
            }else { 
                // An image with no child label shows no number, and the rank resets to 1.
                curRank = 1;
            }

            

            Text text = objScore.transform.Find("TextName").GetComponent<Text>();
            text.text = userName;
            text = objScore.transform.Find("TextScore").GetComponent<Text>();
            text.text = score.ToString();
            Image imgIcon = objScore.transform.Find("ImageScoreHead").GetComponent<Image>();
            AsyncImageDownload aid = objScore.GetComponent<AsyncImageDownload>();
            aid.SetAsyncImage(url, imgIcon);

        }

        // Forces a vertical layout pass after the rows are added.
        Transform glg = playerScore0.transform.parent;
        ContentSizeFitter csf = glg.GetComponent<ContentSizeFitter>();
        csf.SetLayoutVertical();

        if (awards != null) {
            int i = 0;
            foreach (var v in textAwards) {
                // awards is read by the same index as textAwards, so it needs at least that many
                // entries. Non-negative values get a plus sign: 5 becomes "+5" and -3 stays "-3".
                if (awards[i] >= 0) {
                    v.text = string.Format("+{0}", awards[i]);
                } else {
                    v.text = awards[i].ToString();
                }
                i++;
            }            
        }
        
        // The win or lose sound plays only in Net and AI modes, based on whether the local
        // nickname is among the winners.
        if (CCS_Data.Instance().runMode == CCS_RunMode.Net || CCS_Data.Instance().runMode == CCS_RunMode.AI) {
            if (winnerNameList.Contains(NetManager.Instance().userData.nickname)) {
                CCS_AudioManager.Instance().PlayExfSound(AudioType.game_win);
            } else {
                CCS_AudioManager.Instance().PlayExfSound(AudioType.game_lose);
            }
        }

    }

    private void ResetGameEnd() 
    {
        Transform glg = playerScore0.transform.parent;
        foreach (Transform tf in glg) {
            if (tf.gameObject.activeSelf) {
                Destroy(tf.gameObject);
            }
        }
    }

    public void MoveInsideAnim()
    {
        // Starts 2000 units to the right, waits 0.5 s, then slides to x = 0 over 0.2 s.
        transform.localPosition = new Vector3(2000, transform.localPosition.y, transform.localPosition.z);
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.5f);
        seq.Append(transform.DOLocalMoveX(0, 0.2f).SetEase(Ease.OutBack));
    }

    private void FinishGame()
    {
        CommonFunc.FinishGame();
    }

    internal void ResetData()
    {
        CCS_Data.Instance().ResetData();
    }
}
