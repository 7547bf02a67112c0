/*
 * Shows the board-game encyclopedia as a paged list and is the base for the battle list, which can
 * override the virtual request and display methods. Start either shows the list cached in userData
 * (resuming its page number) or requests page 1; responses come back through the Canvas controller
 * under a tag and are shown by ShowGameList. The list view always has two extra rows, a refresh
 * tip at index 0 and a load-more tip at the end, so game i sits at row i + 1. page is the next
 * page to request, canBeLoadMore records whether the server has run out, and the two waiting flags
 * tell ShowGameList whether a reply answers a refresh or a load-more.
 */
using System.Collections.Generic;
using LitJson;
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 桌游百科（UpPanel/Encyclopedia），也是对战列表 FightDlg 的基类。列表用 LoopListView2：
/// 第 0 行是下拉刷新提示（ItemRefresh），最后一行是加载更多提示（ItemLoadMore），中间每行一个游戏（ItemGame）。
/// 点游戏打开详情页。电脑版本没有拖动，点提示行即刷新 / 加载下一页。
/// </summary>
public class EncyclopediaDlg : MonoBehaviour
{
    [SerializeField]
    protected LoopListView2 m_view;
    [SerializeField]
    protected GameObject emptyBg;
    [SerializeField]
    protected Transform transSearchImage;
    [SerializeField]
    protected Transform transNotification;

    /// <summary>
    /// Points at userData.encyclopediaList after ShowGameList, not a private copy.
    /// </summary>
    protected List<GameItemData> m_list = new List<GameItemData>();
    /// <summary>
    /// Next page to request; advanced only after a non-empty page arrives.
    /// </summary>
    protected int page = 1;
    protected bool canBeLoadMore = true;
    /// <summary>
    /// Exactly one of the two waiting flags is set per request by SendFreshGameList.
    /// </summary>
    protected bool mIsWaittingRefreshData = false;
    protected bool mIsWaitLoadingMoreData = false;
    protected LoadingTipStatus mLoadingTipStatus = LoadingTipStatus.None;

    /// <summary>
    /// The four drag values are set only in InitDragInfo, which subclasses override.
    /// </summary>
    protected float upLocalPositionY;
    protected float downLocalPositionY;
    protected float NotificationPosition;
    protected float notificationOffset;

    void Start()
    {
        InitDragInfo();
        CheckIsNeedSendRequest();
    }

    /// <summary>
    /// 登录后重新取第一页（解锁、赞踩等与用户有关）
    /// </summary>
    public void DelayReloadData()
    {
        SendFreshGameList(true);
    }

    public virtual void CheckIsNeedSendRequest()
    {
        if (NetManager.Instance().userData.encyclopediaList.Count > 0)
        {
            // Resumes paging from the page number in the cached response instead of restarting at
            // 1.
            page = (int)NetManager.Instance().userData.encyclopediaJsonData["data"]["page"];
            ShowGameList(NetManager.Instance().userData.encyclopediaJsonData);
        }
        else
        {
            SendFreshGameList(true);
        }
    }

    /// <summary>
    /// isClear：下拉刷新，从第 1 页重新取；否则加载下一页。翻到底后只有刷新才会再请求。
    /// </summary>
    public virtual void SendFreshGameList(bool isClear)
    {
        // A refresh restarts paging and re-enables load-more, so it always sends a request.
        if (isClear)
        {
            page = 1;
            canBeLoadMore = true;
        }
        mIsWaittingRefreshData = isClear;
        mIsWaitLoadingMoreData = !isClear;
        // Once a load-more reaches the end, further load-mores just redraw the footer and show a
        // message, with no request.
        if (!canBeLoadMore)
        {
            OnDataSourceLoadMoreFinished();
            CommonFunc.ShowMessage("没有更多游戏了", 0, null);
            return;
        }

        // gameType 1：全部桌游
        SendGameListRequest(1, "Encyclopedia");
    }

