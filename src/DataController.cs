/*
 * Keeps all game state in one component that survives scene loads: player stats, hub enemies and
 * treasures, quests, items, premium flags, settings and audio. Awake keeps one instance, fills
 * defaults with Initialize, reads the binary save and PlayerPrefs in Load, then FixLoad patches
 * older or partial saves. The Get methods derive combat figures from the equipped things in
 * Database plus the player's inner stats and currentState. Update polls every 0.05 seconds to
 * restart pooled music, keep ambience running and play queued sounds, and each frame it ramps
 * music volume up or down. Save writes a temporary file that then replaces the save.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityScript.Lang;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class DataController : MonoBehaviour
{
	/// <summary>
	/// Set to this instance by checkDataController.
	/// </summary>
	public DataController control;
	public GameController gCtrl;
	public Database database;
	public string currentDifficulty;

	public Font[] fonts;

	public bool flashedAtLaunch;

	public bool gameSaved;
	public bool newGamePlus;
	public int iteration;
	public string gameDifficulty;
	public bool difficultyUpdate1;
	/// <summary>
	/// How many entries recentInspirations keeps; FixLoad sets it to 4 when PlayerPrefs holds no
	/// value.
	/// </summary>
	public int recentInspirationsLimit;

	public bool premium_UnlockFull, premium_MightySupporter, premium_ArcaneSupporter, premium_RemoveWaiting, premium_ForsakenArts, premium_MysticPatterns;
	public int currentFont;

	public bool muteSounds;
	public float soundsVolumeSetting, musicVolumeSetting, ambienceVolumeSetting;
	public bool flashDisabled;
	public float flashDuration;
	public bool premiumButtonColors, removeWaiting;

	public string previousHub;
	public string currentHub;
	public string finalConclusion;
	public bool overrideTravel;
	public string nextHub;
	public int currentLuck;
	public string currentState;
	public Dictionary<string, List<Enemy>> HubsEnemies;
	public Dictionary<string, List<TreasureChest>> HubsTreasures;
	public Dictionary<string, int> PlayerQuests;
	/// <summary>
	/// UnityScript Arrays with untyped entries; Contains and RemoveFromArray search them by value
	/// equality.
	/// </summary>
	public Array DisabledObjects;
	public Array ActivatedObjects;
	public Array Items;
	public Array Inspirations;
	public Array UniqueLines;
	public Array DefeatedEnemies;
	public PlayerCharacter Player;
	/// <summary>
	/// Added to the equipped outfit and weapon authority in GetAuthority.
	/// </summary>
	public float innerAuthority;
	public string equippedFirstOrnament;
	public string equippedSecondOrnament;
	public string equippedCharm;

	public bool basicTraining;
	public bool hasReassignedInspirations;
	public bool hasRetrospected;

	/// <summary>
	/// False marks a save from the old stat system; TryRefundingOldStats converts that save and
	/// sets this flag true.
	/// </summary>
	public bool newStatSystem;
	public bool hasTrained;
	/// <summary>
	/// Each training is worth 0.01 innerAmplification, which is taken back when an old save is
	/// converted.
	/// </summary>
	public int maxTrainings;
	public int extraMaxInnerAmplification;
	public int extraMaxInnerAuthority;
	public int extraMaxHealth;
	public int extraMaxWillpower;

	public bool usedSoulWeave;
	public float capacitySoulWeave;

	public bool calledDragon;
	/// <summary>
	/// Scales Player.innerAmplification inside GetAmplification; FixLoad resets a loaded 0 to 1.
	/// </summary>
	public float innerAmplificationMultiplier;

	public List<string> arcanumBonds;
	public int bondingPoints;
	public List<string> recentInspirations;

	public AudioSource SoundManager;
	public AudioClip newQuestSound, updateQuestSound, finishQuestSound;
	public AudioClip openChestSound;
	public AudioClip upliftingHarpSound;
	public AudioClip paperflipSound, tearingpaperSound, bellSound, flutequestSound;
	public AudioClip evillaughSound, ambientchorusSound;
	public AudioClip nativedrumSound;

	public AudioClip MagesAndMysteries, CallToArms, WelcomeToTheMarketplace, TheJourneyBeginsShort, TheJourneyBeginsLong,
		MorkenSuffering, Swansong, PeaceOnceMore, theMonastery, Foresworn, Ascendant, TiannaCauldron;

	public AudioClip MorkenRainAmbience, MorkenRainOutsideAmbience, MorkenCryptAmbience, MonasteryGardenAmbience, WindLightAmbience, TranquilWaterfallAmbience, TuvimCityAmbience;

	public AudioSource AmbienceManager, MusicManager;

	/// <summary>
	/// Counts down from 6.5 while music fades out, and FadeMusicOut turns it into volume.
	/// </summary>
	public float fadeMusicTimer;
	public bool fadingMusic;
	/// <summary>
	/// Counts up to 4 while music volume builds back up.
	/// </summary>
	public float buildMusicTimer;
	public bool buildingMusic;
	public float musicTimer;
	/// <summary>
	/// previousMusic and currentMusic decide in PlayMusic whether a track starts at a random point.
	/// </summary>
	public string previousBattleMusic, previousMusic, currentMusic;

	public List<string> currentMusicPool;
	/// <summary>
	/// Full volume of the current track; fades and build-ups are scaled from it.
	/// </summary>
	public float currentMusicVolume;
	public string currentAmbience;
	/// <summary>
	/// Tracks started through the pool version of ChangeMusic; PlayMusic uses this list to resume a
	/// replayed track at a random point.
	/// </summary>
	public List<string> previouslyPlayed;

	/// <summary>
	/// A two-slot queue for sounds requested while another was playing; Update plays them in order.
	/// </summary>
	public string nextSound, subsequentNextSound;
	/// <summary>
	/// Countdown for Update's polling: the first poll comes after 0.34 seconds, then every 0.05
	/// seconds.
	/// </summary>
	public float timer = 0.34F;
	/// <summary>
	/// Copied from MusicManager.time every frame.
	/// </summary>
	public float musicTime;

	public virtual void Awake()
	{
		// Screen.sleepTimeout of -1 keeps the screen from dimming while the game runs.
		Application.targetFrameRate = 60;
		Screen.sleepTimeout = (-1);
		// Destroys this object if another DataController exists; Destroy takes effect at the end
		// of the frame, so the rest of Awake still runs.
		checkDataController();
		database = GetComponent<Database>();
		// Resets state that checkDataController's Load may already have filled, which is why Load
		// runs again below.
		Initialize();
		gameSaved = false;
		newGamePlus = false;
		// FixLoad sets these back to true from the PlayerPrefs purchase keys.
		premium_UnlockFull = false;
		premium_MightySupporter = false;
		premium_ArcaneSupporter = false;
		premium_RemoveWaiting = false;
		premium_ForsakenArts = false;
		premium_MysticPatterns = false;
		currentFont = 0;
		muteSounds = false;
		soundsVolumeSetting = 0.50F;
		musicVolumeSetting = 0.50F;
		ambienceVolumeSetting = 0.50F;
		// Load replaces these defaults with the save file and PlayerPrefs, and FixLoad must follow
		// it to fill what an older save left empty.
		Load();
		FixLoad();
		buildingMusic = false;
		buildMusicTimer = 0;
	}

	/// <summary>
	/// Default state for a fresh game: hub Hub_TaleAboutProloc and a level 1 player with 10 health
	/// and 10 willpower, wearing fists and regular_clothes. difficultyUpdate1 and newStatSystem
	/// start true, so FixLoad and TryRefundingOldStats leave a fresh game untouched.
	/// </summary>
	public virtual void Initialize()
	{
		difficultyUpdate1 = true;
		previousHub = "Hub_TaleAboutProloc";
		currentHub = "Hub_TaleAboutProloc";
		finalConclusion = "";
		overrideTravel = false;
		nextHub = "";
		previouslyPlayed = new List<string>();
		currentMusicPool = new List<string>();
		currentMusic = "none";
		previousMusic = "none";
		currentAmbience = "none";
		HubsEnemies = new Dictionary<string, List<Enemy>>();
		HubsTreasures = new Dictionary<string, List<TreasureChest>>();
		PlayerQuests = new Dictionary<string, int>();
		DisabledObjects = new Array();
		ActivatedObjects = new Array();
		Items = new Array();
		Inspirations = new Array();
		UniqueLines = new Array();
		DefeatedEnemies = new Array();
		arcanumBonds = new List<string>();
		bondingPoints = 0;
		recentInspirations = new List<string>();
		basicTraining = false;
		hasReassignedInspirations = true;
		hasRetrospected = true;
		newStatSystem = true;
		hasTrained = false;
		usedSoulWeave = false;
		capacitySoulWeave = 0;
		maxTrainings = 0;
		extraMaxInnerAmplification = 0;
		extraMaxInnerAuthority = 0;
		extraMaxHealth = 0;
		extraMaxWillpower = 0;
		calledDragon = false;
		innerAmplificationMultiplier = 1.0F;
		innerAuthority = 0;
		currentState = "normal";
		Player = new PlayerCharacter(1, 10, 10);
		Player.equippedWeapon = "fists";
		Player.equippedOutfit = "regular_clothes";
	}

	/// <summary>
	/// Runs after Load to patch old or partial saves; each step acts only when a value is missing
	/// or zero, or matches an older layout.
	/// </summary>
	public virtual void FixLoad()
	{
		// An empty or null equipment slot becomes "none".
		equippedFirstOrnament = ((!(equippedFirstOrnament == "") &&
		                          equippedFirstOrnament != null)
			? equippedFirstOrnament
			: "none");

		equippedSecondOrnament = ((!(equippedSecondOrnament == "") &&
		                           equippedSecondOrnament != null)
			? equippedSecondOrnament
			: "none");

		equippedCharm = ((!(equippedCharm == "") &&
		                  equippedCharm != null)
			? equippedCharm
			: "none");

		// Quest state 3 grants emerald_dragon_bond; the Contains check stops a second copy on
		// later loads.
		if (PlayerQuests.ContainsKey("Disrupting the chaos") &&
		    PlayerQuests["Disrupting the chaos"] == 3
		    && !Contains(Items, "emerald_dragon_bond")) Items.Add("emerald_dragon_bond");

		// If any hub's first chest has an empty reward, all treasure state is dropped. Every list
		// must hold at least one chest, since index 0 is read.
		if (HubsTreasures != null && HubsTreasures.Count > 0)
		{
			bool hasEmptyReward = false;

			foreach (string k in HubsTreasures.Keys)
			{
				if (string.IsNullOrEmpty(HubsTreasures[k][0].reward))
				{
					hasEmptyReward = true;
					break;
				}
			}

			if (hasEmptyReward) HubsTreasures = new Dictionary<string, List<TreasureChest>>();
		}

		if ((innerAmplificationMultiplier == 0)) innerAmplificationMultiplier = 1.0F;
		if (arcanumBonds == null) arcanumBonds = new List<string>();
		if (HubsTreasures == null) HubsTreasures = new Dictionary<string, List<TreasureChest>>();
		if (recentInspirations == null) recentInspirations = new List<string>();
		TryRefundingOldStats();
		// A New Game Plus save with no counted iteration counts as the first.
		if (iteration == 0 && newGamePlus) iteration = 1;
		if (UniqueLines == null) UniqueLines = new Array();
		if (DefeatedEnemies == null) DefeatedEnemies = new Array();

		// The three checks run in order, so a pair of 0 and 0 passes through 0.66/1.33 and
		// 0.66/1.00 and ends at 0.67/1.34, as does either of the two middle pairs.
		if (Player.amplificationMin == 0 && Player.amplificationMax == 0)
		{
			Player.amplificationMin = 0.66F;
			Player.amplificationMax = 1.33F;
		}

		if (Player.amplificationMin == 0.66F && Player.amplificationMax == 1.33F)
		{
			Player.amplificationMin = 0.66F;
			Player.amplificationMax = 1.00F;
		}

		if (Player.amplificationMin == 0.66F && Player.amplificationMax == 1.00F)
		{
			Player.amplificationMin = 0.67F;
			Player.amplificationMax = 1.34F;
		}

		if ((currentState == null)) currentState = "normal";
		// Purchase keys in PlayerPrefs can only switch premium flags on, never off.
		if (!(premium_UnlockFull) && (PlayerPrefs.GetInt("Item_UnlockFull") == 1)) premium_UnlockFull = true;

		if (!(premium_MightySupporter) && PlayerPrefs.GetInt("Item_MightySupporter") == 1)
			premium_MightySupporter = true;

		if (!(premium_ArcaneSupporter) && PlayerPrefs.GetInt("Item_ArcaneSupporter") == 1)
			premium_ArcaneSupporter = true;

		if (!(premium_RemoveWaiting) && PlayerPrefs.GetInt("Item_RemoveWaiting") == 1)
			premium_RemoveWaiting = true;

		if (!(premium_ForsakenArts) && PlayerPrefs.GetInt("Item_ForsakenArts") == 1)
			premium_ForsakenArts = true;

		if (!(premium_MysticPatterns) && PlayerPrefs.GetInt("Item_MysticPatterns") == 1)
			premium_MysticPatterns = true;

		// A difficulty stored in PlayerPrefs takes precedence over the one in the save.
		if (PlayerPrefs.HasKey("difficulty")) gameDifficulty = PlayerPrefs.GetString("difficulty");

		// A save from before this flag existed has its difficulty cleared once, and the flag then
		// stops that from happening again.
		if (!difficultyUpdate1)
		{
			gameDifficulty = "";
			difficultyUpdate1 = true;
		}

		// A setting missing from PlayerPrefs falls back to its default, even when the save file
		// held another value.
		if (!(PlayerPrefs.HasKey("recentInspirationsLimit"))) recentInspirationsLimit = 4;
		if (!(PlayerPrefs.HasKey("soundsVolume"))) soundsVolumeSetting = 0.50F;
		if (!(PlayerPrefs.HasKey("musicVolume"))) musicVolumeSetting = 0.50F;
		if (!(PlayerPrefs.HasKey("ambienceVolume"))) ambienceVolumeSetting = 0.50F;
		if (!(PlayerPrefs.HasKey("flashDisabled"))) flashDisabled = false;
		if (!(PlayerPrefs.HasKey("flashDuration"))) flashDuration = 0.5F;
	}

	/// <summary>
	/// Starts over on the current save. It drops the difficulty, resets to the Initialize defaults,
	/// plays menu music and writes that empty state to disk.
	/// </summary>
	public virtual void Clear()
	{
		if (PlayerPrefs.HasKey("difficulty")) PlayerPrefs.DeleteKey("difficulty");
		gameSaved = false;
		newGamePlus = false;
		gameDifficulty = "";
		Initialize();
		PlayMenuMusic();
		Save();
	}

	/// <summary>
	/// Begins another run. Player's level, stats and points are kept, along with Inspirations,
	/// arcanum bonds, innerAuthority and the premium flags. Hubs, quests, items, gold and equipment
	/// are reset, and iteration grows by one.
	/// </summary>
	public virtual void StartNewGamePlus()
	{
		if (PlayerPrefs.HasKey("difficulty")) PlayerPrefs.DeleteKey("difficulty");
		gameSaved = true;
		newGamePlus = true;
		iteration++;
		gameDifficulty = "";
		Items = new Array();
		previousHub = "Hub_TaleAboutProloc";
		currentHub = "Hub_TaleAboutProloc";
		finalConclusion = "";
		overrideTravel = false;
		nextHub = "";
		previouslyPlayed = new List<string>();
		currentMusicPool = new List<string>();
		currentMusic = "none";
		previousMusic = "none";
		currentAmbience = "none";
		HubsEnemies = new Dictionary<string, List<Enemy>>();
		HubsTreasures = new Dictionary<string, List<TreasureChest>>();
		PlayerQuests = new Dictionary<string, int>();
		DisabledObjects = new Array();
		ActivatedObjects = new Array();
		Items = new Array();
		UniqueLines = new Array();
		DefeatedEnemies = new Array();
		basicTraining = false;
		hasReassignedInspirations = false;
		hasRetrospected = true;
		newStatSystem = true;
		usedSoulWeave = false;
		capacitySoulWeave = 0;
		calledDragon = false;
		currentState = "normal";
		Player.gold = 0;
		Player.equippedWeapon = "fists";
		Player.equippedOutfit = "regular_clothes";
		PlayMenuMusic();
		Save();
	}

	/// <summary>
	/// Deletes the save file and returns memory to the Initialize defaults without writing a new
	/// save; File.Delete does nothing when the file is absent.
	/// </summary>
	public virtual void HardReset()
	{
		Debug.Log("Hard reset called!");
		if (PlayerPrefs.HasKey("difficulty")) PlayerPrefs.DeleteKey("difficulty");
		gameSaved = false;
		newGamePlus = false;
		gameDifficulty = "";
		System.IO.File.Delete(Application.persistentDataPath + "/saveInformations.dat");
		Initialize();
	}

	/// <summary>
	/// Takes back everything bought with points and rebuilds max health and willpower from
	/// level-ups alone.
	/// </summary>
	public virtual void RefundAllPoints()
	{
		arcanumBonds = new List<string>();
		bondingPoints = 0;
		recentInspirations = new List<string>();
		innerAuthority = 0;
		Player.innerAmplification = 0;
		Player.inspirationPoints = 0;
		extraMaxInnerAmplification = 0;
		extraMaxInnerAuthority = 0;
		extraMaxHealth = 0;
		extraMaxWillpower = 0;
		Array keptInspirations = new Array();
		int oldCount = Inspirations.length;
		Player.maxHealth = 10;
		Player.maxWillpower = 10;

		// Replays level-ups from min(level, 20) down to 2. At level 3, health goes 10, 11, 12 and
		// willpower goes (int)(10 + 2.31) = 12, then (int)(12 + 1.54) = 13.
		for (int level = Player.level < 20 ? Player.level : 20; level > 1; level--)
		{
			Player.maxHealth += 1;
			Player.maxWillpower = (int)(Player.maxWillpower + level * 0.77F);
		}

		// A value of 29 or more becomes 30, and 162 or more becomes 160; current health and
		// willpower are then held within the new maxima.
		Player.maxHealth = Player.maxHealth < 29 ? Player.maxHealth : 30;
		Player.maxWillpower = Player.maxWillpower < 162 ? Player.maxWillpower : 160;
		Player.health = Player.health <= Player.maxHealth ? Player.health : Player.maxHealth;
		Player.willpower = Player.willpower <= Player.maxWillpower ? Player.willpower : Player.maxWillpower;

		int newCount = keptInspirations.length;
		Inspirations = keptInspirations;
		int refunded = oldCount - newCount;
		Debug.Log("Refunding All Spells: old inspirations count = " + oldCount + ", new inspirations count = " + newCount +
		          ", points refunded: " + refunded);
		// inspirationPoints was set to 0 above, so these two lines leave it at exactly
		// Player.level.
		Player.inspirationPoints += refunded;
		Player.inspirationPoints += (Player.level - refunded);
		PlaySound("button");
	}

	/// <summary>
	/// Finds the GameController only if the scene has one, and starts menu music only in the
	/// main_menu scene.
	/// </summary>
	public virtual void Start()
	{
		if (GameObject.FindGameObjectWithTag("GameController") != null)
			gCtrl = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

		if (SceneManager.GetActiveScene().name == "main_menu") PlayMenuMusic();
	}

	/// <summary>
	/// Plays mages_and_mysteries from the start at 0.2 times twice the music setting, the same
	/// level GetTrack gives it. As the pool's only entry, it is restarted by Update when it ends.
	/// </summary>
	public virtual void PlayMenuMusic()
	{
		currentMusic = "mages_and_mysteries";
		currentMusicPool = new List<string> { "mages_and_mysteries" };
		MusicManager.clip = MagesAndMysteries;
		MusicManager.time = 0;
		MusicManager.volume = 0.2F * (musicVolumeSetting * 2);
		currentMusicVolume = MusicManager.volume;
		MusicManager.Play();
	}

	public virtual void UnlockFull() => premium_UnlockFull = true;

	/// <summary>
	/// MightySupporter and RemoveWaiting also switch on a setting kept in PlayerPrefs, so they save
	/// settings at once. The other purchases only set a flag, which reaches disk with the next
	/// Save.
	/// </summary>
	public virtual void MightySupporter()
	{
		premium_MightySupporter = true;
		premiumButtonColors = true;
		SaveSettings();
	}

	public virtual void ArcaneSupporter() => premium_ArcaneSupporter = true;

	public virtual void RemoveWaiting()
	{
		premium_RemoveWaiting = true;
		removeWaiting = true;
		SaveSettings();
	}

	public virtual void ForsakenArts() => premium_ForsakenArts = true;

	public virtual void MysticPatterns() => premium_MysticPatterns = true;

	/// <summary>
	/// currentFont must be a valid index into fonts.
	/// </summary>
	public virtual void UpdateFont(Text textview) => textview.font = fonts[currentFont];

	/// <summary>
	/// Converts an old-system save once. It removes training bonuses at 0.01 each, then refunds the
	/// remaining innerAmplification at one point per 0.05; 0.25 gives round(0.25 / 5 * 100) = 5
	/// points.
	/// </summary>
	public virtual void TryRefundingOldStats()
	{
		if (!(newStatSystem))
		{
			Player.innerAmplification -= UnityBuiltins.parseFloat(maxTrainings) / 100;
			maxTrainings = 0;
			Player.inspirationPoints += Mathf.RoundToInt(Player.innerAmplification / 5 * 100);
			Player.innerAmplification = 0;
			extraMaxInnerAmplification = 0;
			newStatSystem = true;
		}
	}

	/// <summary>
	/// Keeps the list newest first with no duplicates, and a repeated entry moves to the front.
	/// With limit 4, [a, b, c, d] plus c gives [c, a, b, d], and plus e gives [e, a, b, c].
	/// </summary>
	public virtual void UpdateRecentInspirations(string inspiration)
	{
		if (!(ListContains(recentInspirations, inspiration)))
			recentInspirations.Insert(0, inspiration);
		else
		{
			recentInspirations.Remove(inspiration);
			recentInspirations.Insert(0, inspiration);
		}

		while (recentInspirations.Count > recentInspirationsLimit)
			recentInspirations.RemoveAt(recentInspirations.Count - 1);
	}

	/// <summary>
	/// Trims the oldest entries after recentInspirationsLimit has been lowered.
	/// </summary>
	public virtual void UpdateRecentInspirationsLimit()
	{
		while (recentInspirations.Count > recentInspirationsLimit)
			recentInspirations.RemoveAt(recentInspirations.Count - 1);
	}

	/// <summary>
	/// Builds the amplification multiplier from equipment, whose values are percents (hence the
	/// division by 100), plus inner amplification. "min", "max" and the two averages add the
	/// player's range ends, while "extra_only" leaves them out. With min 0.67, outfit 10, weapon 5
	/// and inner 0.1 at multiplier 1, "min" gives 0.92. An unknown type returns 0.
	/// </summary>
	public virtual float GetAmplification(string type)
	{
		float amplification = 0;
		bool isRaw = false;

		switch (type)
		{
			case "extra_only":
				amplification = (database.things[Player.equippedOutfit].amplification + database.things[Player.equippedWeapon].amplification) /
				    100 + Player.innerAmplification * innerAmplificationMultiplier;

				break;

			case "min":
				amplification = Player.amplificationMin + (database.things[Player.equippedOutfit].amplification + database.things[Player.equippedWeapon].amplification) / 100 +
				    Player.innerAmplification * innerAmplificationMultiplier;

				break;

			case "max":
				amplification = Player.amplificationMax + (database.things[Player.equippedOutfit].amplification + database.things[Player.equippedWeapon].amplification) / 100 +
				    Player.innerAmplification * innerAmplificationMultiplier;

				break;

			case "average":
				amplification = (Player.amplificationMin + (database.things[Player.equippedOutfit].amplification + database.things[Player.equippedWeapon].amplification) / 100 +
				     Player.innerAmplification * innerAmplificationMultiplier + (Player.amplificationMax + (database.things[Player.equippedOutfit].amplification + database.things[Player.equippedWeapon].amplification) /
					     100 + Player.innerAmplification * innerAmplificationMultiplier)) / 2;

				break;

			case "average_roll":
				// Rolls uniformly between the "min" and "max" figures.
				amplification = UnityEngine.Random.Range(Player.amplificationMin + (database.things[Player.equippedOutfit].amplification +
				                                                        database.things[Player.equippedWeapon].amplification) / 100 +
				                             Player.innerAmplification * innerAmplificationMultiplier, Player.amplificationMax +
					                             (database.things[Player.equippedOutfit].amplification + database.things[Player.equippedWeapon].amplification) / 100 +
					                             Player.innerAmplification * innerAmplificationMultiplier);

				break;

			case "outfit":
				amplification = database.things[Player.equippedOutfit].amplification;
				isRaw = true;
				break;

			case "weapon":
				amplification = database.things[Player.equippedWeapon].amplification;
				isRaw = true;
				break;
		}

		float result;
		if (isRaw)
		{
			result = amplification;
		}
		else
		{
			// The aberration state cuts every derived figure to 55 percent; the raw outfit and
			// weapon values are exempt.
			if (currentState == "aberration")
				amplification *= 0.55f;

			result = amplification;
		}

		return result;
	}

	/// <summary>
	/// Most types sum outfit, weapon and inner authority. The _float types divide the result by
	/// 100, and the random types roll within plus or minus 34 percent, so 50 gives 33 to 67. An
	/// unknown type gives 0.
	/// </summary>
	public virtual float GetAuthority(string type)
	{
		float authority = 0;
		bool asFraction = false;
		switch (type)
		{
			case "total_float":
				authority = database.things[Player.equippedOutfit].authority +
				    database.things[Player.equippedWeapon].authority + innerAuthority;

				asFraction = true;
				break;
			case "random_float":
				authority = database.things[Player.equippedOutfit].authority +
				    database.things[Player.equippedWeapon].authority + innerAuthority;

				authority = UnityEngine.Random.Range(authority * 0.66F, authority * 1.34F);
				asFraction = true;
				break;
			case "total":
				authority = database.things[Player.equippedOutfit].authority +
				    database.things[Player.equippedWeapon].authority + innerAuthority;
				break;
			case "random":
				authority = database.things[Player.equippedOutfit].authority +
				    database.things[Player.equippedWeapon].authority + innerAuthority;

				authority = UnityEngine.Random.Range(authority * 0.66F, authority * 1.34F);
				break;
			case "equipement":
				authority = database.things[Player.equippedOutfit].authority +
				    database.things[Player.equippedWeapon].authority;
				break;
			case "outfit":
				authority = database.things[Player.equippedOutfit].authority;
				break;
			case "weapon":
				authority = database.things[Player.equippedWeapon].authority;
				break;
			case "inner":
				authority = innerAuthority;
				break;
		}

		if (asFraction) authority = authority / 100;
		return authority;
	}

	/// <summary>
	/// Derives the effect strength of the listed inspirations from powerFactor and amplification;
	/// any other tag gives 0.
	/// </summary>
	public virtual float GetCalculation(Thing thing)
	{
		float result;

		switch (thing.tag)
		{
			case "relentless_gust":
				 result = thing.powerFactor * GetAmplification("average");
				break;
			case "glacial_arrest":
				 result = thing.powerFactor * GetAmplification("average");
				break;
			case "fate_quake":
				 // Weakens as extra amplification grows, but never drops below 0.25: powerFactor
				 // 0.5 with extra 3 gives 0.5 - 0.3 = 0.2, which is raised to 0.25.
				 result = thing.powerFactor - GetAmplification("extra_only") / 10 <= 0.25F
					? 0.25F
					: thing.powerFactor - GetAmplification("extra_only") / 10;

				break;
			case "jinx":
				 // A third of powerFactor minus a fifth of extra amplification, with a floor of
				 // 0.15.
				 result = thing.powerFactor / 3 - GetAmplification("extra_only") / 5 <= 0.15F
					? 0.15F
					: (thing.powerFactor / 3 - GetAmplification("extra_only") / 5);

				break;
			case "hemic_retribution":
				 // Floored at 0.01.
				 result = thing.powerFactor * GetAmplification("average") <= 0.01f
					? 0.01F
					: (thing.powerFactor * GetAmplification("average"));

				break;
			case "concrete_carapace":
				 result = thing.powerFactor * GetAmplification("average");
				break;
			case "inhibition":
				// Grows with extra amplification up to a cap of 0.34.
				result = thing.powerFactor + GetAmplification("extra_only") / 10 >= 0.34F
					? 0.34F
					: thing.powerFactor + GetAmplification("extra_only") / 10;

				break;
			default:
				result = 0;
				break;
		}

		return result;
	}

	/// <summary>
	/// Sums outfit protection, the concrete_carapace bonus while that state is active, and
	/// royal_affection if it is held. "all_float" returns a fraction and the other types return
	/// whole percents; "blessing" returns only the state bonus. An unknown type gives 0.
	/// </summary>
	public virtual float GetProtection(string type)
	{
		float protection = 0;
		bool asPercent = false;
		if (type == "all_float")
		{
			protection = database.things[Player.equippedOutfit].protection +
			    (!(currentState == "concrete_carapace")
				    ? 0
				    : database.things["concrete_carapace"].powerFactor * GetAmplification("average"));

			if (Contains(Items, "royal_affection")) protection += database.things["royal_affection"].powerFactor;
		}
		else if (type == "all")
		{
			protection = database.things[Player.equippedOutfit].protection +
			    (!(currentState == "concrete_carapace")
				    ? 0
				    : database.things["concrete_carapace"].powerFactor * GetAmplification("average"));

			if (Contains(Items, "royal_affection")) protection += database.things["royal_affection"].powerFactor;
			asPercent = true;
		}
		else if (type == "outfit")
		{
			protection = database.things[Player.equippedOutfit].protection;
			asPercent = true;
		}
		else if (type == "blessing")
		{
			protection = (!(currentState == "concrete_carapace")
				? 0
				: database.things["concrete_carapace"].powerFactor * GetAmplification("average"));

			asPercent = true;
		}

		// The cap of 0.90 is applied before conversion, so the percent types never exceed 90.
		protection = (protection <= 0.90F ? protection : 0.90F);
		if (asPercent) protection = Mathf.RoundToInt(protection * 100);
		return protection;
	}

	/// <summary>
	/// In the symbiotic_overgrowth state, "all" scales weapon damage by 1 + that thing's
	/// powerFactor + the protection fraction; damage 10, powerFactor 0.5 and protection 0.2 give
	/// 17. An unknown type gives 0.
	/// </summary>
	public virtual int GetWeaponDamage(string type)
	{
		int damage = 0;
		switch (type)
		{
			case "all":
				if (currentState == "symbiotic_overgrowth")
					damage = (int)(database.things[Player.equippedWeapon].damage *
					          (1 + database.things["symbiotic_overgrowth"].powerFactor + GetProtection("all_float")));
				else
					damage = database.things[Player.equippedWeapon].damage;

				break;
			case "weapon":
				damage = database.things[Player.equippedWeapon].damage;
				break;
		}

		return damage;
	}

	/// <summary>
	/// Returns the rounded willpower cost of a thing after amplification. Conjurations scale only
	/// with total authority: cost 10 at authority 18 gives 10 * 3 = 30. Otherwise, damaging Basic,
	/// Advanced and Expert inspirations multiply by min, average and max amplification, and a thing
	/// with several of these properties is multiplied by each.
	/// </summary>
	public virtual int GetAmplifiedWillpowerCost(string thingTag)
	{
		Thing thing = database.things[thingTag];
		float cost = thing.willpowerCost;
		int result;

		if (ListContains(thing.properties, "conjuration"))
		{
			cost = thing.willpowerCost * (1f + (GetAuthority("total") / 9));
			result = Mathf.RoundToInt(cost);
		}
		else
		{
			if (ListContains(thing.properties, "Basic Inspiration") && thing.damage > 0)
			{
				cost *= GetAmplification("min");

				// zealous_execution replaces the amplified cost with the larger of its base cost
				// and 5 percent of max willpower.
				if (thing.tag == "zealous_execution") cost = thing.willpowerCost <= Player.maxWillpower * 0.05F
					? Player.maxWillpower * 0.05F
					: thing.willpowerCost;
			}

			if (ListContains(thing.properties, "Advanced Inspiration") && thing.damage > 0)
				cost *= GetAmplification("average");

			if (ListContains(thing.properties, "Expert Inspiration") && thing.damage > 0) cost *= GetAmplification("max");

			// Later steps in this block overwrite earlier ones, so a tag handled in the switch
			// below ignores the multiplication above it.
			if (ListContains(thing.properties, "Unique Inspiration"))
			{
				if (thing.damage > 0 || thing.tag == "concrete_carapace" || thing.tag == "inhibition") cost *= GetAmplification("max");

				if (thing.tag == "enlightened_punishment")
				{
					// The cost rises in four steps with the share of this level's experience
					// gained: below 32.5 percent, below 60, below 82.5, and above.
					if (!(UnityBuiltins.parseFloat(Player.experience) / Player.expRequired >= 0.325F))
						cost = thing.willpowerCost * GetAmplification("min") * 0.9F;
					else if (!(UnityBuiltins.parseFloat(Player.experience) / Player.expRequired >= 0.6F))
						cost = (thing.willpowerCost + 2) * GetAmplification("average") * 0.9F;
					else if (!(UnityBuiltins.parseFloat(Player.experience) / Player.expRequired >= 0.825F))
						cost = (thing.willpowerCost + 5) * GetAmplification("max") * 0.9F;
					else
						cost = (thing.willpowerCost + 10) * GetAmplification("max") * 0.9F;
				}

				// Costs at least max willpower times powerFactor: base cost 10, max 100 and
				// powerFactor 0.2 give 20.
				if (thing.tag == "lucent_womb")
					cost = thing.willpowerCost <= Player.maxWillpower * thing.powerFactor
						? Player.maxWillpower * thing.powerFactor
						: thing.willpowerCost;

				// Multiplied by min amplification on top of any max amplification applied above.
				if (thing.tag == "vigor_restoration") cost *= GetAmplification("min");

				switch (thing.tag)
				{
					case "golden_current":
						cost = thing.willpowerCost;
						break;
					case "symbiotic_overgrowth":
						cost = thing.willpowerCost;
						break;
					case "soul_weave":
						// The max-amplified cost, but never more than max willpower.
						cost = Player.maxWillpower >= Mathf.RoundToInt((thing.willpowerCost * GetAmplification("max")))
							? Mathf.RoundToInt((thing.willpowerCost * GetAmplification("max")))
							: Player.maxWillpower;

						break;
					case "mental_exaltation":
						// At least 3 percent of max willpower.
						cost = thing.willpowerCost <= Player.maxWillpower * 0.03F ? Player.maxWillpower * 0.03F : thing.willpowerCost;

						break;
					case "fate_quake":
						cost = Player.maxWillpower * 0.55F;
						break;
					case "dry_dissolution" :
						// 100, or max willpower if that is lower.
						cost = (100 <= Player.maxWillpower ? 100 : Player.maxWillpower);
						break;
					case "disruptive_interference":
						cost = (100 <= Player.maxWillpower ? 100 : Player.maxWillpower);
						break;
				}
			}

			result = Mathf.RoundToInt(cost);
		}

		return result;
	}

	/// <summary>
	/// Only things whose first property is blood cost health: hemic_retribution costs a flat 5, and
	/// others cost powerFactor times max health, so 0.1 of 20 gives 2. properties must hold at
	/// least one entry.
	/// </summary>
	public virtual int GetHealthCost(string thingTag)
	{
		Thing thing = database.things[thingTag];
		float cost = 0;
		if (thing.properties[0] == "blood")
		{
			if (thing.tag == "hemic_retribution") cost = 5;
			else cost = Player.maxHealth * thing.powerFactor;
		}

		return Mathf.RoundToInt(cost);
	}

	/// <summary>
	/// For blood inspirations, damage is the larger of base damage and 0.75 times powerFactor times
	/// max health; with max health 40 and powerFactor 0.1 that is 3, so base damage 5 wins. An
	/// unknown type gives 0.
	/// </summary>
	public virtual int GetInspirationDamage(Thing thing, string type)
	{
		int damage;

		switch (type)
		{
			case "normal":
				if (thing.properties[0] == "blood")
					damage = (int)(Player.maxHealth * thing.powerFactor * 0.75F <= thing.damage
						? thing.damage
						: Player.maxHealth * thing.powerFactor * 0.75F);
				else
					damage = thing.damage;

				// Adds 0, 3, 6 or 9 by the same experience thresholds the cost uses, replacing the
				// result computed above.
				if (thing.tag == "enlightened_punishment")
				{
					if (!(UnityBuiltins.parseFloat(Player.experience) / Player.expRequired >= 0.325F))
						damage = thing.damage;
					else if (!(UnityBuiltins.parseFloat(Player.experience) / Player.expRequired >= 0.6F))
						damage = thing.damage + 3;
					else if (!(UnityBuiltins.parseFloat(Player.experience) / Player.expRequired >= 0.825F))
						damage = thing.damage + 6;
					else
						damage = thing.damage + 9;
				}

				break;
			case "amplified":
				// The larger of the two figures is multiplied by average amplification and
				// truncated.
				if (thing.properties[0] == "blood")
					damage = (int)(Player.maxHealth * thing.powerFactor * 0.75F <= thing.damage
						? thing.damage * GetAmplification("average")
						: (Player.maxHealth * thing.powerFactor * 0.75F) * GetAmplification("average"));
				else
					damage = (int)(thing.damage * GetAmplification("average"));

				if (thing.tag == "enlightened_punishment")
				{
					if (!(UnityBuiltins.parseFloat(Player.experience) / Player.expRequired >= 0.325F))
						damage = (int)(thing.damage * GetAmplification("average"));
					else if (!(UnityBuiltins.parseFloat(Player.experience) / Player.expRequired >= 0.6F))
						damage = (int)((thing.damage + 3) * GetAmplification("average"));
					else if (!(UnityBuiltins.parseFloat(Player.experience) / Player.expRequired >= 0.825F))
						damage = (int)((thing.damage + 6) * GetAmplification("average"));
					else
						damage = (int)((thing.damage + 9) * GetAmplification("average"));
				}

				break;
			default:
				damage = 0;
				break;
		}

		return damage;
	}

	/// <summary>
	/// Returns a multiplier from 0.10 to 0.90, or exactly 1 on other difficulties when the enemy
	/// does not list the damage type among its resistances. The base falls with player level, from
	/// 0.80 below level 6 to 0.20 from level 101 on.
	/// </summary>
	public virtual float GetEnemyResistance(string damageType, Enemy enemy)
	{
		float resistance = 0.8F;
		float weakness;

		if (Player.level >= 101)
			resistance = 0.20F;
		else if (Player.level >= 81)
			resistance = 0.23F;
		else if (Player.level >= 61)
			resistance = 0.26F;
		else if (Player.level >= 41)
			resistance = 0.29F;
		else if (Player.level >= 31)
			resistance = 0.33F;
		else if (Player.level >= 26)
			resistance = 0.40F;
		else if (Player.level >= 21)
			resistance = 0.48F ;
		else if (Player.level >= 16)
			resistance = 0.56F ;
		else if (Player.level >= 11)
			resistance = 0.64F ;
		else if (Player.level >= 6)
			resistance = 0.72F ;
		else
			resistance = 0.80F ;

		// On higher and extreme the gap to 1 grows by 34 percent, so 0.80 becomes 1 - 0.2 * 1.34 =
		// 0.732.
		if (gameDifficulty == "higher" ||
		    gameDifficulty == "extreme")
		{
			weakness = 1F - resistance;
			weakness *= 1.34F;
			resistance = 1F - weakness;

			if (damageType != "" && enemy != null
			                     && !ListContains(enemy.resistances, damageType))
			{
				// A damage type the enemy does not resist is set to 0.66 instead.
				resistance = 0.66F;
			}
		}
		else if (damageType != "" && enemy != null
		                          && !ListContains(enemy.resistances, damageType))
		{
			// Returns before the vulnerability check and the clamp.
			return 1F;
		}

		// A listed vulnerability shrinks the gap to 34 percent: 0.732 becomes 1 - 0.268 * 0.34,
		// about 0.909, which the clamp then brings to 0.90. An empty damageType or a null enemy
		// skips every enemy lookup.
		if (damageType != "" && enemy != null
		                     && ListContains(enemy.vulnerabilities, damageType))
		{
			weakness = 1F - resistance;
			weakness *= 0.34F;
			resistance = 1F - weakness;
		}

		// Clamped to the range 0.10 to 0.90.
		resistance = (resistance <= 0.90F ? resistance >= 0.10F ? resistance : 0.10F : 0.90F);

		return resistance;
	}

	/// <summary>
	/// Scales the gap to 1 by changePercentage and clamps the result to 0.10 to 0.90: 0.64 with 2
	/// gives 1 - 0.72 = 0.28.
	/// </summary>
	public virtual float ChangedEnemyResistance(float changePercentage, string vulnerability, Enemy enemy)
	{
		float resistance = GetEnemyResistance(vulnerability, enemy);
		float weakness = 1F - resistance;
		weakness *= changePercentage;
		resistance = (1 - weakness <= 0.90F ? 1F - weakness >= 0.10F ? 1F - weakness : 0.10F : 0.90F);

		return resistance;
	}

	/// <summary>
	/// New Game Plus uses its own table of stronger enemies; an unknown difficulty returns an empty
	/// string.
	/// </summary>
	public virtual string GetDifficultyText(string difficulty)
	{
		string text = "";

		if (newGamePlus)
		{
			switch (difficulty)
			{
				case "lowest":
					text += ("Lumberjack\n(Enemies have 68% health and 115% attack speed)\n(Enemies give 160% experience)");
					break;
				case "low":
					text += ("Novice\n(Enemies have 134% health and 115% attack speed)\n(Enemies give 180% experience)");
					break;
				case "normal":
					text += ("Mage\n(Enemies have 200% health and 115% attack speed)\n(Enemies give 200% experience)");
					break;
				case "high":
					text += ("Ascendant\n(Enemies have 268% health and 125% attack speed)\n(Enemies give 400% experience)");
					break;
				case "higher":
					text += ("Elder\n(Enemies have 350% health, 34% base resistance, 130% attack speed and 120% damage)\n(Enemies give 1000% experience)");
					break;
				case "extreme":
					text += ("Prodigy\n(Enemies have 500% health, 34% base resistance, 145% attack speed and 150% damage)\n(Enemies give 2500% experience)");
					break;
			}
		}
		else
		{
			switch (difficulty)
			{
				case "lowest":
					text += ("Lumberjack\n(Enemies have 34% health)\n(Enemies give 80% experience)");
					break;
				case "low":
					text += ("Novice\n(Enemies have 67% health)\n(Enemies give 90% experience)");
					break;
				case "normal":
					text += ("Mage\n(Enemies have normal health)\n(Enemies give 100% experience)");
					break;
				case "high":
					text += ("Ascendant\n(Enemies have 134% health and 110% attack speed)\n(Enemies give 200% experience)");
					break;
				case "higher":
					text += ("Elder\n(Enemies have 175% health, 34% base resistance, 115% attack speed and 120% damage)\n(Enemies give 500% experience)");
					break;
				case "extreme":
					text += ("Prodigy\n(Enemies have 250% health, 34% base resistance, 130% attack speed and 150% damage)\n(Enemies give 1250% experience)");
					break;
			}
		}

		return text;
	}

	/// <summary>
	/// 1.25 on high or in New Game Plus, 1.5 when both apply, and 1 otherwise.
	/// </summary>
	public virtual float GetDifficultyDamageAmplification()
	{
		float amplification = 1F;
		if (gameDifficulty == "high")
		{
			if (newGamePlus)
				amplification = 1.5F;
			else
				amplification = 1.25F;
		}
		else if (newGamePlus)
			amplification = 1.25F;
		else
			amplification = 1F;

		return amplification;
	}

	/// <summary>
	/// Writes to saveInformations.dat.tmp and only then moves it over the save. If serialization
	/// throws, finally closes the stream, the exception skips the move, and the previous save stays
	/// in place.
	/// </summary>
	public virtual void Save()
	{
		gameSaved = true;
		BinaryFormatter formatter = new BinaryFormatter();
		string save = Application.persistentDataPath + "/saveInformations.dat";
		System.IO.FileStream file = File.Create(save + ".tmp");
		// Load copies the same fields back, so a new persisted field needs a line here, a line in
		// Load and a field in PlayerData.
		PlayerData data = new PlayerData();
		data.gameSaved = gameSaved;
		data.newGamePlus = newGamePlus;
		data.iteration = iteration;
		data.gameDifficulty = gameDifficulty;
		data.difficultyUpdate1 = difficultyUpdate1;
		data.recentInspirationsLimit = recentInspirationsLimit;
		data.premium_UnlockFull = premium_UnlockFull;
		data.premium_MightySupporter = premium_MightySupporter;
		data.premium_ArcaneSupporter = premium_ArcaneSupporter;
		data.premium_RemoveWaiting = premium_RemoveWaiting;
		data.premium_ForsakenArts = premium_ForsakenArts;
		data.premium_MysticPatterns = premium_MysticPatterns;
		data.currentFont = currentFont;
		data.muteSounds = muteSounds;
		data.soundsVolumeSetting = soundsVolumeSetting;
		data.musicVolumeSetting = musicVolumeSetting;
		data.ambienceVolumeSetting = ambienceVolumeSetting;
		data.flashDisabled = flashDisabled;
		data.flashDuration = flashDuration;
		data.previousHub = previousHub;
		data.currentHub = currentHub;
		data.finalConclusion = finalConclusion;
		data.overrideTravel = overrideTravel;
		data.nextHub = nextHub;
		data.HubsEnemies = HubsEnemies;
		data.HubsTreasures = HubsTreasures;
		data.PlayerQuests = PlayerQuests;
		data.DisabledObjects = DisabledObjects;
		data.ActivatedObjects = ActivatedObjects;
		data.Items = Items;
		data.Inspirations = Inspirations;
		data.UniqueLines = UniqueLines;
		data.DefeatedEnemies = DefeatedEnemies;
		data.basicTraining = basicTraining;
		data.hasReassignedInspirations = hasReassignedInspirations;
		data.hasRetrospected = hasRetrospected;
		data.newStatSystem = newStatSystem;
		data.hasTrained = hasTrained;
		data.maxTrainings = maxTrainings;
		data.extraMaxInnerAmplification = extraMaxInnerAmplification;
		data.extraMaxInnerAuthority = extraMaxInnerAuthority;
		data.extraMaxHealth = extraMaxHealth;
		data.extraMaxWillpower = extraMaxWillpower;
		data.usedSoulWeave = usedSoulWeave;
		data.capacitySoulWeave = capacitySoulWeave;
		data.calledDragon = calledDragon;
		data.innerAmplificationMultiplier = innerAmplificationMultiplier;
		data.innerAuthority = innerAuthority;
		data.arcanumBonds = arcanumBonds;
		data.bondingPoints = bondingPoints;
		data.recentInspirations = recentInspirations;
		data.currentState = currentState;
		data.Player = Player;
		data.equippedFirstOrnament = equippedFirstOrnament;
		data.equippedSecondOrnament = equippedSecondOrnament;
		data.equippedCharm = equippedCharm;
		try { formatter.Serialize(file, data); }
		finally { file.Close(); }
		File.Move(save + ".tmp", save, true);
		Debug.Log("Succesfully saved the game");
	}

	/// <summary>
	/// Writes display and sound settings to PlayerPrefs, which Load reads after the save file, so
	/// these values take precedence; booleans are stored as 0 or 1.
	/// </summary>
	public virtual void SaveSettings()
	{
		PlayerPrefs.SetInt("currentFont", currentFont);
		PlayerPrefs.SetInt("recentInspirationsLimit", recentInspirationsLimit);
		PlayerPrefs.SetInt("muteSounds", !(muteSounds) ? 0 : 1);
		PlayerPrefs.SetInt("premiumButtonColors", !(premiumButtonColors) ? 0 : 1);
		PlayerPrefs.SetInt("removeWaiting", !(removeWaiting) ? 0 : 1);
		PlayerPrefs.SetFloat("soundsVolume", soundsVolumeSetting);
		PlayerPrefs.SetFloat("musicVolume", musicVolumeSetting);
		PlayerPrefs.SetFloat("ambienceVolume", ambienceVolumeSetting);
		PlayerPrefs.SetInt("flashDisabled", !(flashDisabled) ? 0 : 1);
		PlayerPrefs.SetFloat("flashDuration", flashDuration);
	}

	/// <summary>
	/// Reads the save file if it exists, then applies the PlayerPrefs settings on top; with no
	/// file, only the PlayerPrefs part runs.
	/// </summary>
	public virtual void Load()
	{
		if (System.IO.File.Exists(Application.persistentDataPath + "/saveInformations.dat"))
		{
			BinaryFormatter formatter = new BinaryFormatter();
			// SaveBinder stops the load at any type the game does not write.
			formatter.Binder = new SaveBinder();
			using FileStream file = File.Open(Application.persistentDataPath +
			                         "/saveInformations.dat", FileMode.Open);

			PlayerData data = (PlayerData)formatter.Deserialize(file);
			file.Close();
			gameSaved = data.gameSaved;
			newGamePlus = data.newGamePlus;
			iteration = data.iteration;
			gameDifficulty = data.gameDifficulty;
			difficultyUpdate1 = data.difficultyUpdate1;
			recentInspirationsLimit = data.recentInspirationsLimit;
			currentFont = data.currentFont;
			muteSounds = data.muteSounds;
			soundsVolumeSetting = data.soundsVolumeSetting;
			musicVolumeSetting = data.musicVolumeSetting;
			ambienceVolumeSetting = data.ambienceVolumeSetting;
			flashDisabled = data.flashDisabled;
			flashDuration = data.flashDuration;
			previousHub = data.previousHub;
			currentHub = data.currentHub;
			finalConclusion = data.finalConclusion;
			overrideTravel = data.overrideTravel;
			nextHub = data.nextHub;
			HubsEnemies = (Dictionary<string, List<Enemy>>)data.HubsEnemies;
			HubsTreasures = (Dictionary<string, List<TreasureChest>>)data.HubsTreasures;
			PlayerQuests = (Dictionary<string, int>)data.PlayerQuests;
			DisabledObjects = (Array)data.DisabledObjects;
			ActivatedObjects = (Array)data.ActivatedObjects;
			Items = (Array)data.Items;
			Inspirations = (Array)data.Inspirations;
			UniqueLines = (Array)data.UniqueLines;
			DefeatedEnemies = (Array)data.DefeatedEnemies;
			basicTraining = data.basicTraining;
			hasReassignedInspirations = data.hasReassignedInspirations;
			hasRetrospected = data.hasRetrospected;
			newStatSystem = data.newStatSystem;
			hasTrained = data.hasTrained;
			maxTrainings = data.maxTrainings;
			extraMaxInnerAmplification = data.extraMaxInnerAmplification;
			extraMaxInnerAuthority = data.extraMaxInnerAuthority;
			extraMaxHealth = data.extraMaxHealth;
			extraMaxWillpower = data.extraMaxWillpower;
			usedSoulWeave = data.usedSoulWeave;
			capacitySoulWeave = data.capacitySoulWeave;
			calledDragon = data.calledDragon;
			innerAmplificationMultiplier = data.innerAmplificationMultiplier;
			innerAuthority = data.innerAuthority;
			arcanumBonds = data.arcanumBonds;
			bondingPoints = data.bondingPoints;
			recentInspirations = data.recentInspirations;
			currentState = data.currentState;
			Player = data.Player;
			equippedFirstOrnament = data.equippedFirstOrnament;
			equippedSecondOrnament = data.equippedSecondOrnament;
			equippedCharm = data.equippedCharm;
		}

		// Each setting changes only when its key exists, so values from the save file remain
		// otherwise.
		if (PlayerPrefs.HasKey("currentFont")) currentFont = PlayerPrefs.GetInt("currentFont");
		if (PlayerPrefs.HasKey("recentInspirationsLimit")) recentInspirationsLimit = PlayerPrefs.GetInt("recentInspirationsLimit");
		// True only when the stored value is exactly 1.
		if (PlayerPrefs.HasKey("muteSounds")) muteSounds = (PlayerPrefs.GetInt("muteSounds") != 1 ? 0 : 1) != 0;
		if (PlayerPrefs.HasKey("soundsVolume")) soundsVolumeSetting = PlayerPrefs.GetFloat("soundsVolume");
		if (PlayerPrefs.HasKey("musicVolume")) musicVolumeSetting = PlayerPrefs.GetFloat("musicVolume");
		if (PlayerPrefs.HasKey("ambienceVolume")) ambienceVolumeSetting = PlayerPrefs.GetFloat("ambienceVolume");
		if (PlayerPrefs.HasKey("flashDisabled")) flashDisabled = (PlayerPrefs.GetInt("flashDisabled") != 1 ? 0 : 1) != 0;
		if (PlayerPrefs.HasKey("flashDuration")) flashDuration = PlayerPrefs.GetFloat("flashDuration");
		if (PlayerPrefs.HasKey("premiumButtonColors")) premiumButtonColors = (PlayerPrefs.GetInt("premiumButtonColors") != 1 ? 0 : 1) != 0;
		if (PlayerPrefs.HasKey("removeWaiting")) removeWaiting = (PlayerPrefs.GetInt("removeWaiting") != 1 ? 0 : 1) != 0;
	}

	/// <summary>
	/// Keeps one DataController alive across scenes. The count includes this object, so a second
	/// copy destroys itself, while the first is kept by DontDestroyOnLoad.
	/// </summary>
	public virtual void checkDataController()
	{
		GameObject[] controllers = GameObject.FindGameObjectsWithTag("DataController");

		if ((controllers.Length > 1))
			Destroy(gameObject);
		else
		{
			DontDestroyOnLoad(gameObject);
			control = this;
			Load();
		}
	}

	/// <summary>
	/// Compares entries with object.Equals, so string entries match by value; array must not be
	/// null.
	/// </summary>
	public virtual bool Contains(Array array, string obj)
	{
		for (int i = 0; i < array.length; i++)
		{
			if (Equals(array[i], obj))
				return true;
		}

		return false;
	}

	/// <summary>
	/// Linear search using string equality; a null list throws.
	/// </summary>
	public virtual bool ListContains(List<string> list, string obj)
	{
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] == obj)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Removes only the first matching entry; with no match the array is left unchanged.
	/// </summary>
	public virtual void RemoveFromArray(Array array, object obj)
	{
		int i = 0;

		for (; i < array.length && !Equals(array[i], obj); i++)
		{
		}

		if (i < array.length) array.RemoveAt(i);
	}

	/// <summary>
	/// Null or empty input gives an empty string.
	/// </summary>
	public virtual string UppercaseFirst(string s) =>
		(!(string.IsNullOrEmpty(s)) ? (char.ToUpper(s[0]) + s.Substring(1)) : "");

	/// <summary>
	/// Calls LevelUp value times; zero or a negative value does nothing.
	/// </summary>
	public virtual void GiveLevels(int value)
	{
		for (int i = 0; i < value; i++)
			Player.LevelUp();
	}

	/// <summary>
	/// Each Play method sets its clip and a base volume times twice soundsVolumeSetting, so the
	/// default setting of 0.5 plays at the base level. Calling one directly bypasses the mute check
	/// and the queue in PlaySound.
	/// </summary>
	public virtual void PlayButtonSound()
	{
		SoundManager.clip = paperflipSound;
		SoundManager.volume = 0.15f * (2 * soundsVolumeSetting);
		SoundManager.Play();
	}

	public virtual void PlayButtonStopSound()
	{
		SoundManager.clip = tearingpaperSound;
		SoundManager.volume = 0.15f * (2 * soundsVolumeSetting);
		SoundManager.Play();
	}

	public virtual void PlayNewQuestSound()
	{
		SoundManager.clip = newQuestSound;
		SoundManager.volume = 0.5f * (2 * soundsVolumeSetting);
		SoundManager.Play();
	}

	public virtual void PlayUpdateQuestSound()
	{
		SoundManager.clip = updateQuestSound;
		SoundManager.volume = 0.5f * (2 * soundsVolumeSetting);
		SoundManager.Play();
	}

	public virtual void PlayFinishQuestSound()
	{
		SoundManager.clip = finishQuestSound;
		SoundManager.volume = 0.5f * (2 * soundsVolumeSetting);
		SoundManager.Play();
	}

	public virtual void PlayOpenChestSound()
	{
		SoundManager.clip = openChestSound;
		SoundManager.volume = 0.5f * (2 * soundsVolumeSetting);
		SoundManager.Play();
	}

	public virtual void PlayUpliftingHarpSound()
	{
		SoundManager.clip = upliftingHarpSound;
		SoundManager.volume = 0.66f * (2 * soundsVolumeSetting);
		SoundManager.Play();
	}

	public virtual void PlayEvilLaughSound()
	{
		SoundManager.clip = evillaughSound;
		SoundManager.volume = 0.17f * (2 * soundsVolumeSetting);
		SoundManager.Play();
	}

	public virtual void PlayAmbientChorusSound()
	{
		SoundManager.clip = ambientchorusSound;
		SoundManager.volume = 0.17f * (2 * soundsVolumeSetting);
		SoundManager.Play();
	}

	public virtual void PlayBellSound()
	{
		SoundManager.clip = bellSound;
		SoundManager.volume = 0.13f * (2 * soundsVolumeSetting);
		SoundManager.Play();
	}

	public virtual void PlayFluteQuestSound()
	{
		SoundManager.clip = flutequestSound;
		SoundManager.volume = 0.15f * (2 * soundsVolumeSetting);
		SoundManager.Play();
	}

	public virtual void PlayNativeDrumSound()
	{
		SoundManager.clip = nativedrumSound;
		SoundManager.volume = 0.15f * (2 * soundsVolumeSetting);
		SoundManager.Play();
	}

	/// <summary>
	/// Plays a named sound unless sounds are muted; unknown names are only logged.
	/// </summary>
	public virtual void PlaySound(string sound)
	{
		if (muteSounds) return;
		// A button sound, or any sound while the bell clip is loaded, clears the queue and plays
		// at once, cutting off what is playing.
		if (sound == "button" || SoundManager.clip == bellSound)
		{
			nextSound = "";
			subsequentNextSound = "";
		}
		else if ((SoundManager.isPlaying))
		{
			// A busy SoundManager queues the sound; the second slot is overwritten by each later
			// request.
			if ((nextSound == ""))
				nextSound = sound;
			else
				subsequentNextSound = sound;

			return;
		}

		if (sound == "button") PlayButtonSound();
		else if (sound == "buttonStop") PlayButtonStopSound();
		else if (sound == "newQuest") PlayNewQuestSound();
		else if (sound == "updateQuest") PlayUpdateQuestSound();
		else if (sound == "finishQuest") PlayFinishQuestSound();
		else if (sound == "openChest") PlayOpenChestSound();
		else if (sound == "upliftingHarp") PlayUpliftingHarpSound();
		else if (sound == "evilLaugh") PlayEvilLaughSound();
		else if (sound == "ambientChorus") PlayAmbientChorusSound();
		else if (sound == "bell") PlayBellSound();
		else if (sound == "fluteQuest") PlayFluteQuestSound();
		else if (sound == "nativeDrum") PlayNativeDrumSound();
		else Debug.Log("The sound: " + sound + " DOES NOT EXIST!!!");
	}

	/// <summary>
	/// Plays currentMusic, or, when it is empty or "none", starts a 6.5-second fade-out of whatever
	/// is playing.
	/// </summary>
	public virtual void PlayMusic()
	{
		if (!(currentMusic == "" || currentMusic == "none"))
		{
			PlayMusic(currentMusic);
		}
		else if ((MusicManager.isPlaying) && !(fadingMusic))
		{
			fadeMusicTimer = 6.5f;
			fadingMusic = true;
			buildingMusic = false;
		}
	}

	/// <summary>
	/// Starts the named track, or keeps it if it is already playing.
	/// </summary>
	public virtual void PlayMusic(string music)
	{
		// If the same track is fading out, the fade turns into a build-up from the current level.
		// FadeMusicOut uses fadeMusicTimer * 0.2 and BuildMusicUp uses buildMusicTimer * 0.25, so
		// setting the build timer to 0.8 times the fade timer keeps the volume continuous: 3
		// seconds left at 0.6 becomes 2.4 seconds of build-up at 0.6.
		if ((fadingMusic) && (MusicManager.clip == GetTrack(music, false)) && (MusicManager.isPlaying))
		{
			buildingMusic = true;
			buildMusicTimer = fadeMusicTimer * 0.2F * 4;
			fadingMusic = false;
			fadeMusicTimer = 0;
		}
		else
		{
			// The same track already playing is left alone.
			if (MusicManager.clip == GetTrack(music, false) && MusicManager.isPlaying) return;

			// A different clip builds up from silence over 4 seconds.
			if (MusicManager.clip != GetTrack(music, false))
			{
				buildingMusic = true;
				buildMusicTimer = 0;
			}

			// With setup true, this call also sets MusicManager.volume for the track.
			MusicManager.clip = GetTrack(music, true);

			// A track played before, switched to from a track outside the current pool, resumes at
			// a random point rather than at the start.
			if (previousMusic != currentMusic && ListContains(previouslyPlayed, currentMusic) &&
			    !ListContains(currentMusicPool, previousMusic))
			{
				Debug.Log("ListContains(previouslyPlayed, currentMusic) = " +
				          ListContains(previouslyPlayed, currentMusic));

				GetRandomStart();
			}
			else MusicManager.time = 0;

			MusicManager.Play();
		}
	}

	/// <summary>
	/// Restarts the ambience only when the clip differs or has stopped; each GetAmbience call also
	/// sets the volume again.
	/// </summary>
	public virtual void PlayAmbience(string ambience)
	{
		if ((AmbienceManager.clip == GetAmbience(ambience)) && (AmbienceManager.isPlaying)) return;
		{
			AmbienceManager.clip = GetAmbience(ambience);
			AmbienceManager.Play();
		}
	}

	/// <summary>
	/// Calls the lookups only for their side effect of reapplying the volume setting; the returned
	/// clip is discarded.
	/// </summary>
	public virtual void RefreshVolume(string setting)
	{
		if (setting == "music") GetTrack(currentMusic, true);
		else if (setting == "ambience") GetAmbience(currentAmbience);
	}

	/// <summary>
	/// Sets a base volume per ambience, 0.2 when none is named, times twice the ambience setting; a
	/// setting above 0 never drops below 0.01. An unknown name returns a null clip.
	/// </summary>
	public virtual AudioClip GetAmbience(string ambience)
	{
		AudioClip clip = null;
		AmbienceManager.volume = 0.2f;

		if (ambience == "tianna_cauldron") clip = TiannaCauldron;
		else if (ambience == "morken_rain_ambience")
		{
			clip = MorkenRainAmbience;
			AmbienceManager.volume = 0.22F;
		}
		else if (ambience == "morken_rain_outside_ambience")
		{
			clip = MorkenRainOutsideAmbience;
			AmbienceManager.volume = 0.3F;
		}
		else if (ambience == "morken_crypt_ambience")
		{
			clip = MorkenCryptAmbience;
			AmbienceManager.volume = 0.4F;
		}
		else if (ambience == "monastery_garden_ambience") clip = MonasteryGardenAmbience;
		else if (ambience == "wind_light_ambience")
		{
			clip = WindLightAmbience;
			AmbienceManager.volume = 0.25F;
		}
		else if (ambience == "tranquil_waterfall_ambience")
		{
			clip = TranquilWaterfallAmbience;
			AmbienceManager.volume = 0.4F;
		}
		else if (ambience == "tuvim_city_ambience") clip = TuvimCityAmbience;
		AmbienceManager.volume *= 2 * ambienceVolumeSetting;
		if (!(AmbienceManager.volume > 0.01f) && !(ambienceVolumeSetting <= 0)) AmbienceManager.volume = 0.01f;
		return clip;
	}

	/// <summary>
	/// Records the switch and plays the track; "none" leads PlayMusic into a fade-out.
	/// </summary>
	public virtual void ChangeMusic(string music)
	{
		previousMusic = currentMusic;
		currentMusic = music;
		Debug.Log("music changed to " + music + " // coming from ChangeMusic(String)");
		PlayMusic();
	}

	/// <summary>
	/// Does nothing when the current track already belongs to the new pool, so moving between
	/// places that share a pool does not interrupt the music.
	/// </summary>
	public virtual void ChangeMusic(string music, List<string> pool)
	{
		if ((ListContains(pool, currentMusic) && !(currentMusic == "none"))) return;
		currentMusicPool = pool;
		previousMusic = currentMusic;
		currentMusic = music;
		Debug.Log("music changed to " + music + " // coming from ChangeMusic(String, <List.<String>)");
		PlayMusic();
		if (!(ListContains(previouslyPlayed, music))) previouslyPlayed.Add(music);
	}

	/// <summary>
	/// Starts somewhere in the first three quarters of the clip.
	/// </summary>
	public virtual void GetRandomStart() =>
		MusicManager.time = UnityEngine.Random.Range(0, MusicManager.clip.length * 0.75F);

	/// <summary>
	/// With setup false, this only maps the name to a clip. With setup true, it also sets the
	/// track's base volume (0.25 for unknown names) times twice the music setting, with a minimum
	/// of 0.01 unless the setting is 0 or less, and stores that volume as currentMusicVolume.
	/// </summary>
	public virtual AudioClip GetTrack(string music, bool setup)
	{
		AudioClip clip = null;
		if ((setup)) MusicManager.volume = 0.25f;

		if (music == "mages_and_mysteries")
		{
			clip = MagesAndMysteries;
			if ((setup)) MusicManager.volume = 0.2f;
		}
		else if (music == "call_to_arms")
		{
			clip = CallToArms;
			if ((setup)) MusicManager.volume = 0.2f;
		}
		else if (music == "welcome_to_the_marketplace")
		{
			clip = WelcomeToTheMarketplace;
			if ((setup)) MusicManager.volume = 0.17f;
		}
		else if (music == "the_journey_begins_short")
		{
			clip = TheJourneyBeginsShort;
			if ((setup)) MusicManager.volume = 0.12f;
		}
		else if (music == "the_journey_begins_long")
		{
			clip = TheJourneyBeginsLong;
			if ((setup)) MusicManager.volume = 0.12f;
		}
		else if (music == "morken_suffering")
		{
			clip = MorkenSuffering;
			if ((setup)) MusicManager.volume = 0.31f;
		}
		else if (music == "swansong")
		{
			clip = Swansong;
			if ((setup)) MusicManager.volume = 0.3f;
		}
		else if (music == "peace_once_more")
		{
			clip = PeaceOnceMore;
			if ((setup)) MusicManager.volume = 0.3f;
		}
		else if (music == "the_monastery")
		{
			clip = theMonastery;
			if ((setup)) MusicManager.volume = 0.35f;
		}
		else if (music == "foresworn")
		{
			clip = Foresworn;
			if ((setup)) MusicManager.volume = 0.23f;
		}
		else if (music == "ascendant")
		{
			clip = Ascendant;
			if ((setup)) MusicManager.volume = 0.22f;
		}

		if ((setup))
		{
			MusicManager.volume *= 2 * musicVolumeSetting;
			if (!(MusicManager.volume > 0.01f) && !(musicVolumeSetting <= 0)) MusicManager.volume = 0.01f;
			currentMusicVolume = MusicManager.volume;
		}

		return clip;
	}

	/// <summary>
	/// Volume is currentMusicVolume * fadeMusicTimer * 0.2, capped at full. Starting from 6.5
	/// seconds, it stays full until 5 seconds remain, then falls linearly to 0.
	/// </summary>
	public virtual void FadeMusicOut()
	{
		MusicManager.volume = currentMusicVolume * (fadeMusicTimer * 0.2f) < currentMusicVolume
			? currentMusicVolume * (fadeMusicTimer * 0.2f)
			: currentMusicVolume;
	}

	/// <summary>
	/// Volume rises linearly to currentMusicVolume over 4 seconds, reaching a quarter after 1
	/// second.
	/// </summary>
	public virtual void BuildMusicUp()
	{
		MusicManager.volume = currentMusicVolume * (buildMusicTimer * 0.25f) <= currentMusicVolume
			? currentMusicVolume * (buildMusicTimer * 0.25f)
			: currentMusicVolume;
	}

	/// <summary>
	/// When a fight ends while one of these three tracks plays, music changes to "none", which
	/// fades it out.
	/// </summary>
	public virtual void CheckMusic(string check)
	{
		if (check == "fight_over" && (currentMusic == "call_to_arms"
		                                                     || currentMusic == "foresworn"
		                                                     || currentMusic == "swansong"))
		{
			Debug.Log("CheckMusic sets music = none");
			ChangeMusic("none");
		}
	}

	/// <summary>
	/// Polling work runs every 0.05 seconds, while the volume ramps run every frame.
	/// </summary>
	public virtual void Update()
	{
		timer -= Time.deltaTime;

		if (!(timer > 0))
		{
			timer = 0.05F;
			// When a pooled track ends, a random pool entry follows through the one-argument
			// ChangeMusic; Random.Range with ints excludes the upper bound, so every index is
			// valid.
			if (currentMusic != "none" && (!(MusicManager.isPlaying)) && currentMusicPool.Count > 0)
				ChangeMusic(currentMusicPool[UnityEngine.Random.Range(0, currentMusicPool.Count)]);

			// Called on every poll, but PlayAmbience only restarts a clip that differs or has
			// stopped.
			if (currentAmbience != "" && currentAmbience != "none") PlayAmbience(currentAmbience);
			else AmbienceManager.Stop();

			// Plays the first queued sound and moves the second slot forward.
			if (nextSound != "" && !(SoundManager.isPlaying))
			{
				PlaySound(nextSound);
				nextSound = subsequentNextSound;
				subsequentNextSound = "";
			}
		}

		// Mirrors the playback position every frame.
		musicTime = MusicManager.time;

		// A build-up cancels any fade and ends after 4 seconds at full volume.
		if ((buildingMusic))
		{
			fadingMusic = false;
			buildMusicTimer += Time.deltaTime;
			BuildMusicUp();

			if (!(buildMusicTimer < 4f))
			{
				buildMusicTimer = 0;
				buildingMusic = false;
			}
		}

		// Runs only while no build-up is active.
		if ((fadingMusic) && !(buildingMusic))
		{
			fadeMusicTimer -= Time.deltaTime;
			FadeMusicOut();

			// When the fade runs out, the clip is cleared, so a later PlayMusic of the same track
			// builds up from silence.
			if (!(fadeMusicTimer > 0))
			{
				MusicManager.Stop();
				MusicManager.clip = null;
				fadingMusic = false;
			}
		}
	}
}

/// <summary>Lets a save file hold only what Save writes: the game's own types, the engine's Array, and
/// strings, numbers, lists and dictionaries of them. Any other type in the file stops the load.</summary>
public class SaveBinder : System.Runtime.Serialization.SerializationBinder
{
	/// <summary>
	/// Generic types allowed as the outer type; Dictionary serializes its entries as KeyValuePair
	/// arrays along with its comparer, whose type is not public, so it is looked up by name.
	/// </summary>
	static readonly List<Type> collections = new List<Type>
		{ typeof(List<>), typeof(Dictionary<,>), typeof(KeyValuePair<,>), typeof(object).Assembly.GetType("System.Collections.Generic.GenericEqualityComparer`1") };

	public override Type BindToType(string assemblyName, string typeName)
	{
		// Type.GetType returns null for a name it cannot resolve, and that name is rejected like a
		// disallowed type.
		Type type = Type.GetType(typeName + ", " + assemblyName);
		if (type == null || !Saved(type))
			throw new System.Runtime.Serialization.SerializationException("The save file holds a type that the game doesn't save: " + typeName);
		return type;
	}

	/// <summary>
	/// Arrays are checked by element type, and generics by definition and every type argument, so
	/// List&lt;Dictionary&lt;string, int&gt;&gt; passes. Other types must be primitive, string, the
	/// UnityScript Array, or from the game's own assembly.
	/// </summary>
	static bool Saved(Type type) =>
		type.IsArray ? Saved(type.GetElementType()) :
		type.IsGenericType ? collections.Contains(type.GetGenericTypeDefinition()) && System.Array.TrueForAll(type.GetGenericArguments(), Saved) :
		type.IsPrimitive || type == typeof(string) || type == typeof(Array) || type.Assembly == typeof(PlayerData).Assembly;
}
