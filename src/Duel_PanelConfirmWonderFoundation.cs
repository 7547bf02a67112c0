/*
 * Holds the wonder picked for building and the table card chosen as its foundation, then sends
 * both when confirmed. SetBuildWonderCardNo must come first. A later table click calls
 * SetFoundationEraCard, which writes the question text and opens the panel. Confirm sends or
 * finishes the guide step; Cancel clears only the foundation.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 建造奇观：选好奇观后点击一张桌面卡牌作为基石，确认后发送给服务器
/// </summary>
public class Duel_PanelConfirmWonderFoundation : MonoBehaviour
{
    private int wonderCardNo = -1;
    private int eraCardNo = -1;

    public void SetBuildWonderCardNo(int wonderCardNo)
    {
        this.wonderCardNo = wonderCardNo;
        // Choosing a new wonder drops any earlier foundation, so an old card is never sent with
        // it.
        eraCardNo = -1;
    }

    public int GetBuildWonderCardNo()
    {
        return wonderCardNo;
    }

    // 在桌面上点击了作为基石的卡牌
    public void SetFoundationEraCard(int eraCardNo)
    {
        this.eraCardNo = eraCardNo;
        Transform text = transform.Find("Content/TextHint");
        if (text != null && text.GetComponent<Text>() != null)
        {
            Duel_WonderCard_Data wonder = Duel_WonderCardHelper.GetInstance().GetWonderCardData(wonderCardNo);
            Duel_EraCard_Data card = Duel_Create_EraCard.GetInstance().GetEraCardData(eraCardNo);
            text.GetComponent<Text>().text = "用 " + (card != null ? card.name : "") + " 作为基石建造 " + (wonder != null ? wonder.name : "") + "？";
        }
        gameObject.SetActive(true);
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(true);
    }

    public void OnClick_Confirm()
    {
        // Both numbers start at -1, so confirming before a wonder and a foundation are both set
        // does nothing.
        if (Duel_Game.runMode == Duel_RunMode.PLAY_VEDIO || wonderCardNo <= 0 || eraCardNo <= 0)
            return;
        gameObject.SetActive(false);
        if (Duel_Game.runMode == Duel_RunMode.GUIDE)
        {
            // In guide mode this only advances the tutorial step; nothing goes to the server.
            Duel_Guide.Instance().OnStepFinish();
        }
        else
        {
            NetManager.Instance().netSendMsg.duel.Send_SelectEraCard(eraCardNo, wonderCardNo, (int)Duel_SelectedCardType.BUILD_WONDERCARD);
        }
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

    public void OnClick_Cancel()
    {
        gameObject.SetActive(false);
        eraCardNo = -1;
        // Cancel also ends wonder-building mode and hides the action hint. The wonder number
        // itself is kept.
        Duel_Game.Instance().SetBuildWonder(false);
        Duel_Game.Instance().panelGameActionHint.Dismiss();
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(false);
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }
}
