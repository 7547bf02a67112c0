/*
 * Plays a take-card animation for an era card. An overlay under /Canvas shows the card with a
 * finish flag and a status image for one second, then flies the card to the player's hand-card
 * button while shrinking it. Play runs AnimStart as a coroutine on the borrowed MonoBehaviour. The
 * move tween's completion calls OnAnimFinish, which raises eventAnimFinish with the card ID and
 * player ID before destroying the overlay.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;


public class Duel_AnimBuildEraCard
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
    private Duel_PanelPlayerInfo panelPlayerInfo;
    private int playerId;
    private GameObject cardRectObject;

    // ---------------------------------------------------------
    // Constructor
    public Duel_AnimBuildEraCard(MonoBehaviour monoBehaviour, Duel_TableEraCard tableEraCard, Duel_PanelPlayerInfo panelPlayerInfo, int playerId)
    {
        this.monoBehaviour = monoBehaviour;
        this.tableEraCard = tableEraCard;
        this.panelPlayerInfo = panelPlayerInfo;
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
        // ---------------------------------------------------------
        cardRectObject = MonoBehaviour.Instantiate(Resources.Load<GameObject>("Prefabs/Duel/PrefabTakeEraCard"));
        cardRectObject.transform.SetParent(GameObject.Find("/Canvas").transform);
        GameObject cardObject = cardRectObject.transform.Find("content/EraCard").gameObject;
        cardObject.GetComponent<Image>().sprite = tableEraCard.eraCard.GetComponent<SpriteRenderer>().sprite;
        RectTransform rectTransform = cardRectObject.transform.GetComponent<RectTransform>();
        // With zero offsets the overlay spans exactly the area between its anchors.
        rectTransform.offsetMin = new Vector2(0, 0);
        rectTransform.offsetMax = new Vector2(0, 0);
        rectTransform.localScale = new Vector3(1, 1, 1);
        // The target is found in the player panel's hierarchy; DOMove later uses its world
        // position, so the card travels across the screen to that button.
        Transform transHandCard = panelPlayerInfo.transform.Find("BtnMenu/ToggleButton/ToggleHandCard/Background");
        GameObject finishFlagObject = cardRectObject.transform.Find("content/FinishFlag").gameObject;
        GameObject imageStatusObject = cardRectObject.transform.Find("content/ImageStatus").gameObject;
        // ---------------------------------------------------------
        yield return new WaitForSeconds(1f);
        finishFlagObject.SetActive(false);
        imageStatusObject.SetActive(false);
        // Hiding the flag, the status image and the overlay's own Image leaves only the card
        // visible while it moves.
        cardRectObject.transform.GetComponent<Image>().enabled = false;
        Tweener t1 = cardObject.transform.DOMove(transHandCard.position, 0.8f);
        // Scale and move share the 0.8-second duration, so only the move tween needs a completion
        // hook.
        cardObject.transform.DOScale(new Vector3(0.2f, 0.2f, 0.2f), 0.8f);
        t1.onComplete += OnAnimFinish;
        yield return null;
    }
    public void OnAnimFinish()
    {
        // Subscribers run while the overlay still exists; it is destroyed only after they return.
        eventAnimFinish(tableEraCard.eraCard.GetCardData().ID, playerId);
        MonoBehaviour.Destroy(cardRectObject);
    }
}
