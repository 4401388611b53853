// The menu part: main_menu's buttons and panels, the two letters, settings_menu, premium_menu and trial_end.
using System;
using EngineStandIn;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// The letters chain together. 1st_letter passes 2nd_letter as its next scene, while 2nd_letter
	/// passes null and so gets only the button that puts the letter away.
	/// </summary>
	static partial void RegisterMenuScenes()
	{
		Engine.RegisterScene("1st_letter", () => Letter("Dear apprentice,\n\nThe old mill by the stream is yours now. " +
			"The wheel creaks, but it still turns. Look after it.\n\nYour teacher", "2nd_letter"));
		Engine.RegisterScene("2nd_letter", () => Letter("Apprentice,\n\nOne more thing: the guild hall pays for honest errands, " +
			"and the shrine among the old stones is a good place to think.\n\nYour teacher", null));
		// The settings, premium and trial-end scenes are registered as plain builders with no
		// arguments.
		Engine.RegisterScene("settings_menu", SettingsMenu);
		Engine.RegisterScene("premium_menu", PremiumMenu);
		Engine.RegisterScene("trial_end", TrialEnd);
	}

	/// <summary>
	/// MainMenu calls this last, with its canvas, so these buttons come after the difficulty panel.
	/// </summary>
	static partial void MenuExtras(Transform canvas)
	{
		// ChangelogButton.OnClick is wired to the click. The panel it refers to is created
		// inactive right after, as a sibling on the canvas.
		ChangelogButton changelog = Ui.Button<ChangelogButton>("ChangelogButton", canvas, c => c.OnClick, null, "What's new");
		changelog.ChangelogPanel = Ui.Panel("ChangelogPanel", canvas, false);
		changelog.advertisementTitleText = Ui.Label("AdvertisementTitle", changelog.ChangelogPanel.transform);
		changelog.changelogText = Ui.Label("ChangelogText", changelog.ChangelogPanel.transform);
		// The changelog text lives in a field, while ChangelogText starts empty.
		changelog.changelog = "What's new: letters, settings and a store in the menu.";
		SceneButton("LettersButton", canvas, "1st_letter", "Read the letters");
		SceneButton("SettingsButton", canvas, "settings_menu", "Settings");
		SceneButton("PremiumButton", canvas, "premium_menu", "Premium store");
		Ui.Button<MoreFromThisDevButton>("MoreFromThisDevButton", canvas, b => b.OnClick, null, "More from this developer");
		Ui.Button<RateThisGameButton>("RateThisGameButton", canvas, b => b.OnClick, null, "Rate this game");
		Ui.Button<SubscribeEmailButton>("SubscribeEmailButton", canvas, b => b.OnClick, null, "Subscribe to news");
		Ui.Button<QuitButton>("QuitButton", canvas, b => b.OnClick, null, "Quit");
		// The flash panel starts inactive and is a sibling of its controller, not a child of it.
		FlashPanelController flash = Ui.Add<FlashPanelController>(Ui.Obj("FlashPanelController", canvas));
		flash.flashPanel = Ui.Panel("FlashPanel", canvas, false);
		Ui.Label("FlashText", flash.flashPanel.transform, "* flash *");
	}

	/// <summary>
	/// Returns the MenuGenericButton script. Callers that need the object, such as Letter, take its
	/// gameObject.
	/// </summary>
	static MenuGenericButton SceneButton(string name, Transform parent, string scene, string label) =>
		Ui.Button<MenuGenericButton>(name, parent, b => b.OnClick, b => b.sceneName = scene, label);

	/// <summary>A letter; its buttons appear after a moment on the first reading (AppearAfter comes first, so it sees the letter unread).</summary>
	static void Letter(string text, string next)
	{
		Transform canvas = Ui.Obj("Canvas").transform;
		// Gives the hidden buttons a half-second delay.
		AppearAfter appear = Ui.Add<AppearAfter>(Ui.Obj("AppearAfter", canvas), a => a.timer = 0.5f);
		LetterController letter = Ui.Add<LetterController>(Ui.Obj("LetterController", canvas));
		letter.content = Ui.Obj("Content", canvas);
		letter.scenePanel = Ui.Panel("ScenePanel", letter.content.transform);
		letter.sceneText = Ui.Label("SceneText", letter.scenePanel.transform, text);
		// The away button is made in both cases. What changes is which field of AppearAfter holds
		// it.
		GameObject away = SceneButton("AwayButton", canvas, "main_menu", "Put the letter away").gameObject;
		// For the last letter the away button is the only hidden object. Otherwise the Next button
		// takes the first slot and the away button the second, so both wait for the timer.
		if (next == null)
			appear.hiddenGameObject = away;
		else
		{
			appear.hiddenGameObject = SceneButton("NextButton", canvas, next, "Read the second letter").gameObject;
			appear.hiddenGameObject2 = away;
		}
	}

	static void SettingsMenu()
	{
		Transform canvas = Ui.Obj("Canvas").transform;
		Ui.Label("Title", canvas, "Settings");
		// SliderController sits on the same object as the Scrollbar it presumably drives.
		Ui.Add<SliderController>(Ui.Add<Scrollbar>(Ui.Obj("Scrollbar", canvas)).gameObject);
		// PageSwitchButton gets its SecondPageSettings reference further down, once that panel
		// exists.
		SettingsPageSwitchButton pages = Ui.Button<SettingsPageSwitchButton>("PageSwitchButton", canvas, b => b.OnClick);
		SceneButton("BackButton", canvas, "main_menu", "Back to the menu");

		Setting("difficulty", canvas);
		// Produces two Setting_recentInspirationsLimit buttons with values -1 and +1 that share
		// one value label.
		Steps("recentInspirationsLimit", canvas, "-1", "+1", 1, (s, t) => s.recentInspirationsLimitText = t);
		Setting("removeWaiting", canvas);
		Setting("clear", canvas, "Clear progress and start over");
		Setting("newGamePlus", canvas);
		Setting("hard_reset", canvas, "Hard reset: delete the save");

		// The second page starts inactive. The settings after this are parented to it, so they
		// show only with that page.
		GameObject page2 = pages.SecondPageSettings = Ui.Panel("SecondPageSettings", canvas, false);

		// The sample label is a child of page2 itself, not of the font button.
		Setting("font", page2.transform, "Change the font", 0, s => s.sampleText = Ui.Label("SampleText", page2.transform, "A sample of the chosen font."));
		Setting("switchFlash", page2.transform);
		Steps("flashDuration", page2.transform, "-0.1s", "+0.1s", 0.1f, (s, t) => s.flashDurationText = t);
		// Each volume gets its own pair of buttons with empty labels and steps of -0.1 and +0.1.
		// Each pair stores its own value Text in volumeText.
		foreach (string volume in new[] { "soundsVolume", "musicVolume", "ambienceVolume" })
			Steps(volume, page2.transform, "", "", 0.1f, (s, t) => s.volumeText = t);
		// MuteSoundsText becomes child 1 of the button, after the label at child 0, because the
		// extra setup runs after the button is fully built.
		Setting("muteSounds", page2.transform, "Sounds:", 0, s => s.muteSoundsText = Ui.Label("MuteSoundsText", s.transform));
		Setting("premiumButtonColors", page2.transform, "Supporter button colours");
	}

	/// <summary>
	/// The object name is "Setting_" plus the setting name, so both buttons from Steps share one
	/// name. With the defaults, the label is empty and the value is 0.
	/// </summary>
	static SwitchSettingsButton Setting(string setting, Transform parent, string text = "", float value = 0, Action<SwitchSettingsButton> set = null) =>
		Ui.Button<SwitchSettingsButton>("Setting_" + setting, parent, s => s.OnClick, s =>
		{
			s.setting = setting;
			s.settingText = text;
			s.value = value;
			// Child 0 is the label Text that Ui.Button created before this callback ran.
			s.buttonText = s.transform.GetChild(0).GetComponent<Text>();
			// The caller's extra setup runs last, so it sees setting, settingText, value and
			// buttonText already filled.
			set?.Invoke(s);
		});

	/// <summary>A setting changed in steps down and up; the first button also shows the value.</summary>
	static void Steps(string setting, Transform parent, string down, string up, float step, Action<SwitchSettingsButton, Text> shows)
	{
		// The down button carries the negated step, for example -0.1 when step is 0.1, and the up
		// button carries +0.1.
		SwitchSettingsButton first = Setting(setting, parent, down, -step);
		// The value label is placed under the first button as its child 1, after the button's own
		// label.
		Text value = Ui.Label(setting + "Text", first.transform);
		// Both buttons receive the same Text, so either button can refresh the one displayed
		// value.
		shows(first, value);
		shows(Setting(setting, parent, up, step), value);
	}

	static void PremiumMenu()
	{
		Transform canvas = Ui.Obj("Canvas").transform;
		Ui.Label("Title", canvas, "Premium store");
		// All of the controller's texts are set through the Add callback, and TierText is placed
		// under the controller's own object.
		Ui.Add<PremiumButtonController>(Ui.Obj("PremiumButtonController", canvas), p =>
		{
			p.textView = Ui.Label("TierText", p.transform);
			p.unlockFull = "Unlock the full game to go on after the trial.";
			p.expansionAvailable = "Two expansions are available.";
			p.mightySupporter = "Become a supporter of the game.";
			p.arcaneSupporter = "Become a great supporter of the game.";
			p.thankYou = "Thank you for all your support!";
		});
		Ui.Add<FreeTrialText>(Ui.Obj("FreeTrialText", canvas), f =>
			f.textView = Ui.Label("FreeTrialLabel", f.transform, "This is the free trial: it lasts until you have built a reputation with the guild."));

		// The unlock and great-supporter text panels start inactive, while the supporter text
		// panel starts active.
		GameObject unlockText = TextPanel("UnlockFullTextPanel", canvas, "The full game: every place beyond the trial.", false);
		ShopButtonController unlock = Shop("UnlockFull", canvas, "Unlock the full game");
		GameObject firstDetails = Details("ForsakenArts", canvas, "First expansion").gameObject;
		GameObject secondDetails = Details("MysticPatterns", canvas, "Second expansion").gameObject;
		GameObject mightyText = TextPanel("MightySupporterTextPanel", canvas, "Supporters get their own button colours.", true);
		ShopButtonController mighty = Shop("MightySupporter", canvas, "Become a supporter");
		GameObject arcaneText = TextPanel("ArcaneSupporterTextPanel", canvas, "Great supporters meditate more potently.", false);
		ShopButtonController arcane = Shop("ArcaneSupporter", canvas, "Become a great supporter");
		// The great-supporter button is built like the others and then deactivated.
		arcane.gameObject.SetActive(false);
		// Nothing keeps a reference to the RemoveWaiting button. It relies only on its purchase
		// name.
		Shop("RemoveWaiting", canvas, "Remove the waiting times");
		// The unlock controller holds its own object, both expansion detail buttons and the
		// supporter button and panel.
		unlock.unlockFullButton = unlock.gameObject;
		unlock.unlockFullTextPanel = unlockText;
		unlock.forsakenArtsButton = firstDetails;
		unlock.mysticPatternsButton = secondDetails;
		// The unlock and supporter controllers both point at the supporter button and panel. Only
		// the supporter controller holds the great-supporter ones.
		unlock.mightySupporterButton = mighty.mightySupporterButton = mighty.gameObject;
		unlock.mightySupporterTextPanel = mighty.mightySupporterTextPanel = mightyText;
		mighty.arcaneSupporterButton = arcane.gameObject;
		mighty.arcaneSupporterTextPanel = arcaneText;

		// The store controller is tagged and owns the two expansion panels, which are parented
		// under it.
		PremiumStoreController store = Ui.Add<PremiumStoreController>(Ui.Obj("PremiumStoreController", canvas, "PremiumStoreController"));
		store.ForsakenArtsPanel = DetailPanel("ForsakenArts", store.transform, "The first expansion: new mysteries to bond with.", "Buy the first expansion");
		store.MysticPatternsPanel = DetailPanel("MysticPatterns", store.transform, "The second expansion: new patterns of magic.", "Buy the second expansion");
		SceneButton("BackButton", canvas, "main_menu", "Back to the menu");
	}

	static GameObject TextPanel(string name, Transform parent, string text, bool active)
	{
		// The panel's visibility is set at creation from the active flag, and its text goes on a
		// child label named Text.
		GameObject panel = Ui.Panel(name, parent, active);
		Ui.Label("Text", panel.transform, text);
		return panel;
	}

	/// <summary>A purchase button: its click asks the billing stand-in, and a paid answer updates the button.</summary>
	static ShopButtonController Shop(string purchase, Transform parent, string text) =>
		Ui.Button<ShopButtonController>(purchase + "Button", parent, s => () => { if (Billing.Purchase(s.purchase)) s.CheckPurchase(); }, s =>
		{
			// purchase keys both the billing request and CheckPurchase. standardText keeps the
			// label text for the controller.
			s.purchase = purchase;
			s.standardText = text;
			s.button = s.GetComponent<Button>();
			// bText is child 0, the label that Ui.Button creates before the script.
			s.bText = s.transform.GetChild(0).GetComponent<Text>();
		});

	/// <summary>
	/// The object is named from the IAP name, for example ForsakenArtsDetails. An empty name gives
	/// just Details.
	/// </summary>
	static SwitchDetailsIAP Details(string iap, Transform parent, string label) =>
		Ui.Button<SwitchDetailsIAP>(iap + "Details", parent, d => d.OnClick, d => { d.IAP = iap; d.label = label; });

	static GameObject DetailPanel(string iap, Transform parent, string text, string buy)
	{
		// Produces an inactive panel such as ForsakenArtsPanel, with its own Shop button,
		// ForsakenArtsButton, inside it.
		GameObject panel = TextPanel(iap + "Panel", parent, text, false);
		Shop(iap, panel.transform, buy);
		// The close button is a Details button with an empty IAP name and the label Close.
		Details("", panel.transform, "Close");
		return panel;
	}

	/// <summary>
	/// The trial-end scene offers only two ways out: to premium_menu or back to main_menu.
	/// </summary>
	static void TrialEnd()
	{
		Transform canvas = Ui.Obj("Canvas").transform;
		Ui.Label("TrialEndText", canvas, "Your free trial ends here. Unlock the full game to go on with your adventure.");
		SceneButton("PremiumButton", canvas, "premium_menu", "Premium store");
		SceneButton("MenuButton", canvas, "main_menu", "Back to the menu");
	}
}
