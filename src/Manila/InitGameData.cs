/*
 * Carries the player list and the stock data used when a game starts.
 */
using System.Collections.Generic;

namespace Manila
{
    /// <summary>
    /// 游戏开始初始化数据
    /// </summary>
    public class InitGameData
    {
        public List<PlayerInfoData> playerlist;
        public List<StockData> stocks;
    }
}
