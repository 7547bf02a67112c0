/*
 * Holds the ten achievement cards. The constructor splits each pipe-separated line of DEVELOPS
 * into a Duel_DevelopCard_Data and indexes it by ID. The shared instance, built on first access,
 * answers lookups by ID.
 */
using System.Collections.Generic;

/// <summary>
/// 一张成就卡 (发展标记)
/// </summary>
public class Duel_DevelopCard_Data
{
    public int ID;
    public string name;
    public int gold;          // 立即获得的金币
    public int score;         // 分数
    public string description;
}

/// <summary>
/// 成就卡数据 (401 - 410)
/// </summary>
public class Duel_Create_DevelopCard
{
    private static Duel_Create_DevelopCard instance = null;

    // 编号|名称|金币|分数|说明
    private static readonly string[] DEVELOPS = {
        "401|农业|6|4|立即获得6金币，游戏结束时获得4分",
        "402|建筑学|0|0|以后建造奇观少花费2个资源",
        "403|经济|0|0|对手向银行购买资源的金币归你所有",
        "404|法律|0|0|获得一个科技图标(天平)",
        "405|砌石|0|0|以后建造市政建筑(蓝色)少花费2个资源",
        "406|数学|0|0|游戏结束时每张成就卡获得3分(包括本卡)",
        "407|哲学|0|7|游戏结束时获得7分",
        "408|战略|0|0|以后建造的军事建筑多获得一个盾牌",
        "409|神学|0|0|以后建造的奇观都有再来一回合的效果",
        "410|城市化|6|0|立即获得6金币，以后通过链条免费建造时获得4金币",
    };

    private Dictionary<int, Duel_DevelopCard_Data> developDatas = new Dictionary<int, Duel_DevelopCard_Data>();

    public static Duel_Create_DevelopCard Instance()
    {
        if (instance == null)
        {
            instance = new Duel_Create_DevelopCard();
        }
        return instance;
    }

    private Duel_Create_DevelopCard()
    {
        foreach (string line in DEVELOPS)
        {
            // Each line needs five fields in the order ID, name, gold, score, description. A
            // non-numeric number field makes int.Parse throw, and a repeated ID makes
            // Dictionary.Add throw; both happen while the instance is first built.
            string[] f = line.Split('|');
            Duel_DevelopCard_Data data = new Duel_DevelopCard_Data();
            data.ID = int.Parse(f[0]);
            data.name = f[1];
            data.gold = int.Parse(f[2]);
            data.score = int.Parse(f[3]);
            data.description = f[4];
            developDatas.Add(data.ID, data);
        }
    }

    public Duel_DevelopCard_Data GetDevelopCardData(int id)
    {
        Duel_DevelopCard_Data data;
        // Unknown IDs leave data at its default, so callers receive null.
        developDatas.TryGetValue(id, out data);
        return data;
    }
}
