/*
 * Represents one era card on the table and its part in a turn. The card tracks whether it is still
 * on the table and which cards lie on top of it; it can be picked only while free and uncovered.
 * In wonder-building mode a click passes it to the foundation panel; otherwise it opens the build
 * panel. The resulting build, discard or cover call updates gold, marks the card used and hides
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 桌面上的一张时代卡牌：是否被其他卡牌压住、正反面、点击后建造/弃牌/作为奇观的基石
/// </summary>
public class Duel_TableEraCard : MonoBehaviour, IPointerClickHandler
{
    public enum UseType
    {
        Free,       // 还在桌面上
        Build,      // 已被建造
        Abandon,    // 弃牌换金币或被摧毁
        Cover,      // 作为奇观的基石
        Empty       // 空位
    }

    public Duel_EraCard eraCard;
    /// <summary>
    /// Only cards in this list that are still free block this card.
    /// </summary>
    public List<Duel_TableEraCard> coveredBy = new List<Duel_TableEraCard>();   // 压在这张卡牌上面的卡牌

    private UseType useType = UseType.Free;
    private bool displayFront = false;
    private bool clickEnable = false;
    /// <summary>
    /// Set through SetBuildWonder; decides which panel a click opens.
    /// </summary>
    private bool buildWonder = false;
    private bool canBuild = false;

    public int GetCardNo()
    {
        return eraCard != null ? eraCard.cardNo : -1;
    }

    public UseType GetUseType()
    {
        return useType;
    }

    public void SetUseType(UseType type)
    {
        useType = type;
    }

    public bool IsFree()
    {
        return useType == UseType.Free;
    }

    // 在桌面上并且没有被其他卡牌压住
    public bool EnableSelected()
    {
        if (!IsFree())
            return false;
        foreach (Duel_TableEraCard card in coveredBy)
        {
            // Null entries do not block, and neither do covering cards already built, discarded or
            // used as foundations.
            if (card != null && card.IsFree())
                return false;
        }
        return true;
    }

    public bool IsDisplayFront()
    {
        return displayFront;
    }

    public void SetDisplayFront(bool front)
    {
        displayFront = front;
        if (eraCard != null)
            eraCard.gameObject.SetActive(front);
        Transform back = transform.Find("Back");
        if (back != null)
            back.gameObject.SetActive(!front);
    }

    public void SetClickEnable(bool enable)
    {
        clickEnable = enable;
    }

    public bool IsClickEnable()
    {
        return clickEnable;
    }

    public void SetBuildWonder(bool isBuildWonder)
    {
        buildWonder = isBuildWonder;
    }

    public bool IsCanBuild()
    {
        return canBuild;
    }

    // 建造花费 (链条免费)；砌石(405)时市政建筑少 2 个资源
    public int GetBuildCost(Duel_PlayerInfo info, out int trade)
    {
        trade = 0;
        Duel_EraCard_Data data = eraCard.GetCardData();
        // A chain card costs nothing and leaves trade at 0.
        if (info.chainFlag.Contains(data.ID))
            return 0;
        // Card 405 makes the two dearest missing resources free on civilian cards; the card's gold
        // cost still applies.
        int discount = (data.type == (int)Duel_EraCard_TYPE.CIVILIAN && info.HasDevelopCard(405)) ? 2 : 0;
        return info.GetBuildCost(data.costGold, data.costResources, discount, out trade);
    }

    public int GetBuildCost(Duel_PlayerInfo info)
    {
        int trade;
        return GetBuildCost(info, out trade);
    }

    // 弃牌获得的金币：2 + 自己的商业建筑数量
    public static int GetSellGold(Duel_PlayerInfo info)
    {
        // E.g. two commercial buildings give 4 gold.
        return 2 + info.GetEarCardCount((int)Duel_EraCard_TYPE.COMMERCIAL);
    }

    // 可选的卡牌上显示玩家是否买得起
    public void UpdateHighLightIcon(Duel_PlayerInfo info)
    {
        // canBuild needs a selectable card whose cost fits current gold. The highlight
        // additionally needs the face to be shown.
        canBuild = info != null && EnableSelected() && GetBuildCost(info) <= info.rGold;
        Transform highLight = transform.Find("HighLight");
        if (highLight != null)
            highLight.gameObject.SetActive(canBuild && displayFront);
    }

    // 建造：付出花费 (弃牌堆中的卡牌免费)，再计算卡牌收益
    public void BuildBy(int playerId, bool fromDiscardPile)
    {
        Duel_Game game = Duel_Game.Instance();
        Duel_PlayerInfo info = game.GetPlayerInfoById(playerId);
        Duel_PlayerInfo oppo = game.GetOppoPlayerInfoById(playerId);
        Duel_EraCard_Data data = eraCard.GetCardData();
        // Cards from the discard pile skip every payment and bonus below.
        if (!fromDiscardPile)
        {
            if (info.chainFlag.Contains(data.ID))
            {
                // 城市化：通过链条免费建造获得 4 金币
                if (info.HasDevelopCard(410))
                    info.rGold += 4;
            }
            else
            {
                int trade;
                int cost = GetBuildCost(info, out trade);
                // The cost already includes trade. E.g. cost 5 with trade 3 takes 5 from the
                // builder and, if the opponent holds card 403, gives that opponent 3.
                info.rGold -= cost;
                // Gold stops at 0.
                if (info.rGold < 0)
                    info.rGold = 0;
                // 经济：对手购买资源的金币归自己
                if (oppo.HasDevelopCard(403))
                    oppo.rGold += trade;
            }
        }
        useType = UseType.Build;
        gameObject.SetActive(false);
        // The game is notified only after the card is marked built and hidden.
        game.BuildCardToUpdatePlayerInfo(playerId, data.ID);
    }

    public void AbandonBy(int playerId)
    {
        Duel_PlayerInfo info = Duel_Game.Instance().GetPlayerInfoById(playerId);
        // Sell gold depends on the player's commercial count at the moment of discarding.
        info.rGold += GetSellGold(info);
        useType = UseType.Abandon;
        gameObject.SetActive(false);
    }

    public void CoverBy(int playerId)
    {
        useType = UseType.Cover;
        gameObject.SetActive(false);
    }

    // 点击桌面卡牌：选择奇观的基石，或者打开建造/弃牌面板
    public void OnClick()
    {
        if (!clickEnable || !EnableSelected())
            return;
        Duel_Game game = Duel_Game.Instance();
        if (buildWonder)
        {
            GameObject canvas = GameObject.Find("/Canvas");
            // Expects a root Canvas with a PanelConfirmWonderFoundation child.
            canvas.transform.Find("PanelConfirmWonderFoundation").GetComponent<Duel_PanelConfirmWonderFoundation>().SetFoundationEraCard(GetCardNo());
        }
        else
        {
            game.panelBuildEraCard.Show(this);
        }
    }

    /// <summary>
    /// Pointer clicks go through the same checks as OnClick.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        OnClick();
    }
}
