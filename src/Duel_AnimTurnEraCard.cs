/*
 * Flips a table era card face up. Play starts a coroutine on the given MonoBehaviour that squeezes
 * the card's width to zero over 0.2 s, shows its front, then restores full width.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 翻开一张不再被压住的卡牌
/// </summary>
public class Duel_AnimTurnEraCard
{
    private MonoBehaviour monoBehaviour;
    private Duel_TableEraCard card;

    public Duel_AnimTurnEraCard(MonoBehaviour monoBehaviour, Duel_TableEraCard card)
    {
        this.monoBehaviour = monoBehaviour;
        this.card = card;
    }

    public void Play()
    {
        monoBehaviour.StartCoroutine(AnimStart());
    }

    IEnumerator AnimStart()
    {
        card.transform.DOScale(new Vector3(0, 1, 1), 0.2f);
        yield return new WaitForSeconds(0.2f);
        // The card may be destroyed during the wait; Unity's null check then skips the flip back.
        if (card != null)
        {
            card.SetDisplayFront(true);
            card.transform.DOScale(new Vector3(1, 1, 1), 0.2f);
        }
    }
}
