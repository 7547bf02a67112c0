/*
 * Collects a new nickname, checks that it is not empty and that the cached diamond balance covers
 * cost, then sends a modify request. The dialog stays open until ModifyNickName is called with the
 * new name, which updates the cached user data and the personal panel and then closes the dialog.
 * CreatNicknameChangeDlg builds the dialog from a prefab and sets cost.
 */
using SuperScrollView;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class NicknameChangeDlg : MonoBehaviour
{
		[SerializeField]
		Button buttonClose;
		[SerializeField]
		Button buttonGo;
		[SerializeField]
		InputField inputField;
		[SerializeField]
		Transform diamondCost;

		[HideInInspector]
		public int cost;

		void Awake()
		{
			// Close only destroys the dialog; no request is sent.
			buttonClose.onClick.AddListener(() =>
			   {
				   Destroy(gameObject);
			   });
			buttonGo.onClick.AddListener(Go_Onclick);
		}

		void Go_Onclick()
		{
				if (inputField.text == null || inputField.text == string.Empty)
				{
						CommonFunc.ShowMessage("昵称不能为空", 0f, null);
						return;
				}

				// Compared with the locally cached balance: with 5 diamonds and a cost of 10, it
				// stops here with a message and sends nothing.
				if (NetManager.Instance().userData.diamond < cost)
				{
						CommonFunc.ShowMessage("宝石不足", 0f, null);
						return;
				}

				WebSendMessage.Instance().SendModifyNicknameService(inputField.text);

		}

		/// <summary>
		/// A cost of 0 hides the price panel.
		/// </summary>
		internal static void CreatNicknameChangeDlg(Transform transParent, GameObject prefab, int cost)
		{
				GameObject goNicknameChangeDlg = Instantiate(prefab);
				goNicknameChangeDlg.name = "NicknameChange";
				goNicknameChangeDlg.transform.SetParent(transParent, false);

				var nicknameChange = goNicknameChangeDlg.GetComponent<NicknameChangeDlg>();
				// Awake has already run inside Instantiate, so the buttons are wired before cost
				// is set.
				nicknameChange.cost = cost;
				if (cost == 0)
				{
					nicknameChange.diamondCost.gameObject.SetActive(false);
				}
				else
				{
					Transform transDiamond = nicknameChange.diamondCost.Find("Text");
					if (transDiamond)
					{
						transDiamond.GetComponent<Text>().text = cost.ToString();
					}
				}

		}

		/// <summary>
		/// Takes the name the request sent, which the server accepted, not the field's text at
		/// the reply's arrival.
		/// </summary>
		internal void ModifyNickName(string strNickname)
		{
				NetManager.Instance().userData.nickname = strNickname;
				// The personal panel is found by path; if it is absent, only the cached user data
				// changes.
				var transPersonal = UIRootManager.Instance.transMainPanel.Find("UpPanel/Personal");
				if (transPersonal)
				{
						transPersonal.GetComponent<MainUI_PersonalDlg>().RefreshNickname(strNickname);
				}

				CommonFunc.ShowMessage("修改成功！", 0f, null);

				Destroy(gameObject);
		}

}
