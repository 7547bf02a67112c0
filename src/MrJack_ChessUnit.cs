/*
 * Turns clicks on Mr. Jack board pieces into room messages and applies the route and light results
 * that come back. A clicked role normally opens a move/skill box. While a Goodley call or Gull
 * exchange is pending, clicking another role sends that choice instead. Moving sends search_route,
 * after which SyncRoute draws the reachable hexes. Skills make target pieces blink and become
 * interactable; clicking a light, cap or police board computes targets and sends
 * light_goodlay_call, which SyncLight draws. Static _turnChess and _selectedChess, plus flags on
 * MrJack_GameDefaultManager, carry state between these steps, and EndSkill clears them.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 地图上的棋子（角色、灯、井盖、警戒线）
/// 点击轮到的角色弹出“移动/技能”选择框；移动先算出路线并发 search_route，点格子由 MrJack_MapUnit 发 move_chess。
/// 技能：乔治移灯、雷洛移警戒线、吉米移井盖（点闪烁的物件后发 light_goodlay_call 显示可放的格子），
/// 古尔换位（gull_exchange），古德列吹哨（goodlay_call_chess + light_goodlay_call，共 3 步），华森转灯（MrJack_JohnRotateAngle），
/// 夏洛克在移动后由服务器发 holmes_show_innocent_list 抽无辜者牌，史黛西没有主动技能。
/// </summary>
public class MrJack_ChessUnit : MonoBehaviour
{
	/// <summary>
	/// The piece whose reachable hexes were last drawn by SyncRoute or SyncLight.
	/// </summary>
	public static MrJack_ChessUnit _selectedChess;
	/// <summary>
	/// 本回合选中的角色
	/// </summary>
	public static MrJack_ChessUnit _turnChess;
	public ChessUnitKind chessUnitKind;
	public Vector3 chessUnitXYZ;
	public bool _interactable;
	public bool _isExclude;
	public Sprite _grayIcon;
	public Transform _standAtMapTransform;
	/// <summary>
	/// Each piece owns its own route search, so its reachable and step lists belong to that piece
	/// alone.
	/// </summary>
	public MrJack_HexAStar _hexAStar = new MrJack_HexAStar();

	void Awake()
	{
		Button button = GetComponent<Button>();
		if (button != null)
		{
			// Attached once in Awake. The handler itself checks _interactable and the mask.
			button.onClick.AddListener(ChessClick);
		}
	}

	public static MrJack_ChessUnit Find(ChessUnitKind kind)
	{
		// Returns the first board piece of the given kind, or null when no piece has that kind.
		foreach (Transform chess in MrJack_GameDefaultManager._chessTrans)
		{
			MrJack_ChessUnit unit = chess.GetComponent<MrJack_ChessUnit>();
			if (unit.chessUnitKind == kind)
			{
				return unit;
			}
		}
		return null;
	}

	public bool IsRole
	{
		// Relies on the role kinds lying contiguously in ChessUnitKind, from Sherlock_Holmes to
		// Jeremy_Bert.
		get { return chessUnitKind >= ChessUnitKind.Sherlock_Holmes && chessUnitKind <= ChessUnitKind.Jeremy_Bert; }
	}

	static bool Masked
	{
		get { return MrJack_PanelMainUIController.Instance.PanelMask.activeSelf; }
	}

	/// <summary>
	/// 杰克自己走杰克的角色，且上一次目击时没有暴露，才能走出口
	/// </summary>
	public bool JackCanEscape()
	{
		MrJack_GameDefaultManager gdm = MrJack_GameDefaultManager.Instance;
		// All three must hold: this piece is Jack's role, the local player plays Jack, and
		// _lastRoundExposeFlag is false.
		return chessUnitKind == gdm._jackChessUnitKind && gdm._roleKind == RoleKind.Jack && !gdm._lastRoundExposeFlag;
	}

	public void ChessClick()
	{
		MrJack_GameDefaultManager gdm = MrJack_GameDefaultManager.Instance;
		// Clicks are ignored while the mask panel is showing.
		if (!_interactable || Masked)
		{
			return;
		}
		JsonData data = new JsonData();
		// Pending skill targets are checked before the normal action box, so the click picks a
		// target instead of opening actions. Goodley and Gull are excluded from their own targets.
		if (IsRole && gdm.GoodlayCallRole && chessUnitKind != ChessUnitKind.Sergeant_Goodley)
		{
			//古德列召唤的角色
			data["action"] = "goodlay_call_chess";
			data["goodlay_call_chess"] = (int)chessUnitKind;
			NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(data);
			// Searches from the called role toward Goodley's hex within _totalSteps, which
			// UseSkill set to 3. The three step lists are then sent for display.
			_hexAStar.SearchRoute(_standAtMapTransform, gdm._totalSteps, false, false, Find(ChessUnitKind.Sergeant_Goodley)._standAtMapTransform);
			SendLightMessage(_hexAStar._firstSteps, _hexAStar._secondSteps, _hexAStar._thirdSteps);
		}
		else if (IsRole && gdm._gullExchangeRole && chessUnitKind != ChessUnitKind.Sir_William_Gull)
		{
			data["action"] = "gull_exchange";
			data["move_chess"] = (int)chessUnitKind;
			// Only the choice is sent; GullExchangeRole performs the swap itself.
			NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(data);
		}
		else if (IsRole)
		{
			ShowActionBox();
		}
		else
		{
			//被选中的路灯、井盖或警戒线
			foreach (Transform chess in MrJack_GameDefaultManager._chessTrans)
			{
				// All blinking stops before the target hexes for this object are searched.
				chess.GetComponent<MrJack_ChessUnit>().ChessIconStopBlink();
			}
			_hexAStar.SearchObjectTarget(chessUnitKind);
			// Objects send only first-step hexes, so the second and third lists go out as null.
			SendLightMessage(_hexAStar._firstSteps, null, null);
		}
	}

	void SendLightMessage(List<Transform> first, List<Transform> second, List<Transform> third)
	{
		JsonData data = new JsonData();
		data["action"] = "light_goodlay_call";
		data["move_chess"] = (int)chessUnitKind;
		// Hexes are sent as sibling indexes in the map. SyncLight turns them back into transforms
		// with GetChild.
		data["steps"] = Indexes(_hexAStar._reachable);
		data["first_steps"] = Indexes(first);
		data["second_steps"] = Indexes(second);
		data["third_steps"] = Indexes(third);
		NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(data);
	}

	static JsonData Indexes(List<Transform> list)
	{
		if (list == null)
		{
			// A null list stays null in the message rather than becoming an empty array.
			return null;
		}
		JsonData array = new JsonData();
		// Setting the type makes an empty list serialize as [] rather than null.
		array.SetJsonType(JsonType.Array);
		foreach (Transform map in list)
		{
			array.Add(map.GetSiblingIndex());
		}
		return array;
	}

	/// <summary>
	/// 选择移动还是使用技能
	/// </summary>
	void ShowActionBox()
	{
		_turnChess = this;
		MrJack_GameDefaultManager gdm = MrJack_GameDefaultManager.Instance;
		// Any earlier box is destroyed immediately, so the Find calls below never hit the old box
		// and its listeners do not pile up.
		Transform old = MrJack_PanelMainUIController.Instance.PanelPopupWindow.transform.Find("MessageBox");
		if (old != null)
		{
			DestroyImmediate(old.gameObject);
		}
		GameObject box = MrJack_PanelMainUIController.Instance.AddUI(MrJack_PanelMainUIController.UILayer.L_PopupWindow, "MessageBox");
		MrJack_PanelMainUIController.Instance.ShowLayer(MrJack_PanelMainUIController.UILayer.L_PopupWindow);
		box.transform.Find("Text").GetComponent<Text>().text = MrJack_GameMainLogic.ReturnChineseName(chessUnitKind);
		Button move = box.transform.Find("MoveBtn").GetComponent<Button>();
		// Move and skill are greyed out once they have been used this turn.
		move.interactable = !gdm.RoleChessAlreadyMoved;
		move.onClick.AddListener(delegate ()
		{
			CloseActionBox();
			_hexAStar.SearchRoute();
			SendSearchRouteMessage();
		});
		Button skill = box.transform.Find("SkillBtn").GetComponent<Button>();
		skill.interactable = !gdm.RoleSkillAlreadyUsed;
		skill.onClick.AddListener(delegate ()
		{
			CloseActionBox();
			UseSkill();
		});
	}

	static void CloseActionBox()
	{
		Transform box = MrJack_PanelMainUIController.Instance.PanelPopupWindow.transform.Find("MessageBox");
		if (box != null)
		{
			DestroyImmediate(box.gameObject);
		}
		MrJack_PanelMainUIController.Instance.HideLayer(MrJack_PanelMainUIController.UILayer.L_PopupWindow);
	}

	void UseSkill()
	{
		MrJack_GameDefaultManager gdm = MrJack_GameDefaultManager.Instance;
		// Records whether the skill was used before the move.
		gdm._usingSkillFirst = !gdm.RoleChessAlreadyMoved;
		switch (chessUnitKind)
		{
			case ChessUnitKind.John_H_Watson:
				transform.Find("RotateAngle").gameObject.SetActive(true);
				// A large index places the piece last among its siblings, so the rotate control
				// draws above the others.
				transform.SetSiblingIndex(100);
				// Removed and then added, so the handler stays registered once however often the
				// skill is used.
				MrJack_JohnRotateAngle._johnChangeAngle -= MrJack_MapUnit.JohnEndChangeAngle;
				MrJack_JohnRotateAngle._johnChangeAngle += MrJack_MapUnit.JohnEndChangeAngle;
				break;
			case ChessUnitKind.Sir_William_Gull:
				gdm._gullExchangeRole = true;
				BlinkRoles();
				break;
			case ChessUnitKind.Sergeant_Goodley:
				// Sets the step budget that the call searches in ChessClick use.
				gdm._totalSteps = 3;
				gdm.GoodlayCallRole = true;
				BlinkRoles();
				break;
			case ChessUnitKind.John_Smith:
			case ChessUnitKind.Inspector_Lestrade:
			case ChessUnitKind.Jeremy_Bert:
				foreach (Transform chess in MrJack_GameDefaultManager._chessTrans)
				{
					MrJack_ChessUnit unit = chess.GetComponent<MrJack_ChessUnit>();
					ChessUnitKind k = unit.chessUnitKind;
					// John Smith targets every kind up to light6, Jeremy Bert targets the two
					// caps, and Lestrade targets the police boards. Because && binds tighter than
					// ||, the activeSelf test applies only to Lestrade's case.
					if (chessUnitKind == ChessUnitKind.John_Smith && k <= ChessUnitKind.light6
						|| chessUnitKind == ChessUnitKind.Jeremy_Bert && (k == ChessUnitKind.cap0 || k == ChessUnitKind.cap1)
						|| chessUnitKind == ChessUnitKind.Inspector_Lestrade && (k == ChessUnitKind.PoliceBoardA || k == ChessUnitKind.PoliceBoardB) && chess.gameObject.activeSelf)
					{
						unit._interactable = true;
						unit.ChessIconStartBlink();
					}
				}
				break;
			default:
				//夏洛克的技能由服务器发起，史黛西没有主动技能
				gdm.RoleSkillAlreadyUsed = true;
				break;
		}
	}

	void BlinkRoles()
	{
		foreach (Transform chess in MrJack_GameDefaultManager._chessTrans)
		{
			MrJack_ChessUnit unit = chess.GetComponent<MrJack_ChessUnit>();
			if (unit.IsRole && unit != this)
			{
				unit._interactable = true;
				unit.ChessIconStartBlink();
			}
		}
	}

	/// <summary>
	/// 对手的古德列召唤了这个角色
	/// </summary>
	public void ChessClickWithData(JsonData data)
	{
		// Only shows the selection effect; the data is not read.
		transform.Find("select_effect").gameObject.SetActive(true);
	}

	public void ChessIconStartBlink()
	{
		transform.Find("select_effect").gameObject.SetActive(true);
	}

	public void ChessIconStopBlink()
	{
		transform.Find("select_effect").gameObject.SetActive(false);
	}

	public void SyncRoute(RouteForm form, string chessKind)
	{
		// 只有杰克能看到杰克的出口路线
		if (form == RouteForm.jackForm && MrJack_GameDefaultManager.Instance._roleKind != RoleKind.Jack)
		{
			form = RouteForm.defaultForm;
		}
		bool stealthy = chessUnitKind == ChessUnitKind.Miss_Stealthy;
		// Miss_Stealthy searches 4 steps with her extra flag on, and other roles search 3. The
		// Jack flag is passed only with jackForm.
		_hexAStar.SearchRoute(_standAtMapTransform, stealthy ? 4 : 3, stealthy, form == RouteForm.jackForm, null);
		_hexAStar.DrawRoute();
		_selectedChess = this;
	}

	public void SyncLight(List<int> steps, Transform chess)
	{
		MrJack_ChessUnit unit = chess.GetComponent<MrJack_ChessUnit>();
		// Replaced with the hexes from the message, so the drawn set is exactly what the other
		// side sent.
		unit._hexAStar._reachable = new List<Transform>();
		foreach (int i in steps)
		{
			// Each index is a child position under _mapTrans, matching Indexes on the sending
			// side.
			unit._hexAStar._reachable.Add(MrJack_GameDefaultManager._mapTrans.GetChild(i));
		}
		unit._hexAStar.DrawRoute();
		_selectedChess = unit;
	}

	/// <summary>
	/// 古尔和这个角色交换位置
	/// </summary>
	public void GullExchangeRole()
	{
		MrJack_GameDefaultManager gdm = MrJack_GameDefaultManager.Instance;
		MrJack_ChessUnit gull = Find(ChessUnitKind.Sir_William_Gull);
		MrJack_MapUnit mine = _standAtMapTransform.GetComponent<MrJack_MapUnit>();
		MrJack_MapUnit his = gull._standAtMapTransform.GetComponent<MrJack_MapUnit>();
		// Each hex receives the other piece, which swaps their places.
		mine.PutRole(gull);
		his.PutRole(this);
		gdm._gullExchangeRole = false;
		// The swap counts as this turn's move.
		gdm.RoleChessAlreadyMoved = true;
		EndSkill();
		if (MrJack_SoundManager.instance)
		{
			MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.chess_move);
		}
		gdm._mapScript.EndMessageExcute();
	}

	/// <summary>
	/// 技能用完：停止闪烁，只有本回合的角色还能点
	/// </summary>
	public static void EndSkill()
	{
		MrJack_GameDefaultManager gdm = MrJack_GameDefaultManager.Instance;
		foreach (Transform chess in MrJack_GameDefaultManager._chessTrans)
		{
			MrJack_ChessUnit unit = chess.GetComponent<MrJack_ChessUnit>();
			unit.ChessIconStopBlink();
			// Only _turnChess stays clickable. With _turnChess null, every piece becomes
			// non-interactable.
			unit._interactable = unit == _turnChess;
		}
		gdm.GoodlayCallRole = false;
		gdm.RoleSkillAlreadyUsed = true;
	}

	public void SendSearchRouteMessage()
	{
		JsonData data = new JsonData();
		data["action"] = "search_route";
		data["move_chess"] = (int)chessUnitKind;
		// jackForm lets the route search include exits only when JackCanEscape holds.
		data["route_form"] = (int)(JackCanEscape() ? RouteForm.jackForm : RouteForm.defaultForm);
		data["chess_kind"] = "person";
		NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(data);
	}
}
