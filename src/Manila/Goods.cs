/*
 * Holds one cargo's id, its coin value and the seat buttons that travel with it. Ship.CarryGoods
 * parents the cargo under a ship, and Ship.isPartnersFull reads its seats.
 */
using UnityEngine;

namespace Manila
{
    /// <summary>
    /// 货物(0-3 与股票种类相同)：货物价值和船上的座位
    /// </summary>
    public class Goods : MonoBehaviour
    {
        public int id;
        public int coinnum;                     // 到港时分给船上仆从的金币
        public RedCostButton[] redCostButtons;  // 船上座位

        public int GetCoinnum()
        {
            return coinnum;
        }

        public RedCostButton[] GetRedCostButtons()
        {
            return redCostButtons;
        }
    }
}
