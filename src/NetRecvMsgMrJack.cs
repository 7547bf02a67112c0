/*
 * Handles MrJack room traffic on the receiving side. Default-code messages go to the scene's map.
 * Reconnection asks the room for game info through the MrJack sender. Member changes copy the
 * opponent's name, avatar and id into the left bar and into MrJack_Map's static fields.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 杰克先生的房间消息：交给场景里的地图按顺序执行
/// </summary>
public class NetRecvMsgMrJack
{
	public NetRecvMsgMrJack()
	{
	}

	public void RecvMessageInGame(MessageBaseBean msg)
	{
		MrJack_Map map = MrJack_GameDefaultManager.Instance._mapScript;
		// Messages with any other code are dropped, and so is any message that arrives while no
		// map script is loaded.
		if (msg.code == MsgCode_MrJack.CODE_DEFAULT && map != null)
		{
			map.ReceiveMessage(msg.body);
		}
	}

	/// <summary>
	/// 断线重连：向房间请求 gameinfo，收到后地图重新加载并恢复现场
	/// </summary>
	public void Recv_RecoverData(JsonData data)
	{
		JsonData request = new JsonData();
		request["action"] = "request_gameinfo";
		NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(request);
	}

	/// <summary>
	/// 房间成员变化：刷新对手的名字和头像
	/// </summary>
	public void RefreshMemberStatus()
	{
		MrJack_Map map = MrJack_GameDefaultManager.Instance._mapScript;
		if (map == null || map._left_bar == null || MrJack_GameDefaultManager.Instance.isRobotRoom)
		{
			return;
		}
		foreach (RoomMemberData member in NetManager.Instance().userData.roomMemberDataList)
		{
			// The first member whose userid differs from the local user is taken as the opponent;
			// if no member qualifies, nothing changes.
			if (member.userid != NetManager.Instance().userData.userid)
			{
				map._left_bar.Find("UserInfoLeft/nickname/RivalNameTxt").GetComponent<Text>().text = member.nickName;
				map._left_bar.GetComponent<AsyncImageDownload>().SetAsyncImage(member.iconUrl, map._left_bar.Find("UserInfoLeft/avatar/image").GetComponent<Image>());
				MrJack_Map.otherNickName = member.nickName;
				MrJack_Map.otherIconUrl = member.iconUrl;
				MrJack_Map.otherId = member.userid;
				return;
			}
		}
	}
}
