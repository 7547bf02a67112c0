/*
 * Lazily created singleton that plays the card destruction on Duel_Game's coroutine runner. It
 * places the prefab under /Canvas at fromPos, shows cardNo's sprite and fades it to transparent
 * over 1 s. After 1.2 s it destroys the object and calls FinishToContinueMessage so the animation
 * manager resumes delayed messages.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 摧毁对手的卡牌：卡牌在对手头像处出现后淡出，完成后继续处理被延迟的消息
/// </summary>
public class Duel_AnimDestroyCard
{
    private static Duel_AnimDestroyCard instance = null;

    public static Duel_AnimDestroyCard Instance()
    {
        if (instance == null)
        {
            instance = new Duel_AnimDestroyCard();
        }
        return instance;
    }

    public void PlayDestroyCardAnim(int cardNo, Vector3 fromPos)
    {
        // This class is not a MonoBehaviour, so it runs the coroutine on Duel_Game, which stops it
        // if that object is disabled or destroyed.
        Duel_Game.Instance().StartCoroutine(AnimStart(cardNo, fromPos));
    }

    IEnumerator AnimStart(int cardNo, Vector3 fromPos)
    {
        GameObject cardRectObject = MonoBehaviour.Instantiate(Resources.Load<GameObject>("Prefabs/Duel/PrefabAbandonEraCard"));
        cardRectObject.transform.SetParent(GameObject.Find("/Canvas").transform, false);
        cardRectObject.transform.position = fromPos;
        Transform eraCard = cardRectObject.transform.Find("EraCard");
        if (eraCard != null && eraCard.GetComponent<Image>() != null)
        {
            eraCard.GetComponent<Image>().sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteEraCard(cardNo);
            eraCard.GetComponent<Image>().DOFade(0f, 1f);
        }
        // The 1.2 s wait outlasts the 1 s fade, so the card is fully transparent before it is
        // removed.
        yield return new WaitForSeconds(1.2f);
        MonoBehaviour.Destroy(cardRectObject);
        // Called even when EraCard or its Image is missing, so message handling still continues.
        Duel_AnimationManager.Instance.FinishToContinueMessage();
    }
}
