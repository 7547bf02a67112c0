/*
 * Final scoring panel. Play asks panelGameOver to calculate scores, refreshes both players'
 * resource panels, writes both scores into texts, shows the panel and plays a sound. After
 * showTime it hides the panel and hands gameOverData to eventAnimFinish.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 积分获胜或平局时的结算面板：计算双方的最终分数并显示，之后打开游戏结束面板
/// </summary>
public class Duel_AnimPanelCalculate : MonoBehaviour
{
    public delegate void EventAnimFinish(Duel_GameOverData gameOverData);
    public EventAnimFinish eventAnimFinish;

    public float showTime = 3f;

    public void Play(Duel_GameOverData gameOverData)
    {
        Duel_Game game = Duel_Game.Instance();
        game.panelGameOver.CalculateScore();
        game.panelPlayerSelfInfo.Refresh_ResPanel(game.GetSelfPlayerInfo());
        game.panelPlayerOpponentInfo.Refresh_ResPanel(game.GetOppoPlayerInfo());
        SetText("Content/TextScoreSelf", game.GetSelfPlayerInfo().score.ToString());
        SetText("Content/TextScoreOppo", game.GetOppoPlayerInfo().score.ToString());
        gameObject.SetActive(true);
        Duel_AudioManager.Instance.PlayGameSound("Sound_CalculateScore");
        // Unity cannot start a coroutine on an inactive object, so this must follow
        // SetActive(true).
        StartCoroutine(Finish(gameOverData));
    }

    private void SetText(string path, string text)
    {
        // A missing child or Text component is skipped without error.
        Transform t = transform.Find(path);
        if (t != null && t.GetComponent<Text>() != null)
            t.GetComponent<Text>().text = text;
    }

    private IEnumerator Finish(Duel_GameOverData gameOverData)
    {
        yield return new WaitForSeconds(showTime);
        // Hidden before the listener runs, so the listener can open the game over panel over a
        // closed one.
        gameObject.SetActive(false);
        if (eventAnimFinish != null)
        {
            eventAnimFinish(gameOverData);
        }
    }
}
