/// <summary>
/// 排行榜类型，即 GetGameSortedListService 的 sorttype
/// </summary>
public enum RankType
{
    Meili = 1,      //魅力值排行
    Score = 2,      //积分排行
    Power = 3       //战力（战绩）排行
}
