/*
 * Shows a panel of partner icons for a ship's occupied red-cost slots, then previews or clears the
 * local player's icon in the next free slot. Show caches the buttons and the filled count in num,
 * so BoardShip and CancelBoardShip act only after a Show call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Manila
{
	public class PirateBoardShip : MonoBehaviour {

		public Image[] imagePosition;
		public Sprite[] spritePartnerIcon;

		private RedCostButton[] redCostButtons;

		public int num=0;

		public void Dismiss()
		{
			this.gameObject.SetActive(false);
		}

		public void Show(Ship ship)
		{
			foreach (var i in imagePosition) {
				i.gameObject.SetActive (false);
			}

			num = 0;

			redCostButtons = ship.GetGoods().GetRedCostButtons();
			// If the ship has more buttons than image slots, the panel stays hidden.
			if (imagePosition != null && redCostButtons != null  && redCostButtons.Length <= imagePosition.Length) {

				for (int i = 0; i < redCostButtons.Length; i++) {

					if (redCostButtons[i] != null ) {

						var p = redCostButtons[i].GetPartner ();
						if (p != null) {

							// Icons are packed from slot 0. With partners on buttons 0 and 2,
							// images 0 and 1 fill and num ends at 2.
							imagePosition[num].gameObject.SetActive(true);
							imagePosition[num].sprite = spritePartnerIcon[p.playerSeatnum];
							num++;
						}
					}
				}

				this.gameObject.SetActive (true);
			}
		}

		public void BoardShip()
		{
			// num is not advanced, so repeated calls rewrite the same slot.
			if (redCostButtons != null && redCostButtons.Length > 0 && num  < redCostButtons.Length) {

				imagePosition [num].gameObject.SetActive (true);
				imagePosition [num].sprite = spritePartnerIcon[MNL_MainGame.GetPlayer().GetPlayerInfo().seatnum];
			}
		}

		public void CancelBoardShip()
		{
			if (redCostButtons != null && redCostButtons.Length > 0 && num  < redCostButtons.Length) {

				imagePosition [num].gameObject.SetActive (false);
				imagePosition [num].sprite = null;
			}
		}
	}
}
