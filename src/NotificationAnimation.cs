/*
 * Scrolls the static strShow across the banner from right to left at a constant speed. When the
 * tween finishes, it marks the matching NetLouder slot as ready again. The slot is chosen by this
 * object's name or by the name of an ancestor.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 喇叭滚动条：从右向左滚动 strShow，滚完后把所在喇叭位置的 NetLouder 状态设回可用
/// </summary>
public class NotificationAnimation : MonoBehaviour
{
    public static string strShow;

    [SerializeField]
    private Text textShow;

    // 滚动区域宽度与速度
    private const float ViewWidth = 600f;
    private const float CharWidth = 30f;
    private const float Speed = 150f;

    /// <summary>
    /// mode 1：播完后没有待播消息；mode 2：还有待播消息，加速播放
    /// </summary>
    public Tweener ShowNotification(int mode)
    {
        if (textShow == null)
        {
            textShow = GetComponentInChildren<Text>();
        }
        textShow.text = strShow;
        // The width assumes 30 units per character. For example, 10 characters give a width of
        // 300, a start at 450 and an end at -450, and the 900-unit run takes 6 s, or 3 s in mode
        // 2. A null text gives a 4 s run.
        float textWidth = (strShow == null ? 0 : strShow.Length) * CharWidth;
        float startX = ViewWidth / 2 + textWidth / 2;
        float endX = -startX;
        float duration = (startX - endX) / (mode == 2 ? Speed * 2 : Speed);

        Transform trans = textShow.transform;
        trans.localPosition = new Vector3(startX, trans.localPosition.y, trans.localPosition.z);
        return trans.DOLocalMoveX(endX, duration).SetEase(Ease.Linear).OnComplete(OnShowComplete);
    }

    private void OnShowComplete()
    {
        // 场景卸载时喇叭条已销毁，状态由 NetLouder.ResetReadyStatus 重置
        if (this == null)
        {
            return;
        }
        NetLouder louder = NetManager.Instance().netLouder;
        // Hall and room banners are matched by their own name before any ancestor is checked.
        if (gameObject.name == "NotificationHall")
        {
            louder.HallLouderReady = true;
        }
        else if (gameObject.name == "NotificationRoom")
        {
            louder.RoomLouderReady = true;
        }
        else if (IsUnder("Encyclopedia"))
        {
            louder.EnLouderReady = true;
        }
        else if (IsUnder("Fight"))
        {
            louder.FiLouderReady = true;
        }
    }

    private bool IsUnder(string name)
    {
        // The walk starts at this transform itself and climbs to the root.
        for (Transform t = transform; t != null; t = t.parent)
        {
            if (t.name == name)
            {
                return true;
            }
        }
        return false;
    }
}
