/// <summary>
/// 一张奇观卡：花费与建造后的收益
/// </summary>
public class Duel_WonderCard_Data
{
    /// <summary>
    /// Key used by the helper's dictionary and by players' wonder maps.
    /// </summary>
    public int cardNo;
    public string name;
    /// <summary>
    /// Built at parse time from cost and effect texts.
    /// </summary>
    public string description;
    public int costGold;
    public Duel_ResourceBean costResources;
    /// <summary>
    /// Created with the card so the parser can set worth fields directly.
    /// </summary>
    public Worth worth = new Worth();

    public class Worth
    {
        public int gold;
        public int oppoLoseGold;                 // 对手失去的金币
        public int score;
        public int conflict;
        public Duel_ResourceBean orResources;    // 每回合任选其一的资源
    }
}
