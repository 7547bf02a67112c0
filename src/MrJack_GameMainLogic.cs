/*
 * Static game-flow helpers that read and write the state held in MrJack_GameDefaultManager. At the
 * end of a round, the day's parity and the round number decide which side chooses a card next, and
 * RoundEndMaskControl then masks the screen for the player who is waiting. A second group decides
 * visibility on the board. A character counts as exposed if it stands on a square in the Watson
 * expose list, or next to another character or a lit lamp; this test sets Jack's own flag and also
 * splits the other suspects into two groups. The remaining helpers swap an icon, open the end
 * panel and map kinds to display names.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MrJack_GameMainLogic
{
	public MrJack_GameMainLogic ()
	{
	}

	/// <summary>
	/// 单轮游戏流程控制
	/// </summary>
	public static void RoundEndGameFlowLogicControl ()
	{
		//清除执行指令的小人和拉黑的up，down，left，right
		MrJack_GameDefaultManager._mapTrans.parent.GetComponent<MrJack_MapScaleControl>().ResetMap();
		int round = MrJack_GameDefaultManager.Instance.CurrentRound;
		int day = MrJack_GameDefaultManager.Instance.CurrentDay;
		// Odd days run detective, Jack, Jack, detective over rounds 1 to 4; even days run Jack,
		// detective, detective, Jack. For example, day 3 round 2 gives 3 % 2 == 1, so Jack chooses
		// his first card. A round outside 1 to 4, or a negative day (where % 2 gives -1), leaves
		// Player_CMD unchanged.
		if (day % 2 == 1) {
			switch (round) {
			// Round 1 sets the command without showing the role card list, unlike rounds 2 to 4.
			case 1:
				MrJack_GameDefaultManager.Instance.Player_CMD = CMD.detective_choose_firstcard;
				break;
			case 2:
				MrJack_GameDefaultManager.Instance.Player_CMD = CMD.jack_choose_firstcard;
				MrJack_UICardListController.Instance.ShowRoleCardList();
				break;
			case 3:
				MrJack_GameDefaultManager.Instance.Player_CMD = CMD.jack_choose_secondcard;
				MrJack_UICardListController.Instance.ShowRoleCardList();
				break;
			case 4:
				MrJack_GameDefaultManager.Instance.Player_CMD = CMD.detective_choose_secondcard;
				MrJack_UICardListController.Instance.ShowRoleCardList();
				break;
			}
		} else if (day % 2 == 0) {
			switch (round) {
			case 1:
				MrJack_GameDefaultManager.Instance.Player_CMD = CMD.jack_choose_firstcard;
				break;
			case 2:
				MrJack_GameDefaultManager.Instance.Player_CMD = CMD.detective_choose_firstcard;
				MrJack_UICardListController.Instance.ShowRoleCardList();
				break;
			case 3:
				MrJack_GameDefaultManager.Instance.Player_CMD = CMD.detective_choose_secondcard;
				MrJack_UICardListController.Instance.ShowRoleCardList();
				break;
			case 4:
				MrJack_GameDefaultManager.Instance.Player_CMD = CMD.jack_choose_secondcard;
				MrJack_UICardListController.Instance.ShowRoleCardList();
				break;
			}
		}
	}

	public static void RoundEndMaskControl ()
	{
		// Masks the screen when the other side is to choose. When the local side is to choose, it
		// plays the your-turn sound and removes the mask. Any other command changes nothing.
		if (MrJack_GameDefaultManager.Instance.Player_CMD == CMD.detective_choose_firstcard || MrJack_GameDefaultManager.Instance.Player_CMD == CMD.detective_choose_secondcard) {
			if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack) {
				MrJack_PanelMainUIController.Instance.ShowLayer(MrJack_PanelMainUIController.UILayer.L_Mask);
			} else {
				Debug.Log ("detective RoundEndMaskControl");
				MrJack_SoundManager.instance.PlayExfSound (MrJack_SoundType.your_round);
				MrJack_PanelMainUIController.Instance.HideLayer(MrJack_PanelMainUIController.UILayer.L_Mask);
			}
		} else if (MrJack_GameDefaultManager.Instance.Player_CMD == CMD.jack_choose_firstcard || MrJack_GameDefaultManager.Instance.Player_CMD == CMD.jack_choose_secondcard) {
			if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack) {
				Debug.Log ("Jack RoundEndMaskControl");
				MrJack_SoundManager.instance.PlayExfSound (MrJack_SoundType.your_round);
				MrJack_PanelMainUIController.Instance.HideLayer(MrJack_PanelMainUIController.UILayer.L_Mask);
			} else {
				MrJack_PanelMainUIController.Instance.ShowLayer(MrJack_PanelMainUIController.UILayer.L_Mask);
			}
		}
	}

	/// <summary>
	/// 获取棋子的状态并返回暴露棋子和未暴露棋子的列表
	/// </summary>
	/// <returns>The expose state list.</returns>
	public static List<ChessUnitKind> ChessExposeStateList (bool isJackExpose)
	{		
		// Suspects are sorted into two groups, exposed and unexposed, and only one group is
		// returned.
		List<ChessUnitKind> chesstransList = new List<ChessUnitKind> ();//暴露的棋子
		List<ChessUnitKind> noexposechesstransList = new List<ChessUnitKind> ();//未暴露的棋子
		Debug.Log ("childCount" + MrJack_GameDefaultManager._chessTrans.childCount);
		foreach (Transform chesstrans in MrJack_GameDefaultManager._chessTrans) {
			ChessUnitKind chessUnitKind = chesstrans.GetComponent<MrJack_ChessUnit> ().chessUnitKind;
			// Only the eight character kinds are sorted and other kinds are ignored, but every
			// child of _chessTrans must carry a MrJack_ChessUnit.
			if (chessUnitKind == ChessUnitKind.Inspector_Lestrade || chessUnitKind == ChessUnitKind.John_Smith || chessUnitKind == ChessUnitKind.John_H_Watson || chessUnitKind == ChessUnitKind.Jeremy_Bert || chessUnitKind == ChessUnitKind.Sherlock_Holmes || chessUnitKind == ChessUnitKind.Sergeant_Goodley || chessUnitKind == ChessUnitKind.Miss_Stealthy || chessUnitKind == ChessUnitKind.Sir_William_Gull) {
				Debug.Log ("循环_chessTrans，查棋子 " + chessUnitKind + "的状态");
				// Jack's own piece is left out of both lists.
				if (chessUnitKind == MrJack_GameDefaultManager.Instance._jackChessUnitKind) {
					Debug.Log ("棋子是jack，跳出继续下次循环");
					continue;
				}
				if (CheckChessIsExpose (chessUnitKind)) {
					Debug.Log (chessUnitKind + "是暴露棋子 ");
					chesstransList.Add (chessUnitKind);
				} else {
					Debug.Log (chessUnitKind + "是未暴露棋子 ");
					noexposechesstransList.Add (chessUnitKind);
				}
			}
		}
		// Returns the group whose exposure state differs from Jack's: the unexposed pieces when
		// Jack is exposed, and the exposed pieces otherwise.
		if (isJackExpose) {
			Debug.Log ("jack暴露状态，需要清除的是未暴露的棋子列表");
			return noexposechesstransList;
		} else {
			Debug.Log ("jack未暴露状态，需要清除的是暴露的棋子列表");
			return chesstransList;
		}
	}

	/// <summary>
	/// Decides exposure for one piece from its position. It stops at the first rule that matches,
	/// and returns false if the piece stands on no square of _mapTrans.
	/// </summary>
	public static bool CheckChessIsExpose (ChessUnitKind chessUnitKind)
	{
		// A piece on any square in the Watson expose list counts as exposed, whatever surrounds
		// it.
		foreach (Transform exposeMapUnitTrans in MrJack_GameDefaultManager.Instance._John_H_WastonExposeList) {
			MrJack_MapUnit exposeMapUnit = exposeMapUnitTrans.GetComponent<MrJack_MapUnit> ();
			Debug.Log ("exposeMapUnitTrans.name = " + exposeMapUnit.mapUnitKind);
			if (exposeMapUnit._standOnRole != null && exposeMapUnit._standOnRole.GetComponent<MrJack_ChessUnit> ().chessUnitKind == chessUnitKind) {
				Debug.Log (chessUnitKind + "在华生的暴露列表");
				return true;
			}
		}
		// Otherwise the code finds the square the piece stands on and checks each of its
		// neighbours.
		foreach (Transform mapUnitTrans in MrJack_GameDefaultManager._mapTrans) {
			MrJack_MapUnit mapUnit = mapUnitTrans.GetComponent<MrJack_MapUnit> ();
			if (mapUnit._standOnRole != null && mapUnit._standOnRole.GetComponent<MrJack_ChessUnit> ().chessUnitKind == chessUnitKind) {
				Debug.Log ("开始查chessUnitKind为 " + chessUnitKind + " 的邻居");
				foreach (Transform neighborTrans in mapUnit.neighborsList) {
					MrJack_MapUnit neighborTransMapUnit = neighborTrans.GetComponent<MrJack_MapUnit> ();
					// Two adjacent Well squares do not expose each other, so such a neighbour is
					// skipped for both tests below.
					if (mapUnit.mapUnitKind == MapUnitKind.Well && neighborTransMapUnit.mapUnitKind == MapUnitKind.Well) {
						continue;
					}
					// Any of the eight characters on a neighbouring square exposes the piece.
					if (neighborTransMapUnit._standOnRole != null) {
						ChessUnitKind neiborChessUnitKind = neighborTransMapUnit._standOnRole.GetComponent<MrJack_ChessUnit> ().chessUnitKind;
						Debug.Log ("chessUnitKind " + chessUnitKind + " 的人物邻居neiborChessUnitKind是 " + neiborChessUnitKind);
						if (neiborChessUnitKind == ChessUnitKind.Inspector_Lestrade || neiborChessUnitKind == ChessUnitKind.John_Smith || neiborChessUnitKind == ChessUnitKind.John_H_Watson || neiborChessUnitKind == ChessUnitKind.Jeremy_Bert || neiborChessUnitKind == ChessUnitKind.Sherlock_Holmes || neiborChessUnitKind == ChessUnitKind.Sergeant_Goodley || neiborChessUnitKind == ChessUnitKind.Miss_Stealthy || neiborChessUnitKind == ChessUnitKind.Sir_William_Gull) {
							return true;
						}
					}
					// A lamp object (light1 to light6) on a neighbouring square also exposes it;
					// other objects placed there do not.
					if (neighborTransMapUnit._putOnObject != null) {
						ChessUnitKind neiborChessUnitKind = neighborTransMapUnit._putOnObject.GetComponent<MrJack_ChessUnit> ().chessUnitKind;
						Debug.Log ("chessUnitKind " + chessUnitKind + " 的灯邻居neiborChessUnitKind是 " + neiborChessUnitKind);
						if (neiborChessUnitKind == ChessUnitKind.light1 || neiborChessUnitKind == ChessUnitKind.light2 || neiborChessUnitKind == ChessUnitKind.light3 || neiborChessUnitKind == ChessUnitKind.light4 || neiborChessUnitKind == ChessUnitKind.light5 || neiborChessUnitKind == ChessUnitKind.light6) {
							return true;
						}
					}
				}
			}
		}
		Debug.Log ("false---");
		return false;
	}

	/// <summary>
	/// 改变暴露标记的状态
	/// </summary>
	public static void ChangeExposeFlag (bool jackExposeFlag)
	{
		// Looks up the image by path under _left_bar on every call. True shows _img_exposeStatus0
		// and false shows _img_exposeStatus1.
		Image img_exposeStatus = MrJack_GameDefaultManager.Instance._mapScript._left_bar.Find ("ExposeFlag/ExposeStatus").GetComponent<Image> ();
		if (jackExposeFlag) {
			img_exposeStatus.sprite = MrJack_GameDefaultManager.Instance._mapScript._img_exposeStatus0;
		} else {
			img_exposeStatus.sprite = MrJack_GameDefaultManager.Instance._mapScript._img_exposeStatus1;
		}
	}

	public static bool JackExposeFlag ()
	{
		// Applies the same test used for any suspect to Jack's piece. The result is the kind of
		// value ChessExposeStateList takes as isJackExpose.
		if (CheckChessIsExpose (MrJack_GameDefaultManager.Instance._jackChessUnitKind)) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// true为Jack胜利
	/// </summary>
	/// <param name="win_flag">If set to <c>true</c> win_flag.</param>
	/// <param name="awards">Awards.</param>
	/// <param name="endmode">Endmode.</param>
	public static void ShowGameEndWindow (bool win_flag, string[] awards, EndMode endmode)
	{
		// Passes all three arguments unchanged to the end-game panel.
		MrJack_UIEndGamePanel.Instance.ShowEndGamePanel (win_flag, awards, endmode);
	}
	/// <summary>
	/// 重置游戏时间流后显示应该在场景显示的卡牌组
	/// </summary>
	public static void ResetGameFlowLogicControl (int day, int round)
	{
		// Uses the same day/round-to-command table as RoundEndGameFlowLogicControl, but does not
		// reset the map or show the role card list, so only the command and its card list title
		// change. The two tables must be kept in sync.
		if (day % 2 == 1) {
			switch (round) {
			case 1:
				MrJack_GameDefaultManager.Instance.Player_CMD = CMD.detective_choose_firstcard;
				break;
			case 2:
				MrJack_GameDefaultManager.Instance.Player_CMD = CMD.jack_choose_firstcard;
				break;
			case 3:
				MrJack_GameDefaultManager.Instance.Player_CMD = CMD.jack_choose_secondcard;
				break;
			case 4:
				MrJack_GameDefaultManager.Instance.Player_CMD = CMD.detective_choose_secondcard;
				break;
			}
		} else if (day % 2 == 0) {
			switch (round) {
			case 1:
				MrJack_GameDefaultManager.Instance.Player_CMD = CMD.jack_choose_firstcard;
				break;
			case 2:
				MrJack_GameDefaultManager.Instance.Player_CMD = CMD.detective_choose_firstcard;
				break;
			case 3:
				MrJack_GameDefaultManager.Instance.Player_CMD = CMD.detective_choose_secondcard;
				break;
			case 4:
				MrJack_GameDefaultManager.Instance.Player_CMD = CMD.jack_choose_secondcard;
				break;
			}
		}
	}

	public static string ReturnChineseName (ChessUnitKind chessUnitKind)
	{
		// Kinds other than the eight characters return an empty string.
		string rolename = string.Empty;
		switch (chessUnitKind) {
		case ChessUnitKind.Sherlock_Holmes:
			rolename = "神探夏洛克";
			break;
		case ChessUnitKind.John_H_Watson:
			rolename = "守夜人华森";
			break;
		case ChessUnitKind.John_Smith:
			rolename = "修灯工乔治";
			break;
		case ChessUnitKind.Inspector_Lestrade:
			rolename = "警长雷洛";
			break;
		case ChessUnitKind.Sergeant_Goodley:
			rolename = "警官古德列";
			break;
		case ChessUnitKind.Miss_Stealthy:
			rolename = "侠盗史黛西";
			break;
		case ChessUnitKind.Sir_William_Gull:
			rolename = "魔术师古尔";
			break;
		case ChessUnitKind.Jeremy_Bert:
			rolename = "井盖工吉米";
			break;
		}
		return rolename;
	}
}
