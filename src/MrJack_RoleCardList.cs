using UnityEngine;

/// <summary>
/// 角色牌列表
/// </summary>
public class MrJack_RoleCardList : MonoBehaviour
{
	public void ChangeTitleWithCMD(CMD cmd)
	{
	}
}
