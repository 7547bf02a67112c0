using UnityEngine;


/// <summary>
/// Mr.Jack游戏的音效类型
/// </summary>
public enum MrJack_SoundType
{
    /// <summary>
    /// Member order gives the numbers 0 to 6, which differ from AudioType.
    /// </summary>
    btn_click,          //按钮点击：将动姐翻开，地图可以选择角色，按钮点击
    chess_move,         //棋子移动
    choose_card,       //玩家选择了侦探或者JACK 角色
    game_lose,          //游戏失败
    game_start,        //游戏开始
    game_win,          //游戏胜利
    your_round        //轮到玩家
}
