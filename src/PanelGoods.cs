/*
 * Toggles the goods markers on the board and opens the chat dialog.
 */
using UnityEngine;
using Manila;

public class PanelGoods : MonoBehaviour
{
    public GameObject[] goodsObjects;

    public void ResetPanelGoods()
    {
        for (int i = 0; i < goodsObjects.Length; i++)
        {
            goodsObjects[i].SetActive(true);
        }
    }

    /// <summary>
    /// Hides, rather than shows, each marker whose index is listed; ResetPanelGoods shows them all
    /// again.
    /// </summary>
    public void DisplayGoods(int[] goodids)
    {
        for (int i = 0; i < goodids.Length; i++)
        {
            goodsObjects[goodids[i]].SetActive(false);
        }
    }

    public void OnClick_Chat()
    {
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        CommonFunc.ShowChatDlg("Canvas");
    }
}
