using UnityEngine;

/// <summary>
/// 璇玑城游戏相关网络封包接口。游戏核心逻辑实现该接口
/// </summary>
public interface INetRecvMsgDuelCallback
{
    /// <summary>
    /// 游戏开始后，游戏收到播放器的奇迹牌信息
    /// </summary>
    /// <param name="playerId">玩家ID</param>
    /// <param name="wonders">场面的七张奇迹牌</param>
    /// <param name="develops">玩家的研发牌</param>
    /// <param name="turn">当前回合</param>
    void OnRecvInitGameData(int playerId, int[] wonders, int[] develops, int turn);

    /// <summary>
    /// 游戏收到播放器的奇迹牌信息后，游戏收到播放器的奇迹牌信息
    /// </summary>
    /// <param name="playerId">玩家ID</param>
    /// <param name="turn">当前回合</param>
    /// <param name="confirmId">确认ID</param>
    ///  <param name="cardNo">卡牌的编号集合</param>
    void OnRecvSelectWonderCardComplete(int playerId, int turn, int confirmId, int[] cardNo);

    /// <summary>
    /// 游戏正式开始游戏
    /// </summary>
    /// <param name="playerId">玩家ID</param>
    /// <param name="eraAge">时代年代（卡牌一局游戏分为3个地图）</param>
    /// <param name="conflictIndicator">冲突标示（军事胜利进度值，取值范围-9到9且取色子的数值）</param>
    /// <param name="eraData">数据集合</param>
    void OnRecvGameStart(int playerId, int eraAge, int conflictIndicator, int[] eraData);

    /// <summary>
    /// 继续新的年代（包括一次性数据返回）
    /// </summary>
    /// <param name="playerId">玩家ID</param>
    /// <param name="eraAge">时代年代（卡牌一局游戏分为3个地图）</param>
    /// <param name="eraData">数据集合</param>
    void OnRecvNewEraGameStart(int playerId, int eraAge, int startType, int[] eraData);

    /// <summary>
    /// 在自己场面，研发者选择FreeBuild，这里是收到蓝色场面发起者收到的信息
    /// </summary>
    /// <param name="playerId">玩家ID</param>
    /// <param name="cardNo">绿色研发卡牌编号</param>
    void OnRecvSelectedDevelopCardComplete(int playerId, int cardNo);

    /// <summary>
    /// 在自己场面，研发者选择FreeBuild，收到双方的信息
    /// </summary>
    /// <param name="playerId">玩家ID</param>
    void OnRecvSelectedDevelopCardStart(int playerId, int[] develop, int from);

    /// <summary>
    /// 每轮卡牌处理完成，
    /// </summary>
    /// <param name="playerId">玩家ID</param>
    void OnRecvNewEraPlayerStartAction(int playerId);

    /// <summary>
    /// 在自己场面，需要抛弃手中一张牌，腾出空间继续研发（这里是客户端收到的信息）
    /// </summary>
    /// <param name="playerId">玩家ID</param>
    /// <param name="eraCard">抛弃卡牌编号</param>
    void OnRecvBuildAbandonCardComplete(int playerId, int eraCard);

    /// <summary>
    /// 在对方场面，需要抛弃手中一张牌，腾出空间继续研发（这里是服务端收到的信息）
    /// </summary>
    /// <param name="playerId">玩家ID</param>
    /// <param name="abandonEra">抛弃卡牌编号</param>
    void OnRecvBuildAbandonCardStart(int playerId, int[] abandonEra);

    /// <summary>
    /// 抛弃卡牌完成。经典是研发的时候进行的抛弃，cardType表示抛弃来的类型。（这里是广播收到的数据信息）
    /// </summary>
    /// <param name="playerId">产生抛弃的玩家ID</param>
    /// <param name="oppoPlayerId">收到抛弃卡牌信息的玩家。该玩家抛弃一张牌</param>
    /// <param name="cardNo">一张牌信息</param>
    /// <param name="cardType">抛弃卡牌类型(0研发时抛弃 1军事侵略时掠夺本方卡牌)，值对应CMD枚举;</param>
    void OnRecvAbandonOppoHandCardComplete(int playerId, int oppoPlayerId, int cardNo, int cardType);

    /// <summary>
    ///  抛弃卡牌开始。经典是研发的时候进行的抛弃，AbandonType表示抛弃来的类型。（这里是服务端收到的数据信息）
    /// </summary>
    /// <param name="playerId">产生抛弃的玩家ID</param>
    /// <param name="oppoPlayerId">收到抛弃卡牌信息的玩家。该玩家抛弃一张牌</param>
    /// <param name="eraCards">All cards drawn from the development period are arrays</param>
    /// <param name="abandonType">抛弃卡牌类型(0研发时抛弃 1军事侵略时掠夺本方卡牌)，值对应CMD枚举;</param>
    void OnRecvAbandonOppoHandCardStart(int playerId, int oppoPlayerId, int[] eraCards, int abandonType);

    /// <summary>
    /// （选择一张建筑或奇迹）这里接收到的信息是广播信息，匹配角色信息
    /// </summary>
    /// <param name="playerId">玩家ID</param>
    void OnRecvSelectedCardComplete(int playerId, int eraCard, int wonderCard, int actionType);

    /// <summary>
    /// 轮到的玩家
    /// </summary>
    void OnRecvGameTurnPlayer(int playerId);

    /// <summary>
    /// 游戏结束会有两种类型：
    /// 1先研发出全部19张军事进军的卡，
    /// 2或者两方不能研发了（完整版游戏中研发完最后一局结束。3方握手的时候，积分计算，选择胜负，如果积分相同就是平局；简易版将军事结束提前的时候结束）。
    /// </summary>
    void OnRecvGameOver(Duel_GameOverData gameOverData);

    /// <summary>
    /// 断线重连，游戏恢复数据到当前状态
    /// </summary>
    void OnRecvGameDataSyn(Duel_GameRestoreData gameRestoreData);

    /// <summary>
    /// Only the player ID is given, with no error detail.
    /// </summary>
    void OnRecvErrorMessage(int playerId);

    /// <summary>
    /// Has no payload; it only signals that the room's player list changed.
    /// </summary>
    void OnRecvFlushRoomPlayers();
}
