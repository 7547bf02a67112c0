/*
 * Shows the build-or-discard choice for one table era card and sends the chosen action. Show
 * caches the card and the local player's build cost, then fills the image and texts. The build and
 * sell buttons both go through SendAction, which hides the panel. In guide mode SendAction passes
 * the choice to the guide; otherwise it sends it to the server. In replay mode clicks are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 点击桌面时代卡牌后的面板：显示建造花费与弃牌获得的金币，选择建造或弃牌
/// </summary>
public class Duel_PanelBuildEraCard : MonoBehaviour
{
    private Duel_TableEraCard tableEraCard;
    /// <summary>
    /// Computed once in Show from the local player's state; GetBuildCost returns this cached value,
    /// which is not recomputed until Show runs again.
    /// </summary>
    private int buildCost;

    private void SetText(string path, string text)
    {
        Transform t = transform.Find(path);
        if (t != null && t.GetComponent<Text>() != null)
            t.GetComponent<Text>().text = text;
    }

    public void Show(Duel_TableEraCard card)
    {
        tableEraCard = card;
        Duel_PlayerInfo self = Duel_Game.Instance().GetSelfPlayerInfo();
        Duel_EraCard_Data data = card.eraCard.GetCardData();
        buildCost = card.GetBuildCost(self);

        Transform image = transform.Find("Content/ImageCard");
        if (image != null && image.GetComponent<Image>() != null)
            image.GetComponent<Image>().sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteEraCard(data.ID);
        SetText("Content/TextName", data.name);
        // The cost text has three cases. A cost above current gold, e.g. cost 5 with 3 gold, shows
        // cannot build. Zero, as for a chain card, shows free. Anything else shows the amount with
        // a minus sign.
        if (buildCost > self.rGold)
            SetText("Content/TextCost", "无法建造");
        else if (buildCost == 0)
            SetText("Content/TextCost", "免费建造");
        else
            SetText("Content/TextCost", "-" + buildCost + "金");
        SetText("Content/TextSell", "+" + Duel_TableEraCard.GetSellGold(self) + "金");
        gameObject.SetActive(true);
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(true);
    }

    public int GetCardNo()
    {
        // Returns -1 when Show has not yet given the panel a card.
        return tableEraCard != null ? tableEraCard.GetCardNo() : -1;
    }

    public int GetBuildCost()
    {
        return buildCost;
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }

    private void SendAction(int actionType)
    {
        if (Duel_Game.runMode == Duel_RunMode.PLAY_VEDIO || tableEraCard == null)
            return;
        Dismiss();
        if (Duel_Game.runMode == Duel_RunMode.GUIDE)
        {
            Duel_Guide.Instance().OnSelectEraCard(tableEraCard.GetCardNo(), actionType);
        }
        else
        {
            // The foundation panel passes its wonder number in this second argument; here it is 0
            // because no wonder is being built.
            NetManager.Instance().netSendMsg.duel.Send_SelectEraCard(tableEraCard.GetCardNo(), 0, actionType);
        }
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

    // 建造
    public void OnClick_Build()
    {
        // Gold is checked again at click time against current gold, not the text set in Show. If
        // the player can't afford the build, a message appears and nothing is sent.
        if (buildCost > Duel_Game.Instance().GetSelfPlayerInfo().rGold)
        {
            CommonFunc.ShowMessage("金币不够，无法建造！");
            return;
        }
        SendAction((int)Duel_SelectedCardType.BUILD_EARCARD);
    }

    // 弃牌换金币
    public void OnClick_Sell()
    {
        SendAction((int)Duel_SelectedCardType.ABANDON);
    }

    public void OnClick_Close()
    {
        Dismiss();
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(false);
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }
}
