/*
 * Game-over message body: the winner, how the game was won, and each player's experience, gold and
 * standing gains.
 */
using System.Collections.Generic;

/// <summary>
/// 游戏结束 (213) 的消息体；winType 见 Duel_GameWinType
/// </summary>
public class Duel_GameOverData
{
    public int winner;
    public int winType;
    public List<Duel_GameOverPlayerInfo> playerlist = new List<Duel_GameOverPlayerInfo>();

    public class Duel_GameOverPlayerInfo
    {
        public int playerId;
        public int addExp;
        public int addGold;
        public int addStanding;
    }
}
