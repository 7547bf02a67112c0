/// <summary>
/// 地图替换
/// </summary>
public class MrJack_ChangeTheMap
{
	public static void ChangeTheDefaultMap()
	{
	}
}
