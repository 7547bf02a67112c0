/*
 * Dialog offered when the user is still in another game's room. CreateDlg instantiates it, stores
 * the RoomData and fills the message text. Every button destroys the dialog first. Return then
 * rejoins the stored room, while Leave leaves that room and runs the normal start.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 启动游戏时用户还在另一款游戏的房间里：回到那个房间，或离开它再启动当前游戏。
/// </summary>
public class CheckInOtherGameDlg : MonoBehaviour
{
    RoomData roomData;

    /// <summary>
    /// 回到原来的房间
    /// </summary>
    public void OnClick_Return()
    {
        Destroy(gameObject);
        NetManager.Instance().JumpIntoRoom(roomData.gameid, roomData.roomid, roomData.password);
    }

    /// <summary>
    /// 离开原来的房间，启动当前游戏
    /// </summary>
    public void OnClick_Leave()
    {
        Destroy(gameObject);
        // The leave request goes out before NormalStart runs.
        NetManager.Instance().RequestLeaveRoom();
        UIRootManager.Instance.NormalStart();
    }

    public void OnClick_Close()
    {
        Destroy(gameObject);
    }

    public static void CreateDlg(Transform transParent, GameObject prefab, RoomData item)
    {
        GameObject go = Instantiate(prefab);
        go.name = "CheckInOtherGameDlg";
        go.transform.SetParent(transParent, false);
        CheckInOtherGameDlg dlg = go.GetComponent<CheckInOtherGameDlg>();
        dlg.roomData = item;
        Transform text = go.transform.Find("ImageBG/TextContent");
        if (text != null)
        {
            // Shows the game's Chinese name and the room title; if TextContent is missing, the
            // prefab's own text stays.
            text.GetComponent<Text>().text = string.Format("您还在{0}的房间“{1}”中，是否返回该房间？", CommonFunc.GetGameChineseName(item.gameid), item.title);
        }
    }
}
