/*
 * Shows the details of the game held in userData.DescribeData each time it is enabled: names,
 * rank, score stars, player count, duration, difficulty, description, cover and vote counts. It
 * also handles the start or unlock, video, rule and vote buttons. A vote click sends 0, 1 or 2 to
 * RecommendBoardGame and records requestType. RefreshRecommend then uses requestType to adjust the
 * counts and button looks, and writes the counts back into the data. Creating the dialog hides the
 * calling transform, and Return shows it again and destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using LitJson;

public class GameDetailsDlg : MonoBehaviour {

    [SerializeField] private Button buttonReturn;
    [SerializeField] private Button buttonStart;
    [SerializeField] private Button buttonVideo;
    [SerializeField] private Button buttonRule;

    [Space]

    [SerializeField] private Button buttonRecommend;
    /// <summary>
    /// Index 0 is the normal sprite and index 1 the highlighted one, chosen by the RecommendHighted
    /// setter. notRecommendImage works the same way.
    /// </summary>
    [SerializeField] private Sprite[] recommendImage;

    [Space]

    [SerializeField] private Button buttonNotRecommend;
    [SerializeField] private Sprite[] notRecommendImage;

    /// <summary>
    /// These are backing fields. Writing them directly skips the sprite swap that the properties
    /// do.
    /// </summary>
    bool recommendHighted = false;
    bool notRecommendHighted = false;

    [Space]

    [SerializeField] private Text textTitle;
    [SerializeField] private Text textName;
    [SerializeField] private Text textRank;
    [SerializeField] private Text textScore;
    [SerializeField] private Text textNum;
    [SerializeField] private Text textTime;
    [SerializeField] private Text textDifficulty;
    [SerializeField] private Text textDescribe;
    [SerializeField] private Text textRecommend;
    [SerializeField] private Text numRecommend;
    [SerializeField] private Text textNotRecommend;
    [SerializeField] private Text numNotRecommend;

    [Space]

    [SerializeField] private Transform starYellowRoot;
    [SerializeField] private Sprite halfStar;

    [Space]

    [SerializeField] private Image imageGame;

    GameItemData data;

    /// <summary>
    /// The transform hidden while this dialog is open and re-shown on Return.
    /// </summary>
    public Transform transCall;
    private bool RecommendHighted
    {
        get
        {
            return recommendHighted;
        }
        set
        {
            recommendHighted = value;

            buttonRecommend.GetComponent<Image>().sprite = recommendImage[recommendHighted ? 1 : 0];
        }
    }
    private bool NotRecommendHighted
    {
        get
        {
            return notRecommendHighted;
        }
        set
        {
            notRecommendHighted = value;

            buttonNotRecommend.GetComponent<Image>().sprite = notRecommendImage[notRecommendHighted ? 1 : 0];
        }
    }

    void Start () {
        FitiPhoneX();

        buttonReturn.onClick.AddListener(Onclick_Return);
        buttonVideo.onClick.AddListener(Onclick_ButtonVideo);
        buttonRule.onClick.AddListener(Onclick_ButtonRule);
	}

    /// <summary>
    /// On iPhone X, enlarges the navigation bar to 148 and moves the description view's top edge to
    /// -830.
    /// </summary>
    private void FitiPhoneX() {
        if (CommonFunc.IsiPhoneX) {
            Transform NavigationBar = transform.Find("NavigationBar");
            NavigationBar.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 148f);

            Transform DescribeView = transform.Find("DescribeView");
            DescribeView.GetComponent<RectTransform>().offsetMax = new Vector2(DescribeView.GetComponent<RectTransform>().offsetMax.x, -830f); ;
        }
    }

    void OnEnable()
    {
        data = NetManager.Instance().userData.DescribeData;
        textTitle.text = data.gameNameCh;
        // The name is shown alone when there is no English name, otherwise as "Chinese/English",
        // truncated to the text width.
        if (string.IsNullOrEmpty(data.gameNameEn))
        {
            textName.text = CommonFunc.TruncateTextHorizontal(textName, data.gameNameCh);
        }
        else
        {
            textName.text = CommonFunc.TruncateTextHorizontal(textName, data.gameNameCh + "/" + data.gameNameEn);
        }
        
        // A rank of -1 means no ranking.
        if (data.gameRanking == -1)
        {
            textRank.text = "暂无排名";
        }
        else
        {
            textRank.text = "排名： " + data.gameRanking;
        }
        // A grade of -1 means no score. Approximately is used because the grade is cast to float.
        textScore.text = Mathf.Approximately(-1f, (float)data.gameGrade) ? "无" : data.gameGrade.ToString();
        if (starYellowRoot)
        {
            // The grade is on a 10-point scale and each star is 2 points. Stars are matched by
            // their number names: every star above floor(grade/2) is hidden. Star number fullStars then
            // goes by the remainder: under 0.5 hidden, 0.5 to 1.5 shown as a half star, above that
            // shown full. For a grade of 7.2, fullStars is 3, the remainder 1.2, so star 3 shows as a
            // half star. At a grade of 10, fullStars is 5 and no remainder star is touched.
            float half = (float)data.gameGrade / 2.0f;
            // With no score, half and fullStars are 0, so every numbered star is hidden.
            // decimalNum is then -1, so GetChild(0) is hidden as well.
            if (Mathf.Approximately(-1f, (float)data.gameGrade)) half = 0;

            int fullStars = Mathf.FloorToInt(half);

            foreach (Transform child in starYellowRoot)
            {
                // Every star child must be named with an integer, or int.Parse throws.
                int index = int.Parse(child.gameObject.name);
                if (index > fullStars)
                {
                    child.gameObject.SetActive(false);
                }
            }

            float decimalNum = (float)data.gameGrade - fullStars * 2;
            if ( fullStars < 5)
            {
                Transform active = starYellowRoot.GetChild(fullStars);
                if (decimalNum < 0.5)
                {
                    active.gameObject.SetActive(false);
                }
                else if (decimalNum >= 0.5 && decimalNum <= 1.5)
                {
                    active.gameObject.SetActive(true);
                    active.GetComponent<Image>().sprite = halfStar;
                }
                else
                {
                    active.gameObject.SetActive(true);
                }
            }
        }

        // Shows a single count when the minimum, maximum and best counts are equal, otherwise a
        // form like "3-6（推荐4人）".
        if (data.gameMaxPlayer == data.gameOptimumPlayer && data.gameMinPlayer == data.gameOptimumPlayer)
        {
            textNum.text = data.gameOptimumPlayer + "人";
        }
        else
        {
            textNum.text = data.gameMinPlayer + "-" + data.gameMaxPlayer + "（推荐" + data.gameOptimumPlayer + "人）";
        }

        if (data.gameMaxDuration == data.gameMinDuration)
        {
            textTime.text = string.Format("时长 ：{0}分钟", data.gameMinDuration);
        }
        else
        {
            textTime.text = string.Format("时长 ：{0}-{1}分钟", data.gameMinDuration, data.gameMaxDuration);
        }
        
        textDifficulty.text = "难度 ： " + data.GameDifficultyCH;

        //清楚字内部的空格
        textDescribe.text = Regex.Replace(data.gameDescription, @" ", string.Empty, RegexOptions.IgnoreCase);
        // After spaces are removed, each paragraph gets two full-width spaces of indent: one pair
        // at the start, one after each newline.
        textDescribe.text = "　　" + textDescribe.text;
        textDescribe.text = Regex.Replace(textDescribe.text, @"\n", "\n　　", RegexOptions.IgnoreCase);
        
        //图片
        GetComponent<AsyncImageDownload>().SetAsyncImage(data.gameCover, imageGame);

        numRecommend.text = data.recommendNum.ToString();
        numNotRecommend.text = data.unRecommendNum.ToString();
        // Status 1 means recommended and 2 not recommended. Both the highlight and the field are
        // set so later clicks know which vote to withdraw.
        switch (data.recommendStatus)
        {
            case 0:
                break;
            case 1:
                SetRecommendButton();
                recommendHighted = true;
                break;
            case 2:
                SetNotRecommendButton();
                notRecommendHighted = true;
                break;
        }
        // The start button is hidden when there is no launch id or games are switched off in the
        // system config; it is not re-shown here.
        if (data.gameLaunchId == 0)
        {
            buttonStart.gameObject.SetActive(false);
        }
        if (!NetManager.Instance().systemConfigData.isOpenGame)
        {
            buttonStart.gameObject.SetActive(false);
        }

        // The label reads 启动 for an unlocked game and 解锁 otherwise.
        if (data.unLocked)
        {
            buttonStart.GetComponentInChildren<Text>().text = "启动";
        }
        else
        {
            buttonStart.GetComponentInChildren<Text>().text = "解锁";
        }
    }

    public void Onclick_Return()
    {
        if (transCall)
        {
            transCall.gameObject.SetActive(true);
        }
        Destroy(gameObject);
    }

    public void Onclick_ButtonStart()
    {
        // A user id of -1 means not logged in. requestType 0 makes a later RefreshRecommend do
        // nothing.
        if (NetManager.Instance().userData.userid == -1)
        {
            requestType = 0;
            UIRootManager.Instance.CreatLogin(transform);
        }
        else
        {
            // An unlocked game goes on to the in-room check; a locked one requests its unlock cost
            // by launch id.
            if (data.unLocked)
            {
                WebSendMessage.Instance().SendCheckUserInRoomService();
            }
            else
            {
                WebSendMessage.Instance().SendGetGameUnlockCost(data.gameLaunchId);
            }
        }
    }

    public void Onclick_ButtonDescribe()
    {
    }

    public void Onclick_ButtonVideo()
    {
        // A video URL containing landscape=1 forces landscape: the reference resolution becomes
        // 1334x750 and the screen turns LandscapeLeft before the web view opens.
        if (data.gameVideoUrl.Contains("landscape=1")) {
            WebViewDlg_New.isForceLandscape = true;
            if (transform.root.GetComponent<CanvasScaler>()) {
                transform.root.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1334, 750);
            }
            SysInfo.SetScreenOrientation(ScreenOrientation.LandscapeLeft);
        }
        UIRootManager.Instance.CreatWebView(transform, data.gameVideoUrl, "视 频 介 绍" );
    }

    public void Onclick_ButtonRule()
    {
        UIRootManager.Instance.CreatWebView(transform, data.gameRuleUrl, "规 则 说 明" );
    }

    /// <summary>
    /// Clicking an active vote sends 0 to withdraw it. requestType is set only when a request is
    /// sent, not when the login dialog opens instead.
    /// </summary>
    public void Onclick_ButtonRecommend()
    {

        int uid = NetManager.Instance().userData.userid;
        if (uid == -1)
        {
            UIRootManager.Instance.CreatLogin(transform);
        }
        else
        {
            if (recommendHighted)
            {
                SendRecommendRequest(0);

            }
            else
            {
                SendRecommendRequest(1);
            }

            requestType = 1;
        }
    }

    /// <summary>
    /// Works like Onclick_ButtonRecommend, but sends 2 for a new vote and sets requestType 2.
    /// </summary>
    public void Onclick_ButtonNotRecommend()
    {
        int uid = NetManager.Instance().userData.userid;
        if (uid == -1)
        {
            UIRootManager.Instance.CreatLogin(transform);
        }
        else
        {
            if (notRecommendHighted)
            {
                SendRecommendRequest(0);
            }
            else
            {
                SendRecommendRequest(2);
            }

            requestType = 2;
        }
    }

    internal int requestType;
    /// <summary>
    /// recommend is 0 to withdraw, 1 to recommend or 2 to not recommend, sent with the game id and
    /// the user id.
    /// </summary>
    public void SendRecommendRequest(int recommend)
    {
        WWWForm form = new WWWForm();
        form.AddField("version", Application.version);
        form.AddField("boardGameId", data.id );
        form.AddField("userId", NetManager.Instance().userData.userid);
        form.AddField("recommend", recommend);

        StartCoroutine(WebManager.Instance().SendBoardWebRequest(form, "encyclopaedia/RecommendBoardGame", null));
    }

    /// <summary>
    /// transCall must not be null; it is hidden after the dialog is parented.
    /// </summary>
    public static void CreatGameDetailsDlg(Transform transCall, Transform transParent, GameObject prefab)
    {
        GameObject GameDetailsDlg = Instantiate(prefab);
        GameDetailsDlg.name = "GameDetailsDlg";
        GameDetailsDlg.GetComponent<GameDetailsDlg>().transCall = transCall;
        GameDetailsDlg.transform.SetParent(transParent, false);
        transCall.gameObject.SetActive(false);


    }

    internal void SendBoardGameInfoRequest()
    {
        WWWForm form = new WWWForm();
        form.AddField("version", Application.version);
        form.AddField("boardGameId", NetManager.Instance().userData.gameid);
        int uid = NetManager.Instance().userData.userid;
        // userId is only added when logged in, so anonymous requests leave it out.
        if(uid != -1)
            form.AddField("userId", uid);

        StartCoroutine(WebManager.Instance().SendBoardWebRequest(form, "encyclopaedia/GetBoardGameInfo", null));
    }

    /// <summary>
    /// Reading data again picks up any replacement of DescribeData. Switching votes shifts both
    /// counts: with 5 recommends and 3 not, while not recommended, case 1 sets status 1 and gives
    /// 6, then ResetNotRecommendButton sees status 1 and gives 2.
    /// </summary>
    internal void RefreshRecommend(JsonData jsonData)
    {
        data = NetManager.Instance().userData.DescribeData;
        switch (requestType)
        {
            case 1:    
                if (RecommendHighted)
                {
                    // The status is set to 0 before the reset, so ResetRecommendButton does not
                    // subtract a second time after MinusCount.
                    data.recommendStatus = 0;
                    MinusCount(numRecommend);
                    ResetRecommendButton();
                }
                else
                {
                    data.recommendStatus = 1;
                    AddCount(numRecommend);
                    SetRecommendButton();
                }

                if (notRecommendHighted)
                {
                    ResetNotRecommendButton();
                }
                break;
            case 2:
                if (notRecommendHighted)
                {
                    data.recommendStatus = 0;
                    MinusCount(numNotRecommend);
                    ResetNotRecommendButton();
                }
                else
                {
                    data.recommendStatus = 2;
                    AddCount(numNotRecommend);
                    SetNotRecommendButton();
                }

                if (RecommendHighted)
                {
                    ResetRecommendButton();
                }
                break;
            default:                break;
        }
        // OnEnable shows the counts from data again, e.g. on the way back from the rules
        data.recommendNum = int.Parse(numRecommend.text);
        data.unRecommendNum = int.Parse(numNotRecommend.text);
    }

    /// <summary>
    /// Clamps at 0, so a count of 0 stays 0.
    /// </summary>
    public void MinusCount(Text commend)
    {
        int number = int.Parse(commend.text);
        number--;
        if (number < 0)
        {
            number = 0;
        }
        commend.text = number.ToString();
    }

    public void AddCount(Text commend)
    {
        int number = int.Parse(commend.text);
        number++;
        commend.text = number.ToString();
    }
    
    /// <summary>
    /// 重置推荐按钮
    /// </summary>
    public void ResetRecommendButton()
    {
        RecommendHighted = false;
        textRecommend.color = CommonFunc.HexToColor("888888ff");
        if (data.recommendStatus != 0 && NetManager.Instance().userData.userid != -1)
        {
            MinusCount(numRecommend);
        }
        numRecommend.color = CommonFunc.HexToColor("888888ff");
    }

    /// <summary>
    /// 设置推荐按钮
    /// </summary>
    public void SetRecommendButton()
    {
        RecommendHighted = true;
        textRecommend.color = CommonFunc.HexToColor("ffad23ff");
        numRecommend.color = CommonFunc.HexToColor("ffad23ff");
    }

    /// <summary>
    /// 重置不推荐按钮
    /// </summary>
    public void ResetNotRecommendButton()
    {
        // Mirrors ResetRecommendButton for the not-recommend side.
        NotRecommendHighted = false;
        textNotRecommend.color = CommonFunc.HexToColor("888888ff");
        if (data.recommendStatus != 0 && NetManager.Instance().userData.userid != -1)
        {
            MinusCount(numNotRecommend);
        }
        numNotRecommend.color = CommonFunc.HexToColor("888888ff");
    }

    /// <summary>
    /// 设置不推荐按钮
    /// </summary>
    public void SetNotRecommendButton()
    {
        // Highlights the not-recommend button and colours its text and count red; counts are not
        // changed here.
        NotRecommendHighted = true;
        textNotRecommend.color = CommonFunc.HexToColor("ff1043ff");
        numNotRecommend.color = CommonFunc.HexToColor("ff1043ff");
    }
}
