/*
 * A lazily created singleton whose ShowMsg passes a message and delay to CommonFunc.ShowMessage.
 * The first access to Instance without an existing one creates a new GameObject to host it.
 */
using UnityEngine;

/// <summary>
/// 身份提示
/// </summary>
public class MrJack_ShowIdentityPanelController : MonoBehaviour
{
	private static MrJack_ShowIdentityPanelController instance;

	public static MrJack_ShowIdentityPanelController Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameObject("ShowIdentityPanel").AddComponent<MrJack_ShowIdentityPanelController>();
			}
			return instance;
		}
	}

	public void ShowMsg(string msg, float timeDelay)
	{
		CommonFunc.ShowMessage(msg, timeDelay, null);
	}
}
