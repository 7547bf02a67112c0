/*
 * Adds each player's stock holdings to their money at game end. GetStockValue prices each
 * company's unmortgaged shares at the market price. PlayStockAnim writes money plus that value to
 * the player's seat panel, and to the self panel for the local seat, then starts a score animation
 * for the stock value alone.
 */
using System.Collections.Generic;
using Manila;

/// <summary>
/// 游戏结束股票折算动画：每个玩家未抵押的股票按市场价格计入金币并显示
/// </summary>
public class Anim_StockCalculate
{
    private MNL_MainGame mainGame;

    public Anim_StockCalculate(MNL_MainGame mainGame)
    {
        this.mainGame = mainGame;
    }

    /// <summary>
    /// 股票价值 = Σ(持有数 - 抵押数) × 市场价格
    /// </summary>
    public static int GetStockValue(PlayerInfoData playerInfo, int[] stockPrices)
    {
        int value = 0;
        if (playerInfo != null && playerInfo.stocks != null && stockPrices != null)
        {
            foreach (StockData stock in playerInfo.stocks)
            {
                // Stocks whose flag has no price, or that have no unmortgaged shares, add nothing.
                // Example: 3 held, 1 mortgaged and a price of 10 add 20.
                if (stock.flag >= 0 && stock.flag < stockPrices.Length && stock.num > stock.loannum)
                {
                    value += (stock.num - stock.loannum) * stockPrices[stock.flag];
                }
            }
        }
        return value;
    }

    public void PlayStockAnim()
    {
        MNL_Player[] players = MNL_MainGame.GetPlayers();
        if (players == null)
        {
            return;
        }

        AudioManager_Manila.Instance.PlayExfSound(AudioType_Manila.Sound_Calculate_Result);
        int[] stockPrices = mainGame.panelMarketStockPrice.GetStockPrice();
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i] == null || players[i].GetPlayerInfo() == null)
            {
                continue;
            }

            PlayerInfoData playerInfo = players[i].GetPlayerInfo();
            int seatnum = playerInfo.seatnum;
            int value = GetStockValue(playerInfo, stockPrices);
            // seatnum indexes panelPlayers directly, so seat numbers must match panel order.
            mainGame.panelPlayers[seatnum].SetGameOverPlayerCoinNum(playerInfo.money + value);
            if (seatnum == MNL_MainGame.GetUserselfSeatnum())
            {
                mainGame.panelPlayerSelf.SetGameOverPlayerCoinNum(playerInfo.money + value);
            }
            mainGame.PanelPlayerScoreAnimPlay(seatnum, value);
        }
    }
}
