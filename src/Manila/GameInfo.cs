/*
 * Describes the board for reconnection: the harbor master's seat and price, each placement slot
 * with its occupant seat (-1 when empty), each ship's channel step and cargo flag, and the stock
 * data.
 */
using System.Collections.Generic;

namespace Manila
{
    /// <summary>
    /// 断线重连的桌面数据
    /// </summary>
    public class GameInfo
    {
        public GameInfo_HarborMaster harborMaster;
        public List<GameInfo_Position> positions;
        public List<GameInfo_Ship> ships;
        public List<StockData> stocks;

        /// <summary>
        /// 港务局长
        /// </summary>
        public class GameInfo_HarborMaster
        {
            public int seatnum;
            public int price;
        }

        /// <summary>
        /// 岗位上的仆从，seatnum为-1表示空位
        /// </summary>
        public class GameInfo_Position
        {
            public int seatnum;
            public int flag;
        }

        /// <summary>
        /// 船的位置(大于13表示已到港)和货物
        /// </summary>
        public class GameInfo_Ship
        {
            /// <summary>
            /// Ship.RestoreScence clamps a negative value to 0 and docks the ship when the value
            /// exceeds 13.
            /// </summary>
            public int step;
            public GameInfo_Goods goods;
        }

        public class GameInfo_Goods
        {
            public int flag;
        }
    }
}
