/*
 * Builds the Stones game scene in code and registers its prefabs. RegisterStones adds two
 * highlight sprite holders and prefabs for one card, one noble and six stone colours. BuildStones
 * creates the camera and canvas, then fills StonesGame's public fields with the objects and
 * prefabs it uses. These include the 26 board slots, four player views, the stone-count rows, the
 * game-over panel and the replay dialog. Buttons are bound straight to StonesGame's methods.
 */
using System.Collections.Generic;
using Stones;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	// Scene "Stones": "Canvas/Root" with Stones.StonesGame and the objects it reads from its fields; the prefabs of the
	// cards, nobles and stones, and the card highlight sprite holders.
	static partial class Scenes
	{
		/// <summary>
		/// Registers the scene, two card highlight sprite holders, and the card, noble and six
		/// stone prefabs.
		/// </summary>
		static partial void RegisterStones()
		{
			EngineHost.RegisterScene("Stones", BuildStones);
			foreach (string name in new[] { "bg_enableCard", "bg_enableCard2" })
				BricksSpriteHolder("Prefabs/Stones/Image/" + name);
			// A card prefab: Card on an Image root, with Bg, Score, Color, Cost and Level children
			// and a Highlight child with its own Image.
			EngineHost.RegisterPrefab("Stones/Card", () =>
			{
				GameObject go = Go("Card");
				Add<Image>(go);
				Add<Card>(go);
				Ui<Image>(go, "Bg");
				Ui<Text>(go, "Score");
				Ui<Image>(go, "Color");
				Ui<Text>(go, "Cost");
				Ui<Text>(go, "Level");
				Add<Image>(Go("Highlight", go, false));
				return go;
			});
			EngineHost.RegisterPrefab("Stones/Noble", () =>
			{
				GameObject go = Go("Noble");
				Add<Image>(go);
				Add<Noble>(go);
				Ui<Text>(go, "Text");
				return go;
			});
			for (int c = 0; c < 6; c++)
			{
				// A copy of the loop index is captured, because a for loop's variable is shared.
				// Without the copy, every one of the six lambdas would read 6 when invoked after
				// the loop, instead of 0 to 5.
				int color = c;
				EngineHost.RegisterPrefab("Stones/Stone" + c, () =>
				{
					GameObject go = Go("Stone" + color);
					Add<Image>(go);
					Add<Stone>(go).color = color;
					return go;
				});
			}
		}

		/// <summary>
		/// Builds the scene and fills StonesGame's fields; mode is read first because the replay
		/// dialog at the end depends on it.
		/// </summary>
		static void BuildStones()
		{
			GameMode mode = GameRuleSetting.instance().mode;
			GameObject camera = Go("Main Camera");
			Camera cam = Add<Camera>(camera);
			GameObject canvas = Go("Canvas");
			Add<Canvas>(canvas);
			VoiceController voice = Add<VoiceController>(canvas);
			GameObject root = Go("Root", canvas);
			StonesGame sg = Add<StonesGame>(root);
			sg.MainCamera = cam;
			sg.rtmpControl = voice;
			sg.layer_activeShow = Go("ActiveShow", root);
			sg.layer_touch = Go("TouchLayer", root, false);

			sg.cardGroup = Go("CardGroup", root);
			// There are 26 slots. Slots 0 to 2 (decks) sit at x -300 and y 200, 50, -100. Slots 3
			// to 14 (shown cards) fill rows of four: slot 8 gives 5%4=1, so x=-30, and 5/4=1, so
			// y=50. Slots 15 to 20 (stone piles) run at y -250 from x -300 in steps of 80. Slots
			// 21 to 25 (nobles) sit at x 350, going down from y 250 in steps of 100.
			for (int i = 0; i < 26; i++)
			{
				Vector3 pos;
				if (i < 3)
					pos = new Vector3(-300f, 200f - i * 150f, 0f);			// decks
				else if (i < 15)
					pos = new Vector3(-150f + (i - 3) % 4 * 120f, 200f - (i - 3) / 4 * 150f, 0f);	// shown cards
				else if (i < 21)
					pos = new Vector3(-300f + (i - 15) * 80f, -250f, 0f);	// stone piles
				else
					pos = new Vector3(350f, 250f - (i - 21) * 100f, 0f);	// nobles
				Go("Slot" + i, sg.cardGroup).transform.localPosition = pos;
			}
			sg.stonesLayer = Go("StonesLayer", root);
			sg.playersLayer = Go("PlayersLayer", root);
			// Four player views are placed by world position, at x -500, -200, 100 and 400 with y
			// -400, while the slots above use local positions.
			sg.playerViews = new GameObject[4];
			for (int i = 0; i < 4; i++)
			{
				GameObject p = Go("Player" + i, sg.playersLayer);
				p.transform.position = new Vector3(-500f + i * 300f, -400f, 0f);
				Add<Stones.Player>(p);
				GameObject info = Go("Info", p);
				Ui<Text>(info, "Name");
				Ui<Text>(info, "Score");
				Ui<Text>(info, "Stones");
				Ui<Text>(info, "Cards");
				Go("ChooseBox", p);
				Go("Highlight", p, false);
				Go("Cover", p, false);
				sg.playerViews[i] = p;
			}
			Go("ImageNotification", Button(sg.playersLayer, "ButtonChat", sg.OnClick_Chat).gameObject, false);
			CoreChat(root);

			sg.view_chooseNoble = Go("ChooseNoble", root, false);
			// Five noble-choice slots sit at x -200 to 200 in steps of 100.
			for (int i = 0; i < 5; i++)
				Go("Slot" + i, sg.view_chooseNoble).transform.localPosition = new Vector3(-200f + i * 100f, 0f, 0f);

			sg.view_cardOperate = Go("CardOperate", root, false);
			Button(sg.view_cardOperate, "ButtonBuy", sg.BuyCard);
			Button(sg.view_cardOperate, "ButtonWant", sg.WantCard);
			Button(sg.view_cardOperate, "ButtonCancel", sg.CloseCardOperate);
			sg.view_wanted = Go("Wanted", root);

			GameObject self = Go("SelfStones", root);
			sg.label_stonesNum = Ui<Text>(self, "StonesNum").gameObject;
			GameObject[] nums = new GameObject[6];
			// The colour order here must match the field assignments below and the stone prefab
			// indices, index 0 White through 5 Gold.
			string[] names = { "White", "Blue", "Green", "Red", "Brown", "Gold" };
			for (int c = 0; c < 6; c++)
			{
				int color = c;
				nums[c] = Go(names[c] + "Num", self, false);
				Ui<Text>(nums[c], "Num");
				// Each arrow captures its own colour copy, so the Red row's arrow calls
				// ReturnStone(3). Every arrow starts inactive.
				Button(nums[c], "Arrow", () => sg.ReturnStone(color)).gameObject.SetActive(false);
			}
			sg.gameObject_whiteNum = nums[0];
			sg.gameObject_blueNum = nums[1];
			sg.gameObject_greenNum = nums[2];
			sg.gameObject_redNum = nums[3];
			sg.gameObject_brownNum = nums[4];
			sg.gameObject_goldNum = nums[5];
			sg.btn_sure = Button(root, "ButtonSure", sg.ConfirmStones).gameObject;
			sg.btn_sure.SetActive(false);
			Button(root, "ButtonCancelStones", sg.CancelStones);
			Button(root, "ButtonExit", sg.exitGame);

			sg.view_gameOver = Go("GameOver", root, false);
			GameResult result = Add<GameResult>(sg.view_gameOver);
			GameObject panel = Go("Panel", sg.view_gameOver);
			GameObject list = Go("List", panel);
			Ui<Text>(panel, "Time");
			result.text_winner = Ui<Text>(panel, "Winner");
			GameObject award = Go("Award", panel);
			Ui<Text>(award, "Exp");
			Ui<Text>(award, "Gold");
			Ui<Text>(award, "Standings");
			// The result list has four rows, Item0 to Item3, each with Rank, Name and Score texts.
			result.items = new List<GameObject>();
			for (int i = 0; i < 4; i++)
			{
				GameObject item = Go("Item" + i, list);
				Ui<Text>(item, "Rank");
				Ui<Text>(item, "Name");
				Ui<Text>(item, "Score");
				result.items.Add(item);
			}
			Button(panel, "ButtonContinue", sg.ContinueGame);
			Button(panel, "ButtonShare", sg.shareRecord);
			Button(panel, "ButtonExit", sg.exitGame);

			sg.view_sendGift = CorePath(root, "SendGift");
			HallGiftDlg(sg.view_sendGift);
			sg.guideView = Go("Guide", root, false);
			Ui<Text>(sg.guideView, "Text").text = "点击高亮的卡，购买它";

			sg.audioPlayer = BricksAudio(Go("Audio", root), 6);
			// These loads use the same paths registered in RegisterStones: Stones/Card,
			// Stones/Noble and Stones/Stone0 to Stone5.
			sg.Prefab_card = Resources.Load<GameObject>("Stones/Card");
			sg.Prefab_noble = Resources.Load<GameObject>("Stones/Noble");
			sg.Prefab_stones = new GameObject[6];
			for (int c = 0; c < 6; c++)
				sg.Prefab_stones[c] = Resources.Load<GameObject>("Stones/Stone" + c);

			// The replay dialog is told true only when the rule setting's mode is History.
			sg.replayDlg = Replay(root, mode == GameMode.History);
		}
	}
}
