/*
 * Holds one client's shared match state in a lazily created singleton: the local role, Jack's
 * piece, the round and day counters, the card lists, and scene transforms that other code assigns.
 * Several property setters push changes straight into the UI, so assigning them has visible side
 * effects. The two turn flags work together: whichever of RoleChessAlreadyMoved and
 * RoleSkillAlreadyUsed becomes true second enables the end-round button. Setting CurrentRound
 * clears both flags for the next turn. The static transforms and _mapScript must be assigned
 * before any setter that uses them runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MrJack_GameDefaultManager
{
	#region Fields
	/// <summary>
	/// Backing field for Instance. It is public, so code can read or replace it directly and skip
	/// the list setup done in the getter.
	/// </summary>
	public static MrJack_GameDefaultManager _instance;
	[HideInInspector]
	public MrJack_Map _mapScript;
	public GameObject _UIGamePanel;//游戏UI面板
	private List<ChessUnitKind> _roleChessList;
	[HideInInspector]
	public List<ChessUnitKind> _oddRoundCardList;
	[HideInInspector]
	public List<ChessUnitKind> _evenRoundCardList;
	[HideInInspector]
	public ChessUnitKind _jackChessUnitKind;
	[HideInInspector]
	public RoleKind _roleKind;
	[HideInInspector]
	public List<Transform> _John_H_WastonExposeList;
	[HideInInspector]
	public bool _gullExchangeRole;
	[HideInInspector]
	public int _John_H_WastonAngle = 30;
	private bool _goodlayCallRole = false;
	private bool _roleChessAlreadyMoved = false;
	private bool _roleSkillAlreadyUsed = false;
	private int _canoperate = 1;//是否启用UI局部操作限制,-1 为不可操作，1为操作
	private CMD _player_CMD;
	[HideInInspector]
	public int _totalSteps = 3;
	[HideInInspector]
	public bool _usingSkillFirst = true;
	/// <summary>
	/// Both counters start at -1. In C#, -1 % 2 is -1, so the flow methods in MrJack_GameMainLogic
	/// match neither their odd nor their even branch and set no command until a real day is
	/// assigned.
	/// </summary>
	private int _currentRound = -1;
	public int _currentDay = -1;
	public static Transform _mapTrans;
	public static Transform _chessTrans;
	public static Transform _routeTrans;
	internal bool isRobotRoom;
	public bool _lastRoundExposeFlag = true;
	#endregion

	#region Properties
	public static MrJack_GameDefaultManager Instance {
		get {
			// The first access creates the instance with empty odd and even card lists and an
			// empty Watson expose list. Assigning null through the setter makes the next read
			// build a fresh instance with those lists empty again.
			if (_instance == null) {
				_instance = new MrJack_GameDefaultManager ();
				_instance._oddRoundCardList = new List<ChessUnitKind> ();
				_instance._evenRoundCardList = new List<ChessUnitKind> ();
				_instance._John_H_WastonExposeList = new List<Transform> ();
			}
			return _instance;
		}
		set {
			_instance = value;
		}
	}

	public List<ChessUnitKind> RoleChessList {
		get {
			// The list is created on first read rather than in Instance, so it is never null when
			// reached through this property.
			if (_roleChessList == null) {
				_roleChessList = new List<ChessUnitKind> ();
			}
			return _roleChessList;
		}
	}

	public int Canoperate
	{
		get {
			return _canoperate;
		}
		set {
			_canoperate = value;
			// Only 1 hides the L_Canoperate blocking layer; any other value, not just -1, shows
			// it.
			if (value == 1) {
				MrJack_PanelMainUIController.Instance.HideLayer (MrJack_PanelMainUIController.UILayer.L_Canoperate);
			} else {
				MrJack_PanelMainUIController.Instance.ShowLayer (MrJack_PanelMainUIController.UILayer.L_Canoperate);
			}
		}
	}

	public bool GoodlayCallRole {
		get {
			return _goodlayCallRole;
		}
		set {
			_goodlayCallRole = value;
			// True turns off raycasting on the children of _chessTrans named cap0 or cap1, so
			// clicks pass through them; false turns it back on. Other children are left as they
			// are, and _chessTrans must already be assigned.
			if (value) {
				foreach (Transform chesstrans in _chessTrans) {
					if (chesstrans.name != ChessUnitKind.cap0.ToString () && chesstrans.name != ChessUnitKind.cap1.ToString ()) {
						continue;
					}
					chesstrans.GetComponent<Image> ().raycastTarget = false;
				}
			} else {
				foreach (Transform chesstrans in _chessTrans) {
					if (chesstrans.name != ChessUnitKind.cap0.ToString () && chesstrans.name != ChessUnitKind.cap1.ToString ()) {
						continue;
					}
					chesstrans.GetComponent<Image> ().raycastTarget = true;
				}
			}			
		}
	}

	public bool RoleChessAlreadyMoved {
		get {
			return _roleChessAlreadyMoved;
		}
		set {
			_roleChessAlreadyMoved = value;
			if (value) {
				Debug.Log ("******RoleChessAlreadyMoved = true******");
			}
			// The button is enabled only when the skill flag is also set and the mask panel is
			// hidden. For example, if the piece moves and then the skill is used, this check fails
			// at the move, and RoleSkillAlreadyUsed's setter enables the button at the skill.
			if (RoleSkillAlreadyUsed == true && value == true && MrJack_PanelMainUIController.Instance.PanelMask.activeSelf == false) {
				//当数据同步后自动给EndRoundBtn添加监听回合结束
				_mapScript.EndRoundBtnEnable ();
			}
		}
	}

	public bool RoleSkillAlreadyUsed {
		get {
			return _roleSkillAlreadyUsed;
		}
		set {
			_roleSkillAlreadyUsed = value;
			if (value) {
				Debug.Log ("******_roleSkillAlreadyUsed = true******");
			}
			// Mirrors the check in RoleChessAlreadyMoved, so the order of move and skill does not
			// matter.
			if (_roleChessAlreadyMoved == true && value == true && MrJack_PanelMainUIController.Instance.PanelMask.activeSelf == false) {
				//当数据同步后自动给EndRoundBtn添加监听回合结束
				_mapScript.EndRoundBtnEnable ();
			}
		}
	}

	public CMD Player_CMD {
		get {
			return _player_CMD;
		}
		set {
			_player_CMD = value;
			// Only the four card-choosing commands and holmes_choose_innocent update a card list
			// title. The others only log or do nothing, and values not listed fall through
			// silently.
			switch (_player_CMD) {
			case CMD.system_allocation_role:
				break;
			case CMD.jack_choose_card:
				Debug.Log ("CMD.jack_choose_card");
				break;
			case CMD.showJackCard:
				Debug.Log ("CMD.showJackCard");
				break;
			case CMD.system_allocation_card:
				Debug.Log ("CMD.system_allocation_card");
				break;
			case CMD.detective_choose_firstcard:
				Debug.Log ("CMD.detective_choose_firstcard");
				MrJack_UICardListController.Instance._roleCardListScript.ChangeTitleWithCMD (CMD.detective_choose_firstcard);
				break;
			case CMD.detective_choose_secondcard:
				MrJack_UICardListController.Instance._roleCardListScript.ChangeTitleWithCMD (CMD.detective_choose_secondcard);
				Debug.Log ("CMD.detective_choose_secondcard");
				break;
			case CMD.jack_choose_firstcard:
				MrJack_UICardListController.Instance._roleCardListScript.ChangeTitleWithCMD (CMD.jack_choose_firstcard);
				Debug.Log ("CMD.jack_choose_firstcard");
				break;
			case CMD.jack_choose_secondcard:
				MrJack_UICardListController.Instance._roleCardListScript.ChangeTitleWithCMD (CMD.jack_choose_secondcard);
				Debug.Log ("CMD.jack_choose_secondcard");
				break;
			case CMD.holmes_choose_innocent:
				Debug.Log ("CMD.holmes_choose_innocent");
				MrJack_UICardListController.Instance._innocentCardListScript.ChangeTitleWithCMD (CMD.holmes_choose_innocent);
				break;
			}
		}
	}

	public int CurrentRound {
		get {
			return _currentRound;
		}
		set {
			_currentRound = value;
			// Resets both turn flags, and only when they are true. Assigning false can never
			// satisfy the end-round check in their setters, so starting a new round does not
			// enable the button.
			if (Instance.RoleChessAlreadyMoved) {
				Instance.RoleChessAlreadyMoved = false;
			}

			if (Instance.RoleSkillAlreadyUsed) {
				Instance.RoleSkillAlreadyUsed = false;
			}
		}
	}

	public int CurrentDay {
		get {
			return _currentDay;
		}
		set {
			_currentDay = value;
		}
	}
	#endregion
}
