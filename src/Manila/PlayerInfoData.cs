/*
 * Holds one player's state: ids, seat, money, worker count, stock list with client-derived totals,
 * initial stock kinds, and online and ready flags.
 */
using System.Collections.Generic;

namespace Manila
{
    /// <summary>
    /// 玩家游戏数据
    /// </summary>
    public class PlayerInfoData
    {
        public int userid;
        public int seatnum;
        public int money;
        public int partnernum;
        public List<StockData> stocks;
        public int stocknum;            // 持股总数，客户端计算
        public int loannum;             // 抵押总数，客户端计算
        public List<int> initstocks;    // 开局分到的股票种类
        public bool isonline;
        public bool isready;
    }
}
