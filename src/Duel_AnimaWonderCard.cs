/*
 * Animates chosen wonder cards from one set of positions to another. For each wonder number it
 * creates a UI Image under the root Canvas and tweens it for moveTime seconds, then destroys it
 * and runs a completion callback. One shared instance is used. The coroutine runs on the Duel_Game
 * object, so the animation only advances while that object is active.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 选好的奇观卡从选择面板飞到玩家的奇观位置
/// </summary>
public class Duel_AnimaWonderCard
{
    private static Duel_AnimaWonderCard instance = null;

    public delegate void EventAnimFinish();
    public EventAnimFinish eventAnimFinish;

    public float moveTime = 0.6f;

    public static Duel_AnimaWonderCard Instance()
    {
        if (instance == null)
        {
            instance = new Duel_AnimaWonderCard();
        }
        return instance;
    }

    // 动画在之后的帧里结束，调用者可以在调用之后再设置 eventAnimFinish
    public void PlayerAnim(int[] wonderNos, Vector3[] from, Vector3[] to)
    {
        Duel_Game.Instance().StartCoroutine(AnimStart(wonderNos, from, to));
    }

    IEnumerator AnimStart(int[] wonderNos, Vector3[] from, Vector3[] to)
    {
        Duel_AudioManager.Instance.PlayGameSound("Sound_TakeWonderCard");
        // from and to must have at least as many entries as wonderNos; each index pairs a sprite
        // with its start and end position.
        GameObject[] images = new GameObject[wonderNos.Length];
        GameObject canvas = GameObject.Find("/Canvas");
        for (int i = 0; i < wonderNos.Length; i++)
        {
            images[i] = new GameObject("AnimWonderCard");
            if (canvas != null)
                images[i].transform.SetParent(canvas.transform, false);
            images[i].AddComponent<Image>().sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteWonderCard(wonderNos[i]);
            images[i].transform.position = from[i];
            images[i].transform.DOMove(to[i], moveTime);
        }
        // 调用者在 PlayerAnim 之后才设置 eventAnimFinish：下一帧取出，之后的动画不会替换这次的回调
        yield return null;
        EventAnimFinish callback = eventAnimFinish;
        // The wait starts on the second frame, so the images outlive their tween by about one
        // frame before they are destroyed.
        yield return new WaitForSeconds(moveTime);
        foreach (GameObject image in images)
        {
            MonoBehaviour.Destroy(image);
        }
        if (callback != null)
        {
            callback();
        }
    }
}
