/*
 * Animates placing a worker. The piece walks from the player panel to the post while up to five
 * coins fly from the panel's coin icon to the same post. Each coin reports its negative share as
 * it launches, so the panel can count down while coins are in the air. After the last coin lands,
 * the finish event receives the Partner and RedCostButton components of the moved objects. Shares
 * and timing reuse Anim_PartnerScore's constants.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using Manila;

/// <summary>
/// 放置仆从动画：金币从玩家面板飞到岗位(每个金币起飞时通知一次负分)，仆从从面板走到岗位
/// </summary>
public class Anim_PutPartner
{
    public delegate void EventPutPartnerAnimFinish(Partner partner, RedCostButton redCostButton);
    public delegate void EventOneCoinFlyAnimStart(PanelPlayer panelPlayer, int score);
    public EventPutPartnerAnimFinish eventPutPartnerAnimFinish;
    public EventOneCoinFlyAnimStart eventOneCoinFlyAnimStart;

    private MonoBehaviour monoBehaviour;
    private PanelPlayer panelPlayer;
    private Transform targetTransform;
    private GameObject partnerObject;
    private int coinnum;

    public Anim_PutPartner(MonoBehaviour monoBehaviour, PanelPlayer panelPlayer, Transform targetTransform, GameObject partnerObject, int coinnum)
    {
        this.monoBehaviour = monoBehaviour;
        this.panelPlayer = panelPlayer;
        this.targetTransform = targetTransform;
        this.partnerObject = partnerObject;
        this.coinnum = coinnum;
    }

    public void Play()
    {
        monoBehaviour.StartCoroutine(CoinFly());
    }

    private IEnumerator CoinFly()
    {
        int count = Mathf.Min(coinnum, Anim_PartnerScore.MAX_COINS);

        if (partnerObject != null)
        {
            partnerObject.transform.position = panelPlayer.transform.position;
            // The walk lasts as long as the coroutine: with 5 coins it takes 0.5 + 5×0.1 = 1.0s,
            // matching five 0.1s waits plus the final 0.5s, so the piece arrives as the finish
            // event fires.
            partnerObject.transform.DOMove(targetTransform.position, Anim_PartnerScore.FLY_TIME + count * Anim_PartnerScore.INTERVAL);
        }

        if (count > 0)
        {
            AudioManager_Manila.Instance.PlayExfSound(AudioType_Manila.Sound_Coin_Spend);
        }

        int spent = 0;
        for (int i = 0; i < count; i++)
        {
            // 每个金币带一份花费，最后一个补足余数，合计为 -coinnum
            int score = (i == count - 1) ? coinnum - spent : coinnum / count;
            spent += score;
            if (eventOneCoinFlyAnimStart != null)
            {
                eventOneCoinFlyAnimStart(panelPlayer, -score);
            }

            GameObject coin = Object.Instantiate(Resources.Load<GameObject>(Anim_PartnerScore.COIN_PREFAB));
            coin.transform.SetParent(panelPlayer.transform.parent);
            coin.transform.position = panelPlayer.ImageCoinIcon.transform.position;
            coin.transform.DOMove(targetTransform.position, Anim_PartnerScore.FLY_TIME).OnComplete(() =>
            {
                Object.Destroy(coin);
            });
            yield return new WaitForSeconds(Anim_PartnerScore.INTERVAL);
        }

        yield return new WaitForSeconds(Anim_PartnerScore.FLY_TIME);

        // With no piece object the coins still fly, but no finish event is raised.
        if (partnerObject != null && eventPutPartnerAnimFinish != null)
        {
            eventPutPartnerAnimFinish(partnerObject.GetComponent<Partner>(), targetTransform.GetComponent<RedCostButton>());
        }
    }
}
