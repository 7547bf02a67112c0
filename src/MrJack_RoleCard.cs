using UnityEngine;

/// <summary>
/// 角色牌
/// </summary>
public class MrJack_RoleCard : MonoBehaviour
{
	public delegate void PlayerFinishChoose(ChessUnitKind kind);
	public static event PlayerFinishChoose _finishChoose;
	public static bool FinishChooseEnd;
	public static bool HideRoleCardListEnd;
	public ChessUnitKind chessUnitKind;

	public void ReceiveCardHadChoosed()
	{
		if (_finishChoose != null)
		{
			_finishChoose(chessUnitKind);
		}
		MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
	}

	public void ResetRoleCard(int isjack)
	{
	}
}
