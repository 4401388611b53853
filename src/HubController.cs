/*
 * Represents one game location as a Unity component, and keeps its enemy roster in step with the
 * saved game state. Awake gathers the shared database and controllers, turns the inspector enum
 * choices into an entry time, a passage string and track names, and registers the hub in
 * gCtrl.hubs under its GameObject name. Start relies on those references: it builds fresh enemies
 * from enemyList, reconciles them with the list saved in dataCtrl.HubsEnemies, then scales their
 * health for the difficulty. The refresh methods later restore enemies and per-visit state, and
 * after each of them HubsEnemies[HubTag] refers to the same list object as enemies.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Hash = Boo.Lang.Hash;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public partial class HubController : MonoBehaviour
{
	public GameController gCtrl;
	public DataController dataCtrl;
	public Database database; // reference to the database

	public BattleController battleCtrl;

	/// <summary>
	/// Filled in Awake from battleMusicBackground; if that yields no names, two default track names
	/// are used instead.
	/// </summary>
	[HideInInspector]
	public List<string> battleMusic;
	[HideInInspector]
	public List<string> music;
	[HideInInspector]
	public List<string> ambience;

	public List<musicTrack> battleMusicBackground;
	public List<musicTrack> musicBackground;
	public List<ambienceTrack> ambienceBackground;

	/// <summary>
	/// Maps a musicTrack value to a track name; taken from the database in Awake and indexed by the
	/// inspector's track choices.
	/// </summary>
	public Hash musicTracks; // music tracks

	/// <summary>
	/// Maps the inspector's entry-time choice to a number of seconds, which Awake converts into
	/// enterTime.
	/// </summary>
	public Hash timeTypes = new Hash{
		{timeType.quick_1s, 1},
		{timeType.instant_0s, 0},
		{timeType.short_time_3s, 3},
		{timeType.medium_time_5s, 5},
		{timeType.long_time_10s, 10},
		{timeType.meditation_time_7s, 7}
	};
	/// <summary>
	/// Maps the inspector's passage choice to the string stored in passage.
	/// </summary>
	public Hash passageTypes = new Hash{
		{passageType.both_ways, "both_ways"},
		{passageType.leave, "leave"},
		{passageType.enter, "enter"},
		{passageType.none, "none"}
	};
	public Hash questIDs; // quest IDs
	[Space(10)]
	public bool site = false;
	[Space(10)]
	public string HubTag = "?";
	public string HubName = "default name";
	[Space(1)]
	public bool outdoors = false;
	[Space(7)]
	public bool enableTreasures = false;
	[Space(7)]
	public bool allowSaving = false;
	[Space(7)]
	public timeType chooseEnterTime;
	[HideInInspector]
	public float enterTime = 3;
	[Space(7)]
	public passageType choosePassageType;
	[HideInInspector]
	public string passage;
	[Space(7)]
	public List<thingProperty> requiredProperties;
	[TextArea (3, 25)]
	public string HubDescription = "default description";
	[TextArea (3, 10)]
	public string locked = "There are enemies guarding this place.";
	[TextArea (3, 10)]
	public string enterDescription = "";
	[TextArea (3, 10)]
	public string enterText = "";
	[TextArea (3, 10)]
	public string leaveDescription = "";
	[TextArea (3, 10)]
	public string leaveText = "";
	[Space(30)]
	public bool clearable = false;
	public bool arena = false;
	public bool safeToLeave = false;
	public bool meditationDisabled = false;
	public bool travel_locked = false;
	[Space(15)]
	public bool shop = false;
	[Space(15)]
	public int rarity = 0;
	[Space(10)]
	public int hubRoll = 0;
	[Space(30)]
	public List<string> enemyList;
	[Space(30)]
	public List<QuestTrigger> questTrigger;
	[Space(30)]
	public bool enemiesAlive = false;
	public List<Enemy> enemies;
	public bool playerImmunity = false;

	/// <summary>
	/// The hub counts as cleared exactly when this string is present in dataCtrl.DisabledObjects
	/// (see CheckCleared).
	/// </summary>
	public string clearedFlag;

	public Enemy targetedEnemy;
	public string inspirationFilter;
	public string sellingFilter;
	public Array currentlyFighting;
	[Space(30)]
	public string currentTarget = "none";
	[HideInInspector]
	public string secondary;
	[Space(10)]
	public Array usesThings;
	[Space(10)]
	public Hash thingProperties;

	public virtual void Awake ()
	{
		// The int overload of Random.Range excludes its upper bound, so the roll lies in
		// 1..1+rarity: rarity 0 always gives 1, and rarity 3 gives 1 to 4.
		hubRoll = UnityEngine.Random.Range (1, 2 + rarity);
		// The inspector value is overwritten by the GameObject name, which then keys HubsEnemies,
		// gCtrl.hubs and every flag built below.
		HubTag = gameObject.transform.name;
		passage = (string)passageTypes [choosePassageType];
		clearedFlag = HubTag + "_cleared";
		currentTarget = "none";
		inspirationFilter = "none";
		sellingFilter = "none";
		playerImmunity = false;
		FindDataController ();
		database = GameObject.FindGameObjectWithTag ("DataController").GetComponent<Database> ();
		thingProperties = database.thingProperties;
		questIDs = database.questIDs;
		gCtrl = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController> ();
		battleCtrl = GameObject.FindGameObjectWithTag ("BattleController").GetComponent<BattleController>();
		usesThings = new Array ();

		// The Hash holds boxed ints, hence the conversion; for example, medium_time_5s gives 5f.
		enterTime = Convert.ToSingle (timeTypes [chooseEnterTime]);

		musicTracks = database.musicTracks;
		foreach (musicTrack track in battleMusicBackground) {
			battleMusic.Add ((string)musicTracks [track]);
		}
		if (battleMusic.Count < 1) {
			battleMusic.Add ("call_to_arms");
			battleMusic.Add ("foresworn");
		}
		foreach (musicTrack track in musicBackground) {
			music.Add ((string)musicTracks [track]);
		}
		foreach (ambienceTrack track in ambienceBackground) {
			ambience.Add ((string)database.ambienceTracks [track]);
		}

		// add the hub to the hub list
		gCtrl.hubs.Add (HubTag, this.gameObject);
	}

	/// <summary>
	/// Appends a copy of the database template for each entry in the killed enemy's spawnOnDeath,
	/// with health scaled by GetEnemyMaxHealth, and returns one announcement line per spawn after a
	/// leading newline. If nothing spawns, it returns an empty string and leaves the saved list
	/// untouched.
	/// </summary>
	public virtual string TrySpawnEnemy (Enemy enemyKilled)
	{
		string update = string.Empty;
		// New IDs continue from the current list size: with 3 enemies, two spawns get IDs "3" and
		// "4".
		int enemyCount = enemies.Count;
		if (enemyKilled.spawnOnDeath.Count > 0) {
			update += "\n";
			foreach (string scriptName in enemyKilled.spawnOnDeath) {
				Enemy enemy = database.enemies [scriptName];
				enemies.Add (new Enemy (enemy.tag, enemy.prefix, enemy.name, enemy.suffix, enemy.nature, enemy.experienceGranted, enemy.goldPrize, GetEnemyMaxHealth(enemy), GetEnemyMaxHealth(enemy), enemy.minimumRegeneration, enemy.regeneration, enemy.damage, enemy.attackSpeed, enemy.timer, enemy.predictableTimer, enemy.attacks, enemy.vulnerabilities, enemy.resistances, enemy.spawnOnDeath, enemy.description, "" + enemyCount, true));
				enemyCount += 1;
				update += dataCtrl.UppercaseFirst (database.enemies [scriptName].name) + " has just been spawned into the battle.\n";
			}
			dataCtrl.HubsEnemies [HubTag] = enemies;
		}
		return update;
	}

	public virtual void Start ()
	{
		int enemyIndex = 0;
		enemies = new List<Enemy> ();
		foreach (string scriptName in enemyList) {
			if (enemyIndex < enemyList.Count) {
				Enemy enemy = database.enemies [scriptName];
				// Each enemy is a new object copied from the database template, with health
				// already scaled for the difficulty and its list position, "0", "1" and so on, as
				// its ID.
				enemies.Add (new Enemy (enemy.tag, enemy.prefix, enemy.name, enemy.suffix, enemy.nature, enemy.experienceGranted, enemy.goldPrize, GetEnemyMaxHealth(enemy), GetEnemyMaxHealth(enemy), enemy.minimumRegeneration, enemy.regeneration, enemy.damage, enemy.attackSpeed, enemy.timer, enemy.predictableTimer, enemy.attacks, enemy.vulnerabilities, enemy.resistances, enemy.spawnOnDeath, enemy.description, "" + enemyIndex, false));
				enemyIndex += 1;
			}
		}
		// Keeps a reference to the freshly built list so the saved list can be compared against it
		// below.
		List<Enemy> builtEnemies = enemies;
		if (!dataCtrl.HubsEnemies.ContainsKey(HubTag))
		{
			dataCtrl.HubsEnemies.Add(HubTag, enemies);
		}
		else
		{
			// A saved list is reused so that state such as health survives, but its stats are
			// re-read from the database.
			List<Enemy> savedEnemies = dataCtrl.HubsEnemies[HubTag];
			foreach (Enemy enemy in savedEnemies)
			{
				// True for every enemy that is not a forgotten memory, and for a forgotten memory
				// only while its name still equals the base name. A forgotten memory already
				// renamed "X of Y" therefore keeps the stats it borrowed.
				if (!(enemy.name != database.enemies[enemy.tag].name) || !(enemy.tag == "forgotten_memory"))
				{
					enemy.name = database.enemies[enemy.tag].name;
					enemy.nature = database.enemies[enemy.tag].nature;
					enemy.minimumRegeneration = database.enemies[enemy.tag].minimumRegeneration;
					enemy.regeneration = database.enemies[enemy.tag].regeneration;
					enemy.damage = database.enemies[enemy.tag].damage;
					enemy.attackSpeed = database.enemies[enemy.tag].attackSpeed;
					enemy.timer = database.enemies[enemy.tag].timer;
					enemy.predictableTimer = database.enemies[enemy.tag].predictableTimer;
					enemy.experienceGranted = database.enemies[enemy.tag].experienceGranted;
					enemy.goldPrize = database.enemies[enemy.tag].goldPrize;
					enemy.attacks = database.enemies[enemy.tag].attacks;
					enemy.resistances = database.enemies[enemy.tag].resistances;
					enemy.spawnOnDeath = database.enemies[enemy.tag].spawnOnDeath;
				}
			}
			enemies = savedEnemies;
		}
		// Only while the player is elsewhere, a saved list whose length or order of tags differs
		// from enemyList is dropped for the fresh one. For example, 4 saved enemies against 3
		// listed means an extra spawned enemy, so the fresh roster is used. In the current hub,
		// the saved list is kept as it is.
		if (dataCtrl.currentHub != HubTag)
		{
			if (enemies.Count != builtEnemies.Count)
			{
				// The key is re-added by RefreshDifficulty at the end of Start.
				dataCtrl.HubsEnemies.Remove(HubTag);
				enemies = builtEnemies;
			}
			else
			{
				int index = 0;
				foreach (Enemy enemy in enemies)
				{
					if (builtEnemies[index].tag != enemy.tag)
					{
						dataCtrl.HubsEnemies.Remove(HubTag);
						enemies = builtEnemies;
						break;
					}
					index++;
				}
			}
		}
		RefreshDifficulty();
	}

	/// <summary>
	/// Linear search for clearedFlag; an empty DisabledObjects means not cleared.
	/// </summary>
	public virtual bool CheckCleared ()
	{
		if (dataCtrl.DisabledObjects.length > 0) {
			foreach (string disabledObject in dataCtrl.DisabledObjects) {
				if (disabledObject == clearedFlag) {
					return true;
				}
			}
			return false;
		} else {
			return false;
		}
	}

	/// <summary>
	/// For each forgotten memory, once more than one enemy has been defeated, draws a random
	/// defeated enemy other than itself. It is renamed "X of Y", copies that enemy's stats,
	/// vulnerabilities and resistances, and gets its own attacks followed by the borrowed ones. Its
	/// health is not changed.
	/// </summary>
	public virtual void SetupForgottenMemories ()
	{
		foreach (Enemy enemy in enemies) {
			if (enemy.tag == "forgotten_memory" && dataCtrl.DefeatedEnemies.length > 1) {
				string key = (string)dataCtrl.DefeatedEnemies [UnityEngine.Random.Range (0, dataCtrl.DefeatedEnemies.length)];
				// Redraws until the key names a different enemy from this one.
				while (key == enemy.tag) {
					key = (string)dataCtrl.DefeatedEnemies [UnityEngine.Random.Range (0, dataCtrl.DefeatedEnemies.length)];
				}
				enemy.name = database.enemies [enemy.tag].name + " of " + database.enemies [key].name;
				enemy.minimumRegeneration = database.enemies [key].minimumRegeneration;
				enemy.regeneration = database.enemies [key].regeneration;
				enemy.damage = database.enemies [key].damage;
				enemy.attackSpeed = database.enemies [key].attackSpeed;
				enemy.timer = database.enemies [key].timer;
				enemy.predictableTimer = database.enemies [key].predictableTimer;
				// A new list, so the database's attack lists are never appended to.
				List<attackMove> list = new List<attackMove> ();
				foreach (attackMove attack in database.enemies [enemy.tag].attacks) {
					list.Add (attack);
				}
				foreach (attackMove attack in database.enemies [key].attacks) {
					list.Add (attack);
				}
				enemy.attacks = list;
				enemy.vulnerabilities = database.enemies [key].vulnerabilities;
				enemy.resistances = database.enemies [key].resistances;
			}
		}
	}

	/// <summary>
	/// For an uncleared hub the player is not in, this trims spawned extras, re-rolls forgotten
	/// memories, restores each enemy's database vulnerabilities and spawnOnDeath, and heals to full
	/// while clearing combat state. The target and filter resets and the new hubRoll happen in
	/// every case.
	/// </summary>
	public virtual void RefreshHub ()
	{
		if (!CheckCleared () && dataCtrl.currentHub != HubTag) {
			// Spawned enemies are appended at the end, so removing from the end returns to the
			// listed roster: 5 enemies with 3 listed loses the last 2.
			while (enemies.Count > enemyList.Count) {
				enemies.RemoveAt (enemies.Count - 1);
			}
			foreach (Enemy enemy in enemies) {
				if (enemy.tag == "forgotten_memory" && dataCtrl.DefeatedEnemies.length > 1) {
					string key = (string)dataCtrl.DefeatedEnemies [UnityEngine.Random.Range (0, dataCtrl.DefeatedEnemies.length)];
					while (key == enemy.tag) {
						key = (string)dataCtrl.DefeatedEnemies [UnityEngine.Random.Range (0, dataCtrl.DefeatedEnemies.length)];
					}
					enemy.name = database.enemies [enemy.tag].name + " of " + database.enemies [key].name;
					enemy.minimumRegeneration = database.enemies [key].minimumRegeneration;
					enemy.regeneration = database.enemies [key].regeneration;
					enemy.damage = database.enemies [key].damage;
					enemy.attackSpeed = database.enemies [key].attackSpeed;
					enemy.timer = database.enemies [key].timer;
					enemy.predictableTimer = database.enemies [key].predictableTimer;
					List<attackMove> list = new List<attackMove> ();
					foreach (attackMove attack in database.enemies [enemy.tag].attacks) {
						list.Add (attack);
					}
					foreach (attackMove attack in database.enemies [key].attacks) {
						list.Add (attack);
					}
					enemy.attacks = list;
					// Unlike SetupForgottenMemories, vulnerabilities are not borrowed here; the
					// copy below restores the enemy's own.
					enemy.resistances = database.enemies [key].resistances;
				}
				enemy.spawnOnDeath = database.enemies [enemy.tag].spawnOnDeath;
				Debug.Log ("Refreshing hubs, enemy " + enemy.name + ": current vuln count = " + enemy.vulnerabilities.Count);
				// A copy, so later changes to the enemy's list leave the database's list as it
				// was.
				enemy.vulnerabilities = new List<string> (database.enemies [enemy.tag].vulnerabilities);
				Debug.Log ("database vuln count = " + database.enemies [enemy.tag].vulnerabilities.Count);
				enemy.health = enemy.maxHealth;
				enemy.ailment = string.Empty;
				enemy.lastAttack = string.Empty;
				enemy.overdueBurningDamage = 0;
				enemy.timer = 0.9999f;
			}
		}
		currentTarget = "none";
		inspirationFilter = "none";
		sellingFilter = "none";
		playerImmunity = false;
		hubRoll = UnityEngine.Random.Range (1, 2 + rarity);
	}

	/// <summary>
	/// Scales the database health by the difficulty multiplier (0.34, 0.67, 1, 1.25, 1.75, 2.5) and
	/// doubles it in New Game Plus. The int cast truncates, and only the two lowest settings clamp
	/// the result to at least 1. For example, a base of 10 on "lowest" in NG+ gives 10*0.34*2 =
	/// 6.8, so 6, while a base of 1 on "lowest" gives 0.34, clamped to 1. An unrecognised
	/// difficulty behaves like "normal".
	/// </summary>
	public virtual int GetEnemyMaxHealth(Enemy enemy)
	{
		int maxHealth = 0;
		int ngp = (dataCtrl.newGamePlus ? 2 : 1);
		string key = dataCtrl.gameDifficulty;
		if (key == "lowest")
		{
			float health = (float)database.enemies[enemy.tag].maxHealth * 0.34f * (float)ngp;
			maxHealth = (int)((health < 1f) ? 1 : health);
		}
		else if (key == "low")
		{
			float health = (float)database.enemies[enemy.tag].maxHealth * 0.67f * (float)ngp;
			maxHealth = (int)((health < 1f) ? 1 : health);
		}
		else if (key == "normal")
		{
			maxHealth = database.enemies[enemy.tag].maxHealth * ngp;
		}
		else if (key == "high")
		{
			float health = (float)database.enemies[enemy.tag].maxHealth * 1.25f * (float)ngp;
			maxHealth = (int)health;
		}
		else if (key == "higher")
		{
			float health = (float)database.enemies[enemy.tag].maxHealth * 1.75f * (float)ngp;
			maxHealth = (int)health;
		}
		else if (key == "extreme")
		{
			float health = (float)database.enemies[enemy.tag].maxHealth * 2.5f * (float)ngp;
			maxHealth = (int)health;
		}
		else
		{
			maxHealth = database.enemies[enemy.tag].maxHealth * ngp;
		}
		return maxHealth;
	}

	/// <summary>
	/// Applies the same multipliers as GetEnemyMaxHealth to every enemy of an uncleared hub and
	/// clears their combat state. It then stores the list under HubTag, and redraws the screen if
	/// this is the current hub.
	/// </summary>
	public virtual void RefreshDifficulty ()
	{
		if (!CheckCleared ()) {
			int ngp = (dataCtrl.newGamePlus ? 2 : 1);
			foreach (Enemy enemy in enemies) {
				string key = dataCtrl.gameDifficulty;
				if (key == "lowest") {
					float health = (float)database.enemies [enemy.tag].maxHealth * 0.34f * (float)ngp;
					enemy.maxHealth = (int)((health < 1f) ? 1 : health);
				} else if (key == "low") {
					float health = (float)database.enemies [enemy.tag].maxHealth * 0.67f * (float)ngp;
					enemy.maxHealth = (int)((health < 1f) ? 1 : health);
				} else if (key == "normal") {
					enemy.maxHealth = database.enemies [enemy.tag].maxHealth * ngp;
				} else if (key == "high") {
					float health = (float)database.enemies [enemy.tag].maxHealth * 1.25f * (float)ngp;
					enemy.maxHealth = (int)health;
				} else if (key == "higher") {
					float health = (float)database.enemies [enemy.tag].maxHealth * 1.75f * (float)ngp;
					enemy.maxHealth = (int)health;
				} else if (key == "extreme") {
					float health = (float)database.enemies [enemy.tag].maxHealth * 2.5f * (float)ngp;
					enemy.maxHealth = (int)health;
				} else {
					enemy.maxHealth = database.enemies [enemy.tag].maxHealth * ngp;
				}
				// A living enemy is healed to the new maximum and a dead one stays at 0, so a
				// change of difficulty revives no one.
				enemy.health = ((enemy.health >= 1) ? enemy.maxHealth : 0);
				enemy.ailment = string.Empty;
				enemy.lastAttack = string.Empty;
				enemy.overdueBurningDamage = 0;
				enemy.vulnerabilities = new List<string>(database.enemies[enemy.tag].vulnerabilities);
				enemy.timer = 0.9999f;
			}
		}
		currentTarget = "none";
		inspirationFilter = "none";
        sellingFilter = "none";
        // The indexer adds the key or replaces its value, which is why this works after the
        // removal in Start.
        dataCtrl.HubsEnemies[HubTag] = enemies;
		if (HubTag == dataCtrl.currentHub)
		{
			Debug.Log ("REFRESHING CURRENT HUB\'S DIFFICULTY!");
			gCtrl.Flash();
			gCtrl.DisplayHub();
			gCtrl.DisplayFinalConclusion();
		}
	}

	/// <summary>
	/// Resets a site hub: removes its cleared flag, then removes the disabled and activated entries
	/// of its active site action children, and finally calls RefreshHub. Because the cleared flag
	/// is removed first, RefreshHub sees an uncleared hub and restores its enemies (unless this is
	/// the current hub).
	/// </summary>
	public virtual void RefreshSite ()
	{
		ActionController actionController = null;
		if (site && CheckCleared ()) {
			Debug.Log ("Removing the cleared flag: " + clearedFlag);
			dataCtrl.RemoveFromArray (dataCtrl.DisabledObjects, clearedFlag);
		}
		// Iterating a Transform yields only its direct children, so deeper action controllers are
		// not reset.
		foreach (Transform child in transform) {
			if (child.GetComponent<ActionController>() != null && child.gameObject.activeSelf && child.GetComponent<ActionController>().site) {
				actionController = child.GetComponent<ActionController>();
			} else {
				continue;
			}
			// Entries are stored as HubTag + "_" + the child's ID, so the same prefix has to be
			// used to find them.
			if (Contains (dataCtrl.DisabledObjects, HubTag + "_" + actionController.objectID))
				dataCtrl.RemoveFromArray (dataCtrl.DisabledObjects, HubTag + "_" + actionController.objectID);
			if (Contains (dataCtrl.ActivatedObjects, HubTag + "_" + actionController.enableThis))
				dataCtrl.RemoveFromArray (dataCtrl.ActivatedObjects, HubTag + "_" + actionController.enableThis);
		}
		RefreshHub ();
	}

}
