/*
 * Shows a read-only panel for one development card. It fills the card image from the sprite
 * manager and the description from the card data, then tells Duel_Game the panel is open so the
 * era table panel state updates. Closing the panel reverses that state.
 */
using UnityEngine;
using UnityEngine.UI;

public class Duel_PanelSeeDevelopCard : MonoBehaviour {
    [SerializeField]
    Text textDescription;

    #region
    // 查看成就卡
    public void ShowDevelopCard(int cardid)
    {
        // Ids of zero or below are rejected before the panel is activated, so it stays hidden.
        if (cardid <= 0)
        {
            Debug.Log("成就卡ID不正确");
            return;
        }
        Debug.Log("develop card id = " + cardid);
        gameObject.SetActive(true);
        Image imageDevelopCard = transform.Find("Content/Image").GetComponent<Image>();
        imageDevelopCard.sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteDevelopLight(cardid);
        textDescription.text = Duel_Create_DevelopCard.Instance().GetDevelopCardData(cardid).description;
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(true);
    }
    public void OnClick_Close()
    {
        Dismiss();
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(false);
    }
    void Dismiss()
    {
        gameObject.SetActive(false);
    }

    #endregion

}
