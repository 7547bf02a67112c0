/*
 * Creates the user info popup on first access and fills it from a UserModel. Instance adds
 * "UserInfoPanel" to the popup layer, activates the popup container and caches the component.
 * Start wires the close button, which plays a click sound, destroys the panel and hides the
 * container again. ShowUserInfoPanel writes name, level, account, experience, game counts and win
 * rates, and does nothing when the model is null.
 */
using UnityEngine;
using UnityEngine.UI;

public class MrJack_UserInfoPanelController : MonoBehaviour
{

    public static MrJack_UserInfoPanelController _instance;
    public static readonly object _lockHelper = new object();
    public Image _userHeadIconImage;
    public Text _userNameTxt;
    public Text _userLevelTxt;
    public Text _accountTxt;
    public Text _experienceTxt;
    public Text _totalPlayTxt;
    public Text _jackPlayTxt;
    public Text _jackRateTxt;
    public Text _detectivePlayTxt;
    public Text _detectiveRateTxt;
    public Button _closeBtn;


    public static MrJack_UserInfoPanelController Instance
    {
        get
        {
            // Double-checked locking: the outer test skips the lock once the panel exists, and the
            // inner test stops a second caller that was waiting on the lock from adding another
            // panel.
            if (_instance == null)
            {
                lock (_lockHelper)
                {
                    if (_instance == null)
                    {
                        GameObject panel = MrJack_PanelMainUIController.Instance.AddUI(MrJack_PanelMainUIController.UILayer.L_PopupWindow, "UserInfoPanel", 10);
                        MrJack_PanelMainUIController.Instance.PanelPopupWindow.SetActive(true);
                        _instance = panel.GetComponent<MrJack_UserInfoPanelController>();
                    }
                }
            }
            return _instance;
        }
    }

    // Use this for initialization
    void Start()
    {
        InitUI();
    }

    void InitUI()
    {
        _closeBtn.onClick.AddListener(() =>
        {
            MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
            Destroy(gameObject);
            MrJack_PanelMainUIController.Instance.PanelPopupWindow.SetActive(false);
        });
    }

    /// <summary>
    /// Shows the user info panel.
    /// </summary>
    /// <param name="userModel">User model.</param>
    public void ShowUserInfoPanel(UserModel userModel)
    {
        if (userModel != null)
        {
            Debug.Log("ShowUserInfoPanel : " + userModel.avatarurl);
            _userNameTxt.text = userModel.nickname;
            _userLevelTxt.text = "LV." + userModel.level;
            _accountTxt.text = userModel.userid.ToString();
            _experienceTxt.text = userModel.exp.ToString();
            // The total counts wins and losses on both the jack side and the police side; the
            // police side is shown in the detective fields.
            _totalPlayTxt.text = (userModel.win_game_jack + userModel.lose_game_jack + userModel.win_game_police + userModel.lose_game_police).ToString();
            _jackPlayTxt.text = (userModel.win_game_jack + userModel.lose_game_jack).ToString();
            // Rates use integer division and are truncated: 2 wins and 1 loss give 200 / 3 = 66%.
            // The guard avoids dividing by zero and shows 0% when a side has no games.
            if (userModel.win_game_jack != 0 || userModel.lose_game_jack != 0)
            {
                _jackRateTxt.text = (userModel.win_game_jack * 100 / (userModel.win_game_jack + userModel.lose_game_jack)) + "%";
            }
            else
            {
                _jackRateTxt.text = "0%";
            }
            _detectivePlayTxt.text = (userModel.win_game_police + userModel.lose_game_police).ToString();
            // The police side uses the same truncated percentage, for example 1 win and 3 losses
            // give 100 / 4 = 25%.
            if (userModel.win_game_police != 0 || userModel.lose_game_police != 0)
            {
                _detectiveRateTxt.text = (userModel.win_game_police * 100 / (userModel.win_game_police + userModel.lose_game_police)) + "%";
            }
            else
            {
                _detectiveRateTxt.text = "0%";
            }
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
}
