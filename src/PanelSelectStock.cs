/*
 * Lets the player pick exactly three goods by toggling a selected image against a status image for
 * each index. The selected list keeps the click order. Once three are chosen, further clicks can
 * only deselect. Show clears the choice, and Confirm sends the three indices only when there are
 * exactly three.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelSelectStock : MonoBehaviour
{
    public Image[] stockStatus;
    public Image[] stockSelected;
    private List<int> selectedIndex = new List<int>();

    public void Onclick(int index)
    {
        Manila.AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        // At the limit only an already-selected index reacts, and it is removed. Unselected ones
        // ignore the click.
        if (selectedIndex != null && selectedIndex.Count >= 3)
        {
            if (stockSelected[index].gameObject.activeInHierarchy)
            {
                stockSelected[index].gameObject.SetActive(false);
                stockStatus[index].gameObject.SetActive(true);
                selectedIndex.Remove(index);
            }
        }
        else
        {
            // Below the limit, the click toggles based on whether the selected image is visible.
            if (stockSelected[index].gameObject.activeInHierarchy)
            {
                stockSelected[index].gameObject.SetActive(false);
                stockStatus[index].gameObject.SetActive(true);
                selectedIndex.Remove(index);
            }
            else
            {
                stockSelected[index].gameObject.SetActive(true);
                stockStatus[index].gameObject.SetActive(false);
                selectedIndex.Add(index);
            }
        }
    }

    public void Show(int timeout)
    {
        // Clears earlier picks so each Show starts with nothing selected.
        selectedIndex.Clear();
        for (int i = 0; i < stockSelected.Length; i++)
        {
            stockSelected[i].gameObject.SetActive(false);
            stockStatus[i].gameObject.SetActive(true);
        }
        gameObject.SetActive(true);
        Invoke("Dismiss", timeout);
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
        CancelInvoke("Dismiss");
    }

    public void Confirm()
    {
        Manila.AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        // Exactly three are required. Fewer shows a message and keeps the panel open.
        if (selectedIndex != null && selectedIndex.Count == 3)
        {
            // Indices go into the array in the order they were clicked.
            int[] tempIndex = new int[selectedIndex.Count];
            for (int i = 0; i < selectedIndex.Count; i++)
                tempIndex[i] = selectedIndex[i];

            NetManager.Instance().netSendMsg.manila.Send_SelectStockComplete(tempIndex);
            Dismiss();
        }
        else
        {
            CommonFunc.ShowMessage("请选择三种货物");
        }
    }
}
