/*
 * Shows a skip button for the partner-placing step. Skip calls the static handler, sends a skip to
 * the server and hides this panel. Awake sets the handler to this panel's Dismiss, and
 * PanelPutPartnerToShip.Show later replaces it with its own.
 */
using UnityEngine;

public class PanelSkipPutPartner : MonoBehaviour
{
    public delegate void EventSkipPutpartner();

    public static EventSkipPutpartner eventSkipPutpartner;

    private void Awake()
    {
        eventSkipPutpartner = Dismiss;
    }

    public void Show(int timeout)
    {
        gameObject.SetActive(true);
        Invoke("Dismiss", timeout);
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
        CancelInvoke("Dismiss");
    }

    public void Skip()
    {
        Manila.AudioManager_Manila.Instance.PlayExfSound("sound_btn_click");
        // The handler runs before the skip is sent, so an open partner preview is closed as well.
        eventSkipPutpartner();
        NetManager.Instance().netSendMsg.manila.Send_PutPartnerComplete(0, 0, true);
        Dismiss();
    }
}
