/*
 * Builds the era card catalogue from the space-separated CARDS lines and creates the GameObjects
 * for each era's table. CreateEraCard_1 to _3 each pick a layout and pass the era's card numbers
 * to CreateEraCards, which places the cards row by row and records which cards rest on which.
 * CreateCard assembles one card from front, back and highlight children under the era's table
 * object. RestoreEraCard and RestoreEraCards serve reconnection: they reuse a card already in
 * Duel_Game.tableEraCardList or build a new one, then set its use type and hide it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 时代卡牌数据，以及按各时代的布局在桌面上摆放卡牌
/// </summary>
public class Duel_Create_EraCard
{
    private static Duel_Create_EraCard instance = null;

    // 编号 类型 名称 花费 收益 (格式见 Duel_EraCard_Data.Parse)
    private static readonly string[] CARDS = {
        // 第一时代
        "101 1 伐木场 - +W", "102 1 伐木营 1 +W", "103 1 黏土池 - +C", "104 1 黏土坑 1 +C", "105 1 采石场 - +S", "106 1 石坑 1 +S",
        "107 2 玻璃工坊 1 +G", "108 2 印刷厂 1 +P",
        "109 3 石料储备 3 =S", "110 3 黏土储备 3 =C", "111 3 木材储备 3 =W", "112 3 酒馆 - $4 >302",
        "113 6 马厩 W !1 >210", "114 6 驻军 C !1 >211", "115 6 栅栏 2 !1 >306", "116 6 哨塔 - !1",
        "117 5 工作坊 P *1 #5", "118 5 药剂师 G *1 #2", "119 5 缮写室 2 #6 >217", "120 5 药铺 2 #4 >218",
        "121 4 剧院 - *3 >221", "122 4 祭坛 - *3 >220", "123 4 浴场 S *3 >223",
        // 第二时代
        "201 1 锯木厂 2 +WW", "202 1 砖厂 2 +CC", "203 1 层岩采石场 2 +SS", "204 2 玻璃吹制坊 - +G", "205 2 晾晒室 - +P",
        "206 3 广场 3C ?GP", "207 3 商队旅馆 2GP ?WCS", "208 3 海关 4 =GP", "209 3 酿酒厂 - $6 >305",
        "210 6 养马场 CW !1", "211 6 兵营 3 !1", "212 6 靶场 SWP !2 >308", "213 6 阅兵场 CCG !2 >307", "214 6 城墙 SS !2",
        "215 5 学校 WPP *1 #2 >312", "216 5 实验室 WGG *1 #5 >311", "217 5 图书馆 SWG *2 #6", "218 5 诊所 CCS *2 #4",
        "219 4 法院 WWG *5", "220 4 神庙 WP *4 >318", "221 4 雕像 CC *4 >317", "222 4 讲坛 SW *4 >315", "223 4 渡槽 SSS *5",
        // 第三时代
        "301 3 商会 PP *3 r2x3", "302 3 灯塔 CCG *3 r3x1", "303 3 港口 WGP *3 r1x2", "304 3 军械库 SSG *3 r6x1", "305 3 竞技场 CSW *3 r8x2",
        "306 6 防御工事 SSCP !2", "307 6 马戏场 CCSS !2", "308 6 攻城工坊 WWWG !2", "309 6 兵工厂 CCCWW !3", "310 6 禁卫军营 8 !3",
        "311 5 天文台 SPP *2 #1", "312 5 大学 CGP *2 #1", "313 5 学院 SWGG *3 #3", "314 5 书房 WWGP *3 #3",
        "315 4 元老院 CCSP *5", "316 4 市政厅 SSSWW *7", "317 4 花园 CCWW *6", "318 4 万神殿 CWPP *6", "319 4 宫殿 CSWGG *7", "320 4 方尖碑 SSG *5",
        // 行会 (第三时代)
        "321 7 商人行会 CWGP g3x1", "322 7 船主行会 CSGP g1,2x1", "323 7 建筑师行会 SSCWG g8x0", "324 7 法官行会 WWCP g4x1",
        "325 7 科学家行会 CCWW g5x1", "326 7 放贷者行会 SSWW g9x0", "327 7 战术家行会 SSCP g6x1",
    };

    // 各时代的布局：每行 {卡牌数, 间隔, 是否正面}，从最远的一行到玩家可以拿取的一行
    private static readonly int[][] LAYOUT_1 = { new[] { 2, 2, 1 }, new[] { 3, 2, 0 }, new[] { 4, 2, 1 }, new[] { 5, 2, 0 }, new[] { 6, 2, 1 } };
    /// <summary>
    /// Each row is {count, spacing, face-up flag}. The era 1 and 2 layouts hold 2+3+4+5+6 = 20
    /// cards and era 3 holds 2+3+4+2+4+3+2 = 20. Era 3's row {2, 4, 0} uses double spacing to leave
    /// a gap in the middle.
    /// </summary>
    private static readonly int[][] LAYOUT_2 = { new[] { 6, 2, 1 }, new[] { 5, 2, 0 }, new[] { 4, 2, 1 }, new[] { 3, 2, 0 }, new[] { 2, 2, 1 } };
    private static readonly int[][] LAYOUT_3 = { new[] { 2, 2, 1 }, new[] { 3, 2, 0 }, new[] { 4, 2, 1 }, new[] { 2, 4, 0 }, new[] { 4, 2, 1 }, new[] { 3, 2, 0 }, new[] { 2, 2, 1 } };

    private Dictionary<int, Duel_EraCard_Data> cardDatas = new Dictionary<int, Duel_EraCard_Data>();

    public static Duel_Create_EraCard GetInstance()
    {
        if (instance == null)
        {
            instance = new Duel_Create_EraCard();
        }
        return instance;
    }

    private Duel_Create_EraCard()
    {
        foreach (string line in CARDS)
        {
            Duel_EraCard_Data data = Duel_EraCard_Data.Parse(line);
            cardDatas.Add(data.ID, data);
        }
    }

    public Duel_EraCard_Data GetEraCardData(int cardNo)
    {
        Duel_EraCard_Data data;
        // Numbers not in CARDS, including 0 or negative ones, yield null.
        cardDatas.TryGetValue(cardNo, out data);
        return data;
    }

    public List<Duel_TableEraCard> CreateEraCard_1(int[] eraData)
    {
        return CreateEraCards(1, LAYOUT_1, eraData);
    }

    public List<Duel_TableEraCard> CreateEraCard_2(int[] eraData)
    {
        return CreateEraCards(2, LAYOUT_2, eraData);
    }

    public List<Duel_TableEraCard> CreateEraCard_3(int[] eraData)
    {
        return CreateEraCards(3, LAYOUT_3, eraData);
    }

    // 按布局逐行摆放，下一行与之横向相邻 (距离小于一张卡牌) 的卡牌压住上一行的卡牌
    private List<Duel_TableEraCard> CreateEraCards(int era, int[][] layout, int[] eraData)
    {
        List<Duel_TableEraCard> cards = new List<Duel_TableEraCard>();
        List<Duel_TableEraCard> lastRow = new List<Duel_TableEraCard>();
        List<int> lastX = new List<int>();
        // slot walks eraData across all rows, so layout position i takes eraData[i]. If eraData is
        // shorter, placement stops early and later rows are left short or empty.
        int slot = 0;
        for (int row = 0; row < layout.Length; row++)
        {
            List<Duel_TableEraCard> thisRow = new List<Duel_TableEraCard>();
            List<int> thisX = new List<int>();
            int num = layout[row][0];
            int space = layout[row][1];
            for (int i = 0; i < num && slot < eraData.Length; i++, slot++)
            {
                // Centres the row on x = 0 in half-card units; space * (num - 1) is computed
                // before the division by 2. Example: num 3 with space 2 gives -2, 0, 2; num 2
                // gives -1, 1; num 4 gives -3, -1, 1, 3.
                int x = space * i - space * (num - 1) / 2;
                Duel_TableEraCard card = CreateCard(era, eraData[slot], "Card_" + slot);
                // One unit is 0.6 world units across. Each later row sits 0.8 lower and 0.1
                // further along negative z.
                card.transform.localPosition = new Vector3(x * 0.6f, -row * 0.8f, -row * 0.1f);
                card.SetDisplayFront(layout[row][2] == 1);
                for (int j = 0; j < lastRow.Count; j++)
                {
                    // A card in this row covers every card of the previous row that lies within
                    // one unit horizontally. Example: previous row at -1 and 1, this row at -2, 0,
                    // 2; the card at 0 covers both, and the card at -2 covers only -1. The era 3
                    // row at -2 and 2, placed over -3, -1, 1, 3, has each card covering two.
                    if (Mathf.Abs(lastX[j] - x) < 2)
                        lastRow[j].coveredBy.Add(card);
                }
                thisRow.Add(card);
                thisX.Add(x);
                cards.Add(card);
            }
            lastRow = thisRow;
            lastX = thisX;
        }
        return cards;
    }

    private Duel_TableEraCard CreateCard(int era, int cardNo, string name)
    {
        // Cards are parented to /Game/TableEraCard_<era> when that object exists; otherwise they
        // stay at the scene root.
        GameObject table = GameObject.Find("/Game/TableEraCard_" + era);
        GameObject cardObject = new GameObject(name);
        if (table != null)
            cardObject.transform.SetParent(table.transform);
        Duel_TableEraCard tableEraCard = cardObject.AddComponent<Duel_TableEraCard>();

        GameObject front = new GameObject("EraCard");
        front.transform.SetParent(cardObject.transform);
        SpriteRenderer frontRenderer = front.AddComponent<SpriteRenderer>();
        tableEraCard.eraCard = front.AddComponent<Duel_EraCard>();
        tableEraCard.eraCard.cardNo = cardNo;

        GameObject back = new GameObject("Back");
        back.transform.SetParent(cardObject.transform);
        // Numbers above 320 are the guild lines of CARDS and use back image 4; all others use
        // their era's back.
        back.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Duel/EraCardBack_" + (cardNo > 320 ? 4 : era));

        GameObject highLight = new GameObject("HighLight");
        highLight.transform.SetParent(cardObject.transform);
        highLight.SetActive(false);

        // A number of 0 or less marks an empty slot. The card gets use type Empty and stays
        // inactive, but it keeps its position and covering links.
        if (cardNo > 0)
        {
            SpriteManager spriteManager = Duel_Game.Instance().GetSpriteManager();
            frontRenderer.sprite = spriteManager.GetSpriteEraCard(cardNo);
        }
        else
        {
            tableEraCard.SetUseType(Duel_TableEraCard.UseType.Empty);
            cardObject.SetActive(false);
        }
        return tableEraCard;
    }

    // 断线重连：已建造或已弃掉的卡牌 (不在当前桌面上的卡牌另外创建并隐藏)
    public Duel_TableEraCard RestoreEraCard(int cardID, Duel_TableEraCard.UseType t)
    {
        Duel_TableEraCard card = null;
        foreach (Duel_TableEraCard item in Duel_Game.tableEraCardList)
        {
            if (item != null && item.GetCardNo() == cardID)
            {
                card = item;
                break;
            }
        }
        if (card == null)
        {
            // The era for the back image and parent table comes from the hundreds digit, so 215
            // gives 2. The clamp pulls values outside 1 to 3 into range, so 50 gives 1.
            int era = Mathf.Clamp(cardID / 100, 1, 3);
            card = CreateCard(era, cardID, "Card_" + cardID);
            card.SetDisplayFront(true);
        }
        card.SetUseType(t);
        // Reused and newly created cards both end up hidden, since these cards are built or
        // discarded rather than on the table.
        card.gameObject.SetActive(false);
        return card;
    }

    public List<Duel_TableEraCard> RestoreEraCards(int[] cardIDs, Duel_TableEraCard.UseType t)
    {
        List<Duel_TableEraCard> cards = new List<Duel_TableEraCard>();
        // A null array yields an empty list rather than an exception.
        if (cardIDs != null)
        {
            foreach (int id in cardIDs)
            {
                cards.Add(RestoreEraCard(id, t));
            }
        }
        return cards;
    }
}
