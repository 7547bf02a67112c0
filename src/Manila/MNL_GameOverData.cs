/*
 * Holds one player's end-of-game result: identity, seat, nickname, icon URL, money, gold,
 * experience and standings, plus a completion flag.
 */
namespace Manila
{
    /// <summary>
    /// 游戏结束排名数据(列表顺序即名次)
    /// </summary>
    public class MNL_GameOverData
    {
        public bool iscomplete;
        public int userid;
        public int seatnum;
        public string nickname;
        public string iconurl;
        public int money;
        public int gold;
        public int exp;
        public int standings;
    }
}
