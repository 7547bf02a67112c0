/*
 * Lets the player pick one of the offered ships for the pirate to board, or decline. Show resets
 * every ship widget and selection marker, then shows only the offered ships, each indexed by goods
 * id. Onclick records that goods id and tells each offered ship widget whether it is boarded.
 * Confirm resolves the chosen ship to a red cost button ID and sends it. Cancel, which the timeout
 * also calls, sends a decline.
 */
using Manila;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelPirateBoardAction : MonoBehaviour
{
    private int currentPosition;
    private int selectedIndex = -1;
    public Image[] stockSelected;
    public PirateBoardShip[] pirateBoardShip;
    private List<Ship> list = new List<Ship>();

    public void Show(int position, List<Ship> ships, int timeout)
    {
        // An empty or null list returns without showing the panel or starting the timeout.
        if (ships == null || ships.Count <= 0)
            return;

        currentPosition = position;
        selectedIndex = -1;
        list.Clear();
        // Stored so Onclick and Confirm can work with the offered ships after Show returns.
        list.AddRange(ships);

        foreach (PirateBoardShip item in pirateBoardShip)
        {
            item.Dismiss();
        }
        foreach (Image tmp_img in stockSelected)
        {
            tmp_img.gameObject.SetActive(false);
        }

        foreach (Ship shipData in ships)
        {
            pirateBoardShip[shipData.GetGoods().id].Show(shipData);
        }

        gameObject.SetActive(true);
        // When the timeout runs out, Cancel is called, so the server still gets a refusal.
        Invoke("Cancel", timeout);
    }

    public void Onclick(int index)
    {
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        // The index is a goods id, matching how pirateBoardShip and stockSelected are indexed.
        selectedIndex = index;

        for (int i = 0; i < stockSelected.Length; i++)
        {
            if (i == index)
                stockSelected[i].gameObject.SetActive(true);
            else
                stockSelected[i].gameObject.SetActive(false);
        }

        foreach (Ship item in list)
        {
            if (index == item.GetGoods().id)
            {
                pirateBoardShip[item.GetGoods().id].BoardShip();
            }
            else
            {
                pirateBoardShip[item.GetGoods().id].CancelBoardShip();
            }
        }
    }

    public void Confirm()
    {
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        if (selectedIndex < 0)
        {
            CommonFunc.ShowMessage("请选择登陆船只");
            return;
        }

        RedCostButton tmpRedCostButton = null;
        int buttonID = -1;
        foreach (Ship shipData in list)
        {
            if (selectedIndex == shipData.GetGoods().id)
            {
                // Uses the seat number held by that ship's widget (num) as an index into the
                // ship's red cost buttons. If no offered ship matches, buttonID stays -1.
                tmpRedCostButton = shipData.GetGoods().GetRedCostButtons()[pirateBoardShip[shipData.GetGoods().id].num];
                buttonID = tmpRedCostButton.ID;
            }
        }

        NetManager.Instance().netSendMsg.manila.Send_PirateBoardComplete(currentPosition, buttonID, true);
        Dismiss();
    }

    public void Cancel()
    {
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        // -1 and false together tell the server nothing was boarded.
        NetManager.Instance().netSendMsg.manila.Send_PirateBoardComplete(currentPosition, -1, false);
        Dismiss();
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
        CancelInvoke("Cancel");
    }
}
