// The scenes the scripts load by name; each builder creates what the editor saved in that scene.
using EngineStandIn;
using UnityEngine;

public static partial class Scenes
{
	// Each part of the game registers its own scenes and adds its objects to the shared ones in a file of its own.
	static partial void RegisterBattleScenes();
	static partial void RegisterCharacterScenes();
	static partial void RegisterMenuScenes();
	static partial void HubJobPage(GameController game);
	static partial void CharacterTabs(Transform page);
	static partial void MenuExtras(Transform canvas);

	public static void Register()
	{
		Engine.RegisterScene("main_menu", MainMenu);
		Engine.RegisterScene("game_mode", GameMode);
		RegisterBattleScenes();
		RegisterCharacterScenes();
		RegisterMenuScenes();
	}
}
