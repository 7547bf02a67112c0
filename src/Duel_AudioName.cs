/// <summary>
/// 声音名称描述
/// </summary>
public class Duel_AudioName
{
    /// <summary>
    /// 时代1到2
    /// </summary>
    public const string Sound_Age1To2 = "Sound_Age1To2";
    /// <summary>
    /// 时代2到3
    /// </summary>
    public const string Sound_Age2To3 = "Sound_Age2To3";
    /// <summary>
    /// 建造时代卡成功
    /// </summary>
    public const string Sound_BuildEraCardSuccess = "Sound_BuildEraCardSuccess";
    /// <summary>
    /// 建造奇迹成功
    /// </summary>
    public const string Sound_BuildWonderSuccess = "Sound_BuildWonderSuccess";
    /// <summary>
    /// 购买卡牌
    /// </summary>
    public const string Sound_CardBuy = "Sound_CardBuy";
    /// <summary>
    /// 卖出卡牌
    /// </summary>
    public const string Sound_CardSell = "Sound_CardSell";
    /// <summary>
    /// 通用按钮音效
    /// </summary>
    public const string Sound_CommoButtonClick = "Sound_CommoButtonClick";
    /// <summary>
    /// 冲突音效
    /// </summary>
    public const string Sound_ConflictMove = "Sound_ConflictMove";
    /// <summary>
    /// 摧毁对面卡音效
    /// </summary>
    public const string Sound_DestroyOppoCard = "Sound_DestroyOppoCard";
    /// <summary>
    /// 游戏输了音效
    /// </summary>
    public const string Sound_GameLose = "Sound_GameLose";
    /// <summary>
    /// 游戏开始音效
    /// </summary>
    public const string Sound_GameStart = "Sound_GameStart";
    /// <summary>
    /// 游戏赢了音效
    /// </summary>
    public const string Sound_GameWin = "Sound_GameWin";

    /// <summary>
    /// 音效获得发展
    /// </summary>
    public const string Sound_GetDevelop = "Sound_GetDevelop";
    /// <summary>
    /// 用金币音效
    /// </summary>
    public const string Sound_GoldCost = "Sound_GoldCost";
    /// <summary>
    /// 获得金币
    /// </summary>
    public const string Sound_GoldGet = "Sound_GoldGet";
    /// <summary>
    /// 摆放发展音效
    /// </summary>
    public const string Sound_PlaceDevelops = "Sound_PlaceDevelops";
    /// <summary>
    ///   放置时代卡
    /// </summary>
    public const string Sound_PlaceEraCards = "Sound_PlaceEraCards";
    /// <summary>
    /// 天空打雷
    /// </summary>
    public const string Sound_SkyThunder = "Sound_SkyThunder";
    /// <summary>
    /// 时间倒计时
    /// </summary>
    public const string Sound_TimeCountDown = "Sound_TimeCountDown";
    /// <summary>
    /// 开战音效
    /// </summary>
    public const string Sound_War = "Sound_War";
    /// <summary>
    /// 你的回合展示音效
    /// </summary>
    public const string Sound_YourTurnStart = "Sound_YourTurnStart";
    /// <summary>
    /// 抽取奇迹卡
    /// </summary>
    public const string Sound_TakeWonderCard = "Sound_TakeWonderCard";
    /// <summary>
    /// 收集胜利分数
    /// </summary>
    public const string Sound_CalculateScore = "Sound_CalculateScore";


}
