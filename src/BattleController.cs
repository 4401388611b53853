/*
 * Runs a hub's battle screen and the hub's own enemy roster. Awake looks up the controllers and
 * the database, turns the inspector enum choices into a passage string and an entry time in
 * seconds, and builds the music lists. Start creates enemies from the enemyList tags and
 * reconciles them with the list kept in dataCtrl.HubsEnemies under HubTag. ActivateBattleTab
 * resets the selection state and shows the tab. The Parse*Button methods toggle target, mystery,
 * filter and action choices, then refresh every tagged button and info panel. DeactivateBattleTab
 * saves the enemies, pays the rewards and hides the tab.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Hash = Boo.Lang.Hash;

[System.Serializable]
public partial class BattleController : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake from the object tagged "GameController"; the database comes from the
	/// object tagged "DataController".
	/// </summary>
	public GameController gCtrl;
	public DataController dataCtrl;
	public Database database;

	public GameObject HPPanel;
	public Text HPText;
	public GameObject WPPanel;
	public Text WPText;
	/// <summary>
	/// While flash is set, Update calls SwitchAnchoredPosition every frame and once more when
	/// flashTimer runs out, then clears the flag.
	/// </summary>
	public bool flash  =  false;
	public float flashTimer  =  0.0f;
	public HubController cHubCtrl;
	public GameObject battleTab;

	public GameObject bTargetTab;
	public GameObject bActionTab;
	public GameObject bLogTab;
	/// <summary>
	/// DisplayBattleTab acts only on "bTargetTab", "bActionTab" and "bLogTab"; any other value
	/// leaves the panels as they are.
	/// </summary>
	public string currentTab;
	/// <summary>
	/// The selection fields use "none" as their unset marker. Awake, ActivateBattleTab and the
	/// Parse*Button methods put them back to it.
	/// </summary>
	public string currentTarget  =  "none";
	public string currentTargetType  =  "none";
	public string currentMystery  =  "none";
	/// <summary>
	/// ParseMysteryButton adds and removes entries here, and "any" empties the list.
	/// </summary>
	public List <string> currentMysteries;
	public string currentFilter  =  "none";
	public string currentAction  =  "none";
	public string currentActionType 	 =  "none";
	public string currentActionLog  =  string.Empty;
	/// <summary>
	/// Costs of the selected action, unboxed from ParseActionButton's arguments and set back to 0
	/// when the action is deselected.
	/// </summary>
	public int currentActionWPCost  =  0;
	public int currentActionHPCost  =  0;
	public string currentActionExpend  =  string.Empty;

	public Transform bTargetButton;
	public Transform bTargetInfo;
	public Transform bActionInfo;
	public Transform bMysteryButton;
	public Transform bFilterButton;
	public Transform bActionButton;
	public Transform bLog;

	public GameObject aTContent;
	public GameObject hTContent;
	public GameObject mFContent;
	public GameObject aFContent;
	public GameObject aBContent;
	public GameObject targetInfoContent;
	public GameObject actionInfoContent;
	public GameObject battleLogContent;

	public int bActionButtonCount  =  0;

	/// <summary>
	/// Counted down in Update. When it reaches zero, mDoubleClickTag is cleared and the
	/// double-click window closes.
	/// </summary>
	public float mDoubleClickTimer  =  0.0f;
	public string mDoubleClickTag;
	/// <summary>
	/// Read after the log tab has run its action. A non-empty value switches to that tab and is
	/// then emptied.
	/// </summary>
	public string returnToTab;

	[TextArea(3,10)]
	public string finalBattleLog;

    public string update  =  string.Empty;
    public string selfUpdate  =  string.Empty;
    public string allyUpdate  =  string.Empty;
    public string enemyUpdate  =  string.Empty;
    public string preExclamation  =  string.Empty;

    /// <summary>
    /// Rewards collected during a battle. ActivateBattleTab zeroes them, and DeactivateBattleTab
    /// pays each one only if it is positive, then zeroes it.
    /// </summary>
    public int calculatedExperience  =  0;
    public int calculatedGoldPrize  =  0;

    public TextGenerator textGen;
    public TextGenerationSettings generationSettings;

    public Button bConfirmTheTarget;
    public Button bChangeTheTarget;
    public Button bConfirmTheAction;

    public float playerSpeed;

    public string battlefieldState;
    public List<string> targets;
    public List<Enemy> livingEnemies;

    public string originallyUsed  =  string.Empty;

    public List<string> missFlavorTexts  =  new List<string>();

    public float maxPlayerStun;
    public float playerStunnedFor;

    public int baseDamage;
    public bool amplify;
    public int damageDealt;
    public int dodgeChance;
    public int enemyAccuracy;
    public int damageReceived;
    public float damageMitigated;
    public bool vulnerable;
    public string vulnerabilityName;
    public string resistanceName;
    public Enemy enemy;
    public bool lifesteal;
    public int lifeStolen;
    public int healthRegenerated;
    public int healthAbsorbed;
    public int bloodCost;



	[HideInInspector]
	public List <string> battleMusic;
	[HideInInspector]
	public List <string> music;
	[HideInInspector]
	public List <string> ambience;

	public List <musicTrack> battleMusicBackground;
	public List <musicTrack> musicBackground;
	public List <ambienceTrack> ambienceBackground;

	public Hash musicTracks;
	/// <summary>
	/// Maps each timeType to seconds. Awake reads the entry for chooseEnterTime into enterTime.
	/// </summary>
	public Hash timeTypes  =  new Hash {
		{ timeType.quick_1s, 1 },
		{ timeType.instant_0s, 0 },
		{ timeType.short_time_3s, 3 },
		{ timeType.medium_time_5s, 5 },
		{ timeType.long_time_10s, 10 },
		{ timeType.meditation_time_7s, 7 }
	};
	/// <summary>
	/// Maps each passageType to the string that Awake stores in passage.
	/// </summary>
	public Hash passageTypes  =  new Hash {
		{ passageType.both_ways, "both_ways" },
		{ passageType.leave, "leave" },
		{ passageType.enter, "enter" },
		{ passageType.none, "none" }
	};
	public Hash questIDs;

	[Space(10)]
	public bool site  =  false;
	[Space(10)]
	public string HubTag  =  "?";
	public string HubName  =  "default name";
	[Space(1)]
	public bool outdoors  =  false;
	[Space(7)]
	public bool allowSaving  =  false;
	[Space(7)]
	public timeType chooseEnterTime;
	[HideInInspector]
	public float enterTime  =  3;
	[Space(7)]
	public passageType choosePassageType;
	[HideInInspector]
	public string passage;
	[Space(7)]
	public List <thingProperty> requiredProperties;

	[Space(30)]
	public bool clearable  =  false;
	public bool arena  =  false;
	public bool safeToLeave;
	public bool meditationDisabled = false;
	public bool travel_locked = false;
	[Space(15)]
	public bool shop  =  false;
	[Space(15)]
	public int rarity	 	=  0;
	[Space(10)]
	public int hubRoll  =  0;

	[Space(30)]
	public List <string> enemyList;
	[Space(30)]
	public List <QuestTrigger> questTrigger;

	[Space(30)]
	public bool enemiesAlive;
	public List <Enemy> enemies;
	public int allyID  =  0;
	public List <Ally> allies;
	public int playerImmunity  =  0;
	/// <summary>
	/// Built in Awake as HubTag + "_cleared". DeactivateBattleTab adds the current hub's flag to
	/// dataCtrl.DisabledObjects.
	/// </summary>
	public string clearedFlag;
	public Enemy targetedEnemy;
	public string inspirationFilter;
	public string sellingFilter;
	public UnityScript.Lang.Array currentlyFighting;

	[HideInInspector]
	[Space(30)]
	public string secondary;
	[Space(10)]
	public UnityScript.Lang.Array usesThings;
	[Space(10)]
	public Hash thingProperties;
	public Dictionary<string, float> ailmentDurations = new Dictionary<string, float> { { "burning", 0 } };

	public virtual void Awake (){
		textGen  =  new TextGenerator();
		currentTarget  =  "none";
		currentTargetType  =  "none";
		currentMystery  =  "any";
		currentMysteries  =  new List <string>();
		currentFilter  =  "none";
		currentAction  =  "none";
		currentActionType  =  "none";
		currentActionWPCost  =  0;
		currentActionHPCost  =  0;
		currentActionExpend  =  string.Empty;
		currentActionLog  =  string.Empty;
		// Integer Random.Range excludes the upper bound, so the result runs from 1 to 1 + rarity.
		hubRoll  =  UnityEngine.Random.Range(1,2+rarity);
		// HubTag is the GameObject's name, so it has to be set before clearedFlag is built from
		// it.
		HubTag  =  gameObject.transform.name;
		this.passage  =  ((string)RuntimeServices.Coerce(this.passageTypes[choosePassageType], typeof(string)));

                clearedFlag  =  RuntimeServices.op_Addition(HubTag, "_cleared");

		currentTarget  =  "none";
		inspirationFilter  =  "none";
 		sellingFilter  =  "none";
		playerImmunity  =  0;
		FindDataController();
		database = GameObject.FindGameObjectWithTag("DataController").GetComponent< Database >();
		thingProperties  =  database.thingProperties;
		questIDs  =  database.questIDs;
		gCtrl  =  GameObject.FindGameObjectWithTag("GameController").GetComponent< GameController >();
		usesThings  =  new UnityScript.Lang.Array();
		// Example: short_time_3s maps to 3, so enterTime becomes 3 seconds.
		enterTime  =  RuntimeServices.UnboxSingle(timeTypes[chooseEnterTime]);
		musicTracks  =  database.musicTracks;
		// Each chosen battle track is turned into a name through the database's musicTracks table.
		foreach (musicTrack mTrack in battleMusicBackground) {
			this.battleMusic.Add(((string)RuntimeServices.Coerce(this.musicTracks[mTrack], typeof(string))));
		}
		// If no battle track was chosen, the two named tracks fill the list so it is never empty
		// afterwards.
		if (RuntimeServices.EqualityOperator(battleMusic.Count, 0)) {
			battleMusic.Add("call_to_arms");
			 battleMusic.Add("foresworn");
		}
		foreach (musicTrack mTrack in musicBackground) {
			music.Add(((string)RuntimeServices.Coerce(musicTracks[mTrack], typeof(string))));
		}
		foreach (ambienceTrack aTrack in ambienceBackground) {
			this.ambience.Add(((string)RuntimeServices.Coerce(database.ambienceTracks[aTrack], typeof(string))));
		}

	}

	/// <summary>
	/// For each tag in the killed enemy's spawnOnDeath, a fresh Enemy is built from the database
	/// template. The value from GetEnemyMaxHealth is passed for two consecutive arguments, and the
	/// id carries on from the current enemy count. Example: with 3 enemies and two spawn tags, the
	/// new ids are "3" and "4". The last argument is true here, where Start passes false. The
	/// method returns "\n" followed by one line per spawn, or an empty string when nothing spawns,
	/// and it saves the enlarged list under HubTag.
	/// </summary>
	public virtual string TrySpawnEnemy(Enemy enemyKilled){
		string update  =  string.Empty;
		int enemyCount  =  enemies.Count;

		if (enemyKilled.spawnOnDeath.Count > 0) {
			update = RuntimeServices.op_Addition(update, "\n");

			foreach(string spawnTag in enemyKilled.spawnOnDeath){
				Enemy enemySpawn = database.enemies[spawnTag];

				enemies.Add(new Enemy(enemySpawn.tag, enemySpawn.prefix, enemySpawn.name, enemySpawn.suffix, enemySpawn.nature, enemySpawn.experienceGranted, enemySpawn.goldPrize, GetEnemyMaxHealth(enemySpawn), GetEnemyMaxHealth(enemySpawn), enemySpawn.minimumRegeneration, enemySpawn.regeneration, enemySpawn.damage, enemySpawn.attackSpeed, enemySpawn.timer, enemySpawn.predictableTimer, enemySpawn.attacks, enemySpawn.vulnerabilities, enemySpawn.resistances, enemySpawn.spawnOnDeath, enemySpawn.description, RuntimeServices.op_Addition(string.Empty, enemyCount), true));
				enemyCount++;

				update = RuntimeServices.op_Addition(update, RuntimeServices.op_Addition(dataCtrl.UppercaseFirst(database.enemies[spawnTag].name), " has just been spawned into the battle.\n"));
			}
			// Saves the list that now holds the new enemies, so the spawns persist for this hub.
			dataCtrl.HubsEnemies[HubTag] = enemies;
		}
		return update;
	}

	/// <summary>
	/// Start refreshes the top bar first, then builds a new enemy list from the enemyList tags.
	/// </summary>
	public virtual void Start (){
		RefreshTopBar();

		int enemyIndex  =  0;

		enemies  =  new List <Enemy>();

		foreach (string enemyTag in enemyList) {
			// enemyIndex never reaches enemyList.Count inside this loop, so every tag is added; ids run
			// "0", "1", … in list order.
			if ((enemyIndex<enemyList.Count)) {
				Enemy chosenEnemy = database.enemies[enemyTag];

				enemies.Add(new Enemy(chosenEnemy.tag, chosenEnemy.prefix,chosenEnemy.name, chosenEnemy.suffix, chosenEnemy.nature, chosenEnemy.experienceGranted, chosenEnemy.goldPrize, GetEnemyMaxHealth(chosenEnemy), GetEnemyMaxHealth(chosenEnemy), chosenEnemy.minimumRegeneration, chosenEnemy.regeneration, chosenEnemy.damage, chosenEnemy.attackSpeed, chosenEnemy.timer, chosenEnemy.predictableTimer, chosenEnemy.attacks, chosenEnemy.vulnerabilities, chosenEnemy.resistances, chosenEnemy.spawnOnDeath,chosenEnemy.description,RuntimeServices.op_Addition("", enemyIndex), false));
				enemyIndex += 1;
			}
		}

		// This keeps a reference to the newly built list, because enemies may be replaced by the
		// stored list below.
		List <Enemy> enemiesCopy  =  enemies;
		// On the first visit the new list is stored. Later visits reuse the stored list instead
		// and refresh each entry's stats from its database template. Current and max health are
		// not touched, so earlier damage carries over. A forgotten_memory whose name differs from
		// its template keeps all its stats.
		if (!(dataCtrl.HubsEnemies.ContainsKey(HubTag))) {
			dataCtrl.HubsEnemies.Add(HubTag, enemies);
		} else {
			List <Enemy> hashtableEnemies  =  dataCtrl.HubsEnemies[HubTag];
			foreach (Enemy updatedHashtableEnemy in hashtableEnemies) {
				if (updatedHashtableEnemy.name!=database.enemies[updatedHashtableEnemy.tag].name
				     && updatedHashtableEnemy.tag=="forgotten_memory") {
				} else {
					Enemy original  =  database.enemies[updatedHashtableEnemy.tag];
					updatedHashtableEnemy.name  =  original.name;
					updatedHashtableEnemy.nature  =  original.nature;
					updatedHashtableEnemy.minimumRegeneration  =  original.minimumRegeneration;
					updatedHashtableEnemy.regeneration  =  original.regeneration;
					updatedHashtableEnemy.damage  =  original.damage;
					updatedHashtableEnemy.attackSpeed  =  original.attackSpeed;
					updatedHashtableEnemy.timer  =  original.timer;
					updatedHashtableEnemy.predictableTimer  =  original.predictableTimer;
					updatedHashtableEnemy.experienceGranted  =  original.experienceGranted;
					updatedHashtableEnemy.goldPrize  =  original.goldPrize;
					updatedHashtableEnemy.attacks  =  original.attacks;
					updatedHashtableEnemy.resistances  =  original.resistances;
					updatedHashtableEnemy.spawnOnDeath  =  original.spawnOnDeath;
				}

			}
			enemies  =  hashtableEnemies;
		}

		// For a hub that is not the current one, the stored list is dropped and the new one is
		// used if their lengths differ or any tag differs at the same position. Example: a stored
		// list that gained a spawned enemy has a different count, so it is reset. For the current
		// hub the stored list is always kept.
		if (dataCtrl.currentHub != HubTag) {
			if (enemies.Count != enemiesCopy.Count) {
				dataCtrl.HubsEnemies.Remove(HubTag);
				enemies  =  enemiesCopy;
			} else {
				int index  =  0;
				foreach (Enemy storedEnemy in enemies) {
					if (enemiesCopy[index].tag != storedEnemy.tag) {
						dataCtrl.HubsEnemies.Remove(HubTag);
						enemies  =  enemiesCopy;
						break;
					}
					index++;
				}
			}
		}
	}

	/// <summary>
	/// Each frame counts down the mystery double-click window and the flash effect, and each ends
	/// when its timer reaches zero or below.
	/// </summary>
	public virtual void Update (){
		if (!RuntimeServices.EqualityOperator(mDoubleClickTag, string.Empty)) {
			mDoubleClickTimer += -Time.deltaTime;
			if (!(mDoubleClickTimer > 0)) {
				mDoubleClickTag  =  string.Empty;
			}
		}
		if (flash) {
			flashTimer += -Time.deltaTime;
			SwitchAnchoredPosition();
			if (!(flashTimer > 0)) {
				SwitchAnchoredPosition();
				flash  =  false;
			}
		}
	}

	/// <summary>
	/// Both labels show the percentage with no decimals, then the current and maximum values.
	/// Example: health 45 of 60 gives "Health: (75%)" on one line and "45/60" on the next.
	/// </summary>
	public virtual void RefreshTopBar (){
		HPText.text  =  RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Health:", " ("), ((UnityBuiltins.parseFloat(dataCtrl.Player.health)/dataCtrl.Player.maxHealth)*100).ToString("F0")), "%)"), "\n"),(object)dataCtrl.Player.health),"/"),(object)dataCtrl.Player.maxHealth);
		WPText.text  =  RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Willpower:", " ("), ((UnityBuiltins.parseFloat(dataCtrl.Player.willpower)/dataCtrl.Player.maxWillpower)*100).ToString("F0")), "%)"), "\n"), (object)dataCtrl.Player.willpower), "/"),(object)dataCtrl.Player.maxWillpower);
	}

	/// <summary>
	/// The cleared flag is added only for a clearable hub with no living enemies that is not
	/// already cleared. Then the enemy list is saved, and the rewards are paid and zeroed so a
	/// second call pays nothing. Last, the hub view is redrawn and the tab is hidden.
	/// </summary>
	public virtual void DeactivateBattleTab (){
		if (cHubCtrl.clearable
		     && !(AreEnemiesAlive()) && !(cHubCtrl.CheckCleared())) {
			dataCtrl.DisabledObjects.Add(cHubCtrl.clearedFlag);
		}
		dataCtrl.HubsEnemies[cHubCtrl.HubTag]  =  enemies;
		gCtrl.UpdateAction("You successfully defeated the enemy.");

		if(calculatedExperience > 0){
			gCtrl.GiveExperience(this.calculatedExperience, false);
			calculatedExperience = 0;
		}
		if(calculatedGoldPrize > 0){
			gCtrl.ChangeGold(this.calculatedGoldPrize, false, false);
			calculatedGoldPrize = 0;
		}

		gCtrl.Flash();
		gCtrl.DisplayHub();
		gCtrl.DisplayFinalConclusion();
		battleTab.SetActive(false);
	}

	/// <summary>
	/// Resets every selection field and the battle log state, and opens on the target tab. The
	/// enemy list is taken from the current hub's HubController, and the allies are reset to empty
	/// with allyID 0.
	/// </summary>
	public virtual void ActivateBattleTab (){
		this.currentTab  =  "bTargetTab";
		currentTarget  =  "none";
		currentTargetType  =  "none";
		currentMystery  =  "any";
		currentMysteries  =  new List <string>();
		currentFilter  =  "none";
		currentAction  =  "none";
		currentActionType  =  "none";
		currentActionWPCost  =  0;
		currentActionHPCost  =  0;
		currentActionExpend  =  string.Empty;
		currentActionLog  =  string.Empty;
		battlefieldState  =  string.Empty;

		calculatedExperience = 0;
		calculatedGoldPrize = 0;

		this.bActionButtonCount  =  0;
		this.battleTab.SetActive(true);

		// Looks up the current hub by dataCtrl.currentHub in gCtrl.hubs. The list is shared with
		// that hub, so changes made during battle show up in it.
		cHubCtrl = gCtrl.hubs[dataCtrl.currentHub].GetComponent<HubController>();
		enemies  =  cHubCtrl.enemies;

		allyID  =  0;
		allies  =  new List <Ally>();
		DisplayBattleTab();
		RefreshTopBar();
	}

	/// <summary>
	/// Any target click clears the filter and the action and scrolls the action list back to the
	/// origin. Clicking the selected target again deselects it and resets the mystery to "any", and
	/// any other target replaces it.
	/// </summary>
	public virtual void ParseTargetButton (string newTarget, string newTargetType){
		currentFilter  =  "none";
		currentAction  =  "none";
		currentActionType  =  "none";
		aBContent.GetComponent<RectTransform>().anchoredPosition  =  new Vector2((float)0,(float)0);
		if (!RuntimeServices.EqualityOperator(currentTarget, newTarget)) {
			this.currentTarget  =  newTarget;
			this.currentTargetType  =  newTargetType;
		} else {
			this.currentTarget  =  "none";
			this.currentTargetType  =  "none";
			this.currentMystery  =  "any";
		}
		GameObject[] targetButtons  =  UnityEngine.GameObject.FindGameObjectsWithTag("bTargetButton");
		foreach(GameObject targetButton in targetButtons) targetButton.GetComponent< bTargetButtonController >().UpdateButton();

		GameObject[] buttons  =  UnityEngine.GameObject.FindGameObjectsWithTag("bChangeTabButton");
		foreach(GameObject tabButton in buttons) tabButton.GetComponent< bTabSwitchController >().UpdateButton();

		DisplayTargetInfo();
		RefreshTopBar();
	}

	/// <summary>
	/// A single click on a mystery toggles it in the list and opens a 0.5 s double-click window. A
	/// second click on the same mystery within that window makes it the only selection. Example:
	/// with {a, b}, clicking a gives {b}, and clicking a again quickly gives {a}.
	/// </summary>
	public virtual void ParseMysteryButton (string newMystery, string newMysteryType){
		if (RuntimeServices.EqualityOperator(newMystery, "any")) {
			currentMysteries  =  new List <string>();
		} else {
			if (RuntimeServices.EqualityOperator(mDoubleClickTag, newMystery)) {
					currentMysteries  =  new List <string>();
					currentMysteries.Add(newMystery);
					mDoubleClickTag  =  string.Empty;
				} else {
					mDoubleClickTag  =  newMystery;
					mDoubleClickTimer  =  0.5f;
					if (ListContains(currentMysteries, newMystery)) {
						currentMysteries.Remove(newMystery);
						} else {
						currentMysteries.Add(newMystery);
					}
				}
		}

		// Changing mysteries clears the chosen action, because the action buttons are rebuilt.
		currentAction  =  "none";
		currentActionType  =  "none";
		DisplayActionButtons();

		GameObject[] mysteryButtons  =  UnityEngine.GameObject.FindGameObjectsWithTag("bMysteryButton");
		foreach(GameObject mysteryButton in mysteryButtons) mysteryButton.GetComponent< bTargetButtonController >().UpdateButton();

		GameObject[] buttons  =  UnityEngine.GameObject.FindGameObjectsWithTag("bChangeTabButton");
		foreach(GameObject tabButton in buttons) tabButton.GetComponent< bTabSwitchController >().UpdateButton();

		DisplayActionInfo();
		RefreshTopBar();
	}

	/// <summary>
	/// Clicking the active filter turns it off and any other filter replaces it. Either way the
	/// action is cleared and the action buttons are rebuilt.
	/// </summary>
	public virtual void ParseFilterButton(string newFilter, string newFilterType) {
		currentFilter  =  ((!RuntimeServices.EqualityOperator(currentFilter, newFilter)) ? (newFilter) : ("none"));
		currentAction  =  "none";
		currentActionType  =  "none";
		DisplayActionButtons();
		GameObject[] filterButtons  =  UnityEngine.GameObject.FindGameObjectsWithTag("bFilterButton");
		foreach(GameObject filterButton in filterButtons) filterButton.GetComponent< bTargetButtonController >().UpdateButton();

		GameObject[] buttons  =  UnityEngine.GameObject.FindGameObjectsWithTag("bChangeTabButton");
		foreach(GameObject tabButton in buttons) tabButton.GetComponent< bTabSwitchController >().UpdateButton();

		DisplayActionInfo();
		RefreshTopBar();
	}

	public virtual void ParseActionButton(string newAction, string newActionType, string newLog, object newWPCost, object newHPCost, object newExpend) {
		// Removes the "action_" prefix, so "action_spell" becomes "spell". Clicking the selected
		// action again clears it and all of its costs.
		newActionType  =  newActionType.Replace("action_", string.Empty);
		if (!(RuntimeServices.EqualityOperator(currentAction, newAction))) {
			currentAction  =  newAction;
			currentActionType  =  newActionType;
			currentActionLog  =  newLog;
			this.currentActionWPCost  =  RuntimeServices.UnboxInt32(newWPCost);
			this.currentActionHPCost  =  RuntimeServices.UnboxInt32(newHPCost);
			this.currentActionExpend  =  ((string)RuntimeServices.Coerce(newExpend, typeof(string)));
		} else {
			currentAction  =  "none";
			currentActionType  =  "none";
			currentActionLog  =  string.Empty;
			currentActionWPCost  =  0;
			currentActionHPCost  =  0;
			currentActionExpend  =  string.Empty;

		}

		GameObject[] actionButtons  =  UnityEngine.GameObject.FindGameObjectsWithTag("bActionButton");
		foreach(GameObject actionButton in actionButtons) actionButton.GetComponent< bActionButtonController >().UpdateButton();

		GameObject[] buttons  =  UnityEngine.GameObject.FindGameObjectsWithTag("bChangeTabButton");
		foreach(GameObject tabButton in buttons) tabButton.GetComponent< bTabSwitchController >().UpdateButton();

		DisplayActionInfo();
		RefreshTopBar();
	}

	/// <summary>
	/// Sets the tab, redraws it, and then updates every tab-switch button to match.
	/// </summary>
	public virtual void ChangeBattleTab (string tab){
		currentTab  =  tab;
		DisplayBattleTab();
		GameObject[] buttons  =  UnityEngine.GameObject.FindGameObjectsWithTag("bChangeTabButton");
		foreach(GameObject tabButton in buttons) tabButton.GetComponent< bTabSwitchController >().UpdateButton();
		RefreshTopBar();
	}

	/// <summary>
	/// Shows one of the three panels and hides the other two.
	/// </summary>
	public virtual void DisplayBattleTab (){
		switch (currentTab) {
			case "bTargetTab":
					bTargetTab.SetActive(true);
					bActionTab.SetActive(false);
					bLogTab.SetActive(false);
					DisplayTargetTab();
				return;
			case "bActionTab":
					bTargetTab.SetActive(false);
					bActionTab.SetActive(true);
					bLogTab.SetActive(false);
					DisplayActionTab();
				return;
			case "bLogTab":
					bTargetTab.SetActive(false);
					bActionTab.SetActive(false);
					bLogTab.SetActive(true);
                    // Opening the log tab empties finalBattleLog and then runs
                    // ConfirmBattleAction. If returnToTab is set, the view moves straight to that
                    // tab, and returnToTab is cleared only after the switch.
                    finalBattleLog  =  string.Empty;
					ConfirmBattleAction();
					if (!RuntimeServices.EqualityOperator(returnToTab, string.Empty)) {
						ChangeBattleTab(returnToTab);
						returnToTab  =  string.Empty;
					}
				return;
		}
	}
}
