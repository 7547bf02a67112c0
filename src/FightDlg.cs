/*
 * Shows the "Fight" game list as a paged list view, drawing from the cached fight list and its
 * JSON, or requesting the first page when nothing is cached. SendFreshGameList resets or advances
 * the paging state, and ShowGameList consumes it. These share the page counter, the canBeLoadMore
 * flag and two wait flags, which tell ShowGameList whether to finish a refresh, finish a
 * load-more, or just redraw. Enabling may play the louder and show a share button, and disabling
 * stops image downloads in the list.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class FightDlg : EncyclopediaDlg
{
    void OnEnable()
    {
        // The louder plays only when both main-panel louder bars (Encyclopedia and Fight) are free;
        // if either is still scrolling, nothing plays on this enable.
        if (NetManager.Instance().netLouder.EnLouderReady && NetManager.Instance().netLouder.FiLouderReady)
        {
            NetManager.Instance().netLouder.PlayLouder();
        }

        // Needs a scene object named GlobalListener, since Find gives null otherwise. The share
        // button is only ever switched on here, on Android or iPhone when both the QQ and WeChat
        // clients are valid.
        GlobalListener Listener = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
        cn.sharesdk.unity3d.ShareSDK instanceSDK = Listener.sharesdk;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            //检查是否有QQ、微信
            if (instanceSDK.IsClientValid(cn.sharesdk.unity3d.PlatformType.QQ) && instanceSDK.IsClientValid(cn.sharesdk.unity3d.PlatformType.WeChat))
            {
                transform.Find("ButtonShare").gameObject.SetActive(true);
            }
        }
    }

    public override void CheckIsNeedSendRequest()
    {
        // A non-empty cached list counts as already loaded. The page is restored from the cached
        // JSON, and ShowGameList then advances it past that page.
        if (NetManager.Instance().userData.fightList.Count > 0)    //未刷新过页面
        {
            page = (int)NetManager.Instance().userData.fightJsonData["data"]["page"];
            ShowGameList(NetManager.Instance().userData.fightJsonData);
        }
        else
        {
            SendFreshGameList(true);    //加载第一页
        }
    }

    public override void SendFreshGameList(bool isClear)
    {
        Debug.Log("FightDlg/SendFreshGameList");

        //如果刷新当前界面
        if (isClear)
        {
            // A refresh restarts at page 1 and re-allows loading more. Only one wait flag is set
            // at a time, so ShowGameList can pick the matching finish callback.
            page = 1;
            canBeLoadMore = true;
            mIsWaittingRefreshData = true;
            mIsWaitLoadingMoreData = false;
        }
        else
        {
            mIsWaitLoadingMoreData = true;
            mIsWaittingRefreshData = false;
        }

        // Only a load-more can stop here, because a refresh has just set canBeLoadMore to true.
        // The load-more finish callback still runs so the list leaves its loading state even
        // though no request goes out.
        if (!canBeLoadMore)
        {
            mIsWaittingRefreshData = false;
            OnDataSourceLoadMoreFinished();
            CommonFunc.ShowMessage("没有更多游戏了", 0, null);
            return;
        }

        SendGameListRequest(2, "Fight");
    }

    public override void ShowGameList(JsonData data)
    {
        // The rows always come from userData.fightList; data is used only for the size of the
        // latest page.
        m_list = NetManager.Instance().userData.fightList;
        Debug.Log("FightDlg m_list.Count = " + m_list.Count);
        if (m_list.Count==0)
        {
            CommonFunc.ShowMessage("FightDlg 未检索到数据", 0, null);
            mLoadingTipStatus = LoadingTipStatus.None;
            // Uses the same +2 as every other item count, so with no games the view holds just
            // those 2 items.
            m_view.SetListItemCount(m_list.Count + 2, false);
            m_view.RefreshAllShownItem();

            return;
        }
        emptyBg.SetActive(false);

        if (page == 1)
        {
            canBeLoadMore = true;
        }

        // An empty content array marks the end of paging: loading more is switched off and page is
        // not advanced.
        if (data["data"]["content"].Count == 0)
        {
            canBeLoadMore = false;
            mIsWaittingRefreshData = false;
            OnDataSourceLoadMoreFinished();

            return;
        }

        // After a non-empty page, page names the next page to fetch. For example, a cached
        // data.page of 3 becomes 4 here.
        page++;
        // Once the view exists, the flag set by SendFreshGameList picks the callback. Otherwise
        // the view is built for the first time.
        if (m_view.mListViewInited)
        {
            if (mIsWaittingRefreshData)
            {
                mIsWaittingRefreshData = false;
                OnDataSourceRefreshFinished();
            }
            else if (mIsWaitLoadingMoreData)
            {
                mIsWaitLoadingMoreData = false;
                OnDataSourceLoadMoreFinished();
            }
            else
            {
                // Neither flag is set when the list is shown from cache, so the count is reset,
                // rows are redrawn and the list jumps to the top.
                m_view.SetListItemCount(m_list.Count + 2, true);
                m_view.RefreshAllShownItem();
                m_view.MovePanelToItemIndex(0, 0);
            }
        }
        else
        {
            m_view.InitListView(m_list.Count + 2, OnGetItemByIndex);
        }
    }

    void OnDisable()
    {
        // Stops image-download coroutines on the list items so they do not keep running while
        // hidden. GetComponentsInChildren without includeInactive skips inactive items.
        Transform ContentField = transform.Find("ScrollRect/Viewport/Content");
        AsyncImageDownload[] asyncChilds = ContentField.GetComponentsInChildren<AsyncImageDownload>();
        foreach (AsyncImageDownload asyncChild in asyncChilds)
        {
            asyncChild.StopAllCoroutines();
        }
    }


    public override void InitDragInfo()
    {
        // These are the defaults, kept unless the root CanvasScaler matches width
        // (matchWidthOrHeight 0).
        upLocalPositionY = 395.0f;
        downLocalPositionY = 191f;
        NotificationPosition = 353.0f;
        notificationOffset = 553f + 413f;

        float matchWidthOrHeight = transform.root.GetComponent<CanvasScaler>().matchWidthOrHeight;

        if (matchWidthOrHeight == 0)
        {
            float rootHeight = GetComponent<RectTransform>().rect.height;
            float TopHeight = transSearchImage.GetComponent<RectTransform>().rect.height;
            float BottomHeight = transNotification.GetComponent<RectTransform>().rect.height;

            // Keeps the up-minus-down gap of 204. For a root height of 1334: down = 667 - 392 - 30
            // = 245, and up = 245 + 204 = 449.
            float differenceHeight = upLocalPositionY - downLocalPositionY;
            downLocalPositionY = rootHeight / 2.0f - 392.0f - 30.0f;
            upLocalPositionY = downLocalPositionY+ differenceHeight;

            NotificationPosition = rootHeight / 2.0f - TopHeight + BottomHeight / 2.0f;
            notificationOffset = rootHeight - TopHeight +  BottomHeight / 2.0f;
        }

        // Applied after either branch. Only the two drag positions move by 60; the notification
        // values stay as they are.
        if (CommonFunc.IsiPhoneX) {
            upLocalPositionY -= 60.0f;
            downLocalPositionY -= 60.0f;
        }
    }

    public void OnClick_Share()
    {
        GlobalListener Listener = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
        Listener.ShareSDK_Invite();
    }
}
