/*
 * Room creation panel. Each time it is enabled it resets the member count to the maximum, the
 * round time to 45 s, the name to the nickname plus a suffix, and the password to empty. The plus
 * and minus buttons keep the count inside the MemberCount bounds, and the round-time button cycles
 * through RoundTimes. Create checks the name, leaves any current room, sends the create request
 * and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 创建房间界面（大厅 Canvas/CreateRoom）
/// </summary>
public class CreateRoomDlg : MonoBehaviour
{
    /// <summary>
    /// 当前游戏的人数范围：[0] 最少人数, [1] 最多人数（UIRootManager.NormalStart 按游戏设置）
    /// </summary>
    public static int[] MemberCount = new int[] { 2, 4 };

    // 每回合思考时间（秒）
    private static readonly int[] RoundTimes = new int[] { 30, 45, 60, 90 };

    [SerializeField]
    private InputField inputRoomName;
    [SerializeField]
    private InputField inputRoomPwd;
    [SerializeField]
    private Text textMemberCount;
    [SerializeField]
    private Text textRoundTime;

    private int memberCount;
    private int roundTimeIndex;

    void OnEnable()
    {
        // MemberCount is read on every enable, so a range set by NormalStart between openings
        // takes effect.
        memberCount = MemberCount[1];
        // Index 1 in RoundTimes is 45 seconds.
        roundTimeIndex = 1;
        if (inputRoomName != null)
        {
            inputRoomName.text = NetManager.Instance().userData.nickname + "的房间";
        }
        if (inputRoomPwd != null)
        {
            inputRoomPwd.text = string.Empty;
        }
        RefreshView();
    }

    void RefreshView()
    {
        if (textMemberCount != null)
        {
            textMemberCount.text = memberCount.ToString();
        }
        if (textRoundTime != null)
        {
            textRoundTime.text = RoundTimes[roundTimeIndex] + "秒";
        }
    }

    public void OnClick_AddMember()
    {
        AudioManager.Instance().PlayBtnClick();
        // With {2, 4}, adding at 4 does nothing; subtracting goes 3, 2 and then stops.
        if (memberCount < MemberCount[1])
        {
            memberCount++;
        }
        RefreshView();
    }

    public void OnClick_SubMember()
    {
        AudioManager.Instance().PlayBtnClick();
        if (memberCount > MemberCount[0])
        {
            memberCount--;
        }
        RefreshView();
    }

    public void OnClick_ChangeRoundTime()
    {
        AudioManager.Instance().PlayBtnClick();
        // Wraps around: index 3 (90 s) goes back to 0 (30 s).
        roundTimeIndex = (roundTimeIndex + 1) % RoundTimes.Length;
        RefreshView();
    }

    public void OnClick_Create()
    {
        AudioManager.Instance().PlayBtnClick();
        string strName = inputRoomName != null ? inputRoomName.text : string.Empty;
        string strPwd = inputRoomPwd != null ? inputRoomPwd.text : string.Empty;
        // Only an empty name is rejected, so a name of spaces passes; the password may be empty.
        if (string.IsNullOrEmpty(strName))
        {
            CommonFunc.ShowMessage("房间名不可为空", 0f, null);
            return;
        }
        // The leave request is sent before the create request.
        NetManager.Instance().RequestLeaveRoom();
        WebSendMessage.Instance().SendCreateRoomService(strName, memberCount, RoundTimes[roundTimeIndex], strPwd);
        // The panel is hidden, not destroyed, so OnEnable resets every field when it is shown
        // again.
        gameObject.SetActive(false);
    }

    public void OnClick_Close()
    {
        AudioManager.Instance().PlayBtnClick();
        gameObject.SetActive(false);
    }
}
