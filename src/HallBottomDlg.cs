/*
 * Drives the hall's bottom tab bar. Each tab handler checks the current page and then sets
 * ShowingPage, whose setter hides the old page transform and shows the new one from the pages
 * array before storing the value. Some tabs then ask the newly shown screen to reload its data.
 * The achievement tab swaps whole canvas children instead, and the shop tab leaves the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HallBottomDlg : MonoBehaviour {

    /// <summary>
    /// The serialized default also decides what Start does: if it is already main, the switch in
    /// Start returns early and no page is toggled.
    /// </summary>
    [SerializeField]
    HallPageEnum showingPage = HallPageEnum.main;

    /// <summary>
    /// Indexed by (int)HallPageEnum, so the array order must match the enum values; a null slot
    /// makes that tab's click handler return without switching.
    /// </summary>
    [SerializeField]
    Transform[] pages;

    public HallPageEnum ShowingPage
    {
        get{return showingPage;}
        set
        {
            // SwitchNewPage runs before the field is written, so it can still compare against the
            // page being left and hide it.
            SwitchNewPage(value);
            showingPage = value;
        }
    }

    void Start () 
    {
        ShowingPage = HallPageEnum.main;
        if (!NetManager.Instance().systemConfigData.isOpenGame)
        {

        }
    }

	public void OnClick_Main()
    {
        AudioManager.Instance().PlayBtnClick();
        if(ShowingPage == HallPageEnum.main)
        {
            return;
        }
        if(pages[(int)HallPageEnum.main] == null)
        {
            return;
        }

        ShowingPage = HallPageEnum.main;

        // GameObject.Find only returns active objects, so the room list reload happens only if
        // Canvas/Hall is active after the switch.
        GameObject target = GameObject.Find("Canvas/Hall");
        if(target != null)
        {
            HallDlg hallDlg = target.GetComponent<HallDlg>();
            hallDlg.SendFreshRoomList(true);
        }
    }

    public void OnClick_Achievement()
    {
        AudioManager.Instance().PlayBtnClick();

        // Opens the achievement screen without touching ShowingPage, and hides both the hall and
        // this bottom bar.
        Transform Canvas = GameObject.Find("Canvas").transform;
        Transform dlg = Canvas.Find("Achievement");
        dlg.gameObject.SetActive(true);

        Transform hallUI = Canvas.Find("Hall");
        hallUI.gameObject.SetActive(false);

        Transform hallBottomUI = Canvas.Find("HallBottom");
        hallBottomUI.gameObject.SetActive(false);
    }

    public void OnClick_Rank()
    {
        AudioManager.Instance().PlayBtnClick();
        if (ShowingPage == HallPageEnum.rank)
        {
            return;
        }
        if (pages[(int)HallPageEnum.rank] == null)
        {
            return;
        }

        ShowingPage = HallPageEnum.rank;

        GameObject target = GameObject.Find("Canvas/Rank");
        if (target != null)
        {
            target.GetComponent<RankDlg>().SendFreshRankList(RankType.Power);
        }
    }


    public void OnClick_Shop()
    {
        if (!NetManager.Instance().systemConfigData.isOpenGame)
        {

        }
        AudioManager.Instance().PlayBtnClick();

        // The resource manager object is destroyed immediately, before the Shop scene load is
        // requested.
        CanvasController.DestoryObjImmediate(SG.ResourceManager.Instance.gameObject);

        ShopDlg.callScene = CallScene.Hall;
        SceneManager.LoadScene("Shop");

    }

    public void OnClick_Personal()
    {
        AudioManager.Instance().PlayBtnClick();
        if (ShowingPage == HallPageEnum.personal)
        {
            return;
        }
        if(pages[(int)HallPageEnum.personal] == null)
        {
            return;
        }

        ShowingPage = HallPageEnum.personal;
    }

    void SwitchNewPage(HallPageEnum newPage)
    {
        if (newPage == ShowingPage)
        {
            return;
        }

        Transform oldPageTrans = pages[(int)ShowingPage];
        if (oldPageTrans)
        {
            oldPageTrans.gameObject.SetActive(false);
        }

        Transform newPageTrans = pages[(int)newPage];
        if (newPageTrans)
        {
            newPageTrans.gameObject.SetActive(true);
        }

        //隐藏底部
        Transform Canvas = GameObject.Find("Canvas").transform;
        GameObject hallBottomDlg = Canvas.Find("HallBottom").gameObject;
        // The bar stays visible on every page except personal and rank. Because of the early
        // return above, this is not reapplied when the page is unchanged.
        hallBottomDlg.SetActive((newPage != HallPageEnum.personal && newPage != HallPageEnum.rank));
    }

}
