/*
 * Moves a pirate piece to a seat over MOVE_TIME seconds, then reports the piece together with its
 * old and new posts. The old post is read in the constructor, before the move, so the finish event
 * still knows where the piece started.
 */
using UnityEngine;
using DG.Tweening;
using Manila;

/// <summary>
/// 海盗登船动画：海盗从海盗船岗位移到船上座位
/// </summary>
public class Anim_PirateBoard
{
    public const float MOVE_TIME = 1.0f;

    public delegate void EventPirateBoardAnimFinish(Partner partner, RedCostButton fromRedCostButton, RedCostButton toRedCostButton);
    public EventPirateBoardAnimFinish eventPirateBoardAnimFinish;

    private Partner partner;
    private RedCostButton fromRedCostButton;
    private RedCostButton toRedCostButton;

    public Anim_PirateBoard(Partner partner, RedCostButton toRedCostButton)
    {
        this.partner = partner;
        this.toRedCostButton = toRedCostButton;
        if (partner != null)
        {
            this.fromRedCostButton = partner.GetRedCostButton();
        }
    }

    public void Play()
    {
        // With no piece or no target, nothing moves and the finish event never fires.
        if (partner == null || toRedCostButton == null)
        {
            return;
        }

        partner.transform.DOMove(toRedCostButton.transform.position, MOVE_TIME).OnComplete(() =>
        {
            if (eventPirateBoardAnimFinish != null)
            {
                eventPirateBoardAnimFinish(partner, fromRedCostButton, toRedCostButton);
            }
        });
    }
}
