/*
 * Lets the player pick one achievement card from up to five slots under Content/Card0 to Card4.
 * ShowDevelopCard fills the slots and opens the panel, and OnClick_Select highlights one slot and
 * shows its name and description. OnClick_Confirm sends the chosen id to the server or, in guide
 * mode, advances the guide instead. The fromWonder flag only changes the title text.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 选择一张成就卡 (子物体 Content/Card0 - Card4，-1 为空位)，确认后发送给服务器
/// </summary>
public class Duel_PanelBuildDevelopCard : MonoBehaviour
{
    private int[] developIds = new int[0];
    private int selectedIndex = -1;
    private bool fromWonder;

    public void ShowDevelopCard(int[] ids, bool fromWonder)
    {
        developIds = ids;
        this.fromWonder = fromWonder;
        selectedIndex = -1;
        for (int i = 0; i < 5; i++)
        {
            Transform slot = transform.Find("Content/Card" + i);
            if (slot == null)
                continue;
            // A slot shows only when ids has a positive entry at that index; ids beyond the fifth
            // are ignored.
            bool show = i < ids.Length && ids[i] > 0;
            slot.gameObject.SetActive(show);
            Image image = slot.GetComponent<Image>();
            if (show && image != null)
                image.sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteDevelopLight(ids[i]);
            Transform selected = slot.Find("ImageSelected");
            if (selected != null)
                selected.gameObject.SetActive(false);
        }
        SetText("Content/TextTitle", fromWonder ? "请从三张成就卡中选择一张" : "请选择一张成就卡");
        SetText("Content/TextDescription", "");
        gameObject.SetActive(true);
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(true);
    }

    private void SetText(string path, string text)
    {
        Transform t = transform.Find(path);
        if (t != null && t.GetComponent<Text>() != null)
            t.GetComponent<Text>().text = text;
    }

    public void OnClick_Select(int index)
    {
        // Rejects hidden slots with the same test ShowDevelopCard uses, so a non-negative
        // selectedIndex always names a positive id.
        if (index < 0 || index >= developIds.Length || developIds[index] <= 0)
            return;
        selectedIndex = index;
        for (int i = 0; i < 5; i++)
        {
            Transform selected = transform.Find("Content/Card" + i + "/ImageSelected");
            if (selected != null)
                selected.gameObject.SetActive(i == index);
        }
        Duel_DevelopCard_Data data = Duel_Create_DevelopCard.Instance().GetDevelopCardData(developIds[index]);
        SetText("Content/TextDescription", data != null ? data.name + "：" + data.description : "");
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

    public int GetSelectedDevelop()
    {
        // Returns -1 when nothing has been chosen since the panel was last shown.
        return selectedIndex >= 0 ? developIds[selectedIndex] : -1;
    }

    public void OnClick_Confirm()
    {
        // In replay mode the button does nothing and the panel stays open.
        if (Duel_Game.runMode == Duel_RunMode.PLAY_VEDIO)
            return;
        if (selectedIndex < 0)
        {
            CommonFunc.ShowMessage("请选择一张成就卡！");
            return;
        }
        // In guide mode nothing is sent; the guide handles the step locally.
        if (Duel_Game.runMode == Duel_RunMode.GUIDE)
        {
            Duel_Guide.Instance().OnStepFinish();
        }
        else
        {
            NetManager.Instance().netSendMsg.duel.Send_SelectDevelopCard(developIds[selectedIndex]);
        }
        Dismiss();
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }
}
