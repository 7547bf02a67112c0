/*
 * Runs the navigator dialog, where the player nudges up to three ships forward or back before
 * sending the result. Show calls Init to reset the per-ship step counters, apply the small or big
 * limits and hide controls for ships already in port. OnClickInc and OnClickDec then edit the
 * shared point array under those limits, and Confirm sends it. If the timeout passes, Dismiss only
 * hides the panel and sends nothing.
 */
using Manila;
using UnityEngine;
using UnityEngine.UI;

public class PanelNavigatorMoveShip : MonoBehaviour {
    public const int TYPE_NAVIGATOR_SMALL = 1;
    public const int TYPE_NAVIGATOR_BIG = 2;

    public Text[] textPoint;
    public Text[] textCurrentPoint;
    public GameObject[] objectTextArrivePort;
    public GameObject[] objectPoint;
    public Image iamgeTitle;
    public Image[] shipIcon;
    public Sprite[] spriteTitle;
    public Sprite[] spriteShip;
    public Text TextHint;

    private int position;
    /// <summary>
    /// Signed step offsets, one per ship slot. Positive pushes the ship forward and negative moves
    /// it back; Init zeroes them on each Show.
    /// </summary>
    private int[] point = new int[3] { 0, 0, 0 };
    private int max = 2;
    private int min = -2;
    /// <summary>
    /// Budget for the sum of absolute steps across all ships. Init sets it to 1 or 2 to match max.
    /// </summary>
    private int totalPoint = 2;

    public void OnClickInc(int index) {
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        // The refusal only applies when the counter is zero or positive, so a negative counter can
        // still move back toward zero once the budget is used up. Example, big mode with {-2,0,0}:
        // incrementing slot 0 gives -1, but incrementing slot 1 is refused.
        if (point[index] >= max || Mathf.Abs(point[0]) + Mathf.Abs(point[1]) + Mathf.Abs(point[2]) >= totalPoint) {
            if (point[index] >= 0) {
                CommonFunc.ShowMessage(string.Format("不能超过{0}步", max));
                return;
            }
        }

        point[index]++;
        textPoint[index].text = point[index] + "";
    }

    public void OnClickDec(int index) {
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        // This mirrors OnClickInc, so a positive counter can always be decremented toward zero.
        // The message quotes max for both directions.
        if (point[index] <= min || Mathf.Abs(point[0]) + Mathf.Abs(point[1]) + Mathf.Abs(point[2]) >= totalPoint) {
            if (point[index] <= 0) {
                CommonFunc.ShowMessage(string.Format("不能超过{0}步", max));
                return;
            }
        }

        point[index]--;
        textPoint[index].text = point[index] + "";
    }

    public void Confirm() {
        AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        // position is 0 for the small navigator and 1 for the big one, as set in Init. An
        // unrecognised type leaves the values from the previous Show.
        NetManager.Instance().netSendMsg.manila.Send_NavigatorMoveShipComplete(position, point);
        Dismiss();
    }

    public void Show(Ship[] ships, int[] currentPoint, int type, int timeout) {
        Init(ships, currentPoint, type);
        gameObject.SetActive(true);
        // Dismiss cancels this pending call, so confirming early stops it from firing later.
        Invoke("Dismiss", timeout);
    }

    public void Dismiss() {
        gameObject.SetActive(false);
        CancelInvoke("Dismiss");
    }

    private void Init(Ship[] ships, int[] currentPoint, int type) {
        if (ships != null && ships.Length > 0) {
            for (int i = 0; i < ships.Length; i++) {
                // Ship order sets the slot index for every parallel UI array. spriteShip is looked
                // up by goods id, not by slot.
                SetPointVisible(i, !ships[i].isShipArrivedPort());
                shipIcon[i].sprite = spriteShip[ships[i].GetGoods().id];
            }
        }

        if (currentPoint != null && currentPoint.Length > 0) {
            for (int i = 0; i < currentPoint.Length; i++) {
                textCurrentPoint[i].text = currentPoint[i] + "";
            }
        }

        for (int i = 0; i < point.Length; i++) {
            point[i] = 0;
            textPoint[i].text = point[i] + "";
        }

        switch (type) {
            case TYPE_NAVIGATOR_SMALL:
                max = 1;
                totalPoint = 1;
                min = -1;
                iamgeTitle.sprite = spriteTitle[0];
                TextHint.text = "请选择一支船只将其推进或后退一步";
                position = 0;
                break;
            case TYPE_NAVIGATOR_BIG:
                max = 2;
                min = -2;
                totalPoint = 2;
                iamgeTitle.sprite = spriteTitle[1];
                TextHint.text = "请选择一支船只将其推进或后退两步";
                position = 1;
                break;
        }
    }

    private void SetPointVisible(int index, bool visible) {
        // A ship in port shows the arrival label instead of its step buttons and current position.
        objectTextArrivePort[index].SetActive(!visible);
        objectPoint[index].SetActive(visible);
        textCurrentPoint[index].gameObject.SetActive(visible);
    }

}
