/*
 * Reconnection message body. It records which player is connecting, whose turn it is and which
 * phase to resume, plus a snapshot of the table, the pending action and both players' holdings.
 * The nested classes only carry fields, and the player lists and dictionaries start empty rather
 * than null when an instance is created.
 */
using System.Collections.Generic;

/// <summary>
/// 断线重连 (100) 的消息体。resumeType：0 选择奇观，1 时代卡牌的操作，2 选择新时代的先手玩家
/// </summary>
public class Duel_GameRestoreData
{
    public int playerId;
    public int currentPlayerId;
    public int resumeType;
    public Duel_RestoreData data;

    public class Duel_RestoreData
    {
        public int turn;
        public int earAge;
        public int[] eraGameTable;
        public int[] abandonEra;
        public int[] develops;
        public int[] activeDevelop;
        public int[] wonders;
        public Duel_RestoreAction action;
        public List<Duel_RestorePlayerInfo> players;
    }

    public class Duel_RestoreAction
    {
        public int actionType;
        public int rivalId;
        public int[] rivalCards;
        public int abandonType;
        public int[] develop;
        public int from;
        public int[] abandonEra;
    }

    public class Duel_RestorePlayerInfo
    {
        public int playerId;
        public List<Duel_WonderCardBean> wonders = new List<Duel_WonderCardBean>();
        public Dictionary<string, List<int>> earCards = new Dictionary<string, List<int>>();
        public int rGold;
        public int score;
        public int forcePoint;
        /// <summary>
        /// Starts as {0, 2, 5} when an instance is created.
        /// </summary>
        public int[] militaryGoldPunishment = new int[] { 0, 2, 5 };
        public List<int> ownChainSign = new List<int>();
        public List<int> ownDevelop = new List<int>();
        public Dictionary<string, int> ownScience = new Dictionary<string, int>();
        public Duel_RestoreResourceBean resource = new Duel_RestoreResourceBean();
        public Duel_RestoreResourceBean resFixedCost = new Duel_RestoreResourceBean();
        public List<Duel_RestoreResourceBean> tempResource = new List<Duel_RestoreResourceBean>();
    }

    public class Duel_RestoreResourceBean
    {
        public int china;
        public int clay;
        public int silk;
        public int stone;
        public int wood;
    }
}
