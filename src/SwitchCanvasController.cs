/*
 * Shows the scene-loading percentage and lets the player go back to the Hall scene. Both methods
 * look up the object named "SwitchScene" on every call instead of keeping a reference. Once that
 * object has destroyed itself, the text simply stops updating.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 切换场景的界面（Switch 场景 Main Camera）：加载进度，游戏取消时返回大厅
/// </summary>
public class SwitchCanvasController : MonoBehaviour
{
    [SerializeField]
    private Text textProgress;

    void Update()
    {
        if (textProgress == null)
        {
            return;
        }
        GameObject go = GameObject.Find("SwitchScene");
        if (go != null)
        {
            SwitchScene switchScene = go.GetComponent<SwitchScene>();
            if (switchScene != null)
            {
                // Progress is scaled and truncated: 0.45 shows "45%", and 0.999 shows "99%".
                textProgress.text = string.Format("{0}%", (int)(switchScene.Progress * 100));
            }
        }
    }

    public void ReturnHall()
    {
        GameObject go = GameObject.Find("SwitchScene");
        if (go != null)
        {
            SwitchScene switchScene = go.GetComponent<SwitchScene>();
            if (switchScene != null)
            {
                switchScene.Abort();
            }
        }
        // Hall loads even when no loader object is found.
        SceneManager.LoadScene("Hall");
    }
}
