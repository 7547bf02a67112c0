using UnityEngine;

/// <summary>
/// 无罪牌背面
/// </summary>
public class MrJack_InnocentCardBack : MonoBehaviour
{
	public void ReceiveChooseInnocentMessage(string userid)
	{
	}
}
