/*
 * Runs the main game scene: it finds the DataController, Database and BattleController in Awake,
 * and in Start it styles the UI, seeds treasure chests and shows the current hub. Hub actions
 * become buttons through CreateActionButton and the two dialogue-style creators. A click stores
 * its data with ProcessAction, and PerformAction then charges costs, fires quest triggers, applies
 * the effect through ParseEffect and redraws the hub, so ProcessAction must run first. Messages
 * collect through UpdateAction, appear through DisplayFinalConclusion and are wiped by
 * ResetConclusion. Update drives the timers for the rotating status line, the save badge fade,
 * page refreshes, the flash and the chest fade-in.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

using UnityEngine.SceneManagement;

[System.Serializable]
public class GameController : MonoBehaviour {
	/// <summary>
	/// Set by FindDataController in Awake; nearly every method reads player stats, quests, the
	/// current hub and the shared conclusion text through it, so it must be found before Start
	/// runs.
	/// </summary>
	public DataController dataCtrl;
	/// <summary>
	/// Read from the object tagged DataController, the same object that holds dataCtrl. It supplies
	/// things, schools, quests and every color the UI uses.
	/// </summary>
	public Database database;
	public BattleController battleCtrl;

	/// <summary>
	/// Hub objects keyed by hub key, each carrying a HubController. Start, SetCurrentHub,
	/// DisplayHub and ParseEffect index it directly, so a key that is not present throws.
	/// AddTreasureChests looks hubs up by HubTag, so keys have to match each hub's HubTag.
	/// </summary>
	public Dictionary<string, GameObject> hubs = new Dictionary<string, GameObject>();

	/// <summary>
	/// Prefab instantiated once per chest by AddTreasureChests. Its ActionController receives the
	/// chest's enableThis and enablerID.
	/// </summary>
	public GameObject TreasureChestNearby;
	public GameObject TreasureChest; // hub prefab
	/// <summary>
	/// Number of hubs whose HubController has enableTreasures set, counted in Start.
	/// CheckTreasureChests uses it both for the chest limit and as the upper bound of its random
	/// roll.
	/// </summary>
	public int treasureHubs;

	public GameObject content;
	/// <summary>
	/// Height given to the scroll content by ChangeContentLength, enough to hold the scene text,
	/// the conclusion panel and every button.
	/// </summary>
	public int contentLength;
	/// <summary>
	/// Prefab used by both CreateDialogueButton and CreateExaminationButton. Its
	/// DialogueButtonController receives the delegate that produces the dialogue.
	/// </summary>
	public Transform DialogueButton;
	public Transform ActionButton;
	/// <summary>
	/// Count of buttons created since the last ClearActions. Each create method places its button
	/// at y = 40 + 110 * actionsAvailable and then increments it. For example, the third button
	/// (count 2) sits at y 260. ChangeContentLength also reads this count.
	/// </summary>
	public int actionsAvailable;

	// if Yes - gold, if No - xp
	public GameObject TreasureChestTab;
	public Text TreasureTitle;
	public Text TreasureText;
	public Button TreasureButtonA; 
	public Button TreasureButtonB;
	/// <summary>
	/// Gold paid by ParseTreasureButtonA. ActivateTreasureChest sets it from the chest's reward
	/// size, and ChangeGold adds its bonuses only when the gold is paid.
	/// </summary>
	public int treasureGold;
	/// <summary>
	/// Raw experience paid by ParseTreasureButtonB. GiveExperience applies the iteration and
	/// Spectral Insight bonuses when it is paid.
	/// </summary>
	public int treasureExp;
	/// <summary>
	/// While true, Update fades the chest tab in. ActivateTreasureChest sets it, and Update clears
	/// it once treasureTimer reaches openingTreasureTime + 0.15.
	/// </summary>
	public bool openingTreasure;
	/// <summary>
	/// Length of the fade-in in seconds, counted after a fixed 0.15 s delay. Update divides by it,
	/// so it needs to be above zero.
	/// </summary>
	public float openingTreasureTime;

	/// <summary>
	/// Counts up every frame in Update. ActivateTreasureChest resets it to zero so the fade starts
	/// from the moment the chest is opened.
	/// </summary>
	public float treasureTimer;

	public GameObject GameTabPanel;
	public GameObject flashPanel;
	public GameObject justSavedPanel;
	public Image justSavedImage;
	public Text justSavedText;
	public Scrollbar verticalScrollbar;
	public Button menuButton;

	public GameObject scenePanel;
	public Text sceneText;

	public GameObject HPPanel;
	public Text HPText;
	public GameObject WPPanel;
	public Text WPText;

	public GameObject locationPanel;
	public Text locationText;

	public Text actionText;
  	public GameObject actionPanel;

	public float actionTimer;
	public string actionString;
	/// <summary>
	/// SaveGame sets it to 1.4 s. Update counts it down and fades the badge over the final second.
	/// </summary>
	public float justSavedTimer;
	/// <summary>
	/// Time left in the current flash. Flash overwrites this starting value before any flash
	/// begins.
	/// </summary>
	public float flashTimer = 0.07f;
	/// <summary>
	/// Counts up every frame. A value below 2.5 makes Update refresh the page every frame, so Flash
	/// resets it to zero to force a burst of refreshes.
	/// </summary>
	public float refreshTimer = 0.03f;
  	/// <summary>
  	/// Counts down. Because it starts at zero, the first Update shows a status line at once, and
  	/// each later line follows 1.65 s after the previous one.
  	/// </summary>
  	public float infoDisplayTimer;

	/// <summary>
	/// Local copy of the action messages. The text actually displayed is the copy kept on dataCtrl,
	/// which UpdateAction appends to in step with this one.
	/// </summary>
	public string finalConclusion;
	/// <summary>
	/// The fields from here down to currentQuestTrigger hold the action last staged by
	/// ProcessAction and consumed by PerformAction.
	/// </summary>
	public string currentObjectID;
	public string currentEnableID;
	public string currentButtonText;
	public string currentActionType;
	public string currentActionEffect;
	/// <summary>
	/// Thing keys used by the staged action. The first key chooses the flash color, and every
	/// expendable key removes one copy from the inventory.
	/// </summary>
	public UnityScript.Lang.Array currentlyUsing;
	public int currentWillpowerCost;
	public int currentHealthCost;
	public int currentGoldCost;
	public int currentDamage;
	public string currentActionConclusion;
	public List<QuestTrigger> currentQuestTrigger;

	public bool actionInProgress;
	public bool flash;
	public bool justSaved;
	public string previousHub;
	public string currentHub;
	/// <summary>
	/// Display name of dataCtrl.currentHub, set by FindHubName. GetCurrentStateDescriptions puts it
	/// first in the status list.
	/// </summary>
	public string currentHubName;

	/// <summary>
	/// Rebuilt on every DisplayCurrentStateDescription call. It holds plain sentences and keys that
	/// GetCurrentStateDescriptionText turns into text.
	/// </summary>
	public List<string> currentStateDescriptions;
	/// <summary>
	/// Position in currentStateDescriptions of the next line to show. It is kept across rebuilds
	/// and wraps to zero when it runs past the end.
	/// </summary>
	public int indexStateDescription;

	public string lastLootedItem;

	// Awake is called when the script instance is being loaded
	public virtual void Awake()
	{
		// FindDataController must run first because Start and everything after it read dataCtrl.
		// The database then comes from the same tagged object.
		FindDataController();
		database = GameObject.FindGameObjectWithTag("DataController").GetComponent<Database>();
		battleCtrl = GameObject.FindGameObjectWithTag("BattleController").GetComponent <BattleController>();
		// Both start empty, so a PerformAction call made before any ProcessAction can still read
		// their length and iterate them.
		currentlyUsing = new UnityScript.Lang.Array();
		currentQuestTrigger = new List<QuestTrigger>();
		// The chest tab stays hidden until ActivateTreasureChest shows it.
		TreasureChestTab.SetActive(false);
	}

	// Start is called just before any of the Update methods is called the first time
	public virtual void Start()
	{
		// This check can load another scene before any setup below takes effect.
		CheckFullGame();
		// Flash resets refreshTimer, so the first 2.5 s of play refresh the page every frame.
		Flash();
		if (dataCtrl.premium_MightySupporter && dataCtrl.premiumButtonColors)
		{
			verticalScrollbar.colors = database.premiumColors;
			menuButton.colors = database.greyblueColors;
		}
		HPPanel.gameObject.GetComponent<Image>().color = database.healthColor;
		WPPanel.gameObject.GetComponent<Image>().color = database.willpowerColor;

		dataCtrl.UpdateFont(actionText);
		dataCtrl.UpdateFont(sceneText);

		// Rolls a fresh luck value for the session before the hub is displayed.
		UpdateLuck();

		// treasure chest stuff
		treasureHubs = 0;
		// Counts treasure-enabled hubs. This count must be ready before CheckTreasureChests, which
		// bases its limit and its roll on it.
		HubController hub = null;
		foreach (string key in hubs.Keys)
		{
			hub = hubs[key].GetComponent<HubController>(); // taking hub controller
			if (hub.enableTreasures)
			{
				treasureHubs++;
			}
		}
		// Seeding has to come before AddTreasureChests, because the latter builds chest buttons
		// for every entry in HubsTreasures, including the ones just added.
		CheckTreasureChests();
		AddTreasureChests();

		Debug.Log("dataCtrl.HubsTreasures.Count = " + dataCtrl.HubsTreasures.Count);

		// Scrolls the content back to the top before the first hub is drawn.
		content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

		DisplayHub();
	}
	///////////////////////////////////////////////////////////////////////
	// support
	public virtual void CheckFullGame()
	{
		// building reputation = 2
		// never in this state
		if (!dataCtrl.premium_UnlockFull && dataCtrl.PlayerQuests.ContainsKey("Building reputation") && dataCtrl.PlayerQuests["Building reputation"] >= 1)
		{
			// Loads the trial end scene when the full game is not unlocked and the "Building
			// reputation" quest has reached state 1 or more. ParseEffect's "clear"/"block" effect
			// sets exactly this condition: it sets unlock to false and the quest to 2. DisplayHub
			// also calls this check, so it is tested on every redraw.
			SceneManager.LoadScene("trial_end");
		}
	}

	/// <summary>
	/// Scrolls the content by setting its anchored y. "top" gives 0, "conclusion" scrolls past the
	/// scene panel, and "buttons" scrolls past the scene and action panels together. With a
	/// 300-high scene panel and a 120-high action panel, "buttons" gives y 420. Any other string
	/// leaves the position as it was.
	/// </summary>
	public virtual void ContentAnchoredPosition(string placement)
	{
		switch(placement)
		{
			case "top":
				content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
				break;
			case "conclusion":
				content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, scenePanel.GetComponent<RectTransform>().rect.height);
				break;
			case "buttons":
				content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, scenePanel.GetComponent<RectTransform>().rect.height + actionPanel.GetComponent<RectTransform>().rect.height);
				break;
		}
	}

	/// <summary>
	/// Saves, then shows the badge at full opacity for 1.4 s. Update starts fading it once less
	/// than one second is left.
	/// </summary>
	public virtual void SaveGame()
	{
		dataCtrl.Save();
		justSavedTimer = 1.4f;
		justSavedPanel.SetActive(true);
		justSavedImage.color = database.white;
		justSavedText.color = database.black;
		justSaved = true;
	}
	
	/// <summary>
	/// Update calls this every 1.65 s to rotate the location line. The list is rebuilt on each call
	/// so state changes show at once. Because the index persists, a list that has shrunk is handled
	/// by wrapping to zero. For example, a well-rested player with no Soul Weave gets three
	/// entries, shown in the order 0, 1, 2, 0.
	/// </summary>
	public virtual void DisplayCurrentStateDescription()
	{
		GetCurrentStateDescriptions();
		if (indexStateDescription >= currentStateDescriptions.Count)
		{
			// The index is reset before the empty check, so an empty list leaves the panel showing
			// its previous line and starts the next cycle at zero.
			indexStateDescription = 0;
			// there are no conditions to display
			if (currentStateDescriptions.Count < 1)
			{
				return;
			}
		}
		string indexString = currentStateDescriptions[indexStateDescription];
		// Chooses the panel color from the school behind a state key. Cases that set only the
		// panel color keep the text color left by the previous line. Plain sentences and the hub
		// name fall to the default of white on black.
		switch (indexString)
		{
			case "soul_weave":
				locationPanel.GetComponent<Image>().color = database.schools["spirit"].color;
				locationText.color = database.white;
				break;
			case "golden_current":
				locationPanel.GetComponent<Image>().color = database.schools["energy"].color;
				break;
			case "golden_current_effect":
				locationPanel.GetComponent<Image>().color = database.schools["energy"].color;
				break;
			case "concrete_carapace":
				locationPanel.GetComponent<Image>().color = database.schools["earth"].color;
				break;
			case "concrete_carapace_effect":
				locationPanel.GetComponent<Image>().color = database.schools["earth"].color;
				break;
			case "symbiotic_overgrowth":
				locationPanel.GetComponent<Image>().color = database.schools["life"].color;
				break;
			case "symbiotic_overgrowth_effect":
				locationPanel.GetComponent<Image>().color = database.schools["life"].color;
				break;
			case "mental_exaltation":
				locationPanel.GetComponent<Image>().color = database.schools["order"].color;
				locationText.color = database.white;
				break;
			case "mental_exaltation_effect":
				locationPanel.GetComponent<Image>().color = database.schools["order"].color;
				locationText.color = database.white;
				break;
			case "hemic_retribution":
				locationPanel.GetComponent<Image>().color = database.schools["blood"].color;
				locationText.color = database.white;
				break;
			case "hemic_retribution_effect":
				locationPanel.GetComponent<Image>().color = database.schools["blood"].color;
				locationText.color = database.white;
				break;
			case "hyperaemia":
				locationPanel.GetComponent<Image>().color = database.schools["blood"].color;
				locationText.color = database.white;
				break;
			case "hyperaemia_effect":
				locationPanel.GetComponent<Image>().color = database.schools["blood"].color;
				locationText.color = database.white;
				break;
			case "aberration":
				locationPanel.GetComponent<Image>().color = database.schools["chaos"].color;
				locationText.color = database.black;
				break;
			case "aberration_effect":
				locationPanel.GetComponent<Image>().color = database.schools["chaos"].color;
				locationText.color = database.black;
				break;
			case "inhibition":
				locationPanel.GetComponent<Image>().color = database.schools["spirit"].color;
				locationText.color = database.white;
				break;
			case "inhibition_effect":
				locationPanel.GetComponent<Image>().color = database.schools["spirit"].color;
				locationText.color = database.white;
				break;
			default:
				locationPanel.GetComponent<Image>().color = database.white;
				locationText.color = database.black;
				break;
		}
		// Shows the full "text" form of the entry, then advances so the next call shows the
		// following entry.
		locationText.text = GetCurrentStateDescriptionText(currentStateDescriptions[indexStateDescription], "text");
		indexStateDescription++;
	}

	/// <summary>
	/// Returns one of three views of a status entry. "text" gives preLine + line + postLine,
	/// "sentence" gives line alone, and "school" gives the school key. Any other type returns null.
	/// Keys not in the switch are shown as they are, and the first list entry gets the location
	/// prefix, so the hub name "Market" becomes "Your current location is the Market.".
	/// </summary>
	public virtual string GetCurrentStateDescriptionText(string index, string type)
	{
		string preLine = string.Empty;
		string line = string.Empty;
		string postLine = string.Empty;
		string school = string.Empty;
		switch(index)
		{
			// magicks
			// spirit
			case "soul_weave":
				// F0 rounds the remaining capacity to a whole number for display.
				line = "Soul Weave capacity:\n" + dataCtrl.capacitySoulWeave.ToString("F0") + " points left";
				postLine = ".";
				school = "spirit";
				break;
			// energy
			case "golden_current":
				line = "You're blessed\nwith Golden Current";
				postLine = ".";
				school = "energy";
				break;
			case "golden_current_effect":
				line = "100% more Gold received";
				postLine = ".";
				school = "energy";
				break;
			// earth
			case "concrete_carapace":
				line = "You're blessed\nwith Concrete Carapace";
				postLine = ".";
				school = "earth";
				break;
			case "concrete_carapace_effect":
				// GetCalculation's fraction is scaled to a percent. A result of 0.25 shows as
				// "+25% protection".
				line = "+" + (dataCtrl.GetCalculation(database.things["concrete_carapace"])*100).ToString("F0") + "% protection";
				postLine = ".";
				school = "earth";
				break;
			// life
			case "symbiotic_overgrowth":
				line = "You're blessed\nwith Symbiotic Overgrowth";
				postLine = ".";
				school = "life";
				break;
			case "symbiotic_overgrowth_effect":
				// Adds powerFactor as a percent to GetProtection("all") and prints the sum without
				// formatting.
				line = "+" + (database.things["symbiotic_overgrowth"].powerFactor*100 + dataCtrl.GetProtection("all")) + "% weapon damage";
				postLine = ".";
				school = "life";
				break;
			// order
			case "mental_exaltation":
				line = "You're blessed\nwith Mental Exaltation";
				postLine = ".";
				school = "order";
				break;
			case "mental_exaltation_effect":
				// Shows maxWillpower * powerFactor with a floor of 2. With 160 max and a factor of
				// 0.05 the line shows +8. With 30 max the product is 1.5, so it shows +2. Values
				// above 2 are truncated, not rounded.
				line = "+" + (dataCtrl.Player.maxWillpower*database.things["mental_exaltation"].powerFactor <= 2 ? 2 : (int)(dataCtrl.Player.maxWillpower*database.things["mental_exaltation"].powerFactor)) + " willpower regeneration\nper battle turn";
				postLine = ".";
				school = "order";
				break;
			// blood
			case "hemic_retribution":
				line = "You're blessed\nwith Hemic Retribution";
				postLine = ".";
				school = "blood";
				break;
			case "hemic_retribution_effect":
				line = (dataCtrl.GetCalculation(database.things["hemic_retribution"])*100).ToString("F0") + "% of health lost" + 
				"\nreflected back";
				postLine = ".";
				school = "blood";
				break;
			case "hyperaemia":
				line = "You're cursed\nwith Hyperaemia";
				postLine = ".";
				school = "blood";
				break;
			case "hyperaemia_effect":
				line = "+6.66% of health regenerated\nper battle turn";
				postLine = ".";
				school = "blood";
				break;
			// chaos
			case "aberration":
				line = "You're cursed\nwith Aberration";
				postLine = ".";
				school = "chaos";
				break;
			case "aberration_effect":
				preLine = "You have ";
				line = "45% lower amplification";
				postLine = ".";
				school = "chaos";
				break;
			// spirit
			case "inhibition":
				line = "You're cursed\nwith Inhibition";
				postLine = ".";
				school = "spirit";
				break;
			case "inhibition_effect":
				preLine = "You are ";
				line = "34% slower\nthan your enemies";
				postLine = ".";
				school = "spirit";
				break;
			default:
				// The list always starts with the hub name when the state is known, so only that
				// entry gets the location wording. This branch reads element 0 and so relies on a
				// non-empty list.
				if (index == currentStateDescriptions[0])
				{
					preLine = "Your current location is the ";
					line = index;
					postLine = ".";
				}
				else
				{
					line = index;
					postLine = ".";
				}
				school = "plain";
				break;
		}

		if (type == "text")
		{
			return preLine + line + postLine;
		}
		
		if (type == "sentence")
		{
			return line;
		}

		if (type == "school")
		{
			return school;
		}

		return null;
	}

	/// <summary>
	/// Builds the status list: the hub name first, then either literal sentences or keys that
	/// GetCurrentStateDescriptionText resolves. A state not in the switch adds nothing, not even
	/// the hub name.
	/// </summary>
	public virtual void GetCurrentStateDescriptions()
	{
		currentStateDescriptions = new List<string>();
		switch(dataCtrl.currentState)
		{
			case "normal":
				currentStateDescriptions.Add(currentHubName);
				currentStateDescriptions.Add("You feel normal");
				break;
			case "well-rested":	
				currentStateDescriptions.Add(currentHubName);
				currentStateDescriptions.Add("You feel well-rested");
				currentStateDescriptions.Add("+2 health regeneration\nper battle turn");
				break;
			case "refreshed":	
				currentStateDescriptions.Add(currentHubName);
				currentStateDescriptions.Add("You feel refreshed");
				currentStateDescriptions.Add("+1 Willpower regeneration\nper battle turn");
				break;
			case "golden_current":	
				currentStateDescriptions.Add(currentHubName);
				currentStateDescriptions.Add("golden_current");
				currentStateDescriptions.Add("golden_current_effect");
				break;
			case "concrete_carapace":	
				currentStateDescriptions.Add(currentHubName);
				currentStateDescriptions.Add("concrete_carapace");
				currentStateDescriptions.Add("concrete_carapace_effect");
				break;
			case "symbiotic_overgrowth":	
				currentStateDescriptions.Add(currentHubName);
				currentStateDescriptions.Add("symbiotic_overgrowth");
				currentStateDescriptions.Add("symbiotic_overgrowth_effect");
				break;
			case "mental_exaltation":	
				currentStateDescriptions.Add(currentHubName);
				currentStateDescriptions.Add("mental_exaltation");
				currentStateDescriptions.Add("mental_exaltation_effect");
				break;
			case "hemic_retribution":	
				currentStateDescriptions.Add(currentHubName);
				currentStateDescriptions.Add("hemic_retribution");
				currentStateDescriptions.Add("hemic_retribution_effect");
				break;
			case "hyperaemia":	
				currentStateDescriptions.Add(currentHubName);
				currentStateDescriptions.Add("hyperaemia");
				currentStateDescriptions.Add("hyperaemia_effect");
				break;
			case "aberration":	
				currentStateDescriptions.Add(currentHubName);
				currentStateDescriptions.Add("aberration");
				currentStateDescriptions.Add("aberration_effect");
				break;
			case "inhibition":	
				currentStateDescriptions.Add(currentHubName);
				currentStateDescriptions.Add("inhibition");
				currentStateDescriptions.Add("inhibition_effect");
				break;
		}
		// Soul Weave is listed in any state, but only while at least one capacity point remains.
		if (dataCtrl.capacitySoulWeave >= 1)
		{
			currentStateDescriptions.Add("soul_weave");
		}
	}

	// Update is called every frame, if the MonoBehaviour is enabled
	public virtual void Update()
	{
  		// All three timers move every frame whatever flags are set. The refresh and treasure
  		// timers only ever grow here.
  		infoDisplayTimer -= Time.deltaTime;
		refreshTimer += Time.deltaTime;
		treasureTimer += Time.deltaTime;
		if (infoDisplayTimer <= 0)
		{
			DisplayCurrentStateDescription();
			// nice fade in / fade out time
			infoDisplayTimer = 1.65f;
		}

		// just saved fade
		if (justSaved)
		{
			justSavedTimer -= Time.deltaTime;

			// Alpha equals the remaining time, so the badge goes from opaque at 1.0 s to clear at
			// 0 s.
			if (justSavedTimer < 1f )
			{
				Color tempJustSavedColor = justSavedImage.color;
				Color tempJustSavedTextColor = justSavedText.color;
				tempJustSavedColor.a = justSavedTimer/1f;
				tempJustSavedTextColor.a = tempJustSavedColor.a;
				justSavedImage.color = tempJustSavedColor;
				justSavedText.color = tempJustSavedTextColor;
			}
			if (justSavedTimer <= 0)
			{
				// Colors are reset to opaque white and black so the next SaveGame starts fully
				// visible.
				justSavedPanel.SetActive(false);
				justSavedImage.color = database.white;
				justSavedText.color = database.black;
				justSaved = false;
			}
		}

		// auto refresh all data in scrollable texts
		if (refreshTimer < 2.5f)
		{
			RefreshPage();
		}
		else if(refreshTimer % 5 > 4.9f)
		{
			RefreshPage();
			refreshTimer = 2.5f;
		}

		// flash
		if (flash)
		{
			flashTimer -= Time.deltaTime;

			// The scroll position is reapplied every flash frame and once more after the flash
			// ends, so content resized by the refreshes keeps the placement chosen by
			// currentActionType.
			SwitchAnchoredPosition();

			if (flashTimer <= 0)
			{
				flash = false;

				SwitchAnchoredPosition();

				flashPanel.SetActive(false);
				// Resets the panel to black because PerformAction tints it by school and Flash can
				// make it transparent. The next flash starts from black unless one of those
				// changes it again.
				flashPanel.GetComponent<Image>().color = database.black;
			}
		}

		// open treasure chest animation
		if(openingTreasure)
		{
			// The fade waits 0.15 s, then alpha = (treasureTimer - 0.15) / openingTreasureTime.
			// With a 0.5 s fade, the alpha at 0.4 s is 0.5.
			if (treasureTimer > 0.15f)
			{
				float alpha = (treasureTimer - 0.15f) / openingTreasureTime;

				Color tempColor = TreasureChestTab.GetComponent<Image>().color;
				tempColor.a = alpha;
				TreasureChestTab.GetComponent<Image>().color = tempColor;

				tempColor = TreasureTitle.color;
				tempColor.a = alpha;
				TreasureTitle.color = tempColor;

				tempColor = TreasureTitle.transform.parent.GetComponent<Image>().color;
				tempColor.a = alpha;
				TreasureTitle.transform.parent.GetComponent<Image>().color = tempColor;

				tempColor = TreasureText.color;
				tempColor.a = alpha;
				TreasureText.color = tempColor;

				tempColor = TreasureText.transform.parent.GetComponent<Image>().color;
				tempColor.a = alpha;
				TreasureText.transform.parent.GetComponent<Image>().color = tempColor;

				tempColor = TreasureButtonA.GetComponent<Image>().color;
				tempColor.a = alpha;
				TreasureButtonA.GetComponent<Image>().color = tempColor;

				tempColor = TreasureButtonA.transform.GetChild(0).GetComponent<Text>().color;
				tempColor.a = alpha;
				TreasureButtonA.transform.GetChild(0).GetComponent<Text>().color = tempColor;

				tempColor = TreasureButtonB.GetComponent<Image>().color;
				tempColor.a = alpha;
				TreasureButtonB.GetComponent<Image>().color = tempColor;

				tempColor = TreasureButtonB.transform.GetChild(0).GetComponent<Text>().color;
				tempColor.a = alpha;
				TreasureButtonB.transform.GetChild(0).GetComponent<Text>().color = tempColor;
			}

			// The alpha is set before this check in the same frame, and the stop condition means
			// (t - 0.15) / time ≥ 1, so the final alpha is at least 1.
			if (treasureTimer >= openingTreasureTime + 0.15f)
			{
				openingTreasure = false;
			}
		}
	}

	// service
	public virtual void RefreshPage()
	{
		// Lays out the content and panels first, then rewrites the stat labels in the form
		// "Health:\n7/12".
		ChangeContentLength();
		UpdateTextBGControllers();
		HPText.text = "Health:\n" 
		+ dataCtrl.Player.health + "/" + dataCtrl.Player.maxHealth;
		WPText.text = "Willpower:\n" 
		+ dataCtrl.Player.willpower + "/" + dataCtrl.Player.maxWillpower;
	}

	/// <summary>
	/// Chooses the scroll placement from the staged action. Travel and arena show the new hub from
	/// the top, target and inspiration filter jump to the fresh choice buttons, and any other type
	/// shows the conclusion. An empty type scrolls to the top.
	/// </summary>
	public virtual void SwitchAnchoredPosition()
	{
		// switching anchored position
		if (currentActionType != string.Empty)
		{
			if (currentActionType == "travel" || currentActionType == "arena")
			{
				ContentAnchoredPosition("top");
			}
			else if (currentActionType == "target" || currentActionType == "inspiration_filter")
			{
				ContentAnchoredPosition("buttons");
			}
			else
			{
				ContentAnchoredPosition("conclusion");
			}
		}
		else
		{
			ContentAnchoredPosition("top");
		}
	}

	/// <summary>
	/// Content height = scene text height + action panel height + 110 + 110 per button. For
	/// example, 400 + 150 + 110 + 330 with three buttons gives 990. The scene panel is pinned at
	/// the top, and the action panel sits 5 units below the scene panel's bottom.
	/// </summary>
	public virtual void ChangeContentLength()
	{
		// this is for correct positioning stuff
		contentLength = (int)(sceneText.GetComponent<RectTransform>().rect.height + actionPanel.GetComponent<RectTransform>().rect.height + 110 + 110*actionsAvailable);
		
		scenePanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		actionPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -5 - scenePanel.GetComponent<RectTransform>().rect.height);
		content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, contentLength);
	}
  
  	// set current hub
	public virtual void SetCurrentHub(string newHub)
	{
		// Clearing the conclusion here means messages that UpdateAction added earlier in the same
		// PerformAction are dropped when the action travels. newHub must be a key in hubs.
		ResetConclusion();
		// The previous hub is recorded before currentHub changes. Travel "back" passes this value
		// in, so moving back from A to B leaves B current and A previous.
		dataCtrl.previousHub = dataCtrl.currentHub;

		// refresh arena hub
		if (hubs[newHub].GetComponent<HubController>().arena == true)
		{
			hubs[newHub].GetComponent<HubController>().RefreshHub();
		}

		dataCtrl.currentHub = newHub;

		// reset target
		hubs[dataCtrl.currentHub].GetComponent<HubController>().currentTarget = "none";
		FindHubName();
	}

	public virtual void FindHubName()
	{
		currentHubName = hubs[dataCtrl.currentHub].GetComponent<HubController>().HubName;
	}
	///////////////////////////////////////////////////////////////////////
	// actions
	// processing stuff
	public virtual void ProcessAction(string objectID, string enableID, string buttonText, string actionType, string actionEffect, float actionDuration, string actionLabel, UnityScript.Lang.Array passedUsing, int willpowerCost, int healthCost, int goldCost, string actionConclusion, List<QuestTrigger> questTrigger)
	{
		// just pack all shit into one package
		currentObjectID = objectID;
		// Only stores the click's data. Nothing is charged or applied until PerformAction reads
		// these fields.
		currentEnableID = enableID;
		currentButtonText = buttonText;
		currentActionType = actionType;
		currentActionEffect = actionEffect;
		currentlyUsing = passedUsing;
		currentWillpowerCost = willpowerCost;
		currentHealthCost = healthCost;
		currentGoldCost = goldCost;
		currentActionConclusion = actionConclusion;
		currentQuestTrigger = questTrigger;
	}

	// performing actions
	public virtual void PerformAction()
	{
		// flash
		if (currentlyUsing.length > 0)
		{
			// Tints the flash with the color of the first used thing's first property, its school.
			// Flash replaces the tint with transparent when flashing is off.
			flashPanel.GetComponent<Image>().color = database.schools[database.things[(string)currentlyUsing[0]].properties[0]].color;
		}
		// Order matters: flash, clear messages, quest triggers, the action's own conclusion,
		// object IDs, consumed items, costs, the effect, then the redraw. The costs therefore land
		// before ParseEffect can travel or change the state, and the conclusion is shown after the
		// effect has added its lines.
		Flash();

		// conclusion
		ResetConclusion();

		// quest trigger
		foreach (QuestTrigger quest in currentQuestTrigger)
		{
			// don't execute if it's not listening yet
			if (quest.listening)
			{
				// Only triggers that are currently listening fire. The others are skipped for this
				// action without being removed.
				quest.Activate(dataCtrl, this, database);
			}
		}

		// conclusion
		if (currentActionConclusion != string.Empty)
		{
			UpdateAction(currentActionConclusion);
		}

		// disable button; written like this to make both obligatory and non-obligatory
		if (currentObjectID != string.Empty)
		{
			// Records the object ID so the button is treated as done. An empty ID skips this, so
			// the same code serves one-time and repeatable actions.
			dataCtrl.DisabledObjects.Add(currentObjectID);
		}

		// enable button
		if (currentEnableID != string.Empty)
		{
			dataCtrl.ActivatedObjects.Add(currentEnableID);
		}

		// using shit
		if (currentlyUsing.length > 0)
		{
			// check if expendable:
			foreach (string expenObject in currentlyUsing)
			{
				// Each expendable key removes the first matching inventory entry, so using
				// ["stone", "stone"] consumes two stones. A key with no entry in Items removes
				// nothing.
				if (database.things[expenObject].expendable == true)
				{
					for (int i = 0; i < dataCtrl.Items.length; i++)
					{
						if (object.Equals(dataCtrl.Items[i], expenObject))
						{
							dataCtrl.Items.RemoveAt(i);
							break;
						}
					}
				}
			}
		}

		// willpower cost
		if (currentWillpowerCost != 0)
		{
			dataCtrl.Player.ChangeWillpower(-(currentWillpowerCost));
		}

		// health cost
		if (currentHealthCost != 0)
		{
			dataCtrl.Player.ChangeHealth(-(currentHealthCost));
		}

		// gold cost
		ChangeGold(-(currentGoldCost), false, false);

		// parsing effect
		ParseEffect(currentActionType, currentActionEffect);

		// display
		DisplayHub();

		// final conclusion display
		DisplayFinalConclusion();

		SwitchAnchoredPosition();
	}

	// parsing effect designated with action 
	public virtual void ParseEffect(string type, string effect)
	{
		// The meaning of effect depends on type: a thing key, a hub key, a quest key, or a number
		// read with float.Parse or int.Parse, which throw on text that is not a number. The locals
		// are declared up front because all switch sections share one scope.
		int value;
		int willpowerValue;
		int healthValue;
		int healVal;

		// text conclusion for meditate output
		string meditationConclusion = string.Empty;

		// for background music
		List<string> tempList;
		string tempString;

		switch(type)
		{
			case "none":
				return;
			// learn first Inspiration
			case "first_inspiration":
				// In New Game Plus the first inspiration only prints a message. Otherwise it adds
				// the thing, bonds the school named by its first property and grants one bonding
				// point.
				if (!dataCtrl.newGamePlus)
				{
					AddThing(database.things[effect]);

					// adding the new bond
					dataCtrl.arcanumBonds.Add(database.things[effect].properties[0]);
					dataCtrl.bondingPoints += 1;

					UpdateAction("Your magic power has awakened.\nIt naturally flows towards and permanently bonds itself with The Mystery of " + database.schools[database.things[effect].properties[0]].name + "!");
				}
				else
				{
					UpdateAction("Your magic power has awakened. You feel like you've done this before, even though that can't possibly be true...\n" +
					"Strangely enough, you do not feel like you've learned anything new. It felt natural.");
				}
				break;
			case "clear":
				// "quests" sets every quest to its finished state, and "zero" sets every quest to
				// 0. "block" locks the full game and sets "Building reputation" to 2, so the next
				// CheckFullGame loads the trial end scene. Any other effect calls
				// dataCtrl.Clear().
				if (effect == "quests")
				{
					dataCtrl.PlayerQuests = new Dictionary<string, int>();
					foreach (string quest in database.quests.Keys)
					{
						dataCtrl.PlayerQuests.Add(database.quests[quest].id, database.quests[quest].finishedState);
					}
				}
				else if (effect == "block")
				{
					dataCtrl.premium_UnlockFull = false;
					dataCtrl.PlayerQuests = new Dictionary<string, int>();
					dataCtrl.PlayerQuests.Add("Building reputation", 2);
				}
				else if (effect == "zero")
				{
					dataCtrl.PlayerQuests = new Dictionary<string, int>();
					foreach (string quest in database.quests.Keys)
					{
						dataCtrl.PlayerQuests.Add(database.quests[quest].id, 0);
					}
				}
				else
				{
					dataCtrl.Clear();
				}
				break;
			case "wait":
				// Waiting rerolls luck and refreshes every hub. The rest effects below begin with
				// the same two calls.
				UpdateLuck();
				RefreshHubs();
				break;
			case "text":
				if (effect == "learn_meditation")
				{
					dataCtrl.basicTraining = true;
				}
				break;
			case "change_current_state":
				ChangeCurrentState(effect);
				break;
			case "start_quest":
				// A quest already in the journal is not restarted and adds no message. The name
				// comes from database.quests, so effect must also be a quest key there.
				if (effect != string.Empty && dataCtrl.PlayerQuests.ContainsKey(effect) == false)
				{
					dataCtrl.PlayerQuests.Add(effect, 0);
					// add conclusion
					UpdateAction("New quest added to Journal:\n\"" + database.quests[effect].name + "\"");
				}
				break;
			case "recover_health_points":
				UpdateLuck();
				RefreshHubs();
				// Heals the smaller of the parsed amount and the missing health. With max 20,
				// health 14 and effect "10", the missing 6 is smaller, so 6 is healed and the
				// "fully healed" wording is used.
				healVal = (int)(dataCtrl.Player.maxHealth - dataCtrl.Player.health >= float.Parse(effect) ? float.Parse(effect) : dataCtrl.Player.maxHealth - dataCtrl.Player.health);
				dataCtrl.Player.ChangeHealth(healVal);
				UpdateAction((dataCtrl.Player.health != dataCtrl.Player.maxHealth ? "You have recovered " + healVal + " health points." : "You have fully healed yourself.\n" + "You have recovered " + healVal + " health points."));
				break;
			case "heal":
				UpdateLuck();
				RefreshHubs();
				healVal = (int)(dataCtrl.Player.maxHealth - dataCtrl.Player.health >= float.Parse(effect) ? float.Parse(effect) : dataCtrl.Player.maxHealth - dataCtrl.Player.health);
				dataCtrl.Player.ChangeHealth(healVal);
				UpdateAction((dataCtrl.Player.health != dataCtrl.Player.maxHealth ? "You have recovered " + healVal + " health points." : "You have fully healed yourself.\n" + "You have recovered " + healVal + " health points."));
				break;
			case "willpower":
				UpdateLuck();
				RefreshHubs();
				// Same rule as healing: the smaller of the parsed amount and the missing
				// willpower, truncated to an int.
				willpowerValue = (int)(dataCtrl.Player.maxWillpower - dataCtrl.Player.willpower >= float.Parse(effect) ? float.Parse(effect) : dataCtrl.Player.maxWillpower - dataCtrl.Player.willpower);
				dataCtrl.Player.ChangeWillpower(willpowerValue);
				UpdateAction((dataCtrl.Player.willpower != dataCtrl.Player.maxWillpower ? "You have recovered " + willpowerValue + " Willpower points." : "Your mind is sharp and fully focused again.\n" + "You have recovered " + willpowerValue + " Willpower points."));
				break;
			case "heal_and_willpower":
				UpdateLuck();
				RefreshHubs();
				// Here the effect is a fraction of each maximum. With maxHealth 20, health 10 and
				// "0.25", the heal is 5. With maxWillpower 160, willpower 150 and "0.25", the 40
				// is capped at the missing 10.
				healVal = ((int)(dataCtrl.Player.maxHealth - dataCtrl.Player.health) >= (dataCtrl.Player.maxHealth * float.Parse(effect)) ? (int)(dataCtrl.Player.maxHealth * float.Parse(effect)) : (int)(dataCtrl.Player.maxHealth - dataCtrl.Player.health));
				willpowerValue = ((int)(dataCtrl.Player.maxWillpower - dataCtrl.Player.willpower) >= (dataCtrl.Player.maxWillpower * float.Parse(effect)) ? (int)(dataCtrl.Player.maxWillpower * float.Parse(effect)) : (int)(dataCtrl.Player.maxWillpower - dataCtrl.Player.willpower));
				dataCtrl.Player.ChangeHealth(healVal);
				dataCtrl.Player.ChangeWillpower(willpowerValue);
				UpdateAction((dataCtrl.Player.health != dataCtrl.Player.maxHealth || dataCtrl.Player.willpower != dataCtrl.Player.maxWillpower ? "You have recovered " + healVal + " health points and " + willpowerValue + " Willpower points." : "You have fully healed yourself and restored all your Willpower.\n" + "You have recovered " + healVal + " health points and " + willpowerValue + " Willpower points."));
				break;
			case "purification":
				UpdateLuck();
				RefreshHubs();
				// Purification goes through ChangeCurrentState, so under Hyperaemia it is refused.
				// Soul Weave capacity is left as it was.
				ChangeCurrentState("normal");
				meditationConclusion += "You have removed any positive or negative effects from your body.";
				meditationConclusion += (dataCtrl.capacitySoulWeave > 0) ? "\nYour Soul Weave was not affected." : string.Empty;
				UpdateAction(meditationConclusion);
				break;
			case "meditate":
				UpdateLuck();
				RefreshHubs();
				// Willpower gain is the smaller of 34% of max and the missing amount.
				willpowerValue = (int)(dataCtrl.Player.maxWillpower - dataCtrl.Player.willpower >= 0.34f * dataCtrl.Player.maxWillpower ? 0.34f * dataCtrl.Player.maxWillpower : dataCtrl.Player.maxWillpower - dataCtrl.Player.willpower);
				dataCtrl.Player.ChangeWillpower(willpowerValue);
				// Health is restored only up to 91% of max, and by at most 34% of max per use.
				// With max 30 and health 10, the 17.3 gap is capped at 10.2, giving 10. At health
				// 26 the gain is 1. At 28 or more it is 0.
				healthValue = (int)(dataCtrl.Player.maxHealth * 0.91f - dataCtrl.Player.health > 0 ? (dataCtrl.Player.maxHealth * 0.91f - dataCtrl.Player.health >= 0.34f * dataCtrl.Player.maxHealth ? 0.34f * dataCtrl.Player.maxHealth : dataCtrl.Player.maxHealth * 0.91f - dataCtrl.Player.health) : 0);
				Debug.Log("(dataCtrl.Player.maxHealth * 0.9) - dataCtrl.Player.health" + (dataCtrl.Player.maxHealth * 0.91f - dataCtrl.Player.health));
				dataCtrl.Player.ChangeHealth(healthValue);
				// Meditating sets the refreshed state and spends all Soul Weave capacity, as
				// sleeping does.
				ChangeCurrentState("refreshed");
				dataCtrl.usedSoulWeave = false;
				dataCtrl.capacitySoulWeave = 0;
				UpdateAction("You have focused and attuned your mind to the present moment." + (healthValue > 0 ? ("\nYou have recovered " + healthValue + " health points.") : string.Empty) + (willpowerValue > 0 ? ("\nYou have recovered " + willpowerValue + " Willpower points.") : string.Empty));
				break;
			case "meditate_potently":
				UpdateLuck();
				RefreshHubs();
				willpowerValue = (int)(dataCtrl.Player.maxWillpower - dataCtrl.Player.willpower >= 1f * dataCtrl.Player.maxWillpower ? 1f * dataCtrl.Player.maxWillpower : dataCtrl.Player.maxWillpower - dataCtrl.Player.willpower);
				dataCtrl.Player.ChangeWillpower(willpowerValue);
				// Health is restored up to 96% of max. The inner cap of 96% of max only binds at
				// zero health. With max 30 and health 10, the gain is 18.
				healthValue = (int)(dataCtrl.Player.maxHealth * 0.96f - dataCtrl.Player.health > 0 ? (dataCtrl.Player.maxHealth * 0.96f - dataCtrl.Player.health >= 0.96f * dataCtrl.Player.maxHealth ? 0.96f * dataCtrl.Player.maxHealth : dataCtrl.Player.maxHealth * 0.96f - dataCtrl.Player.health) : 0);
				Debug.Log("(dataCtrl.Player.maxHealth * 0.9) - dataCtrl.Player.health" + (dataCtrl.Player.maxHealth * 0.96f - dataCtrl.Player.health));
				dataCtrl.Player.ChangeHealth(healthValue);
				ChangeCurrentState("refreshed");
				dataCtrl.usedSoulWeave = false;
				dataCtrl.capacitySoulWeave = 0;
				UpdateAction("You have focused and attuned your mind to the present moment." + (healthValue > 0 ? ("\nYou have recovered " + healthValue + " health points.") : string.Empty) + (willpowerValue > 0 ? ("\nYou have recovered " + willpowerValue + " Willpower points.") : string.Empty));
				break;
			// sleep effect
			case "sleep":
				// Sleep restores full willpower and health and sets well-rested, which Hyperaemia
				// can block. It saves after the state is updated, so the save holds the restored
				// stats.
				UpdateLuck();
				RefreshHubs();
				willpowerValue = (int)(dataCtrl.Player.maxWillpower - dataCtrl.Player.willpower >= 1f * dataCtrl.Player.maxWillpower ? 1f * dataCtrl.Player.maxWillpower : dataCtrl.Player.maxWillpower - dataCtrl.Player.willpower);
				dataCtrl.Player.ChangeWillpower(willpowerValue);
				healVal = (int)(dataCtrl.Player.maxHealth - dataCtrl.Player.health >= 1f * dataCtrl.Player.maxHealth ?  1f * dataCtrl.Player.maxHealth : dataCtrl.Player.maxHealth - dataCtrl.Player.health);
				dataCtrl.Player.ChangeHealth(healVal);
				ChangeCurrentState("well-rested");
				dataCtrl.usedSoulWeave = false;
				dataCtrl.capacitySoulWeave = 0;
				UpdateAction("You woke up fully regenerated." +  (healVal > 0 ? ("\nYou have recovered " + healVal + " health points.") : string.Empty) + (willpowerValue > 0 ? ("\nYou have recovered " + willpowerValue + " Willpower points.") : string.Empty));
				SaveGame();
				break;
			// travel effect
			case "travel":
				// A pending force_travel replaces this action's destination with dataCtrl.nextHub
				// and is used up by this one trip.
				if (dataCtrl.overrideTravel)
				{
					dataCtrl.overrideTravel = false;
					effect = dataCtrl.nextHub;
				}
				// Music comes from the destination hub and is chosen at random from its list. An
				// empty list sets the music to "none".
				tempList = hubs[effect == "back" ? dataCtrl.previousHub : effect].GetComponent<HubController>().music;
				if (tempList.Count > 0)
				{
					tempString = tempList[UnityEngine.Random.Range(0, tempList.Count)];
					dataCtrl.ChangeMusic(tempString, tempList);
				}
				else
				{
					Debug.Log("travel action sets music = none");
					dataCtrl.ChangeMusic("none", tempList);
				}
				// "back" needs no hub of its own name in hubs: the music above is the previous
				// hub's, and this branch travels there.
				if (effect == "back")
				{
					SetCurrentHub(dataCtrl.previousHub);
				}
				else
				{
					SetCurrentHub(effect);
				}
				break;
			// Only arms the override. The move itself happens on the next "travel" action,
			// whatever destination that action names.
			case "force_travel":
				dataCtrl.overrideTravel = true;
				dataCtrl.nextHub = effect;
				break;
			// arena effect
			case "arena":
				// RefreshHub runs on the arena after it becomes current, in addition to the arena
				// refresh inside SetCurrentHub.
				SetCurrentHub(effect);
				hubs[dataCtrl.currentHub].GetComponent<HubController>().RefreshHub();;
				break;
			// equip new weapon
			case "equip":
				// The type decides the slot. A thing that is neither weapon nor outfit only clears
				// the target and prints the message.
				if (database.things[effect].type == "weapon")
				{
					dataCtrl.Player.equippedWeapon = effect;
				}

				if (database.things[effect].type == "outfit")
				{
					dataCtrl.Player.equippedOutfit = effect;
				}

				hubs[dataCtrl.currentHub].GetComponent<HubController>().SetTarget("none");
				UpdateAction("You equipped "  + database.things[effect].name + "!");
				break;
			// give reward
			case "reward":
				// "inspiration_point" grants one point directly. Any other effect must be a thing
				// key for AddThing.
				if (effect == "inspiration_point")
				{
					dataCtrl.Player.inspirationPoints += 1;
					UpdateAction("You received an inspiration point.");
				}
				else
				{
					AddThing(database.things[effect]);
				}
				break;
			// experience_percentage
			case "experience_percentage":
				// Grants 1 + expRequired * fraction, truncated. With expRequired 200 and "0.1",
				// that is 21 points before GiveExperience adds its bonuses.
				value = (int)(1 + dataCtrl.Player.expRequired * (float.Parse(effect)));
				GiveExperience(value, false);
				break;
			case "cleared_first_time_experience":
				if (!dataCtrl.newGamePlus)
				{
					value = (int)(1 + dataCtrl.Player.expRequired * (float.Parse(effect)));
				}
				else
				{
					// New Game Plus divides the fraction by three. With expRequired 200 and "0.3",
					// the grant is 21 instead of 61.
					value = (int)(1 + dataCtrl.Player.expRequired * (float.Parse(effect)/3));
				}
				GiveExperience(value, false);
				break;
			case "train_against_dummies":
				// The Debug.Log below draws one more random number, which advances Unity's shared
				// random sequence on each training.
				float roll = UnityEngine.Random.Range(0f, 1f);
				Debug.Log("traing_against_dummies roll = " + roll + " while Random.Range(0.0, 1.0) = " + UnityEngine.Random.Range(0f, 1.0f));
				// Success needs fewer past gains than the player's level and a roll below the
				// parsed chance. Each success adds 0.01 inner amplification and one counted
				// training. At level 5 with 5 trainings, only the "no longer beneficial" message
				// appears.
				if (dataCtrl.maxTrainings < dataCtrl.Player.level && roll < float.Parse(effect))
				{
					dataCtrl.maxTrainings++;
					dataCtrl.Player.innerAmplification += 0.01f;
					UpdateAction("Enduring hardships of your training has paid off.\nYour Inner Amplification permanently grows by 1%!");
				}
				else if (dataCtrl.maxTrainings >= dataCtrl.Player.level)
				{
					UpdateAction("Training is no longer beneficial. Come back later, when you are more experienced.");
				}
				else
				{
					UpdateAction("Training is no flower picking, but keep doing it. You can still achieve great results today.");
				}
				break;
			// purchase item
			case "purchase":
				// No gold is taken here. Any price arrives as goldCost, which PerformAction
				// charges before calling ParseEffect.
				AddThing(database.things[effect]);
				break;
			// treasure chest
			case "open_treasure_chest":
				// ActivateTreasureChest reads HubsTreasures for the current hub, so this action
				// needs that hub to hold a chest entry.
				dataCtrl.PlaySound("openChest");
				dataCtrl.PlaySound("upliftingHarp");
				ActivateTreasureChest();
				break;
			// loot
			case "loot":
				// Collects things of the requested loot category for which
				// CheckDuplicate(dataCtrl) is true, then awards one at random. An unknown category
				// falls back to common.
				List<Thing> tempLootList = new List<Thing>();
				Thing tempThing = null;

				switch (effect)
				{
					case "common":
						foreach (string key in database.things.Keys)
						{
							tempThing = database.things[key];
							if ( tempThing.lootCategory == "common" && tempThing.CheckDuplicate(dataCtrl))
							{
								tempLootList.Add(tempThing);
							}
						}
						break;
					case "uncommon":
						foreach (string key in database.things.Keys)
						{
							tempThing = database.things[key];
							if ( tempThing.lootCategory == "uncommon" && tempThing.CheckDuplicate(dataCtrl))
							{
								tempLootList.Add(tempThing);
							}
						}
						break;
					case "rare":
						foreach (string key in database.things.Keys)
						{
							tempThing = database.things[key];
							if ( tempThing.lootCategory == "rare" && tempThing.CheckDuplicate(dataCtrl))
							{
								tempLootList.Add(tempThing);
							}
						}
						break;
					// Uncommon things go in twice and rare things once. With 3 uncommon and 2
					// rare, the list has 8 entries, each uncommon has a 2/8 chance and each rare
					// 1/8.
					case "chamber_treasure":
						foreach (string key in database.things.Keys)
						{
							tempThing = database.things[key];
							if ( tempThing.lootCategory == "uncommon" )
							{
								if (tempThing.CheckDuplicate(dataCtrl))
								{
									tempLootList.Add(tempThing);
									tempLootList.Add(tempThing);
								}
							}
							else if (tempThing.lootCategory == "rare" && tempThing.CheckDuplicate(dataCtrl))
							{
								tempLootList.Add(tempThing);
							}
						}
						break;
					default:
						foreach (string key in database.things.Keys)
						{
							tempThing = database.things[key];
							if ( tempThing.lootCategory == "common" && tempThing.CheckDuplicate(dataCtrl))
							{
								tempLootList.Add(tempThing);
							}
						}
						break;
				}

				// The int Random.Range excludes its upper bound, so every index is valid. If
				// nothing qualified, the list is empty and indexing it throws.
				value = UnityEngine.Random.Range(0, tempLootList.Count);
				AddThing(tempLootList[value]);
				break;
			// gold
			case "gold":
				// Varies the amount by ±10% and truncates it before ChangeGold adds bonuses. "100"
				// gives 90 to 110, for example 104. New Game Plus makes that 156, and Golden
				// Current then doubles it to 312.
				int changeValue = (int)(int.Parse(effect) * UnityEngine.Random.Range(0.9f, 1.1f));
				ChangeGold(changeValue, false, false);
				break;
			// The exact flag skips the New Game Plus and Golden Current bonuses.
			case "gold_exact_amount":
				ChangeGold(int.Parse(effect), true, false);
				break;
			// These three store a choice on the current hub. Travel clears the target again
			// through SetCurrentHub.
			case "target":
				hubs[dataCtrl.currentHub].GetComponent<HubController>().SetTarget(effect);
				break;
			case "inspiration_filter":
				hubs[dataCtrl.currentHub].GetComponent<HubController>().inspirationFilter = effect;
				break;
			case "selling_filter":
				hubs[dataCtrl.currentHub].GetComponent<HubController>().sellingFilter = effect;
				break;
			case "sell":
				// Pays 30% of the value, truncated and without bonuses, so a value of 55 gives 16
				// gold. Only one copy is removed from the inventory.
				value = (int)(database.things[effect].value * 0.3f);
				ChangeGold(value, true, false);
				RemoveFromArray(dataCtrl.Items, effect);
				UpdateAction("You have sold "  + database.things[effect].name + "!");

				// if player sold currently equipped item
				if (dataCtrl.Player.equippedOutfit == effect && !Contains(dataCtrl.Items, effect))
				{
					// Equipment falls back to the defaults only when the last copy of the equipped
					// item was sold.
					dataCtrl.Player.equippedOutfit = "regular_clothes";
					UpdateAction("You have equipped "  + database.things["regular_clothes"].name + "!"); 
				}
				if (dataCtrl.Player.equippedWeapon == effect && !Contains(dataCtrl.Items, effect))
				{
					dataCtrl.Player.equippedWeapon = "fists";
					UpdateAction("You have equipped "  + database.things["fists"].name + "!"); 
				}
				break;
			case "blessing":
				if (effect == "soul_weave")
				{
					// Capacity = powerFactor * GetAmplification("average_roll"), rounded to an
					// int. Any other blessing becomes the new state, unless Hyperaemia blocks the
					// change.
					dataCtrl.capacitySoulWeave = Mathf.RoundToInt(database.things["soul_weave"].powerFactor * dataCtrl.GetAmplification("average_roll"));
					UpdateAction(database.things["soul_weave"].name + " has " + dataCtrl.capacitySoulWeave + " capacity points.");
				}
				else
				{
					ChangeCurrentState(effect);
				}
				break;
			case "engage_the_enemy":
				dataCtrl.PlaySound("nativeDrum");
				battleCtrl.ActivateBattleTab();
				break;
			// Attack and self-cast are handled the same way: the hub resolves the battle from the
			// effect and the things used.
			case "attack":
				dataCtrl.PlaySound("nativeDrum");
				hubs[dataCtrl.currentHub].GetComponent<HubController>().CalculateBattle(effect, currentlyUsing);
				break;
			case "self-cast":
				dataCtrl.PlaySound("nativeDrum");
				hubs[dataCtrl.currentHub].GetComponent<HubController>().CalculateBattle(effect, currentlyUsing);
				break;
			// Clears the messages before leaving for the victory scene.
			case "end_game":
				ResetConclusion();
				SceneManager.LoadScene("victory_screen");
				break;
			case "game_over":
				SceneManager.LoadScene("death_screen");
				break;
		}
	}

	// adding new thing to array
	public virtual void AddThing(Thing newThing)
	{
		// Inspirations are added only once, and a repeat adds no message. The inventory types may
		// be added again. A type not in this switch adds nothing and prints nothing.
		switch (newThing.type)
		{
			case "inspiration":
				if (!Contains(dataCtrl.Inspirations, newThing.tag))
				{
					dataCtrl.Inspirations.Add(newThing.tag);
					UpdateAction("You've learned: \n" + newThing.name + "!");
				}
				break;
			case "item":
				dataCtrl.Items.Add(newThing.tag);
				UpdateAction("You received: \n" + newThing.name + "!");
				break;
			case "valuable":
				dataCtrl.Items.Add(newThing.tag);
				UpdateAction("You received: \n" + newThing.name + "!"); 
				break;
			case "weapon":
				dataCtrl.Items.Add(newThing.tag);
				UpdateAction("You received: \n" + newThing.name + "!");
				break;
			case "outfit":
				dataCtrl.Items.Add(newThing.tag);
				UpdateAction("You received: \n" + newThing.name + "!");
				break;
			case "character":
				dataCtrl.Items.Add(newThing.tag);
				UpdateAction("You received: \n" + newThing.name + "!"); 
				break;
		}
	}

	/// <summary>
	/// Subtracts with a floor of zero. UseGold below follows the same rule.
	/// </summary>
	public virtual void UseWillpower(int value)
	{
		dataCtrl.Player.willpower = ((dataCtrl.Player.willpower - value) <= 0  ? 0 : dataCtrl.Player.willpower - value);
	}

	public virtual void UseGold(int value)
	{
		dataCtrl.Player.gold = ((dataCtrl.Player.gold - value) <= 0  ? 0 : dataCtrl.Player.gold - value);
	}

	/// <summary>
	/// Clamps to the range 0 to max. With 150 of 160, +20 gives 160. With 5, -8 gives 0.
	/// </summary>
	public virtual void ChangeWillpower(int value)
	{
		dataCtrl.Player.willpower = ((dataCtrl.Player.willpower + value) <= dataCtrl.Player.maxWillpower ? (dataCtrl.Player.willpower + value) >= 0 ? dataCtrl.Player.willpower + value : 0 : dataCtrl.Player.maxWillpower);
	}

	public virtual void ChangeCurrentState(string newState)
	{
		// While Hyperaemia is active no state change goes through this method, purification and
		// sleep included. Only the refusal message is added.
		if (dataCtrl.currentState == "hyperaemia")
			UpdateAction("The curse of Hyperaemia nullifies any attempts to change your state.\n");
		else
		{
			// The state is stored first. Only normal, refreshed and well-rested print a message
			// here.
			dataCtrl.currentState = newState;
			switch (newState)
			{
				case "normal":
					UpdateAction("You feel normal.\n");
					break;
				case "refreshed":
					UpdateAction("You feel refreshed.\n");
					break;
				case "well-rested":
					UpdateAction("You feel well-rested. \n");
					break;
			}
		}
	}

	/// <summary>
	/// Both panels must carry a TextBGController, or the lookup returns null.
	/// </summary>
	public virtual void UpdateTextBGControllers()
	{
		scenePanel.GetComponent<TextBGController>().UpdateNow();
		actionPanel.GetComponent<TextBGController>().UpdateNow();
	}
	
	public virtual void GivePlayer(string what, int amount)
	{
		// An amount of zero or less leaves out the number: ("apples", 3) gives "You've received 3
		// apples.", and ("apples", 0) gives "You've received apples.".
		UpdateAction("You've received "  + ((amount <= 0) ? string.Empty : amount + " ") + what + ".");
	}

	public virtual void UpdateAction(string text)
	{
		// Each message ends with a separator, so two calls produce "A\n\n***\n\nB\n\n***\n\n". The
		// displayed text is the dataCtrl copy.
		finalConclusion += text + "\n\n***\n\n";
		dataCtrl.finalConclusion += text + "\n\n***\n\n";
	}

	/// <summary>
	/// Collapses the action panel to zero size and hides it, so an empty conclusion takes no room
	/// in ChangeContentLength.
	/// </summary>
	public virtual void ResetConclusion()
	{
		finalConclusion = string.Empty;
		dataCtrl.finalConclusion = string.Empty;
		actionText.text = dataCtrl.finalConclusion;
		actionPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
		actionPanel.SetActive(false);
	}

	public virtual void DisplayFinalConclusion()
	{
		// Only shows text. Hiding the panel on an empty conclusion is left to ResetConclusion.
		if (dataCtrl.finalConclusion != string.Empty)
		{
			actionPanel.SetActive(true);
			actionText.text = dataCtrl.finalConclusion;
		}
	}

	public virtual void Flash()
	{
		refreshTimer = 0; // make page refresh happen on start of flash so we see everything at the end of flash

		// When flashing is off or has no duration, a transparent flash of 0.05 s still runs, so
		// the refresh and scroll logic in Update happens either way.
		if (dataCtrl.flashDuration > 0 && !dataCtrl.flashDisabled)
		{
			flashPanel.SetActive(true);
			flashTimer = dataCtrl.flashDuration;
			flash = true;
		}
		else
		{
			flashPanel.GetComponent<Image>().color = database.transparent;
			flashPanel.SetActive(true);
			flashTimer = 0.05f;
			flash = true;
		}
	}
	///////////////////////////////////////////////////////////////////////
	public virtual void DisplayHub()
	{
		// ClearActions runs before GetHub so that any button created afterwards starts at slot 0.
		// CheckFullGame runs first and can leave the scene.
		CheckFullGame();
		FindHubName();
		ClearActions();
		DisplayFinalConclusion();

		hubs[dataCtrl.currentHub].GetComponent<HubController>().GetHub();
	}

	public virtual void CreateDialogueButton(NPCController NPCScript)
	{
		// Placed in the next free slot. The width of -25 is relative to the parent's anchors, and
		// the height is 105.
		Transform newButton = Instantiate(DialogueButton, new Vector3(-12, 40 + 110*actionsAvailable, 0), Quaternion.identity);
		// pos & size
		newButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(-12, 40 + 110*actionsAvailable, 0);
		newButton.GetComponent<RectTransform>().sizeDelta = new Vector2(-25, 105);

		// send to canvas - like we don't it by the prefab? but this way seems to be necessary later
		newButton.transform.SetParent(content.transform, false);

		// change text
		newButton.GetChild(0).GetComponent<Text>().text = NPCScript.GetDialogueButtonText();
		// The lambda calls RandomDialogue at click time, so each click can get a fresh line.
		newButton.GetComponent<DialogueButtonController>().dialogue = () => NPCScript.RandomDialogue();

		// removeWaiting turns the talking delay off. CreateActionButton does the same for
		// actionDuration.
		newButton.GetComponent<DialogueButtonController>().talkingTime = (dataCtrl.removeWaiting == false) ? NPCScript.talkingTime : 0;
		newButton.GetComponent<DialogueButtonController>().dialogueText = NPCScript.GetDialogueButtonText();
		NPCScript.buttonTextView = newButton.GetChild(0).GetComponent<Text>();
		dataCtrl.UpdateFont(newButton.GetChild(0).GetComponent<Text>());

		if (dataCtrl.premium_MightySupporter && dataCtrl.premiumButtonColors)
		{
			newButton.GetComponent<Button>().colors = database.premiumColors;
			newButton.GetChild(0).GetComponent<Text>().color = database.premiumColor;
		}

		actionsAvailable++;
	}

	/// <summary>
	/// Same layout and wiring as CreateDialogueButton, reusing the same prefab and controller for
	/// an ExamineController.
	/// </summary>
	public virtual void CreateExaminationButton(ExamineController ExamineScript)
	{
		Transform newButton = Instantiate(DialogueButton, new Vector3(-12, 40 + 110*actionsAvailable, 0), Quaternion.identity);
		// pos & size
		newButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(-12, 40 + 110*actionsAvailable, 0);
		newButton.GetComponent<RectTransform>().sizeDelta = new Vector2(-25, 105);

		// send to canvas - like we don't it by the prefab? but this way seems to be necessary later
		newButton.transform.SetParent(content.transform, false);

		// change text
		newButton.GetChild(0).GetComponent<Text>().text = ExamineScript.GetDialogueButtonText();
		newButton.GetComponent<DialogueButtonController>().dialogue = () => ExamineScript.RandomDialogue();

		newButton.GetComponent<DialogueButtonController>().talkingTime = (dataCtrl.removeWaiting == false) ? ExamineScript.talkingTime : 0;
		newButton.GetComponent<DialogueButtonController>().dialogueText = ExamineScript.GetDialogueButtonText();
		ExamineScript.buttonTextView = newButton.GetChild(0).GetComponent<Text>();
		dataCtrl.UpdateFont(newButton.GetChild(0).GetComponent<Text>());

		if (dataCtrl.premium_MightySupporter && dataCtrl.premiumButtonColors)
		{
			newButton.GetComponent<Button>().colors = database.premiumColors;
			newButton.GetChild(0).GetComponent<Text>().color = database.premiumColor;
		}

		actionsAvailable++;
	}

	public virtual void CreateActionButton(string objectID, string enableID, string buttonText, string actionType, string actionEffect, float actionDuration, int actionWillpowerCost, int actionHealthCost, int actionGoldCost, string actionLabel, UnityScript.Lang.Array passedUsing, string conclusion, List<QuestTrigger> questTrigger)
	{
		// Each used thing's willpowerCost is added to the cost passed in. The overrides below
		// replace this sum in their cases, and the last one that applies wins.
		foreach (string tempString in passedUsing)
		{
			actionWillpowerCost += database.things[tempString].willpowerCost;
		}

		// willpower cost amplification
		// the effect has to be in the first index of an array
		// this is becayse of the fact that we don't want to spend more Willpower than it's cast the first time - even if we use 3 stones etc.
		if (passedUsing.length == 1)
		{ 
			// willpower
			actionWillpowerCost = dataCtrl.GetAmplifiedWillpowerCost((string)passedUsing[0]); 

			// health
			if (database.things[(string)passedUsing[0]].properties[0] == "blood")
			{
				// With a single blood-school thing, the health cost is 5 for Hemic Retribution, or
				// else maxHealth * powerFactor truncated. With max 30 and a factor of 0.1 the cost
				// is 3.
				if (object.Equals(passedUsing[0], "hemic_retribution"))
				{
					actionHealthCost = 5;
				}
				else
				{
					actionHealthCost = (int)(dataCtrl.Player.maxHealth*database.things[(string)passedUsing[0]].powerFactor);
				}
			}
		}

		// A Soul Weave effect replaces the cost with its own amplified cost.
		if (actionEffect == "soul_weave")
		{
			actionWillpowerCost = dataCtrl.GetAmplifiedWillpowerCost("soul_weave");
		}

		// for Fate quake as it alreay has 55% willpower cost by default
		if (passedUsing.length > 0 && database.things[(string)passedUsing[0]].tag == "fate_quake")
			actionWillpowerCost = (int)(dataCtrl.Player.maxWillpower * 0.55f);

		UnityEngine.Mathf.RoundToInt((float)actionWillpowerCost);

		// add caption
		if (actionType == "reward")
		{
			// Reward buttons show the item's stats. Amplification and authority appear only when
			// above zero.
			switch (database.things[actionEffect].type)
			{
				case "weapon":
					buttonText += "\nReceive item: " + "[Base damage: " + database.things[actionEffect].damage + "]" +
					          ((database.things[actionEffect].amplification > 0)
						          ? (" [Amplification: " + database.things[actionEffect].amplification + "%]")
						          : string.Empty) +
					          ((database.things[actionEffect].authority > 0)
						          ? (" [Authority: " + database.things[actionEffect].authority + "]")
						          : string.Empty);
					break;
				case "outfit":
					// Protection is stored as a fraction, so 0.15 shows as "[Protection: 15%]".
					buttonText += "\nReceive item: " + "[Protection: " + database.things[actionEffect].protection * 100 +
					          "%]" +
					          ((database.things[actionEffect].amplification > 0)
						          ? (" [Amplification: " + database.things[actionEffect].amplification + "%]")
						          : string.Empty) +
					          ((database.things[actionEffect].authority > 0)
						          ? (" [Authority: " + database.things[actionEffect].authority + "]")
						          : string.Empty);
					break;
			}
		}

		// Same slot layout as the dialogue buttons: y = 40 + 110 per existing button.
		Transform newButton = Instantiate(ActionButton, new Vector3(-12, 40 + 110 * actionsAvailable, 0), Quaternion.identity);
		// pos & size
		newButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(-12, 40 + 110 * actionsAvailable, 0);
		newButton.GetComponent<RectTransform>().sizeDelta = new Vector2(-25, 105);

		// send to canvas - like we don't it by the prefab? but this way seems to be necessary later
		newButton.transform.SetParent(content.transform, false);

		// change text
		newButton.GetChild(0).GetComponent<Text>().text = buttonText;

		// change variables
		var buttonController = newButton.GetComponent<ActionButtonController>();
    	buttonController.objectID = objectID;
    	buttonController.enableID = enableID;
    	buttonController.buttonText = buttonText;
    	buttonController.actionType = actionType;
   		buttonController.actionEffect = actionEffect;
    	// The button keeps the final costs computed above, and PerformAction charges those values.
    	buttonController.actionDuration = (dataCtrl.removeWaiting == false) ? actionDuration : 0;
    	buttonController.willpowerCost = actionWillpowerCost;
    	buttonController.healthCost = actionHealthCost;
		buttonController.goldCost = actionGoldCost;
    	buttonController.actionLabel = actionLabel;
    	buttonController.passedUsing = passedUsing;

    	buttonController.actionConclusion = conclusion;
		buttonController.questTrigger = questTrigger;

		// font
		dataCtrl.UpdateFont(newButton.GetChild(0).GetComponent<Text>());
		// colors
		if (passedUsing.length >= 1)
		{
			// A school color block is used when things are used, with white text for spirit, blood
			// and order. The action-type colors below replace it.
			newButton.GetComponent<Button>().colors = database.schools[database.things[(string)passedUsing[0]].properties[0]].colorBlock;
			if (database.things[(string)passedUsing[0]].properties[0] == "spirit" || database.things[(string)passedUsing[0]].properties[0] == "blood" || database.things[(string)passedUsing[0]].properties[0] == "order")
			{
				newButton.GetChild(0).GetComponent<Text>().color = database.white;
			}
			else
			{
				newButton.GetChild(0).GetComponent<Text>().color = database.black;
			}
		}
		else if (dataCtrl.premium_MightySupporter && dataCtrl.premiumButtonColors)
		{
			newButton.GetComponent<Button>().colors = database.premiumColors;
			newButton.GetChild(0).GetComponent<Text>().color = database.premiumColor;
		}

		// arcanum targeting
		if (actionType == "target")
		{
			newButton.GetComponent<Button>().colors = database.arcanumColors;
			newButton.GetChild(0).GetComponent<Text>().color = database.white;
		}

		// meditate
		if (actionType == "meditate" || actionType == "meditate_potently")
		{
			newButton.GetComponent<Button>().colors = database.meditationColors;
			newButton.GetChild(0).GetComponent<Text>().color = database.black;
		}

		// meditate
		if (actionType == "heal_and_willpower")
		{
			newButton.GetComponent<Button>().colors = database.meditationColors;
			newButton.GetChild(0).GetComponent<Text>().color = database.black;
		}

		// willpower
		if (actionType == "willpower")
		{
			newButton.GetComponent<Button>().colors = database.willpowerColors;
			newButton.GetChild(0).GetComponent<Text>().color = database.black;
		}

		// heal
		if (actionType == "heal")
		{
			newButton.GetComponent<Button>().colors = database.healthColors;
			newButton.GetChild(0).GetComponent<Text>().color = database.black;
		}

		// disable if not enough willpower
		if (actionWillpowerCost > dataCtrl.Player.willpower || actionHealthCost >= dataCtrl.Player.health || actionGoldCost > dataCtrl.Player.gold)
		{
			// A button is disabled when willpower or gold is short, or when the health cost would
			// take health to zero or below. At 5 health a cost of 5 is disabled, while 10
			// willpower covers a cost of 10.
			newButton.GetComponent<Button>().interactable = false;
			newButton.GetChild(0).GetComponent<Text>().color = database.black;
		}

		actionsAvailable++;
	}

	public virtual void ClearActions()
	{
		// Destroy takes effect at the end of the frame, so old and new buttons coexist until then.
		// The slot count is still reset at once.
		GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("ActionButton");

		foreach (GameObject go in gameObjects)
		{
			Destroy(go);
		}
		actionsAvailable = 0;
	}
	
	public virtual void UpdateLuck()
	{
		// The int Random.Range excludes 5, so luck is 1 to 4.
		dataCtrl.currentLuck = UnityEngine.Random.Range(1, 5);
	}

	///////////////////////////////////////////////////////////////////////
	// treasure chest stuff
	public virtual void CheckTreasureChests()
	{
		int limit = (int)(treasureHubs * 0.33f); // a third of the treasure-enabled hubs will receive a chest

		HubController hub = null;
		int chance = 0;
		// Existing entries count toward the limit, and a pass skips hubs that have treasures
		// disabled or already hold a chest. With 10 treasure hubs the limit is 3. With 2 hubs it
		// is 0, and nothing is added.
		while (dataCtrl.HubsTreasures.Count < limit)
		{
			foreach (string key in hubs.Keys)
			{
				hub = hubs[key].GetComponent<HubController>(); // taking hub controller
				if (hub.enableTreasures == false || dataCtrl.HubsTreasures.ContainsKey(hub.HubTag) == true)
				{
					continue;
				}

				Debug.Log("Trying to add a Treasure Chest to " + hub.HubTag + ".");

				// chance stays 0, so each eligible hub succeeds with probability (treasureHubs -
				// 1) / treasureHubs, which is 90% with 10 hubs. Failed hubs are retried on the
				// next pass of the while loop.
				if (UnityEngine.Random.Range(chance, treasureHubs) != 0)
				{
					List<TreasureChest> tempList = new List<TreasureChest>();
					
					// Range(0, 3) gives 0, 1 or 2, so two in three chests are locked.
					bool locked = (UnityEngine.Random.Range(0, 3) == 0) ? false : true;
					string reward = null;
					// rand runs from 1 to 99: 34 values give little, 33 give medium and 32 give
					// large.
					int rand = UnityEngine.Random.Range(1, 100);
					if (rand <= 34)
					{
						reward = "little";
					}
					else if (rand <= 67)
					{
						reward = "medium";
					}
					else if (rand <= 99)
					{
						reward = "large";
					}
					
					tempList.Add(new TreasureChest(hub.HubTag, locked, reward));

					dataCtrl.HubsTreasures.Add(hub.HubTag, tempList); // add
					
					Debug.Log("Added Treasure Chest to " + hub.HubTag + "!");
				}

				if (dataCtrl.HubsTreasures.Count >= limit)
				{
					break;
				}
			}
		}
	}

	public virtual void AddTreasureChests()
	{
		List<TreasureChest> tempList = null;
		GameObject treasureActionButton = null;
		GameObject treasureEnablerButton = null;
		HubController hub = null;

		foreach (string hubName in dataCtrl.HubsTreasures.Keys)
		{
			// HubsTreasures is keyed by HubTag, so this lookup needs hubs to use the same keys.
			hub = hubs[hubName].GetComponent<HubController>();

			tempList = dataCtrl.HubsTreasures[hub.HubTag];
			foreach (TreasureChest treasure in tempList)
			{
				// Each chest gets a chest action button that starts disabled and a nearby-enabler
				// button, both placed under the hub's transform.
				treasureActionButton = Instantiate(this.TreasureChest);
				treasureActionButton.transform.SetParent(hubs[hubName].GetComponent<Transform>(), false);

				treasureEnablerButton = Instantiate(TreasureChestNearby);
				treasureEnablerButton.transform.SetParent(hubs[hubName].GetComponent<Transform>(), false);

				ActionController chestControl = treasureActionButton.GetComponent<ActionController>();
				chestControl.objectID = treasure.objectID;
				chestControl.disabled = true;
				if (treasure.locked)
				{
					// A locked chest requires the first predefined lock property before it can be
					// opened.
					chestControl.requiredProperties.Add(database.predefinedLock[0]);
				}

				ActionController enablerControl = treasureEnablerButton.GetComponent<ActionController>();
				enablerControl.enableThis = treasure.enableThis;
				enablerControl.objectID = treasure.enablerID;
			}
		}
	}

	public virtual void ActivateTreasureChest()
	{
		// Every element is set to alpha 0 before the tab is shown, so Update's fade starts from
		// invisible.
		openingTreasure = true;
		treasureTimer = 0;

		// fade out
		Color tempColor = TreasureChestTab.GetComponent<Image>().color;
		tempColor.a = 0;
		TreasureChestTab.GetComponent<Image>().color = tempColor;

		// fade out
		tempColor = TreasureTitle.color;
		tempColor.a = 0;
		TreasureTitle.color = tempColor;

		tempColor = TreasureTitle.transform.parent.GetComponent<Image>().color;
		tempColor.a = 0;
		TreasureTitle.transform.parent.GetComponent<Image>().color = tempColor;

		tempColor = TreasureText.color;
		tempColor.a = 0;
		TreasureText.color = tempColor;

		tempColor = TreasureText.transform.parent.GetComponent<Image>().color;
		tempColor.a = 0;
		TreasureText.transform.parent.GetComponent<Image>().color = tempColor;

		tempColor = TreasureButtonA.GetComponent<Image>().color;
		tempColor.a = 0;
		TreasureButtonA.GetComponent<Image>().color = tempColor;

		tempColor = TreasureButtonA.transform.GetChild(0).GetComponent<Text>().color;
		tempColor.a = 0;
		TreasureButtonA.transform.GetChild(0).GetComponent<Text>().color = tempColor;

		tempColor = TreasureButtonB.GetComponent<Image>().color;
		tempColor.a = 0;
		TreasureButtonB.GetComponent<Image>().color = tempColor;

		tempColor = TreasureButtonB.transform.GetChild(0).GetComponent<Text>().color;
		tempColor.a = 0;
		TreasureButtonB.transform.GetChild(0).GetComponent<Text>().color = tempColor;

		// Matches the treasure text font to the player's chosen font.
		TreasureText.font = dataCtrl.fonts[dataCtrl.currentFont];

		TreasureButtonA.gameObject.SetActive(false);
		TreasureButtonB.gameObject.SetActive(false);

		// set colors
		TreasureButtonA.colors = 
		(!dataCtrl.premiumButtonColors) ?
		database.actionColors :
		database.premiumColors;

		// Only premiumButtonColors is checked here, and the label is white on action colors or
		// black on premium ones.
		TreasureButtonA.transform.GetChild(0).GetComponent<Text>().color =
		(!dataCtrl.premiumButtonColors) ?
		database.white :
		database.black;

		TreasureButtonB.colors = 
		(!dataCtrl.premiumButtonColors) ?
		database.actionColors :
		database.premiumColors;

		TreasureButtonB.transform.GetChild(0).GetComponent<Text>().color =
		(!dataCtrl.premiumButtonColors) ?
		database.white :
		database.black;
		
		string line = null;
		string buttonA = null;
		string buttonB = null;
		
		// find treasure reward
		string reward = dataCtrl.HubsTreasures[dataCtrl.currentHub][0].reward;
		// Little gives 110 gold and 8% of expRequired, medium 140 and 11%, large 170 and 14%. An
		// unknown reward keeps the previous chest's values.
		if (reward == "little")
		{
			treasureGold = 110;
			treasureExp = (int)(dataCtrl.Player.expRequired * 0.08f);
		}
		else if (reward == "medium")
		{
			treasureGold = 140;
			treasureExp = (int)(dataCtrl.Player.expRequired * 0.11f);
		}
		else if (reward == "large")
		{
			treasureGold = 170;
			treasureExp = (int)(dataCtrl.Player.expRequired * 0.14f);
		}

		line = "You’ve just found an antiquity of a " + dataCtrl.HubsTreasures[dataCtrl.currentHub][0].reward + " value inside the treasure chest.";
		// back = true returns the bonus-adjusted gold without paying it, so 140 shows as 210 in
		// New Game Plus.
		line += "\n\nYou can sell it to the common folk for some gold." + "\nYou estimate that this antiquity is worth about " + ChangeGold(treasureGold, false, true) + " gold on the free market.";

		buttonA = "+" + ChangeGold(treasureGold, false, true) + " gold";

		TreasureButtonA.transform.GetChild(0).GetComponent<Text>().text = buttonA;
		TreasureButtonA.gameObject.SetActive(true);

		// The experience choice is offered only when "Building reputation" is in the journal.
		if (dataCtrl.PlayerQuests.ContainsKey("Building reputation") && dataCtrl.PlayerQuests["Building reputation"] >= 0)
		{
			// A preview through GiveExperience with back set, shown as a percent of expRequired.
			// With expRequired 500, medium gives 55, iteration 2 makes it 66, and it shows
			// "13.20%".
			line += "\n\nYou can hand it over to the Monastery's Vault and assist in its examination for some experience." + "\nLearning more about this antiquity would grant around " + (100f * GiveExperience(treasureExp, true) / dataCtrl.Player.expRequired).ToString("F2") + "%" + " experience.";

			buttonB = "+" + (100f * GiveExperience(treasureExp, true) / dataCtrl.Player.expRequired).ToString("F2") + "%" + " experience";
			TreasureButtonB.transform.GetChild(0).GetComponent<Text>().text = buttonB;
			TreasureButtonB.gameObject.SetActive(true);
		}

		line += "\n\nWhat do you want to do with it?";

		TreasureText.text = line;

		TreasureChestTab.SetActive(true);
	}

	// button A - selling loot
	public virtual void ParseTreasureButtonA()
	{
		// Pays without the exact flag, so the bonuses match the preview shown on the button.
		ChangeGold(treasureGold, false, false);

		dataCtrl.PlaySound("button");
		DeactivateTreasureChest();
	}

	// button B - giving loot
	public virtual void ParseTreasureButtonB()
	{
		GiveExperience(treasureExp, false);

		dataCtrl.PlaySound("button");
		DeactivateTreasureChest();
	}

	public virtual void DeactivateTreasureChest()
	{
		// Redraws the hub so the gold or experience messages appear before the tab closes.
		Flash();
		DisplayHub();
		DisplayFinalConclusion();
		TreasureChestTab.SetActive(false);
	}

	///////////////////////////////////////////////////////////////////////
	// hub support
	public virtual void RefreshSites()
	{
		foreach (string key in hubs.Keys)
		{
			// SendMessage requires a receiver by default, so a hub without a RefreshSite method
			// logs an error.
			hubs[key].SendMessage("RefreshSite");
		}
	}

	public virtual void RefreshHubs()
	{
		foreach (string key in hubs.Keys)
		{
			hubs[key].SendMessage("RefreshHub");
		}
	}
	///////////////////////////////////////////////////////////////////////
	// discussable stuff
	// these scripts are here because they are connected to GameController
	
	// refresh difficulty scaling: inits when one assigns the difficulty after changes in the menus
	public virtual void RefreshDifficultyScaling()
	{
		// Broadcasts only when the chosen difficulty differs from the one last applied, and it
		// records the new value first.
		if (dataCtrl.currentDifficulty == dataCtrl.gameDifficulty)
		{
			Debug.Log("dataCtrl.currentDifficulty (" + dataCtrl.currentDifficulty + ") and (" + dataCtrl.gameDifficulty + ") are the same. Returning from difficulty scaling!");
		}
		else
		{
			dataCtrl.currentDifficulty = dataCtrl.gameDifficulty;
			Debug.Log("REFRESHING DIFFICULTY SCALING!");

			foreach (string key in hubs.Keys)
			{
				hubs[key].SendMessage("RefreshDifficulty");
			}
		}
	}

// CHANGEGOLD
	public virtual int ChangeGold(int value, bool exactAmount, bool back)
	{
		// bonuses only apply when the amount is not exact
		if (exactAmount == false)
		{
			// gamePlus Effect
			if (value > 0 && dataCtrl.newGamePlus == true)
			{
				// Bonuses apply only to positive amounts that are not exact. New Game Plus adds
				// 50% (truncated), then Golden Current doubles: 101 becomes 151 and then 302.
				Debug.Log("newGame+ is now adding +50% to incoming gold amount: " + value);
				value += (int)(value * 0.5f);
				Debug.Log("incoming gold value after the increase: " + value);
			}
	
			if (value > 0 && dataCtrl.currentState == "golden_current")
			{
				Debug.Log("golden current is now doubling incoming gold amount: " + value);
				value *= 2;
				Debug.Log("incoming gold value after doubling: " + value);
			}
		}

		// With back set, only the adjusted amount is returned, and gold and messages are
		// untouched.
		if (!back)
		{
			// Gold is floored at zero, but the loss message reports the full amount. With 10 gold,
			// a change of -30 leaves 0 and reports 30 lost.
			dataCtrl.Player.gold = ((dataCtrl.Player.gold + value) >= 0  ? dataCtrl.Player.gold + value : 0);
			
			if (value < 0)
			{
				UpdateAction("You have lost " + (value*-1) + " Gold.");
			}
			else if (value > 0)
			{
				UpdateAction("You have received " + value + " Gold." );
			}
			return 0;
		}
		else
		{
			// The preview returns the adjusted amount. The paying branch above returns 0.
			return value;
		}
	}

	public virtual int GiveExperience(int value, bool back)
	{
		// iteration
		if (dataCtrl.iteration > 0)
		{
			// Each iteration adds 10%, so iteration 3 multiplies by 1.3. Spectral Insight then
			// multiplies by 1 + powerFactor, and each step truncates.
			float iterationBonusFactor = 1f + 0.1f*dataCtrl.iteration;
			value = (int)(value*iterationBonusFactor);
		}

		// Spectral Insight
		if (Contains(dataCtrl.Items, "spectral_insight"))
		{
			value = (int)(value * (1f + database.things["spectral_insight"].powerFactor));
		}
		
		if (back)
		{
			return value;
		}
		else
		{
			// give experience
			UpdateAction("You have accumulated " + value + " experience points.");
			// Points are added one at a time, so a large grant can level up more than once. Each
			// point is checked against expRequired as it stands after any earlier level-up in the
			// same grant.
			for (int i = 0; i < value; i++)
			{
				dataCtrl.Player.experience += 1;
				if (dataCtrl.Player.experience >= dataCtrl.Player.expRequired)
				{
					// Health is captured before LevelUp and written back, so a level-up leaves
					// current health as it was, capped only at the new maximum.
					int previousHealth = dataCtrl.Player.health;
					dataCtrl.Player.LevelUp();
					dataCtrl.Player.maxHealth = GetPlayerMaxHealth(dataCtrl.Player.level);
					dataCtrl.Player.maxWillpower = GetPlayerMaxWillpower(dataCtrl.Player.level);
					dataCtrl.Player.health = previousHealth;
					dataCtrl.Player.health = (dataCtrl.Player.health <= dataCtrl.Player.maxHealth ? dataCtrl.Player.health : dataCtrl.Player.maxHealth);
					dataCtrl.Player.willpower = (dataCtrl.Player.willpower <= dataCtrl.Player.maxWillpower ? dataCtrl.Player.willpower : dataCtrl.Player.maxWillpower);
					// These per-level flags are cleared on each level gained.
					dataCtrl.hasRetrospected = false;
					dataCtrl.calledDragon = false;
					dataCtrl.hasTrained = false;
					dataCtrl.usedSoulWeave = false;
					dataCtrl.PlaySound("ambientChorus");
					UpdateAction("You leveled up!\nYour power grows.\nLearn a new Inspiration using your Arcanum in Character tab!");
				}
			}
			return 0;
		}
	}
	
	// math things
	public virtual int GetPlayerMaxHealth(int level)
	{
		// Base 10 plus 1 per level above 1, so level 12 gives 21. Level 1 or below gives 10.
		int result = 10;
		for (int i = level; i > 1; i--)
		{
			result += 1; // each level gives +1
		}
		// The cap reads dataCtrl.Player.level, not the level argument. From there, 29 or more
		// becomes 30, so level 20 gives 30. Extra health is added after the cap.
		if (dataCtrl.Player.level >= 20)
		{
			result = (result < 29 ? result : 30);
		}

		result += (dataCtrl.extraMaxHealth * 1);

		return result;
	}

	public virtual int GetPlayerMaxWillpower(int level)
	{
		int result = 10;
		for (int i = level; i > 1; i--)
		{
			// Adds i * 0.77 for each level from the top down to 2, truncating each step. Level 3
			// gives 10 + 2.31 = 12, then 12 + 1.54 = 13.
			result = (int)(result + i*0.77f);
		}
		// From level 20 on, totals of 162 or more become 160. Each extraMaxWillpower then adds 12.
		if (level >= 20)
		{
			result = (result < 162 ? result : 160);
		}

		result += (dataCtrl.extraMaxWillpower * 12);

		return result;
	}
	//////////////////////////////////////////////////////////////////////
	// TEMP SCRIPTS

	public virtual void TryRefundingOldStats()
	{
		// Runs once, because the flag is set at the end.
		if (!dataCtrl.newStatSystem)
		{
			// Removes the amplification earned by training, then converts what remains into
			// inspiration points at 20 per 1.0. For example, 0.30 with 5 trainings leaves 0.25,
			// which gives 5 points.
			dataCtrl.Player.innerAmplification -= dataCtrl.maxTrainings / 100f;
			dataCtrl.maxTrainings = 0;
			dataCtrl.Player.inspirationPoints = (int)(dataCtrl.Player.inspirationPoints + (dataCtrl.Player.innerAmplification / 5 * 100));
			dataCtrl.Player.innerAmplification = 0;
			dataCtrl.Player.maxHealth = 30;
			dataCtrl.Player.maxWillpower = 160;
			dataCtrl.newStatSystem = true;
		}
	}

	///////////////
	// AUTOMATICALLY BELLOW
	///////////////


	// removing string from UnityScript array
	public virtual void RemoveFromArray(UnityScript.Lang.Array a, string obj)
	{
		// Removes only the first match. object.Equals compares boxed strings by value.
		for (int i = 0; i < a.length; i++)
		{
			if (object.Equals(a[i], obj))
			{
				a.RemoveAt(i);
				break;
			}
		}
	}

	// finding string inside UnityScript array
	public virtual bool Contains(UnityScript.Lang.Array a, string obj)
	{
		// Linear search using the same value comparison as RemoveFromArray.
		for (int i = 0; i < a.length; i++)
		{
			if (object.Equals(a[i], obj))
			{
				return true;
			}
		}
		return false;
	}

	// finding string inside List
	public virtual bool ListContains(List<string> l, string obj)
	{
		// Uses string ==, which compares by value.
		for (int i = 0; i < l.Count; i++)
		{
			if (l[i] == obj)
			{
				return true;
			}
		}
		return false;
	}

	//dataCtrl finder:
	public virtual void FindDataController()
	{
		// When no object carries the tag, dataCtrl keeps whatever value it already had, and only a
		// log line is written.
		var data = GameObject.FindWithTag("DataController");
		if (data != null)
			dataCtrl = (DataController)data.GetComponent(typeof(DataController));
		if (dataCtrl == null)
			Debug.Log("Cannot find 'DataController' script");
	}
}
