using UnityEngine;

/// <summary>
/// 无罪牌列表
/// </summary>
public class MrJack_InnocentCardList : MonoBehaviour
{
	public void AddInnocentCard()
	{
	}

	public void RemoveChooseCard(ChessUnitKind kind)
	{
	}

	public void ChangeTitleWithCMD(CMD cmd)
	{
	}
}
