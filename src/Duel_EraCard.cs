/*
 * Front-image component; GetCardData looks up cardNo in the shared era card catalogue.
 */
using UnityEngine;

/// <summary>
/// 时代卡牌的图片 (SpriteRenderer 所在物体)，记录卡牌编号
/// </summary>
public class Duel_EraCard : MonoBehaviour
{
    public int cardNo;

    public Duel_EraCard_Data GetCardData()
    {
        return Duel_Create_EraCard.GetInstance().GetEraCardData(cardNo);
    }
}
