/*
 * Holds a flag slot's type, sequence, definition and local position.
 */
using UnityEngine;

/// <summary>
/// 图块上的一个旗帜位置
/// </summary>
public class FlagPosInfo
{
	public int type;
	public int seq;
	public CCS_TileInfoMgr.FlagPosDef def;
	public Vector3 localPos;
}
