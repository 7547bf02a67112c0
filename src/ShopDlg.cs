/*
 * Shop screen that shows either the purchasable list or the player's own items from the shared
 * user data, and sends buy and wear requests. Start only fills the money texts and asks the server
 * for both lists; the rows are built when Refresh runs, which reads whichever list showMine
 * selects. The button handlers check indexes and funds locally and then only send a request, so no
 * balance or list is changed here.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// 商城（"Shop" 场景，Canvas/Shop）：商品列表（GetGoodsListService）、购买（BuyGoodsService）、
/// 我的物品（GetMyGoodsListService）与穿戴（UpdateGoodsUseService）。返回时回到 callScene。
/// 列表项由 Content 下隐藏的 GoodsTemplate 复制（TextName、TextPrice、Button/Text）。
/// </summary>
public class ShopDlg : MonoBehaviour
{
    /// <summary>
    /// Static so whoever opens the shop can set it before loading the scene; only Hall returns to
    /// "Hall", every other value goes to "Login".
    /// </summary>
    public static CallScene callScene = CallScene.Login;

    /// <summary>
    /// false 商品列表；true 我的物品
    /// </summary>
    bool showMine = false;

    void Start()
    {
        RefreshMoney();
        WebSendMessage.Instance().SendGetGoodsListService();
        WebSendMessage.Instance().SendGetMyGoodsListService();
    }

    public void OnClick_Goods()
    {
        showMine = false;
        Refresh();
    }

    public void OnClick_MyGoods()
    {
        showMine = true;
        Refresh();
    }

    public void OnClick_Return()
    {
        SceneManager.LoadScene(callScene == CallScene.Hall ? "Hall" : "Login");
    }

    public void OnClick_Buy(int index)
    {
        UserData userData = NetManager.Instance().userData;
        // Guards against an index that came from rows built on an older list.
        if (index < 0 || index >= userData.shopGoods.Count)
        {
            return;
        }
        GoodsData goods = userData.shopGoods[index];
        if (!goods.canbuy)
        {
            CommonFunc.ShowMessage("该商品不可购买", 0f, null);
            return;
        }
        // Both prices are checked together; e.g. goldnum 100 and diamondNum 0 with only 50 gold
        // fails, and the message reads 金币不足 because the item has no diamond price.
        if (userData.gold < goods.goldnum || userData.diamond < goods.diamondNum)
        {
            CommonFunc.ShowMessage(goods.diamondNum > 0 ? "宝石不足" : "金币不足", 0f, null);
            return;
        }
        // Always asks for a quantity of 1.
        WebSendMessage.Instance().SendBuyGoodsService(goods.id, 1);
    }

    /// <summary>
    /// 穿上或脱下我的物品
    /// </summary>
    public void OnClick_Wear(int index)
    {
        UserData userData = NetManager.Instance().userData;
        if (index < 0 || index >= userData.myGoodsDataList.Count)
        {
            return;
        }
        GoodsData goods = userData.myGoodsDataList[index];
        // Sends the opposite of the current wear flag, so the same button takes the item off or
        // puts it on.
        WebSendMessage.Instance().SendUpdateGoodsUseService(goods.id, !goods.isweared);
    }

    void RefreshMoney()
    {
        UserData userData = NetManager.Instance().userData;
        Transform gold = transform.Find("Top/TextGold");
        if (gold != null)
        {
            gold.GetComponent<Text>().text = userData.gold.ToString();
        }
        Transform diamond = transform.Find("Top/TextDiamond");
        if (diamond != null)
        {
            diamond.GetComponent<Text>().text = userData.diamond.ToString();
        }
    }

    public void Refresh()
    {
        RefreshMoney();
        UserData userData = NetManager.Instance().userData;
        List<GoodsData> list = showMine ? userData.myGoodsDataList : userData.shopGoods;
        Transform template = transform.Find("ScrollRect/Viewport/Content/GoodsTemplate");
        CommonFunc.FillList(template, list.Count, (item, index) =>
        {
            GoodsData goods = list[index];
            item.name = "Goods" + index;
            item.transform.Find("TextName").GetComponent<Text>().text = goods.goodsname;
            // A diamond price takes precedence over gold: diamondNum 5 shows "5宝石" whatever
            // goldnum is.
            string price = goods.diamondNum > 0 ? goods.diamondNum + "宝石" : goods.goldnum + "金币";
            item.transform.Find("TextPrice").GetComponent<Text>().text = showMine ? "x" + goods.goodsnum : price;
            item.transform.Find("Button/Text").GetComponent<Text>().text = showMine ? (goods.isweared ? "脱下" : "穿戴") : "购买";
            // Copied so each row's listener keeps the tab it was built for even if showMine
            // changes before the click; index is likewise the row's own value.
            bool mine = showMine;
            item.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
            {
                if (mine)
                    OnClick_Wear(index);
                else
                    OnClick_Buy(index);
            });
        });
    }
}
