/*
 * Shows a table era card as a full-screen overlay, fades it out, then reports which card and
 * player the animation was for. Play runs AnimStart as a coroutine on the MonoBehaviour passed to
 * the constructor, so the animation only runs while that component can run coroutines. AnimStart
 * builds the overlay under /Canvas, holds it for one second, then starts a 1.5-second fade whose
 * completion calls OnAnimFinish. OnAnimFinish destroys the overlay and then raises
 * eventAnimFinish.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class Duel_AnimAbandonEraCard
{
    // ---------------------------------------------------------
    // Public member variable
    public delegate void EventAnimFinish(int eraCardId, int playerId);
    // Subscribe this event to know 'OnAnimFinish' function is over.
    public EventAnimFinish eventAnimFinish;
    // ---------------------------------------------------------
    // Private member variable
    private MonoBehaviour monoBehaviour;
    private Duel_TableEraCard tableEraCard;
    private int playerId;
    private GameObject cardRectObject;

    // ---------------------------------------------------------
    // Constructor
    public Duel_AnimAbandonEraCard(MonoBehaviour monoBehaviour, Duel_TableEraCard tableEraCard, int playerId)
    {
        this.monoBehaviour = monoBehaviour;
        this.tableEraCard = tableEraCard;
        this.playerId = playerId;
    }
    // ---------------------------------------------------------
    // Public member function

    public void Play()
    {
        monoBehaviour.StartCoroutine(AnimStart());
    }
    IEnumerator AnimStart()
    {
        // The overlay's card Image takes the sprite of the table card's SpriteRenderer, so the
        // same art is shown in UI space.
        cardRectObject = MonoBehaviour.Instantiate(Resources.Load<GameObject>("Prefabs/Duel/PrefabAbandonEraCard"));
        cardRectObject.transform.SetParent(GameObject.Find("/Canvas").transform);
        GameObject cardObject = cardRectObject.transform.Find("EraCard").gameObject;
        cardObject.GetComponent<Image>().sprite = tableEraCard.eraCard.GetComponent<SpriteRenderer>().sprite;
        RectTransform rectTransform = cardRectObject.transform.GetComponent<RectTransform>();
        // Insets the rect 119 units from its left and right anchor edges; the following lines put
        // it at vertical position 0 with a height of 587.
        rectTransform.offsetMin = new Vector2(119, rectTransform.offsetMin.y);
        // The top offset reuses offsetMin.y.
        rectTransform.offsetMax = new Vector2(-119, rectTransform.offsetMin.y);
        rectTransform.anchoredPosition3D = new Vector3(rectTransform.anchoredPosition3D.x, 0, 0);
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, 587);
        rectTransform.localScale = new Vector3(1, 1, 1);

        // ---------------------------------------------------------
        yield return new WaitForSeconds(1f);
        Tweener t1 = cardObject.GetComponent<Image>().DOFade(0f, 1.5f);
        // The coroutine ends right after this while DOTween keeps running the fade, so the finish
        // comes about 2.5 seconds after Play: a one-second hold plus a 1.5-second fade.
        t1.onComplete += OnAnimFinish;
        yield return null;
    }
    public void OnAnimFinish()
    {
        MonoBehaviour.Destroy(cardRectObject);
        eventAnimFinish(tableEraCard.eraCard.GetCardData().ID, playerId);
    }
}
