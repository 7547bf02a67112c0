/*
 * Reveals table era cards one at a time on the given MonoBehaviour's coroutine. It plays a sound,
 * hides every free card, reactivates the free cards in list order 0.05 s apart, then calls
 * eventAnimFinish with the stored playerId. Null and non-free entries are left untouched.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 一张一张摆放新时代的卡牌，完成后通知轮到的玩家
/// </summary>
public class Duel_AnimPlaceEraCards
{
    public delegate void EventAnimFinish(int playerId);
    public EventAnimFinish eventAnimFinish;

    private MonoBehaviour monoBehaviour;
    private List<Duel_TableEraCard> cards;
    private int playerId;

    public Duel_AnimPlaceEraCards(MonoBehaviour monoBehaviour, List<Duel_TableEraCard> cards, int playerId)
    {
        this.monoBehaviour = monoBehaviour;
        this.cards = cards;
        this.playerId = playerId;
    }

    public void Play()
    {
        monoBehaviour.StartCoroutine(AnimStart());
    }

    IEnumerator AnimStart()
    {
        Duel_AudioManager.Instance.PlayGameSound("Sound_PlaceEraCards");
        foreach (Duel_TableEraCard card in cards)
        {
            // All free cards are hidden first so the second pass can show them one by one; 20 free
            // cards take about 1 s.
            if (card != null && card.IsFree())
                card.gameObject.SetActive(false);
        }
        foreach (Duel_TableEraCard card in cards)
        {
            if (card != null && card.IsFree())
            {
                card.gameObject.SetActive(true);
                yield return new WaitForSeconds(0.05f);
            }
        }
        // The listener is read only at the end, so it can be set any time before the last card
        // appears; if it is null, nobody is notified.
        if (eventAnimFinish != null)
        {
            eventAnimFinish(playerId);
        }
    }
}
