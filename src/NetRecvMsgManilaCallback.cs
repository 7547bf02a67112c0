/*
 * Declares the handler for incoming Manila game messages, with one method per step of play:
 * director bidding, stock buying and selecting, ship placement, partner placement, dice, ship
 * moves, loans, pirate boarding and robbery, then round and game results. Most Start methods carry
 * a seat number and a timeout, while Complete methods carry the values that were chosen.
 * OnRecvDataSyn receives a GameAllData, and OnRecvFlushRoomPlayers takes no arguments.
 */
using System.Collections.Generic;
using UnityEngine;
using Manila;

public interface NetRecvMsgManilaCallback
{
    void OnRecvInitPlayerInfoData(InitGameData initGameData);
    void OnRecvBidDirectorPlayerStart(int seatnum, int price, int timeout);
    void OnRecvBidDirectorPlayerFinish(int seatnum, int price);
    void OnRecvBidDirectorComplete(int seatnum, int price);
    void OnRecvBuyStockStart(int seatnum, List<StockData> list, int timeout);
    void OnRecvBuyStockComplete(int seatnum, int stockflag, bool isskip);
    void OnRecvSelectStockStart(int seatnum, int timeout);
    void OnRecvSelectStockComplete(int seatnum, int[] goodids);
    void OnRecvSetShipPointStart(int seatnum, int timeout);
    void OnRecvSetShipPointComplete(int seatnum, int[] steps);
    void OnRecvPutPartnerStart(int seatnum, int timeout);
    void OnRecvPutPartnerComplete(int seatnum, bool isskip, int positionflag, int coinnum);
    void OnRecvRockDiceStart(int[] nums);
    void OnNavigatorMoveShipStart(int seatnum, int positionflag, int timeout);
    void OnNavigatorMoveShipComplete(int seatnum, int[] steps);
    void OnRecvLoanComplete(PlayerInfoData infoData);
    void OnRecvPirateStartBoard(int seatnum, int position, int timeout);
    void OnRecvPirateBoardComplete(int seatnum, int position, int toposition, bool isboarding);
    void OnRecvPirateStartRobbery(int seatnum, int position, int timeout);
    /// <summary>
    /// The robbery result arrives as a string-keyed map of flags rather than a typed list.
    /// </summary>
    void OnRecvPirateRobberyComplete(int seatnum, Dictionary<string, bool> dictionary);
    void OnRecvGameRoundOver(List<PlayerScore> list);
    void OnRecvGameOver(List<MNL_GameOverData> list);
    void OnRecvDataSyn(GameAllData data);
    void OnRecvFlushRoomPlayers();
}
