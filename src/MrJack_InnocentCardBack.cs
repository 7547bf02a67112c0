/*
 * Handles clicks on an innocent card's back. If the local player is Jack choosing an identity, or
 * holmes_choose_innocent is the current command, the card's kind is sent to the room and the local
 * command moves to showJackCard. Any other click is ignored. When the server confirms,
 * ReceiveChooseInnocentMessage turns the card face up for the chooser only. It marks the role
 * skill as used for any card other than Jack's identity.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 无辜者牌背面
/// 杰克选身份（jack_choose_card）或夏洛克抽无辜者牌（holmes_choose_innocent）时点击，只有选牌的人看得到正面。
/// </summary>
public class MrJack_InnocentCardBack : MonoBehaviour
{
	void Start()
	{
		GetComponent<Button>().onClick.AddListener(InnocentCardClick);
	}

	void InnocentCardClick()
	{
		MrJack_GameDefaultManager gdm = MrJack_GameDefaultManager.Instance;
		// Clicks are ignored while the panel mask is shown.
		if (MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
		{
			return;
		}
		JsonData data = new JsonData();
		ChessUnitKind kind = Kind;
		if (gdm.Player_CMD == CMD.jack_choose_card && gdm._roleKind == RoleKind.Jack)
		{
			data["action"] = "jack_choose_card";
			data["jack_choose_card"] = (int)kind;
		}
		else if (gdm.Player_CMD == CMD.holmes_choose_innocent)
		{
			data["action"] = "holmes_choose_innocent";
			data["holmes_choose_innocent"] = (int)kind;
		}
		else
		{
			return;
		}
		// Switching the command before sending means a second click matches neither branch and
		// sends nothing more.
		gdm.Player_CMD = CMD.showJackCard;
		NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(data);
	}

	ChessUnitKind Kind
	{
		// The kind is read from the parent card's name, which must be a ChessUnitKind name.
		// Enum.Parse throws for any other name.
		get { return (ChessUnitKind)System.Enum.Parse(typeof(ChessUnitKind), transform.parent.name); }
	}

	public void ReceiveChooseInnocentMessage(string userid)
	{
		// Only the player whose user id matches sees the front. Everyone else keeps seeing the
		// back.
		if (userid == NetManager.Instance().userData.userid.ToString())
		{
			gameObject.SetActive(false);
			transform.parent.Find("front").gameObject.SetActive(true);
		}
		// 杰克的身份牌之外的牌是夏洛克抽的：夏洛克的技能用过了
		if (Kind != MrJack_GameDefaultManager.Instance._jackChessUnitKind)
		{
			MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = true;
		}
	}
}
