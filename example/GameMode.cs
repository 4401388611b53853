// The game_mode scene: the world's hubs, the battle tab and the game page with its prefabs.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Builds game_mode from the top down. World.Hubs gets a new root object named World, and
	/// BattleObject then builds the battle controller as a separate root. Only after that is the
	/// tagged GameController object made, and every panel, label and button of the page is stored
	/// straight into one of the controller's fields.
	/// </summary>
	static void GameMode()
	{
		World.Hubs(Ui.Obj("World").transform);
		BattleObject();
		// Ui.Obj applies the GameController tag because the tag argument is not null. The object's
		// transform then serves as the parent of the whole page.
		GameObject go = Ui.Obj("GameController", null, "GameController");
		GameController game = Ui.Add<GameController>(go);
		Transform page = go.transform;

		game.locationPanel = Ui.Panel("LocationPanel", page);
		game.locationText = Ui.Label("LocationText", game.locationPanel.transform);
		game.HPPanel = Ui.Panel("HPPanel", page);
		game.HPText = Ui.Label("HPText", game.HPPanel.transform);
		game.WPPanel = Ui.Panel("WPPanel", page);
		game.WPText = Ui.Label("WPText", game.WPPanel.transform);
		// A click calls TabController.ChangeTab, whose sceneName is set to main_menu through the
		// setup callback before the listener is added.
		game.menuButton = Ui.Button<TabController>("MenuButton", page, t => t.ChangeTab, t => t.sceneName = "main_menu", "Menu").GetComponent<Button>();

		// Content holds the scene and action panels. The scrollbar is a sibling of Content inside
		// GameTabPanel, not a child of it.
		game.GameTabPanel = Ui.Panel("GameTabPanel", page);
		game.content = Ui.Obj("Content", game.GameTabPanel.transform);
		game.scenePanel = Ui.Panel("ScenePanel", game.content.transform);
		Ui.Add<TextBGController>(game.scenePanel);
		game.sceneText = Ui.Label("SceneText", game.scenePanel.transform);
		game.actionPanel = Ui.Panel("ActionPanel", game.content.transform);
		Ui.Add<TextBGController>(game.actionPanel);
		game.actionText = Ui.Label("ActionText", game.actionPanel.transform);
		game.verticalScrollbar = Ui.Add<Scrollbar>(Ui.Obj("Scrollbar", game.GameTabPanel.transform));

		// The treasure tab is created active, since Ui.Panel defaults to true, and it carries a
		// Covering component.
		game.TreasureChestTab = Ui.Panel("TreasureChestTab", page);
		Ui.Add<EngineStandIn.Covering>(game.TreasureChestTab);
		game.TreasureTitle = Ui.Label("TreasureTitle", Ui.Panel("TitlePanel", game.TreasureChestTab.transform).transform);
		game.TreasureText = Ui.Label("TreasureText", Ui.Panel("TextPanel", game.TreasureChestTab.transform).transform);
		// Both treasure buttons start with empty labels. Their clicks go straight to
		// GameController's own handler methods, so no extra script is added.
		game.TreasureButtonA = Ui.Button("TreasureButtonA", game.TreasureChestTab.transform, "", game.ParseTreasureButtonA);
		game.TreasureButtonB = Ui.Button("TreasureButtonB", game.TreasureChestTab.transform, "", game.ParseTreasureButtonB);

		// The saved panel starts inactive. The Image read back below is the one Ui.Panel added to
		// it.
		game.justSavedPanel = Ui.Panel("JustSavedPanel", page, false);
		game.justSavedImage = game.justSavedPanel.GetComponent<Image>();
		game.justSavedText = Ui.Label("JustSavedText", game.justSavedPanel.transform, "Your progress has been saved.");
		game.flashPanel = Ui.Panel("FlashPanel", page, false);

		// Both prefabs carry the ActionButton tag. Child 0 is the Text label that Ui.Button
		// creates first. DialogueButton's setup sets only the text view, not a button field.
		game.ActionButton = Ui.Prefab<ActionButtonController>("ActionButton", c => c.ParseButton, "ActionButton",
			c => { c.buttonTextView = c.transform.GetChild(0).GetComponent<Text>(); c.button = c.GetComponent<Button>(); });
		game.DialogueButton = Ui.Prefab<DialogueButtonController>("DialogueButton", c => c.ParseButton, "ActionButton",
			c => c.buttonTextView = c.transform.GetChild(0).GetComponent<Text>());
		// HubJobPage writes TreasureTitle.text, so it has to run after the treasure tab is built.
		// CharacterTabs then adds the Character and Journal tab buttons to the page.
		HubJobPage(game);
		CharacterTabs(page);
	}
}
