/*
 * Pairs a player's user id and seat with that player's score for one round.
 */
namespace Manila
{
    /// <summary>
    /// 单局结束玩家得分
    /// </summary>
    public class PlayerScore
    {
        public int userid;
        public int seatnum;
        public int score;
    }
}
