/*
 * Describes one stock icon on a player panel: its kind and whether it is mortgaged.
 */
namespace Manila
{
    /// <summary>
    /// 玩家面板上的一个股票图标
    /// </summary>
    public class PlayerPanelStockInfo
    {
        public int flag;
        public bool isMortgage;
    }
}
