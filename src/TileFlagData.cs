/// <summary>
/// 某个图块上的一段区域
/// </summary>
public class TileFlagData
{
	public CCS_TileController tc;
	public FlagPosInfo flagPosInfo;
}
