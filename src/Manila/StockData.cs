using System;

namespace Manila
{
    /// <summary>
    /// 股票数据：市场价格、玩家持股、购买时剩余股数、抵押请求共用
    /// </summary>
    [Serializable]
    public class StockData
    {
        public int flag;        // 股票(货物)种类 0-3
        public int price;       // 市场价格
        public int num;         // 持有数量 / 剩余数量 / 抵押数量
        public int loannum;     // 已抵押数量
    }
}
