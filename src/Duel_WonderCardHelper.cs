/*
 * Holds the twelve wonder cards as a pipe-separated text table, parses them once into card data
 * keyed by number, and answers cost, build-condition and build requests for duel players. Parsing
 * runs in the private constructor on the first GetInstance call, so every later lookup reads the
 * same dictionary. BuildConditions and BuildBy both price a wonder through GetBuildCost, which
 * hands the card's costs to the player's own cost calculation with a discount from development
 * card 402. BuildBy then charges the player, may pay the trade amount to an opponent holding card
 * 403, marks the wonder built and lets the game update the player.
 */
using System.Collections.Generic;

/// <summary>
/// 奇观卡数据，建造条件与建造
/// </summary>
public class Duel_WonderCardHelper
{
    /// <summary>
    /// Created lazily by GetInstance; never reset afterwards.
    /// </summary>
    private static Duel_WonderCardHelper instance = null;

    /// <summary>
    /// Default value (canTake false, totalCost 0) is what BuildConditions returns for every
    /// rejected case.
    /// </summary>
    public struct BuildConditionsResult
    {
        public bool canTake;
        public int totalCost;
    }

    // 编号|名称|花费|收益 ($金币 -对手失去金币 *分数 !盾牌 ?任选其一的资源)|其他效果
    private static readonly string[] WONDERS = {
        "1|亚壁古道|PPCCSS|$3 -3 *3|再来一回合",
        "2|马克西穆斯竞技场|SSWG|!1 *3|摧毁对手一张加工品(灰色)卡牌",
        "3|罗德岛巨像|CCCG|!2 *3|",
        "4|亚历山大图书馆|WWWGP|*4|从游戏开始时移除的成就卡中随机抽三张，选择一张",
        "5|亚历山大灯塔|WSPP|?WCS *4|",
        "6|空中花园|WWGP|$6 *3|再来一回合",
        "7|摩索拉斯王陵墓|CCGGP|*2|从弃牌堆中选择一张卡牌免费建造",
        "8|比雷埃夫斯港|WWSC|?GP *2|再来一回合",
        "9|金字塔|SSSP|*9|",
        "10|狮身人面像|SCGG|*6|再来一回合",
        "11|宙斯神像|SWCPP|!1 *3|摧毁对手一张原材料(棕色)卡牌",
        "12|阿尔忒弥斯神庙|WSGP|$12|再来一回合",
    };

    /// <summary>
    /// Filled only by the constructor; Add throws if the table repeats a card number.
    /// </summary>
    private Dictionary<int, Duel_WonderCard_Data> wonderDatas = new Dictionary<int, Duel_WonderCard_Data>();

    public static Duel_WonderCardHelper GetInstance()
    {
        if (instance == null)
        {
            instance = new Duel_WonderCardHelper();
        }
        return instance;
    }

    private Duel_WonderCardHelper()
    {
        // Each row splits into exactly five fields, so the trailing empty effect column still
        // yields an empty f[4].
        foreach (string line in WONDERS)
        {
            string[] f = line.Split('|');
            Duel_WonderCard_Data data = new Duel_WonderCard_Data();
            data.cardNo = int.Parse(f[0]);
            data.name = f[1];
            data.costResources = Duel_ResourceBean.Parse(f[2]);
            string text = "花费：" + ResourceText(data.costResources) + "。";
            // Effects are space-separated tokens whose first character picks the field, e.g. "!2
            // *3" sets conflict 2 and score 3 and appends "2个盾牌。3分。".
            foreach (string e in f[3].Split(' '))
            {
                // '?' tokens carry resource letters, not a number, so only they skip int.Parse.
                int v = e[0] == '?' ? 0 : int.Parse(e.Substring(1));
                switch (e[0])
                {
                    case '$': data.worth.gold = v; text += "获得" + v + "金币。"; break;
                    case '-': data.worth.oppoLoseGold = v; text += "对手失去" + v + "金币。"; break;
                    case '*': data.worth.score = v; text += v + "分。"; break;
                    case '!': data.worth.conflict = v; text += v + "个盾牌。"; break;
                    case '?': data.worth.orResources = Duel_ResourceBean.Parse(e.Substring(1)); text += "每回合产出" + ResourceText(data.worth.orResources, "或") + "。"; break;
                }
            }
            // Description is cost text, then effect texts in token order, then the free-text other
            // effect.
            data.description = text + f[4];
            wonderDatas.Add(data.cardNo, data);
        }
    }

