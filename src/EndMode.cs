using UnityEngine;

/// <summary>
/// 终结模式
/// </summary>
public enum EndMode
{
    /// <summary>
    /// 逃脱
    /// </summary>
    JackEscape = 0,

    /// <summary>
    /// 抓错杰克
    /// </summary>
    CatchJackWrong= 1,

    /// <summary>
    /// 超时
    /// </summary>
    TimeOut= 2,

    /// <summary>
    /// 抓住杰克
    /// </summary>
    CatchJackCorrect= 3,

    /// <summary>
    /// 离线
    /// </summary>
    OffLine= 4,

    /// <summary>
    /// 认输
    /// </summary>
    GiveUp = 5,
}
