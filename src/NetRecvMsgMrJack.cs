using LitJson;

/// <summary>
/// 杰克先生的房间消息
/// </summary>
public class NetRecvMsgMrJack
{
	public void RecvMessageInGame(MessageBaseBean msg)
	{
	}

	public void Recv_RecoverData(JsonData data)
	{
	}

	public void RefreshMemberStatus()
	{
	}
}
