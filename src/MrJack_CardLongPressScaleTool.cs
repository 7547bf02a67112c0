using UnityEngine;

/// <summary>
/// 长按放大卡牌
/// </summary>
public class MrJack_CardLongPressScaleTool : MonoBehaviour
{
	public ChessUnitKind chessUnitKind;
}
