using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	// Scene "Duel": the table (Game with Duel_Game, SpriteManager, the three era tables) and the Canvas panels that
	// Duel_Game and the Duel_Panel* components are wired to, plus the prefabs the animations instantiate. Art is blank placeholders.
	static partial class Scenes
	{
		static partial void RegisterDuel()
		{
			EngineHost.RegisterScene("Duel", BuildDuel);
			// These paths are the ones the Duel animations load at run time.
			EngineHost.RegisterPrefab("Prefabs/Duel/PrefabTakeEraCard", () =>
			{
				GameObject go = Go("PrefabTakeEraCard");
				Add<RectTransform>(go);
				Add<Image>(go);
				Ui<Image>(go, "content/EraCard");
				Go("FinishFlag", Path(go, "content"));
				Go("ImageStatus", Path(go, "content"));
				return go;
			});
			EngineHost.RegisterPrefab("Prefabs/Duel/PrefabAbandonEraCard", () =>
			{
				GameObject go = Go("PrefabAbandonEraCard");
				Add<RectTransform>(go);
				Ui<Image>(go, "EraCard");
				return go;
			});
			EngineHost.RegisterPrefab("Prefabs/Duel/ImageScience", () =>
			{
				GameObject go = Go("ImageScience");
				Add<Image>(go);
				return go;
			});
		}

		static void BuildDuel()
		{
			GameObject game = Go("Game");
			Duel_Game dg = Add<Duel_Game>(game);
			SpriteManager sm = Ui<SpriteManager>(game, "SpriteManager");
			Set(sm, "nomalIcon", Resources.Load<Sprite>("Duel/NomalIcon"));
			// The sprite counts are 12 wonders and 24, 24 and 28 era cards for eras 1 to 3. Each
			// string must match a SpriteManager field name.
			Set(sm, "spriteWonderCards", Sprites("Duel/Wonder", 12));
			Set(sm, "spriteEraCards_1", Sprites("Duel/EraCard1_", 24));
			Set(sm, "spriteEraCards_2", Sprites("Duel/EraCard2_", 24));
			Set(sm, "spriteEraCards_3", Sprites("Duel/EraCard3_", 28));
			Set(sm, "spriteScience", Sprites("Duel/Science", 8));
			Set(sm, "spriteScienceAnim", Sprites("Duel/ScienceAnim", 9));
			Set(sm, "spriteDevelopsNormal", Sprites("Duel/Develop", 10));
			Set(sm, "spriteDevelopsLight", Sprites("Duel/DevelopLight", 10));
			Set(sm, "spriteChains", Sprites("Duel/Chain", 17));
			// There is one table object per era, numbered 1 to 3.
			for (int i = 1; i <= 3; i++)
				Go("TableEraCard_" + i, game);

			GameObject canvas = Go("Canvas");
			Add<Canvas>(canvas);
			Add<VoiceController>(canvas);

			dg.panelPlayerSelfInfo = DuelPlayerPanel(canvas, "PanelPlayerSelfInfo", true);
			dg.panelPlayerOpponentInfo = DuelPlayerPanel(canvas, "PanelPlayerOpponentInfo", false);
			// the chat: Canvas/Chat is made from the shared chat prefab on the first click
			Button(canvas, "PanelPlayerSelfInfo/ButtonChat", () => CommonFunc.ShowChatDlg("Canvas"));
			Ui<Image>(canvas, "PanelPlayerSelfInfo/ButtonChat/ImageNotification").gameObject.SetActive(false);

			// the wonder draft
			Duel_PanelSelectWonderCard pw = Panel<Duel_PanelSelectWonderCard>(canvas, "PanelSelectWonderCard");
			Ui<Text>(pw.gameObject, "Content/TextTitle");
			Button(pw.gameObject, "Content/Button", pw.OnClicked_Confirm);
			Ui<Text>(pw.gameObject, "Content/CardInfo/TextName");
			Ui<Text>(pw.gameObject, "Content/CardInfo/TextDiscrible");
			for (int i = 0; i < 4; i++)
			{
				// This copy gives each click lambda its own card index instead of the shared loop
				// variable.
				int index = i;
				// Card i sits under a position of the same number, for example
				// WonderCards/Pos2/Card2.
				GameObject card = Path(pw.gameObject, "Content/WonderCards/Pos" + i + "/Card" + i);
				Button(card, "ImageCard", () => pw.OnClicked_CardSelected(index));
				Ui<Image>(card, "ImageSelectedCircle");
			}
			dg.panelSelectWonderCard = pw;

			// the military track and the progress tokens
			Duel_PanelLeftConflict pc = Panel<Duel_PanelLeftConflict>(canvas, "PanelLeftConflict", true);
			Ui<Image>(pc.gameObject, "Pawn");
			Ui<Text>(pc.gameObject, "TextConflict");
			dg.panelLeftConflict = pc;
			Duel_PanelRightDevelop pr = Panel<Duel_PanelRightDevelop>(canvas, "PanelRightDevelop", true);
			for (int i = 0; i < 5; i++)
			{
				// This copy is made for the same capture reason, so Develop0..Develop4 report
				// their own index.
				int index = i;
				Button(pr.gameObject, "Develop" + i, () => pr.OnClick_Develop(index));
			}
			dg.panelRightDevelop = pr;
			Duel_PanelBuildDevelopCard pd = Panel<Duel_PanelBuildDevelopCard>(canvas, "PanelBuildDevelopCard");
			for (int i = 0; i < 5; i++)
			{
				int index = i;
				Button(pd.gameObject, "Content/Card" + i, () => pd.OnClick_Select(index));
				Ui<Image>(pd.gameObject, "Content/Card" + i + "/ImageSelected");
			}
			Ui<Text>(pd.gameObject, "Content/TextTitle");
			Ui<Text>(pd.gameObject, "Content/TextDescription");
			Button(pd.gameObject, "Content/BtnConfirm", pd.OnClick_Confirm);
			dg.panelBuildDevelopCard = pd;
			Duel_PanelSeeDevelopCard psd = Panel<Duel_PanelSeeDevelopCard>(canvas, "PanelSeeDevelopCard");
			Ui<Image>(psd.gameObject, "Content/Image");
			// textDescription is set by name, so the string must match the field in
			// Duel_PanelSeeDevelopCard.
			Set(psd, "textDescription", Ui<Text>(psd.gameObject, "Content/TextDescription"));
			Button(psd.gameObject, "Content/BtnClose", psd.OnClick_Close);

			// who starts the next era
			Duel_PanelSelectNewEraPlayerStart pn = Panel<Duel_PanelSelectNewEraPlayerStart>(canvas, "PanelSelectNewEraPlayerStart");
			Button(pn.gameObject, "Content/BtnSelf", pn.BtnSelectedPlayerSelfStart);
			Button(pn.gameObject, "Content/BtnOppo", pn.BtnSelectedPlayerOppoStart);
			dg.panelSelectNewEraPlayerStart = pn;

			// the discard pile and the opponent's cards
			Duel_PanelSeeOrBuildEraCards pe = Panel<Duel_PanelSeeOrBuildEraCards>(canvas, "PanelSeeOrBuildEraCards");
			pe.textSort = Ui<Text>(pe.gameObject, "Content/TextSort");
			pe.textTitle = Ui<Text>(pe.gameObject, "Content/TextTitle");
			pe.btnBuild = Button(pe.gameObject, "Content/BtnBuild", pe.BuildEraCard);
			pe.btnAbandon = Button(pe.gameObject, "Content/BtnAbandon", pe.AbandonOppoCard);
			Button(pe.gameObject, "Content/BtnClose", pe.OnCloseClicked);
			pe.enhanceScrollView = Ui<Duel_EnhanceScrollView>(pe.gameObject, "Content/EnhanceScrollView");
			Path(pe.enhanceScrollView.gameObject, "Content");
			Button(pe.gameObject, "Content/BtnNext", pe.enhanceScrollView.OnClick_Next);
			Button(pe.gameObject, "Content/BtnPrev", pe.enhanceScrollView.OnClick_Prev);
			dg.panelSeeOrBuildEraCards = pe;

			// a wonder: see it or build it
			Duel_PanelSeeOrBuildWonderCard pwc = Panel<Duel_PanelSeeOrBuildWonderCard>(canvas, "PanelSeeOrBuildWonderCard");
			pwc.textName = Ui<Text>(pwc.gameObject, "Content/TextName");
			pwc.textDescrible = Ui<Text>(pwc.gameObject, "Content/TextDescrible");
			pwc.imageCard = Ui<Image>(pwc.gameObject, "Content/ImageCard");
			pwc.unableBuildFlag = Ui<Text>(pwc.gameObject, "Content/UnableBuildFlag");
			Button(pwc.gameObject, "Content/BtnBuild", pwc.OnClick_Build);
			Ui<Text>(pwc.gameObject, "Content/TextSpandNum");
			Button(pwc.gameObject, "Content/BtnClose", pwc.OnClick_Close);
			dg.panelSeeOrBuildWonderCard = pwc;
			Duel_PanelConfirmWonderFoundation pf = Panel<Duel_PanelConfirmWonderFoundation>(canvas, "PanelConfirmWonderFoundation");
			Ui<Text>(pf.gameObject, "Content/TextHint");
			Button(pf.gameObject, "Content/BtnConfirm", pf.OnClick_Confirm);
			Button(pf.gameObject, "Content/BtnCancel", pf.OnClick_Cancel);
			// The foundation background starts inactive.
			Go("BgBuildFoundationAction", canvas, false);

			// a table card: build or sell
			Duel_PanelBuildEraCard pb = Panel<Duel_PanelBuildEraCard>(canvas, "PanelBuildEraCard");
			Ui<Image>(pb.gameObject, "Content/ImageCard");
			Ui<Text>(pb.gameObject, "Content/TextName");
			Ui<Text>(pb.gameObject, "Content/TextCost");
			Ui<Text>(pb.gameObject, "Content/TextSell");
			Button(pb.gameObject, "Content/BtnBuild", pb.OnClick_Build);
			Button(pb.gameObject, "Content/BtnSell", pb.OnClick_Sell);
			Button(pb.gameObject, "Content/BtnClose", pb.OnClick_Close);
			dg.panelBuildEraCard = pb;

			Duel_PanelGameActionHint ph = Panel<Duel_PanelGameActionHint>(canvas, "PanelGameActionHint");
			Ui<Text>(ph.gameObject, "Text");
			dg.panelGameActionHint = ph;

			Duel_PanelAdmitGameDefeat pa = Panel<Duel_PanelAdmitGameDefeat>(canvas, "PanelAdmitGameDefeat");
			Button(pa.gameObject, "Content/BtnConfirm", pa.OnClick_Confirm);
			Button(pa.gameObject, "Content/BtnCancel", pa.OnClick_Cancel);
			dg.panelAdmitGameDefeat = pa;

			// animations
			Duel_AnimPanelCalculate ac = Panel<Duel_AnimPanelCalculate>(canvas, "AnimPanelCalculate");
			Ui<Text>(ac.gameObject, "Content/TextScoreSelf");
			Ui<Text>(ac.gameObject, "Content/TextScoreOppo");
			dg.animPanelCalculate = ac;
			Duel_AnimPanelBuildWonderFinish aw = Panel<Duel_AnimPanelBuildWonderFinish>(canvas, "AnimPanelBuildWonderFinish");
			Ui<Image>(aw.gameObject, "ImageWonder");
			dg.animPanelBuildWonderFinish = aw;
			// This panel gets eight positions per side, numbered from 1, for self and opponent.
			GameObject science = Go("AnimPanelGainScience", canvas, false);
			for (int i = 1; i <= 8; i++)
			{
				Path(science, "content_self/Pos_" + i);
				Path(science, "content_oppo/Pos_" + i);
			}

			// game over
			Duel_PanelGameOver po = Panel<Duel_PanelGameOver>(canvas, "PanelGameOver");
			Add<AsyncImageDownload>(po.gameObject);
			// The result rows sit directly under the game-over panel. Fields are set by names
			// built from the row number, such as "textName_1" and "textName_2".
			GameObject row = po.gameObject;
			for (int r = 1; r <= 2; r++)
			{
				Set(po, "textName_" + r, Ui<Text>(row, "Row" + r + "/TextName"));
				Set(po, "textWar_" + r, Ui<Text>(row, "Row" + r + "/TextWar"));
				Set(po, "textGold_" + r, Ui<Text>(row, "Row" + r + "/TextGold"));
				Set(po, "textWonder_" + r, Ui<Text>(row, "Row" + r + "/TextWonder"));
				Set(po, "textScience_" + r, Ui<Text>(row, "Row" + r + "/TextScience"));
				Set(po, "textScore_" + r, Ui<Text>(row, "Row" + r + "/TextScore"));
				Set(po, "imageAvatar_" + r, Ui<Image>(row, "Row" + r + "/ImageAvatar"));
				Set(po, "imageWinType_" + r, Ui<Image>(row, "Row" + r + "/ImageWinType"));
				Set(po, "iconSelf_" + r, Ui<Image>(row, "Row" + r + "/IconSelf"));
			}
			po.textEXP = Ui<Text>(row, "TextEXP");
			po.textGold = Ui<Text>(row, "TextGold");
			po.textStanding = Ui<Text>(row, "TextStanding");
			// There are five win-type sprites.
			po.spriteWinType = Sprites("Duel/WinType", 5);
			Button(row, "BtnContinue", po.BtnGameContinue);
			Button(row, "BtnShared", po.BtnGameShared);
			dg.panelGameOver = po;

			// buttons and anchors of the table
			dg.transformBtnBack = Button(canvas, "BtnBack", dg.Btn_BackRoom).transform;
			dg.transformDefeat = Button(canvas, "BtnDefeat", dg.SendAdmitGameDefeat).transform;
			dg.transformBtnAbandon = Button(canvas, "BtnAbandon", dg.Btn_Abandon).transform;
			dg.transformSelf = Go("TransformSelf", canvas).transform;
			dg.transformOppo = Go("TransformOppo", canvas).transform;
			dg.transformWatch = Go("TransformWatch", canvas).transform;
			Duel_PanelSpeaking speak = Ui<Duel_PanelSpeaking>(canvas, "PanelSpeaking");
			Add<Image>(speak.gameObject);
			// The button goes on the same object as Duel_PanelSpeaking, so clicking the panel
			// calls its OnClick_Speak.
			Button(canvas, "PanelSpeaking", speak.OnClick_Speak);
			Set(speak, "sprSpeakOff", Resources.Load<Sprite>("Duel/SpeakOff"));
			Set(speak, "sprSpeakOn", Resources.Load<Sprite>("Duel/SpeakOn"));
			GameObject gift = Go("ImageGift", canvas, false);
			HallGiftDlg(gift);

			// replay controls (PLAY_VEDIO only: the Switch's completeAction finds the active ReplayDlg and starts it)
			ReplayDlg rd = Replay(canvas, Duel_Game.runMode == Duel_RunMode.PLAY_VEDIO);
			Button(rd.gameObject, "Restart", rd.OnClick_Restart);
		}

		// The player's panel: avatar, name, gold, score, countdown, resources, the four wonders.
		static Duel_PanelPlayerInfo DuelPlayerPanel(GameObject canvas, string name, bool isSelf)
		{
			Duel_PanelPlayerInfo p = Ui<Duel_PanelPlayerInfo>(canvas, name);
			// isSelf is set before the rest of the panel is wired.
			p.isSelf = isSelf;
			GameObject go = p.gameObject;
			Button(go, "BtnMenu/PlayerInfo/ImageAvatar", p.OnClick_Avatar);
			foreach (string t in new[] { "TextName", "TextGold", "TextScore", "TextGoldChange", "TextScoreChange", "TextCountDown" })
				Ui<Text>(go, "BtnMenu/PlayerInfo/" + t);
			Go("ImageOffline", Path(go, "BtnMenu/PlayerInfo"), false);
			Go("ImageSpeak", Path(go, "BtnMenu/PlayerInfo"), false);
			Ui<Toggle>(go, "BtnMenu/ToggleButton/ToggleHandCard");
			Ui<Image>(go, "BtnMenu/ToggleButton/ToggleHandCard/Background");
			Ui<Text>(go, "BtnMenu/ToggleButton/ToggleHandCard/TextNum");
			foreach (string t in new[] { "TextResource", "TextScience", "TextDevelop" })
				Ui<Text>(go, "BtnMenu/Resource/" + t);
			Duel_PanelPlayerWondersCard w = Ui<Duel_PanelPlayerWondersCard>(go, "Wonders");
			for (int i = 0; i < 4; i++)
			{
				int index = i;
				// Wonder0..Wonder3 start hidden, each with its own hidden "Built" marker.
				Button(w.gameObject, "Wonder" + i, () => w.OnClick_Wonder(index)).gameObject.SetActive(false);
				Go("Built", Path(w.gameObject, "Wonder" + i), false);
			}
			p.panelPlayerWondersCard = w;
			return p;
		}
	}
}
