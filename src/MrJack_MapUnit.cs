using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 地图格子
/// </summary>
public class MrJack_MapUnit : MonoBehaviour
{
	public MapUnitKind mapUnitKind;
	public Vector3 mapUnitXYZ;
	public GameObject _standOnRole;
	public GameObject _putOnObject;
	public List<Transform> neighborsList = new List<Transform>();
	public GameObject movedChess;

	public void SyncMove(JsonData data)
	{
		MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
	}

	public static void JohnEndChangeAngle()
	{
	}
}
