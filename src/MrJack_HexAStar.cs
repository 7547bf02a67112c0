/*
 * Finds the hex cells a piece may stop on with a breadth-first search over cube coordinates.
 * Results go into _reachable and, by the step at which each cell was first found, into three step
 * lists. SearchRoute() looks up the piece whose _hexAStar is this instance and searches from its
 * cell. SearchObjectTarget fills _reachable with free holder cells for lamps, well caps and police
 * boards. DrawRoute only reads the last result, so a search must run before it, and each search
 * replaces the lists instead of adding to them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 六边形地图上的可达格子搜索
/// 人物每步走到相邻格（立方坐标相差 1），街道和井可以走，建筑、路灯格、警戒线格不能走；
/// 可以穿过别的人物，但不能停在有人的格子上；没盖井盖的井之间一步可达；
/// 侠盗史黛西最多走 4 步并可越过任何格子；杰克未暴露时（jackForm）可以走到没有警戒线的出口。
/// </summary>
public class MrJack_HexAStar
{
	/// <summary>
	/// Cells first reached at steps 1, 2 and 3. Step 4, which only the four-step search reaches,
	/// also lands in _thirdSteps through StepList.
	/// </summary>
	public List<Transform> _firstSteps;
	public List<Transform> _secondSteps;
	public List<Transform> _thirdSteps;
	/// <summary>
	/// 可以停下的全部格子（路线图上显示的格子）
	/// </summary>
	public List<Transform> _reachable = new List<Transform>();

	public static void ClearHighlightImage(Transform routeTrans)
	{
		// Children are removed from the last one down so that removing one does not shift the
		// indexes still to visit. DestroyImmediate empties the layer before any redraw in the same
		// frame.
		for (int i = routeTrans.childCount - 1; i >= 0; i--)
		{
			Object.DestroyImmediate(routeTrans.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// 在路线层画出可以点击的格子
	/// </summary>
	public void DrawRoute()
	{
		// Clears old marks first, so an empty _reachable leaves the route layer blank.
		ClearHighlightImage(MrJack_GameDefaultManager._routeTrans);
		foreach (Transform map in _reachable)
		{
			// Each mark is named after the cell's sibling index, the number the cell is known by
			// in move messages.
			GameObject mark = new GameObject(map.GetSiblingIndex().ToString());
			mark.transform.SetParent(MrJack_GameDefaultManager._routeTrans, false);
			mark.transform.localPosition = map.localPosition;
			mark.AddComponent<UnityEngine.UI.Image>().color = new Color(0.4f, 1f, 0.4f, 0.5f);
		}
	}

	/// <summary>
	/// Cube hex distance is half the sum of the three axis differences. From (0,0,0) to (1,-1,0)
	/// gives (1+1+0)/2 = 1, a neighbour. To (2,-1,-1) it gives 4/2 = 2.
	/// </summary>
	public static int Distance(Vector3 a, Vector3 b)
	{
		return (int)(Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y) + Mathf.Abs(a.z - b.z)) / 2;
	}

	/// <summary>
	/// 计算拥有这个寻路器的棋子的可达格子
	/// </summary>
	public void SearchRoute()
	{
		// The search is skipped if no piece points at this instance, leaving the previous lists in
		// place.
		foreach (Transform chess in MrJack_GameDefaultManager._chessTrans)
		{
			MrJack_ChessUnit unit = chess.GetComponent<MrJack_ChessUnit>();
			if (unit._hexAStar == this)
			{
				bool stealthy = unit.chessUnitKind == ChessUnitKind.Miss_Stealthy;
				// Stacey searches four steps and may pass any cell. Other pieces search three
				// steps and can only pass streets and wells.
				SearchRoute(unit._standAtMapTransform, stealthy ? 4 : 3, stealthy, unit.JackCanEscape(), null);
				return;
			}
		}
	}

	/// <summary>
	/// 从 start 出发最多 maxSteps 步；toward 不为空时每一步都必须更靠近它（古德列的哨子，不能走井）
	/// </summary>
	public void SearchRoute(Transform start, int maxSteps, bool overAll, bool escape, Transform toward)
	{
		// New lists are created rather than cleared, so lists already handed out elsewhere keep
		// the old result.
		_firstSteps = new List<Transform>();
		_secondSteps = new List<Transform>();
		_thirdSteps = new List<Transform>();
		_reachable = new List<Transform>();
		// Holds the step at which each cell was first entered. A cell in it is never entered
		// again, which keeps every cell at its shortest step count and stops loops through wells.
		Dictionary<Transform, int> steps = new Dictionary<Transform, int>();
		steps[start] = 0;
		List<Transform> front = new List<Transform> { start };
		for (int step = 1; step <= maxSteps; step++)
		{
			List<Transform> next = new List<Transform>();
			foreach (Transform cur in front)
			{
				MrJack_MapUnit curUnit = cur.GetComponent<MrJack_MapUnit>();
				// 起点和路过的格子必须能走（史黛西除外）
				if (cur != start && !overAll && !Walkable(curUnit))
				{
					// Buildings, lamp cells and other non-walkable cells still join the frontier
					// so that Stacey can jump over them. For everyone else they are dropped here
					// and never passed through.
					continue;
				}
				List<Transform> around = new List<Transform>(curUnit.neighborsList);
				// An open well links to every other open well, so they count as one step apart.
				// This is skipped when a target is given.
				if (toward == null && OpenWell(curUnit))
				{
					foreach (Transform map in MrJack_GameDefaultManager._mapTrans)
					{
						if (map != cur && OpenWell(map.GetComponent<MrJack_MapUnit>()))
						{
							around.Add(map);
						}
					}
				}
				foreach (Transform n in around)
				{
					MrJack_MapUnit unit = n.GetComponent<MrJack_MapUnit>();
					// SpaceArea cells are never entered, not even by Stacey.
					if (steps.ContainsKey(n) || unit.mapUnitKind == MapUnitKind.SpaceArea)
					{
						continue;
					}
					// With a target, each neighbour must be strictly closer to it than the current
					// cell, so every step cuts the distance by exactly one.
					if (toward != null && Distance(unit.mapUnitXYZ, toward.GetComponent<MrJack_MapUnit>().mapUnitXYZ) >= Distance(curUnit.mapUnitXYZ, toward.GetComponent<MrJack_MapUnit>().mapUnitXYZ))
					{
						continue;
					}
					if (unit.mapUnitKind == MapUnitKind.EscapeRoute)
					{
						// 出口只能停，不能穿过
						if (escape && !ExitBlocked(unit) && !_reachable.Contains(n))
						{
							// Exits are not recorded in steps, so another path may reach the same
							// exit later. The Contains check keeps it out of _reachable a second
							// time.
							_reachable.Add(n);
							StepList(step).Add(n);
						}
						continue;
					}
					steps[n] = step;
					next.Add(n);
					// Occupied cells stay in the frontier so that pieces can be passed through,
					// but they are not offered as a place to stop.
					if (Walkable(unit) && unit._standOnRole == null)
					{
						_reachable.Add(n);
						StepList(step).Add(n);
					}
				}
			}
			front = next;
		}
	}

	List<Transform> StepList(int step)
	{
		// Steps 1 and 2 have their own lists, and any step from 3 up goes to _thirdSteps.
		return step == 1 ? _firstSteps : (step == 2 ? _secondSteps : _thirdSteps);
	}

	public static bool Walkable(MrJack_MapUnit unit)
	{
		return unit.mapUnitKind == MapUnitKind.Street || unit.mapUnitKind == MapUnitKind.Well;
	}

	public static bool OpenWell(MrJack_MapUnit unit)
	{
		return unit.mapUnitKind == MapUnitKind.Well && unit._putOnObject == null;
	}

	/// <summary>
	/// 出口旁的警戒线格上有警戒线时出口被封
	/// </summary>
	public static bool ExitBlocked(MrJack_MapUnit exit)
	{
		// Only an active PoliceBoardA or PoliceBoardB piece on an adjacent holder cell blocks the
		// exit. An inactive object lying there does not.
		foreach (Transform n in exit.neighborsList)
		{
			MrJack_MapUnit unit = n.GetComponent<MrJack_MapUnit>();
			if (unit.mapUnitKind == MapUnitKind.PoliceBoardHolder && unit._putOnObject != null && unit._putOnObject.activeSelf)
			{
				ChessUnitKind kind = unit._putOnObject.GetComponent<MrJack_ChessUnit>().chessUnitKind;
				if (kind == ChessUnitKind.PoliceBoardA || kind == ChessUnitKind.PoliceBoardB)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 技能移动物件（路灯、井盖、警戒线）时可以放的格子
	/// </summary>
	public void SearchObjectTarget(ChessUnitKind kind)
	{
		// Ignores piece positions and distance, so every qualifying cell on the map is offered.
		_reachable = new List<Transform>();
		foreach (Transform map in MrJack_GameDefaultManager._mapTrans)
		{
			MrJack_MapUnit unit = map.GetComponent<MrJack_MapUnit>();
			bool free = unit._putOnObject == null;
			// This relies on the order of ChessUnitKind. Kinds up to light6 go to empty lamp
			// holders. cap0 and cap1 go to empty wells with nobody on them. Kinds from
			// PoliceBoardA on go to board holders that are empty or hold an inactive object.
			if (kind <= ChessUnitKind.light6 && unit.mapUnitKind == MapUnitKind.LightHolder && free
				|| (kind == ChessUnitKind.cap0 || kind == ChessUnitKind.cap1) && unit.mapUnitKind == MapUnitKind.Well && free && unit._standOnRole == null
				|| kind >= ChessUnitKind.PoliceBoardA && unit.mapUnitKind == MapUnitKind.PoliceBoardHolder && (free || !unit._putOnObject.activeSelf))
			{
				_reachable.Add(map);
			}
		}
		// The first-step list is given a copy of the targets.
		_firstSteps = new List<Transform>(_reachable);
	}
}