    /// <summary>
    /// Without join each resource is its name plus count, concatenated; with join the counts are
    /// dropped and names are separated by join, e.g. "玻璃或石头".
    /// </summary>
    public static string ResourceText(Duel_ResourceBean res, string join = "")
    {
        string[] names = { "玻璃", "黏土", "纸莎草", "石头", "木材" };
        string text = "";
        // Index i maps to names[i]; resources with count 0 are omitted, so an all-zero bean gives
        // an empty string.
        for (int i = 0; i < 5; i++)
        {
            int n = res.Get(i).resourceNum;
            if (n > 0)
                text += (text.Length > 0 ? join : "") + names[i] + (join.Length > 0 ? "" : n.ToString());
        }
        return text;
    }

    /// <summary>
    /// Returns null for a number not in the table; callers check this before pricing.
    /// </summary>
    public Duel_WonderCard_Data GetWonderCardData(int cardNo)
    {
        Duel_WonderCard_Data data;
        wonderDatas.TryGetValue(cardNo, out data);
        return data;
    }

    // 建筑学(402)：建造奇观少花费 2 个资源
    public int GetBuildCost(Duel_PlayerInfo p, int cardNo, out int trade)
    {
        Duel_WonderCard_Data data = GetWonderCardData(cardNo);
        // trade comes back from the player's own calculation; BuildBy pays it to the opponent when
        // they hold card 403.
        return p.GetBuildCost(data.costGold, data.costResources, p.HasDevelopCard(402) ? 2 : 0, out trade);
    }

    public BuildConditionsResult BuildConditions(Duel_PlayerInfo p, int cardNo)
    {
        BuildConditionsResult result = new BuildConditionsResult();
        // Rejects a missing player, an unknown card, a wonder the player does not own, or one
        // already built, before GetBuildCost could dereference missing data.
        if (p == null || GetWonderCardData(cardNo) == null || !p.wonders.ContainsKey(cardNo) || p.wonders[cardNo].isBuilt)
        {
            return result;
        }
        int trade;
        result.totalCost = GetBuildCost(p, cardNo, out trade);
        // Affordable when the discounted total does not exceed the player's current gold.
        result.canTake = result.totalCost <= p.rGold;
        return result;
    }

    // 建造奇观：付出花费，计算奇观收益
    public void BuildBy(int playerId, int eraCard, int wonderCard)
    {
        Duel_Game game = Duel_Game.Instance();
        Duel_PlayerInfo info = game.GetPlayerInfoById(playerId);
        Duel_PlayerInfo oppo = game.GetOppoPlayerInfoById(playerId);
        // Returns before any payment when the player or card is unknown.
        if (info == null || GetWonderCardData(wonderCard) == null)
        {
            return;
        }
        // A wonder not yet in the player's hand is added first so the isBuilt flag below has an
        // entry to set.
        if (!info.wonders.ContainsKey(wonderCard))
        {
            info.AddWonderCardsInfo(new int[] { wonderCard });
        }
        int trade;
        int cost = GetBuildCost(info, wonderCard, out trade);
        info.rGold -= cost;
        // Gold is clamped so a cost above the balance leaves 0 rather than a negative amount.
        if (info.rGold < 0)
            info.rGold = 0;
        if (oppo.HasDevelopCard(403))
            oppo.rGold += trade;
        // Marked built before the game update so that update sees the wonder as built.
        info.wonders[wonderCard].isBuilt = true;
        game.BuildWonderToUpdatePlayerInfo(playerId, wonderCard);
    }
}
