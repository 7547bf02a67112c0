/*
 * Watcher panel that fills up to five slots with looker nicknames and hides every slot when
 * closed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WatchSubDlg : MonoBehaviour
{
    public GameObject[] giftObject;

    private void InitView()
    {
        foreach (GameObject obj in giftObject)
        {
            obj.SetActive(false);
        }
    }

    public void OnClick_Close()
    {
        AudioManager.Instance().PlayBtnClick();
        InitView();
        transform.gameObject.SetActive(false);
    }

    public void ShowLookerData(List<RoomLookerData> lookerList)
    {
        // A null or empty list returns without touching the slots.
        if (lookerList == null || lookerList.Count <= 0)
        {
            return;
        }
        // Because of the cap of five, giftObject needs at least five entries when five or more
        // lookers arrive.
        for (int i = 0; i < lookerList.Count && i < 5; i++)
        {
            giftObject[i].SetActive(true);
            Text nick = giftObject[i].transform.Find("Text").GetComponent<Text>();
            nick.text = lookerList[i].nickname;
        }
    }
}
