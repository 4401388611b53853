// The scenes the scripts load by name; each builder creates what the editor saved in that scene.
using EngineStandIn;

public static partial class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene("main_menu", MainMenu);
		Engine.RegisterScene("game_mode", GameMode);
	}
}
