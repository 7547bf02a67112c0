/*
 * Runs the board of a tile-laying game. It deals tile IDs in the order held in tileIndexList and
 * marks each empty grid cell where the dealt tile can go with a back tile. It then takes the
 * placed tile through confirmation and scoring. RoundStart, or Net_GameBeginRound in net and watch
 * modes, calls GoNextStepBackTile, which walks checkTileList and uses GenFinalTileEdgeList,
 * AddEdge and FindEdge to work out which edge values of the dealt tile fit each empty neighbour
 * cell. AddTile, FinishNewTile and CalcLastRoundData then move the placed tile from candidate to
 * confirmed to scored, and newTile is non-null only between AddTile and CalcLastRoundData.
 * AnimFlagFly plays a looping DOTween sequence that settles each scored flag in turn, and
 * m_nAnimFlagFly holds the time left so AI turns can wait for it. Awake must run first, because it
 * builds the lists, the deal and the starting tile.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Expects a child named Tile3 holding the starting tile, and scene objects Canvas/GameBottom,
/// Canvas/GameTop and Main Camera, which are all looked up by path each time they are used.
/// </summary>
public class CCS_TilesMgr : MonoBehaviour
{
    /// <summary>
    /// The tile being placed in the current round; set by AddTile and cleared to null by
    /// CalcLastRoundData, so methods that read its component need a round in progress.
    /// </summary>
    private GameObject newTile = null;
    public GameObject flagBorder_Prefab = null;
    public GameObject circle_Prefab = null;
    public GameObject completeTileBorder_Prefab = null;
    public GameObject[] flag_Prefab = null;
    /// <summary>
    /// Indexed by tile ID for placed tiles; slot 24 is used by AddBackTile as the prefab for
    /// candidate cells.
    /// </summary>
    public GameObject[] tiles = null;
    /// <summary>
    /// Indexed by curTileID to build the preview of the dealt tile, so curTileID must be a valid
    /// index when ShowNextTileImg runs.
    /// </summary>
    public GameObject[] imageTiles_Prefab = null;
    /// <summary>
    /// Only one preview exists at a time; ShowNextTileImg destroys the old one before creating the
    /// next.
    /// </summary>
    private GameObject curArrangeImg = null;
    public GameObject[] lastStep_borders = null;
    /// <summary>
    /// Indexed by the integer value of a FlagColor to tint the completion borders.
    /// </summary>
    public Sprite[] sprCompleteBorders = null;
    /// <summary>
    /// ID of the tile dealt this round; moveToNextTileIndex sets it to -1 once the deal is used up.
    /// </summary>
    private int curTileID;
    /// <summary>
    /// Number of deal slots consumed so far, which is also the index of the next slot; Awake starts
    /// it at 0 because the starting tile is not part of the deal.
    /// </summary>
    private int nCurTileIndex;
    /// <summary>
    /// Deal order filled by InitNewTilemap; RoundStart may swap entries to find a tile that fits.
    /// </summary>
    private int[] tileIndexList;
    /// <summary>
    /// Candidate cells for the current tile; they are cleared each round by DestroyBackTile, and an
    /// empty list after GoNextStepBackTile means the tile fits nowhere.
    /// </summary>
    private List<GameObject> backTileList;
    /// <summary>
    /// Every placed tile, including the starting tile; GetTile, IsExistTile and CalcMapRange scan
    /// it linearly.
    /// </summary>
    private List<GameObject> allTileList;
    /// <summary>
    /// Pool of completion-border objects that grows on demand and is reused by
    /// ShowAllCompleteTileBorder.
    /// </summary>
    private List<GameObject> completeBorderList;
    /// <summary>
    /// Placed tiles that may still have an empty side; RemoveTileInCheckTileList drops tiles whose
    /// four sides are all filled, which shortens the search in GoNextStepBackTile.
    /// </summary>
    private List<CCS_TileController> checkTileList;
    private List<FlagData> flagDataList;
    [HideInInspector]
    public List<List<TileFlagData>> cityCompleteTileList;
    [HideInInspector]
    public List<FlagData> needDelFlagDataList;
    /// <summary>
    /// Position in needDelFlagDataList of the flag the current pass of the animation loop is
    /// handling.
    /// </summary>
    private int m_needDelFlagDataIndex;
    //大于0表示旗帜被淘汰的动画正在播放
    [HideInInspector]
    public int m_nAnimFlagFly;

    /// <summary>
    /// Bounding box of placed and candidate tile positions, rebuilt from scratch by CalcMapRange.
    /// </summary>
    private Vector2 mapRangeMax;
    private Vector2 mapRangeMin;

    /// <summary>
    /// Created only in AI mode by PrepareData; AI_Go uses it.
    /// </summary>
    private CCS_AI ai;

    void Awake()
    {
        nCurTileIndex = 0;
        backTileList = new List<GameObject>();
        allTileList = new List<GameObject>();
        checkTileList = new List<CCS_TileController>();
        flagDataList = new List<FlagData>();
        completeBorderList = new List<GameObject>();
        cityCompleteTileList = new List<List<TileFlagData>>();
        mapRangeMin = new Vector2(0, 0);
        mapRangeMax = new Vector2(0, 0);
        m_nAnimFlagFly = 0;
        needDelFlagDataList = new List<FlagData>();
        // ResetData runs before InitNewTilemap so the new deal is built on cleared shared data.
        CCS_Data.Instance().ResetData();
        CCS_Data.Instance().InitNewTilemap(out tileIndexList);
        // 添加起始图块
        int nTileID = 3;
        GameObject tileObj = transform.Find("Tile3").gameObject;
        CCS_TileController tc = tileObj.GetComponent<CCS_TileController>();
        tc.SetTileID(nTileID);
        tc.InitAllFlagPosList();
        // Registering it in both lists gives the first GoNextStepBackTile a tile to search around
        // and gives GetTile a neighbour to find.
        checkTileList.Add(tc);
        allTileList.Add(tileObj);

        // 设置UI
        GameObject gameBottom = GameObject.Find("Canvas/GameBottom");
        var gbdlg = gameBottom.GetComponent<CCS_GameBottomDlg>();
        // Bottom buttons start hidden; in this class only RevertToPlaceNewTile shows them again.
        gbdlg.SetBtnsVisible(false, 0);
    }

    /// <summary>
    /// Sets up players and input by run mode. Net and Watch load players from the network, AI loads
    /// players from the AI setup, and Standalone uses one local player.
    /// </summary>
    private void PrepareData()
    {
        switch (CCS_Data.Instance().runMode)
        {
            case CCS_RunMode.Net:
                {
                    // When recovering an interrupted game, the waiting overlay is left as it is.
                    if (CCS_Data.Instance().recoverCurUserid > 0)
                    {
                        // 中断恢复
                    }
                    else
                    {
                        SetVisibleWaitingForOthers(true);
                    }
                    CCS_Data.Instance().InitPlayersFromNet();
                }
                break;
            case CCS_RunMode.Watch:
                {
                    CCS_Data.Instance().InitPlayersFromNet();
                    CCS_Data.Instance().SetClickable(false);
                }
                break;
            case CCS_RunMode.AI:
                {
                    ai = new CCS_AI();
                    CCS_Data.Instance().InitPlayersFromAI();
                    CCS_Data.Instance().SetClickable(true);
                }
                break;
            case CCS_RunMode.Standalone:
                {
                    List<int> useridlist = new List<int>();
                    // Standalone runs with a single player whose id is -111, used both as the
                    // current user and as the only list entry.
                    useridlist.Add(-111);
                    CCS_Data.Instance().InitPlayers(-111, useridlist);
                }
                break;
        }
    }

    /// <summary>
    /// Used by GameStart; after players are loaded it refreshes the top dialog so names and counts
    /// appear.
    /// </summary>
    public void PrepareToStart()
    {
        PrepareData();

        GameObject gameTop = GameObject.Find("Canvas/GameTop");
        var gtdlg = gameTop.GetComponent<CCS_GameTopDlg>();
        gtdlg.Refresh();
    }

    public void GameStart()
    {
        PrepareToStart();
        switch (CCS_Data.Instance().runMode)
        {
            // Net and Watch do not deal locally; they replay recorded data, which is expected to
            // call the Net_ methods below.
            case CCS_RunMode.Net:
                Net_GameDispatchTile();
                break;
            case CCS_RunMode.Watch:
                Net_GameDispatchTile();
                break;
            case CCS_RunMode.AI:
                RoundStart();
                break;
            case CCS_RunMode.Standalone:
                RoundStart();
                break;
        }

        // Background music is switched to the game track after the first round starts.
        CCS_AudioManager.Instance().StopBackgroundMusic();
        CCS_AudioManager.Instance().PlayBackgroundMusic(BgAudioType.game);
    }

    /// <summary>
    /// Replaces the preview of the dealt tile under Canvas/GameBottom/ImageTile; it is called again
    /// for each tile tried during the swap loop in RoundStart.
    /// </summary>
    private void ShowNextTileImg()
    {
        if (curArrangeImg != null)
        {
            GameObject.Destroy(curArrangeImg);
        }
        GameObject imageTile = GameObject.Find("Canvas/GameBottom/ImageTile");
        curArrangeImg = GameObject.Instantiate(imageTiles_Prefab[curTileID], Vector3.zero, Quaternion.identity, imageTile.transform);
        curArrangeImg.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Linear scan of the candidate cells by grid index, used by AddBackTile to keep one candidate
    /// per cell.
    /// </summary>
    private bool HasBackTile(int indexX, int indexY)
    {
        for (int i = 0; i < backTileList.Count; i++)
        {
            CCS_BackTileController bTile = backTileList[i].GetComponent<CCS_BackTileController>();
            if (bTile.GetIndexX() == indexX && bTile.GetIndexY() == indexY)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Creates a candidate cell at the grid index unless one is already there. It records the
    /// neighbour tile, that tile's local edge and its direction, plus the list of edge values that
    /// fit.
    /// </summary>
    private void AddBackTile(int indexX, int indexY, CCS_TileController tc, int relateTileEdgeID, List<int> relateTileEdgeList)
    {
        if (!HasBackTile(indexX, indexY))
        {
            // Grid cells are 1.36 world units apart; for example, index (2, -1) is placed at
            // (2.72, -1.36).
            float addX = indexX * 1.36f;
            float addY = indexY * 1.36f;
            // Candidates sit at z = 1, behind placed tiles at z = 0.
            GameObject tileObj = GameObject.Instantiate(tiles[24], new Vector3(addX, addY, 1), Quaternion.identity, transform);
            backTileList.Add(tileObj);
            CCS_BackTileController bTile = tileObj.GetComponent<CCS_BackTileController>();
            if (bTile)
            {
                bTile.SetRelateTileInfo(tc.GetTileID(), relateTileEdgeID, tc.GetDirect(), relateTileEdgeList);
                bTile.SetIndex(indexX, indexY);
            }
        }
    }

    /// <summary>
    /// Places the dealt tile on a chosen candidate cell, giving it a circle and flag positions. It
    /// is added to both tile lists at once, so later searches already treat the cell as occupied.
    /// </summary>
    public void AddTile(GameObject backTile)
    {
        Vector3 vec3 = new Vector3(backTile.transform.position.x, backTile.transform.position.y, 0);
        // Only x and y come from the candidate; z is forced to 0 to match the other placed tiles.
        newTile = GameObject.Instantiate(tiles[curTileID], vec3, Quaternion.identity, transform);
        CCS_TileController tc = newTile.GetComponent<CCS_TileController>();
        tc.SetTileID(curTileID);
        tc.AddCircle();
        tc.InitAllFlagPosList();
        allTileList.Add(newTile);
        checkTileList.Add(tc);
    }

    /// <summary>
    /// Moves the pending tile to another candidate cell without creating a new one.
    /// </summary>
    public void ResetNewTilePos(Vector3 backTilePos)
    {
        newTile.transform.position = new Vector3(backTilePos.x, backTilePos.y, 0);
    }

    public int GetCurTileID()
    {
        return curTileID;
    }

    public int GetCurTileIndex()
    {
        return nCurTileIndex;
    }

    /// <summary>
    /// True from the time flags are queued until AnimDestroyFlag clears the list after the last
    /// flag.
    /// </summary>
    public bool IsAnimFlagFlying()
    {
        return (needDelFlagDataList != null && needDelFlagDataList.Count > 0);
    }

    public List<GameObject> GetBackTileList()
    {
        return backTileList;
    }

    public List<FlagData> GetFlagDataList()
    {
        return flagDataList;
    }

    public List<GameObject> GetCompleteBorderList()
    {
        return completeBorderList;
    }

    public int GetAllTileCount()
    {
        return allTileList.Count;
    }

    public Vector2 GetMapRangeMax()
    {
        return mapRangeMax;
    }

    public Vector2 GetMapRangeMin()
    {
        return mapRangeMin;
    }

    public GameObject NewTile
    {
        get { return newTile; }
        set { newTile = value; }
    }

    /// <summary>
    /// Returns the first placed tile at the grid index, or null; the cost grows with the number of
    /// placed tiles.
    /// </summary>
    public CCS_TileController GetTile(int indexX, int indexY)
    {
        for (int i = 0; i < allTileList.Count; i++)
        {
            CCS_TileController tc = allTileList[i].GetComponent<CCS_TileController>();
            if (indexX == tc.GetIndexX() && indexY == tc.GetIndexY())
            {
                return tc;
            }
        }
        return null;
    }

    public CCS_BackTileController GetBackTile(int indexX, int indexY)
    {
        for (int i = 0; i < backTileList.Count; i++)
        {
            CCS_BackTileController tc = backTileList[i].GetComponent<CCS_BackTileController>();
            if (indexX == tc.GetIndexX() && indexY == tc.GetIndexY())
            {
                return tc;
            }
        }
        return null;
    }

    private bool IsExistTile(int indexX, int indexY)
    {
        for (int i = 0; i < allTileList.Count; i++)
        {
            CCS_TileController tc = allTileList[i].GetComponent<CCS_TileController>();
            if (indexX == tc.GetIndexX() && indexY == tc.GetIndexY())
            {
                return true;
            }
        }
        return false;
    }

    private bool IsExistBackTile(int indexX, int indexY)
    {
        for (int i = 0; i < backTileList.Count; i++)
        {
            CCS_BackTileController tc = backTileList[i].GetComponent<CCS_BackTileController>();
            if (indexX == tc.GetIndexX() && indexY == tc.GetIndexY())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Turns a board-side edge number into the tile's own edge number by undoing its direction. For
    /// example, edge 1 with direct 3 gives (1 + 4 - 3) % 4 = 2; the + 4 keeps the result
    /// non-negative for direct from 0 to 3.
    /// </summary>
    public int ModifyEdgeByDirect(int edge, int direct)
    {
        return (edge + 4 - direct) % 4;
    }

    /// <summary>
    /// Asks tileInfoMgr which values fit against the neighbour's edge, first turning the board side
    /// into that neighbour's local edge, and given the current tile ID.
    /// </summary>
    private void GetNeighbourTileEdgeList(CCS_TileController tc, int edgeOrder, ref List<int> tileEdgeList)
    {
        int relateEdge = ModifyEdgeByDirect(edgeOrder, tc.GetDirect());
        CCS_Data.Instance().tileInfoMgr.GetTileEdgeList(tc.GetTileID(), relateEdge, curTileID, ref tileEdgeList);
    }

    /// <summary>
    /// Finds the values that fit in the empty cell next to tc on side edgeOrder. It checks all four
    /// neighbours of that cell, not only tc, and leaves tileEdgeList empty when nothing fits.
    /// </summary>
    private void GenFinalTileEdgeList(CCS_TileController tc, int edgeOrder, ref List<int> tileEdgeList)
    {
        tileEdgeList.Clear();
        List<bool> tileExitList = new List<bool>();
        List<int> tileEdgeList0_left = new List<int>();
        List<int> tileEdgeList1_top = new List<int>();
        List<int> tileEdgeList2_right = new List<int>();
        List<int> tileEdgeList3_bottom = new List<int>();

        int thistileindexx = tc.GetIndexX();
        int thistileindexy = tc.GetIndexY();
        // Sides are numbered 0: x-1, 1: y-1, 2: x+1, 3: y+1; this moves from tc to the empty cell
        // being tested.
        switch (edgeOrder)
        {
            case 0:
                thistileindexx -= 1;
                break;
            case 1:
                thistileindexy -= 1;
                break;
            case 2:
                thistileindexx += 1;
                break;
            case 3:
                thistileindexy += 1;
                break;
        }
        int thisTileOrder = 0;
        int noEdgeCount = 0;
        // For neighbour i of the empty cell, the side that faces the cell is the opposite one, (i
        // + 2) % 4, which is neighborEdgeOrder.
        for (int i = 0; i < 4; i++)
        {
            int indexx = thistileindexx;
            int indexy = thistileindexy;
            int neighborEdgeOrder = 0;
            List<int> t_TileEdgeList = tileEdgeList0_left;
            switch (i)
            {
                case 0:
                    indexx -= 1;
                    neighborEdgeOrder = 2;
                    t_TileEdgeList = tileEdgeList0_left;
                    break;
                case 1:
                    indexy -= 1;
                    neighborEdgeOrder = 3;
                    t_TileEdgeList = tileEdgeList1_top;
                    break;
                case 2:
                    indexx += 1;
                    neighborEdgeOrder = 0;
                    t_TileEdgeList = tileEdgeList2_right;
                    break;
                case 3:
                    indexy += 1;
                    neighborEdgeOrder = 1;
                    t_TileEdgeList = tileEdgeList3_bottom;
                    break;
            }
            CCS_TileController t_tc = GetTile(indexx, indexy);
            if (t_tc != null)
            {
                GetNeighbourTileEdgeList(t_tc, neighborEdgeOrder, ref t_TileEdgeList);
                // Records which of the four positions tc holds, so AddEdge can express its results
                // relative to tc; this is always (edgeOrder + 2) % 4.
                if (t_tc == tc)
                {
                    thisTileOrder = i;
                }
                tileExitList.Add(true);
            }
            else
            {
                tileExitList.Add(false);
            }
            // A missing neighbour leaves its list empty, so it is counted here just like a
            // neighbour that allows nothing.
            if (t_TileEdgeList.Count == 0)
            {
                noEdgeCount++;
            }
        }
        // If no neighbour offers any value, the list stays empty and no candidate is made for this
        // cell.
        if (noEdgeCount == 4)
        {
            return;
        }
        List<List<int>> tileEdgeList4 = new List<List<int>>();
        tileEdgeList4.Add(tileEdgeList0_left);
        tileEdgeList4.Add(tileEdgeList1_top);
        tileEdgeList4.Add(tileEdgeList2_right);
        tileEdgeList4.Add(tileEdgeList3_bottom);
        AddEdge(tileEdgeList4, tileExitList, 0, thisTileOrder, ref tileEdgeList);
    }

    /// <summary>
    /// Walks neighbours 0 to 3 to the first one that exists and takes each of its values as a
    /// start. A value is kept only if FindEdge confirms it against all later neighbours.
    /// </summary>
    private void AddEdge(List<List<int>> allList, List<bool> tileExistList, int index, int tcOrder, ref List<int> edgeList)
    {
        if (index >= allList.Count)
        {
            return;
        }
        if (tileExistList[index] == true)
        {
            List<int> list = allList[index];
            if (list.Count > 0)
            {
                // When neighbour 3 is the first that exists, it is the only constraint, and
                // tcOrder must be 3, so the shift below would leave values unchanged; they are
                // added as they are.
                if (index == 3)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        edgeList.Add(list[i]);
                    }
                }
                else
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        // Each step to the next neighbour adds 1 to the value, so one value is
                        // checked across all sides in a common frame.
                        if (FindEdge(allList, tileExistList, index + 1, list[i] + 1))
                        {
                            // Converts from the frame of neighbour index to the frame of tc. For
                            // example, value 2 found at index 0 with tcOrder 2 gives (2 - 0 + 2 +
                            // 4) % 4 = 0.
                            edgeList.Add((list[i] - index + tcOrder + 4) % 4);
                        }
                    }
                }
            }
            else
            {

                // The first existing neighbour allows nothing, so no value can fit and the list
                // stays empty.
                return;
            }
        }
        else
        {
            // Skips a missing neighbour; a missing neighbour 3 ends the walk with nothing added.
            if (index != 3)
            {
                AddEdge(allList, tileExistList, index + 1, tcOrder, ref edgeList);
            }
        }
    }

    /// <summary>
    /// Returns whether nValue, wrapped into 0..3, is allowed by neighbour index and, with 1 added
    /// per step, by every later neighbour. A missing neighbour accepts any value.
    /// </summary>
    private bool FindEdge(List<List<int>> allList, List<bool> tileExistList, int index, int nValue)
    {
        // Callers pass the previous value plus 1, so 3 + 1 wraps to 0 here.
        nValue = nValue % 4;
        if (tileExistList[index] == true)
        {
            List<int> list = allList[index];
            if (list.Count > 0)
            {
                if (list.Contains(nValue))
                {
                    if (index == 3)
                    {
                        return true;
                    }
                    else
                    {
                        return FindEdge(allList, tileExistList, index + 1, nValue + 1);
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                
                return false;
            }
        }
        else
        {
            // A missing neighbour still advances the value, keeping later neighbours in the same
            // frame.
            if (index == 3)
            {
                return true;
            }
            else
            {
                return FindEdge(allList, tileExistList, index + 1, nValue + 1);
            }
        }
    }

    /// <summary>
    /// Adds a candidate for the cell on side edgeOrder of tc only when some value fits. The stored
    /// edge is tc's local edge that faces the cell.
    /// </summary>
    private void GenNextBackTile(CCS_TileController tc, int edgeOrder)
    {
        List<int> tileEdgeList = new List<int>();
        GenFinalTileEdgeList(tc, edgeOrder, ref tileEdgeList);

        if (tileEdgeList.Count > 0)
        {
            int indexX = tc.GetIndexX();
            int indexY = tc.GetIndexY();
            int relateTileEdgeID = ModifyEdgeByDirect(edgeOrder, tc.GetDirect());

            switch (edgeOrder)
            {
                case 0:
                    AddBackTile(indexX - 1, indexY, tc, relateTileEdgeID, tileEdgeList);
                    break;
                case 1:
                    AddBackTile(indexX, indexY - 1, tc, relateTileEdgeID, tileEdgeList);
                    break;
                case 2:
                    AddBackTile(indexX + 1, indexY, tc, relateTileEdgeID, tileEdgeList);
                    break;
                case 3:
                    AddBackTile(indexX, indexY + 1, tc, relateTileEdgeID, tileEdgeList);
                    break;
            }
        }
        // The map range is rebuilt even when no candidate was added.
        CalcMapRange();
    }

    /// <summary>
    /// Builds every candidate cell for the current tile by checking each open side of each tile in
    /// checkTileList. It does nothing once the game is over.
    /// </summary>
    private void GoNextStepBackTile()
    {
        if(CCS_Data.Instance().bGameOver)
        {
            return;
        }
        for (int i = 0; i < checkTileList.Count; i++)
        {
            CCS_TileController tc = checkTileList[i];
            for (int edgeOrder = 0; edgeOrder < 4; edgeOrder++)
            {
                int indexX = tc.GetIndexX();
                int indexY = tc.GetIndexY();
                switch (edgeOrder)
                {
                    case 0:
                        indexX -= 1;
                        break;
                    case 1:
                        indexY -= 1;
                        break;
                    case 2:
                        indexX += 1;
                        break;
                    case 3:
                        indexY += 1;
                        break;
                }

                // Cells that are already placed or already candidates are skipped. Each cell
                // therefore gets one candidate, with its relate info taken from the first tile
                // that reaches it.
                if (!IsExistBackTile(indexX, indexY) && !IsExistTile(indexX, indexY))
                {
                    GenNextBackTile(tc, edgeOrder);
                }
            }
        }
    }//end GoNextStepBackTile

    /// <summary>
    /// After tc is placed, each placed neighbour whose four sides are now all filled is removed
    /// from checkTileList, since it can no longer produce a candidate.
    /// </summary>
    private void RemoveTileInCheckTileList(CCS_TileController tc)
    {
        for (int i = 0; i < 4; i++)
        {
            int thisTileIndexx = tc.GetIndexX();
            int thisTileIndexy = tc.GetIndexY();
            switch (i)
            {
                case 0:
                    thisTileIndexx -= 1;
                    break;
                case 1:
                    thisTileIndexy -= 1;
                    break;
                case 2:
                    thisTileIndexx += 1;
                    break;
                case 3:
                    thisTileIndexy += 1;
                    break;
            }
            CCS_TileController ctile = GetTile(thisTileIndexx, thisTileIndexy);
            if (null != ctile) //neighbor tile is exist
            {
                int neighbourTileCount = 0;
                for (int j = 0; j < 4; j++)
                {
                    int indexx = thisTileIndexx;
                    int indexy = thisTileIndexy;
                    switch (j)
                    {
                        case 0:
                            indexx -= 1;
                            break;
                        case 1:
                            indexy -= 1;
                            break;
                        case 2:
                            indexx += 1;
                            break;
                        case 3:
                            indexy += 1;
                            break;
                    }
                    // The cell of tc counts as filled directly.
                    if (tc.GetIndexX() == indexx && tc.GetIndexY() == indexy)
                    {
                        neighbourTileCount++;
                        continue;
                    }
                    if (IsExistTile(indexx, indexy))
                    {
                        neighbourTileCount++;
                    }
                }
                if (neighbourTileCount == 4)
                {
                    // Loops backwards so RemoveAt does not skip entries; every entry at those
                    // coordinates is removed.
                    for (int j = checkTileList.Count - 1; j >= 0; j--)
                    {
                        if (checkTileList[j].GetIndexX() == ctile.GetIndexX() && checkTileList[j].GetIndexY() == ctile.GetIndexY())
                        {
                            checkTileList.RemoveAt(j);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes every candidate once the round is settled; RoundStart depends on this, because a
    /// non-empty list means a placement is possible.
    /// </summary>
    private void DestroyBackTile()
    {
        for (int i = 0; i < backTileList.Count; i++)
        {
            GameObject.Destroy(backTileList[i]);
        }
        backTileList.Clear();
        // With no candidates left, the range then covers placed tiles only.
        CalcMapRange();
    }

    private void SetBackTileVisible(bool visible)
    {
        for (int i = 0; i < backTileList.Count; i++)
        {
            backTileList[i].SetActive(visible);
        }
    }

    /// <summary>
    /// True if any recorded flag is on this tile at this flag position, compared with ==.
    /// </summary>
    public bool IsTileFlagOccupied(CCS_TileController tc, FlagPosInfo flagPos)
    {
        for (int i = 0; i < flagDataList.Count; i++)
        {   //the flag locate in the same tile
            if (flagDataList[i].tileFlagData.tc == tc)
            {   //search the same occupied position
                if (flagDataList[i].tileFlagData.flagPosInfo == flagPos)
                {
                    return true;
                }
            }
        }
        return false;
    }

    //强制放置无效（剩余旗帜数量为0）
    public void RevertToPlaceNewTile()
    {
        // Returns the pending tile to placement mode, removes its flag borders and flag, shows the
        // candidate cells again and shows the bottom buttons, so the tile can be placed again.
        CCS_TileController tc = newTile.GetComponent<CCS_TileController>();
        tc.RevertToPlaceMode();
        tc.DestroyFlagBorder();
        tc.DestroyFlag();
        SetBackTileVisible(true);

        GameObject gameBottom = GameObject.Find("Canvas/GameBottom");
        var gbdlg = gameBottom.GetComponent<CCS_GameBottomDlg>();
        gbdlg.SetBtnsVisible(true, 0);
    }

    //剩余旗帜的数量
    public int GetRemainFlagCount(FlagColor fc)
    {
        // Counts recorded flags of this color and subtracts them from 7, with a floor of 0; for
        // example, 3 flags on the board leaves 4, and 9 would still give 0.
        int playerFlagCount = 0;
        for (int i = 0; i < flagDataList.Count; i++)
        {   //the color of the flag is the same
            if (flagDataList[i].flagColor == fc)
            {
                playerFlagCount++;
            }
        }
        int remainCount = 7 - playerFlagCount;
        if (remainCount < 0)
        {
            remainCount = 0;
        }
        return remainCount;
    }

    /// <summary>
    /// Settles the round of the pending tile: updates flags, counts, completed cities and scores,
    /// then clears candidates and the pending tile. Because of the null check, a second call in the
    /// same round does nothing.
    /// </summary>
    public void CalcLastRoundData(bool bFinalRound = false)
    {
        if(newTile == null)
        {
            return;
        }
        // When every deal slot has been used, this is treated as the final round even if the
        // caller passed false.
        if(nCurTileIndex == tileIndexList.Length)
        {
            bFinalRound = true;
        }
        HideImageTile(bFinalRound);
        HideHintBG(bFinalRound);

        CCS_TileController tc = newTile.GetComponent<CCS_TileController>();

        // Flag data is updated before the count refresh and the score step, so both see the flag
        // just placed.
        tc.UpdateFlagDataList(flagDataList);
        RefreshFlagCount();
        tc.UpdateCompleteCityList(cityCompleteTileList);
        tc.UpdateFlagDataScore(flagDataList, bFinalRound);

        tc.DestroyCircle();
        tc.DestroyFlagBorder();

        DestroyBackTile();
        // Runs after the tile is in allTileList, so its cell counts as filled for its neighbours.
        RemoveTileInCheckTileList(tc);

        // Clearing newTile marks the round as finished; MoveCamera, ZoomInCamera and
        // GoNextStepFlag need a new AddTile before they can be used again.
        newTile = null;
    }

    /// <summary>
    /// In the final round, disables network-controlled clicks and hides the bottom hint background
    /// with empty text; otherwise it does nothing.
    /// </summary>
    private void HideHintBG(bool bFinalRound)
    {
        if (bFinalRound)
        {
            CCS_Data.Instance().netControllClickable = false;
            GameObject gameBottom = GameObject.Find("Canvas/GameBottom");
            if (gameBottom != null)
            {
                CCS_GameBottomDlg btmScript = gameBottom.GetComponent<CCS_GameBottomDlg>();
                btmScript.UpdateHintBG(false, string.Empty);
            }
        }
    }

    /// <summary>
    /// In the final round, stops the countdown in the bottom dialog; otherwise it returns at once.
    /// </summary>
    private void HideImageTile(bool bFinalRound)
    {
        if (!bFinalRound)
        {
            return;
        }
        GameObject gameBottom = GameObject.Find("Canvas/GameBottom");
        if (gameBottom != null)
        {
            CCS_GameBottomDlg btmScript = gameBottom.GetComponent<CCS_GameBottomDlg>();
            btmScript.StopCountdownTime();
        }
    }

    /// <summary>
    /// The bottom dialog shows the current player's remaining flags, or 0 when there is no current
    /// player; the top dialog shows a count for every player.
    /// </summary>
    public void RefreshFlagCount()
    {
        GameObject gameBottom = GameObject.Find("Canvas/GameBottom");
        CCS_GameBottomDlg btmScript = gameBottom.GetComponent<CCS_GameBottomDlg>();
        int remainCount = 0;
        if (CCS_Data.Instance().curPlayer != null)
        {
            remainCount = GetRemainFlagCount(CCS_Data.Instance().curPlayer.flagColor);
        }
        btmScript.UpdateFlagCount(remainCount);

        GameObject gameTop = GameObject.Find("Canvas/GameTop");
        CCS_GameTopDlg dlg = gameTop.GetComponent<CCS_GameTopDlg>();
        // In AI mode, slot 0 shows the current player's count and slot 1 shows the count for
        // Purple flags.
        if (CCS_Data.Instance().runMode == CCS_RunMode.AI)
        {
            dlg.UpdateFlagCount(0, remainCount);
            dlg.UpdateFlagCount(1, GetRemainFlagCount(FlagColor.Purple));
        }
        else
        {
            List<CCS_Player> playerList = CCS_Data.Instance().playerList;
            for (int i = 0; i < playerList.Count; i++)
            {
                int curRemainCount = GetRemainFlagCount(playerList[i].flagColor);
                dlg.UpdateFlagCount(i, curRemainCount);
            }
        }
    }

    /// <summary>
    /// Takes the next ID from the deal and advances the index. For a deal of length 3, it gives
    /// slots 0, 1 and 2, then -1 with the index left at 3.
    /// </summary>
    public void moveToNextTileIndex()
    {
        if (nCurTileIndex >= tileIndexList.Length)
        {
            curTileID = -1;
            return;
        }
        curTileID = tileIndexList[nCurTileIndex];
        nCurTileIndex++;
    }

    /// <summary>
    /// Deals the next tile, builds its candidates, swaps in later tiles if it fits nowhere, and in
    /// AI mode schedules the AI turn or the end of the game.
    /// </summary>
    public void RoundStart()
    {
        moveToNextTileIndex();
        if (curTileID > -1)
        {
            ShowNextTileImg();
            GoNextStepBackTile();
            // If the dealt tile fits nowhere, it is swapped with later tiles one at a time until
            // one fits. On the final tile there is nothing to swap with: if it fits nowhere the game ends.
            if (nCurTileIndex < tileIndexList.Length) //not last round
            {
                // index_2 is the slot just dealt and index_1 walks forward. With slots [A, B, C,
                // D], where A and B fit nowhere, the first pass gives [B, A, C, D] and the second
                // gives [C, A, B, D], so C is played and the tiles that did not fit stay later in
                // the deal in order.
                int index_1 = nCurTileIndex;
                int index_2 = nCurTileIndex - 1;
                while (backTileList.Count == 0)
                {
                    curTileID = tileIndexList[index_1];
                    tileIndexList[index_1] = tileIndexList[index_2];
                    tileIndexList[index_2] = curTileID;
                    ShowNextTileImg();
                    GoNextStepBackTile();
                    index_1++;
                    //last round and no available tile becuase of all the tiles' edges are completed
                    if (tileIndexList.Length == index_1 && backTileList.Count == 0)
                    {
                        // Every remaining tile was tried and none fits, so the game ends.
                        CCS_Data.Instance().bGameOver = true;
                        break;
                    }
                }
            }
            else if (backTileList.Count == 0)
            {
                CCS_Data.Instance().bGameOver = true;
            }

            if (CCS_Data.Instance().runMode == CCS_RunMode.AI)
            {
                // Counts uses of the tile actually played, after any swaps.
                CCS_Data.Instance().usedTileIDArray[curTileID]++;

                // In AI mode the turn follows the deal index: after an even count of slots used,
                // the AI moves and clicks are blocked until AI_Go finishes.
                if (nCurTileIndex % 2 == 0)
                {
                    CCS_Data.Instance().netControllClickable = false;           
                    float dis = 0.5f;
                    if(m_nAnimFlagFly > 0)
                    {
                        // The delay waits out any flag animation still running; for example, two
                        // flags at 16 each give 0.5 + 32 / 10 = 3.7 seconds.
                        dis += m_nAnimFlagFly / 10.0f;
                        m_nAnimFlagFly = 0;
                    }
                    Invoke("AI_Go", dis);
                }
                else
                {
                    // On the player's turn there is nothing to delay, so the pending animation
                    // time is simply discarded.
                    if (m_nAnimFlagFly > 0)
                    {
                        m_nAnimFlagFly = 0;
                    }
                }
            }
        }
        else
        {
            CCS_Data.Instance().bGameOver = true;
        }

        // In AI mode the result dialog waits for the same animation time as an AI turn.
        if (CCS_Data.Instance().bGameOver && CCS_Data.Instance().runMode == CCS_RunMode.AI)
        {   //print result of game and back to main menu
            float dis = 0.5f;
            if (m_nAnimFlagFly > 0)
            {
                dis += m_nAnimFlagFly / 10.0f;
                m_nAnimFlagFly = 0;
            }
            Invoke("AI_GameOver", dis);
        }
    }

    /// <summary>
    /// Runs through Invoke after the delay set in RoundStart; clicks are enabled again once the AI
    /// has moved.
    /// </summary>
    private void AI_Go()
    {
        ai.PutDownTileAndFlag();
        CCS_Data.Instance().netControllClickable = true;
    }

    /// <summary>
    /// Builds the result dialog for AI games. Scores are collected and sorted by the message
    /// object, and every player with the highest score goes into the list of winners.
    /// </summary>
    public void AI_GameOver()
    {
        List<string> nameList = new List<string>();
        List<string> iconList = new List<string>();
        List<int> scoreList = new List<int>();
        List<string> dlgResultList = new List<string>();
        int nPlayersAmount = CCS_Data.Instance().playerList.Count;
        int nScoreMax = 0;

        {
            CCS_MsgGameEnd msg = new CCS_MsgGameEnd();
            for (int i = 0; i < nPlayersAmount; i++)
            {
                int userid = CCS_Data.Instance().playerList[i].userid;
                int score = CCS_Data.Instance().playerList[i].score;
                CCS_MsgGameEnd.ScoreData data = new CCS_MsgGameEnd.ScoreData();
                data.userid = userid;
                // Only the first player gets the local user's icon; the others get an empty URL.
                if (i == 0)
                {
                    data.url = NetManager.Instance().userData.iconurl;
                }
                else
                {
                    data.url = string.Empty;
                }
                data.score = score;
                msg.data.Add(data);
                if (score > nScoreMax)
                {
                    nScoreMax = score;
                }
            }
            // SortList sets the display order, so names and icons are looked up again from the
            // sorted data rather than from playerList.
            msg.SortList();
            for (int i = 0; i < msg.data.Count; i++)
            {
                int userid = msg.data[i].userid;
                string nickname = null;
                if (userid == NetManager.Instance().userData.userid)
                {
                    nickname = NetManager.Instance().userData.nickname;
                }
                else
                {
                    // Any id other than the local user's gets a fixed nickname.
                    nickname = "聪明的电脑";
                }
                int score = msg.data[i].score;
                // Ties all count as winners; since nScoreMax starts at 0, all players count as
                // winners when every score is 0.
                if (score == nScoreMax)
                {
                    dlgResultList.Add(nickname);
                }
                nameList.Add(nickname);
                iconList.Add(msg.data[i].url);
                scoreList.Add(score);
            }
        }

        GameObject c = GameObject.Find("Canvas");
        if (c != null)
        {
            // transform.Find is used because GameObject.Find does not find inactive objects, and
            // the dialog is inactive until it is shown here.
            var tr = c.transform.Find("GameEnd");
            if (tr != null)
            {
                tr.gameObject.SetActive(true);
                CCS_GameEndDlg popup = tr.GetComponent<CCS_GameEndDlg>();
                popup.RefreshScore(dlgResultList, nameList, iconList, scoreList, null);
                popup.MoveInsideAnim();
            }
        }
    }//end AI_GameOver

    /// <summary>
    /// Confirms the pending tile and hides the candidate cells without destroying them, so
    /// RevertToPlaceNewTile can show them again.
    /// </summary>
    public void FinishNewTile()
    {
        if (newTile)
        {
            CCS_TileController tc = newTile.GetComponent<CCS_TileController>();
            tc.ConfirmTile();
            SetBackTileVisible(false);
        }
    }

    //目前用于在新图块上，确定选中边的边框提示
    public bool GoNextStepFlag()
    {
        //如果旗帜容量不足，则不出现放置旗帜的提示。
        if(CCS_Data.Instance().curPlayer != null && GetRemainFlagCount(CCS_Data.Instance().curPlayer.flagColor) <= 0)
        {//可以放置一块图块，但无法放置旗帜
            return false;
        }

        // Reached only when the current player still has flags, or when there is no current
        // player. The result depends on whether the pending tile could add any flag border.
        CCS_TileController tc = newTile.GetComponent<CCS_TileController>();
        if (tc.AddAllFlagBorders())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Starts from (0, 0), so the range always includes the origin. For example, tiles at x = 1.36
    /// and 2.72 give min.x 0 and max.x 2.72, not 1.36.
    /// </summary>
    private void CalcMapRange()
    {
        mapRangeMin.Set(0, 0);
        mapRangeMax.Set(0, 0);
        for (int i = 0; i < backTileList.Count; i++)
        {
            if (backTileList[i].transform.position.x > mapRangeMax.x)
            {
                mapRangeMax.x = backTileList[i].transform.position.x;
            }
            if (backTileList[i].transform.position.y > mapRangeMax.y)
            {
                mapRangeMax.y = backTileList[i].transform.position.y;
            }

            if (backTileList[i].transform.position.x < mapRangeMin.x)
            {
                mapRangeMin.x = backTileList[i].transform.position.x;
            }
            if (backTileList[i].transform.position.y < mapRangeMin.y)
            {
                mapRangeMin.y = backTileList[i].transform.position.y;
            }
        }
        for (int i = 0; i < allTileList.Count; i++)
        {
            if (allTileList[i].transform.position.x > mapRangeMax.x)
            {
                mapRangeMax.x = allTileList[i].transform.position.x;
            }
            if (allTileList[i].transform.position.y > mapRangeMax.y)
            {
                mapRangeMax.y = allTileList[i].transform.position.y;
            }

            if (allTileList[i].transform.position.x < mapRangeMin.x)
            {
                mapRangeMin.x = allTileList[i].transform.position.x;
            }
            if (allTileList[i].transform.position.y < mapRangeMin.y)
            {
                mapRangeMin.y = allTileList[i].transform.position.y;
            }
        }
    }

    /// <summary>
    /// Centers the camera on the pending tile, so a tile must have been placed by AddTile.
    /// </summary>
    public void MoveCamera()
    {
        var cameraObj = GameObject.Find("Main Camera");
        CCS_CameraController cctrl = cameraObj.GetComponent<CCS_CameraController>();
        CCS_TileController tc = newTile.GetComponent<CCS_TileController>();
        cctrl.MoveToTile(tc);
    }

    public void ZoomInCamera()
    {
        var cameraObj = GameObject.Find("Main Camera");
        CCS_CameraController cctrl = cameraObj.GetComponent<CCS_CameraController>();
        CCS_TileController tc = newTile.GetComponent<CCS_TileController>();
        cctrl.ZoomInTile(tc);
    }

    public void ZoomOutCamera()
    {
        var cameraObj = GameObject.Find("Main Camera");
        CCS_CameraController cctrl = cameraObj.GetComponent<CCS_CameraController>();
        cctrl.ZoomOutTile();
    }

    /// <summary>
    /// Adds the value to the first player with this color and updates that player's slot in the top
    /// dialog; if no player matches, nothing changes.
    /// </summary>
    public void RefreshUIPlayerScore(FlagColor color, int addValue)
    {
        int count = CCS_Data.Instance().playerList.Count;
        for(int i = 0; i < count; ++i)
        {
            if(CCS_Data.Instance().playerList[i].flagColor == color)
            {
                CCS_Data.Instance().playerList[i].score += addValue;

                GameObject gameTop = GameObject.Find("Canvas/GameTop");
                CCS_GameTopDlg dlg = gameTop.GetComponent<CCS_GameTopDlg>();
                dlg.UpdateScore(i, CCS_Data.Instance().playerList[i].score);
                break;
            }
        }        
    }
    
    /// <summary>
    /// First step of each loop pass: moves the camera to the tile of the current flag and shows the
    /// points gained for its feature type, tile count and score.
    /// </summary>
    private void FocusOnTile()
    {
        if (m_needDelFlagDataIndex >= needDelFlagDataList.Count)
        {
            return;
        }
        FlagData oldFlagData = needDelFlagDataList[m_needDelFlagDataIndex];

        var cameraObj = GameObject.Find("Main Camera");
        CCS_CameraController cctrl = cameraObj.GetComponent<CCS_CameraController>();
        cctrl.MoveToTile(oldFlagData.tileFlagData.tc);

        GameObject c = GameObject.Find("Canvas/GainScore");
        CCS_GainScoreDlg gainscoredlg = c.GetComponent<CCS_GainScoreDlg>();
        gainscoredlg.ShowScore(oldFlagData.flagColor, oldFlagData.tileFlagData.flagPosInfo.type, oldFlagData.tileList.Count, oldFlagData.score);
    }

    /// <summary>
    /// Outlines every tile of the current flag's feature, adding border objects to the pool only
    /// when it has fewer than the feature's tile count.
    /// </summary>
    private void ShowAllCompleteTileBorder()
    {
        if (m_needDelFlagDataIndex >= needDelFlagDataList.Count)
        {
            return;
        }
        FlagData oldFlagData = needDelFlagDataList[m_needDelFlagDataIndex];

        GameObject databgObj = GameObject.Find("TileRoot/Background");
        // A negative count, meaning the pool is already large enough, skips the loop.
        int count = oldFlagData.tileList.Count - completeBorderList.Count;
        for (int i = 0; i < count; ++i)
        {
            GameObject borderObj = GameObject.Instantiate(completeTileBorder_Prefab);
            borderObj.transform.SetParent(databgObj.transform);
            completeBorderList.Add(borderObj);
        }
        int flagColor = (int)oldFlagData.flagColor;
        for (int i = 0; i < oldFlagData.tileList.Count; ++i)
        {
            completeBorderList[i].SetActive(true);
            completeBorderList[i].transform.position = oldFlagData.tileList[i].transform.position;
            // Pooled borders beyond the tile count stay hidden, because HideAllCompleteTileBorder
            // ran at the end of the previous pass.
            completeBorderList[i].GetComponent<SpriteRenderer>().sprite = sprCompleteBorders[flagColor];
        }
    }

    private void HideAllCompleteTileBorder()
    {
        for (int i = 0; i < completeBorderList.Count; ++i)
        {
            completeBorderList[i].SetActive(false);
        }
    }

    /// <summary>
    /// Third step of each pass: the flag grows to 3 times its size in 0.2 s, shrinks back in 0.2 s,
    /// then rises 10 units in 0.4 s, which fits the 0.8 s interval before AnimDestroyFlag.
    /// </summary>
    private void GoFlagFly()
    {
        if(m_needDelFlagDataIndex >= needDelFlagDataList.Count)
        {
            return;
        }
        FlagData oldFlagData = needDelFlagDataList[m_needDelFlagDataIndex];

        GameObject flagObj = oldFlagData.tileFlagData.tc.GetFlag();
        Sequence seq = DOTween.Sequence();
        seq.OnStart(() => {
            CCS_AudioManager.Instance().PlayExfSound(AudioType.settle_account);
        });
        seq.Append(flagObj.transform.DOScale(3, 0.2f));
        seq.Append(flagObj.transform.DOScale(1, 0.2f));
        seq.Append(flagObj.transform.DOMoveY(10f + flagObj.transform.position.y, 0.4f));
    }

    /// <summary>
    /// Last step of each pass: removes the flag, hides the borders, adds the score, and moves to
    /// the next flag.
    /// </summary>
    private void AnimDestroyFlag()
    {
        if (m_needDelFlagDataIndex >= needDelFlagDataList.Count)
        {
            return;
        }
        FlagData oldFlagData = needDelFlagDataList[m_needDelFlagDataIndex];

        oldFlagData.tileFlagData.tc.DestroyFlag();

        HideAllCompleteTileBorder();
        RefreshUIPlayerScore(oldFlagData.flagColor, oldFlagData.score);
        // After the last flag, the counts are refreshed, the timer is zeroed and the list is
        // cleared, which makes IsAnimFlagFlying false.
        if (m_needDelFlagDataIndex == needDelFlagDataList.Count - 1)
        {
            RefreshFlagCount();
            m_nAnimFlagFly = 0;
            needDelFlagDataList.Clear();
        }
        else
        {
            // Subtracts one pass of 16 tenths of a second from the remaining time.
            m_nAnimFlagFly -= 16;
        }
        ++m_needDelFlagDataIndex;
    }

    /// <summary>
    /// Starts settling the queued flags; with none queued it does nothing.
    /// </summary>
    public void AnimFlagFly(bool bFinalRound)
    {
        m_needDelFlagDataIndex = 0;
        if (m_needDelFlagDataIndex >= needDelFlagDataList.Count)
        {
            return;
        }
        
        // GetComponentInParent checks this GameObject first, so this finds the component on this
        // object.
        CCS_TilesMgr tm = gameObject.GetComponentInParent<CCS_TilesMgr>();

        // One pass lasts 0.2 + 0.6 + 0.8 = 1.6 s, or 1.8 s in the final round, which gives the
        // factors 16 and 18 used for m_nAnimFlagFly.
        float tmBorderDelay = 0.6f;
        if (bFinalRound)
        {
            tmBorderDelay = 0.8f;
            tm.m_nAnimFlagFly = 18 * needDelFlagDataList.Count;
        }
        else
        {
            tm.m_nAnimFlagFly = 16 * needDelFlagDataList.Count;
        }

        Sequence seq = DOTween.Sequence();
        seq.AppendCallback(FocusOnTile);
        seq.AppendInterval(0.2f);                //聚焦动画延时
        seq.AppendCallback(ShowAllCompleteTileBorder);
        seq.AppendInterval(tmBorderDelay);              //显示旗帜外框的淡出效果延时
        seq.AppendCallback(GoFlagFly);
        seq.AppendInterval(0.8f);                //旗帜上升延时
        seq.AppendCallback(AnimDestroyFlag);
        // The pass repeats once per flag; each pass handles the next flag because AnimDestroyFlag
        // advances m_needDelFlagDataIndex.
        seq.SetLoops(needDelFlagDataList.Count);
        seq.OnStart(() => {
            CCS_CameraController.bCameraIsON = false;
        });
        // The camera flag is turned off while the sequence runs and turned back on when it is
        // killed, which DOTween does by default when a sequence completes.
        seq.OnKill(() => {
            CCS_CameraController.bCameraIsON = true;
        });
    }

    /// <summary>
    /// transform.Find reaches the overlay even while it is inactive, which is why it is used for
    /// showing it.
    /// </summary>
    public void SetVisibleWaitingForOthers(bool visible)
    {
        GameObject c = GameObject.Find("Canvas");
        if (c == null)
        {
            return;
        }
        var tr = c.transform.Find("WaitingForOthers");
        if (tr != null)
        {
            tr.gameObject.SetActive(visible);
        }
    }

    /// <summary>
    /// Net and watch modes start by playing the recorded data instead of dealing locally.
    /// </summary>
    public void Net_GameDispatchTile()
    {
        CCS_Data.Instance().PlayRecordData();
    }

    /// <summary>
    /// Uses the tile ID sent by the network as it is; unlike RoundStart, it does no swapping and
    /// does not move the deal index.
    /// </summary>
    public void Net_GameBeginRound(int nCurTileID)
    {
        curTileID = nCurTileID;
        ShowNextTileImg();
        GoNextStepBackTile();
    }

    public void Net_SetCurTileID(int tileID)
    {
        this.curTileID = tileID;
    }

    /// <summary>
    /// Keeps nCurTileIndex in step in network play, so the final-round check in CalcLastRoundData
    /// compares correctly.
    /// </summary>
    public void Net_PlusCurTileIndex()
    {
        nCurTileIndex++;
    }

    public void GameRoundCardAfterAnim()
    {
        NetManager.Instance().netRecvMsg.ccs.GoGameRoundCard_RefreshUI();
    }

    /// <summary>
    /// Only net mode reports the end of the game to the server after the animation.
    /// </summary>
    public void GameEndAfterAnim()
    {
        if (CCS_Data.Instance().runMode == CCS_RunMode.Net)
        {
            NetManager.Instance().netSendMsg.ccs.Send_GameEnd();
        }
    }

    public void prepareReplayTileIDList()
    {

    }

    /// <summary>
    /// Clears the shared game data when this manager is destroyed.
    /// </summary>
    public void OnDestroy()
    {
        CCS_Data.Instance().Destroy();
    }

}//end class CCS_TilesMgr
