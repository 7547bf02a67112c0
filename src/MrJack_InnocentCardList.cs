/*
 * Rebuilds the row of innocent cards. Old cards are destroyed, and one face-down card is made for
 * each kind in RoleChessList, named after that kind. The row is then made clickable for Jack's
 * identity choice. RemoveChooseCard finds a card by that name, and ChangeTitleWithCMD reopens the
 * row for Holmes's draw.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 无辜者牌列表
/// </summary>
public class MrJack_InnocentCardList : MonoBehaviour
{
	public void AddInnocentCard()
	{
		Transform cardList = transform.Find("CardList");
		// Children are destroyed from the last one down and at once, so the new cards are not
		// mixed with old ones.
		for (int i = cardList.childCount - 1; i >= 0; i--)
		{
			DestroyImmediate(cardList.GetChild(i).gameObject);
		}
		foreach (ChessUnitKind kind in MrJack_GameDefaultManager.Instance.RoleChessList)
		{
			GameObject card = Instantiate(MrJack_GameResourcesManager.GetInnocentCardPrefab(kind.ToString()));
			card.transform.SetParent(cardList, false);
			card.name = kind.ToString();
			card.transform.Find("back").gameObject.SetActive(true);
			card.transform.Find("front").gameObject.SetActive(false);
		}
		cardList.GetComponent<CanvasGroup>().blocksRaycasts = true;
		transform.Find("Title").GetComponent<Text>().text = "杰克选择身份";
	}

	public void RemoveChooseCard(ChessUnitKind kind)
	{
		// Depends on cards being named by kind. If no card has that name, the call does nothing.
		Transform card = transform.Find("CardList/" + kind);
		if (card != null)
		{
			DestroyImmediate(card.gameObject);
		}
	}

	public void ChangeTitleWithCMD(CMD cmd)
	{
		// Any other command leaves both the title and the clickable state as they are.
		if (cmd == CMD.holmes_choose_innocent)
		{
			transform.Find("Title").GetComponent<Text>().text = "夏洛克抽取一张无辜者牌";
			transform.Find("CardList").GetComponent<CanvasGroup>().blocksRaycasts = true;
		}
	}
}
