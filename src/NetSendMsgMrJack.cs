using LitJson;

/// <summary>
/// 杰克先生的房间消息发送
/// </summary>
public class NetSendMsgMrJack
{
	public void SendRoomMessage(JsonData data)
	{
	}
}
