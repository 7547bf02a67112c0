/*
 * Holds one seat's client-side state in the Manila game: its identity, the board controls used to
 * place partners, up to three partner pieces, and the PlayerInfoData snapshot from which money,
 * partner and stock counts are read and adjusted. InitPlayerInfo must run first, because it wires
 * the buttons, ships and pirates and creates the partner array that EnableLayPartner and
 * GetFreePartner index into. SavePlayerInfo derives stock and loan totals and then stores the
 * snapshot, and the coin checks and update methods work on that same object. Purchase panels call
 * CompareCoin and CompareLoanStock to choose between paying, mortgaging and refusing, and
 * GiveupStockLoan sends the matching give-up message.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Manila
{
    public class MNL_Player : MonoBehaviour
    {
        private RedCostButton[] redCostButtons;
        private Ship[] ships;
        private Pirates pirates;
        private PlayerInfoData playerInfoData; // 玩家游戏数据
        public string nickname = string.Empty;	
	    public int userid = 0;			 // 玩家ＩＤ
        /// <summary>
        /// Backing field for seatnum, set by InitPlayerInfo. It is separate from the seat number
        /// inside playerInfoData, which GetSeatNum returns.
        /// </summary>
        private int my_seatnum;
        public GameObject[] partnerPrefabs;
        /// <summary>
        /// Three fixed slots created by GetPartners; a null slot means no piece has been spawned
        /// there yet.
        /// </summary>
        private Partner[] partners;

        public void InitPlayerInfo(int userid, int seatnum, string nickname, RedCostButton[] redCostButtons, Ship[] ships, Pirates pirates)
        {
            this.userid = userid;
            this.seatnum = seatnum;
            this.nickname = nickname;
            this.redCostButtons = redCostButtons;
            this.ships = ships;
            this.pirates = pirates;

            // Allocates the partner slots before any placement can use them, then starts with
            // placement turned off.
            GetPartners();
            EnableLayPartner(false);
        }

        public int seatnum
        {
            set
            {
                this.my_seatnum = value;
            }
            get
            {
                return this.my_seatnum;
            }
        }

        /// <summary>
        /// Turns partner placement on or off for every red cost button, for every ship still at
        /// sea, and for the pirates. A ship that has reached port is always disabled, even when
        /// enable is true.
        /// </summary>
        public void EnableLayPartner(bool enable)
        {
            for (int i = 0; i < this.redCostButtons.Length; i++)
            {
                this.redCostButtons[i].SetLayPartnerEnable(enable);
            }
            for (int i = 0; i < this.ships.Length; i++)
            {
                if (!ships[i].isShipArrivedPort())
                {
                    this.ships[i].SetStayOnShipEnable(enable);
                }
                else 
                {
                    this.ships[i].SetStayOnShipEnable(false);
                }
            }
            this.pirates.SetStayOnEnable(enable);
        }

        /// <summary>
        /// Destroys each spawned partner and nulls its slot but keeps the array, so the next
        /// GetFreePartner call spawns fresh pieces.
        /// </summary>
        public void ResetPlayer()
        {
            Debug.Log("ResetPlayer  playerInfoData.seatnum： " + playerInfoData.seatnum);
            if (this.partners != null && partners.Length > 0)
            {
                for (int i = 0; i < this.partners.Length; i++)
                {                    
                    if (partners[i] != null)
                    {
                        Debug.Log("ResetPlayer partners[i].DestoryObject !!!!!!!!  i:" + i);
                        partners[i].DestoryObject();
                        partners[i] = null;
                        Debug.Log("ResetPlayer (partners[i] != null):" + (partners[i] != null));
                    }
                }
            }
        }

        public Partner[] GetPartners()
        {
            if (this.partners == null)
            {
                this.partners = new Partner[3];
            }
            return this.partners;
        }

        /// <summary>
        /// Returns the first slot whose partner is not staying on the board. An existing idle
        /// partner is reused as is, and an empty slot is filled with a new instance whose prefab
        /// depends on positionflag. Returns null once all three partners are stayed on. Assumes
        /// InitPlayerInfo has created the slots.
        /// </summary>
        public Partner GetFreePartner(int positionflag)
        {
            GameObject partnerObj = null;
            for(int i=0; i<this.partners.Length; i++)
            {
                Debug.Log("GetFreePartner seatnum"+seatnum+"i :" +i+ " partners[i] != null:" + (partners[i] != null));
                if (partners[i] != null && partners[i].isStayedOn())
                {
                    Debug.Log(" partners[i].isStayedOn():" + partners[i].isStayedOn());
                    continue;
                }
                if (partners[i] == null)
                {
                    // Prefab choice: 11 to 23 use prefab 0, 0-1 prefab 1, 2-3 prefab 2, 4-6 prefab
                    // 3, 7-9 prefab 4 and 10 prefab 5. For example, positionflag 5 gives prefab 3,
                    // so partnerPrefabs needs at least six entries.
                    switch(positionflag)
                    {
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                    case 17:
                    case 18:
                    case 19:
                    case 20:
                    case 21:
                    case 22:
                    case 23:
                        partnerObj = this.partnerPrefabs[0];
                        break;
                    case 0:
                    case 1:
                        partnerObj = this.partnerPrefabs[1];
                        break;
                    case 2:
                    case 3:
                        partnerObj = this.partnerPrefabs[2];
                        break;
                    case 4:
                    case 5:
                    case 6:
                        partnerObj = this.partnerPrefabs[3];
                        break;
                    case 7:
                    case 8:
                    case 9:
                        partnerObj = this.partnerPrefabs[4];
                        break;
                    case 10:
                        partnerObj = this.partnerPrefabs[5];
                        break;
                    }
                    partners[i] = Object.Instantiate(partnerObj).GetComponent<Partner>();
                    // Tags the new piece with this seat so it can be traced back to its owner.
                    partners[i].playerSeatnum = this.seatnum;
                    Debug.Log("Player GetFreePartner partners[i] i:" + i + " partners[i].playerID:" + partners[i].playerSeatnum);
                }
                return partners[i];
            }
            Debug.Log("GetFreePartner return null");
            return null;
        }

        /// <summary>
        /// Derives stocknum and loannum from the stock list before storing, so later checks need
        /// not walk the list. A null argument leaves the previous snapshot in place.
        /// </summary>
        public void SavePlayerInfo(PlayerInfoData infoData)
        {
            if (infoData == null)
            {
                return;
            }
            infoData.stocknum = InitStockNum(infoData.stocks);
            infoData.loannum = InitLoanNum(infoData.stocks);
            this.playerInfoData = infoData;
        }

        /// <summary>
        /// Totals the positive num values one share at a time: entries with num 2, 0 and 3 give 5.
        /// A null or empty list gives 0.
        /// </summary>
        private int InitStockNum(List<StockData> list)
        {
            int counter = 0;
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    StockData stockData = list[i];
                    if (stockData.num > 0)
                    {
                        for (int j = 0; j < stockData.num; j++)
                        {
                            counter++;
                        }
                    }
                }
            }
            return counter;
        }

        /// <summary>
        /// Sums the positive loannum values across the same stock entries, so it counts mortgaged
        /// shares of every type.
        /// </summary>
        private int InitLoanNum(List<StockData> list)
        {
            int counter = 0;
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    StockData stockData = list[i];
                    if (stockData.loannum > 0)
                    {
                        counter += stockData.loannum;
                    }
                }
            }
            return counter;
        }

        public PlayerInfoData GetPlayerInfo()
        {
            if (this.playerInfoData != null)
            {
                return this.playerInfoData;
            }
            return null;
        }

        /// <summary>
        /// Subtracts coinnum from money, so callers pass a cost; UpdatePlayerCoinNew below adds
        /// instead. Neither does anything before SavePlayerInfo has run.
        /// </summary>
        public void UpdatePlayerCoin(int coinnum)
        {
            if (this.playerInfoData != null)
            {
                this.playerInfoData.money -= coinnum;
            }
        }

        public void UpdatePlayerCoinNew(int coinnum)
        {
            if (this.playerInfoData != null)
            {
                this.playerInfoData.money += coinnum;
            }
        }

        /// <summary>
        /// Subtracts the given count from the snapshot's partnernum; does nothing without a
        /// snapshot.
        /// </summary>
        public void UpdatePlayerPartnerNum(int partnernum)
        {
            if (this.playerInfoData != null)
            {
                playerInfoData.partnernum -= partnernum;
            }
        }

        /// <summary>
        /// Reads from the saved snapshot rather than the userid field and returns -1 until
        /// SavePlayerInfo has run; GetSeatNum follows the same rule.
        /// </summary>
        public int GetUserid()
        {
            if (this.playerInfoData != null)
            {
                return playerInfoData.userid;
            }
            return -1;
        }

        public int GetSeatNum()
        {
            if (this.playerInfoData != null)
            {
                return playerInfoData.seatnum;
            }
            return -1;
        }

        /// <summary>
        /// True when the cost is zero or negative, or when saved money covers it; false when no
        /// snapshot exists.
        /// </summary>
        public bool CompareCoin(int costcoin)
        {
            if (costcoin <= 0)
            {
                return true;
            }
            if (this.playerInfoData != null)
            {
                if (playerInfoData.money >= costcoin)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Like CompareCoin, but also counts each unmortgaged share as 12 coins. Example: money 5,
        /// stocknum 3 and loannum 1 give 5 + 2 * 12 = 29, which covers a cost of 20 even though
        /// CompareCoin would fail.
        /// </summary>
        public bool CompareLoanStock(int costcoin)
        {
            if (costcoin <= 0)
            {
                return true;
            }
            if (this.playerInfoData != null)
            {
                if (playerInfoData.money >= costcoin)
                {
                    return true;
                }
                if ((playerInfoData.money + ((playerInfoData.stocknum - playerInfoData.loannum) * 12)) >= costcoin)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Sends the give-up message for the action given by type: 1 ends director bidding with 0,
        /// 2 ends stock buying with index -1, and 3 ends partner placement. Any other value sends
        /// nothing. Types 1 and 2 match the values PanelBidDirector and PanelBuyStock store in
        /// MNL_MainGame.temp_loan_type.
        /// </summary>
        public void GiveupStockLoan(int type)
        {            
            switch (type)
            {
                case 1:
                    NetManager.Instance().netSendMsg.manila.Send_BidDirectorPlayerFinish(0, true);
                    break;
                case 2:
                    NetManager.Instance().netSendMsg.manila.Send_BuyStockComplete(-1, true);
                    break;
                case 3:
                    NetManager.Instance().netSendMsg.manila.Send_PutPartnerComplete(0, 0, true);
                    break;
            }
        }

        /// <summary>
        /// Adds one share of the type whose flag matches to both that entry's num and the stocknum
        /// total. loannum is unchanged, so the new share at once counts as loan cover in
        /// CompareLoanStock. A flag with no matching entry changes nothing.
        /// </summary>
        public void UpdateStockInfo(int flag)
        {
            if (this.playerInfoData != null && playerInfoData.stocks != null && playerInfoData.stocks.Count > 0)
            {
                for (int i = 0; i < playerInfoData.stocks.Count; i++)
                {
                    if (flag == playerInfoData.stocks[i].flag)
                    {
                        playerInfoData.stocks[i].num += 1;
                        playerInfoData.stocknum += 1;
                    }
                }
            }
        }
    }
}
