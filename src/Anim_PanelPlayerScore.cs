/*
 * Shows a floating score label over a player panel. Play starts a coroutine on the supplied
 * MonoBehaviour. After 0.2 seconds that coroutine instantiates the label prefab under the panel,
 * writes the signed score, and tweens the label upward while fading it out. When the move ends,
 * PlayFinish destroys the label. The constructor only stores its arguments, so nothing appears
 * until Play is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// 头像动画-PanelPlayer比分动画
/// </summary>
public class Anim_PanelPlayerScore
{
    private GameObject scoreObject = null;
    private Text scoreText = null;
    private MonoBehaviour monoBehaviour;
    private PanelPlayer panelPlayer;
    private int score;

    /// <summary>
    /// 构造函数
    /// </summary>
    public Anim_PanelPlayerScore(MonoBehaviour monoBehaviour, PanelPlayer panelPlayer, int score)
    {
        this.monoBehaviour = monoBehaviour;
        this.panelPlayer = panelPlayer;
        this.score = score;
    }

    /// <summary>
    /// 动画开始
    /// </summary>
    public void Play()
    {
        monoBehaviour.StartCoroutine(CoinFlyStart(this.score));
    }

    /// <summary>
    /// 开始飞金币
    /// </summary>
    private IEnumerator CoinFlyStart(int score)
    {
        yield return new WaitForSeconds(0.20f);
        scoreObject = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Manila/PanelPlayerAnimScore"));
        scoreObject.transform.SetParent(panelPlayer.transform);
        scoreText = scoreObject.transform.Find("TextScore").GetComponent<Text>();
        Image imagebg = scoreObject.transform.Find("ImageBg").GetComponent<Image>();
        string scoreStr = string.Empty;
        // Non-negative scores get an explicit plus sign, so 5 shows as +5 and 0 as +0; negatives
        // already carry their minus sign.
        if (score >= 0)
        {
            scoreStr = "+" + score;
        }
        else
        {
            scoreStr = string.Empty + score;
        }
        scoreText.text = scoreStr;
        Vector3 pos = panelPlayer.textGoldNum.transform.position;
        // The label starts 30 device-scaled units above the gold text and rises over 4 seconds to
        // 100 units above it, while the background and text fade to zero alpha in the same time.
        Vector3 startPos = new Vector3(pos.x, pos.y + DeviceTools.TransformToDeviceY(30));
        scoreObject.transform.position = startPos;
        scoreObject.transform.localScale = new Vector3(1, 1, 1);
        imagebg.DOFade(0, 4);
        scoreText.DOFade(0, 4);
        Tweener tw = scoreObject.transform.DOMoveY(pos.y + DeviceTools.TransformToDeviceY(100), 4);
        tw.OnComplete(PlayFinish);
    }

    /// <summary>
    /// 动画结束
    /// </summary>
    public void PlayFinish()
    {
        Object.Destroy(scoreObject);
    }

}
