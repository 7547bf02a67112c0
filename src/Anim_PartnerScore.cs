/*
 * Animates a payout: up to five coins fly from a post to a player panel's coin icon, launched
 * INTERVAL seconds apart. Each landing coin reports its share. After the last launch plus
 * FLY_TIME, the whole amount is reported once. Callers subscribe to the two delegates before
 * calling Play, which runs the coroutine on the given MonoBehaviour.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using Manila;

/// <summary>
/// 仆从得分动画：金币从岗位飞到玩家头像面板，每个金币到达时通知一次，全部到达后通知总分
/// </summary>
public class Anim_PartnerScore
{
    public const string COIN_PREFAB = "Prefabs/Manila/AnimCoin";
    public const int MAX_COINS = 5;
    public const float FLY_TIME = 0.5f;
    public const float INTERVAL = 0.1f;

    public delegate void EventScoreAnim(PanelPlayer panelPlayer, int score);
    public EventScoreAnim eventPartnerScoreAnimFinish;
    public EventScoreAnim eventPartnerOneScoreAnimFinish;

    private MonoBehaviour monoBehaviour;
    private PanelPlayer panelPlayer;
    private Transform fromTransform;
    private int coinnum;

    public Anim_PartnerScore(MonoBehaviour monoBehaviour, PanelPlayer panelPlayer, Transform fromTransform, int coinnum)
    {
        this.monoBehaviour = monoBehaviour;
        this.panelPlayer = panelPlayer;
        this.fromTransform = fromTransform;
        this.coinnum = coinnum;
    }

    public void Play()
    {
        monoBehaviour.StartCoroutine(CoinFly());
    }

    private IEnumerator CoinFly()
    {
        AudioManager_Manila.Instance.PlayExfSound(AudioType_Manila.Sound_Coin_Get);

        int count = Mathf.Min(coinnum, MAX_COINS);
        int given = 0;
        for (int i = 0; i < count; i++)
        {
            // 每个金币带一份分数，最后一个补足余数，合计为 coinnum
            int score = (i == count - 1) ? coinnum - given : coinnum / count;
            given += score;

            GameObject coin = Object.Instantiate(Resources.Load<GameObject>(COIN_PREFAB));
            coin.transform.SetParent(panelPlayer.transform.parent);
            coin.transform.position = fromTransform.position;
            coin.transform.DOMove(panelPlayer.ImageCoinIcon.transform.position, FLY_TIME).OnComplete(() =>
            {
                Object.Destroy(coin);
                if (eventPartnerOneScoreAnimFinish != null)
                {
                    // score is declared inside the loop body, so each callback reports its own
                    // coin's share.
                    eventPartnerOneScoreAnimFinish(panelPlayer, score);
                }
            });
            yield return new WaitForSeconds(INTERVAL);
        }

        yield return new WaitForSeconds(FLY_TIME);

        if (eventPartnerScoreAnimFinish != null)
        {
            eventPartnerScoreAnimFinish(panelPlayer, coinnum);
        }
    }
}
