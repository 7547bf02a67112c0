/*
 * Records which ship, if any, occupies one dock or repair slot. Ship.Dock claims the first
 * unoccupied Port in its range, and Init clears it for reuse.
 */
using UnityEngine;

namespace Manila
{
    /// <summary>
    /// 码头(A/B/C)或修理厂(A/B/C)，每处停一条船
    /// </summary>
    public class Port : MonoBehaviour
    {
        private Ship arrivedShip;

        public void Init()
        {
            arrivedShip = null;
        }

        public bool isShipArrived()
        {
            return arrivedShip != null;
        }

        public Ship GetArrivedShip()
        {
            return arrivedShip;
        }

        public void SetArrivedShip(Ship ship)
        {
            arrivedShip = ship;
        }
    }
}
