/*
 * Plays the versus intro. The two player panels slide toward the edges and shake, then the VS mark
 * pops in and holds. After that all three squash and fly up, and the panel destroys itself and
 * passes the received data to ToastRole on the map script. Instance adds "VSPanel" to the top
 * layer on first access. Start shows the opponent's avatar and nickname from MrJack_Map on the
 * left and the local player's on the right.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MrJack_VSPanelController : MonoBehaviour {

    private static MrJack_VSPanelController _instance = null;
    public Image _leftAvatarImage;
    public Image _rightAvatarImage;
    public Text _leftNickName;
    public Text _rightNickName;
    public Transform _leftPlayerPanel;
    public Transform _rightPlayerPanel;
    public Transform _vsPanel;
    private static readonly object _lockHelper = new object();

    #region 单例
    private MrJack_VSPanelController()
    {

    }
    public static MrJack_VSPanelController Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (_lockHelper)
                {
                    if (_instance == null)
                    {
                        GameObject panel = MrJack_PanelMainUIController.Instance.AddUI(MrJack_PanelMainUIController.UILayer.L_Top, "VSPanel", 100);
                        _instance = panel.GetComponent<MrJack_VSPanelController>();
                    }
                }
            }
            return _instance;
        }
    }
    #endregion


    // Use this for initialization
    void Start () {
        AsyncImageDownload avatar_left = _leftAvatarImage.GetComponent<AsyncImageDownload>();
        avatar_left.SetAsyncImage(MrJack_Map.otherIconUrl, _leftAvatarImage);
        _leftNickName.text = MrJack_Map.otherNickName;
        AsyncImageDownload avatar_right = _rightAvatarImage.GetComponent<AsyncImageDownload>();
        avatar_right.SetAsyncImage(MrJack_Map.myIconUrl, _rightAvatarImage);
        _rightNickName.text = MrJack_Map.myNickName;
    }

    public void ShowVSPanel(LitJson.JsonData data)
    {
        // Each target X places the player panel with its edge 50 units inside this panel's edge.
        // For a 1000-wide panel and a 300-wide player panel: 500 - 50 - 150 = 300.
        float sizeLeft = GetComponent<RectTransform>().sizeDelta.x / 2 - 50 - _leftPlayerPanel.GetComponent<RectTransform>().sizeDelta.x / 2;
        float sizeRight = GetComponent<RectTransform>().sizeDelta.x / 2 - 50 - _rightPlayerPanel.GetComponent<RectTransform>().sizeDelta.x / 2;
        Sequence m_Sequence = DOTween.Sequence();
        // Timeline: slides run 0–0.5 s, shakes 0.5–1.0 s, the VS pop 1.0–1.3 s, and a 2 s scale to
        // the same size holds until 3.3 s. The squash runs 3.3–3.5 s. The right panel and VS mark
        // rise from 3.4 s, the left panel from 3.5 s, and the callback fires at 4.0 s. The Insert
        // times match these positions by hand, so changing any duration means changing them too.
        // Tweens marked SetUpdate(true) ignore Time.timeScale.
        m_Sequence.Append(_leftPlayerPanel.DOLocalMoveX(-sizeLeft, 0.5f).SetEase(Ease.InCubic).SetUpdate(true))
            .Insert(0, _rightPlayerPanel.DOLocalMoveX(sizeRight, 0.5f).SetEase(Ease.InCubic).SetUpdate(true))
            .Append(_leftPlayerPanel.transform.DOShakePosition(0.5f, new Vector3(10, 0, 0), 20, 90, false, true))
            .Insert(0.5f, _rightPlayerPanel.transform.DOShakePosition(0.5f, new Vector3(10, 0, 0), 20, 90, false, true))
            .Append(_vsPanel.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack))
            .Append(_vsPanel.DOScale(Vector3.one, 2))
            .Append(_leftPlayerPanel.DOScale(new Vector3(0.1f, 1, 1), 0.2f).SetUpdate(true))
            .Insert(3.3f, _rightPlayerPanel.DOScale(new Vector3(0.1f, 1, 1), 0.2f).SetUpdate(true))
            .Insert(3.3f, _vsPanel.DOScale(new Vector3(0.1f, 1, 1), 0.2f).SetUpdate(true))
            .Append(_leftPlayerPanel.DOLocalMoveY(1000, 0.5f).SetUpdate(true))
            .Insert(3.4f, _rightPlayerPanel.DOLocalMoveY(1000, 0.5f).SetUpdate(true))
            .Insert(3.4f, _vsPanel.DOLocalMoveY(1000, 0.5f).SetUpdate(true))
            .AppendCallback(delegate ()
            {
                Destroy(gameObject);
                MrJack_GameDefaultManager.Instance._mapScript.ToastRole(data);
            });
    }

    // Update is called once per frame
    void Update () {
		
	}
}
