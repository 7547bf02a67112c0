/*
 * Shows the built wonder's sprite on ImageWonder and activates the panel. After showTime seconds
 * it hides the panel and passes the same three arguments to eventAnimFinish.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 建造奇观后的展示面板 (子物体 ImageWonder)
/// </summary>
public class Duel_AnimPanelBuildWonderFinish : MonoBehaviour
{
    public delegate void EventAnimFinish(int wonderCard, int playerId, int eraCard);
    public EventAnimFinish eventAnimFinish;

    public float showTime = 1.5f;

    public void Play(int wonderCard, int playerId, int eraCard)
    {
        Transform image = transform.Find("ImageWonder");
        if (image != null && image.GetComponent<Image>() != null)
            image.GetComponent<Image>().sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteWonderCard(wonderCard);
        gameObject.SetActive(true);
        // Started on Duel_Game rather than this panel, so hiding the panel in Dismiss does not
        // stop the waiting coroutine.
        Duel_Game.Instance().StartCoroutine(Finish(wonderCard, playerId, eraCard));
    }

    private IEnumerator Finish(int wonderCard, int playerId, int eraCard)
    {
        yield return new WaitForSeconds(showTime);
        // The panel is hidden before the listener runs, and a null listener only hides it.
        Dismiss();
        if (eventAnimFinish != null)
        {
            eventAnimFinish(wonderCard, playerId, eraCard);
        }
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }
}
