/*
 * Registers and builds the Manila scene. RegisterManila gives EngineHost the scene builder plus
 * factories for the score popup, thirty pawn prefabs and the coin prefab. BuildManila lays out the
 * board from the static cost and payout tables, keeping places 0-10 and ship seats 11-23 in one
 * array indexed by ID. It then builds the Canvas panels and binds their buttons to panel methods,
 * often through lambdas that capture a per-iteration index. Only at the end are the built panels
 * and board objects assigned to MNL_MainGame's fields, and some dialogs are single instances
 * shared by several panels.
 */
using System;
using Manila;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	// Scene "Manila": the board (Game: ships, goods with their seats, ports, places, pirates, players) and the Canvas panels
	// that MNL_MainGame and the Panel* components are wired to. Art is blank placeholders.
	static partial class Scenes
	{
		// The board's facts (the scene's inspector values): per place ID 0-10 the cost and the payout.
		//   0 small navigator, 1 big navigator, 2 pirate captain, 3 pirate, 4-6 harbour A-C, 7-9 shipyard A-C, 10 insurance.
		internal static readonly int[] ManilaPlaceCost = { 2, 5, 5, 5, 4, 3, 2, 4, 3, 2, 0 };
		/// <summary>
		/// Both arrays are indexed by place ID and must keep 11 entries, because BuildManila reads
		/// entry i for i = 0..10; for example, place 6 costs 2 and pays 15.
		/// </summary>
		internal static readonly int[] ManilaPlaceCoin = { 0, 0, 0, 0, 6, 8, 15, 6, 8, 15, 10 };
		// Goods 0-3: cargo value and the costs of its ship seats (IDs 11-23 in this order).
		internal static readonly int[] ManilaGoodsCoin = { 18, 24, 30, 36 };
		/// <summary>
		/// Jagged: goods 0-2 have three seats and goods 3 has four, 13 in all. That count fixes the
		/// seat IDs 11-23 and the 24-slot places array in BuildManila.
		/// </summary>
		internal static readonly int[][] ManilaSeatCost = { new[] { 1, 2, 3 }, new[] { 2, 3, 4 }, new[] { 3, 4, 5 }, new[] { 3, 4, 5, 5 } };

		/// <summary>
		/// Partial method, so it runs only where the other half of Scenes calls it. It only
		/// registers factories; nothing is built until EngineHost invokes them.
		/// </summary>
		static partial void RegisterManila()
		{
			EngineHost.RegisterScene("Manila", BuildManila);
			// The factory gives the popup only a TextScore text and an ImageBg image; the score
			// component itself is not added here.
			EngineHost.RegisterPrefab("Prefabs/Manila/PanelPlayerAnimScore", () =>
			{
				GameObject go = Go("PanelPlayerAnimScore");
				Ui<Text>(go, "TextScore");
				Ui<Image>(go, "ImageBg");
				return go;
			});
			// the pawns: per seat, [0] ship seat, [1] navigator, [2] pirate, [3] harbour, [4] shipyard, [5] insurance
			for (int i = 0; i < 5; i++)
				for (int k = 0; k < 6; k++)
				{
					// name is declared inside the inner loop, so each of the 30 lambdas keeps its
					// own value, such as "Partner2_4" for i = 2, k = 4. A variable shared across
					// the loop would leave every factory with the last name.
					string name = "Partner" + i + "_" + k;
					EngineHost.RegisterPrefab("Prefabs/Manila/" + name, () =>
					{
						GameObject go = Go(name);
						Add<Image>(go);
						Add<Partner>(go);
						return go;
					});
				}
			// The path comes from Anim_PartnerScore.COIN_PREFAB, so the factory stays registered
			// under whatever name that animation loads.
			EngineHost.RegisterPrefab(Anim_PartnerScore.COIN_PREFAB, () =>
			{
				GameObject go = Go("AnimCoin");
				Add<Image>(go);
				return go;
			});
		}

		/// <summary>
		/// Fetches n components named name0..name(n-1) under root and sets each one active or
		/// inactive. For example, "Stocks/Stock" with n = 20 gives Stock0..Stock19. Callers pass
		/// active = false for slots that start hidden, such as the pirate-board positions.
		/// </summary>
		static T[] ManilaArray<T>(GameObject root, string name, int n, bool active = true) where T : Component
		{
			T[] items = new T[n];
			for (int i = 0; i < n; i++)
			{
				items[i] = Ui<T>(root, name + i);
				items[i].gameObject.SetActive(active);
			}
			return items;
		}

		/// <summary>
		/// Builds everything in dependency order. Places exist before Pirates and Goods reference
		/// them, and ports exist before ships share them. The panels are complete before the final
		/// block hands them all to MNL_MainGame.
		/// </summary>
		static void BuildManila()
		{
			// ---------- the board ----------
			GameObject game = Go("Game");
			MNL_MainGame mg = Add<MNL_MainGame>(game);
			GameObject board = Go("Board", game);

			// 11 board places (IDs 0-10) plus 13 ship seats (IDs 11-23). The array index always
			// equals the button's ID, which lets mg.redCostButtons be looked up by ID.
			RedCostButton[] places = new RedCostButton[24];
			for (int i = 0; i <= 10; i++)
			{
				places[i] = Ui<RedCostButton>(board, "Place" + i);
				places[i].ID = i;
				places[i].cost = ManilaPlaceCost[i];
				places[i].coinnum = ManilaPlaceCoin[i];
				// Places 2 and 3 get no Button of their own. They are handed to the Pirates object
				// below, whose single Button is the only click target for them.
				if (i != 2 && i != 3)
					Add<Button>(places[i].gameObject);     // the pirates' places are taken through the pirate ship
			}

			Pirates pirates = Ui<Pirates>(board, "Pirates");
			Add<Button>(pirates.gameObject);
			pirates.redCostButton_Pirate1 = places[2];
			pirates.redCostButton_Pirate2 = places[3];

			Goods[] goods = new Goods[4];
			// seat keeps counting across the goods instead of restarting. Goods 0 takes IDs 11-13
			// at costs 1,2,3, goods 1 takes 14-16, goods 2 takes 17-19, and goods 3 takes 20-23 at
			// costs 3,4,5,5.
			int seat = 11;
			for (int g = 0; g < 4; g++)
			{
				goods[g] = Ui<Goods>(board, "Goods" + g);
				goods[g].id = g;
				goods[g].coinnum = ManilaGoodsCoin[g];
				goods[g].redCostButtons = new RedCostButton[ManilaSeatCost[g].Length];
				for (int k = 0; k < ManilaSeatCost[g].Length; k++, seat++)
				{
					places[seat] = Ui<RedCostButton>(goods[g].gameObject, "Seat" + k);
					places[seat].ID = seat;
					places[seat].cost = ManilaSeatCost[g][k];
					// Each seat is stored twice, in the flat places array by ID and in its goods'
					// own redCostButtons by seat index, so both lists refer to the same object.
					goods[g].redCostButtons[k] = places[seat];
				}
				// Every goods starts hidden; nothing in this builder shows them again.
				goods[g].gameObject.SetActive(false);
			}

			Port[] ports = new Port[6];
			for (int i = 0; i < 6; i++)
			{
				// i = 0..2 give HarbourA-C at y = 200, and i = 3..5 give ShipyardA-C at y = -200,
				// with x = 1000 + 100*(i % 3). For example, i = 4 gives ShipyardB at (1100, -200).
				ports[i] = Ui<Port>(board, (i < 3 ? "Harbour" : "Shipyard") + (char)('A' + i % 3));
				ports[i].transform.localPosition = new Vector3(1000 + 100 * (i % 3), i < 3 ? 200 : -200, 0);
			}

			Transform[][] channels = new Transform[3][];
			Ship[] ships = new Ship[3];
			for (int i = 0; i < 3; i++)
			{
				// Each ship gets its own channel of 14 points spaced 60 apart on a row 100*i high;
				// point 13 of channel 2 sits at (780, 200).
				channels[i] = new Transform[14];
				for (int c = 0; c < 14; c++)
				{
					channels[i][c] = Path(board, "Channel" + i + "/Point" + c).transform;
					channels[i][c].localPosition = new Vector3(c * 60, i * 100, 0);
				}
				ships[i] = Ui<Ship>(board, "Ship" + i);
				Add<Button>(ships[i].gameObject);
				ships[i].id = i;
				// All three ships share the one ports array, so they refer to the same six Port
				// objects.
				ships[i].ports = ports;
				ships[i].channelPoints = channels[i];
			}

			DicesRock dices = Ui<DicesRock>(board, "DicesRock");
			// Dice0..Dice2 are the dice images, and each Dice i/Bg child gives the matching goods
			// image at the same index.
			dices.imageDices = ManilaArray<Image>(dices.gameObject, "Dice", 3);
			dices.imageDiceGoods = new Image[3];
			for (int i = 0; i < 3; i++)
				dices.imageDiceGoods[i] = Ui<Image>(dices.gameObject, "Dice" + i + "/Bg");
			dices.spriteDiceNum = Sprites("Manila/dice_", 6);
			dices.spriteGoods = Sprites("Manila/dice_goods_", 4);

			GameObject playersRoot = Go("Players", game);
			for (int i = 0; i < 5; i++)
			{
				// Each player's partnerPrefabs entry k is loaded from the same path that
				// RegisterManila registered as Partner{i}_{k}, so the player index matches the
				// pawn prefab family.
				MNL_Player player = Ui<MNL_Player>(playersRoot, "player" + i);
				player.partnerPrefabs = new GameObject[6];
				for (int k = 0; k < 6; k++)
					player.partnerPrefabs[k] = Resources.Load<GameObject>("Prefabs/Manila/Partner" + i + "_" + k);
			}

			// ---------- the Canvas ----------
			GameObject canvas = Go("Canvas");
			Add<Canvas>(canvas);
			Add<VoiceController>(canvas);
			// The back button calls mg.Btn_BackGame directly, and mg already exists because it was
			// added at the start.
			Button(canvas, "RoomTop/Content/BtnGameBack", mg.Btn_BackGame);
			Text textRoomName = Ui<Text>(canvas, "RoomTop/Content/TextRoomName");
			Text textRoomID = Ui<Text>(canvas, "RoomTop/Content/TextRoomID");
			Go("WatchPosition", canvas);
			HallGiftDlg(Go("ImageGift", canvas, false));
			// Canvas/Chat is made by CommonFunc.ShowChatDlg from the shared chat prefab on the first chat click
			Go("ImageNotification", Path(canvas, "ButtonChat"), false);

			// seat panels
			PanelPlayer[] panelPlayers = new PanelPlayer[5];
			// Five seat panels, index = seat number, stacked 150 apart from y = 300 (seat 0) down
			// to y = -300 (seat 4).
			for (int i = 0; i < 5; i++)
			{
				// seatnum is copied per iteration because a C# for-loop variable is one shared
				// variable. Without the copy, every avatar click would pass the final value 5.
				int seatnum = i;
				PanelPlayer p = Ui<PanelPlayer>(canvas, "PlayerInfo/PanelPlayer" + i);
				Add<AsyncImageDownload>(p.gameObject);
				Add<Button>(p.gameObject).onClick.AddListener(() => mg.Click_Avatar(seatnum));
				Go("IconOffline", p.gameObject, false);
				Ui<CircleImage>(p.gameObject, "ImagePlayerAvatar");
				Go("ImageSpeak", p.gameObject, false);
				p.textGoldNum = Ui<Text>(p.gameObject, "TextGoldNum");
				p.textPartnerNum = Ui<Text>(p.gameObject, "TextPartnerNum");
				p.ImageCoinIcon = Ui<Image>(p.gameObject, "ImageCoinIcon");
				p.imageDirectorIcon = Ui<Image>(p.gameObject, "ImageDirectorIcon");
				// Twenty stock slots per seat panel, all active at start.
				p.stocks = ManilaArray<Image>(p.gameObject, "Stocks/Stock", 20);
				p.stockIcon = Sprites("Manila/stock_", 5);
				p.mortgageStockIcon = Sprites("Manila/stock_mortgage_", 5);
				p.imageCountDown = Ui<Image>(p.gameObject, "ImageCountDown");
				p.imageCountDown.gameObject.SetActive(false);
				p.transform.localPosition = new Vector3(-600, 300 - 150 * i, 0);
				panelPlayers[i] = p;
			}

			// The local player's own panel, built separately from the five seat panels, with its
			// own stock slots and separate sprite sets for seat number and partner.
			PanelUserInfo self = Panel<PanelUserInfo>(canvas, "PanelUserInfo");
			Add<AsyncImageDownload>(self.gameObject);
			Ui<CircleImage>(self.gameObject, "ImagePlayerAvatar");
			self.textGoldNum = Ui<Text>(self.gameObject, "TextGoldNum");
			self.textPartnerNum = Ui<Text>(self.gameObject, "TextPartnerNum");
			self.imageDirectorIcon = Ui<Image>(self.gameObject, "ImageDirectorIcon");
			self.stocks = ManilaArray<Image>(self.gameObject, "Stocks/Stock", 20);
			self.spriteStock = Sprites("Manila/stock_", 4);
			self.spriteMortgageStock = Sprites("Manila/stock_mortgage_", 4);
			self.spritePartner = Sprites("Manila/partner_", 5);
			self.spriteSeatnum = Sprites("Manila/seat_", 5);
			self.imageSeatnum = Ui<Image>(self.gameObject, "ImageSeatnum");
			self.imagePartner = Ui<Image>(self.gameObject, "ImagePartner");

			PanelSpeaker speaker = Panel<PanelSpeaker>(canvas, "PanelSpeaker");
			Add<Image>(speaker.gameObject);
			Add<Button>(speaker.gameObject).onClick.AddListener(speaker.OnClick_Speak);

			// market
			PanelMarketStockPrice market = Ui<PanelMarketStockPrice>(canvas, "PanelMarketStockPrice");
			// The market loop is one-based (Price1..Price4, TextPriceStock1..4), unlike the
			// zero-based goods loops elsewhere.
			for (int i = 1; i <= 4; i++)
			{
				Go("layout", Path(market.gameObject, "StocksPrice/Price" + i + "/mask"));
				Ui<Text>(market.gameObject, "StocksPrice/Price" + i + "/TextPriceStock" + i);
			}

			PanelGameActionHint hint = Ui<PanelGameActionHint>(canvas, "PanelGameActionHint");
			// Both hint children start hidden. The panel keeps only the two GameObjects, and their
			// texts are reached by path.
			hint.gameObjectHint = Go("Hint", hint.gameObject, false);
			Ui<Text>(hint.gameObjectHint, "TextHint");
			hint.gameObjectBidDirectorHint = Go("BidDirectorHint", hint.gameObject, false);
			Ui<Text>(hint.gameObjectBidDirectorHint, "TextBidDirectorHint");

			// action dialogs
			PanelMortgageStock mortgageStock = Panel<PanelMortgageStock>(canvas, "PanelMortgageStock");
			mortgageStock.textStockHoldNum = new Text[4];
			mortgageStock.textStockMortgageNum = new Text[4];
			mortgageStock.imagStatus = new Image[4];
			for (int i = 0; i < 4; i++)
			{
				// index is copied per iteration so each stock button passes its own 0-3 to
				// OnClick. The same pattern repeats in the buy, select, ship, navigator, pirate
				// and robbery loops below.
				int index = i;
				GameObject item = Path(mortgageStock.gameObject, "Stock" + i);
				mortgageStock.textStockHoldNum[i] = Ui<Text>(item, "TextHoldNum");
				mortgageStock.textStockMortgageNum[i] = Ui<Text>(item, "TextMortgageNum");
				mortgageStock.imagStatus[i] = Ui<Image>(item, "ImageStatus");
				Button(item, "Button", () => mortgageStock.OnClick(index));
			}
			Button(mortgageStock.gameObject, "BtnConfirm", mortgageStock.Confirm);
			Button(mortgageStock.gameObject, "BtnCancel", mortgageStock.Cancel);

			PanelMortgageHintMessage mortgageHint = Panel<PanelMortgageHintMessage>(canvas, "PanelMortgageHintMessage");
			// The mortgage hint holds a reference to the mortgage-stock dialog, so that dialog
			// must exist first, which is why it is built above.
			mortgageHint.panelMortgageStock = mortgageStock;
			Button(mortgageHint.gameObject, "BtnConfirm", mortgageHint.Confirm);
			Button(mortgageHint.gameObject, "BtnCancel", mortgageHint.Cancel);

			PanelUnableActionHintMessage unable = Panel<PanelUnableActionHintMessage>(canvas, "PanelUnableActionHintMessage");
			Button(unable.gameObject, "BtnConfirm", unable.Confirm);
			Button(unable.gameObject, "BtnCancel", unable.Cancel);

			PanelBidDirector bid = Panel<PanelBidDirector>(canvas, "PanelBidDirector");
			// Bid and buy below share this one mortgage hint and one unable-action dialog, so
			// whatever state those dialogs hold is common to both.
			bid.panelHintMessage = mortgageHint;
			bid.panelUnableActionHintMessage = unable;
			bid.textPrice = Ui<Text>(bid.gameObject, "TextPrice");
			bid.textCurrentPrice = Ui<Text>(bid.gameObject, "TextCurrentPrice");
			Button(bid.gameObject, "BtnInc", bid.OnClickInc);
			Button(bid.gameObject, "BtnDec", bid.OnClickDec);
			Button(bid.gameObject, "BtnConfirm", bid.Confirm);
			Button(bid.gameObject, "BtnCancel", bid.Cancel);

			PanelBuyStock buy = Panel<PanelBuyStock>(canvas, "PanelBuyStock");
			buy.panelHintMessage = mortgageHint;
			buy.panelUnableActionHintMessage = unable;
			buy.stocks = new Image[4];
			buy.nums = new Text[4];
			buy.prices = new Text[4];
			for (int i = 0; i < 4; i++)
			{
				int index = i;
				GameObject item = Path(buy.gameObject, "Stock" + i);
				buy.stocks[i] = Ui<Image>(item, "ImageSelected");
				buy.nums[i] = Ui<Text>(item, "TextNum");
				buy.prices[i] = Ui<Text>(item, "TextPrice");
				Button(item, "Button", () => buy.Onclick(index));
			}
			Button(buy.gameObject, "BtnConfirm", buy.Confirm);
			Button(buy.gameObject, "BtnCancel", buy.Cancel);

			PanelSelectStock select = Panel<PanelSelectStock>(canvas, "PanelSelectStock");
			select.stockStatus = new Image[4];
			select.stockSelected = new Image[4];
			for (int i = 0; i < 4; i++)
			{
				int index = i;
				GameObject item = Path(select.gameObject, "Goods" + i);
				select.stockStatus[i] = Ui<Image>(item, "ImageStatus");
				select.stockSelected[i] = Ui<Image>(item, "ImageSelected");
				Button(item, "Button", () => select.Onclick(index));
			}
			Button(select.gameObject, "BtnConfirm", select.Confirm);

			PanelShipSetPoint setPoint = Panel<PanelShipSetPoint>(canvas, "PanelShipSetPoint");
			setPoint.textPoint = new Text[3];
			setPoint.shipIcon = new Image[3];
			// The ship-point panel, navigator, robbery and put-to-ship panels each request a
			// separate ship sprite set with the same prefix and count.
			setPoint.spriteShip = Sprites("Manila/ship_", 4);
			for (int i = 0; i < 3; i++)
			{
				int index = i;
				GameObject item = Path(setPoint.gameObject, "Ship" + i);
				setPoint.textPoint[i] = Ui<Text>(item, "TextPoint");
				setPoint.shipIcon[i] = Ui<Image>(item, "ImageShip");
				Button(item, "BtnInc", () => setPoint.OnClickInc(index));
				Button(item, "BtnDec", () => setPoint.OnClickDec(index));
			}
			Button(setPoint.gameObject, "BtnConfirm", setPoint.Confirm);

			PanelNavigatorMoveShip navigator = Panel<PanelNavigatorMoveShip>(canvas, "PanelNavigatorMoveShip");
			navigator.textPoint = new Text[3];
			navigator.textCurrentPoint = new Text[3];
			navigator.objectTextArrivePort = new GameObject[3];
			navigator.objectPoint = new GameObject[3];
			navigator.shipIcon = new Image[3];
			navigator.spriteShip = Sprites("Manila/ship_", 4);
			navigator.spriteTitle = Sprites("Manila/navigator_title_", 2);
			navigator.iamgeTitle = Ui<Image>(navigator.gameObject, "ImageTitle");
			navigator.TextHint = Ui<Text>(navigator.gameObject, "TextHint");
			for (int i = 0; i < 3; i++)
			{
				int index = i;
				GameObject item = Path(navigator.gameObject, "Ship" + i);
				// Only the Point child holds the inc/dec buttons and point text, so the panel can
				// hide the controls of one ship through objectPoint[i]. TextArrivePort starts
				// hidden.
				navigator.objectPoint[i] = Path(item, "Point");
				navigator.textPoint[i] = Ui<Text>(navigator.objectPoint[i], "TextPoint");
				Button(navigator.objectPoint[i], "BtnInc", () => navigator.OnClickInc(index));
				Button(navigator.objectPoint[i], "BtnDec", () => navigator.OnClickDec(index));
				navigator.textCurrentPoint[i] = Ui<Text>(item, "TextCurrentPoint");
				navigator.objectTextArrivePort[i] = Go("TextArrivePort", item, false);
				navigator.shipIcon[i] = Ui<Image>(item, "ImageShip");
			}
			Button(navigator.gameObject, "BtnConfirm", navigator.Confirm);

			PanelPirateBoardAction pirateBoard = Panel<PanelPirateBoardAction>(canvas, "PanelPirateBoardAction");
			pirateBoard.stockSelected = new Image[4];
			pirateBoard.pirateBoardShip = new PirateBoardShip[4];
			for (int i = 0; i < 4; i++)
			{
				int index = i;
				GameObject item = Path(pirateBoard.gameObject, "Goods" + i);
				pirateBoard.stockSelected[i] = Ui<Image>(item, "ImageSelected");
				PirateBoardShip boardShip = Ui<PirateBoardShip>(item, "Ship");
				// Four position images per boardable ship, all hidden, and the whole ship starts
				// inactive.
				boardShip.imagePosition = ManilaArray<Image>(boardShip.gameObject, "Position", 4, false);
				boardShip.spritePartnerIcon = Sprites("Manila/partner_", 5);
				boardShip.gameObject.SetActive(false);
				pirateBoard.pirateBoardShip[i] = boardShip;
				Button(boardShip.gameObject, "Button", () => pirateBoard.Onclick(index));     // shown only for the ships that can be boarded
			}
			Button(pirateBoard.gameObject, "BtnConfirm", pirateBoard.Confirm);
			Button(pirateBoard.gameObject, "BtnCancel", pirateBoard.Cancel);

			PanelPirateRobberyAction robbery = Panel<PanelPirateRobberyAction>(canvas, "PanelPirateRobberyAction");
			robbery.imageSeaport = new Image[3];
			robbery.imageWreck = new Image[3];
			robbery.gameObjectShip = new GameObject[3];
			robbery.shipIcon = new Image[3];
			robbery.spriteShip = Sprites("Manila/ship_", 4);
			for (int i = 0; i < 3; i++)
			{
				int index = i;
				GameObject item = Path(robbery.gameObject, "Ship" + i);
				robbery.gameObjectShip[i] = item;
				robbery.imageSeaport[i] = Ui<Image>(item, "ImageSeaport");
				robbery.imageWreck[i] = Ui<Image>(item, "ImageWreck");
				robbery.shipIcon[i] = Ui<Image>(item, "ImageShip");
				Button(item, "Button", () => robbery.OnClick(index));
			}
			Button(robbery.gameObject, "BtnConfirm", robbery.Confirm);

			PanelPutPartnerToShip putToShip = Panel<PanelPutPartnerToShip>(canvas, "PanelPutPartnerToShip");
			// The same four-position pattern as the pirate-board ships, again starting hidden.
			putToShip.imagePosition = ManilaArray<Image>(putToShip.gameObject, "Position", 4, false);
			putToShip.spritePartnerIcon = Sprites("Manila/partner_", 5);
			putToShip.spriteShipIcon = Sprites("Manila/ship_", 4);
			putToShip.imageShip = Ui<Image>(putToShip.gameObject, "ImageShip");
			putToShip.textCostHint = Ui<Text>(putToShip.gameObject, "TextCostHint");
			Button(putToShip.gameObject, "BtnConfirm", putToShip.Confirm);
			Button(putToShip.gameObject, "BtnCancel", putToShip.Cancel);

			PanelPayCoinHint payCoin = Panel<PanelPayCoinHint>(canvas, "PanelPayCoinHint");
			payCoin.textCostNum = Ui<Text>(payCoin.gameObject, "TextCostNum");
			payCoin.textPositionName = Ui<Text>(payCoin.gameObject, "TextPositionName");
			Button(payCoin.gameObject, "BtnConfirm", payCoin.Confirm);
			Button(payCoin.gameObject, "BtnCancel", payCoin.Cancel);

			PanelSkipPutPartner skip = Panel<PanelSkipPutPartner>(canvas, "PanelSkipPutPartner");
			Button(skip.gameObject, "BtnSkip", skip.Skip);

			PanelGoods panelGoods = Ui<PanelGoods>(canvas, "PanelGoods");
			panelGoods.goodsObjects = new GameObject[4];
			for (int i = 0; i < 4; i++)
				panelGoods.goodsObjects[i] = Go("Goods" + i, panelGoods.gameObject);
			// The chat button on the Canvas root goes to the goods panel's OnClick_Chat, not to a
			// chat component.
			Button(canvas, "ButtonChat", panelGoods.OnClick_Chat);

			PanelGameOver gameOver = Panel<PanelGameOver>(canvas, "PanelGameOver");
			Ui<Text>(gameOver.gameObject, "Content/BottomText/Gold/TextGold");
			Ui<Text>(gameOver.gameObject, "Content/BottomText/Exp/TextEXP");
			Ui<Text>(gameOver.gameObject, "Content/BottomText/Power/TextPower");
			Ui<Button>(gameOver.gameObject, "Content/BunttonShared");
			Button(gameOver.gameObject, "Content/BtnContinue", gameOver.BtnGameContinue);
			Button(gameOver.gameObject, "Content/BtnClose", gameOver.Dismiss);
			// Five rank rows, one per possible player. Each gets its own sprite sets and image
			// downloader.
			gameOver.playerRankInfo = new PanelPlayerRankInfo[5];
			for (int i = 0; i < 5; i++)
			{
				PanelPlayerRankInfo rank = Ui<PanelPlayerRankInfo>(gameOver.gameObject, "Content/Rank" + i);
				Add<AsyncImageDownload>(rank.gameObject);
				rank.imageSelected = Ui<Image>(rank.gameObject, "ImageSelected");
				rank.spriteNum = Sprites("Manila/rank_", 5);
				rank.spriteCircle = Sprites("Manila/circle_", 5);
				Ui<Image>(rank.gameObject, "ImageRankNum");
				Ui<Image>(rank.gameObject, "ImageOutCircle");
				Ui<Text>(rank.gameObject, "TextGoldNum");
				Ui<Text>(rank.gameObject, "TextNickname");
				Ui<Image>(rank.gameObject, "ImageAvatar");
				gameOver.playerRankInfo[i] = rank;
			}

			// replay controls (History only: the Switch's completeAction finds the active ReplayDlg and starts it)
			ReplayDlg rd = Replay(canvas, MNL_MainGame.mode == GameMode.History);
			// The Restart button is bound whether or not the replay controls are active.
			Button(rd.gameObject, "Restart", rd.OnClick_Restart);

			// ---------- MNL_MainGame's inspector fields ----------
			mg.panelBidDirector = bid;
			mg.panelBuyStock = buy;
			mg.panelSelectStock = select;
			mg.panelShipSetPoint = setPoint;
			mg.panelMortgageHintMessage = mortgageHint;
			mg.panelGameActionHint = hint;
			mg.panelGameOver = gameOver;
			mg.panelNavigatorMoveShip = navigator;
			mg.panelMortgageStock = mortgageStock;
			mg.panelPirateBoardAction = pirateBoard;
			mg.panelPirateRobberyAction = robbery;
			mg.panelPutPartnerToship = putToShip;
			mg.panelMarketStockPrice = market;
			mg.dicesRock = dices;
			mg.panelPlayers = panelPlayers;
			mg.panelPlayerSelf = self;
			mg.panelSkipPutPartner = skip;
			mg.panelUnableActionHintMessage = unable;
			mg.panelPayCoinHint = payCoin;
			mg.panelGoods = panelGoods;
			mg.panelSpeaker = speaker;
			mg.textRoomName = textRoomName;
			mg.textRoomID = textRoomID;
			mg.pirates = pirates;
			mg.ships = ships;
			mg.goods = goods;
			mg.ports = ports;
			// places comes from the loops above, so for any id in 0..23, mg.redCostButtons[id].ID
			// == id.
			mg.redCostButtons = places;
		}
	}
}
