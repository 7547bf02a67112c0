using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 地图上的棋子（角色、灯、井盖、警戒线）
/// </summary>
public class MrJack_ChessUnit : MonoBehaviour
{
	public static MrJack_ChessUnit _selectedChess;
	public ChessUnitKind chessUnitKind;
	public Vector3 chessUnitXYZ;
	public bool _interactable;
	public bool _isExclude;
	public Sprite _grayIcon;
	public Transform _standAtMapTransform;
	public MrJack_HexAStar _hexAStar = new MrJack_HexAStar();

	public void ChessClick()
	{
	}

	public void ChessClickWithData(JsonData data)
	{
	}

	public void ChessIconStartBlink()
	{
	}

	public void ChessIconStopBlink()
	{
	}

	public void SyncRoute(RouteForm form, string chessKind)
	{
	}

	public void SyncLight(List<int> steps, Transform chess)
	{
	}

	public void GullExchangeRole()
	{
		MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
	}

	public void SendSearchRouteMessage()
	{
	}
}
