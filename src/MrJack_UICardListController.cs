/*
 * Slides the role-card and innocent-card panels in and out with one-second DOTween local moves.
 * When a move was started by game flow rather than by a button, it tells the map script to
 * continue by calling EndMessageExcute. Instance is resolved lazily from the main UI's top panel,
 * and it rebinds the two card-list children by name. Four flags are shared by the show and hide
 * buttons and the tween callbacks: clicks are ignored while either role-list tween runs. Choosing
 * Jack runs a timed chain: wait, remove the chosen innocent card, slide the list away, show the
 * Jack card in a temporary holder, then fly it to the map's left bar. The deal methods build or
 * flip card prefabs under RoleCardList/CardList and register each one with the map's right bar in
 * order.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening.Plugins.Options;

public class MrJack_UICardListController : MonoBehaviour
{
    /// <summary>
    /// Cached panel component, filled on first access to Instance and reused afterwards.
    /// </summary>
    private static MrJack_UICardListController _instance;

    public GameObject _innocentCardList;
    public GameObject _roleCardList;
    public MrJack_InnocentCardList _innocentCardListScript;
    public MrJack_RoleCardList _roleCardListScript;
    public Button _hideRoleCardListBtn;
    public Button _showRoleCardListBtn;

    /// <summary>
    /// Local position of the role list when Start runs. HideRoleCardList tweens back to it and
    /// treats being there as already hidden.
    /// </summary>
    private Vector3 _hidePosition;
    /// <summary>
    /// Set by the hide button handler. It marks the running hide tween as click-driven, so its
    /// OnComplete re-shows the show button instead of ending the hide.
    /// </summary>
    private bool _clickBtnToHide = false;
    /// <summary>
    /// Set by the show button handler. It stops ShowRoleCardList's OnComplete from calling
    /// EndMessageExcute for a click-driven show.
    /// </summary>
    private bool _clickBtnToShow = false;
    /// <summary>
    /// True from a role-list tween's OnStart until its OnComplete. Both button handlers refuse
    /// clicks while either flag is set.
    /// </summary>
    private bool _hideIsPlaying = false;
    private bool _showIsPlaying = false;
    /// <summary>
    /// Guards the double-checked creation of _instance.
    /// </summary>
    private static readonly object lockHelper = new object();

    public static MrJack_UICardListController Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        // The panel is looked up by its plain name first and then by the "(Clone)"
                        // name Unity gives instantiated prefabs. If neither exists, _panelTop is
                        // null and the GetComponent call below throws.
                        Transform _panelTop = MrJack_PanelMainUIController.Instance.PanelTop.transform.Find("UICardListPanel");
                        if (_panelTop == null)
                        {
                            _panelTop = MrJack_PanelMainUIController.Instance.PanelTop.transform.Find("UICardListPanel(Clone)");
                        }
                        _instance = _panelTop.GetComponent<MrJack_UICardListController>();
                        // Overwrites any inspector-assigned list references with the children
                        // named RoleCardList and InnocentCardList.
                        _instance._roleCardList = _instance.transform.Find("RoleCardList").gameObject;
                        _instance._roleCardListScript = _instance._roleCardList.GetComponent<MrJack_RoleCardList>();
                        _instance._innocentCardList = _instance.transform.Find("InnocentCardList").gameObject;
                        _instance._innocentCardListScript = _instance._innocentCardList.GetComponent<MrJack_InnocentCardList>();
                    }
                    return _instance;
                }
            }
            return _instance;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Listeners are added once, here, so each button fires its handler once per click.
        _hideRoleCardListBtn.onClick.AddListener(HideRoleCardListBtnClick);
        _showRoleCardListBtn.onClick.AddListener(ShowRoleCardListBtnClick);

        // Captured before any tween moves the list, so the starting position becomes the hidden
        // target.
        _hidePosition = _roleCardListScript.transform.localPosition;
    }

    /// <summary>
    /// 点击隐藏角色卡列表
    /// </summary>
    void HideRoleCardListBtnClick()
    {
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        // The click sound plays even when the click is then ignored because a tween is still
        // running.
        if (_hideIsPlaying || _showIsPlaying)
        {
            return;
        }
        // The buttons are swapped at once, before the tween starts. HideRoleCardList's OnComplete
        // sets them again when the slide ends.
        _hideRoleCardListBtn.gameObject.SetActive(false);
        _showRoleCardListBtn.gameObject.SetActive(true);
        _clickBtnToHide = true;
        HideRoleCardList();
    }

    /// <summary>
    /// 点击显示角色卡列表
    /// </summary>
    void ShowRoleCardListBtnClick()
    {
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        if (_hideIsPlaying || _showIsPlaying)
        {
            return;
        }
        // Mirrors the hide handler. ShowRoleCardList's OnComplete re-applies this button state
        // through ShowBtn and HideBtn.
        _hideRoleCardListBtn.gameObject.SetActive(true);
        _showRoleCardListBtn.gameObject.SetActive(false);
        _clickBtnToShow = true;
        ShowRoleCardList();

    }


	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// 显示角色卡ShowInnocentCardList
    /// </summary>
    public void ShowInnocentCardList()
    {
        // Slides the innocent list to local origin over one second, then hands control back to the
        // map's message flow.
        _innocentCardList.transform.DOLocalMove(new Vector3(0f, 0f, 0f), 1f).OnComplete(() =>
        {
            MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
        });
        Debug.Log("ShowInnocentCardList");
    }

    /// <summary>
    /// 隐藏角色卡HideInnocentCardList
    /// </summary>
    public void HideInnocentCardList()
    {
        // Slides the list 950 units below origin over one second, then resumes the map's message
        // flow.
        _innocentCardList.transform.DOLocalMove(new Vector3(0f, -950f, 0f), 1f).OnComplete(() =>
        {
            MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
        });
    }

    /// <summary>
    /// 隐藏完善人角色卡列表HideInnocentCardList
    /// </summary>
    public void ChooseJackFinishHideInnocentCardList()
    {
        // Starts the chain RemoveAnimationStart, then RemoveInnocentCardList, then
        // RemoveJackCardCoroutine, then SequenceCallBack. EndMessageExcute is called only at its
        // end.
        StartCoroutine(RemoveAnimationStart());
    }

    /// <summary>
    /// After one second, removes the card for the chosen Jack kind from the innocent list and
    /// slides the list down. OnKill is used, so the next step runs whether the tween completes (it
    /// is auto-killed then) or is killed early.
    /// </summary>
    IEnumerator RemoveAnimationStart()
    {
        yield return new WaitForSeconds(1);
        // The list script is fetched again through Instance instead of using the
        // _innocentCardListScript field.
        MrJack_InnocentCardList innocentCardListScript = Instance._innocentCardList.GetComponent<MrJack_InnocentCardList>();
        innocentCardListScript.RemoveChooseCard(MrJack_GameDefaultManager.Instance._jackChessUnitKind);
        _innocentCardList.transform.DOLocalMove(new Vector3(0f, -950f, 0f), 1f).OnKill(RemoveInnocentCardList);
    }

    /// <summary>
    /// Builds a temporary ShowJackObj under this panel that holds a copy of the Jack's innocent
    /// card. The face is shown only when the local player's role is Jack; otherwise the back and a
    /// neutral title are shown.
    /// </summary>
    void RemoveInnocentCardList()
    {
        //从地图移除角色卡，回到终局显示大厅显示 
        //大厅显示杰克卡
        GameObject _showJackObj = Instantiate(MrJack_GameResourcesManager.GetPrefab("Jack/ShowJackObj"));
        _showJackObj.transform.SetParent(Instance.transform, false);
        // RemoveJackCardCoroutine and SequenceCallBack find this holder and its JackCard child by
        // these exact names, so renaming either breaks those lookups.
        _showJackObj.name = "ShowJackObj";//取代原来的InnocentList的地位
        Text _Title = _showJackObj.transform.Find("Title/Text").GetComponent<Text>();

        // The prefab is chosen by the enum member's name, so each ChessUnitKind needs an
        // innocent-card prefab with the same name.
        GameObject _tempJackCardObj = Instantiate(MrJack_GameResourcesManager.GetInnocentCardPrefab(MrJack_GameDefaultManager.Instance._jackChessUnitKind.ToString()));
        _tempJackCardObj.transform.SetParent(_showJackObj.transform, false);
        _tempJackCardObj.name = "JackCard";
        //只有自己选了人，才能看到牌正面
        if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack)
        {
            _tempJackCardObj.transform.Find("back").gameObject.SetActive(false);
            _tempJackCardObj.transform.Find("front").gameObject.SetActive(true);
            string _jackChineseName = MrJack_GameMainLogic.ReturnChineseName(MrJack_GameDefaultManager.Instance._jackChessUnitKind);
            _Title.text = $"杰克就是，{_jackChineseName}";
        }
        else
        {
            _tempJackCardObj.transform.Find("back").gameObject.SetActive(true);
            _tempJackCardObj.transform.Find("front").gameObject.SetActive(false);
            _Title.text = "对手选择完毕！";
        }
        // Control continues in RemoveJackCardCoroutine after its own delay.
        StartCoroutine(RemoveJackCardCoroutine());
    }

    /// <summary>
    /// After 1.5 seconds, flies the card to the left bar's JackCard/JackRole over 1.5 seconds. It
    /// also shrinks the card to 0.42 scale during the first 0.5 seconds, because the scale tween is
    /// inserted at time 0. The callback is appended, so it fires at 1.5 seconds.
    /// </summary>
    IEnumerator RemoveJackCardCoroutine()
    {
        yield return new WaitForSeconds(1.5f);
        //当前的jcard节点都是地图上移除
        Transform _showJackObj = Instance.transform.Find("ShowJackObj");
        Transform _tempJackCardObj = _showJackObj.Find("JackCard");


        Sequence mySequence = DOTween.Sequence();
        // DOMove uses world position, because the target sits in the map's hierarchy and not under
        // this panel.
        mySequence.Append(_tempJackCardObj.DOMove(MrJack_GameDefaultManager.Instance._mapScript._left_bar.Find("JackCard/JackRole").position, 1.5f));
        mySequence.Insert(0, _tempJackCardObj.DOScale(new Vector3(0.42f, 0.42f, 1), 0.5f));
        mySequence.AppendCallback(SequenceCallBack);
    }

    /// <summary>
    /// Moves the card into the left bar slot and then destroys the holder. The order matters:
    /// destroying ShowJackObj first would also destroy the card, which is still its child.
    /// </summary>
    void SequenceCallBack()
    {
        Transform _showJackObj = transform.Find("ShowJackObj");
        Transform _tempJackCardObj = _showJackObj.Find("JackCard");
        // SetParent with false keeps the card's local values, so its local position is zeroed on
        // the next line to centre it in the slot.
        _tempJackCardObj.SetParent(MrJack_GameDefaultManager.Instance._mapScript._left_bar.Find("JackCard/JackRole"), false);
        _tempJackCardObj.localPosition = new Vector3(0, 0, 0);

        //销毁大厅的显示
        Destroy(transform.Find("ShowJackObj").gameObject);
        // This is the only EndMessageExcute call in the Jack-reveal chain, so the map waits
        // through the whole animation.
        MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();

    }

    /// <summary>
    /// 显示角色卡列表
    /// </summary>
    public void ShowRoleCardList()
    {
        // Slides the role list to origin over one second. Called directly by game flow or through
        // the show button.
        _roleCardList.transform.DOLocalMove(Vector3.zero, 1f).OnStart(() =>
        {
            _showIsPlaying = true;
        }).OnComplete(() =>
        {
            // A flow-driven show (_clickBtnToShow false) lets the map continue. A click-driven one
            // only updates the buttons.
            if (!_clickBtnToShow)
            {
                MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
            }
            ShowBtn(_hideRoleCardListBtn);
            HideBtn(_showRoleCardListBtn);
            // Both click flags are cleared here, so a hide click made just before this show leaves
            // no stale hide state.
            _clickBtnToHide = false;
            _clickBtnToShow = false;
            _showIsPlaying = false;
        });
    }

    /// <summary>
    /// 隐藏角色卡列表
    /// </summary>
    public void HideRoleCardList()
    {
        // A call made while a hide tween is flagged as running does not start a second tween. It
        // only clears the flag, which makes that tween's OnComplete take the else branch below and
        // finish as a normal hide.
        if(_hideIsPlaying)
        {
            _hideIsPlaying = false;
            return;
        }

        // Unity's Vector3 equality is approximate. A list already at its hidden position skips the
        // tween and immediately reports HideRoleCardListEnd.
        if(_roleCardList.transform.localPosition == _hidePosition)
        {
            HideBtn(_showRoleCardListBtn);
            HideBtn(_hideRoleCardListBtn);
           MrJack_RoleCard.HideRoleCardListEnd = true;
            return;
        }
        _roleCardList.transform.
        DOLocalMove(_hidePosition, 1f).
        OnStart(() => {
            _hideIsPlaying = true;
        }).
        OnComplete(() => {
            //判断是否仍需要，如果已经点击了显示按钮，则需要显示
            if (_clickBtnToHide && _hideIsPlaying)
            {
                _hideIsPlaying = false;
                ShowBtn(_showRoleCardListBtn);
                HideBtn(_hideRoleCardListBtn);
            }
            else
            {
                // Flow-driven path: both buttons are removed and HideRoleCardListEnd is raised. In
                // this file, that flag is set only here and in the early return above.
                _hideIsPlaying = false;
                //正常隐藏角色卡
                HideBtn(_showRoleCardListBtn);
                HideBtn(_hideRoleCardListBtn);

                if (_clickBtnToHide)
                {
                    _clickBtnToHide = false;
                }
               MrJack_RoleCard.HideRoleCardListEnd = true;
            }
            
        });
    }

    /// <summary>
    /// 偶数回合发牌
    /// </summary>
    public void EvenRoundDealCards()
    {
        //背显示，表现已经发牌了
        Transform _cardList = transform.Find("RoleCardList/CardList");
        // Flips the existing cards for each even-round kind face up and makes their fronts
        // clickable. It expects a child named after each kind, with front and back children, to
        // exist under CardList already.
        foreach(ChessUnitKind _kind in MrJack_GameDefaultManager.Instance._evenRoundCardList)
        {
            string _prefabName = _kind.ToString();
            GameObject _frontObj = _cardList.Find(_prefabName + "/front").gameObject;
            GameObject _backObj = _cardList.Find(_prefabName + "/back").gameObject;
            _frontObj.SetActive(true);
            _backObj.SetActive(false);
            Button _backButton = _backObj.GetComponent<Button>();
            _backButton.interactable = false;//角色卡背面不响应点击事件
            Button _frontButton = _frontObj.GetComponent<Button>();
            _frontButton.interactable = true;
        }
        Debug.Log("偶数回合发牌EvenRoundDealCards");
        ShowRoleCardList();
    }

    /// <summary>
    /// 显示已经分配的角色卡
    /// </summary>
    public void ShowAllocatedRoleCardList()
    {
        // Slot index for AddCardToRightBar. Odd-round cards take the first slots and even-round
        // cards continue the numbering; for example, three odd kinds get slots 0 to 2 and the
        // first even kind gets 3.
        int _count = 0;
        Transform _cardList = transform.Find("RoleCardList/CardList");
        //清除所有的角色卡预制体
        foreach(Transform _tempObj in _cardList)
        {
            // Removing children inside the foreach works because Destroy takes effect at the end
            // of the frame. Until then the old cards are still in the hierarchy alongside the new
            // ones.
            Destroy(_tempObj.gameObject);
        }

        //显示奇数卡
        foreach (ChessUnitKind _kind in MrJack_GameDefaultManager.Instance._oddRoundCardList)
        {
            string _prefabName = _kind.ToString();
            GameObject _roleCardObj = Instantiate(MrJack_GameResourcesManager.GetRoleCardListPrefab(_prefabName));
            _roleCardObj.transform.SetParent(_cardList, false);
            _roleCardObj.name = _prefabName;
            GameObject _frontObj = _roleCardObj.transform.Find("front").gameObject;
            GameObject _backObj = _roleCardObj.transform.Find("back").gameObject;
            // Odd-round cards are face up with a clickable front. Even-round cards below are face
            // down with both sides locked until EvenRoundDealCards flips them.
            _frontObj.SetActive(true);
            _backObj.SetActive(false);
            Button _backButton = _backObj.GetComponent<Button>();
            _backButton.interactable = false;//角色卡背面不响应点击事件
            Button _frontButton = _frontObj.GetComponent<Button>();
            _frontButton.interactable = true;

            //奇数放在右边
            MrJack_GameDefaultManager.Instance._mapScript.AddCardToRightBar(_prefabName, _count);
            _count++;
        }

        //显示偶数卡
        foreach (ChessUnitKind _kind in MrJack_GameDefaultManager.Instance._evenRoundCardList)
        {
            string _prefabName = _kind.ToString();
            GameObject _roleCardObj = Instantiate(MrJack_GameResourcesManager.GetRoleCardListPrefab(_prefabName));
            _roleCardObj.transform.SetParent(_cardList, false);
            _roleCardObj.name = _prefabName;
            GameObject _frontObj = _roleCardObj.transform.Find("front").gameObject;
            GameObject _backObj = _roleCardObj.transform.Find("back").gameObject;
            _frontObj.SetActive(false);
            _backObj.SetActive(true);
            Button _backButton = _backObj.GetComponent<Button>();
            _backButton.interactable = false;//角色卡背面不响应点击事件
            Button _frontButton = _frontObj.GetComponent<Button>();
            _frontButton.interactable = false;


            MrJack_GameDefaultManager.Instance._mapScript.AddCardToRightBar(_prefabName, _count);
            _count++;
        }

        // The round-end flow and mask logic run here only on day 1, round 1.
        if (MrJack_GameDefaultManager.Instance.CurrentDay == 1 && MrJack_GameDefaultManager.Instance.CurrentRound == 1)
        {
            MrJack_GameMainLogic.RoundEndGameFlowLogicControl();
            MrJack_GameMainLogic.RoundEndMaskControl();
        }
        ShowRoleCardList();
    }

    /// <summary>
    /// 恢复角色列表结构（断线重连用）
    /// </summary>
    public void ResetRoleCardList(int day)
    {
        // Rebuilds the same card set as ShowAllocatedRoleCardList, but chooses the even cards'
        // face by day parity and does not run the flow calls or the show tween.
        int _count = 0;
        Transform _cardList = transform.Find("RoleCardList/CardList");
        //清除所有的角色卡预制体
        foreach (Transform _tempObj in _cardList)
        {
            Destroy(_tempObj.gameObject);
        }

        //显示奇数卡
        foreach (ChessUnitKind _kind in MrJack_GameDefaultManager.Instance._oddRoundCardList)
        {
            string _prefabName = _kind.ToString();
            GameObject _roleCardObj = Instantiate(MrJack_GameResourcesManager.GetRoleCardListPrefab(_prefabName));
            _roleCardObj.transform.SetParent(_cardList, false);
            _roleCardObj.name = _prefabName;
            GameObject _frontObj = _roleCardObj.transform.Find("front").gameObject;
            GameObject _backObj = _roleCardObj.transform.Find("back").gameObject;
            _frontObj.SetActive(true);
            _backObj.SetActive(false);
            Button _backButton = _backObj.GetComponent<Button>();
            _backButton.interactable = false;//角色卡背面不响应点击事件
            Button _frontButton = _frontObj.GetComponent<Button>();
            _frontButton.interactable = true;

            //奇数放在右边
            MrJack_GameDefaultManager.Instance._mapScript.AddCardToRightBar(_prefabName, _count);
            _count++;
        }

        //显示偶数卡
        foreach (ChessUnitKind _kind in MrJack_GameDefaultManager.Instance._evenRoundCardList)
        {
            string _prefabName = _kind.ToString();
            GameObject _roleCardObj = Instantiate(MrJack_GameResourcesManager.GetRoleCardListPrefab(_prefabName));
            _roleCardObj.transform.SetParent(_cardList, false);
            _roleCardObj.name = _prefabName;

            //第二天之后，需要将小人卡翻过来处理
            if(day % 2 == 1)
            {
                GameObject _frontObj = _roleCardObj.transform.Find("front").gameObject;
                GameObject _backObj = _roleCardObj.transform.Find("back").gameObject;
                _frontObj.SetActive(false);
                _backObj.SetActive(true);
                Button _backButton = _backObj.GetComponent<Button>();
                _backButton.interactable = false;//角色卡背面不响应点击事件
                Button _frontButton = _frontObj.GetComponent<Button>();
                _frontButton.interactable = false;
            }
            else
            {
                GameObject _frontObj = _roleCardObj.transform.Find("front").gameObject;
                GameObject _backObj = _roleCardObj.transform.Find("back").gameObject;
                _frontObj.SetActive(true);
                _backObj.SetActive(false);
                Button _backButton = _backObj.GetComponent<Button>();
                _backButton.interactable = false;//角色卡背面不响应点击事件
                Button _frontButton = _frontObj.GetComponent<Button>();
                _frontButton.interactable = true;
            }

            MrJack_GameDefaultManager.Instance._mapScript.AddCardToRightBar(_prefabName, _count);
            _count++;
        }
    }

    /// <summary>
    /// Activates the button if needed. While PanelMask is active, the button is moved under the
    /// mask so it stays reachable; otherwise it goes back under this panel. SetParent's default
    /// keeps the button's world position.
    /// </summary>
    private void ShowBtn(Button button)
    {
        if(button.IsActive() == false)
            button.gameObject.SetActive(true);
        if (MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
        {
            button.transform.SetParent(MrJack_PanelMainUIController.Instance.PanelMask.transform);
        }
        else
        {
            button.transform.SetParent(transform);
        }
    }

    /// <summary>
    /// Deactivates the button and always returns it to this panel, undoing any move under PanelMask
    /// made by ShowBtn.
    /// </summary>
    private void HideBtn(Button button)
    {
        if (button.IsActive())
            button.gameObject.SetActive(false);
        button.transform.SetParent(transform);
    }
}
