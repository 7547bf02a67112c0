/*
 * Moves a cargo ship along its channel and into a dock or repair slot, and gates clicks that place
 * workers on it. nextMove adds steps, clamps at 0 and moves the ship with a one-second tween.
 * Passing step 13 routes to moveToPort, while moveToWreck docks in the repair range instead. Dock
 * marks the ship arrived, blocks placement and claims the first free Port of a three-slot range;
 * arrival events fire only when a Port was found. ResetShip undoes all of this for a new round,
 * and RestoreScence places the ship from reconnection data without events.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Manila
{
    /// <summary>
    /// 货船：航道 0-13 格(13 为海盗位置)，越过 13 格进港；装载货物后船上座位随船移动。
    /// ports: 0-2 码头ABC，3-5 修理厂ABC；channelPoints: 航道各格的位置。
    /// </summary>
    public class Ship : MonoBehaviour
    {
        public const int CHANNEL_PIRATE = 13;

        public int id;
        public Port[] ports;
        public Transform[] channelPoints;

        public Action<Ship> onArrivedPortEvent;
        public Action<Ship> onArrivedWreckEvent;

        private Goods goods;
        private int step = 0;
        private bool arrivedPort = false;
        private bool pirateRobbery = false;
        private bool stayOnShipEnable = false;
        private PanelPutPartnerToShip panelPutPartnerToShip;
        private Vector3 startPosition;
        private bool hasStartPosition = false;
        private Tweener moveTween;

        public void Init(PanelPutPartnerToShip panelPutPartnerToShip)
        {
            this.panelPutPartnerToShip = panelPutPartnerToShip;
            // The start position is captured only on the first Init, so a later Init after the
            // ship has moved does not replace it.
            if (!hasStartPosition)
            {
                startPosition = transform.localPosition;
                hasStartPosition = true;
            }
            Button button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.RemoveListener(OnClick);
                // Removed before adding, so repeated Init calls leave one listener.
                button.onClick.AddListener(OnClick);
            }
        }

        /// <summary>
        /// 点击船只：在第一个空座位放置仆从
        /// </summary>
        public void OnClick()
        {
            // Clicks are ignored before cargo is loaded, after docking, or when every seat already
            // holds a worker.
            if (!stayOnShipEnable || arrivedPort || goods == null || isPartnersFull() || panelPutPartnerToShip == null)
            {
                return;
            }
            panelPutPartnerToShip.Show(this);
        }

        public void CarryGoods(Goods goods)
        {
            this.goods = goods;
            if (goods != null)
            {
                // SetParent keeps the world position, so localPosition is then zeroed to put the
                // cargo at the ship's origin, where it moves with the ship.
                goods.transform.SetParent(transform);
                goods.transform.localPosition = Vector3.zero;
                goods.gameObject.SetActive(true);
            }
        }

        public Goods GetGoods()
        {
            return goods;
        }

        /// <summary>
        /// 已到码头或修理厂
        /// </summary>
        public bool isShipArrivedPort()
        {
            return arrivedPort;
        }

        public int GetCurrentChannel()
        {
            return step;
        }

        /// <summary>
        /// 前进(负数后退)steps格，不低于0格；越过13格进港
        /// </summary>
        public void nextMove(int steps)
        {
            if (arrivedPort)
            {
                return;
            }

            // For example, from step 2, nextMove(-5) gives -3, which is clamped to 0. From step
            // 12, nextMove(3) gives 15, and the ship docks.
            step += steps;
            if (step < 0)
            {
                step = 0;
            }

            // Step 13 itself still moves along the channel; only 14 or more docks.
            if (step > CHANNEL_PIRATE)
            {
                moveToPort();
                return;
            }

            // A zero-step call still tweens to the current point but plays no sound.
            if (steps != 0)
            {
                AudioManager_Manila.Instance.PlayExfSound(AudioType_Manila.Sound_Ship_Moving);
            }
            MoveTo(GetChannelPosition(step), 1.0f);
        }

        public bool isPartnersFull()
        {
            if (goods == null || goods.GetRedCostButtons() == null)
            {
                // A ship with no cargo or no seat array counts as full, so OnClick rejects it.
                return true;
            }
            foreach (RedCostButton button in goods.GetRedCostButtons())
            {
                // Null entries are skipped and never count as free seats.
                if (button != null && !button.HasPartnerStayOn())
                {
                    return false;
                }
            }
            return true;
        }

        public void SetStayOnShipEnable(bool enable)
        {
            stayOnShipEnable = enable;
        }

        /// <summary>
        /// 驶入第一个空码头
        /// </summary>
        public void moveToPort()
        {
            if (arrivedPort)
            {
                return;
            }
            // When this is called directly rather than from nextMove, the step is raised to 14 so
            // the ship reads as past the channel.
            if (step <= CHANNEL_PIRATE)
            {
                step = CHANNEL_PIRATE + 1;
            }
            Port port = Dock(0);
            AudioManager_Manila.Instance.PlayExfSound(AudioType_Manila.Sound_Ship_Arrive);
            // If all three docks are taken, the ship is still marked arrived and the sound still
            // plays, but it does not move and no event fires.
            if (port != null && onArrivedPortEvent != null)
            {
                onArrivedPortEvent(this);
            }
        }

        /// <summary>
        /// 驶入第一个空修理厂
        /// </summary>
        public void moveToWreck()
        {
            if (arrivedPort)
            {
                return;
            }
            // The repair range starts at ports index 3. The step is left unchanged here.
            Port port = Dock(3);
            AudioManager_Manila.Instance.PlayExfSound(AudioType_Manila.Sound_Ship_Wreck);
            if (port != null && onArrivedWreckEvent != null)
            {
                onArrivedWreckEvent(this);
            }
        }

        public void SetShipPirateRobbery(bool robbery)
        {
            pirateRobbery = robbery;
        }

        public bool isShipPirateRobbery()
        {
            return pirateRobbery;
        }

        /// <summary>
        /// 新一轮：卸下货物，回到起点
        /// </summary>
        public void ResetShip()
        {
            if (goods != null)
            {
                // The cargo is hidden but stays parented under the ship.
                goods.gameObject.SetActive(false);
            }
            goods = null;
            step = 0;
            arrivedPort = false;
            pirateRobbery = false;
            stayOnShipEnable = false;
            // Killing the tween first stops an unfinished move from pulling the ship away after it
            // is put back at the start position.
            if (moveTween != null)
            {
                moveTween.Kill();
                moveTween = null;
            }
            if (hasStartPosition)
            {
                transform.localPosition = startPosition;
            }
        }

        /// <summary>
        /// 断线恢复：直接放到 step 格，大于13格停进码头(不再触发到港事件)
        /// </summary>
        public void RestoreScence(GameInfo.GameInfo_Ship info)
        {
            if (info == null)
            {
                return;
            }
            // Negative steps from the data are clamped to 0, matching nextMove.
            step = info.step < 0 ? 0 : info.step;
            if (step > CHANNEL_PIRATE)
            {
                // Dock is used directly, without the arrival sounds or events, so restoring does
                // not re-run arrival handling.
                Dock(0);
            }
            else
            {
                // The ship is placed immediately instead of being tweened.
                transform.position = GetChannelPosition(step);
            }
        }

        private Port Dock(int first)
        {
            arrivedPort = true;
            stayOnShipEnable = false;
            // Checks indices first to first+2 that exist in the array. With first 3 and six ports,
            // these are indices 3, 4 and 5.
            for (int i = first; i < first + 3 && ports != null && i < ports.Length; i++)
            {
                if (ports[i] != null && !ports[i].isShipArrived())
                {
                    ports[i].SetArrivedShip(this);
                    MoveTo(ports[i].transform.position, 1.0f);
                    return ports[i];
                }
            }
            return null;
        }

        private Vector3 GetChannelPosition(int channel)
        {
            if (channelPoints != null && channel >= 0 && channel < channelPoints.Length && channelPoints[channel] != null)
            {
                return channelPoints[channel].position;
            }
            // An unset or out-of-range point returns the current position, so the tween stays in
            // place.
            return transform.position;
        }

        private void MoveTo(Vector3 position, float duration)
        {
            // The previous tween is killed so two moves never drive the transform at once.
            if (moveTween != null)
            {
                moveTween.Kill();
            }
            moveTween = transform.DOMove(position, duration);
        }
    }
}
