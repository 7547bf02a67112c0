using UnityEngine;

/// <summary>
/// 音频类型
/// </summary>
public enum AudioType
{
    /// <summary>
    /// 按钮通用点击音频
    /// </summary>
    btn_click = 0,
    /// <summary>
    /// 棋子移动
    /// </summary>
    put_tile = 1,
    /// <summary>
    /// 相同颜色的旗子类型，放置在一起，进出城，占庙，占领草地
    /// </summary>
    put_flag = 2,
    /// <summary>
    /// 游戏输
    /// </summary>
    game_lose = 3,
    /// <summary>
    /// 游戏开始
    /// </summary>
    game_start = 4,
    /// <summary>
    /// 游戏胜利
    /// </summary>
    game_win = 5,
    /// <summary>
    /// 到你了
    /// </summary>
    your_round = 6,
    /// <summary>
    /// 倒计时提示（警报）
    /// </summary>
    count_down = 7,
    /// <summary>
    /// 结算账单
    /// </summary>
    settle_account = 8
}
