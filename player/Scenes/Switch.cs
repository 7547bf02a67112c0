using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	// Scene "Switch": the loading screen between the hall and a game. SwitchScene loads SwitchScene.nextSceneName;
	// Main Camera holds SwitchCanvasController (progress, return to the hall when the game is cancelled).
	public static partial class Scenes
	{
		static partial void RegisterSwitch()
		{
			EngineHost.RegisterScene("Switch", BuildSwitch);
		}

		static void BuildSwitch()
		{
			GameObject camera = Build.Go("Main Camera");
			Build.Add<Camera>(camera);
			SwitchCanvasController controller = Build.Add<SwitchCanvasController>(camera);

			GameObject canvas = CoreCanvas();
			CoreText(canvas, "Tip", "正在进入游戏...");
			Build.Set(controller, "textProgress", CoreText(canvas, "Progress", "0%"));

			Build.Add<SwitchScene>(Build.Go("SwitchScene"));
		}
	}
}
