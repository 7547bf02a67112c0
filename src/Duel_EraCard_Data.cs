/*
 * Describes an era card parsed from one line of text. It holds the cost, split into gold and
 * resource letters, and a Worth object filled from prefixed benefit tokens. Fields that no token
 * sets keep their defaults of 0 or null.
 */
using System.Collections.Generic;

/// <summary>
/// 时代卡牌的类型 (earCards 的键)
/// </summary>
public enum Duel_EraCard_TYPE
{
    RAW = 1,           // 原材料 (棕色)
    MANUFACTURED = 2,  // 加工品 (灰色)
    COMMERCIAL = 3,    // 商业建筑 (黄色)
    CIVILIAN = 4,      // 市政建筑 (蓝色)
    SCIENTIFIC = 5,    // 科技建筑 (绿色)
    MILITARY = 6,      // 军事建筑 (红色)
    GUILD = 7,         // 行会 (紫色)
    WONDER = 8,        // 奇观
    GOLD = 9           // 金币
}

/// <summary>
/// 一张时代卡牌：花费与建造后的收益
/// </summary>
public class Duel_EraCard_Data
{
    public int ID;
    public int type;
    public string name;
    public int costGold;
    public Duel_ResourceBean costResources;
    /// <summary>
    /// Created with the card so Parse can set its members directly.
    /// </summary>
    public Worth worth = new Worth();

    public class Worth
    {
        public int gold;
        public int score;
        public int conflict;
        public int scienceID;
        public int chainEraCardID;                 // 拥有此卡后可以免费建造的卡牌
        public Duel_ResourceBean resources;        // 产量
        public Duel_ResourceBean oneResources;     // 价格固定为 1 的资源
        public Duel_ResourceBean orResources;      // 每回合任选其一的资源
        public SameTypeReward reward;
        public AdvancedSameTypeReward advReward;
    }

    // 按自己某类卡牌的数量获得金币
    public class SameTypeReward
    {
        public int elementType;
        public int eachWinGold;
    }

    // 行会：按双方中较多一方的某些类型卡牌数量获得金币，游戏结束时得分
    public class AdvancedSameTypeReward
    {
        public int[] elementTypes;
        public int eachWinGold;
    }

    /// <summary>
    /// 一行卡牌数据："编号 类型 名称 花费 收益..."。花费："-" 免费，数字为金币，字母为资源 (G 玻璃 C 黏土 P 纸莎草 S 石头 W 木材)。
    /// 收益：+产量 ?任选其一 =价格固定为1 $金币 *分数 !盾牌 #科技图标 >链条卡牌 r类型x金币 g类型,类型x金币(行会)
    /// </summary>
    public static Duel_EraCard_Data Parse(string line)
    {
        // Fields are split on single spaces, so a card name must be one token, and every token
        // after the fourth is a benefit.
        string[] f = line.Split(' ');
        Duel_EraCard_Data card = new Duel_EraCard_Data();
        card.ID = int.Parse(f[0]);
        card.type = int.Parse(f[1]);
        card.name = f[2];
        string cost = f[3] == "-" ? "" : f[3];
        int digits = 0;
        // The leading digits of the cost are gold and the rest are resource letters. Example: 2GP
        // gives 2 gold plus GP, 3C gives 3 gold plus C, SWG gives 0 gold and three letters, and
        // "-" becomes an empty string.
        while (digits < cost.Length && char.IsDigit(cost[digits]))
            digits++;
        card.costGold = digits > 0 ? int.Parse(cost.Substring(0, digits)) : 0;
        // Duel_ResourceBean.Parse is also called on an empty remainder, for free and gold-only
        // costs.
        card.costResources = Duel_ResourceBean.Parse(cost.Substring(digits));
        for (int i = 4; i < f.Length; i++)
        {
            // The first character picks the benefit and the rest is its value. A token with an
            // unrecognised prefix is skipped, and a repeated prefix overwrites the earlier value.
            string v = f[i].Substring(1);
            switch (f[i][0])
            {
                case '+': card.worth.resources = Duel_ResourceBean.Parse(v); break;
                case '?': card.worth.orResources = Duel_ResourceBean.Parse(v); break;
                case '=': card.worth.oneResources = Duel_ResourceBean.Parse(v); break;
                case '$': card.worth.gold = int.Parse(v); break;
                case '*': card.worth.score = int.Parse(v); break;
                case '!': card.worth.conflict = int.Parse(v); break;
                case '#': card.worth.scienceID = int.Parse(v); break;
                case '>': card.worth.chainEraCardID = int.Parse(v); break;
                case 'r':
                    {
                        // r2x3 sets elementType 2 with 3 gold each; a token without x makes p[1]
                        // throw.
                        string[] p = v.Split('x');
                        card.worth.reward = new SameTypeReward();
                        card.worth.reward.elementType = int.Parse(p[0]);
                        card.worth.reward.eachWinGold = int.Parse(p[1]);
                        break;
                    }
                case 'g':
                    {
                        string[] p = v.Split('x');
                        List<int> types = new List<int>();
                        // g1,2x1 gives elementTypes {1, 2} and 1 gold each; g8x0 gives {8} and 0
                        // gold.
                        foreach (string t in p[0].Split(','))
                            types.Add(int.Parse(t));
                        card.worth.advReward = new AdvancedSameTypeReward();
                        card.worth.advReward.elementTypes = types.ToArray();
                        card.worth.advReward.eachWinGold = int.Parse(p[1]);
                        break;
                    }
            }
        }
        return card;
    }
}
