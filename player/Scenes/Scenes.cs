/*
 * Registers every scene at start-up. RegisterAll calls each scene's Register method in turn. Each
 * is a partial method, so one whose body is never written compiles away along with its call.
 */
using UnityEngine;

namespace Player
{
	// The scene builders: each scene's file implements its Register method.
	public static partial class Scenes
	{
		public static void RegisterAll()
		{
			RegisterLogin();
			RegisterHall();
			RegisterSwitch();
			RegisterShop();
			RegisterCarcassonne();
			RegisterManila();
			RegisterStones();
			RegisterBricks();
			RegisterMrJack();
			RegisterDuel();
		}

		static partial void RegisterLogin();
		static partial void RegisterHall();
		static partial void RegisterSwitch();
		static partial void RegisterShop();
		static partial void RegisterCarcassonne();
		static partial void RegisterManila();
		static partial void RegisterStones();
		static partial void RegisterBricks();
		static partial void RegisterMrJack();
		static partial void RegisterDuel();
	}
}
