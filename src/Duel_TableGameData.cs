/*
 * Holds the shared table state: the conflict value, current age, era-card layout and discard pile.
 * UpdateConflictIndicator moves the value for a player's shields and keeps it within the limits.
 */
using System.Collections.Generic;

/// <summary>
/// 桌面数据：军事冲突标记、当前时代、时代卡牌布局和弃牌堆
/// </summary>
public class Duel_TableGameData
{
    public const int CONFLICT_MAX = 9;      // 冲突标记到达对方首都即军事胜利

    public int conflictIndicator;           // 冲突标记，正数偏向自己一方 (自己领先)
    public int earAge;
    public int[] eraGameTable;
    public List<int> abandonEra = new List<int>();

    // 玩家获得盾牌后移动冲突标记；拥有战略(408)时时代卡的盾牌多移动一格
    public int UpdateConflictIndicator(int playerId, int conflict, bool isEraCard)
    {
        Duel_Game game = Duel_Game.Instance();
        Duel_PlayerInfo playerInfo = game.GetPlayerInfoById(playerId);
        if (isEraCard && playerInfo != null && playerInfo.HasDevelopCard(408))
        {
            conflict++;
        }
        // The local player's shields push the value up and the opponent's push it down. E.g. self
        // at 7 with 2 era-card shields and card 408 moves 3, to 10, which is clamped to 9.
        if (playerId == game.GetSelfPlayerInfo().playerId)
        {
            conflictIndicator += conflict;
        }
        else
        {
            conflictIndicator -= conflict;
        }
        if (conflictIndicator > CONFLICT_MAX)
            conflictIndicator = CONFLICT_MAX;
        if (conflictIndicator < -CONFLICT_MAX)
            conflictIndicator = -CONFLICT_MAX;
        return conflictIndicator;
    }
}
