using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	// Scene "Carcassonne": the board (TileRoot with CCS_TilesMgr, the start tile Tile3, Background), the camera and the
	// Canvas dialogs, with the prefabs that CCS_TilesMgr is wired to (24 tile kinds, the back tile, flags, borders).
	// Art is blank placeholders.
	public static partial class Scenes
	{
		static readonly string[] CcsFlagColors = { "Blue", "Purple", "Red", "Yellow", "Green" };

		static partial void RegisterCarcassonne()
		{
			EngineHost.RegisterScene("Carcassonne", BuildCarcassonne);
			for (int i = 0; i < 24; i++)
			{
				// This is a per-iteration copy, so each lambda keeps its own tile number rather
				// than the shared loop variable.
				int id = i;
				EngineHost.RegisterPrefab("Carcassonne/Tile" + id, () => CcsSprite("Tile" + id).AddComponent<CCS_TileController>().gameObject);
				EngineHost.RegisterPrefab("Carcassonne/ImageTile" + id, () => Build.Add<Image>(Build.Go("ImageTile" + id)).gameObject);
			}
			EngineHost.RegisterPrefab("Carcassonne/BackTile", () => CcsSprite("BackTile").AddComponent<CCS_BackTileController>().gameObject);
			foreach (string color in CcsFlagColors)
			{
				string c = color;
				EngineHost.RegisterPrefab("Carcassonne/Flag" + c, () => CcsSprite("Flag" + c));
			}
			EngineHost.RegisterPrefab("Carcassonne/FlagBorder", () => CcsSprite("FlagBorder"));
			EngineHost.RegisterPrefab("Carcassonne/Circle", () => CcsSprite("Circle"));
			EngineHost.RegisterPrefab("Carcassonne/CompleteTileBorder", () => CcsSprite("CompleteTileBorder"));
		}

		static GameObject CcsSprite(string name)
		{
			GameObject go = Build.Go(name);
			Build.Add<SpriteRenderer>(go);
			return go;
		}

		static GameObject CcsPrefab(string path)
		{
			return Resources.Load<GameObject>("Carcassonne/" + path);
		}

		static void BuildCarcassonne()
		{
			GameObject cam = Build.Go("Main Camera");
			Build.Add<Camera>(cam).orthographicSize = 5;
			Build.Add<CCS_CameraController>(cam);

			GameObject canvas = CoreCanvas();
			Build.Add<VoiceController>(canvas);
			CcsGameTop(canvas);
			CcsGameBottom(canvas);
			CcsGameEnd(canvas);
			GameObject gain = CorePath(canvas, "GainScore");
			CCS_GainScoreDlg gainDlg = Build.Add<CCS_GainScoreDlg>(gain);
			Build.Add<CanvasGroup>(gain);
			Build.Add<Image>(CorePath(gain, "ImageFlag"));
			CoreText(gain, "TextScore");
			gainDlg.spriteFlag = CcsSprites("Flag", CcsFlagColors);
			// The waiting text, the start-failure dialog and the hint all start hidden.
			CoreText(canvas, "WaitingForOthers", "等待其他玩家...").gameObject.SetActive(false);
			CorePath(canvas, "StartGameFailDlg").SetActive(false);
			GameObject hint = CorePath(canvas, "HintBG");
			CoreText(hint, "Text");
			hint.SetActive(false);
			CcsTileLibrary(canvas);
			CoreChat(canvas);
			// replay controls, active while a bought record is loaded: the Switch's completeAction finds the ReplayDlg and starts it
			ReplayDlg rd = Build.Replay(canvas, NetManager.Instance().userData.replayNetMsgList.Count > 0);
			Build.Button(rd.gameObject, "Restart", rd.OnClick_Restart);

			GameObject root = Build.Go("TileRoot");
			CCS_TilesMgr mgr = root.AddComponent<CCS_TilesMgr>();
			// Slots 0..23 hold the tile kinds and slot 24 holds the back tile, so this array is
			// one longer than imageTiles.
			GameObject[] tiles = new GameObject[25];
			GameObject[] imageTiles = new GameObject[24];
			for (int i = 0; i < 24; i++)
			{
				tiles[i] = CcsPrefab("Tile" + i);
				imageTiles[i] = CcsPrefab("ImageTile" + i);
			}
			tiles[24] = CcsPrefab("BackTile");
			mgr.tiles = tiles;
			mgr.imageTiles_Prefab = imageTiles;
			// Flags, flag sprites and complete-border sprites all follow the CcsFlagColors order,
			// so one index means the same colour in each.
			mgr.flag_Prefab = System.Array.ConvertAll(CcsFlagColors, c => CcsPrefab("Flag" + c));
			mgr.flagBorder_Prefab = CcsPrefab("FlagBorder");
			mgr.circle_Prefab = CcsPrefab("Circle");
			mgr.completeTileBorder_Prefab = CcsPrefab("CompleteTileBorder");
			mgr.sprCompleteBorders = CcsSprites("CompleteBorder", CcsFlagColors);
			// These are five last-step borders, parented under TileRoot and hidden until used.
			mgr.lastStep_borders = new GameObject[5];
			for (int i = 0; i < 5; i++)
			{
				mgr.lastStep_borders[i] = CcsSprite("LastStepBorder" + i);
				mgr.lastStep_borders[i].transform.SetParent(root.transform, false);
				mgr.lastStep_borders[i].SetActive(false);
			}
			// The start tile is built directly with the same parts as the Tile3 prefab and placed
			// under TileRoot.
			CcsSprite("Tile3").AddComponent<CCS_TileController>().transform.SetParent(root.transform, false);
			Build.Go("Background", root);
			// This link is made last because TileRoot is built after the canvas. It needs
			// TileLibrary to be a direct child of the canvas.
			canvas.transform.Find("TileLibrary").GetComponent<CCS_GameTileLibraryDlg>().tileRoot = root.transform;
		}

		static Sprite[] CcsSprites(string name, string[] colors)
		{
			return System.Array.ConvertAll(colors, c => Resources.Load<Sprite>("Carcassonne/" + name + c));
		}

		static void CcsGameTop(GameObject canvas)
		{
			GameObject top = CorePath(canvas, "GameTop");
			Build.Add<CCS_GameTopDlg>(top);
			// Only Player0 is built, under a grid layout. Its score, flag count and status images
			// start at 0, 7 and hidden.
			Build.Add<GridLayoutGroup>(CorePath(top, "ImageBg/Player"));
			GameObject item = CorePath(top, "ImageBg/Player/Player0");
			Build.Add<Image>(item);
			CoreText(item, "TextName");
			CoreText(item, "TextScore", "0");
			CoreText(item, "TextFlag", "7");
			foreach (string image in new[] { "ImageAct", "ImageOffline", "ImageTrumpet" })
				Build.Add<Image>(CorePath(item, image)).gameObject.SetActive(false);
		}

		static void CcsGameBottom(GameObject canvas)
		{
			GameObject bottom = CorePath(canvas, "GameBottom");
			CCS_GameBottomDlg dlg = Build.Add<CCS_GameBottomDlg>(bottom);
			// Build.Set assigns by field name, so these strings must match the field names in
			// CCS_GameBottomDlg.
			Build.Set(dlg, "sprSpeakOff", Resources.Load<Sprite>("Carcassonne/SpeakOff"));
			Build.Set(dlg, "sprSpeakOn", Resources.Load<Sprite>("Carcassonne/SpeakOn"));
			CoreText(bottom, "TextCountDown", "0s");
			CoreText(bottom, "FlagLeftCount", "7/7");
			CoreText(bottom, "TileLeftCount", "71");
			CorePath(bottom, "ImageTile");
			CoreButton(bottom, "ButtonOK", "确定", dlg.OnClick_OK);
			CoreButton(bottom, "ButtonCancel", "取消", dlg.OnClick_Cancel);
			CoreButton(bottom, "ButtonVoice", null, dlg.OnClick_Speak);
			CoreButton(bottom, "ButtonChat", "聊天", dlg.OnClick_Chat);
			Build.Add<Image>(CorePath(bottom, "ButtonChat/ImageNotification")).gameObject.SetActive(false);
			CoreButton(bottom, "ButtonTileLibrary", "图块库", dlg.OnClick_TileLibrary);
		}

		static void CcsGameEnd(GameObject canvas)
		{
			GameObject end = CorePath(canvas, "GameEnd");
			CCS_GameEndDlg dlg = Build.Add<CCS_GameEndDlg>(end);
			GameObject rows = CorePath(end, "Scores");
			Build.Add<ContentSizeFitter>(rows);
			// playerScore0 is built once, hidden, and handed to the dialog as its row.
			GameObject row = CorePath(rows, "playerScore0");
			Build.Add<AsyncImageDownload>(row);
			Build.Add<Image>(CorePath(row, "ImageFrame")).gameObject.SetActive(false);
			Build.Add<Image>(CorePath(row, "ImageCup")).gameObject.SetActive(false);
			GameObject rank = CorePath(row, "ImageRank");
			Build.Add<Image>(rank);
			CoreText(rank, "Text");
			rank.SetActive(false);
			CoreText(row, "TextName");
			CoreText(row, "TextScore");
			Build.Add<Image>(CorePath(row, "ImageScoreHead"));
			row.SetActive(false);
			Build.Set(dlg, "playerScore0", row);
			// The award texts are passed in the order Exp, Gold, Standing.
			Build.Set(dlg, "textAwards", new[] { CoreText(end, "Awards/TextExp"), CoreText(end, "Awards/TextGold"), CoreText(end, "Awards/TextStanding") });
			CoreButton(end, "ButtonReturn", "返回", dlg.OnClick_Return);
			CoreButton(end, "ButtonShare", "分享", dlg.OnClick_Share);
			end.SetActive(false);
		}

		static void CcsTileLibrary(GameObject canvas)
		{
			GameObject lib = CorePath(canvas, "TileLibrary");
			CCS_GameTileLibraryDlg dlg = Build.Add<CCS_GameTileLibraryDlg>(lib);
			CoreText(lib, "ImageTop/Number");
			GameObject content = CorePath(lib, "CardContent");
			Build.Set(dlg, "cardContent", Build.Add<GridLayoutGroup>(content));
			for (int i = 0; i < 24; i++)
			{
				// The names run "CardInfo (0)".."CardInfo (23)", one for each tile kind.
				GameObject info = CorePath(content, "CardInfo (" + i + ")");
				CoreText(info, "Text");
				Build.Add<Image>(CorePath(info, "Image"));
			}
			CoreButton(lib, "ButtonReturn", "返回", dlg.OnClick_Return);
			lib.SetActive(false);
		}
	}
}
