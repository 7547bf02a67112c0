/*
 * Runs a one-shot scene switch that callers set up through static fields before this object
 * starts. On Start, a coroutine runs and clears beforeLoadAction, waits one frame, then loads
 * nextSceneName asynchronously. When loading completes, it initializes the game net handler, runs
 * and clears completeAction, and destroys itself. Abort unhooks that completion step and clears
 * both callbacks.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 切换场景（Switch）：加载前调用 beforeLoadAction，异步加载 nextSceneName，
/// 加载完成后初始化游戏收发协议，再调用 completeAction
/// </summary>
public class SwitchScene : MonoBehaviour
{
    public static string nextSceneName;
    public static System.Action beforeLoadAction;
    public static System.Action<AsyncOperation> completeAction;

    private AsyncOperation operation;

    public float Progress
    {
        // Reads 0 until LoadSceneAsync has been called.
        get { return operation == null ? 0f : operation.progress; }
    }

    void Awake()
    {
        // 加载完成后还要调用回调，所以跟随到下一个场景
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        StartCoroutine(LoadNextScene());
    }

    IEnumerator LoadNextScene()
    {
        // Copying before clearing makes each callback run at most once, and a callback that sets a
        // new beforeLoadAction keeps it.
        System.Action before = beforeLoadAction;
        beforeLoadAction = null;
        if (before != null)
        {
            before();
        }
        // 显示一帧加载界面
        yield return null;

        if (string.IsNullOrEmpty(nextSceneName))
        {
            Debug.LogWarning("SwitchScene: nextSceneName is empty");
            // Dropping completeAction stops it from firing on a later switch.
            completeAction = null;
            Destroy(gameObject);
            SceneManager.LoadScene("Hall");
            yield break;
        }

        operation = SceneManager.LoadSceneAsync(nextSceneName);
        // 加载完成时（游戏场景的 Awake/OnEnable 之后、Start 之前）
        operation.completed += LoadComplete;
    }

    void LoadComplete(AsyncOperation op)
    {
        // Runs before completeAction, even when no callback is set.
        NetManager.Instance().InitGameNetHandler();

        System.Action<AsyncOperation> complete = completeAction;
        completeAction = null;
        if (complete != null)
        {
            complete(op);
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// 放弃加载
    /// </summary>
    public void Abort()
    {
        StopAllCoroutines();
        if (operation != null)
        {
            // Removing the handler keeps LoadComplete, and with it InitGameNetHandler, from
            // running for an abandoned load.
            operation.completed -= LoadComplete;
        }
        beforeLoadAction = null;
        completeAction = null;
        Destroy(gameObject);
    }
}
