/// <summary>
///  上一步之前操作
/// </summary>
public class CCS_RecordData 
{
	/// <summary>
	/// 用户ID
	/// </summary>
	public int userid;
	
	/// <summary>
	/// 被操作的牌ID
	/// </summary>
	public int tileID;
	
	/// <summary>
	/// 牌的索引X,Y
	/// </summary>
	public int indexX;
	public int indexY;
	
	/// <summary>
	/// 牌的继续下已方向
	/// </summary>
	public int direct;
	
	/// <summary>
	/// 如果多步才的操作
	/// </summary>
	public int seq;
	
	
}
