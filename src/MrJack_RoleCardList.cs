/*
 * Sets the list title for the four card-choosing commands. Any other command sets the title to
 * null, so the title shows nothing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 角色牌列表
/// </summary>
public class MrJack_RoleCardList : MonoBehaviour
{
	public void ChangeTitleWithCMD(CMD cmd)
	{
		string title = null;
		switch (cmd)
		{
			case CMD.detective_choose_firstcard:
				title = "警探选择第一张角色牌";
				break;
			case CMD.detective_choose_secondcard:
				title = "警探选择第二张角色牌";
				break;
			case CMD.jack_choose_firstcard:
				title = "杰克选择第一张角色牌";
				break;
			case CMD.jack_choose_secondcard:
				title = "杰克选择第二张角色牌";
				break;
		}
		transform.Find("Title").GetComponent<Text>().text = title;
	}
}
