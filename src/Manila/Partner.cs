/*
 * Represents a player's worker piece and the placement slot it occupies. stayOnRedCostButton links
 * piece and slot in both directions, snaps the piece onto the slot, and can play a placement sound
 * chosen by slot ID. Leaving a slot unlinks the two. DestoryObject drops the link and destroys the
 * piece.
 */
using UnityEngine;

namespace Manila
{
    /// <summary>
    /// 玩家的仆从棋子
    /// </summary>
    public class Partner : MonoBehaviour
    {
        public int playerSeatnum;

        private RedCostButton redCostButton;

        public bool isStayedOn()
        {
            return redCostButton != null;
        }

        public RedCostButton GetRedCostButton()
        {
            return redCostButton;
        }

        public void SetRedCostButton(RedCostButton redCostButton)
        {
            this.redCostButton = redCostButton;
        }

        /// <summary>
        /// 停在岗位上(双向关联)并移到岗位位置；stay=false 离开岗位。playSound 播放放置音效
        /// </summary>
        public void stayOnRedCostButton(RedCostButton button, bool stay, bool playSound = false)
        {
            if (button == null)
            {
                return;
            }

            if (stay)
            {
                redCostButton = button;
                // redCostButton is set first, so SetPartnerStayOn sees a slot already assigned and
                // does not overwrite it.
                button.SetPartnerStayOn(this, true);
                // SetParent keeps the world position, so localPosition is zeroed next to snap the
                // piece onto the slot.
                transform.SetParent(button.transform);
                transform.localPosition = Vector3.zero;
                gameObject.SetActive(true);
                if (playSound)
                {
                    AudioManager_Manila.Instance.PlayExfSound(GetLaySound(button.ID));
                }
            }
            else
            {
                button.SetPartnerStayOn(this, false);
                // Only clears the piece's own link when it points at this slot, so leaving a slot
                // the piece no longer holds keeps its current one.
                if (redCostButton == button)
                {
                    redCostButton = null;
                }
            }
        }

        private static string GetLaySound(int positionflag)
        {
            // For example, ID 5 is not at most 1 or 3 but is at most 6, so it gets the port sound.
            // ID 10 gets the insurance sound and 11 or above the ship sound.
            if (positionflag <= 1)
                return AudioType_Manila.Sound_Lay_Navigator;
            if (positionflag <= 3)
                return AudioType_Manila.Sound_Lay_Pirate;
            if (positionflag <= 6)
                return AudioType_Manila.Sound_Lay_Port;
            if (positionflag <= 9)
                return AudioType_Manila.Sound_Lay_Wreck;
            if (positionflag == 10)
                return AudioType_Manila.Sound_Lay_Insurance;
            return AudioType_Manila.Sound_Lay_Ship;
        }

        public void DestoryObject()
        {
            redCostButton = null;
            Destroy(gameObject);
        }
    }
}
