/*
 * Shows a wonder card's name, description and image, and for the local player's own unbuilt
 * wonders offers a build button with its cost. Show fills these fields and then calls
 * Refresh_PanelData. Refresh_PanelData reads the local player's wonders, asks
 * Duel_WonderCardHelper for the build conditions and caches them in buildResult. OnClick_Build
 * reads only that cached result, so it relies on Refresh_PanelData having taken the build branch.
 * Because isBuildEnable starts false, SetIsBuildEnable(true) must be called before Show for the
 * button to appear.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Duel_PanelSeeOrBuildWonderCard : MonoBehaviour {
    public Text textName;
    public Text textDescrible;
    public Image imageCard;

    //建造图标显示
    public Text unableBuildFlag;

    private int cardNo;
    Duel_WonderCardHelper.BuildConditionsResult buildResult;
    Duel_WonderCard_Data wonderCardData;
    private bool isSelf;           // 是否是自己的奇观卡
    private bool isBuildEnable = false;  //本轮是否能建造奇观

    //---------------奇观卡---------------------

    #region
    // 查看奇观图片
    public void Show(int cardNo, bool isSelf)
    {

        if (cardNo <= 0)
        {
            Debug.Log("不存在此张奇观卡");
            return;
        }
        this.isSelf = isSelf;// show panel 的时候isSelf要有正确的值去判断奇观卡是否可建造
        this.cardNo = cardNo;
        wonderCardData = Duel_WonderCardHelper.GetInstance().GetWonderCardData(cardNo);
        textName.text = wonderCardData.name;
        textDescrible.text = wonderCardData.description;
        imageCard.sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteWonderCard(cardNo);
        gameObject.SetActive(true);

        //暂停tableEraColliderPanel
        Refresh_PanelData();
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(true);
    }

    /// <summary>
    /// The button and cost label appear only when the card is in the local player's wonders, isSelf
    /// is true, the wonder is not yet built and building is enabled this round. Every other case
    /// hides both of them.
    /// </summary>
    public void Refresh_PanelData()
    {
        GameObject btnOBuild = transform.Find("Content/BtnBuild").gameObject;
        Text textSpandNum = transform.Find("Content/TextSpandNum").GetComponent<Text>();

        Dictionary<int, Duel_WonderCardBean> wonders = Duel_Game.Instance().GetSelfPlayerInfo().wonders;

        if (wonders != null && wonders.ContainsKey(cardNo))
        {
            if (isSelf == false)
            {
                btnOBuild.SetActive(false);
                textSpandNum.gameObject.SetActive(false);
            }
            else
            {
                if (wonders[cardNo].isBuilt || isBuildEnable == false)
                {
                    btnOBuild.SetActive(false);
                    textSpandNum.gameObject.SetActive(false);
                }
                else
                {
                    btnOBuild.SetActive(true);
                    textSpandNum.gameObject.SetActive(true);
                    buildResult = Duel_WonderCardHelper.GetInstance().BuildConditions(Duel_Game.Instance().GetSelfPlayerInfo(),
                        cardNo);
                    // If canTake is false, a cannot-build label is shown. Otherwise a zero
                    // totalCost shows a free build, and a positive cost shows as a negative gold
                    // amount; for example, totalCost 3 gives "-3金".
                    if (buildResult.canTake == false)
                    {
                        textSpandNum.text = "无法建造";
                        textSpandNum.color = new Color(255,0,0,255);
                    }
                    else if (buildResult.canTake == true && buildResult.totalCost == 0)
                    {
                        textSpandNum.text = "免费建造";
                        textSpandNum.color = new Color(0, 255, 0, 255);
                    }
                    else if (buildResult.canTake == true && buildResult.totalCost > 0)
                    {
                        textSpandNum.text = "-" + buildResult.totalCost + "金";
                        textSpandNum.color = new Color(255, 255, 0, 255);
                    }
                }
            }
        }
        else
        {
            btnOBuild.SetActive(false);
            textSpandNum.gameObject.SetActive(false);
        }
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }

    public void SetIsBuildEnable(bool isBuildEnable)
    {
        this.isBuildEnable = isBuildEnable;
    }
    /// <summary>
    /// In guide mode the click only advances the tutorial step and skips the resource and
    /// wonder-count checks.
    /// </summary>
    public void OnClick_Build()
    {
        //新手引导
        if (Duel_Game.runMode == Duel_RunMode.GUIDE)
        {
            Duel_Guide.Instance().OnStepFinish();
            return;
        }

        //检查是否有足够的资源
        if (!buildResult.canTake)
        {
            CommonFunc.ShowMessage("资源不够无法建造奇观！");
            return;
        }


        //检查是否超过7个奇观
        if (Duel_Game.Instance().IsBuildWondersCard())
        {
            CommonFunc.ShowMessage("已经建造七个奇观，不能再建造奇观！");
            return;
        }

        // The build is not sent from here. The card number is handed to the confirmation panel
        // under the root Canvas, and Duel_Game is flagged as building a wonder.
        GameObject canvas = GameObject.Find("/Canvas");
        Duel_PanelConfirmWonderFoundation panelConfirmWonderFoundation = canvas.transform.Find("PanelConfirmWonderFoundation").GetComponent<Duel_PanelConfirmWonderFoundation>();
        panelConfirmWonderFoundation.SetBuildWonderCardNo(cardNo);
        Duel_Game.Instance().SetBuildWonder(true);

        Dismiss();
        // Clearing the flag means a later Show hides the build button until SetIsBuildEnable(true)
        // is called again.
        isBuildEnable = false;

        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }
    public void OnClick_Close()
    {
        // Closing is blocked in guide mode, so the tutorial keeps the panel open.
        if (Duel_Game.runMode == Duel_RunMode.GUIDE)
        {
            return;
        }
        Dismiss();
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(false);
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }
    #endregion

}
