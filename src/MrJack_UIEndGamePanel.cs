/*
 * Builds the end-of-game popup and animates it in. On first access, Instance activates the
 * popup-window layer and adds the UIEndGamePanel prefab to it. ShowEndGamePanel fills the panel
 * from the win flag, a three-entry award array, the Jack's unit kind and the end mode, then scales
 * it up from zero. The confirm handler clears the game manager singleton and either leaves a robot
 * room for the Hall scene or hands off to CommonFunc.FinishGame. The share handler forwards to the
 * GlobalListener object.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using Mr_Jack;


public class MrJack_UIEndGamePanel : MonoBehaviour
{
    private static readonly object _lockHelper = new object();
    /// <summary>
    /// Created by the Instance getter under _lockHelper and reused on later accesses.
    /// </summary>
    private static MrJack_UIEndGamePanel _instance = null;

    private Button confirmButton;
    private Button _shareButton;


    public static MrJack_UIEndGamePanel Instance
    {
        get {
            if (_instance == null)
            {
                lock (_lockHelper)
                {   
                    if (_instance == null)
                    {
                        // The popup layer is activated before the panel is added to it.
                        MrJack_PanelMainUIController.Instance.PanelPopupWindow.SetActive(true);
                        GameObject obj = MrJack_PanelMainUIController.Instance.AddUI(MrJack_PanelMainUIController.UILayer.L_PopupWindow, "UIEndGamePanel",2);
                        _instance = obj.GetComponent<MrJack_UIEndGamePanel>();
                    }
                }
            }
            // Logs on every access, not only when the panel is created.
            Debug.Log("_instance"+ _instance);
            return _instance;
        }
    }

    /// <summary>
    /// 结束画面游戏
    /// </summary>
    /// <param name="win_flag">判断游戏赢或者输</param>
    /// <param name="awards">多人模式的奖励</param>
    public void ShowEndGamePanel(bool win_flag, string[] awards,EndMode endmode)
    {
        Debug.Log("ShowEndGamePanel");
        // Listeners are removed before they are added, so a second call on the same instance
        // still fires each handler once per click.
        confirmButton = transform.Find("ConfirmButton").GetComponent<Button>();
        confirmButton.onClick.RemoveListener(OnClick_Confirm);
        confirmButton.onClick.AddListener(OnClick_Confirm);
        _shareButton = transform.Find("ShareButton").GetComponent<Button>();
        _shareButton.onClick.RemoveListener(OnClick_Share);
        _shareButton.onClick.AddListener(OnClick_Share);
        // Starts at zero scale so the DOScale tween at the end can grow the panel into view.
        transform.localScale = Vector3.zero;

        //添加输赢画面
        GameObject _winOrLoseObj = null;
        if (win_flag)
        {
            MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.game_win);
            _winOrLoseObj = Instantiate(MrJack_GameResourcesManager.GetEndGamePrefab("bg_game_win"));
        }
        else
        {
            MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.game_lose);
            _winOrLoseObj = Instantiate(MrJack_GameResourcesManager.GetEndGamePrefab("bg_game_lose"));
        }
        
        _winOrLoseObj.transform.SetParent(transform, false);
        _winOrLoseObj.transform.localScale = Vector3.one;
        // The first sibling draws first in uGUI, so the background goes behind the confirm and
        // share buttons.
        _winOrLoseObj.transform.SetAsFirstSibling();

        //添加奖励
        Transform awardsTransform = _winOrLoseObj.transform.Find("Award");
        // The Award node is optional in the prefab. Rewards are written only when exactly three
        // strings arrive, in the order exp, gold, standing; any other count leaves the prefab's
        // texts unchanged.
        if (awardsTransform != null)
        {
            if(awards.Length == 3)
            {
                awardsTransform.Find("TextExp/Text").GetComponent<Text>().text = awards[0];
                awardsTransform.Find("TextGold/Text").GetComponent<Text>().text = awards[1];
                awardsTransform.Find("TextStanding/Text").GetComponent<Text>().text = awards[2];
            }
        }

        //加入底牌杰克
        GameObject _cardObj = null;
        // Each listed kind maps to its own card prefab. Any other kind falls back to the
        // innocent_back prefab.
        if(MrJack_GameDefaultManager.Instance._jackChessUnitKind == ChessUnitKind.John_H_Watson)
        {
            _cardObj = Instantiate(MrJack_GameResourcesManager.GetEndGamePrefab("JohnHWaison_card")); 
        }
        else if(MrJack_GameDefaultManager.Instance._jackChessUnitKind == ChessUnitKind.Sherlock_Holmes)
        {
            _cardObj = Instantiate(MrJack_GameResourcesManager.GetEndGamePrefab("SherlockHolmes_card")); 
        }
        else if(MrJack_GameDefaultManager.Instance._jackChessUnitKind == ChessUnitKind.Miss_Stealthy)
        {
            _cardObj = Instantiate(MrJack_GameResourcesManager.GetEndGamePrefab("MissStealthy_card")); 
        }
        else if (MrJack_GameDefaultManager.Instance._jackChessUnitKind == ChessUnitKind.John_Smith)
        {
            _cardObj = Instantiate(MrJack_GameResourcesManager.GetEndGamePrefab("JohnSmith_card")); 
        }
        else if (MrJack_GameDefaultManager.Instance._jackChessUnitKind == ChessUnitKind.Jeremy_Bert)
        {
            _cardObj = Instantiate(MrJack_GameResourcesManager.GetEndGamePrefab("JeremyBert_card")); 
        }
        else if (MrJack_GameDefaultManager.Instance._jackChessUnitKind == ChessUnitKind.Sergeant_Goodley)
        {
            _cardObj = Instantiate(MrJack_GameResourcesManager.GetEndGamePrefab("SergeantGoodley_card")); 
        }
        else if (MrJack_GameDefaultManager.Instance._jackChessUnitKind == ChessUnitKind.Sir_William_Gull)
        {
            _cardObj = Instantiate(MrJack_GameResourcesManager.GetEndGamePrefab("SirWilliamGull_card")); 
        }
        else if (MrJack_GameDefaultManager.Instance._jackChessUnitKind == ChessUnitKind.Inspector_Lestrade)
        {
            _cardObj = Instantiate(MrJack_GameResourcesManager.GetEndGamePrefab("InspectorLestrade_card")); 
        }
        else
        {
            _cardObj = Instantiate(MrJack_GameResourcesManager.GetEndGamePrefab("innocent_back")); 
        }

        _cardObj.transform.SetParent(_winOrLoseObj.transform, false);
        _cardObj.transform.localScale = Vector3.one;

        //添加显示文字
        GameObject _decorateObj = null;
        string _text = null;
        // TimeOut reuses the CatchJackWrong image and text. OffLine, and any mode not listed,
        // leaves both the decoration and the text null. GiveUp always uses img_jack_hide and picks
        // its text from win_flag.
        switch(endmode)
        {
            case EndMode.JackEscape:
                _decorateObj = Instantiate(MrJack_GameResourcesManager.GetEndGamePrefab("img_jack_escape"));
                _text = "杰克成功逃走，杰克胜利！";
                break;
            case EndMode.CatchJackWrong:
                _decorateObj = Instantiate(MrJack_GameResourcesManager.GetEndGamePrefab("img_jack_hide"));
                _text = "未能抓到真正的杰克，杰克胜利！";
                break;
            case EndMode.CatchJackCorrect:
                _decorateObj = Instantiate(MrJack_GameResourcesManager.GetEndGamePrefab("img_jack_arrested"));
                _text = "杰克被成功逮捕，警探胜利！";
                break;
            case EndMode.TimeOut:
                _decorateObj = Instantiate(MrJack_GameResourcesManager.GetEndGamePrefab("img_jack_hide"));
                _text = "未能抓到真正的杰克，杰克胜利！";
                break;
            case EndMode.OffLine:
                break;
            case EndMode.GiveUp:
                _decorateObj = Instantiate(MrJack_GameResourcesManager.GetEndGamePrefab("img_jack_hide"));
                if (win_flag)
                {
                    _text = "对手认输，游戏胜利！";
                }
                else
                {
                    _text = "游戏失败！";
                }
                break;
        }

        if (_decorateObj != null)
        {
            _decorateObj.transform.SetParent(_winOrLoseObj.transform, false);
            _decorateObj.transform.localScale = Vector3.one;
        }

        // EndText is added in every mode, so for OffLine it receives a null string.
        GameObject _endTextObj = Instantiate(MrJack_GameResourcesManager.GetEndGamePrefab("EndText"));
        _endTextObj.transform.SetParent(_winOrLoseObj.transform, false);
        _endTextObj.transform.localScale = Vector3.one;
        _endTextObj.GetComponent<Text>().text = _text;



        // Kills any running tween on the transform without completing it, so a repeated call
        // restarts the pop-in from zero scale. SetUpdate(true) lets the tween run even when
        // Time.timeScale is zero, and OutBack makes it overshoot slightly before settling at 1.
        DOTween.Kill(transform, false);
        transform.DOScale(1, 0.3f).SetUpdate(true).SetEase(Ease.OutBack).OnStart(()=> {
            if(!MrJack_PanelMainUIController.Instance.PanelPopupWindow.activeSelf)
            {
                MrJack_PanelMainUIController.Instance.PanelPopupWindow.SetActive(true);
            }
        });
    }

    /// <summary>
    /// 点击分享按钮
    /// </summary>
    private void OnClick_Share()
    {
        // Looks up the listener by object name, which finds only an active object called exactly
        // GlobalListener.
        GlobalListener gl = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
        gl.ShareSDK_ShareScore();
    }

    /// <summary>
    /// 点击返回按钮
    /// </summary>
    public void OnClick_Confirm()
    {
        // Robot rooms reset the user's playing and game-end flags, leave the room and load Hall
        // directly. Other rooms go through CommonFunc.FinishGame. Both paths null the game manager
        // singleton first.
        if (MrJack_GameDefaultManager.Instance.isRobotRoom)
        {
            NetManager.Instance().userData.bIsGameEnd  = false;
            NetManager.Instance().userData.bIsPlaying = false;
            MrJack_GameDefaultManager.Instance = null;
            NetManager.Instance().RequestLeaveRoom();
            SceneManager.LoadScene("Hall");
        }
        else
        {
            MrJack_GameDefaultManager.Instance = null;
            CommonFunc.FinishGame();
        }

    }
	
    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
