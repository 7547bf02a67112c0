/// <summary>
/// Defines the single MrJack message code, 300.
/// </summary>
public class MsgCode_MrJack 
{
	public const int CODE_DEFAULT = 300;
}
