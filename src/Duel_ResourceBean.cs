/// <summary>
/// 一种资源：数量 (产量或花费) 与向银行购买的单价
/// </summary>
public class Duel_ResourceItem
{
    public int resourceNum;
    public int resourcePrice;
}

/// <summary>
/// 五种资源：玻璃(china)、黏土(clay)、纸莎草(silk)、石头(stone)、木材(wood)
/// </summary>
public class Duel_ResourceBean
{
    /// <summary>
    /// Every field is created here, so Get never returns null.
    /// </summary>
    public Duel_ResourceItem rsChina = new Duel_ResourceItem();
    public Duel_ResourceItem rsClay = new Duel_ResourceItem();
    public Duel_ResourceItem rsSilk = new Duel_ResourceItem();
    public Duel_ResourceItem rsStone = new Duel_ResourceItem();
    public Duel_ResourceItem rsWood = new Duel_ResourceItem();

    // 资源缩写：G 玻璃 C 黏土 P 纸莎草 S 石头 W 木材，与 Get(i) 的下标一致
    public const string LETTERS = "GCPSW";

    /// <summary>
    /// Indexes 0 to 3 map as listed; any other value, negative ones included, returns wood.
    /// </summary>
    public Duel_ResourceItem Get(int index)
    {
        switch (index)
        {
            case 0: return rsChina;
            case 1: return rsClay;
            case 2: return rsSilk;
            case 3: return rsStone;
            default: return rsWood;
        }
    }

    public bool IsEmpty()
    {
        for (int i = 0; i < 5; i++)
        {
            // Empty means no count is above zero.
            if (Get(i).resourceNum > 0)
                return false;
        }
        return true;
    }

    // "WWS" -> 木材2 石头1
    public static Duel_ResourceBean Parse(string letters)
    {
        // Characters not in LETTERS are skipped, so "GxC" gives one glass and one clay.
        Duel_ResourceBean bean = new Duel_ResourceBean();
        foreach (char c in letters)
        {
            int index = LETTERS.IndexOf(c);
            if (index >= 0)
                bean.Get(index).resourceNum++;
        }
        return bean;
    }
}
