/*
 * Resizes and repositions fixed children of a given canvas transform by path. Top bars get a fixed
 * height, list areas lose a fraction of their top anchor, and the hall grid loses its spacing.
 * Every path except the grid content is used without a null check, so it must exist.
 */
using UnityEngine;
using UnityEngine.UI;

public class HallFitScreen {

	public static void FitiPhoneX(Transform transform)
    {
        //底部按钮
        Transform ImageBottom = transform.Find("HallBottom");
        // A zero x in sizeDelta makes the width match the anchors' span; y sets the height to 138
        // when the anchors do not stretch vertically.
        ImageBottom.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 138);

        //首页背景图
        Transform ImageBG = transform.Find("Hall/Top/ImageBG");
        ImageBG.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);

        Transform allRoom = transform.Find("Hall/ScrollView");
        // Lowers the top anchor by 4.2 percent of the parent's height; for example, 1.0 becomes
        // 0.958.
        allRoom.GetComponent<RectTransform>().anchorMax += Vector2.down * 0.042f;

        //房间背景图
        Transform RoomImageTop = transform.Find("Room/ImageTop");
        RoomImageTop.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);

        //个人背景图
        Transform PersonImageTop = transform.Find("Personal/Top");
        PersonImageTop.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);

        Transform eventList = transform.Find("Personal/Scroll View");
        eventList.GetComponent<RectTransform>().anchorMax += Vector2.down * 0.01f;

        //排行背景图
        Transform RankImageTop = transform.Find("Rank/ImageTop");
        RankImageTop.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);

        //战绩背景图
        Transform RecordTop = transform.Find("RecordInfo/ImageBG");
        RecordTop.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);

        Transform Content = transform.Find("Hall/ScrollView/Content");
        if (Content != null)
        {
            GridLayoutGroup cp = Content.GetComponent<GridLayoutGroup>();
            cp.spacing = Vector2.zero;

        }

        //成就背景图
        Transform AchievementTop = transform.Find("Achievement/Top");
        AchievementTop.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);

        Transform listAndDetail = transform.Find("Achievement/ImageBg");
        RectTransform rectTransform = listAndDetail.GetComponent<RectTransform>();
        // Keeps the current right offset and puts the top edge 170 units below the top anchor.
        rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, -170);
    }
}
