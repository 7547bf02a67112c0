/*
 * Shows the broadcast message history in a LoopListView2 and sends new messages. Start wires the
 * buttons and loads the records from netLouder. ShowNotificationList swaps m_list, updates the
 * view and tweens to the bottom. OnEnable and CreatNotification both fill the price label. Closing
 * destroys the dialog in Login but only hides it in Hall, so a dialog can be enabled again later
 * and clear its input.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SuperScrollView;
using DG.Tweening;

public class NotificationDlg : MonoBehaviour
{
    [SerializeField]
    Button buttonClose;
    [SerializeField]
    Button ButtonSend;
    [SerializeField]
    InputField inputField;
	[SerializeField]
	Transform detail;

	[Space]
	[SerializeField]
	LoopListView2 m_view;
	string[] m_list;

	void Start()
	{
		buttonClose.onClick.AddListener(Onclick_ButtonClose);
		ButtonSend.onClick.AddListener(Onclick_ButtonSend);

		RefreshNotification();

	}

	private void OnEnable()
	{
		// On creation this runs inside Instantiate, before CreatNotification, so the cost passed
		// there overrides this config value; later re-enables use the config value. A cost of 0
		// hides the price panel.
		int costDiamond = NetManager.Instance().systemConfigData.sendTrumpetCost;
		var notDlg = gameObject.GetComponent<NotificationDlg>();
		if (costDiamond == 0)
		{
			notDlg.detail.gameObject.SetActive(false);
		}
		else
		{
			var DimondCount = notDlg.detail.Find("DiamondCount");
			if (DimondCount)
			{
				DimondCount.GetComponent<Text>().text = costDiamond.ToString();
			}
		}

        if (!string.IsNullOrEmpty(inputField.text))
        {
            inputField.text = string.Empty;
        }
	}

	public void RefreshNotification()
	{
		// CutRecords runs before the records are copied to an array, so the list shows the records
		// as they are after that call.
		NetManager.Instance().netLouder.CutRecords();
		ShowNotificationList(NetManager.Instance().netLouder.louderRecords.ToArray());

	}

	void Onclick_ButtonClose()
	{
		// In any scene other than Login and Hall, the button does nothing.
		switch (SceneManager.GetActiveScene().name)
		{
			case "Login":
				Destroy(gameObject);
				break;
			case "Hall":
				gameObject.SetActive(false);
				break;
		}
	}

	void Onclick_ButtonSend()
	{
        //游客无法发言
        if (NetManager.Instance().userData.userid == -1)
        {
            UIRootManager.Instance.CreatLogin(transform);
            gameObject.SetActive(false);
            return;
        }

        if (string.IsNullOrEmpty(inputField.text))
		{
			CommonFunc.ShowMessage("发送内容不能为空！", 0f, null);
			return;
		}

		WebSendMessage.Instance().SendLouderService(inputField.text);
	}

	public void ShowNotificationList(string[] notificationItem)
	{
		m_list = notificationItem;

		if (m_list.Length == 0)
		{
			m_view.SetListItemCount(0, false);
			m_view.RefreshAllShownItem();
			return;
		}

		if (m_view.mListViewInited)
		{
			Debug.Log("RefreshAllShownItem");
			m_view.SetListItemCount(m_list.Length, false);
			m_view.RefreshAllShownItem();

			// After the count changes, the view scrolls to the end, where the last records sit.
			ScrollToBottom();
		}
		else
		{
			Debug.Log("InitListView");
			m_view.InitListView(m_list.Length, OnGetItemByIndex);

            ScrollToBottom();
		}

	}

	LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
	{
		if (index < 0 || index > m_list.Length - 1)
		{
			return null;
		}

		LoopListViewItem2 item = null;
		string strItemData = m_list[index];
		if (strItemData == null)
		{
			return null;
		}

		item = listView.NewListViewItem("NotificationItem");
		if (item.IsInitHandlerCalled == false)
		{
			item.IsInitHandlerCalled = true;
		}

		item.GetComponent<Text>().text = strItemData;
		// Forces the item's height to fit its text now, before the list view reads the item's
		// size.
		item.GetComponent<ContentSizeFitter>().SetLayoutVertical();

		return item;
	}

	internal static void CreatNotification(Transform transParent, GameObject prefab, int cost)
	{
		GameObject goNotificationDlg = Instantiate(prefab);
		goNotificationDlg.name = "NotificationDlg";
		goNotificationDlg.transform.SetParent(transParent, false);


		var notDlg = goNotificationDlg.GetComponent<NotificationDlg>();
		if (cost == 0)
		{
			notDlg.detail.gameObject.SetActive(false);
		}
		else
		{
			var DimondCount = notDlg.detail.Find("DiamondCount");
			if (DimondCount)
			{
				DimondCount.GetComponent<Text>().text = cost.ToString();
			}
		}
	}

	private void ScrollToBottom()
	{
		// Tweens the ScrollRect to normalized position 0, the bottom, over half a second.
		ShortcutExtensions46.DOVerticalNormalizedPos(m_view.GetComponent<ScrollRect>(), 0f, 0.5f, false);
	}
}
