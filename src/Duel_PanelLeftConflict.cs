/*
 * Draws the military conflict pawn and moves it when the indicator changes. RefreshPanel places
 * the pawn and label for a value at once. PlayWarFireAnimation first takes any lost coins from the
 * losing side's gold, then starts a coroutine. The coroutine tweens the pawn, waits, redraws at
 * the new value and raises eventAnimFinish.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 军事冲突面板：冲突标记 (Pawn) 在 -9 到 9 之间移动，经过 3 和 6 时对方失去 2 和 5 金币
/// </summary>
public class Duel_PanelLeftConflict : MonoBehaviour
{
    public delegate void EventAnimFinish();
    public EventAnimFinish eventAnimFinish;

    public float stepDistance = 0.3f;      // 冲突标记每格的距离

    /// <summary>
    /// The value last drawn. Move uses it as the start point, so it must match the pawn's place
    /// when an animation begins.
    /// </summary>
    private int conflictIndicator;

    public int GetConflictIndicator()
    {
        return conflictIndicator;
    }

    public void RefreshPanel(int conflictIndicator)
    {
        this.conflictIndicator = conflictIndicator;
        Transform pawn = transform.Find("Pawn");
        if (pawn != null)
            pawn.localPosition = new Vector3(0, -conflictIndicator * stepDistance, 0);
        Text text = transform.Find("TextConflict") != null ? transform.Find("TextConflict").GetComponent<Text>() : null;
        if (text != null)
            text.text = conflictIndicator.ToString();
    }

    /// <summary>
    /// 冲突标记从 from 移到 to；lostGold = {2 金币标记, 5 金币标记}，由冲突标记所在一方的对手失去
    /// </summary>
    public void PlayWarFireAnimation(int from, int to, int[] lostGold, int playerId)
    {
        int lost = lostGold[0] + lostGold[1];
        if (lost > 0)
        {
            Duel_Game game = Duel_Game.Instance();
            // A positive target takes gold from the opponent, otherwise from the local player.
            // Gold stops at 0, e.g. 3 gold with 5 lost leaves 0.
            Duel_PlayerInfo loser = to > 0 ? game.GetOppoPlayerInfo() : game.GetSelfPlayerInfo();
            loser.rGold = loser.rGold > lost ? loser.rGold - lost : 0;
        }
        Duel_AudioManager.Instance.PlayGameSound("Sound_ConflictMove");
        StartCoroutine(Move(to));
    }

    private IEnumerator Move(int to)
    {
        Transform pawn = transform.Find("Pawn");
        if (pawn != null)
        {
            pawn.DOMove(pawn.position + new Vector3(0, -(to - conflictIndicator) * stepDistance, 0), 0.8f);
        }
        // The one-second wait outlasts the 0.8 s tween, so the redraw at the new value happens
        // after the pawn arrives.
        yield return new WaitForSeconds(1f);
        RefreshPanel(to);
        if (eventAnimFinish != null)
        {
            eventAnimFinish();
        }
    }
}
