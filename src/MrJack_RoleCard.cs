/*
 * A role card. It sends its kind when clicked, and once the server confirms the choice it greys
 * itself out and waits in two stages. It first waits for the card list to finish hiding, then
 * calls the _finishChoose subscribers and waits for FinishChooseEnd before the map runs the next
 * message. The two static flags are shared by all cards and are set to true by other code.
 */
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 角色牌
/// 轮到自己选牌时（没有遮罩）点击正面发 player_choosed_card；收到后收起角色牌列表，
/// 通知地图把牌换到本回合的位置，两者都结束后才执行下一条消息。
/// </summary>
public class MrJack_RoleCard : MonoBehaviour
{
	public delegate void PlayerFinishChoose(ChessUnitKind kind);
	public static event PlayerFinishChoose _finishChoose;
	public static bool FinishChooseEnd;
	public static bool HideRoleCardListEnd;
	public ChessUnitKind chessUnitKind;
	private bool _choosed;

	void Start()
	{
		transform.Find("front").GetComponent<Button>().onClick.AddListener(RoleCardClick);
	}

	void RoleCardClick()
	{
		if (_choosed || MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
		{
			return;
		}
		JsonData data = new JsonData();
		data["action"] = "player_choosed_card";
		data["player_choosed_card"] = (int)chessUnitKind;
		NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(data);
	}

	public void ReceiveCardHadChoosed()
	{
		ResetRoleCard(0);
		// Both flags are reset before hiding starts, so a value left over from an earlier choice
		// cannot end the waits early.
		FinishChooseEnd = false;
		HideRoleCardListEnd = false;
		MrJack_UICardListController.Instance.HideRoleCardList();
		StartCoroutine(FinishChooseCoroutine());
	}

	IEnumerator FinishChooseCoroutine()
	{
		yield return new WaitUntil(() => HideRoleCardListEnd);
		if (_finishChoose != null)
		{
			_finishChoose(chessUnitKind);
		}
		// The coroutine moves on only once something sets FinishChooseEnd, whether or not any
		// subscriber ran.
		yield return new WaitUntil(() => FinishChooseEnd);
		MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
	}

	/// <summary>
	/// 已被选走：正面显示，变暗，不能再点
	/// </summary>
	public void ResetRoleCard(int isjack)
	{
		// The card stays chosen after this. Clicks stop both through this flag and through the
		// disabled button.
		_choosed = true;
		Transform front = transform.Find("front");
		front.gameObject.SetActive(true);
		transform.Find("back").gameObject.SetActive(false);
		front.GetComponent<Button>().interactable = false;
		front.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
	}
}
