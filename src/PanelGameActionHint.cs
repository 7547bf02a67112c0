/*
 * Shows one short-lived hint at a time: plain text, an action line prefixed by a coloured player
 * name, or a status line for director bidding. Each Show method first calls ResetAllDismiss to
 * cancel any pending auto-close and hide both hint objects. It then enables its own object, sets
 * the text and schedules Dismiss after timeout seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelGameActionHint : MonoBehaviour {

    public GameObject gameObjectHint;
    public GameObject gameObjectBidDirectorHint;

    public void Show(string str, int timeout)
    {
        ResetAllDismiss();
        Text textHint = gameObjectHint.transform.Find("TextHint").GetComponent<Text>();
        
        base.gameObject.SetActive(true);
        gameObjectHint.SetActive(true);

        textHint.gameObject.SetActive(true);
        // A null string keeps whatever text was shown last.
        if (str != null)
        {    
            textHint.text = str;
        }
        base.Invoke("Dismiss", timeout);
    }

    public void ShowAction(string player_name, string actionStr, int timeout)
    {
        ResetAllDismiss();
        Text textHint = gameObjectHint.transform.Find("TextHint").GetComponent<Text>();
        
        base.gameObject.SetActive(true);
        gameObjectHint.SetActive(true);

        textHint.gameObject.SetActive(true);
        // If either argument is null, the previous text stays.
        if (actionStr != null && player_name != null)
        {            
            textHint.text = string.Format("<color=#09FFFFFF>{0}</color> " + actionStr, player_name);
        }       
        base.Invoke("Dismiss", timeout);
    }

    public void ShowBidDirector(string player1_name, int player1_price, string player2_name, int timeout)
    {
        ResetAllDismiss();
        Text textBidDirectorHint = gameObjectBidDirectorHint.transform.Find("TextBidDirectorHint").GetComponent<Text>();
        
        base.gameObject.SetActive(true);
        gameObjectBidDirectorHint.SetActive(true);

        textBidDirectorHint.gameObject.SetActive(true);
        string message = string.Empty;
        // With a positive price, the message names the first bidder and their bid before the
        // player now bidding; otherwise only the current bidder appears.
        if (player1_price > 0)
        {
            message = string.Format("竞选港务局长\r\n<color=#09FFFFFF>{0}</color> 竞价<color=#FBFF00FF>{1}</color>金币\r\n<color=#09FFFFFF>{2}</color> 正在出价……", player1_name, player1_price, player2_name);
        }
        else
        {
            message = string.Format("竞选港务局长\r\n<color=#09FFFFFF>{0}</color> 正在出价……", player2_name);
        }
        
        if (message != null)
        {
            textBidDirectorHint.text = message;
        }
        base.Invoke("Dismiss", timeout);
    }

    public void ResetAllDismiss()
    {
        CancelInvoke("Dismiss");
        gameObjectHint.SetActive(false);
        gameObjectBidDirectorHint.SetActive(false);
    }

    /// <summary>
    /// Hides both hint objects but leaves the panel itself active.
    /// </summary>
    public void Dismiss()
    {
        gameObjectHint.SetActive(false);
        gameObjectBidDirectorHint.SetActive(false);
        CancelInvoke("Dismiss");
    }
}
