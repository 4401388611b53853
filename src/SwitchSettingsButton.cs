/*
 * Drives one settings-menu button whose behaviour is chosen by the `setting` string. Awake fetches
 * the DataController and Database from the object tagged "DataController", Start builds the label
 * from current DataController values, and OnClick changes the matching value. Most options need
 * two clicks: the first sets `confirm` and starts a 1.5 s countdown that Update shows as "Are you
 * sure?", and a second click before it runs out applies the change. Volume, flash-duration and
 * inspiration-limit steps apply on a single click. Confirm then plays the sound, saves the
 * settings, clears the flag and puts the label back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SwitchSettingsButton : MonoBehaviour {

	public DataController dataCtrl;
	public Database database;

	/// <summary>
	/// Picks the branch in Start and OnClick; a string that matches no case makes clicks do nothing
	/// and leaves the label as set in the inspector.
	/// </summary>
	public string setting;

	[TextArea(1,2)]
	public string settingText;
	/// <summary>
	/// Signed step that the volume, flash-duration and inspiration-limit branches add on each
	/// click, so its sign picks the direction.
	/// </summary>
	public float value;

	/// <summary>
	/// Only the text fields that the chosen `setting` uses need to be assigned; the others are
	/// never read for that button.
	/// </summary>
	public Text buttonText;
	public Text sampleText;
	public Text muteSoundsText;
	public Text volumeText;
	public Text flashDurationText;
	public Text recentInspirationsLimitText;

	public Button button;

	/// <summary>
	/// True between the first and second click; Update counts `confirmTimer` down and cancels the
	/// pending action when it reaches zero.
	/// </summary>
	public bool confirm;
	public float confirmTimer;

	public void Awake() {
		button = GetComponent<Button>();
		FindDataController ();
		database = GameObject.FindGameObjectWithTag ("DataController").GetComponent<Database> ();
	}

	void Start()
	{
		// Applies to every settings button when both flags are set; the premiumButtonColors button
		// then replaces these colours through UpdatePremiumButtonColors.
		if (dataCtrl.premium_MightySupporter && dataCtrl.premiumButtonColors)
			GetComponent<Button> ().colors = database.greyblueColors;

		// The else belongs to the inner if: non-supporters get the button hidden, supporters get
		// its colours refreshed.
		if (setting == "premiumButtonColors")
			if (!dataCtrl.premium_MightySupporter)
				this.gameObject.SetActive (false);
			else
				UpdatePremiumButtonColors ();

		if (setting == "removeWaiting") {

			// Hiding does not return early, so the label text is still prepared for a later
			// activation.
			if (!dataCtrl.premium_RemoveWaiting)
				this.gameObject.SetActive (false);
			if (dataCtrl.removeWaiting)
				settingText = "Waiting times:\nDisabled!";
			else
				settingText = "Waiting times:\nEnabled!";

		}

		if (setting == "newGamePlus") {
			// Stays disabled unless the "Mature decision" quest entry exists with a value of at
			// least 1.
			button.interactable = false;

			settingText = "New Game Plus and +1 Iteration:\nUnlock this option by finishing the main storyline\n(keep your level and get a chance to respec)\n(Enemies will have doubled health, +15% higher attack speed and give twice as much experience) (Gold earned: 150%)";
			if (dataCtrl.newGamePlus == true)
				settingText = "New Game Plus in progress:\n(Enemies have doubled health, +15% higher attack speed and give twice as much experience) (Gold earned: 150%)";

			if (dataCtrl.PlayerQuests.ContainsKey ("Mature decision") && dataCtrl.PlayerQuests ["Mature decision"] >= 1) {
				settingText = "Start New Game Plus for +1 Iteration:\n(keep your level and get a chance to respec)\n(Enemies will have doubled health, +15% higher attack speed and give twice as much experience) (Gold earned: 150%)";

				if (dataCtrl.newGamePlus == true)
					settingText = "Restart New Game Plus for +1 Iteration:\n(keep your level and get a chance to respec)\n(Enemies will not get any stronger) (Gold earned: 150%)";
				
				button.interactable = true;
			}

		}

		if (setting == "font")
			dataCtrl.UpdateFont (sampleText);
		
		if (setting == "switchFlash")
			settingText = dataCtrl.flashDisabled == false ? "The brief flash after every action:\nEnabled" : "The brief flash after every action:\nDisabled";
		
		if (setting == "difficulty") {

			// Writes the default back into DataController, so later difficulty cycling starts from
			// "normal".
			if (dataCtrl.gameDifficulty == string.Empty || dataCtrl.gameDifficulty == null) 
				dataCtrl.gameDifficulty = "normal";
			
			settingText = "Current difficulty level:\n" + dataCtrl.GetDifficultyText (dataCtrl.gameDifficulty);

		}

		if (setting == "recentInspirationsLimit")
			recentInspirationsLimitText.text = dataCtrl.recentInspirationsLimit > 0 ? "List of recently cast inspirations:\nLimited to " + dataCtrl.recentInspirationsLimit : "List of recently cast inspirations:\nDisabled!";
		
		if (setting == "muteSounds")
			muteSoundsText.text = dataCtrl.muteSounds == false ? "On!" : "Off!";

		if (setting == "soundsVolume") {
			volumeText.text = dataCtrl.soundsVolumeSetting > 0 ? "sounds volume:\n" + (dataCtrl.soundsVolumeSetting * 100).ToString ("F0") + "%" : "Sounds:\nmuted";
			// Step buttons show their own step as the label, e.g. value -0.1 gives "-10%" and 0.1
			// gives "+10%"; a zero step keeps the inspector text.
			settingText = value < 0 ? "" + value * 100 + "%": value > 0 ? "+"+ value * 100 + "%" : settingText;
		}

		if (setting == "musicVolume") {
			volumeText.text = dataCtrl.musicVolumeSetting > 0 ? "Music volume:\n" + (dataCtrl.musicVolumeSetting * 100).ToString ("F0") + "%" : "Music:\nmuted";
			settingText = value < 0 ? "" + value * 100 + "%": value > 0 ? "+"+ value * 100 + "%" : settingText;
		}

		if (setting == "ambienceVolume") {
			volumeText.text = dataCtrl.ambienceVolumeSetting > 0 ? "Ambience volume:\n" + (dataCtrl.ambienceVolumeSetting * 100).ToString ("F0") + "%" : "Ambience:\nmuted";
			settingText = value < 0 ? "" + value * 100 + "%": value > 0 ? "+" +value * 100 + "%" : settingText;
		}
			


		if (setting == "flashDuration")
			flashDurationText.text = dataCtrl.flashDuration > 0 ? "The brief flash after every action:\n" + dataCtrl.flashDuration.ToString ("F1") + "s" : "The brief flash after every action:\nDisabled";



		// Runs after every branch, so it shows whatever settingText the matching branch produced.
		buttonText.text = settingText;
	}

	/// <summary>
	/// Premium colours when the flag is on, otherwise the standard action colours with white text.
	/// </summary>
	public void UpdatePremiumButtonColors() {
		if (dataCtrl.premiumButtonColors) {
			button.colors = database.premiumColors;
			buttonText.color = database.premiumColor;
		} else {
			button.colors = database.actionColors;
			buttonText.color = database.white;
		}
	}

	void Update()
	{
		if (confirm == true) 
		{
			// Redrawn every frame while waiting, e.g. "[1.50s]" counting down to "[0.00s]".
			buttonText.text = "Are you sure? Confirm!\n[" + confirmTimer.ToString("F2") + "s]";
			confirmTimer -=  Time.deltaTime;
			if (confirmTimer <= 0) 
			{
				// Timeout resets the countdown and restores the label without applying anything.
				confirmTimer = 1.5f;
				confirm = false;
				buttonText.text = settingText;
			}
		}
	}



	public void UpdateSampleText() {
		dataCtrl.UpdateFont (sampleText);
	}

	public void OnClick () 
	{
		switch (setting) {
		case "clear":
			if (confirm == true)
			{
				dataCtrl.Clear ();
				// Confirm runs before the scene load so the sound starts and the settings are
				// saved first.
				Confirm ();
				dataCtrl.gameSaved = false;
				SceneManager.LoadScene ("main_menu");
			}
			else
			{
				confirmTimer = 1.5f;
				confirm = true;
			}
			break;
		case "newGamePlus":
			if (confirm == true)
			{
				dataCtrl.StartNewGamePlus ();
				Confirm ();
				SceneManager.LoadScene ("main_menu");
			}
			else
			{
				confirmTimer = 1.5f;
				confirm = true;
			}
			break;
		case "hard_reset":
			if (confirm == true)
			{
				dataCtrl.HardReset();
				Confirm ();
				SceneManager.LoadScene ("main_menu");
			}
			else
			{
				confirmTimer = 1.5f;
				confirm = true;
			}
			break;
		case "font":
			if (confirm == true)
			{
				// Cycles through the font array, e.g. with 3 fonts index 2 wraps to 0.
				if (dataCtrl.currentFont + 1 < dataCtrl.fonts.Length)
					dataCtrl.currentFont += 1;
				else
					dataCtrl.currentFont = 0;
				UpdateSampleText ();
				Confirm ();
			}
			else
			{
				confirmTimer = 1.5f;
				confirm = true;
			}
			break;
		case "recentInspirationsLimit":
		
			// Clamps the limit to 0–12: 11 with step 3 gives 14, stored as 12; 1 with step -2
			// gives -1, stored as 0. The cast drops any fraction of the step.
			dataCtrl.recentInspirationsLimit = (int)(dataCtrl.recentInspirationsLimit+value >=0 ? dataCtrl.recentInspirationsLimit+value <= 12 ? dataCtrl.recentInspirationsLimit+value : 12 : 0);
			recentInspirationsLimitText.text = dataCtrl.recentInspirationsLimit > 0 ? "List of recently cast inspirations:\nLimited to "+dataCtrl.recentInspirationsLimit : "List of recently cast inspirations:\nOff!";
			dataCtrl.UpdateRecentInspirationsLimit();
			Confirm ();

			break;
		case "switchFlash":
			if (confirm == true)
			{
				dataCtrl.flashDisabled = dataCtrl.flashDisabled == true ? false : true;
				settingText = dataCtrl.flashDisabled == false ? "The brief flash after every action:\nEnabled" : "The brief flash after every action:\nDisabled";
				Confirm ();
			}
			else
			{
				confirmTimer = 1.5f;
				confirm = true;
			}
			break;
		case "flashDuration":
			
			// Wraps at the ends: increasing from 1 s or more switches the flash off (0),
			// decreasing from 0 jumps to 1 s; any other case is clamped by ControlMinMax.
			if (dataCtrl.flashDuration >= 1f && value > 0)
				dataCtrl.flashDuration = 0;
			else if (dataCtrl.flashDuration <= 0 && value < 0)
					dataCtrl.flashDuration = 1f;
				else
					dataCtrl.flashDuration = ControlMinMax (dataCtrl.flashDuration, value);
			
				flashDurationText.text = dataCtrl.flashDuration > 0 ? "The brief flash after every action:\n" + dataCtrl.flashDuration.ToString ("F1") + "s" : "The brief flash after every action:\nDisabled";
				Confirm ();
			break;

		case "soundsVolume":
			// The three volume cases share one pattern: clamp with ControlMinMax, redraw the
			// percentage, then have DataController reapply that channel.
			dataCtrl.soundsVolumeSetting = ControlMinMax (dataCtrl.soundsVolumeSetting, value);
			volumeText.text = dataCtrl.soundsVolumeSetting > 0 ? "Sounds volume:\n" + (dataCtrl.soundsVolumeSetting*100).ToString ("F0") + "%" : "Sounds:\nmuted";
			dataCtrl.RefreshVolume ("sounds");
			Confirm ();
			break;

		case "musicVolume":
			dataCtrl.musicVolumeSetting = ControlMinMax (dataCtrl.musicVolumeSetting, value);
			volumeText.text = dataCtrl.musicVolumeSetting > 0 ? "Music volume:\n" + (dataCtrl.musicVolumeSetting*100).ToString ("F0") + "%" : "Music:\nmuted";
			dataCtrl.RefreshVolume ("music"); 
			Confirm ();
			break;
		case "ambienceVolume":
			dataCtrl.ambienceVolumeSetting = ControlMinMax (dataCtrl.ambienceVolumeSetting, value);
			volumeText.text = dataCtrl.ambienceVolumeSetting > 0 ? "Ambience volume:\n" + (dataCtrl.ambienceVolumeSetting*100).ToString ("F0") + "%" : "Ambience:\nmuted";
			dataCtrl.RefreshVolume ("ambience");
			Confirm ();
			break;
		case "difficulty":
			if (confirm == true)
			{
				// Cycles lowest → low → normal → high → higher → extreme → lowest; any other
				// string is left unchanged but is still saved.
				if (dataCtrl.gameDifficulty == "lowest")
					dataCtrl.gameDifficulty = "low";
				else if (dataCtrl.gameDifficulty == "low")
					dataCtrl.gameDifficulty = "normal";
				else if (dataCtrl.gameDifficulty == "normal")
					dataCtrl.gameDifficulty = "high";
				else if (dataCtrl.gameDifficulty == "high")
					dataCtrl.gameDifficulty = "higher";
				else if (dataCtrl.gameDifficulty == "higher")
					dataCtrl.gameDifficulty = "extreme";
				else if (dataCtrl.gameDifficulty == "extreme")
					dataCtrl.gameDifficulty = "lowest";

				// Stored in PlayerPrefs as well as through SaveSettings in Confirm.
				PlayerPrefs.SetString ("difficulty", dataCtrl.gameDifficulty);

				settingText = "Current difficulty level:\n" + dataCtrl.GetDifficultyText (dataCtrl.gameDifficulty);
				Confirm ();
			}
			else
			{
				confirmTimer = 1.5f;
				confirm = true;
			}
			break;
		case "muteSounds":
			if (confirm == true)
			{
				dataCtrl.muteSounds = dataCtrl.muteSounds == true ? false : true;
				muteSoundsText.text = dataCtrl.muteSounds == false ? "On!" : "Off!";
				Confirm ();
			}
			else
			{
				confirmTimer = 1.5f;
				confirm = true;
			}
			break;
		case "premiumButtonColors":
			if (confirm == true)
			{
				dataCtrl.premiumButtonColors = dataCtrl.premiumButtonColors == true ? false : true;
				UpdatePremiumButtonColors ();
				Confirm ();
				// Reloading the scene makes every button's Start reapply the new colour scheme.
				SceneManager.LoadScene ("settings_menu");
			}
			else
			{
				confirmTimer = 1.5f;
				confirm = true;
			}
			break;
		case "removeWaiting":
			if (confirm == true)
			{
				dataCtrl.removeWaiting = dataCtrl.removeWaiting == true ? false : true;
				if (dataCtrl.removeWaiting)
					settingText = "Waiting times:\nDisabled!";
				else
					settingText = "Waiting times:\nEnabled!";
				Confirm ();
			}
			else
			{
				confirmTimer = 1.5f;
				confirm = true;
			}
			break;
		}
	}

	/// <summary>
	/// Adds the step and snaps near the ends: 0.95 + 0.1 = 1.05 becomes 1, 0.99 also becomes 1,
	/// 0.05 - 0.05 becomes 0, and 0.5 + 0.1 stays 0.6.
	/// </summary>
	public float ControlMinMax(float variable, float value) {
		variable = variable+value >= 0.02f ? variable+value <= 0.98f ? variable+value : 1 : 0;
		return variable;
	}



	public void Confirm()
	{
		dataCtrl.PlaySound ("button");
		dataCtrl.SaveSettings ();
		confirm = false;
		// Callers update settingText before calling, so the restored label shows the new state.
		buttonText.text = settingText;
	}


	/// <summary>
	/// Leaves dataCtrl unchanged and only logs when no tagged object or component is found.
	/// </summary>
	public void FindDataController()
	{
		GameObject gameManager = GameObject.FindWithTag ("DataController");
		if (gameManager != null)
			dataCtrl = (DataController)gameManager.GetComponent (typeof(DataController));

		if (dataCtrl == null)
			Debug.Log ("Cannot find 'DataController' script");

	}

}
