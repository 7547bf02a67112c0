/*
 * Handles the end-of-round and end-of-game flow of the stones board game: offering nobles for the
 * local player to pick, animating a noble onto a player, marking which players are in the last
 * round, and showing the result panel. ChooseNoble moves the candidate nobles into the choice
 * view, ClickNoble gives the chosen one to the local player, and FinishChooseNoble returns the
 * rest to the board. ReceiveNoble's completion callback updates the score, sets the shared
 * oneReach flag, and either advances the turn or schedules InvokeGameOver. ResetGame and
 * ContinueGame clear every board object and player bean so a Single game can restart in the same
 * scene; the other modes leave through exitGame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System;
using System.Timers;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using DG.Tweening;

namespace Stones
{
    public partial class StonesGame : AlvaraGameControl
    {
		/// <summary>
		/// Lays the candidate nobles over slot children of the choice view and makes them
		/// clickable. nobles_choose keeps the list so ClickNoble and FinishChooseNoble can find the
		/// unchosen ones later.
		/// </summary>
		private void ChooseNoble(List<GameObject> nobles)
		{
			state = GameState.ChooseNoble;
			view_chooseNoble.SetActive (true);
			// Later siblings are drawn on top in the UI, so this keeps the choice view above the
			// rest of the board.
			view_chooseNoble.transform.SetAsLastSibling ();
			nobles_choose = nobles;
			for (int i = 0; i < nobles.Count; ++i) {
				GameObject go = nobles[i];
				Noble noble = go.GetComponent<Noble>();
				noble.clickable = true;
				int childIndex = i;
				// Two nobles use the outer slots rather than adjacent ones: i=0 goes to child 0
				// and i=1 goes to child 2, leaving child 1 empty. SetParent appends each noble
				// after the slots, so the slot indices used here do not shift while the loop runs.
				if (nobles.Count == 2 && i == 1) {
					childIndex = 2;
				}
				Transform trans = view_chooseNoble.transform.GetChild (childIndex);
				go.transform.localScale = new Vector3(1.2727273f, 1.2727273f, 1.0f);
				// Reparenting keeps the world position, and the next line then overwrites the
				// local position with the slot's. Because the noble and the slot share a parent,
				// this puts the noble exactly on the slot.
				go.transform.SetParent(view_chooseNoble.transform, true);
				go.transform.localPosition = trans.localPosition;
			}
		}

		private void ClickNoble (Noble nobleScript)
		{
			// Clicks are ignored in History mode, so replayed games never send or apply a choice.
			if (GameRuleSetting.instance().mode == GameMode.History) {
				return;
			}
			if (state == GameState.ChooseNoble) {
				// The chosen noble is removed from the list before FinishChooseNoble runs, so it
				// is not sent back to the board. ReceiveNoble also reparents it out of the choice
				// view before that view is hidden.
				nobles_choose.Remove(nobleScript.gameObject);
				ReceiveNoble(me, nobleScript.gameObject, true);
				FinishChooseNoble();
				//往服务器发选择
				Dictionary<string, object> msg = new Dictionary<string, object>();
				msg.Add("code", 9);
				msg.Add("fromserver", false);
				ChooseResult res = new ChooseResult();
				res.action = 5;
				res.userid = NetManager.Instance().userData.userid;
				res.cardid = nobleScript.index;
				msg.Add("body", JsonMapper.ToJson(res));
				// The message is always built, but it is sent to the room only in Online mode.
				if (GameRuleSetting.instance ().mode == GameMode.Online) {
					NetManager.Instance ().SendMsgByRoom (JsonMapper.ToJson (msg));
				}
			}
		}

		/// <summary>
		/// Hides the choice view and puts every unchosen noble back on stonesLayer, at the
		/// cardGroup child 21 + noble.index, with normal scale. nobles_choose is then set to null,
		/// so it must be set again by ChooseNoble before another choice.
		/// </summary>
		private void FinishChooseNoble()
		{
			view_chooseNoble.SetActive (false);
			state = GameState.Wait;
			foreach (GameObject go in nobles_choose) {
				Noble noble = go.GetComponent<Noble>();
				noble.clickable = false;
				Transform trans = cardGroup.transform.GetChild (21+noble.index);
				go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				go.transform.SetParent(stonesLayer.transform, true);
				go.transform.localPosition = trans.localPosition;
			}
			nobles_choose = null;
		}

		/// <summary>
		/// Updates the player's bean at once, but the view refresh and turn logic wait for the
		/// animation to finish. The returned Sequence lets callers chain or wait on it; ClickNoble
		/// ignores it. needNext is false when the caller advances the turn itself.
		/// </summary>
		private Sequence ReceiveNoble(GameObject thePlayer, GameObject theNoble, bool needNext)
		{
			theNoble.transform.SetAsLastSibling();
			Noble nobleScript = theNoble.GetComponent<Noble>();
			Player playerScript = thePlayer.GetComponent<Player>();
			playerScript.bean.nobles.Add(nobleScript.bean);
			playerScript.bean.score += nobleScript.bean.score;
			theNoble.transform.SetParent(playersLayer.transform, true);
			Sequence mySequence = DOTween.Sequence();
			// The animation moves the noble to this object's position, scales it to 2 and holds it
			// there for 0.5 s. It then flies to the player and shrinks to 0, and the noble is
			// destroyed when the sequence completes.
			mySequence.Append(theNoble.transform.DOMove(this.transform.position, AnimationTime));
			mySequence.Append(theNoble.transform.DOScale(2.0f, 0.5f));
			mySequence.AppendInterval (0.5f);
			mySequence.Append(theNoble.transform.DOMove(thePlayer.transform.position, AnimationTime));
			mySequence.Append(theNoble.transform.DOScale(0f, AnimationTime));
			mySequence.onComplete = () => {
				RefreshPlayerView(thePlayer);
				Destroy(theNoble);
				int score = playerScript.bean.score;
				if (score >= GameRuleSetting.instance().gameRule.winScore) {//触发其他人最后一轮
					// oneReach is only ever set to true here and is cleared only in ResetGame.
					// Once any player reaches winScore, every later noble award goes through the
					// last-round branch.
					oneReach = true;
				}
				if (oneReach) {
					//触发最后一轮		
					coverPlayer(true, thePlayer);
					if (GameRuleSetting.instance().mode == GameMode.Single) {
						// Example: with gameRule.num = 4, the game ends when index_turn is 3. For
						// any earlier index, play continues so the remaining players finish the
						// round.
						if (index_turn == GameRuleSetting.instance().gameRule.num - 1) {//谁得贵族并不是触发者当前一轮   是最后一个玩家
							state = GameState.End;
							// Invoke looks the method up by its name string, so renaming
							// InvokeGameOver breaks this call silently.
							Invoke("InvokeGameOver", 0.4f);
						} else {//中间一个玩家从上往下包括触发就是
							state = GameState.Wait;
							if (needNext) {
								nextTurn();
							}
						}
					} else if (GameRuleSetting.instance().mode == GameMode.Guide) {
						state = GameState.End;
						Invoke("InvokeGameOver", 0.4f);
					}
				} else {
					if (GameRuleSetting.instance().mode == GameMode.Single) {
						state = GameState.Wait;
						if (needNext) {
							nextTurn();
						}
					}
					
				}
			};
			return mySequence;
		}

		/// <summary>
		/// Exists so Invoke, which takes no arguments, can reach GameOver. It passes null, which
		/// GameOver handles only in its Single and Guide branches.
		/// </summary>
		private void InvokeGameOver()
		{
			GameOver (null);
		}

		/// <summary>
		/// Turns on child 3 of the affected players when isCover is true and turns it off for all
		/// players otherwise. Single mode goes by the order of the players array; the other modes
		/// compare seat numbers against firstSeat.
		/// </summary>
		private void coverPlayer(bool isCover, GameObject thePlayer)
		{
			if (isCover) {
				if (GameRuleSetting.instance().mode == GameMode.Single) {
					// Marks players in array order up to and including thePlayer, and stops there.
					foreach (GameObject go in players) {
						go.transform.GetChild (3).gameObject.SetActive (true);
						if (go == thePlayer) {//触发游戏时到当前包括当前所有人
							break;
						}
					}
				} else {
					foreach (GameObject go in players) {
						//找到触发者这一轮包括触发者自己，如果触发者是开始玩家，如果得分玩家是开始玩家，找到开始玩家这一轮内的不隔轮的玩家
						if (thePlayer.GetComponent<Player> ().bean.seatnum > firstSeat) {//触发者为座次靠后玩家
							// Example: with firstSeat = 2 and the trigger at seat 4, seats 2, 3
							// and 4 are marked.
							if (go.GetComponent<Player> ().bean.seatnum >= firstSeat && go.GetComponent<Player> ().bean.seatnum <= thePlayer.GetComponent<Player> ().bean.seatnum) {
								go.transform.GetChild (3).gameObject.SetActive (true);
							}
						} else {
							if (thePlayer.GetComponent<Player> ().bean.seatnum == firstSeat) {//触发者为下一个开始玩家
								thePlayer.transform.GetChild (3).gameObject.SetActive (true);
								// When the trigger sits at firstSeat, only that player is marked,
								// and the return ends the loop on its first pass.
								return;
							} else {//触发者在开始玩家之后，判断未触发者是否隔轮
								// The seat range wraps around: with firstSeat = 3 and the trigger
								// at seat 1, seats 3 and above plus seats 0 and 1 are marked.
								if (go.GetComponent<Player> ().bean.seatnum >= firstSeat || go.GetComponent<Player> ().bean.seatnum <= thePlayer.GetComponent<Player> ().bean.seatnum) {
									go.transform.GetChild (3).gameObject.SetActive (true);
								}
							}
						}


					}
				}
			} else {
				foreach (GameObject go in players)
					go.transform.GetChild(3).gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// result must be non-null in Online and History modes, because those branches read its
		/// cost time, turn count and player list. Single and Guide modes ignore it.
		/// </summary>
		private void GameOver (GameOverData result)
		{
			view_gameOver.SetActive (true);
			state = GameState.End;
			coverPlayer(false,null);
			HighlightTurePlayer (null);

			string time = null;
			if (GameRuleSetting.instance().mode == GameMode.Single) {
				view_gameOver.GetComponent<GameResult> ().startSeat = 0;
				// TimeSpan's Hours, Minutes and Seconds are components, not totals, so whole days
				// are not shown. A zero component adds no text at all.
				TimeSpan span = DateTime.Now - dateStart;
				if (span.Hours > 0) {
					time = time + span.Hours + "小时";
				}
				if (span.Minutes > 0) {
					time = time + span.Minutes + "分钟";
				}
				if (span.Seconds > 0) {
					time = time + span.Seconds + "秒";
				}

				Text expText = view_gameOver.transform.GetChild (0).GetChild (3).GetChild (0).GetComponent<Text> ();
				expText.text = "+0";
				Text goldText = view_gameOver.transform.GetChild (0).GetChild (3).GetChild (1).GetComponent<Text> ();
				goldText.text = "+0";
				Text standingsText = view_gameOver.transform.GetChild (0).GetChild (3).GetChild (2).GetComponent<Text> ();
				standingsText.text = "+0";
			} else if (GameRuleSetting.instance().mode == GameMode.Online || GameRuleSetting.instance().mode == GameMode.History) {
				view_gameOver.GetComponent<GameResult> ().startSeat = firstSeat;
				view_gameOver.GetComponent<GameResult> ().isOnlineGame = true;

				// Example: 3725 s gives 1 hour with 125 left, then 2 minutes with 5 left, then 5
				// seconds. A duration of exactly 60 s shows only minutes. If every part is zero,
				// time stays null, which C# concatenation treats as empty.
				int remainder = result.gamecosttime;
				int perPart = remainder / (60 * 60);
				if (perPart > 0) {
					time = time + perPart + "小时";
					remainder %= (60 * 60);
				}
				perPart = remainder / 60;
				if (perPart > 0) {
					time = time + perPart + "分钟";
					remainder %= 60;
				}
				perPart = remainder;
				if (perPart > 0) {
					time = time + perPart + "秒";
				}
				stepCount = result.countor;

				//经验等信息
				Text expText = view_gameOver.transform.GetChild (0).GetChild (3).GetChild (0).GetComponent<Text> ();
				Text goldText = view_gameOver.transform.GetChild (0).GetChild (3).GetChild (1).GetComponent<Text> ();
				Text standingsText = view_gameOver.transform.GetChild (0).GetChild (3).GetChild (2).GetComponent<Text> ();

                // With no local player, all three fields show +0. The loop below overwrites them
                // only if a list entry matches the logged-in user id.
                if (me == null)
                {
                    expText.text = "+0";
                    goldText.text = "+0";
                    standingsText.text = "+0";
                }


                foreach (PlayerBean pb in result.playerlist) {
					if (pb.userid == NetManager.Instance().userData.userid) {
						expText.text = pb.exp.ToString ();
						goldText.text = pb.gold.ToString ();
						// Positive standings get a plus sign; zero and negative values print as
						// they are, for example 3 gives "+3" and -2 gives "-2".
						if (pb.standings > 0) {
							standingsText.text = "+" + pb.standings.ToString ();
						} else {
							standingsText.text = pb.standings.ToString ();
						}
						break;
					}
				}
			} else if(GameRuleSetting.instance().mode == GameMode.Guide) {
				Text expText = view_gameOver.transform.GetChild (0).GetChild (3).GetChild (0).GetComponent<Text> ();
				expText.text = "+0";
				Text goldText = view_gameOver.transform.GetChild (0).GetChild (3).GetChild (1).GetComponent<Text> ();
				goldText.text = "+0";
				Text standingsText = view_gameOver.transform.GetChild (0).GetChild (3).GetChild (2).GetComponent<Text> ();
				standingsText.text = "+0";
			}

			// showGameResult gets a separate array, so any reordering it does leaves the turn
			// order in players untouched.
			GameObject[] realPlayers = new GameObject[players.Length];
			players.CopyTo(realPlayers, 0);
			view_gameOver.GetComponent<GameResult>().showGameResult(realPlayers);

            Text timeText = view_gameOver.transform.GetChild(0).GetChild(1).GetComponent<Text>();
			timeText.text = "本局游戏历时" + time + "   " + stepCount + "轮次";

			// The panel starts at local z 200 and slides to the origin.
			view_gameOver.transform.GetChild (0).localPosition = new Vector3(0f, 0f, 200f);
            view_gameOver.transform.GetChild(0).DOLocalMove(new Vector3(0f, 0f, 0f), AnimationTime);



		}

		/// <summary>
		/// Returns the board to an idle state for a new Single game. It destroys every card, noble
		/// and stone object and gives each player a fresh bean that keeps only userid and seatnum.
		/// The card and stone arrays keep their destroyed entries; only cards_order and each
		/// player's stones_pull are emptied, because those lists are reused later.
		/// </summary>
		private void ResetGame ()
		{
			state = GameState.Idle;
			index_turn = 0;
			stepCount = 0;
			oneReach = false;
			view_gameOver.SetActive (false);
			
			if (level3Cards != null) {
				foreach (GameObject go in level3Cards) {
					Destroy (go);
				}
			}
			if (level2Cards != null) {
				foreach (GameObject go in level2Cards) {
					Destroy (go);
				}
			}
			if (level1Cards != null) {
				foreach (GameObject go in level1Cards) {
					Destroy (go);
				}
			}
			if (showNobles != null) {
				foreach (GameObject go in showNobles) {
					Destroy (go);
				}
			}
			if (showCards != null) {
				foreach (GameObject go in showCards) {
					Destroy (go);
				}
			}
			if (whiteStones != null) {
				foreach (GameObject go in whiteStones) {
					Destroy (go);
				}
			}
			if (blueStones != null) {
				foreach (GameObject go in blueStones) {
					Destroy (go);
				}
			}
			if (greenStones != null) {
				foreach (GameObject go in greenStones) {
					Destroy (go);
				}
			}
			if (redStones != null) {
				foreach (GameObject go in redStones) {
					Destroy (go);
				}
			}
			if (brownStones != null) {
				foreach (GameObject go in brownStones) {
					Destroy (go);
				}
			}
			if (goldStones != null) {
				foreach (GameObject go in goldStones) {
					Destroy (go);
				}
			}
			if (cards_order != null) {
				foreach (GameObject go in cards_order) {
					Destroy (go);
				}
				// HandleCardHighlight loops over cards_order, so the list is emptied here rather
				// than left holding destroyed objects.
				cards_order.RemoveRange (0, cards_order.Count);
			}
			gameObject_whiteNum.SetActive (false);
			gameObject_blueNum.SetActive (false);
			gameObject_greenNum.SetActive (false);
			gameObject_redNum.SetActive (false);
			gameObject_brownNum.SetActive (false);
			gameObject_goldNum.SetActive (false);
			Text text = label_stonesNum.GetComponent<Text>();
			text.text = "0/10";

			if (players != null) {
				foreach (GameObject go in players) {
					go.transform.GetChild (3).gameObject.SetActive (false);
					Player playerScript = go.GetComponent<Player> ();
					UserActionBean playerOperBean = playerScript.actionBean;
					// stones_pull holds stone objects a player had taken out during a turn; they
					// are destroyed here so none remain in the scene.
					if (playerOperBean.stones_pull.Count > 0) {
						foreach (GameObject stone in playerOperBean.stones_pull) {
							Destroy (stone);
						}
						playerOperBean.stones_pull.RemoveRange (0, playerOperBean.stones_pull.Count);
					}

					PlayerBean pb = new PlayerBean(){
						stones = new StonesBean(),
						whiteCards = new List<CardBean>(),
						blueCards = new List<CardBean>(),
						greenCards = new List<CardBean>(),
						redCards = new List<CardBean>(),
						brownCards = new List<CardBean>(),
						wanteds = new List<CardBean>(),
						nobles = new List<NobleCardBean>()
					};
					pb.userid = playerScript.bean.userid;
					pb.seatnum = playerScript.bean.seatnum;
					playerScript.bean = pb;
					RefreshPlayerView(go);
				}
			}
			// Called last so it works on the freshly reset beans.
			showBackStoneArrow ();
		}

		public void ContinueGame()
		{
			audioPlayer.playSound(audioPlayer.sounds[5]);
			// Only Single mode restarts in the same scene, and ResetGame must run before
			// StartSingleGame. Every other mode leaves through exitGame.
			if (GameRuleSetting.instance ().mode == GameMode.Single) {
				ResetGame ();
				StartSingleGame ();

			} else if (GameRuleSetting.instance ().mode == GameMode.Online) {
				exitGame ();

			} else if (GameRuleSetting.instance().mode == GameMode.History) {
				exitGame();

			} else if (GameRuleSetting.instance().mode == GameMode.Guide) {
				exitGame();
			}
		}

		public void shareRecord()
		{
			audioPlayer.playSound(audioPlayer.sounds[4]);
			// Guide mode shows a toast and returns before any sharing call.
			if(GameRuleSetting.instance().mode == GameMode.Guide)
			{
				ShowToast("此模式不支持分享");
				return;
			}
			// Needs an active object named GlobalListener in the loaded scene; GameObject.Find
			// searches by that exact name.
			GlobalListener globalListener = GameObject.Find ("GlobalListener").GetComponent<GlobalListener> ();
			globalListener.ShareSDK_ShareScore();
		}

		public void exitGame()
		{
			timeNow = 0;
			audioPlayer.playSound(audioPlayer.sounds[4]);
			// Restores the device's normal screen sleep behaviour before leaving the scene.
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			if (GameRuleSetting.instance ().mode == GameMode.Online) {
				rtmpControl.StopRtmp ();
				// The leave-room request is sent only when there is no local player object.
				if (me == null) {
					NetManager.Instance ().RequestLeaveRoom ();
				}
				CommonFunc.FinishGame ();
			} else if (GameRuleSetting.instance ().mode == GameMode.History) {
				SysInfo.SetScreenOrientation (ScreenOrientation.Portrait);
				CommonFunc.ReturnSceneFromReplay ();
			} else {
				SysInfo.SetScreenOrientation (ScreenOrientation.Portrait);    //增加了横竖屏切换方法
				SceneManager.LoadScene ("Hall");
			}
		}

		/// <summary>
		/// boxOpened guards against running the slide twice. The method returns null when the box
		/// is already open, so callers must null-check the Tweener. Only x changes (to 180); y and
		/// z keep their current values.
		/// </summary>
		private Tweener OpenChooseBox(GameObject thePlayer)
		{
			Player playerScript = thePlayer.GetComponent<Player> ();
			UserActionBean playerOperBean = playerScript.actionBean;
			Transform chooseBoxTrans = thePlayer.transform.GetChild (1);
			Vector3 localOffset = chooseBoxTrans.localPosition;
			if (!playerOperBean.boxOpened) {
				playerOperBean.boxOpened = true;
				localOffset.x = 180;
				return chooseBoxTrans.DOLocalMove(localOffset, AnimationTime_openChooseBox);
			}
			return null;
		}

		/// <summary>
		/// Mirror of OpenChooseBox: slides child 1 back to x = 0 and returns null if the box is
		/// already closed.
		/// </summary>
		private Tweener CloseChooseBox(GameObject thePlayer)
		{
			Player playerScript = thePlayer.GetComponent<Player> ();
			UserActionBean playerOperBean = playerScript.actionBean;
			Transform chooseBoxTrans = thePlayer.transform.GetChild (1);
			Vector3 localOffset = chooseBoxTrans.localPosition;
			if (playerOperBean.boxOpened) {
				playerOperBean.boxOpened = false;
				localOffset.x = 0f;
				return chooseBoxTrans.DOLocalMove (localOffset, AnimationTime_openChooseBox);
			}
			return null;
		}

		/// <summary>
		/// Shows the highlight, child 5, on every table card and ordered card the local player can
		/// take according to judgeCard, and hides it on the rest. The selfTurn flag picks one of
		/// two background sprites. The sprite prefab is loaded from Resources for each highlighted
		/// card.
		/// </summary>
		private void HandleCardHighlight (bool selfTurn)
		{
			if (me == null) {
				return;
			}
			string bgName = selfTurn ? "bg_enableCard" : "bg_enableCard2";
			foreach (GameObject go in showCards) {
				// Unity objects compare equal to null once destroyed, so this check also skips
				// slots whose cards were destroyed.
				if (go != null) {
					Card cardScript = go.GetComponent<Card> ();
					GameObject highLight = go.transform.GetChild (5).gameObject;
					if (highLight != null) {
						if (judgeCard (me, cardScript.bean)) {
							highLight.SetActive (true);
							highLight.GetComponent<Image> ().sprite = Resources.Load<GameObject> ("Prefabs/Stones/Image/" + bgName).GetComponent<SpriteRenderer> ().sprite;
						} else {
							highLight.SetActive (false);
						}
					}
				}
			}
			foreach (GameObject go in cards_order) {
				if (go != null) {
					Card cardScript = go.GetComponent<Card> ();
					GameObject highLight = go.transform.GetChild (5).gameObject;
					if (highLight != null) {
						if (judgeCard (me, cardScript.bean)) {
							highLight.SetActive (true);
							highLight.GetComponent<Image> ().sprite = Resources.Load<GameObject> ("Prefabs/Stones/Image/" + bgName).GetComponent<SpriteRenderer> ().sprite;
						} else {
							highLight.SetActive (false);
						}
					}
				}
			}
		}
	}
}
