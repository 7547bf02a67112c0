/*
 * A chat panel that, when enabled, adapts its layout to the active scene and to a portrait iPhone
 * X, then builds one item per entry in the network user data's chat list inside a scroll view.
 * Items sent by the local user get white message text and the bubble sprite, and other senders'
 * names are drawn white. Item sizes are read only after a one-frame wait, and then the content
 * height is set and the view is scrolled to the bottom. Messages that arrive later are appended
 * one at a time and grow the content height by that item's height. Closing the panel destroys
 * every item, so the next enable rebuilds the list from the stored data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChatDlg : MonoBehaviour {
	[SerializeField]
	private GameObject chatItemPrefab;
	[SerializeField]
	private Sprite chatBubbleBg;
	[SerializeField]
	private InputField inputText;

    void OnEnable() {
        if (CommonFunc.IsiPhoneX)
        {
            if (CommonFunc.IsPortrait())
                this.FitiPhoneX();
        }

        string scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        // Only in these scenes does the background keep its prefab offset. In any other scene its
        // left edge is moved to 706.
        bool bIsNursery = scene == "Hall" || scene == "Carcassonne" || scene == "Manila" || scene == "Bricks" || scene == "Duel";
        Transform imgBg = this.transform.Find("ImageBg");
        RectTransform rt = imgBg.GetComponent<RectTransform>();
        if (!bIsNursery)
            rt.offsetMin = new Vector2(706, 0);

        RectTransform rtDlg = this.GetComponent<RectTransform>();
        Transform oTemp = this.transform.Find("ButtonVoid");
        RectTransform rtVoid = oTemp.GetComponent<RectTransform>();
        // Pulls the ButtonVoid right edge in by the dialog width minus the background's left
        // offset. With a width of 1920 and an offset of 706, the value is -1214.
        rtVoid.offsetMax = new Vector2(-(rtDlg.rect.width - rt.offsetMin.x), 0);
        StartCoroutine(RefreshItems());
    }

    private void FitiPhoneX()
    {
        Transform obj = transform.Find("ImageBg/ImageTopBg");
        // In portrait on iPhone X the top bar becomes 140 tall, and the scroll view's top is
        // lowered by the same 140 so it sits below the bar.
        obj.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 140);
        obj = transform.Find("ImageBg/Scroll View");
        obj.GetComponent<RectTransform>().offsetMax = new Vector2(0, -140);
    }

    void DestroyAllChatItems()
    {
        Transform cont = transform.Find("ImageBg/Scroll View/Viewport/Content");
        int nCount = cont.childCount;
        for (int i = 0; i < nCount; ++i)
        {
            Destroy(cont.GetChild(i).gameObject);
        }
        // Destroy only takes effect at the end of the frame. Detaching the children drops
        // childCount to zero at once, so the later height loops and the single-item check in
        // AddChatItem never count items that are being destroyed.
        cont.DetachChildren();
    }
    public void OnClick_Void() {
        OnClick_Return();
    }
    public void OnClick_Return() {
        DestroyAllChatItems();
        this.gameObject.SetActive(false);
    }

    public void OnClick_Room() {

    }

    public void OnClick_Family() {

    }

    public void OnClick_Call() {

    }

    public void OnClick_SendMsg() {
        string text = inputText.text;
        // The field is cleared even when its text was empty, but only non-empty text is sent.
        inputText.text = string.Empty;
        if (!string.IsNullOrEmpty(text)) {
            NetManager.Instance().netSendMsg.Send_ChatMsg(text);
        }
    }

    IEnumerator RefreshItems() {
        // Opening the panel hides the unread-message notification.
        NetManager.Instance().netRecvMsg.SetNotificationVisible(false);
        Transform cont = transform.Find("ImageBg/Scroll View/Viewport/Content");
        List<ChatItemData> chatDataList = NetManager.Instance().userData.chatItemDataList;
        RectTransform rtCont = cont.GetComponent<RectTransform>();
        for (int i = 0; i < chatDataList.Count; i++)
        {
            GameObject obj = Instantiate(chatItemPrefab);
            obj.transform.SetParent(cont, false);
            Transform trans = obj.transform.Find("TextName");
            Text txt = trans.GetComponent<Text>();
            txt.text = chatDataList[i].userName;
            trans = obj.transform.Find("ImageLineBg/TextLine");
            Text txtLine = trans.GetComponent<Text>();
            txtLine.text = chatDataList[i].content;
            // The local user is recognised only by an equal nickname, so another sender with the
            // same name is styled as the local user.
            bool bIsMe = NetManager.Instance().userData.nickname == chatDataList[i].userName;
            if (!bIsMe)
                txt.color = Color.white;
            if (bIsMe) {
                txtLine.color = Color.white;
                Transform imgBg = obj.transform.Find("ImageLineBg");
                Image img = imgBg.GetComponent<Image>();
                img.sprite = chatBubbleBg;
            }
        }
        // Waits one frame so the sizes of the newly built items can be read.
        yield return null;
        float totalH = 0;
        for(int i = 0; i < cont.childCount; ++i) {
            Transform item = cont.GetChild(i);
            Transform oTmp = item.Find("TextName");
            Transform imgBg = item.Find("ImageLineBg");
            RectTransform rtImg = imgBg.GetComponent<RectTransform>();
            float chatItemH = oTmp.GetComponent<RectTransform>().sizeDelta.y + rtImg.sizeDelta.y;
            RectTransform rtTmp = item.GetComponent<RectTransform>();
            rtTmp.sizeDelta = new Vector2(rtTmp.sizeDelta.x, chatItemH);
            // Each item adds its name height plus its bubble height, plus a gap of 30.
            totalH += chatItemH + 30;
        }

        // The trailing gap is dropped and 6 is added. Items of 80 and 100 give 240 - 30 + 6 = 216,
        // and an empty list gives 6.
        if (totalH > 30)
            totalH = totalH - 30 + 6;
        else
            totalH = 6;
        rtCont.sizeDelta = new Vector2(rtCont.sizeDelta.x, totalH);
        RefreshScrollView();
        ScrollDown();
    }

    /// <summary>
    /// Runs AddChatItem as a coroutine, so the panel must be active when this is called.
    /// </summary>
    public void AddNewChatItem(ChatItemData c) {
        StartCoroutine(AddChatItem(c));
    }

    IEnumerator AddChatItem(ChatItemData c)
    {
        Transform cont = transform.Find("ImageBg/Scroll View/Viewport/Content");
        RectTransform rtCont = cont.GetComponent<RectTransform>();
        GameObject oItem = Instantiate(chatItemPrefab);
        oItem.transform.SetParent(cont, false);
        bool bIsMe = NetManager.Instance().userData.nickname == c.userName;

        Transform oName = oItem.transform.Find("TextName");
        Text tName = oName.GetComponent<Text>();
        tName.text = c.userName;
        if (!bIsMe)
            tName.color = Color.white;

        Transform oLine = oItem.transform.Find("ImageLineBg/TextLine");
        Text tLine = oLine.GetComponent<Text>();
        tLine.text = c.content;
        
        if (bIsMe)
            tLine.color = Color.white;

        //只有自己聊天的背景图
        Transform oBg = oItem.transform.Find("ImageLineBg");
        if (bIsMe)  {
            Image imgBg = oBg.GetComponent<Image>();
            imgBg.sprite = chatBubbleBg;
        }
        yield return null;
        RectTransform oBgRt = oBg.GetComponent<RectTransform>();
        float h = oName.GetComponent<RectTransform>().sizeDelta.y + oBgRt.sizeDelta.y;
        RectTransform oRt = oItem.GetComponent<RectTransform>();
        oRt.sizeDelta = new Vector2(oRt.sizeDelta.x, h);
        //内容容器高度加上单个ChatItem的高度
        float totalH = rtCont.sizeDelta.y + h + 30;
        //空隙修正
        if (cont.childCount == 1)
            totalH -= 33;

        // For the first child, 33 is subtracted: a container height of 6 and an item height of 80
        // give 83.
        rtCont.sizeDelta = new Vector2(rtCont.sizeDelta.x, totalH);     
        RefreshScrollView();
        ScrollDown();
    }

    void ScrollDown() {
        Transform tf = transform.Find("ImageBg/Scroll View");
        ScrollRect sc = tf.GetComponent<ScrollRect>();
        // In ScrollRect a vertical normalized position of 0 is the bottom, so the newest message
        // is shown.
        sc.verticalNormalizedPosition = 0;
    }

    void RefreshScrollView() {
        Transform cont = transform.Find("ImageBg/Scroll View/Viewport/Content");
        VerticalLayoutGroup layout = cont.GetComponent<VerticalLayoutGroup>();
        // Makes the vertical layout group position its children again after the sizes were changed
        // directly.
        layout.SetLayoutVertical();
        layout.CalculateLayoutInputVertical();
    }
}
