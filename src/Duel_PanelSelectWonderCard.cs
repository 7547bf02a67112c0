/*
 * Runs the wonder-card draft panel. InitWonderCardsData takes four card ids for the current turn
 * and sets how many may be picked. OnClicked_CardSelected toggles the selection highlights and
 * keeps selectedCardIDs in step with them. OnClicked_Confirm checks the count and sends the picks
 * to the server, or advances the tutorial in guide mode, then clears isEnable so further confirms
 * are ignored until SetSelectedEnable turns it back on. SelectedWondersFinshed animates each
 * settled card from its slot to the receiving player's wonder area and hands the result to
 * Duel_Game when the animation ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Duel_PanelSelectWonderCard : MonoBehaviour {

    /// <summary>
    /// Holds the four card ids shown this turn; an id of -1 marks an empty slot, which is hidden.
    /// </summary>
    private List<int> wonderCardIDs;      // 显示的奇观卡id
    private List<int> selectedCardIDs = new List<int>();//选中的奇观卡
    private int maxNum = 1;               //可选择的卡牌数
    private bool isEnable = true;
    /// <summary>
    /// Indexed by turn, so valid turns are 0 to 5; for example, turn 1 allows two picks and turn 3
    /// allows one.
    /// </summary>
    private int[] selectednum = new int[] { 1,2,1,1,2,1 }; // 每轮可选择卡牌数,arr[0]为选择牌第一轮，arr[1]为第二轮
    private int turn;//轮次

    #region 选奇观卡
    public void InitWonderCardsData(List<int> wonderCardIDs,int turn)
    {
        // Out-of-range turns hide the panel instead of indexing past the end of selectednum.
        if(turn < 0 || turn >= selectednum.Length)
        {
            Debug.Log("请正确设置轮次");
            gameObject.SetActive(false);
            return;
        }

        this.turn = turn;
        // Turns 0 to 2 show entries 0 to 3 of the list, and turns 3 to 5 show entries 4 to 7.
        // GetRange therefore needs at least four entries, and eight for the later turns.
        if (turn <= 2)
            this.wonderCardIDs = wonderCardIDs.GetRange(0,4);
        else
            this.wonderCardIDs = wonderCardIDs.GetRange(4, 4);

        maxNum = selectednum[turn];
        // Clearing earlier picks before the redraw keeps selectedCardIDs matched with the
        // highlights that InitPanelData switches off.
        selectedCardIDs.Clear();
        InitPanelData();
        gameObject.SetActive(true);
    }
    public void UpdateTitleHint(string title)
    {
        // A null or empty title leaves the current title unchanged.
        if(title == null || title.Length <= 0)
        {
            return;
        }
        Text textTitle = transform.Find("Content/TextTitle").GetComponent<Text>();
        textTitle.text = title;
    }
    /// <summary>
    /// When card ids are set, it rewrites the title with the pick count (overwriting any
    /// UpdateTitleHint text), clears every highlight, shows an image for each non-empty slot and
    /// hides the info box. The confirm button is shown only while isEnable is true.
    /// </summary>
    private void InitPanelData()
    {
        if (wonderCardIDs != null)
        {
            Text textHint = transform.Find("Content/TextTitle").GetComponent<Text>();
            textHint.text = string.Format("请选择{0}张奇观卡", maxNum);

            Transform wonderCards = transform.Find("Content/WonderCards").transform;

            //先将所有的卡牌选中框关闭，防止显示错误
            for (int index = 0; index < wonderCards.childCount; index++)
            {
                // Slot j is found as child j holding a node named Card plus j, so the child order
                // must match these names.
                Image imageSelected = wonderCards.GetChild(index).Find("Card"+index+"/ImageSelectedCircle").GetComponent<Image>();
                imageSelected.gameObject.SetActive(false);
            }


            for (int i = 0; i < wonderCardIDs.Count; i++)
            {
                Transform cards = transform.Find("Content/WonderCards/Pos" + i +"/Card"+i);
                if (wonderCardIDs[i] != -1)
                {
                    cards.gameObject.SetActive(true);
                    Image imageWonderCard = cards.Find("ImageCard").GetComponent<Image>();

                    imageWonderCard.gameObject.SetActive(true);
                    imageWonderCard.sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteWonderCard(wonderCardIDs[i]);
                }
                else
                {
                    cards.gameObject.SetActive(false);
                }
            }
            Transform cardInfo = transform.Find("Content/CardInfo");
            cardInfo.gameObject.SetActive(false);
        }

        if (isEnable)
        {
            transform.Find("Content/Button").transform.gameObject.SetActive(true);
        }
        else
        {
            transform.Find("Content/Button").transform.gameObject.SetActive(false);
        }
        gameObject.SetActive(true);
    }

    /// <summary>
    /// maxNum is forced to 1 only after the redraw, so the title still shows the turn's earlier
    /// count.
    /// </summary>
    public void SetSelectedEnable(bool enable)
    {
        isEnable = enable;
        InitPanelData();
        if (!enable)
        {
            maxNum = 1;//只有教育家一张
        }
    }
    public void OnClicked_CardSelected(int index)
    {
        
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");

        Transform wonderCards = transform.Find("Content/WonderCards");
        Image imageSelectedCircle = transform.Find("Content/WonderCards/Pos" + index+ "/Card"+index+"/ImageSelectedCircle").GetComponent<Image>();

        //---新手引导
        if (Duel_Game.runMode == Duel_RunMode.GUIDE) {
            // Guide mode restricts taps: with two picks the third slot is ignored, and with one
            // pick only the first slot responds.
            if (maxNum == 2&&index==2)
                {
                    return;
                }

            if (maxNum == 1 && index != 0)
            {
                return;
            }
        }

        if (maxNum == 2)//可选两张
        {
            // When two cards are already chosen, a tap can only deselect a highlighted card.
            // Tapping any other card shows a limit message and returns before the info box
            // updates.
            if (selectedCardIDs.Count >= maxNum)//选满
            {
                if (imageSelectedCircle.gameObject.activeInHierarchy)
                {
                    imageSelectedCircle.gameObject.SetActive(false);
                    selectedCardIDs.Remove(wonderCardIDs[index]);
                }
                else
                {
                    CommonFunc.ShowMessage(string.Format("最多选取{0}张", maxNum));
                }
                return;
            }
            else//未选满
            {
                if (imageSelectedCircle.gameObject.activeInHierarchy)
                {
                    imageSelectedCircle.gameObject.SetActive(false);
                    selectedCardIDs.Remove(wonderCardIDs[index]);
                }
                else
                {
                    imageSelectedCircle.gameObject.SetActive(true);
                    selectedCardIDs.Add(wonderCardIDs[index]);
                }
            }
        }
        else//可选择一张
        {
            // With one pick, the tapped card replaces any earlier choice and all other highlights
            // are switched off.
            for (int j = 0; j < wonderCards.childCount; j++)
            {
                Image imageSelected = wonderCards.GetChild(j).Find("Card"+j+"/ImageSelectedCircle").GetComponent<Image>();
                if (j == index)
                {
                    imageSelected.gameObject.SetActive(true);
                    selectedCardIDs.Clear();
                    selectedCardIDs.Add(wonderCardIDs[index]);
                }
                else
                {
                    imageSelected.gameObject.SetActive(false);
                }
            }
        }



        // The info box shows the last tapped card, even when that tap deselected it.
        Transform cardInfo = transform.Find("Content/CardInfo");
        cardInfo.gameObject.SetActive(true);

        Text textName = transform.Find("Content/CardInfo/TextName").GetComponent<Text>();
        textName.text = Duel_WonderCardHelper.GetInstance().GetWonderCardData(wonderCardIDs[index]).name;

        Text textDiscrible = transform.Find("Content/CardInfo/TextDiscrible").GetComponent<Text>();
        textDiscrible.text = Duel_WonderCardHelper.GetInstance().GetWonderCardData(wonderCardIDs[index]).description;
    }

    public void OnClicked_Confirm()
    {
        if(Duel_Game.runMode == Duel_RunMode.PLAY_VEDIO )
        {
            return;
        }

        // With isEnable false only the click sound plays. Otherwise the count must equal maxNum
        // exactly before anything is sent.
        if (isEnable)
        {
            if (selectedCardIDs.Count <= 0)
            {
                Debug.Log("请选择奇观卡");
                return;
            }

            if (selectedCardIDs.Count > maxNum)
            {
                CommonFunc.ShowMessage(string.Format("最多选择{0}张！", maxNum));
                return;
            }

            if (selectedCardIDs.Count < maxNum)
            {
                CommonFunc.ShowMessage(string.Format("请选择{0}张！", maxNum));
                return;
            }

            int[] num = new int[selectedCardIDs.Count];
            for (int i = 0; i < selectedCardIDs.Count; i++)
            {
                num[i] = selectedCardIDs[i];
            }

            //Guide or Duel_runMode
            if(Duel_Game.runMode == Duel_RunMode.GUIDE)
            {
                Duel_Guide.Instance().OnStepFinish();
            }
            else
            {
                NetManager.Instance().netSendMsg.duel.Send_SelectWonderCardComplete(num,this.turn);
            }
            isEnable = false;// 在接收到服务器的回应之前一直关闭按钮
        }

        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 一轮选择全部完毕
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="turn"></param>
    /// <param name="confirmId"></param>
    /// <param name="wonderNos"></param>
    public void SelectedWondersFinshed(int playerId,int turn,int confirmId,int[] wonderNos)
    {
        Vector3[] fromPos = new Vector3[wonderNos.Length];
        Vector3[] toPos = new Vector3[wonderNos.Length];
        for (int i = 0; i < wonderNos.Length; i++) // 开动画
        {
            // Each card's slot comes from Duel_Game. A slot outside 0 to 3 stops the whole method,
            // so no animation plays and Duel_Game is not told the round finished.
            int wonderIndex = Duel_Game.Instance().GetWonderCardPositionIndex(wonderNos[i]);
            if (wonderIndex < 0 || wonderIndex > 3)
            {
                Debug.Log("不存在此张奇迹卡 !");
                return;
            }

            Transform transCardPanel = transform.Find("Content/WonderCards/Pos" + wonderIndex + "/Card"+wonderIndex);

            Image imageSelectedWonderCard = transCardPanel.Find("ImageSelectedCircle").GetComponent<Image>();
            Image imageSelectWonderCard = transCardPanel.Find("ImageCard").GetComponent<Image>();
            // The slot's card and highlight are hidden first, and the card's current world
            // position becomes the animation's start point.
            imageSelectWonderCard.gameObject.SetActive(false);
            imageSelectedWonderCard.gameObject.SetActive(false);
            fromPos[i] = imageSelectWonderCard.transform.position;

            // Targets follow the receiver's current wonder count; for example, with two wonders
            // already held, picks 0 and 1 fly to positions 2 and 3.
            int num = Duel_Game.Instance().GetPlayerInfoById(confirmId).wonders.Count;
            if (num >= 0)
            {
                wonderIndex = Duel_Game.Instance().GetPlayerInfoById(confirmId).wonders.Count + i;
                toPos[i] = Duel_Game.Instance().GetPanelPlayerInfoById(confirmId).GetWonderCardPosition(wonderIndex);
            }
        }
        Duel_AnimaWonderCard.Instance().PlayerAnim(wonderNos, fromPos, toPos);

        // The finish handler is assigned after PlayerAnim starts, and it replaces any earlier
        // handler rather than adding to it.
        Duel_AnimaWonderCard.Instance().eventAnimFinish = delegate ()
        {
            Duel_Game.Instance().PlayAnimSelectedWondersFishedUpdateInfo(playerId, turn, confirmId, wonderNos);
        };
    }

    #endregion

}
