/*
 * Builds a scrollable character sheet inside CharacterContent by instantiating prefab rows for the
 * player's stats, Arcanum bonds, equipment, gold, inspirations and inventory, with boolean toggles
 * deciding which categories are expanded. Awake resolves the DataController and Database, both
 * read from the object tagged DataController. Start may send the player to the bonding scene and
 * otherwise builds the list once. CreateCharacterEntries stacks rows 115 units apart and counts
 * them in entriesCreated, which Update turns into the content height. DisplayDetails and
 * DisplayThing fill the details panels for one thing id, and UseItem swaps the equipped weapon or
 * outfit, returning to a default when the current one is chosen again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityScript.Lang;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using System;
using System.Linq;

/// <summary>
/// MonoBehaviour that owns the character tab: its fields hold scene references and prefabs set in
/// the inspector, plus the expand or collapse state of each category and the row count the scroll
/// height depends on.
/// </summary>
[System.Serializable]
public class CharacterTabController : MonoBehaviour
{
	/// <summary>
	/// Resolved at runtime in Awake through FindDataController, so any inspector value is replaced
	/// whenever the tagged object is found.
	/// </summary>
	public DataController dataCtrl;

	/// <summary>
	/// Taken from the same tagged object as dataCtrl; every thing, school and colour lookup in this
	/// class goes through it.
	/// </summary>
	public Database database;

	/// <summary>
	/// Parent for every generated row; its anchored position is reset in Start and its height is
	/// driven from Update.
	/// </summary>
	public GameObject CharacterContent;

	/// <summary>
	/// Last computed content height, 40 plus 115 per created row, kept in sync by Update.
	/// </summary>
	public int characterContentLength;

	public Transform CharacterEntryPrefab;

	public Transform EntryCategoryPrefab;

	public Transform CategoryButtonPrefab;

	public Transform TabButtonPrefab;

	public Transform RespecButtonPrefab;

	public GameObject DisplayDetailsPanel;

	public GameObject ShortDetailsPanel;

	public Text ShortDetailsText;

	public GameObject LongDetailsPanel;

	public Text LongDetailsText;

	public GameObject UseButton;

	public Text UseButtonText;

	/// <summary>
	/// Number of rows placed so far; each row's vertical offset is -15 - 115 * entriesCreated, so
	/// it must be incremented after every placed row, or later rows overlap and the content height
	/// is too short.
	/// </summary>
	public int entriesCreated;

	public string currentEntry;

	/// <summary>
	/// Expand flags read by CreateCharacterEntries; a false flag keeps the category button but
	/// builds none of the rows beneath it. TriggerCategory flips them.
	/// </summary>
	public bool playerEntries;

	public bool inspirationEntries;

	public bool valuableEntries;

	public bool itemEntries;

	public bool arcanumBondEntries;

	public bool weaponEntries;

	public bool outfitEntries;

	/// <summary>
	/// Set to true in Awake, so the Miscellaneous group starts expanded while all other groups
	/// start collapsed.
	/// </summary>
	public bool otherEntries;

	public Color green;

	/// <summary>
	/// Countdown in seconds until Update next recomputes the content height; reset to 0.1 after
	/// each recompute.
	/// </summary>
	public float timer;

	/// <summary>
	/// Bond cap recomputed on every call to GetArcanumBondRequirement: 8 base, +2 and +1 for the
	/// two premium flags, so it is always 8, 9, 10 or 11.
	/// </summary>
	public int maxArcanumBond;

	

	
	public CharacterTabController() 
	{
	}
	
	/// <summary>
	/// The data controller must be found before Start, which immediately reads fonts, player level
	/// and bond data from it.
	/// </summary>
	public virtual void Awake()
	{
		FindDataController();
		// Looks the tagged object up a second time and reads Database from it, so both components
		// have to sit on that same object.
		database = GameObject.FindGameObjectWithTag("DataController").GetComponent<Database>();
		otherEntries = true;
	}
	
	
	/// <summary>
	/// Runs after Awake, so dataCtrl and database are already assigned when the bond check and the
	/// list build read them.
	/// </summary>
	public virtual void Start()
	{
		dataCtrl.UpdateFont(ShortDetailsText);
		dataCtrl.UpdateFont(LongDetailsText);
		// When a bond is available (requirement not -1) and the player has reached its level, the
		// scene switches to bonding_mode; the statements below still run in this frame, because
		// LoadScene takes effect later.
		if (this.GetArcanumBondRequirement() != -1 && dataCtrl.Player.level >= this.GetArcanumBondRequirement())
		{
			SceneManager.LoadScene("bonding_mode");
		}
		currentEntry = "none";
		// Scrolls the content back to the top before the rows are built.
		CharacterContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		CreateCharacterEntries();
	}
	
	
	/// <summary>
	/// Returns the player level needed for the next Arcanum bond, or -1 when no more bonds can be
	/// earned. The level comes from a fixed table indexed by the bonds already earned (0 bonds
	/// needs level 1, 4 bonds level 20, 10 bonds level 300). It also refreshes maxArcanumBond as a
	/// side effect.
	/// </summary>
	public virtual int GetArcanumBondRequirement()
	{
		int requiredLevel = 0;
		maxArcanumBond = 8;
		if (dataCtrl.premium_ForsakenArts)
		{
			maxArcanumBond += 2;
		}
		if (dataCtrl.premium_MysticPatterns)
		{
			maxArcanumBond++;
		}
		// A count outside 0 to 10 leaves requiredLevel at 0; counts above 10 never reach the
		// return value, because the cap is at most 11.
		int bondsEarned = dataCtrl.bondingPoints;
		if (bondsEarned == 0)
		{
			requiredLevel = 1;
		}
		else if (bondsEarned == 1)
		{
			requiredLevel = 3;
		}
		else if (bondsEarned == 2)
		{
			requiredLevel = 7;
		}
		else if (bondsEarned == 3)
		{
			requiredLevel = 10;
		}
		else if (bondsEarned == 4)
		{
			requiredLevel = 20;
		}
		else if (bondsEarned == 5)
		{
			requiredLevel = 40;
		}
		else if (bondsEarned == 6)
		{
			requiredLevel = 60;
		}
		else if (bondsEarned == 7)
		{
			requiredLevel = 80;
		}
		else if (bondsEarned == 8)
		{
			requiredLevel = 130;
		}
		else if (bondsEarned == 9)
		{
			requiredLevel = 200;
		}
		else if (bondsEarned == 10)
		{
			requiredLevel = 300;
		}
		// -1 unless bondingPoints is below the cap and basicTraining is set. Example: 8 bonds with
		// no premium flags gives 8 < 8, false, so the result is -1; with premium_MysticPatterns
		// the cap is 9 and the result is 130.
		return (!(dataCtrl.bondingPoints < maxArcanumBond && dataCtrl.basicTraining) ? -1 : requiredLevel);
	}
	
	
	/// <summary>
	/// Throttles the content resize to about ten times per second rather than every frame.
	/// </summary>
	public virtual void Update()
	{
		timer -= Time.deltaTime;
		if (timer <= 0)
		{
			// Height covers every row at 115 units plus a 40 unit margin; for 12 rows that is 40 +
			// 1380 = 1420.
			characterContentLength = (40 + (115 * entriesCreated));
			CharacterContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, characterContentLength);
			timer = 0.1f;
		}
	}
	
	
	/// <summary>
	/// Flips the expand flag that matches the category string set on a CategoryButtonController; an
	/// unknown string changes nothing. The list is not rebuilt here, so the new state only shows
	/// after CreateCharacterEntries runs again.
	/// </summary>
	public virtual void TriggerCategory(string category)
	{
		if (string.Equals(category, "player"))
		{
			playerEntries = !playerEntries;
			// Toggling the player group also collapses the Arcanum bond sub-list, so it starts
			// collapsed the next time the player group opens.
			arcanumBondEntries = false;
		}
		else if (string.Equals(category, "inspirations"))
		{
			inspirationEntries = !inspirationEntries;
		}
		else if (string.Equals(category, "valuables"))
		{
			valuableEntries = !valuableEntries;
		}
		else if (string.Equals(category, "items"))
		{
			// Toggling Items resets its sub-groups: Outfits and Weapons collapse and Miscellaneous
			// expands.
			itemEntries = !itemEntries;
			outfitEntries = false;
			weaponEntries = false;
			otherEntries = true;
		}
		else if (string.Equals(category, "arcanumBonds"))
		{
			arcanumBondEntries = !arcanumBondEntries;
		}
		else if (string.Equals(category, "outfits"))
		{
			outfitEntries = !outfitEntries;
		}
		else if (string.Equals(category, "weapons"))
		{
			weaponEntries = !weaponEntries;
		}
		else if (string.Equals(category, "other"))
		{
			otherEntries = !otherEntries;
		}
	}
	
	
	/// <summary>
	/// Rebuilds the whole sheet from the top. It does not remove existing rows, and it resets
	/// entriesCreated to 0, so rows are positioned from the top. Row order: player group,
	/// valuables, inspirations, items (outfits, weapons, miscellaneous). Each row is instantiated,
	/// given the anchored position -15 - 115 * entriesCreated, parented to CharacterContent without
	/// keeping world position, and then counted.
	/// </summary>
	public virtual void CreateCharacterEntries()
	{
		entriesCreated = 0;
		Transform category = null;
		Transform go = null;
		// Collapses duplicate inventory ids into counts. For example ["potion", "potion", "sword"]
		// becomes {potion: 2, sword: 1}, which later renders as "2 x" plus the potion's name, and
		// one row for the sword.
		Dictionary<string, int> items = new Dictionary<string, int>();
		foreach (string t in dataCtrl.Items) {
			if (!items.ContainsKey(t)) {
				items.Add(t, 1);
			} else {
				items[t] = items[t] + 1;
			}
		}
		// The player category button is always built, even when collapsed, so it can be pressed to
		// expand the group.
		category = Instantiate(CategoryButtonPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
		category.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
		category.transform.SetParent(CharacterContent.transform, false);
		// Expanded categories use arcanumColors; collapsed ones use greyblueColors only when both
		// premium_MightySupporter and premiumButtonColors are set, otherwise actionColors. Every
		// category button below uses the same rule.
		category.GetComponent<Button>().colors = playerEntries ? database.arcanumColors : (dataCtrl.premium_MightySupporter && dataCtrl.premiumButtonColors ? database.greyblueColors : database.actionColors);
		category.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
		category.GetChild(0).GetComponent<Text>().text = playerEntries ? "You:" : "You\n(press to show)";
		category.GetComponent<CategoryButtonController>().category = "player";
		entriesCreated++;
		if (playerEntries) {
			go = Instantiate(TabButtonPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
			go.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
			go.transform.SetParent(CharacterContent.transform, false);
			go.GetComponent<TabController>().sceneName = "arcanum_mode";
			go.GetChild(0).GetComponent<Text>().fontSize = 18;
			go.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
			go.GetChild(0).GetComponent<Text>().text = "Open the Arcanum";
			entriesCreated++;
			// The respec row exists only with premium_UnlockFull. Its controller type is "respec"
			// when the player has not yet reassigned or is a Mighty Supporter, and "go_premium"
			// otherwise.
			if (dataCtrl.premium_UnlockFull) {
				go = Instantiate(RespecButtonPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
				go.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
				go.transform.SetParent(CharacterContent.transform, false);
				if (!dataCtrl.hasReassignedInspirations || dataCtrl.premium_MightySupporter) {
					go.GetComponent<RespecController>().type = "respec";
					go.GetComponent<RespecController>().respecText = "RESPEC:\nI wish to reassign all my previously used inspiration points once again!";
					go.GetComponent<Button>().colors = database.greyblueColors;
				} else {
					go.GetComponent<RespecController>().type = "go_premium";
					go.GetComponent<RespecController>().respecText = "RESPEC:" + "\nTHIS FEATURE IS ONLY AVAILABLE FOR MIGHTY SUPPORTERS" + "\nI wish to reassign all my previously used inspiration points once again!";
					go.GetChild(0).GetComponent<Text>().color = database.black;
				}
				go.GetChild(0).GetComponent<Text>().fontSize = 18;
				go.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
				entriesCreated++;
			}
			go = Instantiate(EntryCategoryPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
			go.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
			go.transform.SetParent(CharacterContent.transform, false);
			// The inspiration points row is white with black text when points are available and
			// grey with white text at zero.
			if (dataCtrl.Player.inspirationPoints > 0) {
				go.GetComponent<Image>().color = database.white;
				go.GetChild(0).GetComponent<Text>().color = database.black;
			} else {
				go.GetComponent<Image>().color = database.grey;
				go.GetChild(0).GetComponent<Text>().color = database.white;
			}
			go.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
			go.GetChild(0).GetComponent<Text>().fontSize = 18;
			go.GetChild(0).GetComponent<Text>().text = "Available Inspiration points: " + dataCtrl.Player.inspirationPoints + "\nLevel up to get more!";
			entriesCreated++;
			// The divination tab is added only while the inventory holds unstable_stone_tablet,
			// and it is the only row here given the CharacterEntry tag.
			if (dataCtrl.Contains(dataCtrl.Items, "unstable_stone_tablet")) {
				go = Instantiate(TabButtonPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
				go.tag = "CharacterEntry";
				go.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
				go.transform.SetParent(CharacterContent.transform, false);
				go.GetComponent<TabController>().sceneName = "divination_screen";
				go.GetChild(0).GetComponent<Text>().fontSize = 18;
				go.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
				go.GetChild(0).GetComponent<Text>().text = "Look at the Divination";
				entriesCreated++;
			}
			// Levels still missing for the next bond; for example a requirement of 7 at level 5
			// gives 2. When the requirement is -1 this value is ignored, because the text below
			// checks for -1 first.
			int requirement = GetArcanumBondRequirement() - dataCtrl.Player.level;
			go = Instantiate(EntryCategoryPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
			go.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
			go.transform.SetParent(CharacterContent.transform, false);
			go.GetChild(0).GetComponent<Text>().color = database.black;
			go.GetComponent<Image>().color = database.white;
			go.GetChild(0).GetComponent<Text>().fontSize = 18;
			go.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
			// Uses singular "level" only when exactly 1 level remains.
			go.GetChild(0).GetComponent<Text>().text = "Your current level: " + dataCtrl.Player.level + (GetArcanumBondRequirement() != -1 ? "\nNext Arcanum bond in " + (requirement != 1 ? requirement + " levels" : requirement + " level") + "." : "\nYou can't currently get any more Arcanum bonds.");
			entriesCreated++;
			go = Instantiate(EntryCategoryPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
			go.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
			go.transform.SetParent(CharacterContent.transform, false);
			go.GetChild(0).GetComponent<Text>().color = database.black;
			go.GetComponent<Image>().color = database.white;
			go.GetChild(0).GetComponent<Text>().fontSize = 18;
			go.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
			// Convert.ToSingle forces float division for the percentage; for example 50 / 200
			// shows "25.00%".
			go.GetChild(0).GetComponent<Text>().text = "Experience: " + dataCtrl.Player.experience + "/" + dataCtrl.Player.expRequired + " (" + (100 * System.Convert.ToSingle(dataCtrl.Player.experience) / dataCtrl.Player.expRequired).ToString("F2") + "%)" + "\nWhenever you accumulate enough experience, you level up.";
			entriesCreated++;
			go = Instantiate(EntryCategoryPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
			go.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
			go.transform.SetParent(CharacterContent.transform, false);
			go.GetChild(0).GetComponent<Text>().color = database.black;
			go.GetComponent<Image>().color = database.white;
			go.GetChild(0).GetComponent<Text>().fontSize = 18;
			go.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
			// Each iteration adds 10% to the experience multiplier; spectral_insight then
			// multiplies that by 1 + its powerFactor. For example iteration 3 with a powerFactor
			// of 0.5 gives 1.3 * 1.5 = 1.95, shown as "195%".
			float iterationValue = 1 + dataCtrl.iteration * 0.1f;
			if (dataCtrl.Contains(dataCtrl.Items, "spectral_insight")) {
				iterationValue *= 1 + database.things["spectral_insight"].powerFactor;
			}
			go.GetChild(0).GetComponent<Text>().text = "Iteration: " + dataCtrl.iteration + "\nEvery time an advanced player starts a New Game Plus using the same save file, Iteration increases by one." + "\nEach Iteration provides an additive 10% bonus to all experience sources." + "\nCurrent experience gain multiplier: " + (iterationValue * 100).ToString("F0") + "%";
			entriesCreated++;
			go = Instantiate(EntryCategoryPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
			go.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
			go.transform.SetParent(CharacterContent.transform, false);
			go.GetComponent<Image>().color = database.healthColor;
			go.GetChild(0).GetComponent<Text>().color = database.black;
			go.GetChild(0).GetComponent<Text>().fontSize = 18;
			go.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
			go.GetChild(0).GetComponent<Text>().text = "Your current Health: " + dataCtrl.Player.health + "/" + dataCtrl.Player.maxHealth + "\nLevel up to increase the limit!";
			entriesCreated++;
			go = Instantiate(EntryCategoryPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
			go.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
			go.transform.SetParent(CharacterContent.transform, false);
			go.GetComponent<Image>().color = database.healthColor;
			go.GetChild(0).GetComponent<Text>().color = database.black;
			go.GetChild(0).GetComponent<Text>().fontSize = 18;
			go.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
			go.GetChild(0).GetComponent<Text>().text = "Your entire current Protection: " + dataCtrl.GetProtection("all") + "%" + "\nDamage received is reduced by the protection's percentage value.";
			entriesCreated++;
			go = Instantiate(EntryCategoryPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
			go.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
			go.transform.SetParent(CharacterContent.transform, false);
			go.GetComponent<Image>().color = database.willpowerColor;
			go.GetChild(0).GetComponent<Text>().color = database.black;
			go.GetChild(0).GetComponent<Text>().fontSize = 18;
			go.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
			go.GetChild(0).GetComponent<Text>().text = "Your current Willpower: " + dataCtrl.Player.willpower + "/" + dataCtrl.Player.maxWillpower + "\nLevel up to increase the limit!";
			entriesCreated++;
			go = Instantiate(EntryCategoryPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
			go.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
			go.transform.SetParent(CharacterContent.transform, false);
			go.GetComponent<Image>().color = database.willpowerColor;
			go.GetChild(0).GetComponent<Text>().color = database.black;
			go.GetChild(0).GetComponent<Text>().fontSize = 18;
			go.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
			go.GetChild(0).GetComponent<Text>().text = "Your current Amplification rolls: " + dataCtrl.GetAmplification("min").ToString("F2") + " to " + dataCtrl.GetAmplification("max").ToString("F2") + "\nWhenever you cast a battle Inspiration, its base damage and Willpower cost are multiplied by rolled amplification value.";
			entriesCreated++;
			go = Instantiate(EntryCategoryPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
			go.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
			go.transform.SetParent(CharacterContent.transform, false);
			go.GetComponent<Image>().color = database.willpowerColor;
			go.GetChild(0).GetComponent<Text>().color = database.black;
			go.GetChild(0).GetComponent<Text>().fontSize = 18;
			go.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
			go.GetChild(0).GetComponent<Text>().text = "Your current Authority: " + dataCtrl.GetAuthority("total") + "\nWhenever you cast a conjuration Inspiration, the statistics of the summoned creature and its Willpower cost are multiplied by current authority value.";
			entriesCreated++;
			go = Instantiate(EntryCategoryPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
			go.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
			go.transform.SetParent(CharacterContent.transform, false);
			go.GetComponent<Image>().color = database.arcanumColor;
			go.GetChild(0).GetComponent<Text>().color = database.white;
			go.GetChild(0).GetComponent<Text>().fontSize = 18;
			go.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
			// Shown percentage is innerAmplification times innerAmplificationMultiplier, times
			// 100, rounded to the nearest integer.
			go.GetChild(0).GetComponent<Text>().text = "Your current Inner Amplification: " + Mathf.RoundToInt(dataCtrl.Player.innerAmplification * dataCtrl.innerAmplificationMultiplier * 100) + "%" + "\nThis statistic describes how innately powerful you are and is added to other amplification sources in all calculations.";
			entriesCreated++;
			go = Instantiate(EntryCategoryPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
			go.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
			go.transform.SetParent(CharacterContent.transform, false);
			go.GetComponent<Image>().color = database.arcanumColor;
			go.GetChild(0).GetComponent<Text>().color = database.white;
			go.GetChild(0).GetComponent<Text>().fontSize = 18;
			go.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
			go.GetChild(0).GetComponent<Text>().text = "Your current Inner Authority: " + dataCtrl.innerAuthority + "\nThis statistic describes how effective your conjurations and the creatures you summon are and is added to other authority sources in all calculations.";
			entriesCreated++;
			// The bond category button appears only once at least one bond exists, but the bond
			// rows below depend on arcanumBondEntries alone.
			if (dataCtrl.arcanumBonds.Count > 0) {
				category = Instantiate(CategoryButtonPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
				category.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
				category.transform.SetParent(CharacterContent.transform, false);
				category.GetComponent<Button>().colors = arcanumBondEntries ? database.arcanumColors : (dataCtrl.premium_MightySupporter && dataCtrl.premiumButtonColors ? database.greyblueColors : database.actionColors);
				category.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
				category.GetChild(0).GetComponent<Text>().text = arcanumBondEntries ? "Arcanum bonds:" : "Arcanum bonds\n(press to show)";
				category.GetComponent<CategoryButtonController>().category = "arcanumBonds";
				entriesCreated++;
			}
			if (arcanumBondEntries) {
				go = Instantiate(EntryCategoryPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
				go.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
				go.transform.SetParent(CharacterContent.transform, false);
				go.GetComponent<Image>().color = database.white;
				go.GetChild(0).GetComponent<Text>().color = database.black;
				go.GetChild(0).GetComponent<Text>().fontSize = 18;
				go.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
				// One explanatory row precedes the per-bond rows.
				go.GetChild(0).GetComponent<Text>().text = "Your Arcanum has been permanently bonded with at least one Mystery." + "\nYou can learn all inspirations of the Mysteries you have bonded with.";
				entriesCreated++;
				foreach (string arcanumBond in dataCtrl.arcanumBonds) {
					go = Instantiate(EntryCategoryPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
					go.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
					go.transform.SetParent(CharacterContent.transform, false);
					// Each bond string must be a key of database.schools; the row takes that
					// school's colour and name.
					go.GetComponent<Image>().color = database.schools[arcanumBond].color;
					// For the spirit, blood and order schools the text is white; for every other
					// school it is black. The same three-way test recurs for every school-coloured
					// row below.
					if (arcanumBond == "spirit" || arcanumBond == "blood" || arcanumBond == "order") {
						go.GetChild(0).GetComponent<Text>().color = database.white;
					} else {
						go.GetChild(0).GetComponent<Text>().color = database.black;
					}
					go.GetChild(0).GetComponent<Text>().fontSize = 18;
					go.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
					go.GetChild(0).GetComponent<Text>().text = "Permanent Arcanum bond:" + "\nthe Mystery of " + database.schools[arcanumBond].name + "";
					entriesCreated++;
				}
			}
			category = null;
			string playerEquipment = null;
			go = Instantiate(EntryCategoryPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
			go.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
			go.transform.SetParent(CharacterContent.transform, false);
			// The outfit row is coloured by the school named in the first property of the equipped
			// outfit, so that thing must exist and have at least one property.
			go.GetComponent<Image>().color = database.schools[database.things[dataCtrl.Player.equippedOutfit].properties[0]].color;
			if (database.things[dataCtrl.Player.equippedOutfit].properties[0] == "spirit" || database.things[dataCtrl.Player.equippedOutfit].properties[0] == "blood" || database.things[dataCtrl.Player.equippedOutfit].properties[0] == "order") {
				go.GetChild(0).GetComponent<Text>().color = database.white;
			} else {
				go.GetChild(0).GetComponent<Text>().color = database.black;
			}
			// Amplification and Authority are appended only when positive; Trim drops the trailing
			// newline or space left when they are omitted.
			playerEquipment = "Your currently equipped outfit:\n" + database.things[dataCtrl.Player.equippedOutfit].name + "\nProtection: " + dataCtrl.GetProtection("outfit") + "%" + "\n" + (dataCtrl.GetAmplification("outfit") <= 0 ? string.Empty : "Amplification: " + dataCtrl.GetAmplification("outfit") + "% ") + (dataCtrl.GetAuthority("outfit") <= 0 ? string.Empty : "Authority: " + dataCtrl.GetAuthority("outfit"));
			go.GetChild(0).GetComponent<Text>().fontSize = 18;
			go.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
			go.GetChild(0).GetComponent<Text>().text = playerEquipment.Trim();
			entriesCreated++;
			go = Instantiate(EntryCategoryPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
			go.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
			go.transform.SetParent(CharacterContent.transform, false);
			go.GetComponent<Image>().color = database.schools[database.things[dataCtrl.Player.equippedWeapon].properties[0]].color;
			if (database.things[dataCtrl.Player.equippedWeapon].properties[0] == "spirit" || database.things[dataCtrl.Player.equippedWeapon].properties[0] == "blood" || database.things[dataCtrl.Player.equippedWeapon].properties[0] == "order") {
				go.GetChild(0).GetComponent<Text>().color = database.white;
			} else {
				go.GetChild(0).GetComponent<Text>().color = database.black;
			}
			// Under the symbiotic_overgrowth state, the base damage is followed by an adjusted
			// value of damage * (1 + powerFactor + total protection as a fraction), rounded. For
			// example 10 * (1 + 0.5 + 0.2) shows "(17)".
			playerEquipment = "Your currently equipped weapon:\n" + database.things[dataCtrl.Player.equippedWeapon].name + "\nBase damage: " + database.things[dataCtrl.Player.equippedWeapon].damage + (dataCtrl.currentState == "symbiotic_overgrowth" ? " (" + Mathf.RoundToInt(database.things[dataCtrl.Player.equippedWeapon].damage * (1 + database.things["symbiotic_overgrowth"].powerFactor + dataCtrl.GetProtection("all_float"))) + ")" + "\n" : "\n") + (dataCtrl.GetAmplification("weapon") <= 0 ? string.Empty : "Amplification: " + dataCtrl.GetAmplification("weapon") + "% ") + (dataCtrl.GetAuthority("weapon") <= 0 ? string.Empty : "Authority: " + dataCtrl.GetAuthority("weapon"));
			go.GetChild(0).GetComponent<Text>().fontSize = 18;
			go.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
			go.GetChild(0).GetComponent<Text>().text = playerEquipment.Trim();
			entriesCreated++;
			// Inventory rows of type character are listed inside the player group, one row per
			// distinct id with its count.
			if (dataCtrl.Items.length > 0) {
				foreach (string x in items.Keys) {
					if (database.things[x].type != "character") {
						continue;
					}
					go = Instantiate(CharacterEntryPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
					go.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
					go.transform.SetParent(CharacterContent.transform, false);
					go.GetComponent<Button>().colors = database.schools[database.things[x].properties[0]].colorBlock;
					if (database.things[x].properties[0] == "spirit" || database.things[x].properties[0] == "blood" || database.things[x].properties[0] == "order") {
						go.GetChild(0).GetComponent<Text>().color = database.white;
					} else {
						go.GetChild(0).GetComponent<Text>().color = database.black;
					}
					go.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
					go.GetChild(0).GetComponent<Text>().text = items[x] <= 1 ? database.things[x].name : items[x] + " x " + database.things[x].name;
					// entryID and type are stored on the row's controller; DisplayDetails and
					// UseItem take the same id and type pair.
					go.GetComponent<CharacterEntryController>().entryID = x;
					go.GetComponent<CharacterEntryController>().type = "thing";
					entriesCreated++;
				}
			}
		}
		category = Instantiate(CategoryButtonPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
		category.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
		category.transform.SetParent(CharacterContent.transform, false);
		category.GetComponent<Button>().colors = valuableEntries ? database.arcanumColors : (dataCtrl.premium_MightySupporter && dataCtrl.premiumButtonColors ? database.greyblueColors : database.actionColors);
		category.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
		category.GetChild(0).GetComponent<Text>().text = valuableEntries ? "Valuables:" : "Valuables\n(press to show)";
		category.GetComponent<CategoryButtonController>().category = "valuables";
		entriesCreated++;
		// The displayed gold bonus starts at 100%, gains 50 for New Game Plus and doubles under
		// golden_current; both together give 300%.
		if (valuableEntries) {
			int gold = 100;
			if (dataCtrl.newGamePlus) {
				gold += 50;
			}
			if (dataCtrl.currentState == "golden_current") {
				gold *= 2;
			}
			go = Instantiate(EntryCategoryPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
			go.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
			go.transform.SetParent(CharacterContent.transform, false);
			go.GetChild(0).GetComponent<Text>().color = database.black;
			go.GetComponent<Image>().color = database.valuableColor;
			go.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
			go.GetChild(0).GetComponent<Text>().fontSize = 18;
			go.GetChild(0).GetComponent<Text>().text = "Gold: " + dataCtrl.Player.gold + "\n(Gold earned from all sources: " + gold + "%)";
			entriesCreated++;
			if (dataCtrl.Items.length > 0) {
				foreach (string x in items.Keys) {
					if (database.things[x].type != "valuable") {
						continue;
					}
					go = Instantiate(CharacterEntryPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
					go.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
					go.transform.SetParent(CharacterContent.transform, false);
					go.GetComponent<Button>().colors = database.schools[database.things[x].properties[0]].colorBlock;
					if (database.things[x].properties[0] == "spirit" || database.things[x].properties[0] == "blood" || database.things[x].properties[0] == "order") {
						go.GetChild(0).GetComponent<Text>().color = database.white;
					} else {
						go.GetChild(0).GetComponent<Text>().color = database.black;
					}
					go.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
					go.GetChild(0).GetComponent<Text>().text = items[x] <= 1 ? database.things[x].name : items[x] + " x " + database.things[x].name;
					go.GetComponent<CharacterEntryController>().entryID = x;
					go.GetComponent<CharacterEntryController>().type = "thing";
					entriesCreated++;
				}
			}
		}
		category = Instantiate(CategoryButtonPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
		category.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
		category.transform.SetParent(CharacterContent.transform, false);
		category.GetComponent<Button>().colors = inspirationEntries ? database.arcanumColors : (dataCtrl.premium_MightySupporter && dataCtrl.premiumButtonColors ? database.greyblueColors : database.actionColors);
		category.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
		category.GetChild(0).GetComponent<Text>().text = inspirationEntries ? "Inspirations:" : "Inspirations\n(press to show)";
		category.GetComponent<CategoryButtonController>().category = "inspirations";
		entriesCreated++;
		// Inspirations are listed straight from dataCtrl.Inspirations without counting duplicates,
		// so a repeated id yields repeated rows.
		if (dataCtrl.Inspirations.length > 0 && inspirationEntries) {
			foreach (string x in dataCtrl.Inspirations) {
				go = Instantiate(CharacterEntryPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
				go.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
				go.transform.SetParent(CharacterContent.transform, false);
				go.GetComponent<Button>().colors = database.schools[database.things[x].properties[0]].colorBlock;
				if (database.things[x].properties[0] == "spirit" || database.things[x].properties[0] == "blood" || database.things[x].properties[0] == "order") {
					go.GetChild(0).GetComponent<Text>().color = database.white;
				} else {
					go.GetChild(0).GetComponent<Text>().color = database.black;
				}
				go.GetChild(0).GetComponent<Text>().text = database.things[x].name;
				go.GetComponent<CharacterEntryController>().entryID = x;
				go.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
				go.GetComponent<CharacterEntryController>().type = "thing";
				entriesCreated++;
			}
		}
		category = Instantiate(CategoryButtonPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
		category.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
		category.transform.SetParent(CharacterContent.transform, false);
		category.GetComponent<Button>().colors = itemEntries ? database.arcanumColors : (dataCtrl.premium_MightySupporter && dataCtrl.premiumButtonColors ? database.greyblueColors : database.actionColors);
		category.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
		category.GetChild(0).GetComponent<Text>().text = itemEntries ? "Items:" : "Items\n(press to show)";
		category.GetComponent<CategoryButtonController>().category = "items";
		entriesCreated++;
		if (dataCtrl.Items.length > 0 && itemEntries) {
			// One pass over the distinct ids decides whether the Outfits and Weapons sub-category
			// buttons are shown at all.
			bool weapons = false;
			bool outfits = false;
			foreach (string x in items.Keys) {
				if (database.things[x].type == "outfit") {
					outfits = true;
				}
				if (database.things[x].type == "weapon") {
					weapons = true;
				}
			}
			if (outfits) {
				category = Instantiate(CategoryButtonPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
				category.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
				category.transform.SetParent(CharacterContent.transform, false);
				category.GetComponent<Button>().colors = outfitEntries ? database.arcanumColors : (dataCtrl.premium_MightySupporter && dataCtrl.premiumButtonColors ? database.greyblueColors : database.actionColors);
				category.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
				category.GetChild(0).GetComponent<Text>().text = outfitEntries ? "Outfits:" : "Outfits\n(press to show)";
				category.GetComponent<CategoryButtonController>().category = "outfits";
				entriesCreated++;
			}
			// Outfit rows depend only on outfitEntries, not on whether the Outfits button was
			// shown.
			if (outfitEntries) {
				foreach (string x in items.Keys) {
					if (database.things[x].type != "outfit") {
						continue;
					}
					go = Instantiate(CharacterEntryPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
					go.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
					go.transform.SetParent(CharacterContent.transform, false);
					go.GetComponent<Button>().colors = database.schools[database.things[x].properties[0]].colorBlock;
					if (database.things[x].properties[0] == "spirit" || database.things[x].properties[0] == "blood" || database.things[x].properties[0] == "order") {
						go.GetChild(0).GetComponent<Text>().color = database.white;
					} else {
						go.GetChild(0).GetComponent<Text>().color = database.black;
					}
					// The equipped weapon or outfit is highlighted with premiumColors and black
					// text, overriding the school colours.
					if (database.things[x].tag == dataCtrl.Player.equippedWeapon || database.things[x].tag == dataCtrl.Player.equippedOutfit) {
						go.GetComponent<Button>().colors = database.premiumColors;
						go.GetChild(0).GetComponent<Text>().color = database.black;
					}
					string itemDescription = items[x] <= 1 ? database.things[x].name : items[x] + " x " + database.things[x].name;
					// Protection is stored as a fraction and shown as a percentage, so 0.15 reads
					// "15%".
					itemDescription += "\n[Protection: " + database.things[x].protection * 100 + "%]\n" + (database.things[x].amplification <= 0 ? string.Empty : "[Amplification: " + database.things[x].amplification + "%] ") + (database.things[x].authority <= 0 ? string.Empty : "[Authority: " + database.things[x].authority + "]");
					go.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
					go.GetChild(0).GetComponent<Text>().text = itemDescription.Trim();
					go.GetComponent<CharacterEntryController>().entryID = x;
					go.GetComponent<CharacterEntryController>().type = "thing";
					entriesCreated++;
				}
			}
			if (weapons) {
				category = Instantiate(CategoryButtonPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
				category.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
				category.transform.SetParent(CharacterContent.transform, false);
				category.GetComponent<Button>().colors = weaponEntries ? database.arcanumColors : (dataCtrl.premium_MightySupporter && dataCtrl.premiumButtonColors ? database.greyblueColors : database.actionColors);
				category.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
				category.GetChild(0).GetComponent<Text>().text = weaponEntries ? "Weapons:" : "Weapons\n(press to show)";
				category.GetComponent<CategoryButtonController>().category = "weapons";
				entriesCreated++;
			}
			if (weaponEntries) {
				foreach (string x in items.Keys) {
					if (database.things[x].type != "weapon") {
						continue;
					}
					go = Instantiate(CharacterEntryPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
					go.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
					go.transform.SetParent(CharacterContent.transform, false);
					go.GetComponent<Button>().colors = database.schools[database.things[x].properties[0]].colorBlock;
					if (database.things[x].properties[0] == "spirit" || database.things[x].properties[0] == "blood" || database.things[x].properties[0] == "order") {
						go.GetChild(0).GetComponent<Text>().color = database.white;
					} else {
						go.GetChild(0).GetComponent<Text>().color = database.black;
					}
					if (database.things[x].tag == dataCtrl.Player.equippedWeapon || database.things[x].tag == dataCtrl.Player.equippedOutfit) {
						go.GetComponent<Button>().colors = database.premiumColors;
						go.GetChild(0).GetComponent<Text>().color = database.black;
					}
					string itemDescription = items[x] <= 1 ? database.things[x].name : items[x] + " x " + database.things[x].name;
					itemDescription += "\n[Base damage: " + database.things[x].damage + "]\n" + (database.things[x].amplification <= 0 ? string.Empty : "[Amplification: " + database.things[x].amplification + "%] ") + (database.things[x].authority <= 0 ? string.Empty : "[Authority: " + database.things[x].authority + "]");
					go.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
					go.GetChild(0).GetComponent<Text>().text = itemDescription.Trim();
					go.GetComponent<CharacterEntryController>().entryID = x;
					go.GetComponent<CharacterEntryController>().type = "thing";
					entriesCreated++;
				}
			}
			// The Miscellaneous button always follows while Items is expanded and the inventory is
			// non-empty.
			category = Instantiate(CategoryButtonPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
			category.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
			category.transform.SetParent(CharacterContent.transform, false);
			category.GetComponent<Button>().colors = otherEntries ? database.arcanumColors : (dataCtrl.premium_MightySupporter && dataCtrl.premiumButtonColors ? database.greyblueColors : database.actionColors);
			category.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
			category.GetChild(0).GetComponent<Text>().text = otherEntries ? "Miscellaneous:" : "Miscellaneous\n(press to show)";
			category.GetComponent<CategoryButtonController>().category = "other";
			entriesCreated++;
			if (otherEntries) {
				// Every type not already listed under another group lands here: anything other
				// than valuable, character, outfit or weapon.
				foreach (string x in items.Keys) {
					if (database.things[x].type == "valuable") {
						continue;
					}
					if (database.things[x].type == "character") {
						continue;
					}
					if (database.things[x].type == "outfit") {
						continue;
					}
					if (database.things[x].type == "weapon") {
						continue;
					}
					go = Instantiate(CharacterEntryPrefab, new Vector3(0, -15 + (-115 * entriesCreated), 0), Quaternion.identity);
					go.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -15 + (-115 * entriesCreated), 0);
					go.transform.SetParent(CharacterContent.transform, false);
					go.GetComponent<Button>().colors = database.schools[database.things[x].properties[0]].colorBlock;
					if (database.things[x].properties[0] == "spirit" || database.things[x].properties[0] == "blood" || database.things[x].properties[0] == "order") {
						go.GetChild(0).GetComponent<Text>().color = database.white;
					} else {
						go.GetChild(0).GetComponent<Text>().color = database.black;
					}
					// Colour overrides apply in sequence and the last match wins. Complex
					// restoration gives meditation, willpower gives willpower and heal gives
					// health. Heal together with willpower switches back to meditation, and an
					// equipped item ends on premiumColors.
					if (ListContains(database.things[x].properties, "complex restoration")) {
						go.GetComponent<Button>().colors = database.meditationColors;
						go.GetChild(0).GetComponent<Text>().color = database.black;
					}
					if (ListContains(database.things[x].properties, "willpower")) {
						go.GetComponent<Button>().colors = database.willpowerColors;
						go.GetChild(0).GetComponent<Text>().color = database.black;
					}
					if (ListContains(database.things[x].properties, "heal")) {
						go.GetComponent<Button>().colors = database.healthColors;
						go.GetChild(0).GetComponent<Text>().color = database.black;
					}
					if (ListContains(database.things[x].properties, "heal") && ListContains(database.things[x].properties, "willpower")) {
						go.GetComponent<Button>().colors = database.meditationColors;
						go.GetChild(0).GetComponent<Text>().color = database.black;
					}
					if (database.things[x].tag == dataCtrl.Player.equippedWeapon || database.things[x].tag == dataCtrl.Player.equippedOutfit) {
						go.GetComponent<Button>().colors = database.premiumColors;
					}
					go.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
					go.GetChild(0).GetComponent<Text>().text = items[x] <= 1 ? database.things[x].name : items[x] + " x " + database.things[x].name;
					go.GetComponent<CharacterEntryController>().entryID = x;
					go.GetComponent<CharacterEntryController>().type = "thing";
					entriesCreated++;
				}
			}
		}
	}
	
	
	/// <summary>
	/// Entry point for showing one entry. The panels are first reset to the physical school colour,
	/// and then only the "thing" type is handled; any other type leaves the panels unchanged apart
	/// from that colour.
	/// </summary>
	public virtual void DisplayDetails(string id, string type)
	{
		UpdateDetailsColor(database.schools["physical"].color);
		if (string.Equals(type, "thing"))
		{
			DisplayThing(database.things[id]);
			// The use button is shown only for weapons and outfits, and it receives the same id
			// and type so UseItem can act on them.
			if (database.things[id].type == "weapon" || database.things[id].type == "outfit")
			{
				UseButton.GetComponent<UseItemButton>().entryID = id;
				UseButton.GetComponent<UseItemButton>().type = type;
				UseButton.SetActive(true);
			}
			else
			{
				UseButton.SetActive(false);
			}
		}
	}
	
	
	/// <summary>
	/// Fills both detail panels for one thing and shows the details panel. The panel colour starts
	/// from the school of the first property; non-inspirations may then be recoloured by the first
	/// matching of complex restoration, willpower or heal. That order differs from the list rows,
	/// where a later match overrides an earlier one.
	/// </summary>
	public virtual void DisplayThing(Thing thing)
	{
		string displayText = null;
		string descText = string.Empty;
		UpdateDetailsColor(database.schools[thing.properties[0]].color);
		if (thing.type != "inspiration")
		{
			if (ListContains(thing.properties, "complex restoration"))
			{
				UpdateDetailsColor(database.meditationColor);
			}
			else if (ListContains(thing.properties, "willpower"))
			{
				UpdateDetailsColor(database.willpowerColor);
			}
			else if (ListContains(thing.properties, "heal"))
			{
				UpdateDetailsColor(database.healthColor);
			}
		}
		// displayText starts as null, and concatenating with null yields just the name.
		displayText += thing.name;
		if (thing.type == "weapon")
		{
			// Equipping an item that is already equipped is labelled Unequip, matching the toggle
			// in UseItem; interactable is set only in the Equip branch.
			if (thing.tag == dataCtrl.Player.equippedWeapon)
			{
				UseButtonText.text = "(Already equipped)\nUnequip!";
			}
			else
			{
				UseButtonText.text = "Equip!";
				UseButton.GetComponent<Button>().interactable = true;
			}
		}
		if (thing.type == "outfit")
		{
			if (thing.tag == dataCtrl.Player.equippedOutfit)
			{
				UseButtonText.text = "(Already equipped)\nUnequip!";
			}
			else
			{
				UseButtonText.text = "Equip!";
				UseButton.GetComponent<Button>().interactable = true;
			}
		}
		if (thing.properties[0] == "spirit" || thing.properties[0] == "blood" || thing.properties[0] == "order")
		{
			ShortDetailsText.color = database.white;
			LongDetailsText.color = database.white;
		}
		else
		{
			ShortDetailsText.color = database.black;
			LongDetailsText.color = database.black;
		}
		ShortDetailsText.text = displayText;
		string properties = null;
		// Each property is followed by a comma and a newline, including the last; with no
		// properties the string stays null and the list after "Properties:" is empty.
		foreach (string prop in thing.properties) {
			properties += prop + ",\n";
		}
		descText = thing.description;
		// Things with any of these four properties get a hint about where to use them.
		if (ListContains(thing.properties, "consumable") || ListContains(thing.properties, "self-cast") || ListContains(thing.properties, "blessing") || ListContains(thing.properties, "magic barrier"))
		{
			descText += "\n\n(Tip: Click \"About me...\" or \"Myself\" to use)";
		}
		// Description placeholders are filled from powerFactor and damage. With powerFactor 0.25:
		// pf% becomes "25%", pfInt "0", pfFloat "0.25" and pfReverse% "75%". The pf% replacement
		// cannot consume pfReverse%, because that token has "R" after "pf".
		descText = descText.Replace("pf%", Mathf.RoundToInt(thing.powerFactor * 100) + "%");
		descText = descText.Replace("pfInt", string.Empty + Mathf.RoundToInt(thing.powerFactor));
		descText = descText.Replace("pfFloat", string.Empty + thing.powerFactor);
		descText = descText.Replace("bDmg", string.Empty + thing.damage);
		descText = descText.Replace("pfReverse%", Mathf.RoundToInt((1 - thing.powerFactor) * 100) + "%");
		// Stat lines are added only when positive. Willpower cost prints its value when positive,
		// "unusual" when exactly -1, and nothing for any other value.
		descText += (thing.damage <= 0 ? string.Empty : "\n\nBase damage: " + thing.damage) + (thing.protection <= 0 ? string.Empty : "\n\nProtection: " + (thing.protection * 100) + "%") + (thing.amplification <= 0 ? string.Empty : "\n\nAmplification: " + thing.amplification + "%") + (thing.authority <= 0 ? string.Empty : "\n\nAuthority: " + thing.authority) + (thing.willpowerCost <= 0 ? thing.willpowerCost != -1 ? string.Empty : "\n\nBase Willpower cost: unusual" : "\n\nBase Willpower cost: " + thing.willpowerCost) + "\n\nProperties:\n" + properties;
		LongDetailsText.text = descText;
		DisplayDetailsPanel.SetActive(true);
	}
	
	
	/// <summary>
	/// Toggles equipment for a "thing" id: choosing the already equipped weapon reverts to "fists",
	/// and choosing the already equipped outfit reverts to "regular_clothes". Any other thing type
	/// is ignored. The sheet is not rebuilt here.
	/// </summary>
	public virtual void UseItem(string id, string type)
	{
		if (type == "thing")
		{
			Thing item = database.things[id];
			if (item.type == "weapon")
			{
				if (item.tag == dataCtrl.Player.equippedWeapon)
				{
					dataCtrl.Player.equippedWeapon = "fists";
				}
				else
				{
					dataCtrl.Player.equippedWeapon = item.tag;
				}
			}
			if (item.type == "outfit")
			{
				if (item.tag == dataCtrl.Player.equippedOutfit)
				{
					dataCtrl.Player.equippedOutfit = "regular_clothes";
				}
				else
				{
					dataCtrl.Player.equippedOutfit = item.tag;
				}
			}
		}
	}
	
	
	/// <summary>
	/// Both detail panels always share one background colour.
	/// </summary>
	public virtual void UpdateDetailsColor(Color color)
	{
		ShortDetailsPanel.GetComponent<Image>().color = color;
		LongDetailsPanel.GetComponent<Image>().color = color;
	}

	/// <summary>
	/// Destroys every object tagged CharacterEntry across all loaded scenes and resets the row
	/// counter; Unity performs Destroy at the end of the current frame.
	/// </summary>
	public virtual void ClearCharacterEntries()
	{
		GameObject[] CharacterEntries = GameObject.FindGameObjectsWithTag("CharacterEntry");
		foreach (GameObject entry in CharacterEntries)
		{
			Destroy(entry);
		}
		entriesCreated = 0;
	}

	/// <summary>
	/// Refunds all points, then records the reassignment before reloading character_mode, so the
	/// respec row built after the reload takes the go_premium branch unless the player is a Mighty
	/// Supporter.
	/// </summary>
	public virtual void Respec()
	{
		dataCtrl.RefundAllPoints();
		dataCtrl.hasReassignedInspirations = true;
		SceneManager.LoadScene("character_mode");
	}
	
	
	/// <summary>
	/// Linear search using ordinal string equality; an empty list returns false.
	/// </summary>
	public virtual bool ListContains(List<string> l, string obj)
	{
		for (int a = 0; a < l.Count; a++)
		{
			if (l[a] == obj)
			{
				return true;
			}
		}
		return false;
	}
	
	
	/// <summary>
	/// Leaves dataCtrl untouched when no object has the DataController tag, and logs a message when
	/// it is still null afterwards.
	/// </summary>
	public virtual void FindDataController()
	{
		GameObject dataControllerObject = GameObject.FindWithTag("DataController");
        if (dataControllerObject != null)
			dataCtrl = (DataController)dataControllerObject.GetComponent(typeof(DataController));
		if (dataCtrl == null)
			Debug.Log("Cannot find 'DataController' script");
	}
}