    /// <summary>
    /// 请求第 page 页（每页 15 个）；未登录（-1）不带 userId。tag 决定返回的列表交给谁
    /// </summary>
    protected void SendGameListRequest(int gameType, string tag)
    {
        WWWForm form = new WWWForm();
        form.AddField("version", Application.version);
        form.AddField("page", page);
        form.AddField("limit", 15);
        form.AddField("gameType", gameType);
        int uid = NetManager.Instance().userData.userid;
        // userid -1 means not logged in, so the request is sent without a user.
        if (uid != -1)
            form.AddField("userId", uid);
        GameObject canvas = GameObject.Find("Canvas");
        CanvasController controller = canvas != null ? canvas.GetComponent<CanvasController>() : null;
        // Without a Canvas with a CanvasController no request is sent.
        if (controller != null)
        {
            controller.SendBoardWebRequest(form, "encyclopaedia/GetBoardGamesInfo", tag);
        }
    }

    /// <summary>
    /// 显示 userData.encyclopediaList（data 只用来看这一页是否为空：空页表示到底了，页码不再前进）
    /// </summary>
    public virtual void ShowGameList(JsonData data)
    {
        m_list = NetManager.Instance().userData.encyclopediaList;
        // An empty shared list skips the paging logic and goes straight to the view update,
        // leaving only the two tip rows.
        if (m_list.Count == 0)
        {
            mLoadingTipStatus = LoadingTipStatus.None;
        }
        else
        {
            if (emptyBg != null)
            {
                emptyBg.SetActive(false);
            }
            // A first-page reply re-enables load-more.
            if (page == 1)
            {
                canBeLoadMore = true;
            }
            // An empty page marks the end: load-more is turned off, the footer redrawn, and page
            // stays where it was.
            if (data["data"]["content"].Count == 0)
            {
                canBeLoadMore = false;
                mIsWaittingRefreshData = false;
                OnDataSourceLoadMoreFinished();
                return;
            }
            page++;
        }

        // The first reply builds the view; later replies pick the branch matching the request that
        // is waiting.
        if (!m_view.mListViewInited)
        {
            // For example 15 games give 17 rows: refresh tip at 0, games at 1 to 15, load-more tip
            // at 16.
            m_view.InitListView(m_list.Count + 2, OnGetItemByIndex);
        }
        else if (m_list.Count > 0 && mIsWaittingRefreshData)
        {
            mIsWaittingRefreshData = false;
            OnDataSourceRefreshFinished();
        }
        else if (m_list.Count > 0 && mIsWaitLoadingMoreData)
        {
            mIsWaitLoadingMoreData = false;
            OnDataSourceLoadMoreFinished();
        }
        else
        {
            // 空列表只留两行提示；否则回到顶部
            m_view.SetListItemCount(m_list.Count + 2, m_list.Count > 0);
            m_view.RefreshAllShownItem();
            if (m_list.Count > 0)
            {
                m_view.MovePanelToItemIndex(0, 0);
            }
        }
    }

    /// <summary>
    /// 拖动刷新的位置（像素）：上拉、下拉的界限和公告条位置
    /// </summary>
    public virtual void InitDragInfo()
    {
        upLocalPositionY = 395.0f;
        downLocalPositionY = 191f;
        NotificationPosition = 353.0f;
        // The notification offset is the sum of the two distances, 966.
        notificationOffset = 553f + 413f;
    }

    protected void OnDataSourceRefreshFinished()
    {
        mLoadingTipStatus = LoadingTipStatus.None;
        if (!m_view.mListViewInited)
        {
            return;
        }
        m_view.SetListItemCount(m_list.Count + 2, false);
        m_view.RefreshAllShownItem();
        // After a refresh the view jumps to row 1, the first game, past the refresh tip.
        m_view.MovePanelToItemIndex(1, 0);
    }

    protected void OnDataSourceLoadMoreFinished()
    {
        // Loaded marks that no more pages exist; otherwise the tip status resets.
        mLoadingTipStatus = canBeLoadMore ? LoadingTipStatus.None : LoadingTipStatus.Loaded;
        if (!m_view.mListViewInited)
        {
            return;
        }
        m_view.SetListItemCount(m_list.Count + 2, false);
        m_view.RefreshAllShownItem();
    }

