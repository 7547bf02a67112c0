/*
 * Adjusts the game UI for iPhone X: the top bar and the tile library header each get 60 units of
 * extra height and, where they have more than one child, swap ImageDefault for Image_X; the player
 * grid also gets wider spacing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CCS_FitScreen : MonoBehaviour
{
    public static void FitiPhoneX(Transform transform)
    {
        // 当需要适配iPhone X的时候
        Transform tf = transform.Find("GameTop/ImageBg");
        SetIphoneXTop(tf);
        Transform tf1 = tf.Find("Player");
        tf1.GetComponent<GridLayoutGroup>().spacing = new Vector2(5, 20);
        tf = transform.Find("TileLibrary/ImageTop");
        SetIphoneXTop(tf);
    }
    private static void SetIphoneXTop(Transform parentTransfrom)
    {
        RectTransform tf2D = parentTransfrom.GetComponent<RectTransform>();
        tf2D.sizeDelta = new Vector2(0, tf2D.sizeDelta.y + 60);
        if (parentTransfrom.childCount > 1) {
            parentTransfrom.Find("ImageDefault").gameObject.SetActive(false);
            parentTransfrom.Find("Image_X").gameObject.SetActive(true);
        }
    }
}
