/*
 * Lets the player decide, for each listed ship, between the seaport and wreck images, then sends
 * those choices. Show lays the ships into slots in list order and starts every ship on the seaport
 * side. OnClick toggles one slot between seaport and wreck. Confirm sends a map from ship id to
 * the flag.
 */
using Manila;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelPirateRobberyAction : MonoBehaviour {
    public Image[] imageSeaport;
    public Image[] imageWreck;
    public GameObject[] gameObjectShip;

    public Image[] shipIcon;
    public Sprite[] spriteShip;

    /// <summary>
    /// Parallel arrays by slot: ship id and whether the seaport image is showing. Show allocates
    /// them only when ships are given.
    /// </summary>
    private int[] shipid;
    private bool[] flag;

    public void Show(List<Ship> ships, int timeout) {
        foreach (GameObject item in gameObjectShip) {
            item.SetActive(false);
        }
        foreach (Image item in imageSeaport) {
            item.gameObject.SetActive(true);
        }
        foreach (Image item in imageWreck) {
            item.gameObject.SetActive(false);
        }

        if (ships != null && ships.Count > 0) {
            shipid = new int[ships.Count];
            flag = new bool[ships.Count];

            for (int i = 0; i < ships.Count; i++) {
                gameObjectShip[i].SetActive(true);
                shipIcon[i].sprite = spriteShip[ships[i].GetGoods().id];
                shipid[i] = ships[i].id;
                // Every ship starts as true, which matches the seaport images turned on above.
                flag[i] = true;
            }
        }

        gameObject.SetActive(true);
        Invoke("Dismiss", timeout);
    }

    public void OnClick(int index) {
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        // The image's visibility decides the toggle, so flag always follows what the player sees.
        if (imageSeaport[index].gameObject.activeInHierarchy) {
            imageSeaport[index].gameObject.SetActive(false);
            imageWreck[index].gameObject.SetActive(true);
            flag[index] = false;
        } else {
            imageSeaport[index].gameObject.SetActive(true);
            imageWreck[index].gameObject.SetActive(false);
            flag[index] = true;
        }
    }

    public void Dismiss() {
        gameObject.SetActive(false);
        CancelInvoke("Dismiss");
    }

    public void Confirm() {
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        Dictionary<string, bool> tmpData = new Dictionary<string, bool>();

        for (int i = 0; i < shipid.Length; i++) {
            // Keys are ship ids formatted as strings. A repeated ship id would make Dictionary.Add
            // throw.
            tmpData.Add(string.Format("{0}", shipid[i]), flag[i]);
        }

        NetManager.Instance().netSendMsg.manila.Send_PirateRobberyComplete(tmpData);
        Dismiss();
    }
}
