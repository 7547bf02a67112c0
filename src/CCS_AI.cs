/*
 * Plays one computer turn in the tile game. It picks a random open slot from the manager's back
 * tiles, places the next tile there with a random legal direction, and places a purple flag if any
 * remain. It then completes the placement through the manager. It always starts the next round and
 * refreshes the bottom panel's countdown and tile count, even when no slot was available.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 人机对战中电脑的一轮：按同样的规则放图块，能放旗帜时放在城堡、道路或神殿上
/// </summary>
public class CCS_AI
{
    public void PutDownTileAndFlag()
    {
        CCS_TilesMgr mgr = GameObject.Find("TileRoot").GetComponent<CCS_TilesMgr>();
        List<GameObject> backTiles = mgr.GetBackTileList();
        if (backTiles.Count > 0)
        {
            CCS_BackTileController back = backTiles[Random.Range(0, backTiles.Count)].GetComponent<CCS_BackTileController>();
            List<int> directs = back.GetLegalDirects();
            mgr.AddTile(back.gameObject);
            CCS_TileController tc = mgr.NewTile.GetComponent<CCS_TileController>();
            tc.SetIndex(back.GetIndexX(), back.GetIndexY());
            tc.ResetRotate();
            // The direction is one of those the slot reported as legal before the tile was added.
            tc.Net_RotateTile(directs[Random.Range(0, directs.Count)]);
            tc.ConfirmTile();
            if (mgr.GetRemainFlagCount(FlagColor.Purple) > 0)
            {
                int seq = ChooseFlagPos(tc, mgr);
                tc.Net_PlaceFlag(seq, FlagColor.Purple);
            }
            tc.PlaceBorder(1);
            mgr.MoveCamera();
            mgr.CalcLastRoundData(false);
        }
        mgr.RoundStart();
        GameObject objUI = GameObject.Find("Canvas/GameBottom");
        if (objUI != null)
        {
            CCS_GameBottomDlg dlg = objUI.GetComponent<CCS_GameBottomDlg>();
            dlg.ResetCountdownTime();
            // Example: a GetCurTileIndex of 11 displays 70 - 10 = 60.
            dlg.RefreshTileCount(70 - (mgr.GetCurTileIndex() - 1));
        }
    }

    // 没有旗帜的城堡、道路、神殿中分值最高的一种（城堡优先），没有则不放
    private int ChooseFlagPos(CCS_TileController tc, CCS_TilesMgr mgr)
    {
        int best = -1;
        int bestType = 0;
        foreach (FlagPosInfo info in tc.GetFlagPosList())
        {
            // Grass is never chosen, and a type replaces the current choice only if its value is
            // strictly higher. An occupied area does not raise bestType, so lower types can still
            // win. The result is -1 when nothing qualifies.
            if (info.type == (int)FlagPosType.Grass || info.type <= bestType)
            {
                continue;
            }
            bool complete;
            List<TileFlagData> area = tc.CollectArea(info, out complete);
            bool occupied = false;
            foreach (TileFlagData seg in area)
            {
                if (mgr.IsTileFlagOccupied(seg.tc, seg.flagPosInfo))
                {
                    occupied = true;
                }
            }
            if (!occupied)
            {
                best = info.seq;
                bestType = info.type;
            }
        }
        return best;
    }
}
