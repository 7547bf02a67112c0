using System.Runtime.CompilerServices;
using System.Resources;

/// <summary>
/// 卡牌类型，建筑或奇迹
/// </summary>
public enum Duel_SelectedCardType
{
    /// <summary>
    /// 建筑卡牌，一般卡
    /// </summary>
    BUILD_EARCARD = 0,
    /// <summary>
    /// 抛弃
    /// </summary>
    ABANDON = 1,
    /// <summary>
    /// 建造奇迹，特殊建筑卡牌
    /// </summary>
    BUILD_WONDERCARD = 2,
    /// <summary>
    /// None holds 3, the value after the three real actions.
    /// </summary>
    None = 3
}

/// <summary>
/// 胜利类型
/// </summary>
public enum Duel_GameWinType
{
    /// <summary>
    /// 积分获胜
    /// </summary>
    SCORE = 0,
    /// <summary>
    /// 平局
    /// </summary>
    DRAW = 1,
    /// <summary>
    /// 科学获胜
    /// </summary>
    SCIENCE = 2,
    /// <summary>
    /// 军事获胜
    /// </summary>
    WAR = 3,
    /// <summary>
    /// 失败
    /// </summary>
    DEFEAT = 4
}

/// <summary>
/// 对战运行模式
/// </summary>
public enum Duel_RunMode
{
    /// <summary>
    /// 新手指导
    /// </summary>
    GUIDE,
    /// <summary>
    /// 网络
    /// </summary>
    ONLINE,
    /// <summary>
    /// 录影播放
    /// </summary>
    PLAY_VEDIO,
    /// <summary>
    /// AI
    /// </summary>
    AI
}
