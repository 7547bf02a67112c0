/*
 * Returns the map to unit scale and a centred position.
 */
using UnityEngine;

/// <summary>
/// 地图缩放与拖动
/// </summary>
public class MrJack_MapScaleControl : MonoBehaviour
{
	public void ResetMap()
	{
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;
	}
}
