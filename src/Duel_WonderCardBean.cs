/// <summary>
/// 玩家拥有的一张奇观卡
/// </summary>
public class Duel_WonderCardBean
{
    public int cardNo;
    public bool isBuilt;
}