    protected LoopListViewItem2 OnGetItemByIndex(LoopListView2 view, int index)
    {
        // Valid rows run from 0 to m_list.Count + 1, the two tip rows included.
        if (index < 0 || index > m_list.Count + 1)
        {
            return null;
        }
        LoopListViewItem2 item;
        if (index == 0)
        {
            item = view.NewListViewItem("ItemRefresh");
            SetTipText(item, "下拉刷新");
            // Items are pooled and reused, so each listener is added once per item, not each time
            // a row is shown.
            if (!item.IsInitHandlerCalled)
            {
                item.IsInitHandlerCalled = true;
                item.GetComponent<Button>().onClick.AddListener(() => SendFreshGameList(true));
            }
            return item;
        }
        if (index == m_list.Count + 1)
        {
            item = view.NewListViewItem("ItemLoadMore");
            SetTipText(item, canBeLoadMore ? "加载更多" : "没有更多游戏了");
            if (!item.IsInitHandlerCalled)
            {
                item.IsInitHandlerCalled = true;
                item.GetComponent<Button>().onClick.AddListener(() => SendFreshGameList(false));
            }
            return item;
        }

        GameItemData data = m_list[index - 1];
        item = view.NewListViewItem("ItemGame");
        if (!item.IsInitHandlerCalled)
        {
            item.IsInitHandlerCalled = true;
            LoopListViewItem2 self = item;
            // The click reads self.ItemIndex when clicked, so a reused item opens the game it
            // currently shows rather than the one it first showed.
            item.GetComponent<Button>().onClick.AddListener(() => OnClick_GameItem(self.ItemIndex));
        }
        item.transform.Find("TextName").GetComponent<Text>().text = data.gameNameCh;
        item.transform.Find("TextNameEn").GetComponent<Text>().text = data.gameNameEn;
        // One decimal place, e.g. a grade of 8 shows as "8.0".
        item.transform.Find("TextGrade").GetComponent<Text>().text = data.gameGrade.ToString("0.0");
        item.transform.Find("TextLock").GetComponent<Text>().text = data.unLocked ? string.Empty : "未解锁";
        AsyncImageDownload download = item.GetComponent<AsyncImageDownload>();
        if (download != null)
        {
            download.SetAsyncImage(data.gameIcon, item.transform.Find("ImageIcon").GetComponent<Image>());
        }
        return item;
    }

    void SetTipText(LoopListViewItem2 item, string text)
    {
        ListItem0 tip = item.GetComponent<ListItem0>();
        if (tip != null && tip.mText != null)
        {
            tip.mText.text = text;
        }
    }

    /// <summary>
    /// 打开游戏详情（列表行号 = 游戏序号 + 1）
    /// </summary>
    public void OnClick_GameItem(int index)
    {
        // Rejects the two tip rows and out-of-range indexes.
        if (index < 1 || index > m_list.Count)
        {
            return;
        }
        // The selected game is stored before the details dialog is created.
        NetManager.Instance().userData.DescribeData = m_list[index - 1];
        UIRootManager.Instance.CreatGameDetailsDlg();
    }

    public void OnClick_Trumpet()
    {
        UIRootManager.Instance.CreatNotificationDlg();
    }

    /// <summary>
    /// 版本更新提示（systemConfigData.updateInfo）：强制更新时不能关闭
    /// </summary>
    internal static void CreateUpdateDlg(Transform transParent, GameObject prefab)
    {
        // No update info means no dialog.
        UpdateInfo info = NetManager.Instance().systemConfigData.updateInfo;
        if (info == null)
        {
            return;
        }
        GameObject go = Instantiate(prefab);
        go.name = "UpdateDlg";
        go.transform.SetParent(transParent, false);
        go.transform.Find("TextVersion").GetComponent<Text>().text = info.version;
        go.transform.Find("TextInfo").GetComponent<Text>().text = info.updateinfo;
        go.transform.Find("ButtonUpdate").GetComponent<Button>().onClick.AddListener(() => Application.OpenURL(info.downloadurl));
        Transform close = go.transform.Find("ButtonClose");
        // ismust 1 hides the close button, so a forced update cannot be dismissed.
        close.gameObject.SetActive(info.ismust != 1);
        close.GetComponent<Button>().onClick.AddListener(() => Destroy(go));
    }
}
