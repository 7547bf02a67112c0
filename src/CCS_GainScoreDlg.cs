/*
 * Shows a brief score toast. ShowScore picks the flag sprite and a label for the scored feature,
 * then a DOTween sequence slides the panel to x = 0 while fading it in and holds it there.
 * OnComplete then returns the panel to the x recorded in Awake with alpha 0.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CCS_GainScoreDlg : MonoBehaviour
{
    public Sprite[] spriteFlag;

    private Sequence seq;
    private float originX;
    private void Awake()
    {
        // Awake must run before ShowScore, because the reset goes back to this x.
        originX = this.transform.localPosition.x;
    }

    public void ShowScore(FlagColor fc, int flagPosType, int num, int score)
    {
        Image img = transform.Find("ImageFlag").GetComponent<Image>();
        int indexColor = (int)fc;
        // A color outside the sprite array keeps the previous sprite.
        if (indexColor >= 0 && indexColor < spriteFlag.Length) {
            img.sprite = spriteFlag[indexColor];
        }
        Text text = transform.Find("TextScore").GetComponent<Text>();
        // A position type not listed here leaves the previous text in place.
        switch (flagPosType) {
            case (int)FlagPosType.Temple:
                text.text = string.Format("寺庙：+{0}分", score);
                break;
            case (int)FlagPosType.Grass:
                text.text = string.Format("土地：+{0}分", score);
                break;
            case (int)FlagPosType.Road:
                text.text = string.Format("道路：+{0}分", score);
                break;
            case (int)FlagPosType.City:
                text.text = string.Format("城堡：+{0}分", score);
                break;
        }
        CanvasGroup cg = transform.GetComponent<CanvasGroup>();
        cg.alpha = 0;
        // Kills a running sequence without completing it and goes back to the origin, so a quick
        // repeat restarts the slide instead of stacking tweens.
        if (seq != null) {
            seq.Kill(false);
            OnComplete();
        }
        float stayTime = 1.3f;

        // Timeline: a 0.3 s slide and fade run together, then a 1.3 s hold, then the reset, about
        // 1.6 s in all.
        seq = DOTween.Sequence();
        seq.Append(transform.DOLocalMoveX(0, 0.3f).SetEase(Ease.OutBack));
        seq.Join(cg.DOFade(1, 0.3f));
        seq.AppendInterval(stayTime);
        seq.AppendCallback(OnComplete);
    }

    private void OnComplete()
    {
        transform.localPosition = new Vector3(originX, transform.localPosition.y, transform.localPosition.z);
        CanvasGroup cg = transform.GetComponent<CanvasGroup>();
        cg.alpha = 0;
    }
}
