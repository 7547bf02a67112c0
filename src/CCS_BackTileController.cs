/*
 * Marks an empty board cell where the newly drawn tile can go. The cell stores its grid index and
 * the neighbouring-tile data passed to SetRelateTileInfo, and turns that data into the rotations
 * under which the tile's edges fit. On a click it creates or moves the new tile through
 * CCS_TilesMgr, rotates it to the first legal rotation and shows the bottom buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 可以放置当前图块的空格子
/// </summary>
public class CCS_BackTileController : MonoBehaviour, IPointerClickHandler
{
    private int indexX;
    private int indexY;
    private int relateTileID;
    private int relateTileEdgeID;
    private int relateTileDirect;
    private List<int> relateTileEdgeList = new List<int>();

    public void SetIndex(int x, int y)
    {
        indexX = x;
        indexY = y;
        name = "Back_" + x + "_" + y;
    }

    public int GetIndexX()
    {
        return indexX;
    }

    public int GetIndexY()
    {
        return indexY;
    }

    /// <summary>
    /// 相邻图块（最先生成这个格子的那块）：它的种类、朝向这个格子的原始边、方向，以及当前图块可以朝向它的原始边
    /// </summary>
    public void SetRelateTileInfo(int relateTileID, int relateTileEdgeID, int relateTileDirect, List<int> relateTileEdgeList)
    {
        this.relateTileID = relateTileID;
        this.relateTileEdgeID = relateTileEdgeID;
        this.relateTileDirect = relateTileDirect;
        // The list is copied, so later changes to the caller's list do not alter this cell.
        this.relateTileEdgeList = new List<int>(relateTileEdgeList);
    }

    /// <summary>
    /// 当前图块放在这里时合法的方向
    /// </summary>
    public List<int> GetLegalDirects()
    {
        // side is the edge of this cell that faces the neighbour: the neighbour's original edge is
        // turned by its rotation and then flipped to the opposite side. Each allowed edge e gives
        // rotation (side - e) mod 4. For example, relateTileEdgeID 2 with relateTileDirect 1 gives
        // world edge 3, so side is 1, and edges {0, 3} give rotations 1 and 2.
        int side = (relateTileEdgeID + relateTileDirect + 2) % 4;
        List<int> directs = new List<int>();
        foreach (int edge in relateTileEdgeList)
        {
            int d = (side - edge + 4) % 4;
            if (!directs.Contains(d))
            {
                directs.Add(d);
            }
        }
        directs.Sort();
        return directs;
    }

    /// <summary>
    /// 点击格子：新图块放到这里（已有则移过来），转到第一个合法方向
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (!CCS_Data.Instance().netControllClickable || !CCS_CameraController.bCameraIsON)
        {
            return;
        }
        CCS_TilesMgr mgr = GetComponentInParent<CCS_TilesMgr>();
        if (mgr.NewTile == null)
        {
            mgr.AddTile(gameObject);
        }
        else
        {
            mgr.ResetNewTilePos(transform.position);
        }
        CCS_TileController tc = mgr.NewTile.GetComponent<CCS_TileController>();
        tc.SetIndex(indexX, indexY);
        // Net_RotateTile adds to the current rotation, so the tile is reset first. Reading element
        // 0 needs at least one legal rotation.
        tc.ResetRotate();
        tc.Net_RotateTile(GetLegalDirects()[0]);
        mgr.MoveCamera();
        GameObject.Find("Canvas/GameBottom").GetComponent<CCS_GameBottomDlg>().SetBtnsVisible(true, 0);
        CCS_AudioManager.Instance().PlayExfSound(AudioType.put_tile);
    }
}
