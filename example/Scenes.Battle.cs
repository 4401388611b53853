// The scenes a battle leads to: death_screen, with the way back to the last save or to the menu.
using EngineStandIn;
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterBattleScenes() => Engine.RegisterScene("death_screen", DeathScreen);

	static void DeathScreen()
	{
		Transform canvas = Ui.Obj("Canvas").transform;
		Ui.Add<DeathText>(Ui.Label("DeathText", canvas).gameObject, d =>
		{
			d.voiceLines = new[] { "\"Is that all you had?\" a voice whispers from the dark." };
			d.deathLines = new[] { "Your sight fades and the cold takes you." };
		});
		Ui.Button<LoadLastSave>("LoadLastSave", canvas, b => b.OnClick, null, "Load the last save");
		Ui.Button<TabController>("MainMenuButton", canvas, t => t.ChangeTab, t => t.sceneName = "main_menu", "Back to the menu");
	}
}
