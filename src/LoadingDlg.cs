/*
 * Shows one loading overlay, placed under the scene's Canvas when one exists, and hides it on
 * request or after a timeout. The first Show builds the object. Each later Show reuses it, resets
 * its type and elapsed time, and brings it to the front. Close with eNone hides any wait, while
 * another type hides only a matching wait. Update counts toward the 20-second limit while the
 * overlay is active.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 加载等待框。eJoinRoom 为加入房间的等待，只由加入房间的结果关闭；eNone 为一般等待，关闭 eNone 时任何等待框都关闭
/// </summary>
public class LoadingDlg : MonoBehaviour
{
    public enum ShowType
    {
        eNone,
        eJoinRoom
    }

    // 等待超时后自动关闭
    private const float TimeOut = 20f;

    /// <summary>
    /// Created by the first Show and reused by every later call.
    /// </summary>
    private static LoadingDlg instance = null;

    private ShowType showType = ShowType.eNone;
    private float showTime;

    public static bool IsShowing
    {
        get { return instance != null && instance.gameObject.activeSelf; }
    }

    public static void Show(ShowType type)
    {
        if (instance == null)
        {
            GameObject go = new GameObject("LoadingDlg");
            GameObject canvas = GameObject.Find("Canvas");
            if (canvas != null)
            {
                go.transform.SetParent(canvas.transform, false);
            }
            GameObject textGo = new GameObject("Text");
            textGo.transform.SetParent(go.transform, false);
            textGo.AddComponent<Text>().text = "加载中...";
            instance = go.AddComponent<LoadingDlg>();
        }
        instance.showType = type;
        // Resetting the timer lets a repeated Show restart the 20-second countdown.
        instance.showTime = 0f;
        instance.gameObject.SetActive(true);
        // Moving it to the last sibling makes it draw above the other children of the same parent.
        instance.transform.SetAsLastSibling();
    }

    public static void Close(ShowType type)
    {
        if (instance == null || !instance.gameObject.activeSelf)
        {
            return;
        }
        // For example, Close(eJoinRoom) while an eNone wait is showing returns here, while
        // Close(eNone) skips this check and hides either type.
        if (type != ShowType.eNone && type != instance.showType)
        {
            return;
        }
        instance.gameObject.SetActive(false);
    }

    void Update()
    {
        showTime += Time.deltaTime;
        // Update only runs while the object is active, so time is only counted while the overlay
        // is shown.
        if (showTime > TimeOut)
        {
            Debug.Log("LoadingDlg time out");
            gameObject.SetActive(false);
        }
    }
}
