/*
 * Holds one flag's tile data, colour, score and tiles in its area.
 */
using System.Collections.Generic;

/// <summary>
/// 地图上的一面旗帜，及结算时的得分与区域内的图块
/// </summary>
public class FlagData
{
	public TileFlagData tileFlagData;
	public FlagColor flagColor;
	public int score;
	public List<CCS_TileController> tileList;
}
