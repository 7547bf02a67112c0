using UnityEngine;

/// <summary>
/// 网页服务回复后刷新大厅、账号、个人页各窗口：WebManager 处理完回复数据后调用 AfterReply。
/// </summary>
public static class HallReplies
{
    /// <summary>
    /// Runs after a hall web service reply has been handled and updates whichever window that
    /// service belongs to. result 0 means success. Some services act only on success, while list
    /// queries refresh their window whatever the result; services not listed are ignored. Windows
    /// are located by scene path, so a closed window is skipped.
    /// </summary>
    public static void AfterReply(string service, HallData reply)
    {
        bool bSuccess = reply.result == 0;
        switch (service)
        {
            case "RegisterService":
                if (bSuccess)
                {
                    RegisterDlg.CloseAll();
                }
                break;
            case "BuyGameService":
                if (bSuccess)
                {
                    UnlockGameDlg.AfterUnlock();
                }
                break;
            case "GetGameSortedListService":
                // Refreshed regardless of result, so a failed query still redraws the rank list.
                Refresh<RankDlg>("Canvas/Rank", dlg => dlg.Refresh());
                break;
            case "GetGoodsListService":
            case "GetMyGoodsListService":
            case "UpdateGoodsUseService":
                Refresh<ShopDlg>("Canvas/Shop", dlg => dlg.Refresh());
                break;
            // A purchase refetches the owned goods on success, and the shop is redrawn in either
            // case.
            case "BuyGoodsService":
                if (bSuccess)
                {
                    CommonFunc.ShowMessage("购买成功", 0f, null);
                    WebSendMessage.Instance().SendGetMyGoodsListService();
                }
                Refresh<ShopDlg>("Canvas/Shop", dlg => dlg.Refresh());
                break;
            case "StoneToGoldExchangeService":
                if (bSuccess)
                {
                    StoneExchangeGoldDlg.AfterExchange();
                }
                break;
            case "GetUserGameRecordService":
                Refresh<RecordInfoDlg>("Canvas/RecordInfo", dlg => dlg.Refresh(reply.page, reply.totalPage));
                break;
            case "BuyGameReport":
                // A null UIRootManager instance is taken as being in the hall.
                if (bSuccess && UIRootManager.Instance == null)
                {
                    // 大厅里看的录像，看完回到战绩页
                    NetManager.Instance().enterRecordMode = true;
                }
                break;
            case "GetAllUserAchievement":
                Refresh<AchievementDlg>("Canvas/Achievement", dlg => dlg.Refresh());
                break;
            case "ActiveAchievement":
                // After claiming, the achievement list is refetched so the claimed state shows.
                if (bSuccess)
                {
                    CommonFunc.ShowMessage("领取成功", 0f, null);
                    WebSendMessage.Instance().SendGetAllUserAchievementService();
                }
                break;
            case "GetAllUserHonor":
                SetTitleDlg.AfterTitleList();
                break;
            case "ActiveUserHonor":
                if (bSuccess)
                {
                    SetTitleDlg.AfterActiveTitle();
                }
                break;
            case "QueryRecentOnlineUsers":
                Refresh<InviteDlg>("Canvas/Room/Invite", dlg => dlg.Refresh());
                break;
            case "InviteUserService":
                if (bSuccess)
                {
                    InviteDlg.AfterInvite();
                }
                break;
        }
    }

    /// <summary>
    /// Finds the window by path and calls refresh only when it is open and has a T component.
    /// </summary>
    static void Refresh<T>(string path, System.Action<T> refresh) where T : Component
    {
        GameObject go = GameObject.Find(path);
        T dlg = go != null ? go.GetComponent<T>() : null;
        if (dlg != null)
        {
            refresh(dlg);
        }
    }
}
