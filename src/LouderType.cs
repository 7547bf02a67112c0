using UnityEngine;

/// <summary>
/// 横幅类型
/// </summary>
public enum LouderType
{
    /// <summary>
    /// 系统
    /// </summary>
    system = 1,

    /// <summary>
    /// 普通玩家
    /// </summary>
    normalPlayer = 2
}
