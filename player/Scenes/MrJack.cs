/*
 * Registers and builds the MrJack scene. RegisterMrJack gives EngineHost the scene builder and
 * prefab factories: the side bars, panels, end-game pieces and three card prefabs per character in
 * JackRoles. BuildMrJack builds the camera, canvas and layered PanelMain, the sound manager, and a
 * 61-tile hex board decoded from JackBoard in cube coordinates. It then places pieces on tiles
 * found by kind and coordinates, linking each piece and its tile both ways through JackPiece. Tile
 * order matters because the tiles' child names and the per-kind lists both follow it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	// Scene "MrJack": UIMain (Camera/Canvas/PanelMain with its nine layers), the board MrJack_Map (map_root_mask/map_root with the
	// hex tiles, the pieces and the route layer; bg_border/RoomInfo) and the sound manager, plus the prefabs MrJack_ResourceManager
	// loads (bars, card lists, panels, cards). Art is blank placeholders.
	public static partial class Scenes
	{
		// The board "基础版伦敦": one string per cube column x = -4..4, tiles by y ascending (child index = map number; this order
		// is the one Watson's beam scan expects). S street, W well, L lamp holder, A building, P cordon holder, E exit.
		public static readonly string[] JackBoard = { "EPSSA", "SSLASW", "SWSSLLS", "ASSWSASP", "ESLSSSLSE", "PSASWLSA", "SSSLSWS", "WASSLS", "ASSPE" };
		// the characters' start tiles (x, y) in the order of the pieces under chess
		public static readonly ChessUnitKind[] JackRoles = { ChessUnitKind.John_H_Watson, ChessUnitKind.Sherlock_Holmes, ChessUnitKind.Sergeant_Goodley,
			ChessUnitKind.John_Smith, ChessUnitKind.Inspector_Lestrade, ChessUnitKind.Miss_Stealthy, ChessUnitKind.Sir_William_Gull, ChessUnitKind.Jeremy_Bert };
		/// <summary>
		/// Flat (x, y) pairs, one per JackRoles entry in the same order; z is derived as -x-y. The
		/// first pair puts John_H_Watson at (-2, 1, 1).
		/// </summary>
		static readonly int[] JackRoleTiles = { -2, 1, 0, 0, 2, -2, 1, -1, -1, 3, 3, -2, -3, -1, 1, 2 };
		/// <summary>
		/// Shared path prefix for the bars and panels registered below.
		/// </summary>
		static readonly string JackUi = "Prefabs/Jack/UIPrefab/";

		static partial void RegisterMrJack()
		{
			EngineHost.RegisterScene("MrJack", BuildMrJack);
			// Both the plain and "_x" paths get the same factory, so the two variants are built
			// alike and both GameObjects are named "Left_bar" or "Right_bar".
			foreach (string x in new[] { "", "_x" })
			{
				EngineHost.RegisterPrefab(JackUi + "Left_bar" + x, JackLeftBar);
				EngineHost.RegisterPrefab(JackUi + "Right_bar" + x, JackRightBar);
			}
			EngineHost.RegisterPrefab(JackUi + "UICardListPanel", JackCardListPanel);
			EngineHost.RegisterPrefab(JackUi + "UIGamePanel", () => CorePath(Go("UIGamePanel"), ""));
			EngineHost.RegisterPrefab(JackUi + "GameOptionsPanel", JackOptionsPanel);
			EngineHost.RegisterPrefab(JackUi + "UIEndGamePanel", () =>
			{
				GameObject go = CorePath(Go("UIEndGamePanel"), "");
				Add<MrJack_UIEndGamePanel>(go);
				CoreButton(go, "ConfirmButton", "确定", null);
				CoreButton(go, "ShareButton", "分享", null);
				return go;
			});
			EngineHost.RegisterPrefab(JackUi + "VSPanel", JackVsPanel);
			EngineHost.RegisterPrefab(JackUi + "MessageBox", () =>
			{
				GameObject go = CorePath(Go("MessageBox"), "");
				CoreText(go, "Text");
				CoreButton(go, "MoveBtn", "移动", null);
				CoreButton(go, "SkillBtn", "技能", null);
				return go;
			});
			EngineHost.RegisterPrefab("Prefabs/Jack/ShowJackObj", () =>
			{
				GameObject go = CorePath(Go("ShowJackObj"), "");
				CoreText(go, "Title/Text");
				return go;
			});
			foreach (string e in new[] { "bg_game_win", "bg_game_lose" })
			{
				// name is copied so each closure keeps its own background name.
				string name = e;
				EngineHost.RegisterPrefab("Prefabs/Jack/EndGamePrefabs/" + name, () =>
				{
					GameObject go = CorePath(Go(name), "");
					Add<Image>(go);
					foreach (string t in new[] { "TextExp", "TextGold", "TextStanding" })
						CoreText(go, "Award/" + t + "/Text");
					return go;
				});
			}
			EngineHost.RegisterPrefab("Prefabs/Jack/EndGamePrefabs/EndText", () => CoreText(Go("EndText"), "").gameObject);
			// Three prefabs are registered per character (innocent card, round card, role card
			// list entry), 24 in all. kind is copied so each factory builds its own character.
			foreach (ChessUnitKind k in JackRoles)
			{
				ChessUnitKind kind = k;
				EngineHost.RegisterPrefab("Prefabs/Jack/InnocentCardPrefabs/" + kind, () =>
				{
					GameObject go = CorePath(Go(kind.ToString()), "");
					Add<MrJack_InnocentCardBack>(CoreButton(go, "back", null, null).gameObject);
					Add<Image>(CorePath(go, "front"));
					return go;
				});
				EngineHost.RegisterPrefab("Prefabs/Jack/RoundCardPrefabs/" + kind, () =>
				{
					GameObject go = CorePath(Go(kind.ToString()), "");
					Add<Image>(go);
					Add<MrJack_CardLongPressScaleTool>(go).chessUnitKind = kind;
					return go;
				});
				EngineHost.RegisterPrefab("Prefabs/Jack/RoleCardListPrefabs/" + kind, () =>
				{
					GameObject go = CorePath(Go(kind.ToString()), "");
					Add<MrJack_RoleCard>(go).chessUnitKind = kind;
					CoreButton(go, "front", null, null);
					CoreButton(go, "back", null, null);
					return go;
				});
			}
		}

		/// <summary>
		/// Sprites come from Resources under the "Jack/" folder by plain name.
		/// </summary>
		static Sprite JackSprite(string name)
		{
			return Resources.Load<Sprite>("Jack/" + name);
		}

		static void BuildMrJack()
		{
			GameObject ui = Go("UIMain");
			Add<Camera>(Path(ui, "Camera"));
			GameObject canvas = CorePath(ui, "Camera/Canvas");
			Add<Canvas>(canvas);
			Add<CanvasScaler>(canvas);
			Add<MrJack_CanvasTool>(canvas);
			Add<VoiceController>(canvas);
			GameObject main = CorePath(canvas, "PanelMain");
			MrJack_PanelMainUIController pmc = Add<MrJack_PanelMainUIController>(main);
			// All nine layers are created, and all except PanelCanoperate and PanelPopupWindow
			// start active.
			foreach (string p in new[] { "PanelBackground", "PanelBottom", "PanelPopupTip", "PanelMask", "PanelCanoperate", "PanelPopupWindow", "PanelTop", "PanelDebug", "PanelToast" })
				CorePath(main, p).SetActive(p != "PanelCanoperate" && p != "PanelPopupWindow");
			GameObject tip = Path(main, "PanelPopupTip");
			CoreButton(tip, "ButtonChat", "聊天", pmc.OnClick_Chat);
			CorePath(tip, "ButtonChat/ImageNotification").SetActive(false);
			HallGiftDlg(CorePath(tip, "ImageGift"));
			// The speak button starts hidden. Its on and off sprites are stored on the controller
			// for swapping.
			pmc._speakBtn = CoreButton(tip, "ButtonSpeak", null, null);
			pmc._speakBtn.gameObject.SetActive(false);
			pmc._sprSpeakOff = JackSprite("speak_off");
			pmc._sprSpeakOn = JackSprite("speak_on");

			GameObject sound = Go("SoundManager");
			MrJack_SoundManager sm = Add<MrJack_SoundManager>(sound);
			sm._music = Ui<AudioSource>(sound, "Music");
			sm._sound = Ui<AudioSource>(sound, "Sound");

			GameObject board = CorePath(Go("MrJack_Map"), "");
			MrJack_Map map = Add<MrJack_Map>(board);
			GameObject root = CorePath(board, "map_root_mask/map_root");
			Add<MrJack_MapScaleControl>(root);
			map._mapRoot = root.transform;
			map._img_exposeStatus0 = JackSprite("expose_status0");
			map._img_exposeStatus1 = JackSprite("expose_status1");
			map._iconJackBlue = JackSprite("icon_jack_blue");
			map._iconJackGreen = JackSprite("icon_jack_green");
			map._iconPoliceBlue = JackSprite("icon_police_blue");
			map._iconPoliceGreen = JackSprite("icon_police_green");
			foreach (string t in new[] { "RoomId", "RoomDetail", "RoomTitle" })
				CoreText(board, "bg_border/RoomInfo/" + t);
			GameObject tiles = CorePath(root, "map");
			GameObject chess = CorePath(root, "chess");
			CorePath(root, "route");

			// the tiles, and the holders that pieces stand on at the start
			var byKind = new System.Collections.Generic.Dictionary<char, System.Collections.Generic.List<MrJack_MapUnit>>();
			// Column c is cube x = c - 4. Its first tile has y = max(-4, -x - 4), and y rises by
			// one per letter. For x = -4 that gives y 0..4; for x = 0, y -4..4; for x = 4, y
			// -4..0.
			for (int c = 0; c < JackBoard.Length; c++)
			{
				int x = c - 4;
				for (int i = 0; i < JackBoard[c].Length; i++)
				{
					int y = Math.Max(-4, -x - 4) + i;
					char k = JackBoard[c][i];
					// The tile's name is the current child count, so tiles are named 0..60 in
					// board order and the name doubles as the map number.
					GameObject tile = CorePath(tiles, tiles.transform.childCount.ToString());
					// The vertical offset (y - z)*30 equals (x + 2y)*30. For example, x = -4, y =
					// 0 sits at (-208, -120).
					tile.transform.localPosition = new Vector3(x * 52, (y - (-x - y)) * 30, 0);
					Add<Image>(tile);
					Add<Button>(tile);
					Add<Image>(CorePath(tile, "highlight_img")).color = new Color(1, 0.7f, 0.7f, 0);
					MrJack_MapUnit unit = Add<MrJack_MapUnit>(tile);
					// The enum value is the letter's index in "SWLAPE": S 0, W 1, L 2, A 3, P 4, E
					// 5. A letter outside that string gives -1.
					unit.mapUnitKind = (MapUnitKind)"SWLAPE".IndexOf(k);
					unit.mapUnitXYZ = new Vector3(x, y, -x - y);
					if (!byKind.ContainsKey(k))
						byKind[k] = new System.Collections.Generic.List<MrJack_MapUnit>();
					byKind[k].Add(unit);
				}
			}
			// Kinds 1-6 go on the first six of the board's eight lamp-holder tiles, in board
			// order; the last two stay empty.
			for (int i = 1; i <= 6; i++)
				JackPiece(chess, (ChessUnitKind)i, byKind['L'][i - 1], false);
			// The two cap pieces stand on the second and fifth of the six wells.
			JackPiece(chess, ChessUnitKind.cap0, byKind['W'][1], false);
			JackPiece(chess, ChessUnitKind.cap1, byKind['W'][4], false);
			for (int i = 0; i < JackRoles.Length; i++)
			{
				Vector3 xyz = new Vector3(JackRoleTiles[2 * i], JackRoleTiles[2 * i + 1], -JackRoleTiles[2 * i] - JackRoleTiles[2 * i + 1]);
				// Searches only street tiles. Each pair in JackRoleTiles must name a street tile;
				// otherwise at is null and JackPiece throws when it reads at.mapUnitXYZ.
				MrJack_MapUnit at = byKind['S'].Find(u => u.mapUnitXYZ == xyz);
				GameObject piece = JackPiece(chess, JackRoles[i], at, true);
				if (JackRoles[i] == ChessUnitKind.John_H_Watson)
				{
					GameObject arrow = CorePath(piece, "Arrow");
					GameObject angles = CorePath(piece, "RotateAngle");
					// Six angle buttons at 30, 90, ..., 330 degrees, each given Watson's arrow.
					// The whole set starts hidden.
					for (int a = 0; a < 6; a++)
					{
						MrJack_JohnRotateAngle r = Add<MrJack_JohnRotateAngle>(CoreButton(angles, "Angle" + (30 + 60 * a), null, null).gameObject);
						r.angle = 30 + 60 * a;
						r.John_H_WastonArrow = arrow;
					}
					angles.SetActive(false);
				}
			}
			// One entry per cordon-holder tile in board order (the board has four). All four get a
			// piece, but the two PoliceBoardEmpty pieces start inactive.
			ChessUnitKind[] boards = { ChessUnitKind.PoliceBoardA, ChessUnitKind.PoliceBoardEmpty, ChessUnitKind.PoliceBoardEmpty, ChessUnitKind.PoliceBoardB };
			for (int i = 0; i < 4; i++)
				JackPiece(chess, boards[i], byKind['P'][i], false).SetActive(boards[i] != ChessUnitKind.PoliceBoardEmpty);
		}

		/// <summary>
		/// Creates a piece under chess, copies the tile's coordinates, transform and position, and
		/// links the tile back. Characters (role = true) go into _standOnRole, while other pieces
		/// go into _putOnObject, so a tile can hold one of each.
		/// </summary>
		static GameObject JackPiece(GameObject chess, ChessUnitKind kind, MrJack_MapUnit at, bool role)
		{
			GameObject go = CorePath(Go(kind.ToString(), chess), "");
			Add<Image>(go);
			Add<Button>(go);
			CorePath(go, "select_effect").SetActive(false);
			MrJack_ChessUnit unit = Add<MrJack_ChessUnit>(go);
			unit.chessUnitKind = kind;
			unit._grayIcon = JackSprite("gray_" + kind);
			unit.chessUnitXYZ = at.mapUnitXYZ;
			unit._standAtMapTransform = at.transform;
			go.transform.localPosition = at.transform.localPosition;
			if (role)
				at._standOnRole = go;
			else
				at._putOnObject = go;
			return go;
		}

		/// <summary>
		/// Shared body of both side bars. The user argument is the child prefix (UserInfoLeft or
		/// UserInfoRight), and the speak icon starts hidden.
		/// </summary>
		static GameObject JackBar(string name, string user)
		{
			GameObject bar = CorePath(Go(name), "");
			Add<AsyncImageDownload>(bar);
			CoreButton(bar, user, null, null);
			CoreText(bar, user + "/nickname/RivalNameTxt");
			Add<Image>(CorePath(bar, user + "/avatar/image"));
			Add<Image>(CorePath(bar, user + "/avatar/speak")).gameObject.SetActive(false);
			Add<Image>(CorePath(bar, user + "/avatar/role"));
			return bar;
		}

		static GameObject JackLeftBar()
		{
			GameObject bar = JackBar("Left_bar", "UserInfoLeft");
			Add<Image>(CorePath(bar, "ExposeFlag/ExposeStatus"));
			// One suspect entry per character, named by its kind, each with a long-press tool that
			// knows its kind.
			foreach (ChessUnitKind kind in JackRoles)
			{
				GameObject s = CorePath(bar, "Suspect/SuspectList/" + kind);
				Add<Image>(s);
				Add<MrJack_CardLongPressScaleTool>(s).chessUnitKind = kind;
			}
			CorePath(bar, "JackCard/JackRole");
			return bar;
		}

		static GameObject JackRightBar()
		{
			GameObject bar = JackBar("Right_bar", "UserInfoRight");
			CoreText(bar, "Timerbg/Timer/Text");
			Path(bar, "Timerbg/Timer").SetActive(false);
			// The end-round and undo buttons start non-interactable, and the timer starts hidden.
			CoreButton(bar, "EndRoundBtn", "回合结束", null).interactable = false;
			CoreButton(bar, "CancelBtn", "撤销", null).interactable = false;
			CoreButton(bar, "SettingBtn", "设置", null);
			CoreText(bar, "RoundDetail/OddRoundTitle/Text", "第一天");
			CoreText(bar, "RoundDetail/EvenRoundTitle/Text", "第二天");
			for (int i = 0; i < 8; i++)
			{
				Add<Image>(CorePath(bar, "RoundDetail/Round/" + i));
				// Round-card backgrounds form two rows of four, 80 apart across and 110 down; i =
				// 5 sits at (80, -110).
				CorePath(bar, "RoundDetail/RoundCard_bg/" + i).transform.localPosition = new Vector3(i % 4 * 80, i / 4 * -110, 0);
			}
			CorePath(bar, "RoundDetail/RoundCard");
			return bar;
		}

		static GameObject JackCardListPanel()
		{
			GameObject go = CorePath(Go("UICardListPanel"), "");
			MrJack_UICardListController clc = Add<MrJack_UICardListController>(go);
			clc._roleCardList = CorePath(go, "RoleCardList");
			// Both card lists start 950 below the panel centre, and both show/hide buttons start
			// hidden.
			clc._roleCardList.transform.localPosition = new Vector3(0, -950, 0);
			clc._roleCardListScript = Add<MrJack_RoleCardList>(clc._roleCardList);
			CoreText(clc._roleCardList, "Title");
			CorePath(clc._roleCardList, "CardList");
			clc._innocentCardList = CorePath(go, "InnocentCardList");
			clc._innocentCardList.transform.localPosition = new Vector3(0, -950, 0);
			clc._innocentCardListScript = Add<MrJack_InnocentCardList>(clc._innocentCardList);
			CoreText(clc._innocentCardList, "Title");
			Add<CanvasGroup>(CorePath(clc._innocentCardList, "CardList"));
			clc._hideRoleCardListBtn = CoreButton(go, "HideRoleCardListBtn", "收起", null);
			clc._showRoleCardListBtn = CoreButton(go, "ShowRoleCardListBtn", "展开", null);
			clc._hideRoleCardListBtn.gameObject.SetActive(false);
			clc._showRoleCardListBtn.gameObject.SetActive(false);
			return go;
		}

		static GameObject JackOptionsPanel()
		{
			GameObject go = CorePath(Go("GameOptionsPanel"), "");
			MrJack_UIOptionsPanelController opc = Add<MrJack_UIOptionsPanelController>(go);
			Set(opc, "_backBtn", CoreButton(go, "BackBtn", "返回", null));
			foreach (string b in new[] { "_musicBtn", "_soundBtn" })
			{
				// The child name is the field name without its leading underscore ("_musicBtn"
				// becomes "musicBtn"), and the button is then handed to Set with the full field
				// name.
				Button button = CoreButton(go, b.Substring(1), null, null);
				Mr_Jack.ToggleButtonController t = Add<Mr_Jack.ToggleButtonController>(button.gameObject);
				t._onImage = JackSprite("toggle_on");
				t._offImage = JackSprite("toggle_off");
				Set(opc, b, button);
			}
			return go;
		}

		static GameObject JackVsPanel()
		{
			GameObject go = CorePath(Go("VSPanel"), "");
			go.GetComponent<RectTransform>().sizeDelta = new Vector2(1334, 750);
			MrJack_VSPanelController vs = Add<MrJack_VSPanelController>(go);
			// side builds both child and field names, such as "leftPlayerPanel" and
			// "_leftAvatarImage", so renaming a controller field means changing these strings too.
			foreach (string side in new[] { "left", "right" })
			{
				GameObject panel = CorePath(go, side + "PlayerPanel");
				panel.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 300);
				Image avatar = Add<Image>(CorePath(panel, "Avatar"));
				Add<AsyncImageDownload>(avatar.gameObject);
				Text name = CoreText(panel, "NickName");
				Set(vs, "_" + side + "AvatarImage", avatar);
				Set(vs, "_" + side + "NickName", name);
				Set(vs, "_" + side + "PlayerPanel", panel.transform);
			}
			vs._vsPanel = CorePath(go, "VS").transform;
			return go;
		}
	}
}
