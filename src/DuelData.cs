/// <summary>
/// 机械枭雄的公共数据
/// </summary>
public class DuelData
{
    /// <summary>
    /// 选牌完成后服务器要求的后续行为 (body.action.actionType)
    /// </summary>
    public static class DUEL_ACTION
    {
        public const int DISCARD = 1;    // 摧毁对手一张卡牌
        public const int DEVELOP = 2;    // 选择成就卡
        public const int BUILDING = 4;   // 免费建造弃牌堆中的卡牌
    }
}
