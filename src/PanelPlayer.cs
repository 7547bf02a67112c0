/*
 * Shows one player's seat: gold, partner count, director marker, stock cards and an action
 * countdown ring. Init stores the PlayerInfoData, which UpdateStockNumIcon and StartCountDown both
 * read later, so Init must run first. UpdateStockList turns the counts per stock type into one
 * entry per card on a working copy, and UpdateStockNumIcon maps those entries onto sprites. The
 * countdown ticks every 0.1 s via InvokeRepeating until the time runs out or StopCountDown is
 * called.
 */
using Manila;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class PanelPlayer : MonoBehaviour {
    public Text textGoldNum;
    public Text textPartnerNum;
    public Image ImageCoinIcon;
    public Image imageDirectorIcon;
    public Image[] stocks;
    public Sprite[] stockIcon;
    public Sprite[] mortgageStockIcon;
    public Image imageCountDown;

    private float actionRunTime;
    public float actionTotalTime;

    private PlayerInfoData playerInfoData;
    private List<Manila.PlayerPanelStockInfo> panelStockList = new List<Manila.PlayerPanelStockInfo>();

    public void Init(PlayerInfoData playerInfoData) {
        if (playerInfoData == null)
            return;

        this.playerInfoData = playerInfoData;

        // The director marker starts hidden on each Init and is shown only through
        // ShowDirectorIcon.
        imageDirectorIcon.gameObject.SetActive(false);

        SetPlayerCoinNum(playerInfoData.money);
        SetPlayerPartnerNum(playerInfoData.partnernum);

        UpdateStockNumIcon(playerInfoData.stocks);

        gameObject.SetActive(true);
    }

    public void SetPlayerAvatar(string iconurl) {

        if (iconurl == null || iconurl.Length <= 0) {
            return;
        }

        // The avatar is found by child name, and the download goes through the AsyncImageDownload
        // component on this same object.
        Transform avatarTransform = transform.Find("ImagePlayerAvatar");
        CircleImage image = avatarTransform.GetComponent<CircleImage>();
        GetComponent<AsyncImageDownload>().SetAsyncCircleImage(iconurl, image);
    }

    public void SetPlayerCoinNum(int coinnum) {
        // Negative balances show as 0 here. The game-over variant below shows the raw value,
        // negatives included.
        if (coinnum < 0) {
            coinnum = 0;
        }
        textGoldNum.text = string.Format("{0}", coinnum);
    }

    public void SetGameOverPlayerCoinNum(int coinnum) {
        textGoldNum.text = string.Format("{0}", coinnum);
    }

    public void SetPlayerPartnerNum(int partnernum) {
        // A negative count leaves the previous text unchanged.
        if (partnernum < 0) {
            return;
        }
        textPartnerNum.text = string.Format("{0}", partnernum);
    }

    public void ShowDirectorIcon(bool isvisible) {
        imageDirectorIcon.gameObject.SetActive(isvisible);
    }

    public void UpdateStockNumIcon(List<StockData> list) {
        if (list == null || list.Count <= 0)
            return;

        // Stock icons are only drawn once Init has stored playerInfoData, because the layout needs
        // its initstocks.
        if (playerInfoData != null) {
            UpdateStockList(list, playerInfoData.initstocks);

            if (panelStockList != null && panelStockList.Count > 0) {
                for (int i = 0; i < panelStockList.Count; i++) {
                    Manila.PlayerPanelStockInfo panelStockInfo = panelStockList[i];
                    // The first two cards always use the last sprite in each array instead of one
                    // chosen by flag.
                    if (i < 2)// 二副船长默认情况
                    {
                        if (panelStockInfo.isMortgage)//判断是否抵押
                        {
                            stocks[i].sprite = mortgageStockIcon[mortgageStockIcon.Length - 1];
                        }
                        else {
                            stocks[i].sprite = stockIcon[stockIcon.Length - 1];
                        }
                    }
                    else {
                        if (panelStockInfo.isMortgage)//判断是否抵押
                        {
                            // flag is used directly as the sprite index, so each flag must be
                            // within the icon arrays. stocks needs at least as many images as
                            // there are entries.
                            stocks[i].sprite = mortgageStockIcon[panelStockInfo.flag];
                        }
                        else {
                            stocks[i].sprite = stockIcon[panelStockInfo.flag];
                        }
                         
                    }

                }

            }
        }
    }


    public void StartCountDown(int time) {
        imageCountDown.gameObject.SetActive(true);
        imageCountDown.fillAmount = 0;
        actionRunTime = 0;

        // The total comes from the seat's timeout, not from the time argument, which goes unused.
        actionTotalTime = MNL_MainGame.GetPlayerActionTimeout(playerInfoData.seatnum);

        // Cancelling first keeps a second start from running two tick loops at once.
        if (IsInvoking("UpdateImageCountDown")) {
            CancelInvoke("UpdateImageCountDown");
        }
        InvokeRepeating("UpdateImageCountDown", 0, 0.1f);


    }

    private void UpdateImageCountDown() {
        // Each tick adds 0.1 to the elapsed time. Example, total 30: after 15 ticks the elapsed
        // time is 1.5, so the fill is 1 - 1.5/30 = 0.95.
        if (actionTotalTime - actionRunTime > 0) {
            actionRunTime += 0.1f;
        } else {
            if (IsInvoking("UpdateImageCountDown")) {
                CancelInvoke("UpdateImageCountDown");
            }
        }

        imageCountDown.fillAmount = 1.0f - (actionRunTime / actionTotalTime);
    }

    /// <summary>
    /// Zeroing both times and hiding the ring resets it for the next StartCountDown.
    /// </summary>
    public void StopCountDown() {
        actionRunTime = 0;
        actionTotalTime = 0;
        CancelInvoke("UpdateImageCountDown");
        imageCountDown.gameObject.SetActive(false);
    }

    public PlayerInfoData GetPlayerInfoData() {
        return playerInfoData;
    }

    /// <summary>
    /// First adds one card for each entry in initStocks, taking one unit from the first StockData
    /// with that flag. Then adds a card for each unit left over. Each card is marked mortgaged
    /// while that stock still has loannum left. Example: {flag 1, num 2, loannum 1} with initStocks
    /// [1] gives a mortgaged card, then a plain one.
    /// </summary>
    private List<Manila.PlayerPanelStockInfo> UpdateStockList(List<StockData> list, List<int> initStocks)
    {
        if (list == null || list.Count <= 0)
            return null;

	 	if(initStocks==null||initStocks.Count<=0)
			return null;

        panelStockList.Clear();
        List<StockData> clonelist = new List<StockData>();
        // The counts are decremented below, so working on a deep copy leaves the caller's
        // StockData list unchanged.
        clonelist.AddRange(Clone(list));

        foreach (int item in initStocks) {
            foreach (StockData stock in clonelist) {
                if (stock.flag == item) {
                    Manila.PlayerPanelStockInfo panelStockInfo = new Manila.PlayerPanelStockInfo();
                    panelStockInfo.flag = item;
                    if (stock.loannum > 0)
                    {
                        panelStockInfo.isMortgage = true;
                        stock.loannum = stock.loannum - 1;
                    }
                    else {
                        panelStockInfo.isMortgage = false;
                    }

                    stock.num = stock.num - 1;
                    panelStockList.Add(panelStockInfo);
                    break;
                }
            }
        }

        foreach (var item in clonelist) {
            if (item.num > 0) {
                for (int i = 0; i < item.num; i++) {
                    Manila.PlayerPanelStockInfo panelStockInfo = new Manila.PlayerPanelStockInfo();
                    panelStockInfo.flag = item.flag;
                    if (item.loannum > 0)
                    {
                        panelStockInfo.isMortgage = true;
                        item.loannum--;
                    }
                    else {
                        panelStockInfo.isMortgage = false;
                    }

                    panelStockList.Add(panelStockInfo);
                }

            }
        }

        return panelStockList;
    }

    /// <summary>
    /// Makes a deep copy by serializing to memory with BinaryFormatter and reading it back. This
    /// throws if any type in the graph is not marked serializable.
    /// </summary>
    public static T Clone<T>(T RealObject) {
        using (Stream objectStream = new MemoryStream()) {
            System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            formatter.Serialize(objectStream, RealObject);
            objectStream.Seek(0, SeekOrigin.Begin);
            return (T)formatter.Deserialize(objectStream);
        }
    }
}
