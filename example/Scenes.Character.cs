// The scenes beside game_mode: the character tab, the arcanum, bonding, the journal, the ending and the divination,
// and the tab buttons that lead to them.
using System;
using EngineStandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Both the registration and the Journal tab button use this one constant, so their scene names
	/// stay the same.
	/// </summary>
	const string JournalScene = "journal_mode";

	/// <summary>
	/// Registers six scenes. victory_screen and divination_screen share EndingScreen and differ
	/// only in the flag passed to it.
	/// </summary>
	static partial void RegisterCharacterScenes()
	{
		Engine.RegisterScene("character_mode", CharacterMode);
		Engine.RegisterScene("arcanum_mode", ArcanumMode);
		Engine.RegisterScene("bonding_mode", BondingMode);
		Engine.RegisterScene(JournalScene, JournalMode);
		Engine.RegisterScene("victory_screen", () => EndingScreen(true));
		Engine.RegisterScene("divination_screen", () => EndingScreen(false));
	}

	/// <summary>
	/// Called from GameMode with the game page as parent. It adds the Character and Journal tab
	/// buttons there.
	/// </summary>
	static partial void CharacterTabs(Transform page)
	{
		CharacterTab(page, "character_mode", "Character");
		CharacterTab(page, JournalScene, "Journal");
	}

	/// <summary>A tab button: its click loads the scene named in its TabController.</summary>
	static void CharacterTab(Transform parent, string scene, string label) =>
		Ui.Button<TabController>(label + "Tab", parent, t => t.ChangeTab, t => t.sceneName = scene, label);

	/// <summary>A close button, in the panel it closes.</summary>
	static void CharacterClose<T>(GameObject panel, Func<T, UnityAction> handler) where T : Component, new() =>
		Ui.Button(panel.name + "Close", panel.transform, handler, null, "Close");

	/// <summary>
	/// The controller object is a tagged root, and its content and prefabs hang off its fields.
	/// Each prefab is built from a parentless object and turned into a prefab by Engine.MakePrefab.
	/// </summary>
	static void CharacterMode()
	{
		CharacterTabController tab = Ui.Add<CharacterTabController>(Ui.Obj("CharacterTabController", null, "CharacterTabController"));
		tab.CharacterContent = Ui.Obj("CharacterContent", tab.transform);
		// Every prefab here carries the CharacterEntry tag, including the tab and respec buttons.
		tab.CharacterEntryPrefab = Ui.Prefab<CharacterEntryController>("CharacterEntry", c => c.OnHighlight, "CharacterEntry");
		// The category entry is built by hand because Ui.Prefab always makes a button, and this
		// entry is only a panel with a label and no click.
		GameObject category = Ui.Panel("EntryCategory", null, true, "CharacterEntry");
		Ui.Label("Text", category.transform);
		tab.EntryCategoryPrefab = Engine.MakePrefab(category).transform;
		tab.CategoryButtonPrefab = Ui.Prefab<CategoryButtonController>("CategoryButton", c => c.OnHighlight, "CharacterEntry");
		tab.TabButtonPrefab = Ui.Prefab<TabController>("TabButton", t => t.ChangeTab, "CharacterEntry");
		// buttonText is child 0, the label Text that Ui.Button creates before the script is added.
		tab.RespecButtonPrefab = Ui.Prefab<RespecController>("RespecButton", r => r.OnClick, "CharacterEntry",
			r => r.buttonText = r.transform.GetChild(0).GetComponent<Text>());

		// The details panel starts inactive. The short and long panels are its children, so they
		// hide and show with it.
		tab.DisplayDetailsPanel = Ui.Panel("DisplayDetailsPanel", tab.transform, false);
		tab.ShortDetailsPanel = Ui.Panel("ShortDetailsPanel", tab.DisplayDetailsPanel.transform);
		tab.ShortDetailsText = Ui.Label("ShortDetailsText", tab.ShortDetailsPanel.transform);
		tab.LongDetailsPanel = Ui.Panel("LongDetailsPanel", tab.DisplayDetailsPanel.transform);
		tab.LongDetailsText = Ui.Label("LongDetailsText", tab.LongDetailsPanel.transform);
		// The field keeps the GameObject rather than the script. Its label is then reached as
		// child 0.
		tab.UseButton = Ui.Button<UseItemButton>("UseButton", tab.DisplayDetailsPanel.transform, u => u.OnClick).gameObject;
		tab.UseButtonText = tab.UseButton.transform.GetChild(0).GetComponent<Text>();
		// The close button is placed inside the panel it closes and is named after it, here
		// DisplayDetailsPanelClose.
		CharacterClose<BackToCharacterButtonScript>(tab.DisplayDetailsPanel, b => b.OnClick);
		CharacterTab(tab.transform, "game_mode", "Back to the game");
	}

	/// <summary>
	/// Uses the same layout as the character tab. The back tab here returns to character_mode, not
	/// to game_mode.
	/// </summary>
	static void ArcanumMode()
	{
		ArcanumController arcanum = Ui.Add<ArcanumController>(Ui.Obj("ArcanumController", null, "ArcanumController"));
		arcanum.inspirationPointsPanel = Ui.Panel("InspirationPointsPanel", arcanum.transform);
		arcanum.inspirationPointsText = Ui.Label("InspirationPointsText", arcanum.inspirationPointsPanel.transform);
		arcanum.ArcanumContent = Ui.Obj("ArcanumContent", arcanum.transform);
		arcanum.ArcanumEntryPrefab = Ui.Prefab<LearnInspirationController>("ArcanumEntry", l => l.OnClick, "ArcanumEntry");
		// The out arguments write the five spell-panel objects straight into the controller's
		// fields.
		SpellPanel(arcanum.transform, out arcanum.DisplaySpellPanel, out arcanum.ShortSpellPanel, out arcanum.DisplaySpellNameText,
			out arcanum.LongSpellPanel, out arcanum.DisplaySpellText);
		CharacterClose<BackToArcanumButton>(arcanum.DisplaySpellPanel, b => b.OnClick);
		CharacterTab(arcanum.transform, "character_mode", "Back to the character");
	}

	/// <summary>
	/// Unlike ArcanumMode, no tab button back is added here.
	/// </summary>
	static void BondingMode()
	{
		BondingController bonding = Ui.Add<BondingController>(Ui.Obj("BondingController", null, "BondingController"));
		// The chained assignment makes BondingIntroductionPanel and inspirationPointsPanel the
		// same object.
		bonding.BondingIntroductionPanel = bonding.inspirationPointsPanel = Ui.Panel("InspirationPointsPanel", bonding.transform);
		bonding.inspirationPointsText = Ui.Label("InspirationPointsText", bonding.inspirationPointsPanel.transform);
		bonding.BondingContent = Ui.Obj("BondingContent", bonding.transform);
		bonding.BondingEntryPrefab = Ui.Prefab<BondMysteryController>("BondingEntry", b => b.OnClick, "BondingEntry",
			b => b.buttonText = b.transform.GetChild(0).GetComponent<Text>());
		// The click calls BondingController.StayVersatile directly, without a separate script on
		// the button.
		Ui.Button("StayVersatileButton", bonding.transform, "Stay versatile: bond with no Mystery this time", bonding.StayVersatile);
		SpellPanel(bonding.transform, out bonding.DisplaySpellPanel, out bonding.ShortSpellPanel, out bonding.DisplaySpellNameText,
			out bonding.LongSpellPanel, out bonding.DisplaySpellText);
		CharacterClose<BackToBondingButton>(bonding.DisplaySpellPanel, b => b.OnClick);
	}

	/// <summary>The panel that shows a spell: its name in the short panel, its text in the long one.</summary>
	static void SpellPanel(Transform parent, out GameObject display, out GameObject shortPanel, out Text nameText, out GameObject longPanel, out Text text)
	{
		// Created inactive. The short and long panels and both labels sit under it, so the whole
		// spell display shows or hides together.
		display = Ui.Panel("DisplaySpellPanel", parent, false);
		shortPanel = Ui.Panel("ShortSpellPanel", display.transform);
		nameText = Ui.Label("DisplaySpellNameText", shortPanel.transform);
		longPanel = Ui.Panel("LongSpellPanel", display.transform);
		text = Ui.Label("DisplaySpellText", longPanel.transform);
	}

	static void JournalMode()
	{
		JournalController journal = Ui.Add<JournalController>(Ui.Obj("JournalController", null, "JournalController"));
		journal.JournalContent = Ui.Obj("JournalContent", journal.transform);
		// Passing a null tag leaves the prefab untagged, because Ui.Obj sets a tag only when one
		// is given.
		journal.JournalEntryPrefab = Ui.Prefab<JournalEntryController>("JournalEntry", j => j.OnHighlight, null);
		journal.DisplayEntryPanel = Ui.Panel("DisplayEntryPanel", journal.transform, false);
		journal.EntryNameText = Ui.Label("EntryNameText", journal.DisplayEntryPanel.transform);
		journal.EntryDescriptionText = Ui.Label("EntryDescriptionText", journal.DisplayEntryPanel.transform);
		CharacterClose<BackToJournalButtonScript>(journal.DisplayEntryPanel, b => b.OnClick);
		CharacterTab(journal.transform, "game_mode", "Back to the game");
	}

	/// <summary>victory_screen (the epilogue, which saves) or divination_screen, with the way back to the game.</summary>
	static void EndingScreen(bool ending)
	{
		// Builds a minimal scene page (Canvas, Content, ScenePanel, SceneText) whose parts are
		// handed to VictoryText.
		Transform canvas = Ui.Obj("Canvas").transform;
		GameObject content = Ui.Obj("Content", canvas);
		GameObject panel = Ui.Panel("ScenePanel", content.transform);
		Text text = Ui.Label("SceneText", panel.transform);
		// VictoryText is added to the SceneText label's own object. Ui.Add runs this callback
		// right after AddComponent, so every field is set before Add returns.
		Ui.Add<VictoryText>(text.gameObject, v =>
		{
			// The flag is true for victory_screen and false for divination_screen, as bound in
			// RegisterCharacterScenes.
			v.ending = ending;
			v.content = content;
			v.scenePanel = panel;
			v.sceneText = text;
			v.storyStarted = "It began at an old mill, with a creaking wheel and a restless mind.";
			v.thugKilled = "The roads grew safer while you walked them.";
			v.playerNobody = "The chronicles keep no title for you, only your deeds.";
			v.historiciansRefer = "The chronicles name you:";
			v.lastWords = "So ends your tale. The wind on the tower still knows your name.";
			v.futureMolding = "The tablet's signs settle for a moment: the story is not yet written, and your choices will shape it.";
		});
		// The return button is the same for both endings, and its click goes to
		// GameEndingController.OnClick.
		Ui.Button<GameEndingController>("ReturnButton", canvas, g => g.OnClick, null, "Return to the game");
	}
}
