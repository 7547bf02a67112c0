using LitJson;

/// <summary>
/// 杰克先生的房间消息发送：每个动作都以 CODE_DEFAULT 发到房间，包括自己在内的每个客户端收到后再执行
/// </summary>
public class NetSendMsgMrJack
{
	public NetSendMsgMrJack()
	{
	}

	public void SendRoomMessage(JsonData data)
	{
		// 接收方按字符串读取 userid
		data["userid"] = NetManager.Instance().userData.userid.ToString();
		NetSendMessage.SendRoomMessage(MsgCode_MrJack.CODE_DEFAULT, data);
	}
}
