/*
 * Fills one row of the game-over ranking from a MNL_GameOverData. It sets the rank badge, the
 * seat-colour ring, gold, nickname and avatar, and highlights the row belonging to the local user.
 * Child widgets are found by name under this transform. Null data leaves the row untouched and
 * hidden state unchanged.
 */
using Manila;
using UnityEngine;
using UnityEngine.UI;

public class PanelPlayerRankInfo : MonoBehaviour {
    public Image imageSelected;
    public Sprite[] spriteNum;
    public Sprite[] spriteCircle;

    public void InitData(MNL_GameOverData gameOverData, int num) {
        if (gameOverData != null) {
            // num picks the rank sprite directly, and an out-of-range rank keeps whatever badge is
            // already there.
            if (num >= 0 && num < spriteNum.Length) {
                Transform transformRankNum = transform.Find("ImageRankNum");
                Image image = transformRankNum.GetComponent<Image>();
                image.sprite = spriteNum[num];
            }

            // Highlights the row only when it belongs to the logged-in user.
            if (gameOverData.userid == NetManager.Instance().userData.userid) {
                imageSelected.gameObject.SetActive(true);
            } else {
                imageSelected.gameObject.SetActive(false);
            }

            // seatnum selects the ring colour and is range-checked the same way as the rank.
            if (gameOverData.seatnum >= 0 && gameOverData.seatnum < spriteCircle.Length) {
                Transform transformOutCircle = transform.Find("ImageOutCircle");
                Image imageOutCircle = transformOutCircle.GetComponent<Image>();
                imageOutCircle.sprite = spriteCircle[gameOverData.seatnum];
            }

            Transform transformGoldNum = transform.Find("TextGoldNum");
            Text textGoldNum = transformGoldNum.GetComponent<Text>();

            textGoldNum.text = string.Format("{0}", gameOverData.money);

            Transform transformName = transform.Find("TextNickname");
            Text textName = transformName.GetComponent<Text>();

            textName.text = gameOverData.nickname;

            Transform transformImage = transform.Find("ImageAvatar");
            Image imageAvatar = transformImage.GetComponent<Image>();

            // The avatar loads asynchronously and may appear after the row is already shown.
            GetComponent<AsyncImageDownload>().SetAsyncImage(gameOverData.iconurl, imageAvatar);

            gameObject.SetActive(true);
        }
    }
}
