/*
 * Dialog for turning diamonds into gold at the rate from the system config. OnEnable prints the
 * rate, the input handler previews the gold, and OnClick_Exchange validates the input and sends
 * the request. The static AfterExchange runs once the server has updated the balances: it finds
 * this dialog by its object name under the pop-up root, destroys it, and rewrites the personal
 * page's money texts.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 宝石兑换金币（个人页 Onclick_AddGold 打开，名为 StoneExchangeGoldDlg）：按 stoneExGoldRate 兑换。
/// </summary>
public class StoneExchangeGoldDlg : MonoBehaviour
{
    /// <summary>
    /// Read on every use, so a config that arrives after the dialog opens is picked up; with no
    /// config the rate is 0.
    /// </summary>
    int Rate
    {
        get
        {
            SystemConfigData config = NetManager.Instance().systemConfigData;
            return config != null ? config.stoneExGoldRate : 0;
        }
    }

    void OnEnable()
    {
        transform.Find("ImageBG/TextRate").GetComponent<Text>().text = string.Format("1宝石 = {0}金币", Rate);
    }

    /// <summary>
    /// 输入宝石数时显示可换的金币
    /// </summary>
    public void OnValueChange_Stone(string text)
    {
        int stone;
        // Unparsable text leaves stone at 0, so "abc" previews 0, while "3" at rate 100 previews
        // 300.
        int.TryParse(text, out stone);
        transform.Find("ImageBG/TextGold").GetComponent<Text>().text = (stone * Rate).ToString();
    }

    public void OnClick_Exchange()
    {
        int stone;
        // Reads the input field itself rather than the last previewed value, and rejects anything
        // that is not a positive number.
        if (!int.TryParse(transform.Find("ImageBG/InputField").GetComponent<InputField>().text, out stone) || stone <= 0)
        {
            CommonFunc.ShowMessage("请输入兑换的宝石数", 0f, null);
            return;
        }
        if (NetManager.Instance().userData.diamond < stone)
        {
            CommonFunc.ShowMessage("宝石不足", 0f, null);
            return;
        }
        WebSendMessage.Instance().SendStoneToGoldExchangeService(stone);
    }

    public void OnClick_Close()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// StoneToGoldExchangeService 成功（金币宝石已更新）：关闭窗口，刷新个人页的金币宝石
    /// </summary>
    public static void AfterExchange()
    {
        UserData userData = NetManager.Instance().userData;
        if (UIRootManager.Instance != null)
        {
            // The dialog must have been created with exactly this name, or it stays open.
            Transform dlg = UIRootManager.Instance.transPopWindow.Find("StoneExchangeGoldDlg");
            if (dlg != null)
            {
                Destroy(dlg.gameObject);
            }
            Transform userInfo = UIRootManager.Instance.transMainPanel.Find("UpPanel/Personal/NavigationBar/PersonalData/ImageBG/UserInfo");
            if (userInfo != null)
            {
                userInfo.Find("TextDiamond").GetComponent<Text>().text = userData.diamond.ToString();
                userInfo.Find("TextGold").GetComponent<Text>().text = userData.gold.ToString();
            }
        }
    }
}
