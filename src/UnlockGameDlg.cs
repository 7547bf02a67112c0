/*
 * Shows a pop-up for unlocking a game with gold or stones. CreatUnlockDlg replaces any same-named
 * dialog under the pop-up root, stores the cost data and both callbacks, then Refresh writes the
 * prices. A buy click checks the wallet, then runs the matching callback or, if none was given,
 * sends BuyGameService with 1 for gold or 2 for stones. After a successful purchase, AfterUnlock
 * closes the dialog and re-shows the details page.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 解锁游戏：金币或宝石购买（有折扣时按折扣价），两个回调发 BuyGameService（回调为空时自己发）。
/// </summary>
public class UnlockGameDlg : MonoBehaviour
{
    public delegate void GoldAction();
    public delegate void StoneAction();

    GameUnlockCostData data;
    GoldAction goldAction;
    StoneAction stoneAction;

    /// <summary>
    /// The discount applies only when strictly between 0 and 1, rounded up: 99 at 0.5 gives 49.5,
    /// then 50; a discount of 0, 1 or more leaves 99.
    /// </summary>
    static int DiscountPrice(int price, double discount)
    {
        if (discount > 0 && discount < 1)
        {
            return (int)System.Math.Ceiling(price * discount);
        }
        return price;
    }

    public int GoldPrice
    {
        get { return DiscountPrice(data.goldprice, data.golddiscount); }
    }

    public int StonePrice
    {
        get { return DiscountPrice(data.stoneprice, data.stonediscount); }
    }

    void Refresh()
    {
        transform.Find("ImageBG/TextGold").GetComponent<Text>().text = GoldPrice.ToString();
        transform.Find("ImageBG/TextStone").GetComponent<Text>().text = StonePrice.ToString();
        transform.Find("ImageBG/TextDiscount").GetComponent<Text>().text = string.IsNullOrEmpty(data.discountcontent) ? string.Empty : data.discountcontent;
    }

    public void OnClick_Gold()
    {
        // The wallet is checked against the discounted price that Refresh displays, so no request
        // is sent when funds are short.
        if (NetManager.Instance().userData.gold < GoldPrice)
        {
            CommonFunc.ShowMessage("金币不足", 0f, null);
            return;
        }
        if (goldAction != null)
        {
            goldAction();
        }
        else
        {
            WebSendMessage.Instance().SendBuyGameService(data.gameid, 1);
        }
    }

    public void OnClick_Stone()
    {
        if (NetManager.Instance().userData.diamond < StonePrice)
        {
            CommonFunc.ShowMessage("宝石不足", 0f, null);
            return;
        }
        if (stoneAction != null)
        {
            stoneAction();
        }
        else
        {
            WebSendMessage.Instance().SendBuyGameService(data.gameid, 2);
        }
    }

    public void OnClick_Close()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// BuyGameService 成功（游戏已标记解锁）：关闭窗口，详情页重新显示一次，"解锁"变为"启动"
    /// </summary>
    public static void AfterUnlock()
    {
        if (UIRootManager.Instance == null)
        {
            return;
        }
        Transform dlg = UIRootManager.Instance.transPopWindow.Find("UnlockGameDlg");
        if (dlg != null)
        {
            Destroy(dlg.gameObject);
        }
        Transform details = UIRootManager.Instance.transReUseUI.Find("GameDetailsDlg");
        if (details != null && details.gameObject.activeSelf)
        {
            // Toggling off and on makes Unity run the page's OnDisable and OnEnable again; a page
            // that is not active is left alone.
            details.gameObject.SetActive(false);
            details.gameObject.SetActive(true);
        }
    }

    internal static void CreatUnlockDlg(GameObject prefab, GameUnlockCostData data, GoldAction callback, StoneAction cancelCallBack)
    {
        Transform parent = UIRootManager.Instance.transPopWindow;
        Transform old = parent.Find("UnlockGameDlg");
        if (old != null)
        {
            // DestroyImmediate removes the old dialog at once, so the new one is the only child
            // with this name when Find runs later in the same frame.
            DestroyImmediate(old.gameObject);
        }
        GameObject go = Instantiate(prefab);
        go.name = "UnlockGameDlg";
        go.transform.SetParent(parent, false);
        UnlockGameDlg dlg = go.GetComponent<UnlockGameDlg>();
        dlg.data = data;
        dlg.goldAction = callback;
        dlg.stoneAction = cancelCallBack;
        dlg.Refresh();
    }
}
