/*
 * Shows the tile library panel in portrait. On enable it writes the remaining tile total and each
 * of the 24 entries' left/total counts, then sizes the card grid to fit. Return hides the panel
 * and shows the game bars and tile root again.
 */
using UnityEngine;
using UnityEngine.UI;

public class CCS_GameTileLibraryDlg : MonoBehaviour
{
    [SerializeField]
    private GridLayoutGroup cardContent;
    public Transform tileRoot;

    void RefreshTileLib()
    {
        Vector2 sz = GetComponent<RectTransform>().rect.size;
        float width;
        float gap;//gap between grid;
        // The width is the smaller of the panel width and 0.7 of its height.
        if (sz.x <= sz.y * 0.7) {
            width = sz.x;
        } else {
            width = sz.y * 0.7f;
        }
        // The gap spreads what is left of 80% of that width between columns. E.g. width 700 with 4
        // columns of 150: (560 - 600) / 3 is negative, and one shrink to 135 gives (560 - 540) / 3
        // ≈ 6.7, which ends the loop.
        gap = (width*0.8f - cardContent.constraintCount * cardContent.cellSize.x) / (cardContent.constraintCount-1);
        while (gap < 5) {
            // The shrink is stored in cellSize, so later enables start from the reduced size.
            cardContent.cellSize = cardContent.cellSize * 0.9f;
            gap = (width * 0.8f - cardContent.constraintCount * cardContent.cellSize.x) / (cardContent.constraintCount - 1);
        }

        // Above a ScreenScaler of 0.7, rows get no vertical spacing.
        if (CommonFunc.ScreenScaler > 0.7f) {
            cardContent.spacing = new Vector2(gap, 0);
        } else {
            cardContent.spacing = new Vector2(gap, gap*0.7f); 
        }
    }

    private void OnEnable()
    {
        // EmberII平板启用竖屏
        SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);
        RefreshTotal();
        RefreshTilesCount();
        RefreshTileLib();
    }

    private void OnDisable()
    {
        // EmberII平板恢复到上一个屏幕方向
        SysInfo.SetLastScreenOrientation();
    }

    void RefreshTotal()
    {
        int interval = 0;
        if (CCS_Data.Instance().runMode == CCS_RunMode.AI) {
            GameObject objRoot = GameObject.Find("TileRoot");
            if (objRoot != null) {
                CCS_TilesMgr tm = objRoot.GetComponent<CCS_TilesMgr>();
                interval = tm.GetCurTileIndex() - 1;
            }
        }else { 
            // Outside AI mode the index comes from the network messages, without the minus one.
            interval = NetManager.Instance().netRecvMsg.ccs.GetNetRecvTileIndex();
        }
        Text text = transform.Find("ImageTop/Number").GetComponent<Text>();
        // E.g. an interval of 10 shows "60/72".
        text.text = string.Format("{0}/72", 70 - interval);
    }

    void RefreshTilesCount()
    {
        string strNum, strImg;
        strNum = strImg = string.Empty;
        Text textCount = null;
        Image imgTile = null;
        for (int i = 0; i < 24; i++) {
            int used = CCS_Data.Instance().usedTileIDArray[i];
            int total = CCS_Data.Instance().tileInfoMgr.tileCountArray[i];
            if (i == 3) {
                //这种有小礼包仍然不可放置，整体数量+1，便于正常统计
                total = total + 1;
            }
            strNum = string.Format("CardContent/CardInfo ({0})/Text", i);
            strImg = string.Format("CardContent/CardInfo ({0})/Image", i);
            textCount = transform.Find(strNum).GetComponent<Text>();
            imgTile = transform.Find(strImg).GetComponent<Image>();
            int leftCount = total - used;
            // The left count is clamped at 0 for display: a total of 4 with 5 used shows "0/4" in
            // red with a greyed image.
            string strT = string.Format("{0}/{1}", leftCount < 0 ? 0 : leftCount, total);
            if (total - used > 0) {
                textCount.text = strT;
                imgTile.color = Color.white;
            } else {
                textCount.text = "<color=#ff0000ff>" + strT + "</color>";
                imgTile.color = new Color(0.5f, 0.5f, 0.5f);
            }
        }
    }

    void SetGameTopAndBottomVisible(bool visible)
    {
        Transform trans = GameObject.Find("Canvas").transform;
        Transform tf = trans.Find("GameTop");
        tf.gameObject.SetActive(visible);
        tf = trans.Find("GameBottom");
        tf.gameObject.SetActive(visible);
    }

    void SetTileRootVisible(bool visible)
    {
        tileRoot.gameObject.SetActive(visible);
    }

    public void OnClick_Return()
    {
        // Deactivating the panel runs OnDisable, which restores the previous screen orientation.
        gameObject.SetActive(false);
        SetGameTopAndBottomVisible(true);
        SetTileRootVisible(true);
    }

}
