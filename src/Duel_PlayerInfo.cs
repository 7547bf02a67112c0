/*
 * Holds one player's game state and the rules that change it. InitData must run before the other
 * methods, which use the collections it creates. Resource gains and losses also reset the
 * opponent's purchase prices through the bean passed in. Development cards add gold, score or a
 * science entry. GetBuildCost turns a card's cost into gold by searching the choice resources for
 * the cheapest set of units to buy.
 */
using System.Collections.Generic;

/// <summary>
/// 一个玩家的游戏数据：金币、分数、资源、链条、科技、已建造的卡牌和奇观
/// </summary>
public class Duel_PlayerInfo
{
    public const int DEFAULT_PRICE = 2;          // 向银行购买资源的基础价格 (另加对手的产量)

    public int playerId;
    public string nickname;
    public string avatarurl;

    public int rGold;
    public int score;
    public int forcePoint;                        // 军事力量 (盾牌数)

    public int[] militaryGoldPunishment;          // [1]==2 / [2]==5：对手推进冲突标记时本方会失去的金币标记
    public Dictionary<int, int> ownScience;       // 科技图标 -> 数量 (0 为法律成就卡)
    public Dictionary<int, List<int>> earCards;   // 卡牌类型 -> 已建造的时代卡牌
    public Dictionary<int, Duel_WonderCardBean> wonders;
    public List<int> chainFlag;                   // 可以免费建造的链条卡牌
    public List<int> ownDevelop;                  // 已获得的成就卡

    public Duel_ResourceBean resource;            // 产量与购买单价
    public Duel_ResourceBean resFixedCost;        // 固定价格为 1 的资源
    public List<Duel_ResourceBean> tempResource;  // 每回合可任选其一的资源

    public void InitData()
    {
        // Starting gold is 7, and every resource price starts at 2.
        rGold = 7;
        score = 0;
        forcePoint = 0;
        militaryGoldPunishment = new int[] { 0, 2, 5 };
        ownScience = new Dictionary<int, int>();
        earCards = new Dictionary<int, List<int>>();
        wonders = new Dictionary<int, Duel_WonderCardBean>();
        chainFlag = new List<int>();
        ownDevelop = new List<int>();
        resource = new Duel_ResourceBean();
        for (int i = 0; i < 5; i++)
        {
            resource.Get(i).resourcePrice = DEFAULT_PRICE;
        }
        resFixedCost = new Duel_ResourceBean();
        tempResource = new List<Duel_ResourceBean>();
    }

    public void AddWonderCardsInfo(int[] wonderNos)
    {
        foreach (int no in wonderNos)
        {
            if (!wonders.ContainsKey(no))
            {
                Duel_WonderCardBean bean = new Duel_WonderCardBean();
                bean.cardNo = no;
                wonders.Add(no, bean);
            }
        }
    }

    public void AddChainFlag(int chainCardId)
    {
        // Numbers at or below 0 and repeats are ignored.
        if (chainCardId > 0 && !chainFlag.Contains(chainCardId))
        {
            chainFlag.Add(chainCardId);
        }
    }

    // 增加产量，对手购买这些资源的价格随之上涨 (对手价格固定为 1 时不变)
    public void AddResources(Duel_ResourceBean res, Duel_ResourceBean oppoResource)
    {
        if (res == null)
            return;
        for (int i = 0; i < 5; i++)
        {
            resource.Get(i).resourceNum += res.Get(i).resourceNum;
            // A price fixed at 1 is left alone. Otherwise the opponent pays 2 plus this player's
            // count, e.g. 2 stone makes the opponent's stone cost 4.
            if (oppoResource != null && oppoResource.Get(i).resourcePrice != 1)
            {
                oppoResource.Get(i).resourcePrice = resource.Get(i).resourceNum + DEFAULT_PRICE;
            }
        }
    }

    // 卡牌被摧毁后减少产量，对手的价格随之下降
    public void RemoveResources(Duel_ResourceBean res, Duel_ResourceBean ownResource, Duel_ResourceBean otherResource)
    {
        if (res == null)
            return;
        for (int i = 0; i < 5; i++)
        {
            Duel_ResourceItem own = ownResource.Get(i);
            // Counts are taken from the passed ownResource and stop at 0. The other side's price
            // is then set to that count plus 2, unless it is fixed at 1.
            own.resourceNum -= res.Get(i).resourceNum;
            if (own.resourceNum < 0)
                own.resourceNum = 0;
            if (otherResource != null && otherResource.Get(i).resourcePrice != 1)
            {
                otherResource.Get(i).resourcePrice = own.resourceNum + DEFAULT_PRICE;
            }
        }
    }

