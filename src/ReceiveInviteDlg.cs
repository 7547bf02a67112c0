/*
 * Shows an incoming room invite and acts on it. The Creat methods replace any dialog of the same
 * name and store the sender, password, game, room and invite id. Go runs local checks and asks the
 * server whether the game is unlocked, and CheckGameUnlockedSuccess or CheckGameUnlockedFailure
 * then finishes. Success reports state 1 and joins the room; close, cancel and failure report
 * state 2.
 */
using SuperScrollView;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ReceiveInviteDlg : MonoBehaviour
{
	[SerializeField]
	Button buttonClose;
	[SerializeField]
	Button buttonCancel;
	[SerializeField]
	Button buttonGo;
	[SerializeField]
	Text playername;

	string password;
	int gameid;
	int roomid;
	string username;
	int inviteid;

	void Start()
	{
		buttonClose.onClick.AddListener(OnClick_Close);
		buttonCancel.onClick.AddListener(OnClick_Close);
		buttonGo.onClick.AddListener(OnClick_Go);

	}

	/// <summary>
	/// The ids stored here are what Go and the unlock callbacks later use.
	/// </summary>
	public void SetPlayername(string username1 ,string password1,int gameid1,int roomid1,int inviteid1)
	{
		username = username1;
		gameid = gameid1;
		roomid = roomid1;
		password = password1;
		inviteid = inviteid1;
		playername.text = username;
	}

	void OnClick_Close()
	{
		WebSendMessage.Instance().SendUpdateInviteStateService(inviteid, 2);

		Destroy(gameObject);
	}

	void OnClick_Go()
	{
		// Each failed check returns with the dialog still open; a guest with userid -1 gets no
		// message.
		if (!NetManager.Instance().systemConfigData.isOpenGame)
		{
			Debug.Log("Is not open game");
			return;
		}
		if (!CommonFunc.CompareGameType(gameid))
		{
			Debug.Log("版本错误");
			CommonFunc.ShowMessage("当前版本不支持,请更新", 2f, null);
			return;
		}
		if (NetManager.Instance().userData.userid == -1)
			return;

        WebSendMessage.Instance().SendCheckGameUnlocked(gameid);
	}

	public void CheckGameUnlockedSuccess()
	{
		// The state is reported before the jump, and then the dialog is destroyed.
		WebSendMessage.Instance().SendUpdateInviteStateService(inviteid, 1);
		NetManager.Instance().JumpIntoRoom(gameid, roomid, password);
		
		Destroy(gameObject);
	}

	public void CheckGameUnlockedFailure()
	{
		// The dialog stays open after a failure, so closing it later sends state 2 again.
		CommonFunc.ShowMessage("加入游戏失败，请稍后再试", 0f, null);
		WebSendMessage.Instance().SendUpdateInviteStateService(inviteid, 2);
	}

    public static void CreatReceiveInviteDlg(Transform transParent, string username1, string password1, int gameid1, int roomid1, int inviteid1)
	{
		// An empty sender name creates nothing.
		if (string.IsNullOrEmpty(username1))
			return;

		Transform transform = transParent.Find("ReceiveInviteDlg");
		if (transform != null)
		{
			// DestroyImmediate removes the old dialog at once, so only one object with this name
			// is under the parent when the new one is added.
			GameObject.DestroyImmediate(transform.gameObject);
		}

		GameObject prefab = Resources.Load("Prefabs/UI/ReceiveInviteDlg") as GameObject;
		GameObject receiveInviteDlg = Instantiate(prefab);
		receiveInviteDlg.name = "ReceiveInviteDlg";
		receiveInviteDlg.transform.SetParent(transParent, false);
		receiveInviteDlg.GetComponent<ReceiveInviteDlg>().SetPlayername(username1,password1,gameid1,roomid1,inviteid1);
	}
	public static void CreatHallReceiveInviteDlg(GameObject prefab, string username1, string password1, int gameid1, int roomid1, int inviteid1)
	{
		if (string.IsNullOrEmpty(username1))
			return;

		// Parents the dialog to the scene object named Canvas and takes the prefab from the caller
		// instead of Resources.
		Transform canvas = GameObject.Find("Canvas").transform;
		Transform transform = canvas.Find("ReceiveInviteDlg");
		if (transform != null)
		{
			GameObject.DestroyImmediate(transform.gameObject);
		}
		
		GameObject receiveInviteDlg = Instantiate(prefab);
		receiveInviteDlg.name = "ReceiveInviteDlg";
		receiveInviteDlg.transform.SetParent(canvas, false);
		receiveInviteDlg.GetComponent<ReceiveInviteDlg>().SetPlayername(username1, password1, gameid1, roomid1, inviteid1);
	}

}
