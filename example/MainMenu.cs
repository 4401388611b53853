// The main_menu scene, with the DataController object that the game keeps from scene to scene.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Holds the six difficulty names, in the order their buttons are made. Each button is named
	/// from its entry, for example "Difficulty_normal".
	/// </summary>
	static readonly string[] difficulties = { "lowest", "low", "normal", "high", "higher", "extreme" };

	static void MainMenu()
	{
		// DataObject runs before any menu object is created, so the filled Database and the
		// DataController exist first.
		DataObject();
		Transform canvas = Ui.Obj("Canvas").transform;
		Ui.Label("Title", canvas, "A text role-playing game");
		VersionDisplay version = Ui.Add<VersionDisplay>(Ui.Obj("VersionDisplay", canvas));
		version.textView = Ui.Label("VersionText", version.transform);
		Ui.Button<MenuPlayButton>("PlayButton", canvas, b => b.OnClick, b => b.buttonText = b.transform.GetChild(0).GetComponent<Text>());

		// Starts inactive. The same panel object goes to VersionDisplay and to every difficulty
		// button.
		GameObject panel = Ui.Panel("DifficultyChoicePanel", canvas, false);
		version.difficultyChoicePanel = panel;
		Ui.Add<EngineStandIn.Covering>(panel);
		Ui.Label("DifficultyQuestion", panel.transform, "Choose the difficulty of your adventure.");
		// In C# each foreach pass gets a fresh level variable, so each button's callback captures
		// its own difficulty name.
		foreach (string level in difficulties)
			Ui.Button<DifficultyChoiceButton>("Difficulty_" + level, panel.transform, b => b.OnClick, b => { b.difficultyLevel = level; b.difficultyChoicePanel = panel; });
		MenuExtras(canvas);
	}

	/// <summary>The DataController object: save data, settings, sounds and the Database with the world's lists.</summary>
	static void DataObject()
	{
		GameObject data = Ui.Obj("DataController", null, "DataController");
		Database database = Ui.Add<Database>(data);
		World.Fill(database);
		// Ui.Art fills only the public clip, font and sprite fields that are still null at this
		// point. The two clips assigned below replace whatever it placed in those fields.
		DataController dataCtrl = Ui.Art(Ui.Add<DataController>(data));
		// Three separate AudioSource components go on the same object, one each for sounds,
		// ambience and music.
		dataCtrl.SoundManager = Ui.Add<AudioSource>(data);
		dataCtrl.AmbienceManager = Ui.Add<AudioSource>(data);
		dataCtrl.MusicManager = Ui.Add<AudioSource>(data);
		dataCtrl.paperflipSound = new AudioClip("paperflip", 0.3f);
		dataCtrl.tearingpaperSound = new AudioClip("tearingpaper", 0.3f);
		dataCtrl.fonts = new[] { new Font("serif"), new Font("sans"), new Font("mono") };
	}
}