    // 储备类卡牌：这些资源的购买价格固定为 1
    public void AddFixedResources(Duel_ResourceBean res)
    {
        if (res == null)
            return;
        for (int i = 0; i < 5; i++)
        {
            // Every resource the card produces costs this player 1. Because the price is 1, the
            // opponent's AddResources later leaves it unchanged.
            if (res.Get(i).resourceNum > 0)
            {
                resFixedCost.Get(i).resourceNum = 1;
                resFixedCost.Get(i).resourcePrice = 1;
                resource.Get(i).resourcePrice = 1;
            }
        }
    }

    public void AddTempResources(Duel_ResourceBean res)
    {
        if (res != null && !res.IsEmpty())
        {
            tempResource.Add(res);
        }
    }

    public void AddScience(int scienceID)
    {
        // IDs at or below 0 are ignored; key 0 is only set by card 404.
        if (scienceID <= 0)
            return;
        if (ownScience.ContainsKey(scienceID))
            ownScience[scienceID]++;
        else
            ownScience.Add(scienceID, 1);
    }

    public void AddEarCardInfo(int type, int cardId)
    {
        if (!earCards.ContainsKey(type))
        {
            earCards.Add(type, new List<int>());
        }
        // Repeats are kept, so each build counts in GetEarCardCount.
        earCards[type].Add(cardId);
    }

    // 获得成就卡：法律(404)是一个科技图标，农业、城市化、哲学立即得到金币或分数
    public void AddDevelopCard(int cardNo)
    {
        // Returning early means gaining the same card twice pays its gold and score only once.
        if (ownDevelop.Contains(cardNo))
            return;
        ownDevelop.Add(cardNo);
        if (cardNo == 404)
        {
            ownScience[0] = 1;
        }
        Duel_DevelopCard_Data data = Duel_Create_DevelopCard.Instance().GetDevelopCardData(cardNo);
        if (data != null)
        {
            rGold += data.gold;
            score += data.score;
        }
    }

    public bool HasDevelopCard(int cardNo)
    {
        return ownDevelop != null && ownDevelop.Contains(cardNo);
    }

    public int GetEarCardCount(int type)
    {
        return earCards.ContainsKey(type) ? earCards[type].Count : 0;
    }

    /// <summary>
    /// 建造的花费 = 金币 + 缺少的资源向银行购买的金币。先用自己的产量，再为每个可选资源挑选最省钱的一种，
    /// discount 张最贵的缺少资源免费 (建筑学、砌石)。trade 为其中付给银行的部分 (经济学时归对手)。
    /// </summary>
    public int GetBuildCost(int costGold, Duel_ResourceBean costResources, int discount, out int trade)
    {
        int[] need = new int[5];
        for (int i = 0; i < 5; i++)
        {
            int n = costResources == null ? 0 : costResources.Get(i).resourceNum;
            // Only the shortfall is bought: a cost of 2 stone with 1 produced leaves a need of 1.
            need[i] = n > resource.Get(i).resourceNum ? n - resource.Get(i).resourceNum : 0;
        }
        trade = MinTrade(need, 0, discount);
        return costGold + trade;
    }

    private int MinTrade(int[] need, int tempIndex, int discount)
    {
        // Base case, reached once every choice resource is assigned. Each missing unit is priced
        // at this player's bank price and the prices are sorted ascending. The last discount
        // entries, the dearest, are free: prices 2, 3, 4 with discount 2 sum to 2. A discount at
        // least the unit count gives 0.
        if (tempIndex >= tempResource.Count)
        {
            List<int> prices = new List<int>();
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < need[i]; j++)
                {
                    prices.Add(resource.Get(i).resourcePrice);
                }
            }
            prices.Sort();
            int sum = 0;
            for (int k = 0; k < prices.Count - discount; k++)
            {
                sum += prices[k];
            }
            return sum;
        }
        // Each choice resource either covers nothing or covers one needed unit of a type it
        // offers; need is restored after each try. E.g. needing one wood at 2 and one stone at 4,
        // with a wood-or-stone choice: skipping costs 6, covering wood costs 4, covering stone
        // costs 2, so 2 is returned.
        int best = MinTrade(need, tempIndex + 1, discount);
        for (int i = 0; i < 5; i++)
        {
            if (tempResource[tempIndex].Get(i).resourceNum > 0 && need[i] > 0)
            {
                need[i]--;
                int cost = MinTrade(need, tempIndex + 1, discount);
                need[i]++;
                if (cost < best)
                    best = cost;
            }
        }
        return best;
    }
}
