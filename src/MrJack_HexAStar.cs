using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 六边形地图上的可达格子搜索
/// </summary>
public class MrJack_HexAStar
{
	public List<Transform> _firstSteps;
	public List<Transform> _secondSteps;
	public List<Transform> _thirdSteps;

	public static void ClearHighlightImage(Transform routeTrans)
	{
	}

	public void SearchRoute()
	{
	}
}
