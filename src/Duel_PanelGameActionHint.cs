/*
 * Shows a one-line game action hint by setting its Text child and activating the panel; Dismiss
 * hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏行为提示 (子物体 Text)
/// </summary>
public class Duel_PanelGameActionHint : MonoBehaviour
{
    public void Show(string text)
    {
        Transform t = transform.Find("Text");
        if (t != null && t.GetComponent<Text>() != null)
            t.GetComponent<Text>().text = text;
        gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }
}
