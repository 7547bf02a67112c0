/// <summary>
/// 路径搜索的形式（与服务器的 route_form 一致）
/// </summary>
public enum RouteForm
{
	defaultForm,
	jackForm,
}
