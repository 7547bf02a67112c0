/// <summary>
/// 游戏模式
/// </summary>
public enum GameMode
{
    /// <summary>
    /// 单机
    /// </summary>
    Single,
    /// <summary>
    /// 联网
    /// </summary>
    Online,
    /// <summary>
    /// 历史记录
    /// </summary>
    History,
    /// <summary>
    /// 新手指导
    /// </summary>
    Guide
}
