/*
 * Plays gift animations as temporary Image objects parented to the scene Canvas, using a lazily
 * created singleton. Each animation is a DOTween sequence that moves the image to the target with
 * an ease-out, scales it to 1.5 over 0.3 seconds, and then destroys it. Running objects are kept
 * in a list so PlayingCount and StopAllAnim can find them; send animations move in 0.6 seconds,
 * receive animations in 1.0.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 礼物动画：礼物图片（Resources "Gift/gift{id}"）从送礼者飞到接收者，放大后消失。
/// 动画对象名为 "GiftAnim"，放在场景的 Canvas 下。
/// </summary>
public class GiftAnimUtil
{
    private static GiftAnimUtil instance;

    /// <summary>
    /// Entries may be destroyed by scene changes, so users of the list skip or prune Unity-null
    /// objects.
    /// </summary>
    readonly List<GameObject> playing = new List<GameObject>();

    public static GiftAnimUtil Instance()
    {
        if (instance == null)
        {
            instance = new GiftAnimUtil();
        }
        return instance;
    }

    /// <summary>
    /// 正在播放的礼物动画数
    /// </summary>
    public int PlayingCount
    {
        get
        {
            // Drops entries Unity has destroyed before counting.
            playing.RemoveAll(x => x == null);
            return playing.Count;
        }
    }

    public void PlayReceiveGiftAnim(Vector3 from, Vector3 to, int giftid)
    {
        Play(from, to, giftid, 1.0f);
    }

    public void PlaySendGiftAnim(Vector3 from, Vector3 to, int giftid)
    {
        Play(from, to, giftid, 0.6f);
    }

    void Play(Vector3 from, Vector3 to, int giftid, float duration)
    {
        GameObject go = new GameObject("GiftAnim");
        GameObject canvas = GameObject.Find("Canvas");
        // Without a Canvas the object stays at the scene root.
        if (canvas != null)
        {
            go.transform.SetParent(canvas.transform, false);
        }
        Image image = go.AddComponent<Image>();
        image.sprite = Resources.Load<Sprite>("Gift/gift" + giftid);
        go.transform.position = from;
        playing.Add(go);

        Sequence seq = DOTween.Sequence();
        seq.Append(go.transform.DOMove(to, duration).SetEase(Ease.OutQuad));
        seq.Append(go.transform.DOScale(1.5f, 0.3f));
        seq.OnComplete(() =>
        {
            playing.Remove(go);
            if (go != null)
            {
                Object.Destroy(go);
            }
        });
        // Tagging the sequence with go lets StopAllAnim kill it with DOTween.Kill(go).
        seq.SetTarget(go);
    }

    public void StopAllAnim()
    {
        foreach (GameObject go in playing)
        {
            if (go != null)
            {
                // Killing tweens before Destroy keeps OnComplete from running on a destroyed
                // object.
                DOTween.Kill(go);
                go.transform.DOKill();
                Object.Destroy(go);
            }
        }
        playing.Clear();
    }
}
