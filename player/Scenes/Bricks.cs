using System.Collections.Generic;
using Bricks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	// Scene "Bricks": "Root" with Bricks.GameControl and the objects it reads from its fields; the prefabs it instantiates
	// (homes, trays, centre, players, 3D and UI bricks) and the sprite holders it loads from Resources.
	static partial class Scenes
	{
		static partial void RegisterBricks()
		{
			EngineHost.RegisterScene("Bricks", BuildBricks);
			// These are sprite holders black0..black9 and red0..red9, each registered under its
			// own Resources path.
			for (int i = 0; i < 10; i++)
			{
				BricksSpriteHolder("Prefabs/Bricks/black" + i);
				BricksSpriteHolder("Prefabs/Bricks/red" + i);
			}
			foreach (string name in new[] { "whiteX", "bg_box", "btn_speaking", "btn_speak" })
				BricksSpriteHolder("Prefabs/Bricks/" + name);
			for (int c = 0; c < 5; c++)
			{
				// A for-loop variable is shared by every lambda made in the loop. Without this
				// copy, every prefab would see c after the loop ends, which is 5.
				int color = c;
				EngineHost.RegisterPrefab("Bricks/Brake" + c, () =>
				{
					GameObject go = Go("Brake" + color);
					// A brick's player takes sound0 and sound1. The scene's Audio object takes
					// sound0..sound8.
					Add<BrakeControl>(go).audioPlayer = BricksAudio(go, 2);
					return go;
				});
				EngineHost.RegisterPrefab("Bricks/UIBrake" + c, () =>
				{
					GameObject go = Go("UIBrake" + color);
					Add<Image>(go);
					Add<UIBrakeControl>(go).color = color;
					// The "Placed" child starts inactive.
					Go("Placed", go, false);
					return go;
				});
			}
			EngineHost.RegisterPrefab("Bricks/Home", () =>
			{
				GameObject go = Go("Home");
				Add<HomeControl>(go);
				// The slot counts are 15 lines, 25 wall places and 7 floor places.
				BricksSlots(Go("Lines", go), "Line", 15);
				BricksSlots(Go("Wall", go), "Wall", 25);
				BricksSlots(Go("Floor", go), "Floor", 7);
				return go;
			});
			EngineHost.RegisterPrefab("Bricks/Player", () =>
			{
				GameObject go = Go("Player");
				Add<Animator>(go);
				Add<PlayerControl>(go);
				return go;
			});
			EngineHost.RegisterPrefab("Bricks/Dish", () =>
			{
				GameObject go = Go("Dish");
				Add<DishControl>(go);
				BricksSlots(Go("Slots", go), "Slot", 4);
				return go;
			});
			EngineHost.RegisterPrefab("Bricks/DeskDish", () =>
			{
				GameObject go = Go("DeskDish");
				Add<DishControl>(go);
				Path(go, "Inner/Brakes");
				return go;
			});
			EngineHost.RegisterPrefab("Bricks/Score", () =>
			{
				GameObject go = Go("Score");
				Add<Text>(go);
				return go;
			});
			EngineHost.RegisterPrefab("Bricks/Star", () =>
			{
				GameObject go = Go("Star");
				Add<Duel_Frame_Anim>(go);
				return go;
			});
		}

		static void BricksSpriteHolder(string path)
		{
			EngineHost.RegisterPrefab(path, () =>
			{
				// The object is named after the last path segment, so "Prefabs/Bricks/red3" gives
				// "red3".
				GameObject go = Go(path.Substring(path.LastIndexOf('/') + 1));
				Add<SpriteRenderer>(go).sprite = Resources.Load<Sprite>(path);
				return go;
			});
		}

		static void BricksSlots(GameObject parent, string name, int count)
		{
			for (int i = 0; i < count; i++)
				Go(name + i, parent).transform.localPosition = new Vector3(i * 0.3f, 0f, 0f);
		}

		static AlvaraAudioPlayer BricksAudio(GameObject go, int count)
		{
			AlvaraAudioPlayer player = Add<AlvaraAudioPlayer>(go);
			player.sounds = new AudioClip[count];
			for (int i = 0; i < count; i++)
				player.sounds[i] = Resources.Load<AudioClip>("Sounds/Bricks/sound" + i);
			return player;
		}

		static List<GameObject> BricksPoints(GameObject parent, string name, int count, Vector3 step)
		{
			List<GameObject> list = new List<GameObject>();
			for (int i = 0; i < count; i++)
			{
				GameObject go = Go(name + i, parent);
				// The multiplier is i + 1, so the first point is one step from the origin, not at
				// it. With step (1,5,-5), WatchPoint0 is at (1,5,-5) and WatchPoint2 at
				// (3,15,-15).
				go.transform.position = step * (i + 1);
				list.Add(go);
			}
			return list;
		}

		static void BuildBricks()
		{
			// The mode is read once, at build time. It decides below whether the replay controls
			// start active.
			GameMode mode = GameSettingControl.Instance().mode;
			GameObject camera = Go("Main Camera");
			Camera cam = Add<Camera>(camera);
			camera.transform.position = new Vector3(0f, 10f, -10f);

			GameObject root = Go("Root");
			GameObject world = Go("World", root);
			GameControl gc = Add<GameControl>(root);
			gc.MainCamera = cam;
			gc.cloud = Go("Cloud", world);
			gc.starlayer = Go("StarLayer", world);
			gc.Prefab_star = Resources.Load<GameObject>("Bricks/Star");
			gc.defaultWatchPoint = Go("DefaultWatchPoint", world).transform;
			// The default watch point is the camera's starting position (0,10,-10).
			gc.defaultWatchPoint.position = camera.transform.position;
			gc.homeWatchPoints = BricksPoints(Go("HomeWatchPoints", world), "WatchPoint", 7, new Vector3(1f, 5f, -5f));
			gc.homePositions = BricksPoints(Go("HomePositions", world), "HomePosition", 7, new Vector3(2f, 0f, 0f));
			gc.playerPositions = BricksPoints(Go("PlayerPositions", world), "PlayerPosition", 7, new Vector3(2f, 0f, 1f));
			gc.aims = BricksPoints(Go("Aims", world), "Aim", 7, new Vector3(2f, 0f, 0.5f));
			gc.dishPositions = BricksPoints(Go("DishPositions", world), "DishPosition", 18, new Vector3(0.5f, 0f, 3f));
			gc.nextStartFlag = Go("NextStartFlag", world);
			gc.watchPosition = Go("WatchPosition", world);
			// Both arrays are indexed by colour 0..4. Their paths match the "Bricks/Brake" + c and
			// "Bricks/UIBrake" + c prefabs registered above.
			gc.Prefab_Brakes = new GameObject[5];
			gc.Prefab_UIBrakes = new GameObject[5];
			for (int c = 0; c < 5; c++)
			{
				gc.Prefab_Brakes[c] = Resources.Load<GameObject>("Bricks/Brake" + c);
				gc.Prefab_UIBrakes[c] = Resources.Load<GameObject>("Bricks/UIBrake" + c);
			}
			gc.Prefab_home = Resources.Load<GameObject>("Bricks/Home");
			gc.Prefab_player = Resources.Load<GameObject>("Bricks/Player");
			gc.Prefab_dish = Resources.Load<GameObject>("Bricks/Dish");
			gc.Prefab_deskDish = Resources.Load<GameObject>("Bricks/DeskDish");
			gc.Prefab_Score = Resources.Load<GameObject>("Bricks/Score");
			gc.audioPlayer = BricksAudio(Go("Audio", root), 9);

			GameObject canvas = Path(root, "UILayer/Canvas");
			Add<Canvas>(canvas);
			gc.rtmpControl = Add<VoiceController>(canvas);
			gc.layer_activeShow = Go("ActiveShow", canvas);
			// The touch layer starts inactive. Its three trigger entries route pointer-down, drag
			// and click to GameControl.
			gc.layer_touch = Go("TouchLayer", canvas, false);
			EventTrigger trigger = Add<EventTrigger>(gc.layer_touch);
			BricksTrigger(trigger, EventTriggerType.PointerDown, gc.Touch_Down);
			BricksTrigger(trigger, EventTriggerType.Drag, gc.Touch_Drag);
			BricksTrigger(trigger, EventTriggerType.PointerClick, gc.Touch_Click);

			// homes' outside information and players' names
			gc.homeInfos = new List<GameObject>();
			gc.playersName = new List<GameObject>();
			for (int i = 0; i < 4; i++)
			{
				GameObject info = Go("HomeInfo" + i, canvas);
				// The infos are 150 apart along x, at 100, 250, 400 and 550.
				info.transform.position = new Vector3(100f + 150f * i, 100f, 0f);
				Ui<Image>(info, "Bg");
				Go("Head", info);
				Go("Score", info);
				GameObject turn = Go("Turn", info, false);
				Ui<Image>(turn, "Fill");
				Ui<Text>(turn, "Seconds");
				InfoControl ic = Add<InfoControl>(info);
				ic.num = Ui<Image>(info, "Head/Num");
				ic.headIcon = Ui<CircleImage>(info, "Head/Icon");
				Add<AsyncImageDownload>(ic.headIcon.gameObject);
				ic.score1 = Ui<Image>(info, "Score/Score1").gameObject;
				ic.score2 = Ui<Image>(info, "Score/Score2").gameObject;
				ic.score3 = Ui<Image>(info, "Score/Score3").gameObject;
				gc.homeInfos.Add(info);

				GameObject name = Go("PlayerName" + i, canvas);
				GameObject bg = Go("Bg", name);
				Add<Image>(bg);
				Go("Offline", bg, false);
				Go("Speaking", bg, false);
				Ui<Text>(name, "Name");
				Add<InfoControl>(name);
				gc.playersName.Add(name);
			}

			// the choose panel
			gc.panel_choose = Go("PanelChoose", canvas, false);
			gc.view_showDish = Go("ShowDish", gc.panel_choose, false);
			GameObject dishSlots = Go("Slots", gc.view_showDish);
			// The dish view has five slots, Slot0..Slot4, each with a hidden badge.
			for (int i = 0; i < 5; i++)
			{
				GameObject slot = Go("Slot" + i, dishSlots);
				Go("Brake", slot);
				GameObject badge = Go("Badge", slot, false);
				Ui<Image>(badge, "Low");
				Ui<Image>(badge, "High");
			}
			gc.view_showBoard = Go("ShowBoard", gc.panel_choose, false);
			gc.view_showBoard_Choosed = Go("Choosed", gc.view_showBoard);
			BricksSlots(gc.view_showBoard_Choosed, "Slot", 6);
			gc.view_showBoard_Lines = new List<GameObject>();
			for (int i = 0; i < 5; i++)
			{
				GameObject line = Go("Line" + i, gc.view_showBoard);
				Add<UIPlaceControl>(line).line = i;
				// Line i gets i + 1 cells, so Line0 has one cell and Line4 has five.
				for (int k = 0; k <= i; k++)
					Ui<Image>(line, "Cell" + k);
				gc.view_showBoard_Lines.Add(line);
			}
			gc.choosedNum = Go("ChoosedNum", gc.view_showBoard, false);
			Ui<Image>(gc.choosedNum, "Num");
			Button sure = Button(gc.view_showBoard, "ButtonSure", gc.Btn_click_sure);
			sure.interactable = false;        // enabled once a line is chosen
			gc.btn_submit = sure.gameObject;
			Button(gc.view_showBoard, "ButtonWaste", gc.Btn_waste_click);
			Button(gc.panel_choose, "ButtonCancel", gc.Btn_click_cancel);

			// buttons of the table
			gc.btn_speak = Button(canvas, "ButtonSpeak", gc.Btn_begSpeak_click).gameObject;
			gc.btn_chat = Button(canvas, "ButtonChat", gc.OnClick_Chat).gameObject;
			Go("ImageNotification", gc.btn_chat, false);
			gc.btn_exit = Button(canvas, "ButtonExit", gc.Btn_exit).gameObject;
			gc.view_sendGift = CorePath(canvas, "SendGift");
			HallGiftDlg(gc.view_sendGift);
			CoreChat(canvas);

			// the game-over panel
			gc.panel_gameOver = Go("PanelGameOver", canvas, false);
			gc.text_winner = Ui<Text>(gc.panel_gameOver, "Winner");
			gc.text_useRound = Ui<Text>(gc.panel_gameOver, "UseRound");
			gc.text_useTime = Ui<Text>(gc.panel_gameOver, "UseTime");
			gc.text_exp = Ui<Text>(gc.panel_gameOver, "Exp");
			gc.text_gold = Ui<Text>(gc.panel_gameOver, "Gold");
			gc.text_forth = Ui<Text>(gc.panel_gameOver, "Standing");
			gc.playerInfos = new List<GameObject>();
			for (int i = 0; i < 4; i++)
			{
				GameObject p = Go("PlayerInfo" + i, gc.panel_gameOver);
				Go("Bg", p);
				Add<AsyncImageDownload>(Ui<Image>(p, "Icon").gameObject);
				Ui<Text>(p, "Name");
				Ui<Text>(p, "Score");
				gc.playerInfos.Add(p);
			}
			Button(gc.panel_gameOver, "ButtonRestart", gc.Btn_click_Restart);
			Button(gc.panel_gameOver, "ButtonShare", gc.Btn_share_click);
			Button(gc.panel_gameOver, "ButtonExit", gc.Btn_exit);

			// the guide: stage 0 (hints 0 with 2 texts, 1, 2 with 3 parts) and stage 1 (hints 0 with 2 texts, 1 with 2 parts)
			gc.guideView = Go("Guide", canvas, false);
			GameObject stage0 = Go("Stage0", gc.guideView, false);
			GameObject hint00 = Go("Hint0", stage0, false);
			Go("Text0", hint00);
			Go("Text1", hint00);
			Go("Hint1", stage0, false);
			GameObject hint02 = Go("Hint2", stage0, false);
			Go("Part0", hint02);
			Go("Part1", hint02);
			Go("Part2", hint02, false);
			GameObject stage1 = Go("Stage1", gc.guideView, false);
			GameObject hint10 = Go("Hint0", stage1, false);
			Go("Text0", hint10);
			Go("Text1", hint10);
			GameObject hint11 = Go("Hint1", stage1, false);
			Go("Part0", hint11);
			Go("Part1", hint11);
			Button(gc.guideView, "ButtonContinue", gc.Btn_guideContinue_click);

			gc.replayDlg = Replay(canvas, mode == GameMode.History);      // History only: ReplayDlg runs from its Start
		}

		static void BricksTrigger(EventTrigger trigger, EventTriggerType type, UnityEngine.Events.UnityAction<BaseEventData> action)
		{
			// Each event type gets its own entry holding one listener.
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = type;
			entry.callback.AddListener(action);
			trigger.triggers.Add(entry);
		}
	}
}
