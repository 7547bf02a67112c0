/*
 * Runs the main screen's tab bar: BottomPanel buttons and UpPanel pages are paired by child index,
 * and MainPage values are cast to and from those indices. The static shown and startPage are
 * shared with LoginDlg, which reads shown to restore a tab after login. Awake picks the start page
 * from systemConfigData.isOpenGame and shows or hides the Fight button. Gang and Personal taps go
 * through login or GangSDK instead of a plain page switch.
 */
using DG.Tweening;
using GangSDKUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainPanelDlg : MonoBehaviour
{
    [SerializeField]
    private Transform BottomPanel;
    [SerializeField]
    private Transform UpPanel;

    [SerializeField]
    private Sprite baikeOn;
    [SerializeField]
    private Sprite baikeOff;
    [SerializeField]
    private Sprite infoOn;
    [SerializeField]
    private Sprite infoOff;
    [SerializeField]
    private Sprite pkOn;
    [SerializeField]
    private Sprite pkOff;
    [SerializeField]
    private Sprite personalOn;
    [SerializeField]
    private Sprite personalOff;


    /// <summary>
    /// Last page in view; refreshed from the active UpPanel child before each tab tap and used by
    /// LoginDlg to return after login.
    /// </summary>
    internal static MainPage shown = MainPage.Fight;
    /// <summary>
    /// Both statics switch to Encyclopedia when isOpenGame is false; nothing here sets startPage
    /// back to Fight.
    /// </summary>
    internal static MainPage startPage = MainPage.Fight;

    void Awake()
    {
        Init();
    }

    private void Init()
    {
        if (!NetManager.Instance().systemConfigData.isOpenGame)
        {
            startPage = MainPage.Encyclopedia;
            shown = MainPage.Encyclopedia;
        }
        // Setup stops when either panel has no children or the counts differ; the page choice
        // above is already made by then.
        if (BottomPanel.childCount == 0 || UpPanel.childCount == 0)
        {
            Debug.Log("节点为0");
            return;
        }
        if (BottomPanel.childCount != UpPanel.childCount)
        {
            Debug.Log("节点数不一致");
            return;
        }
        if (!NetManager.Instance().systemConfigData.isOpenGame)
        {
            HidePanel(MainPage.Fight);
        }
        else
        {
            ShowPanel(MainPage.Fight);
        }

        ExchangePanel(startPage);
    }

    private void GangClick()
    {
    
        // If several pages are active, the highest index wins.
        for (int i = 0; i < UpPanel.childCount; i++)
        {
            if (UpPanel.GetChild(i).gameObject.activeSelf)
            {
                shown = (MainPage)i;
            }

        }
        // A userid of -1 counts as logged out and opens the login dialog with the Gang page as
        // caller.
        if (NetManager.Instance().userData.userid == -1)
        {
            Debug.Log("GangClick 未登录");
            SendRequest(MainPage.Gang);
        }
        else
        {
            Debug.Log("GangClick 登录");
            //判断社群是否已登录
            if (NetManager.Instance().userData.isGangSDKInit)
            {
                Debug.Log("gangsdk初始化完成");
                //进入聊天首页
                GangSDK.start();
            }
            else
            {
                //提示错误
                //重新登录社群
                CommonFunc.ShowMessage("社群初始化失败，重新初始化中...", 2, null);
                Debug.Log("gangsdk未登录成功");
                // The retry reaches LoginDlg by path from the Canvas object, so without that
                // object or path only the message shows.
                GameObject go = GameObject.Find("Canvas");
                if (go != null)
                {
                    Transform loginTans = go.transform.Find("UIRoot/ReUseUI/Login");
                    if (loginTans != null)
                    {
                        loginTans.GetComponent<LoginDlg>().InitGangSDK();
                    }
                }
			}
        }

    }

    public void OnClick_BottomBtn(int index)
    {
        
        for (int i = 0; i < UpPanel.childCount; i++)
        {
            if (UpPanel.GetChild(i).gameObject.activeSelf)
            {
                shown = (MainPage)i;
            }

        }
        // Personal while logged out and Gang return before shown is set, so it keeps the previous
        // page; tapping Personal logged out while on Info leaves shown at Info.
        if (index == (int)MainPage.Personal && NetManager.Instance().userData.userid == -1)
        {

            SendRequest((MainPage)index);
            return;
        }
            if (index == (int)MainPage.Gang)
            {
                GangClick();
                return;
            }

        
        shown = (MainPage)index;
        ShowBottomBtnByIndex(index);
    }

    public void ShowBottomBtnByIndex(int index)
    {
        Transform tempTransfrom = transform.Find("BottomPanel");
        // Sprites are set for children 0, 1, 2 and 4 only; child 3's icon is left as is. Every
        // UpPanel child is then turned off except the one at index.
        tempTransfrom.GetChild(0).GetChild(0).GetComponent<Image>().sprite = index == 0 ? baikeOn : baikeOff;
        tempTransfrom.GetChild(1).GetChild(0).GetComponent<Image>().sprite = index == 1 ? infoOn : infoOff;
        tempTransfrom.GetChild(2).GetChild(0).GetComponent<Image>().sprite = index == 2 ? pkOn : pkOff;
        tempTransfrom.GetChild(4).GetChild(0).GetComponent<Image>().sprite = index == 4 ? personalOn : personalOff;
        for (int i = 0; i < UpPanel.childCount; i++)
        {
            UpPanel.GetChild(i).gameObject.SetActive(i == index);
        }

    }

    private void SendRequest(MainPage toPage)
    {
        // Only Gang and Personal act, and only when logged out; other pages need no request.
        switch (toPage)
        {
            case MainPage.Encyclopedia:
                break;
            case MainPage.Info:
                break;
            case MainPage.Fight:
                break;
            case MainPage.Gang:
                if (NetManager.Instance().userData.userid == -1)
                    UIRootManager.Instance.CreatLogin(transform.Find("UpPanel/Gang"));
                break;

			case MainPage.Personal:
                if (NetManager.Instance().userData.userid == -1)
                    UIRootManager.Instance.CreatLogin(transform.Find("UpPanel/Personal"));
                break;
        }

    }

    public void Onclick_SearchBtn()
	{
		// Search type 1 is used while the Encyclopedia page is visible, 2 otherwise.
		if (UpPanel.Find ("Encyclopedia").gameObject.activeSelf)
		{
			UIRootManager.Instance.CreatSearchDlg(1);
		}else
		{
			UIRootManager.Instance.CreatSearchDlg(2);
		}
	}

    internal void ExchangePanel(MainPage showPage)
    {
        ShowBottomBtnByIndex((int)showPage);
    }

    internal void ShowUpPanelChild(MainPage shown1)
    {
        // Activates the page without turning others off, unlike ShowBottomBtnByIndex.
        UpPanel.GetChild((int)shown1).gameObject.SetActive(true);
    }

    internal void HidePanel(MainPage shown1)
    {
        // HidePanel and ShowPanel toggle the bottom button at that index, not the page.
        BottomPanel.GetChild((int)shown1).gameObject.SetActive(false);
    }
    internal void ShowPanel(MainPage shown1)
    {
        BottomPanel.GetChild((int)shown1).gameObject.SetActive(true);
    }
}
