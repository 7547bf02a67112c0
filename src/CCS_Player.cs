/// <summary>
/// 卡卡颂玩家
/// </summary>
public class CCS_Player
{
	public int userid;
	/// <summary>
	/// Points earned so far; InitPlayersFromNet carries them over when the same userid rejoins.
	/// </summary>
	public int score;
	public FlagColor flagColor;
	public string nickname;
	public string iconurl;
}
