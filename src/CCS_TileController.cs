/*
 * Controls one tile on the board grid and the area logic that follows when it is placed. Its flag
 * positions come from CCS_TileInfoMgr by tile ID. CollectArea starts from one position and follows
 * matching ports across neighbouring tiles to gather a connected city, road or field; a temple's
 * area is only itself. UpdateFlagDataList, UpdateCompleteCityList and UpdateFlagDataScore then add
 * the placed flag, record finished cities and score areas into the manager's needDelFlagDataList.
 * Field scores count only the cities already in the manager's cityCompleteTileList. Clicks step
 * the pending tile through its legal rotations, and clicks on a CCS_FlagBorder place the current
 * player's flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 地图上的一块图块：位置、方向、旗帜位置，以及放下后区域的连接、完成与计分
/// </summary>
public class CCS_TileController : MonoBehaviour, IPointerClickHandler
{
    // 边的顺序：0 左(x-1)，1 下(y-1)，2 右(x+1)，3 上(y+1)
    private static readonly int[] edgeDX = { -1, 0, 1, 0 };
    /// <summary>
    /// Index e gives the grid step to the neighbour across edge e. Field ports 0–7 use e = port /
    /// 2, so each edge has two field ports.
    /// </summary>
    private static readonly int[] edgeDY = { 0, -1, 0, 1 };

    private int tileID = -1;
    private int indexX;
    private int indexY;
    /// <summary>
    /// Rotation in quarter turns, 0 to 3. Port p of the original tile lies on world edge (p +
    /// direct) mod 4; a field port lies on world port (p + 2·direct) mod 8.
    /// </summary>
    private int direct;
    /// <summary>
    /// A confirmed tile ignores rotation clicks until RevertToPlaceMode clears this.
    /// </summary>
    private bool bConfirmed;
    /// <summary>
    /// An entry's index in this list is the flag seq used in records and in CCS_FlagBorder.
    /// FindFlagPos, CollectArea and the flag lookups compare entries by reference.
    /// </summary>
    private List<FlagPosInfo> flagPosList = new List<FlagPosInfo>();
    /// <summary>
    /// -1 means this tile has no flag.
    /// </summary>
    private int flagSeq = -1;
    private FlagColor flagColor = FlagColor.None;
    private GameObject flag;
    private GameObject circle;
    private List<GameObject> flagBorders = new List<GameObject>();

    /// <summary>
    /// The manager is looked up along the parent chain on every access, so the tile must sit under
    /// the CCS_TilesMgr object.
    /// </summary>
    private CCS_TilesMgr TilesMgr
    {
        get { return GetComponentInParent<CCS_TilesMgr>(); }
    }

    public void SetTileID(int tileID)
    {
        this.tileID = tileID;
    }

    public int GetTileID()
    {
        return tileID;
    }

    public void SetIndex(int x, int y)
    {
        indexX = x;
        indexY = y;
        name = "Tile_" + x + "_" + y;
    }

    public int GetIndexX()
    {
        return indexX;
    }

    public int GetIndexY()
    {
        return indexY;
    }

    public int GetDirect()
    {
        return direct;
    }

    public int GetFlagSeq()
    {
        return flagSeq;
    }

    public List<FlagPosInfo> GetFlagPosList()
    {
        return flagPosList;
    }

    /// <summary>
    /// Call this after SetTileID, because the definitions are fetched by tileID.
    /// </summary>
    public void InitAllFlagPosList()
    {
        flagPosList.Clear();
        List<CCS_TileInfoMgr.FlagPosDef> defs = CCS_Data.Instance().tileInfoMgr.GetFlagPosDefs(tileID);
        for (int i = 0; i < defs.Count; i++)
        {
            FlagPosInfo info = new FlagPosInfo();
            info.type = defs[i].type;
            info.seq = i;
            info.def = defs[i];
            Vector3 pos = Vector3.zero;
            foreach (int port in defs[i].ports)
            {
                // The position is the mean of the unit vectors of the touched edges, scaled by
                // 0.4. Road ports {0, 2} cancel out to the centre, city port {3} gives (0, 0.4),
                // and field ports {0, 1} both map to edge 0 and give (-0.4, 0). A position with no
                // ports stays at the centre.
                int edge = info.type == (int)FlagPosType.Grass ? port / 2 : port;
                pos += new Vector3(edgeDX[edge], edgeDY[edge], 0);
            }
            if (defs[i].ports.Length > 0)
            {
                pos = pos * (0.4f / defs[i].ports.Length);
            }
            info.localPos = pos;
            flagPosList.Add(info);
        }
    }

    public void ResetRotate()
    {
        direct = 0;
        transform.rotation = Quaternion.identity;
    }

    public void Net_RotateTile(int direct)
    {
        // This adds to the current rotation instead of setting it, so direct 3 turned by 2 gives
        // 1. Callers that want an absolute rotation call ResetRotate first.
        this.direct = (this.direct + direct) % 4;
        transform.rotation = Quaternion.Euler(0, 0, 90 * this.direct);
    }

    public void Net_PlaceFlag(int seq, FlagColor color)
    {
        if (seq < 0 || seq >= flagPosList.Count)
        {
            return;
        }
        // Any earlier flag on this tile is removed first, so the tile holds at most one flag. The
        // flag is a child of the tile, so its local position turns with the tile.
        DestroyFlag();
        CCS_TilesMgr mgr = TilesMgr;
        flag = Instantiate(mgr.flag_Prefab[(int)color], transform);
        flag.transform.localPosition = flagPosList[seq].localPos;
        flagSeq = seq;
        flagColor = color;
    }

    public void PlaceBorder(int rank)
    {
        GameObject[] borders = TilesMgr.lastStep_borders;
        // rank is the player's room index, and a rank out of range, -1 included, does nothing.
        // Each rank has one shared marker that is moved onto this tile, so it shows only on the
        // last tile placed for that rank.
        if (rank < 0 || borders == null || rank >= borders.Length)
        {
            return;
        }
        borders[rank].SetActive(true);
        borders[rank].transform.position = transform.position;
    }

    public void ConfirmTile()
    {
        bConfirmed = true;
    }

    public void RevertToPlaceMode()
    {
        bConfirmed = false;
    }

    public void AddCircle()
    {
        if (circle == null && TilesMgr.circle_Prefab != null)
        {
            circle = Instantiate(TilesMgr.circle_Prefab, transform);
        }
    }

    public void DestroyCircle()
    {
        if (circle != null)
        {
            Destroy(circle);
            circle = null;
        }
    }

    /// <summary>
    /// 在每个可以放旗帜的位置显示外框：该位置所连的区域里还没有旗帜
    /// </summary>
    public bool AddAllFlagBorders()
    {
        // Borders from an earlier call are removed first. A position is offered only when no flag
        // lies anywhere in its connected area, whether that area is complete or not. The method
        // returns false when no position is free.
        DestroyFlagBorder();
        List<FlagData> flagDataList = TilesMgr.GetFlagDataList();
        for (int i = 0; i < flagPosList.Count; i++)
        {
            bool complete;
            List<TileFlagData> area = CollectArea(flagPosList[i], out complete);
            if (FlagsInArea(area, flagDataList).Count > 0)
            {
                continue;
            }
            GameObject border = Instantiate(TilesMgr.flagBorder_Prefab, transform);
            border.name = "FlagBorder" + i;
            border.transform.localPosition = flagPosList[i].localPos;
            CCS_FlagBorder fb = border.GetComponent<CCS_FlagBorder>();
            if (fb == null)
            {
                fb = border.AddComponent<CCS_FlagBorder>();
            }
            fb.tile = this;
            fb.seq = i;
            flagBorders.Add(border);
        }
        return flagBorders.Count > 0;
    }

    public void DestroyFlagBorder()
    {
        for (int i = 0; i < flagBorders.Count; i++)
        {
            Destroy(flagBorders[i]);
        }
        flagBorders.Clear();
    }

    public void DestroyFlag()
    {
        if (flag != null)
        {
            Destroy(flag);
            flag = null;
        }
        flagSeq = -1;
    }

    public GameObject GetFlag()
    {
        return flag;
    }

    /// <summary>
    /// 本轮在这块图块上放下的旗帜加入地图上的旗帜列表
    /// </summary>
    public void UpdateFlagDataList(List<FlagData> flagDataList)
    {
        // Nothing is added unless a flag was placed on this tile; ScoreArea fills in the score and
        // the tile list later.
        if (flagSeq < 0)
        {
            return;
        }
        FlagData fd = new FlagData();
        fd.tileFlagData = new TileFlagData();
        fd.tileFlagData.tc = this;
        fd.tileFlagData.flagPosInfo = flagPosList[flagSeq];
        fd.flagColor = flagColor;
        fd.tileList = new List<CCS_TileController>();
        flagDataList.Add(fd);
    }

    /// <summary>
    /// 这块图块完成的城堡加入完成城堡列表（结算土地时用）
    /// </summary>
    public void UpdateCompleteCityList(List<List<TileFlagData>> cityCompleteTileList)
    {
        foreach (FlagPosInfo info in flagPosList)
        {
            if (info.type != (int)FlagPosType.City)
            {
                continue;
            }
            bool complete;
            List<TileFlagData> area = CollectArea(info, out complete);
            // area[0] is the start segment, so a city already recorded through another segment or
            // tile is not added again.
            if (complete && FindCity(cityCompleteTileList, area[0]) == null)
            {
                cityCompleteTileList.Add(area);
            }
        }
    }

    /// <summary>
    /// 结算本轮完成的区域（最后一轮结算所有还有旗帜的区域和土地），结果放入需要移除的旗帜列表并播放动画
    /// </summary>
    public void UpdateFlagDataScore(List<FlagData> flagDataList, bool bFinalRound)
    {
        CCS_TilesMgr mgr = TilesMgr;
        // The manager's list is reused and cleared, so the results of an earlier call are lost
        // unless they were read before.
        List<FlagData> scored = mgr.needDelFlagDataList;
        scored.Clear();
        // 本块完成的城堡与道路
        foreach (FlagPosInfo info in flagPosList)
        {
            if (info.type == (int)FlagPosType.City || info.type == (int)FlagPosType.Road)
            {
                bool complete;
                List<TileFlagData> area = CollectArea(info, out complete);
                if (complete)
                {
                    ScoreArea(area, true, flagDataList, scored, mgr);
                }
            }
        }
        // 本块及周围完成的神殿
        for (int x = indexX - 1; x <= indexX + 1; x++)
        {
            for (int y = indexY - 1; y <= indexY + 1; y++)
            {
                CCS_TileController tc = mgr.GetTile(x, y);
                if (tc == null)
                {
                    continue;
                }
                foreach (FlagPosInfo info in tc.flagPosList)
                {
                    bool complete;
                    List<TileFlagData> area = tc.CollectArea(info, out complete);
                    if (info.type == (int)FlagPosType.Temple && complete)
                    {
                        ScoreArea(area, true, flagDataList, scored, mgr);
                    }
                }
            }
        }
        if (bFinalRound)
        {
            // 剩下的旗帜：未完成的区域与土地
            while (true)
            {
                // Each pass scores the area of the first flag that has not been scored. The loop
                // relies on ScoreArea adding that flag to scored; without that it would not end.
                FlagData left = null;
                foreach (FlagData fd in flagDataList)
                {
                    if (!scored.Contains(fd))
                    {
                        left = fd;
                        break;
                    }
                }
                if (left == null)
                {
                    break;
                }
                bool complete;
                List<TileFlagData> area = left.tileFlagData.tc.CollectArea(left.tileFlagData.flagPosInfo, out complete);
                // An unfinished city here scores half of what a complete one would, and a field
                // scores by the completed cities next to it.
                ScoreArea(area, complete, flagDataList, scored, mgr);
            }
        }
        // Scored flags now leave the board list. needDelFlagDataList keeps them for the fly
        // animation, or for immediate removal during a replay.
        foreach (FlagData fd in scored)
        {
            flagDataList.Remove(fd);
        }
        mgr.AnimFlagFly(bFinalRound);
    }

    /// <summary>
    /// 一个区域的结算：旗帜最多的玩家（并列都算）得分，每人只得一次；区域内所有旗帜都收回
    /// </summary>
    private static void ScoreArea(List<TileFlagData> area, bool complete, List<FlagData> flagDataList, List<FlagData> scored, CCS_TilesMgr mgr)
    {
        List<FlagData> flags = FlagsInArea(area, flagDataList);
        // Checking the first flag is enough, because all flags of an area join scored together; an
        // area reached again from another segment is therefore skipped.
        if (flags.Count == 0 || scored.Contains(flags[0]))
        {
            return;
        }
        List<CCS_TileController> tiles = AreaTiles(area, mgr);
        int score = AreaScore(area, complete, tiles, mgr);
        // For example, flags blue, blue and red give counts blue 2 and red 1 with max 2, so the
        // first blue flag gets the score and the others get 0. With blue 1 and red 1 the counts
        // tie, and each colour gets the full score.
        Dictionary<FlagColor, int> counts = new Dictionary<FlagColor, int>();
        int max = 0;
        foreach (FlagData fd in flags)
        {
            int n;
            counts.TryGetValue(fd.flagColor, out n);
            counts[fd.flagColor] = n + 1;
            max = Mathf.Max(max, n + 1);
        }
        List<FlagColor> paid = new List<FlagColor>();
        foreach (FlagData fd in flags)
        {
            // All flags share one tile list, and every flag, scoring or not, joins scored and so
            // leaves the board.
            fd.tileList = tiles;
            fd.score = 0;
            if (counts[fd.flagColor] == max && !paid.Contains(fd.flagColor))
            {
                fd.score = score;
                paid.Add(fd.flagColor);
            }
            scored.Add(fd);
        }
    }

    private static int AreaScore(List<TileFlagData> area, bool complete, List<CCS_TileController> tiles, CCS_TilesMgr mgr)
    {
        int type = area[0].flagPosInfo.type;
        if (type == (int)FlagPosType.Temple)
        {
            // A temple scores one per tile in its 3×3 block, itself included, so at most 9. A road
            // scores one per distinct tile.
            return tiles.Count;
        }
        if (type == (int)FlagPosType.Road)
        {
            return tiles.Count;
        }
        if (type == (int)FlagPosType.City)
        {
            int pennants = 0;
            foreach (TileFlagData seg in area)
            {
                if (seg.flagPosInfo.def.pennant)
                {
                    pennants++;
                }
            }
            // A complete city of 3 tiles with 1 pennant scores 2 × (3 + 1) = 8; the same city
            // unfinished scores 4.
            return complete ? 2 * (tiles.Count + pennants) : tiles.Count + pennants;
        }
        // 土地：每座相邻的已完成城堡 3 分
        List<List<TileFlagData>> cities = new List<List<TileFlagData>>();
        foreach (TileFlagData seg in area)
        {
            // cities holds indices into the same tile's flagPosList. City lists are compared by
            // reference, so a city touched by several field segments counts only once.
            foreach (int c in seg.flagPosInfo.def.cities)
            {
                TileFlagData citySeg = new TileFlagData();
                citySeg.tc = seg.tc;
                citySeg.flagPosInfo = seg.tc.flagPosList[c];
                List<TileFlagData> city = FindCity(mgr.cityCompleteTileList, citySeg);
                if (city != null && !cities.Contains(city))
                {
                    cities.Add(city);
                }
            }
        }
        return 3 * cities.Count;
    }

    private static List<TileFlagData> FindCity(List<List<TileFlagData>> cities, TileFlagData seg)
    {
        foreach (List<TileFlagData> city in cities)
        {
            foreach (TileFlagData s in city)
            {
                if (s.tc == seg.tc && s.flagPosInfo == seg.flagPosInfo)
                {
                    return city;
                }
            }
        }
        return null;
    }

    private static List<FlagData> FlagsInArea(List<TileFlagData> area, List<FlagData> flagDataList)
    {
        List<FlagData> flags = new List<FlagData>();
        foreach (FlagData fd in flagDataList)
        {
            foreach (TileFlagData seg in area)
            {
                if (fd.tileFlagData.tc == seg.tc && fd.tileFlagData.flagPosInfo == seg.flagPosInfo)
                {
                    flags.Add(fd);
                    break;
                }
            }
        }
        return flags;
    }

    private static List<CCS_TileController> AreaTiles(List<TileFlagData> area, CCS_TilesMgr mgr)
    {
        List<CCS_TileController> tiles = new List<CCS_TileController>();
        // For a temple the tiles are the 3×3 block around it, not the segments of the area.
        if (area[0].flagPosInfo.type == (int)FlagPosType.Temple)
        {
            CCS_TileController center = area[0].tc;
            for (int x = center.indexX - 1; x <= center.indexX + 1; x++)
            {
                for (int y = center.indexY - 1; y <= center.indexY + 1; y++)
                {
                    CCS_TileController tc = mgr.GetTile(x, y);
                    if (tc != null)
                    {
                        tiles.Add(tc);
                    }
                }
            }
            return tiles;
        }
        foreach (TileFlagData seg in area)
        {
            // Each tile is listed once, however many segments it holds.
            if (!tiles.Contains(seg.tc))
            {
                tiles.Add(seg.tc);
            }
        }
        return tiles;
    }

    /// <summary>
    /// 从一个旗帜位置出发，找出跨越图块相连的整个区域；有一条边外面没有图块则未完成
    /// 神殿的区域是它自己，周围 8 格都有图块时完成
    /// </summary>
    public List<TileFlagData> CollectArea(FlagPosInfo start, out bool complete)
    {
        CCS_TilesMgr mgr = TilesMgr;
        complete = true;
        List<TileFlagData> area = new List<TileFlagData>();
        TileFlagData first = new TileFlagData();
        first.tc = this;
        first.flagPosInfo = start;
        area.Add(first);
        if (start.type == (int)FlagPosType.Temple)
        {
            for (int x = indexX - 1; x <= indexX + 1; x++)
            {
                for (int y = indexY - 1; y <= indexY + 1; y++)
                {
                    if (mgr.GetTile(x, y) == null)
                    {
                        complete = false;
                    }
                }
            }
            return area;
        }
        bool field = start.type == (int)FlagPosType.Grass;
        // This is a breadth-first walk. The area list grows while it is read by index, which a
        // foreach would not allow.
        for (int i = 0; i < area.Count; i++)
        {
            CCS_TileController tc = area[i].tc;
            foreach (int port in area[i].flagPosInfo.def.ports)
            {
                // Field ports count in eighths, so a quarter turn adds two and the edge is the
                // port / 2. For example, field port 4 at direct 0 is world port 4 on edge 2, and
                // the neighbour is at x + 1.
                int worldPort = field ? (port + 2 * tc.direct) % 8 : (port + tc.direct) % 4;
                int worldEdge = field ? worldPort / 2 : worldPort;
                CCS_TileController next = mgr.GetTile(tc.indexX + edgeDX[worldEdge], tc.indexY + edgeDY[worldEdge]);
                // A missing neighbour, or one without a tile ID yet, leaves the area open, and the
                // walk goes on along the other ports.
                if (next == null || next.tileID < 0)
                {
                    complete = false;
                    continue;
                }
                int facingEdge = (worldEdge + 2) % 4;
                // The neighbour's matching port is on the facing edge, turned back by the
                // neighbour's rotation. For fields, an even half meets the odd half across the
                // edge: world port 4 faces edge 0, which gives 0·2 + 1 = 1, and at neighbour
                // direct 1 this becomes (1 − 2 + 16) mod 8 = 7. For cities and roads, world edge 3
                // faces edge 1, and at neighbour direct 2 this gives (1 − 2 + 8) mod 4 = 3.
                int nextPort = field ? ((facingEdge * 2 + (worldPort % 2 == 0 ? 1 : 0)) - 2 * next.direct + 16) % 8 : (facingEdge - next.direct + 8) % 4;
                FlagPosInfo nextInfo = next.FindFlagPos(start.type, nextPort);
                // A neighbour with no position of the same type on that port also leaves the area
                // open.
                if (nextInfo == null)
                {
                    complete = false;
                    continue;
                }
                // Segments are matched by tile and position reference, so each one is added once
                // and the walk ends.
                bool known = false;
                foreach (TileFlagData seg in area)
                {
                    if (seg.tc == next && seg.flagPosInfo == nextInfo)
                    {
                        known = true;
                        break;
                    }
                }
                if (!known)
                {
                    TileFlagData seg = new TileFlagData();
                    seg.tc = next;
                    seg.flagPosInfo = nextInfo;
                    area.Add(seg);
                }
            }
        }
        return area;
    }

    private FlagPosInfo FindFlagPos(int type, int port)
    {
        foreach (FlagPosInfo info in flagPosList)
        {
            // Returns the first position of the given type that lists the port; positions of other
            // types on the same port are ignored.
            if (info.type == type && System.Array.IndexOf(info.def.ports, port) >= 0)
            {
                return info;
            }
        }
        return null;
    }

    /// <summary>
    /// 点击正在放置的图块：转到下一个合法的方向
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        CCS_TilesMgr mgr = TilesMgr;
        // Only the pending, unconfirmed new tile reacts, and only while clicks are enabled and the
        // camera flag is on.
        if (mgr.NewTile != gameObject || bConfirmed || !CCS_Data.Instance().netControllClickable || !CCS_CameraController.bCameraIsON)
        {
            return;
        }
        CCS_BackTileController back = mgr.GetBackTile(indexX, indexY);
        if (back == null)
        {
            return;
        }
        List<int> directs = back.GetLegalDirects();
        // Moves to the next legal rotation and wraps around, so legal [1, 2] at direct 2 gives 1.
        // If the current rotation is not legal, IndexOf gives -1 and the first legal rotation is
        // used.
        int next = directs[(directs.IndexOf(direct) + 1) % directs.Count];
        ResetRotate();
        Net_RotateTile(next);
        CCS_AudioManager.Instance().PlayExfSound(AudioType.put_tile);
    }
}

/// <summary>
/// 新图块上可放旗帜位置的外框：点击放下当前玩家的旗帜
/// </summary>
public class CCS_FlagBorder : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// The tile this border belongs to and the flag position seq it stands for, both set by
    /// AddAllFlagBorders.
    /// </summary>
    public CCS_TileController tile;
    public int seq;

    public void OnPointerClick(PointerEventData eventData)
    {
        CCS_Player player = CCS_Data.Instance().curPlayer;
        if (player == null || !CCS_Data.Instance().netControllClickable || !CCS_CameraController.bCameraIsON)
        {
            return;
        }
        // Net_PlaceFlag replaces any flag already on the tile, so clicking another border moves
        // the flag there.
        tile.Net_PlaceFlag(seq, player.flagColor);
        CCS_AudioManager.Instance().PlayExfSound(AudioType.put_flag);
    }
}
