/*
 * A generic wrapper over Resources.Load, which returns null when nothing matches the path.
 */
using UnityEngine;

/// <summary>
/// 杰克先生的资源加载
/// </summary>
public class MrJack_ResourceManager
{
	public static T Load<T>(string path) where T : Object
	{
		return Resources.Load<T>(path);
	}
}
