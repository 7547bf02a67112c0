/*
 * A map cell. At Awake it finds its neighbours as the siblings at hex distance 1. It records which
 * role or object sits on it, and on click asks the server to move the selected piece here. When
 * move_chess arrives, SyncMove runs on the target cell. It updates occupancy, then either spends
 * whistle steps or records an undoable move, or swaps objects with the source cell. It always ends
 * with EndMessageExcute so the next queued message runs.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 地图格子
/// 子物体序号即服务器的 map_num / target_position；相邻格子由立方坐标算出。
/// 点击路线图上的格子发 move_chess，收到 move_chess 后由 SyncMove 移动棋子。
/// </summary>
public class MrJack_MapUnit : MonoBehaviour
{
	public MapUnitKind mapUnitKind;
	public Vector3 mapUnitXYZ;
	public GameObject _standOnRole;
	public GameObject _putOnObject;
	public List<Transform> neighborsList = new List<Transform>();
	public GameObject movedChess;

	void Awake()
	{
		neighborsList.Clear();
		// Every sibling must carry MrJack_MapUnit with its coordinates already set. The cell
		// itself is at distance 0 and is not added.
		foreach (Transform map in transform.parent)
		{
			if (MrJack_HexAStar.Distance(map.GetComponent<MrJack_MapUnit>().mapUnitXYZ, mapUnitXYZ) == 1)
			{
				neighborsList.Add(map);
			}
		}
		Button button = GetComponent<Button>();
		if (button != null)
		{
			button.onClick.AddListener(MapUnitClick);
		}
	}

	/// <summary>
	/// 点击路线图上的格子：请求把选中的棋子移过来
	/// </summary>
	public void MapUnitClick()
	{
		MrJack_ChessUnit chess = MrJack_ChessUnit._selectedChess;
		MrJack_Map map = MrJack_GameDefaultManager.Instance._mapScript;
		if (chess == null || map._moveChessMessageIsRequesting || MrJack_PanelMainUIController.Instance.PanelMask.activeSelf
			|| !chess._hexAStar._reachable.Contains(transform))
		{
			return;
		}
		// The flag is raised before sending, so repeated clicks cannot send a second move while
		// the first is pending.
		map._moveChessMessageIsRequesting = true;
		JsonData data = new JsonData();
		data["action"] = "move_chess";
		data["move_chess"] = (int)chess.chessUnitKind;
		data["start_num"] = chess._standAtMapTransform.GetSiblingIndex();
		data["target_position"] = transform.GetSiblingIndex();
		// Only role pieces moved during the whistle are flagged. SyncMove reads this flag back to
		// choose between spending steps and recording an undo.
		data["IsGoodlayCall"] = MrJack_GameDefaultManager.Instance.GoodlayCallRole && chess.IsRole ? 1 : 0;
		NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(data);
	}

	/// <summary>
	/// 把角色放到这一格
	/// </summary>
	public void PutRole(MrJack_ChessUnit chess)
	{
		_standOnRole = chess.gameObject;
		Place(chess);
	}

	void Place(MrJack_ChessUnit chess)
	{
		chess.transform.localPosition = transform.localPosition;
		chess.chessUnitXYZ = mapUnitXYZ;
		chess._standAtMapTransform = transform;
	}

	public void SyncMove(JsonData data)
	{
		MrJack_GameDefaultManager gdm = MrJack_GameDefaultManager.Instance;
		// The piece is found by the kind in the message, and its current cell is taken as the
		// source.
		MrJack_ChessUnit chess = MrJack_ChessUnit.Find((ChessUnitKind)(int)data["move_chess"]);
		MrJack_MapUnit from = chess._standAtMapTransform.GetComponent<MrJack_MapUnit>();
		movedChess = chess.gameObject;
		MrJack_HexAStar.ClearHighlightImage(MrJack_GameDefaultManager._routeTrans);
		if (chess.IsRole)
		{
			// The source cell is cleared only if it still points at this piece, so another role
			// recorded there is kept.
			if (from._standOnRole == chess.gameObject)
			{
				from._standOnRole = null;
			}
			PutRole(chess);
			if ((int)data["IsGoodlayCall"] == 1)
			{
				// 古德列的哨子：用掉走过的步数，用完即技能结束
				gdm._totalSteps -= MrJack_HexAStar.Distance(from.mapUnitXYZ, mapUnitXYZ);
				// Steps are spent by straight hex distance. For example, from (0,0,0) to (2,-1,-1)
				// costs 2, so a total of 3 drops to 1.
				chess.ChessIconStopBlink();
				if (gdm._totalSteps <= 0)
				{
					MrJack_ChessUnit.EndSkill();
				}
			}
			else
			{
				gdm.RoleChessAlreadyMoved = true;
				// Only the player who made the move records the undo command and enables the
				// cancel button.
				if ((string)data["userid"] == NetManager.Instance().userData.userid.ToString())
				{
					gdm._mapScript._commandManager.ExecuteCommand(new MrJack_MoveCommand((int)chess.chessUnitKind, from.transform.GetSiblingIndex(), transform.GetSiblingIndex()));
					gdm._mapScript.CancelBtnEnable();
				}
			}
		}
		else
		{
			// 路灯、井盖、警戒线：警戒线格上原有的空警戒线换到原来的位置
			GameObject other = _putOnObject;
			// For example, moving a board onto a holder that held an inactive board puts that
			// board on the source holder. An empty target leaves the source empty.
			from._putOnObject = other;
			if (other != null)
			{
				from.Place(other.GetComponent<MrJack_ChessUnit>());
			}
			_putOnObject = chess.gameObject;
			Place(chess);
			MrJack_ChessUnit.EndSkill();
		}
		if (MrJack_SoundManager.instance)
		{
			MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.chess_move);
		}
		// Reached on every path, so the message queue always resumes after a move.
		gdm._mapScript.EndMessageExcute();
	}

	/// <summary>
	/// 华森转完灯：技能用过了
	/// </summary>
	public static void JohnEndChangeAngle()
	{
		// Unsubscribes itself, so it runs once for each time it is subscribed.
		MrJack_JohnRotateAngle._johnChangeAngle -= JohnEndChangeAngle;
		MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = true;
	}
}
