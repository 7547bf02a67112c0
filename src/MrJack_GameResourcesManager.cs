/*
 * Builds a load path by putting a folder prefix in front of the given name, then loads prefabs or
 * sprites through MrJack_ResourceManager.Load. Each getter is a single concatenation, and every
 * prefix already ends in a slash, so names must be relative to their folder and have no leading
 * slash.
 */
using UnityEngine;

public class MrJack_GameResourcesManager
{
	/// <summary>
	/// The folder paths are public and can be changed; changing one affects every later load that
	/// uses it.
	/// </summary>
	public static string uiPath = "Prefabs/Jack/UIPrefab/";
	public static string prefabPath = "Prefabs/";
	public static string innocentCardPrefabPath = "Prefabs/Jack/InnocentCardPrefabs/";
	public static string roundCardPrefabPath = "Prefabs/Jack/RoundCardPrefabs/";
	public static string roleCardListPrefabPath = "Prefabs/Jack/RoleCardListPrefabs/";
	public static string endGamePrefabPath = "Prefabs/Jack/EndGamePrefabs/";
	public static string imagePath = "Pics/";
	public static string roleImagePath = "Pics/role/";

	public static GameObject GetUIPrefab (string pName)
	{
		// For example, GetUIPrefab("X") loads "Prefabs/Jack/UIPrefab/X".
		return MrJack_ResourceManager.Load<GameObject> (uiPath + pName);
	}

	public static GameObject GetInnocentCardPrefab (string pName)
	{
		return MrJack_ResourceManager.Load<GameObject> (innocentCardPrefabPath + pName);
	}

	public static GameObject GetRoundCardPrefab (string pName)
	{
		return MrJack_ResourceManager.Load<GameObject> (roundCardPrefabPath + pName);
	}

	public static GameObject GetRoleCardListPrefab (string pName)
	{
		return MrJack_ResourceManager.Load<GameObject> (roleCardListPrefabPath + pName);
	}

	public static GameObject GetEndGamePrefab (string pName)
	{
		return MrJack_ResourceManager.Load<GameObject> (endGamePrefabPath + pName);
	}

	public static GameObject GetPrefab (string pName)
	{
		return MrJack_ResourceManager.Load<GameObject> (prefabPath + pName);
	}

	/// <summary>
	/// 获取图片资源
	/// </summary>
	/// <returns>The image.</returns>
	/// <param name="name">Name.</param>
	public static Sprite GetImage (string name)
	{
		return MrJack_ResourceManager.Load<Sprite> (imagePath + name);
	}

	/// <summary>
	/// 获取角色卡图片资源
	/// </summary>
	/// <returns>The image.</returns>
	/// <param name="name">Name.</param>
	public static Sprite GetRoleImage (string name)
	{
		return MrJack_ResourceManager.Load<Sprite> (roleImagePath + name);
	}
}
