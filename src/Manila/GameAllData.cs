/*
 * Holds the full table state sent for reconnection: the receiving user, the current player and all
 * players, the board in GameInfo, the last action's message number, a timeout and a position
 * value.
 */
using System.Collections.Generic;

namespace Manila
{
    /// <summary>
    /// 断线重连的全部游戏数据
    /// </summary>
    public class GameAllData
    {
        public int userid;                      // 接收者
        public PlayerInfoData player;           // 当前玩家
        public List<PlayerInfoData> playerlist;
        public GameInfo gameinfo;
        public int action;                      // 最后的动作(消息号)
        public int timeout;
        public int position;                    // 22/24/26 的岗位
    }
}
