/*
 * Lets the player set starting positions for up to three ships. Each ship gets at most 5, and
 * together they must come to 9. Show sets the ship icons and zeroes the counters. OnClickInc and
 * OnClickDec adjust one ship, and Confirm sends the array once the total reaches 9.
 */
using Manila;
using UnityEngine;
using UnityEngine.UI;

public class PanelShipSetPoint : MonoBehaviour
{
    public Text[] textPoint;

    public Image[] shipIcon;

    public Sprite[] spriteShip;

    private int[] point = new int[3] { 0, 0, 0 };
    private int max = 5;

    public void OnClickInc(int index)
    {
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        // Example: with {5,4,0} the sum is 9, so every further increment is ignored.
        if (point[0] + point[1] + point[2] >= 9)
        {
            return;
        }
        // The per-ship cap comes from max, which is 5 here.
        if (point[index] >= max)
        {
            return;
        }

        point[index]++;
        textPoint[index].text = point[index] + "";
    }

    public void OnClickDec(int index)
    {
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        if (point[index] <= 0)
        {
            return;
        }
        point[index]--;
        textPoint[index].text = point[index] + "";
    }

    public void Confirm()
    {
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        // OnClickInc never lets the total go past 9, so in practice this requires exactly 9.
        if (point != null && point.Length > 0 && point[0] + point[1] + point[2] >= 9)
        {
            NetManager.Instance().netSendMsg.manila.Send_SetShipPointComplete(point);
            Dismiss();
        }
        else
        {
            CommonFunc.ShowMessage("请合理分配船只起始位置");
        }
    }

    public void Show(Ship[] ships, int timeout)
    {
        if (ships != null && ships.Length > 0)
        {
            for (int i = 0; i < ships.Length; i++)
            {
                shipIcon[i].sprite = spriteShip[ships[i].GetGoods().id];
            }
        }

        // Counters are zeroed on each Show whether or not ships are given.
        for (int i = 0; i < point.Length; i++)
        {
            point[i] = 0;
            textPoint[i].text = point[i] + "";
        }

        gameObject.SetActive(true);

        Invoke("Dismiss", timeout);
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
        CancelInvoke("Dismiss");
    }
}
