/*
 * On start, requests the system configuration when the WebSendMessage singleton exists. Also
 * offers a null-checked immediate destroy and a way to run a board web request coroutine.
 */
using UnityEngine;

/// <summary>
/// 主界面 Canvas：启动时获取系统配置，发起桌游百科请求
/// </summary>
public class CanvasController : MonoBehaviour
{
    void Start()
    {
        if (WebSendMessage.Instance() != null)
        {
            WebSendMessage.Instance().SendGetSysConfigService();
        }
    }

    public static void DestoryObjImmediate(GameObject go)
    {
        if (go != null)
        {
            DestroyImmediate(go);
        }
    }

    public void SendBoardWebRequest(WWWForm form, string path, string tag)
    {
        // The coroutine runs on this component, so it stops if this object is disabled or
        // destroyed.
        StartCoroutine(WebManager.Instance().SendBoardWebRequest(form, path, tag));
    }
}
