/*
 * Shows one player's panel, picking self or opponent data by isSelf. InitPanelInfo resets the card
 * list, wonder sub-panel, status marks and countdown, then draws resources. Later calls add
 * wonders and era cards, switch between wonder and era stages, and redraw gold, score and
 * resources. Gold and score changes are shown as deltas against values saved by
 * SaveOldGoldAndScore or by the previous animation. Update counts the turn timer down each frame
 * while it runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 玩家信息面板：头像、昵称、金币、分数、资源、倒计时、离线和语音标记、奇观卡、已建造的时代卡牌
/// </summary>
public class Duel_PanelPlayerInfo : MonoBehaviour
{
    public bool isSelf;
    public Duel_PanelPlayerWondersCard panelPlayerWondersCard;

    private string avatarUrl;
    private int stage;
    /// <summary>
    /// Baselines that the shown gold and score changes are measured against.
    /// </summary>
    private int oldGold;
    private int oldScore;
    private float countDown;
    private bool isCountDown;
    /// <summary>
    /// Card numbers of era cards added to this panel, kept without duplicates. Its count is the
    /// number shown on the hand toggle.
    /// </summary>
    private List<int> eraCards = new List<int>();

    private T FindUi<T>(string path) where T : Component
    {
        Transform t = transform.Find(path);
        return t != null ? t.GetComponent<T>() : null;
    }

    private void SetText(string path, string text)
    {
        Text t = FindUi<Text>(path);
        if (t != null)
            t.text = text;
    }

    private void SetActive(string path, bool active)
    {
        Transform t = transform.Find(path);
        if (t != null)
            t.gameObject.SetActive(active);
    }

    public void InitPanelInfo()
    {
        // info may be null here: the name falls back to empty and Refresh_ResPanel returns early.
        Duel_PlayerInfo info = isSelf ? Duel_Game.Instance().GetSelfPlayerInfo() : Duel_Game.Instance().GetOppoPlayerInfo();
        eraCards.Clear();
        if (panelPlayerWondersCard != null)
            panelPlayerWondersCard.Init(isSelf);
        SetText("BtnMenu/PlayerInfo/TextName", info != null ? info.nickname : "");
        SetActive("BtnMenu/PlayerInfo/ImageOffline", false);
        SetActive("BtnMenu/PlayerInfo/ImageSpeak", false);
        StopCountDown();
        Refresh_ResPanel(info);
    }

    public void UpdateAvatarIcon(string url)
    {
        avatarUrl = url;
        AsyncImageDownload download = GetComponent<AsyncImageDownload>();
        Image image = FindUi<Image>("BtnMenu/PlayerInfo/ImageAvatar");
        if (download != null && image != null && !string.IsNullOrEmpty(url))
        {
            download.SetAsyncImage(url, image);
        }
    }

    public string GetAvatarUrl()
    {
        return avatarUrl;
    }

    // 0 选择奇观阶段只显示奇观，1 时代阶段显示资源和时代卡牌
    public void ShowPanelInfo(int stage)
    {
        this.stage = stage;
        // Only stage 1 shows resources and the era-card toggle; any other value hides both.
        SetActive("BtnMenu/Resource", stage == 1);
        SetActive("BtnMenu/ToggleButton", stage == 1);
    }

    public int GetStage()
    {
        return stage;
    }

    public void AddWondersCard(int[] wonderNos)
    {
        if (panelPlayerWondersCard != null)
            panelPlayerWondersCard.AddWondersCard(wonderNos);
    }

    public Vector3 GetWonderCardPosition(int slotIndex)
    {
        if (panelPlayerWondersCard != null)
            return panelPlayerWondersCard.GetSlotPosition(slotIndex);
        // Without a wonder sub-panel, the panel's own position is returned.
        return transform.position;
    }

    public void BuildWonderFinished(Duel_WonderCardBean bean)
    {
        if (panelPlayerWondersCard != null)
            panelPlayerWondersCard.BuildFinished(bean);
    }

    public void AddEraCard(int cardNo)
    {
        // Adding a card already in the list only refreshes the count.
        if (!eraCards.Contains(cardNo))
            eraCards.Add(cardNo);
        SetText("BtnMenu/ToggleButton/ToggleHandCard/TextNum", eraCards.Count.ToString());
    }

    public void AbandonEraCard(int cardNo, int cardType)
    {
        eraCards.Remove(cardNo);
        SetText("BtnMenu/ToggleButton/ToggleHandCard/TextNum", eraCards.Count.ToString());
    }

    public List<int> GetEraCards()
    {
        return eraCards;
    }

    public void SaveOldGoldAndScore(Duel_PlayerInfo info)
    {
        oldGold = info.rGold;
        oldScore = info.score;
    }

    // 显示金币和分数的变化
    public void PlayGoldAndScoreAnim(Duel_PlayerInfo info)
    {
        // Deltas become signed text: gold going from 7 to 10 shows +3, from 7 to 5 shows -2, and
        // no change clears the label.
        int gold = info.rGold - oldGold;
        int score = info.score - oldScore;
        SetText("BtnMenu/PlayerInfo/TextGoldChange", gold == 0 ? "" : (gold > 0 ? "+" : "") + gold);
        SetText("BtnMenu/PlayerInfo/TextScoreChange", score == 0 ? "" : (score > 0 ? "+" : "") + score);
        // The new values become the next baseline, so each change is shown once.
        oldGold = info.rGold;
        oldScore = info.score;
        Refresh_ResPanel(info);
    }

    public void Refresh_ResPanel(Duel_PlayerInfo info)
    {
        if (info == null || info.resource == null)
            return;
        SetText("BtnMenu/PlayerInfo/TextGold", info.rGold.ToString());
        SetText("BtnMenu/PlayerInfo/TextScore", info.score.ToString());
        // Names follow the index order of the resource bean's Get.
        string[] names = { "玻璃", "黏土", "纸莎草", "石头", "木材" };
        string res = "";
        for (int i = 0; i < 5; i++)
        {
            // Each entry is the name, the produced count, and the bank price in brackets.
            res += names[i] + info.resource.Get(i).resourceNum + "(" + info.resource.Get(i).resourcePrice + "金) ";
        }
        foreach (Duel_ResourceBean temp in info.tempResource)
        {
            res += Duel_WonderCardHelper.ResourceText(temp, "/") + " ";
        }
        SetText("BtnMenu/Resource/TextResource", res.Trim());
        int science = 0;
        // Counts distinct science symbols held, not their total. The entry that card 404 puts
        // under key 0 counts as one.
        foreach (int count in info.ownScience.Values)
        {
            if (count > 0)
                science++;
        }
        SetText("BtnMenu/Resource/TextScience", science.ToString());
        SetText("BtnMenu/Resource/TextDevelop", info.ownDevelop.Count.ToString());
    }

    public void UpdateOfflineStatus(bool offline)
    {
        SetActive("BtnMenu/PlayerInfo/ImageOffline", offline);
    }

    public void UpdateSpeakStatus(bool speaking)
    {
        SetActive("BtnMenu/PlayerInfo/ImageSpeak", speaking);
    }

    public void StartCountDown(int seconds)
    {
        countDown = seconds;
        isCountDown = true;
        SetActive("BtnMenu/PlayerInfo/TextCountDown", true);
        SetText("BtnMenu/PlayerInfo/TextCountDown", seconds.ToString());
    }

    public void StopCountDown()
    {
        isCountDown = false;
        SetActive("BtnMenu/PlayerInfo/TextCountDown", false);
    }

    public bool IsCountDown()
    {
        return isCountDown;
    }

    void Update()
    {
        if (!isCountDown)
            return;
        // The timer stops at 0. CeilToInt makes 2.3 s left show 3, so the label reads 0 only at
        // zero.
        countDown -= Time.deltaTime;
        if (countDown < 0)
            countDown = 0;
        SetText("BtnMenu/PlayerInfo/TextCountDown", Mathf.CeilToInt(countDown).ToString());
    }

    // 点击头像：赠送礼物
    public void OnClick_Avatar()
    {
        Duel_Game.Instance().Click_Avatar(isSelf);
    }
}
