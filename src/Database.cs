/*
 * A Unity component that holds enum-to-string lookup tables, inspector-edited definition lists and
 * a UI colour palette, and turns the definition lists into runtime lookup structures. When the
 * component wakes, DefineDictionaries translates each definition's enum fields through the tables
 * and fills string-keyed dictionaries of things, schools, enemies, allies, quests and NPC types,
 * plus a list of weapon fight moves. Each thing definition can produce several entries: its base
 * entry, one per non-none quality when weaponQualitySpread is set, and one per iteration.
 * Hit-point fields are multiplied by 6 and truncated to int on the way in. The helper methods then
 * answer membership questions against those structures or against plain lists and arrays.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using Hash = Boo.Lang.Hash;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class Database : MonoBehaviour {
	/// <summary>
	/// Translates natureType values into the nature string handed to every Enemy and Ally built
	/// below.
	/// </summary>
	public Hash natureTypes = new Hash {
		{ natureType.material,  "material" },
		{ natureType.immaterial,  "immaterial" },
	};
	
	/// <summary>
	/// Translates a definition's thingType into the type string stored on the base thing and on
	/// every variant derived from it.
	/// </summary>
	public Hash thingTypes = new Hash {
		{ thingType.item,  "item" },
		{ thingType.inspiration,  "inspiration" },
		{ thingType.valuable,  "valuable" },
		{ thingType.weapon,  "weapon" },
		{ thingType.outfit,  "outfit" },
		{ thingType.character,  "character" },
		{ thingType.ornament,  "ornament" },
		{ thingType.charm,  "charm" }
	};
	
	/// <summary>
	/// Display strings for properties. PassRequirement compares against these values, so a
	/// requirement must be written as the mapped string ("small damage", "Novice"), not as the enum
	/// member name. Allies also take their school string from this table.
	/// </summary>
	public Hash thingProperties = new Hash {
		{ thingProperty.light,  "light" },
		{ thingProperty.fire,  "fire" },
		{ thingProperty.water,  "water" },
		{ thingProperty.earth,  "earth" },
		{ thingProperty.air,  "air" },
		{ thingProperty.spirit,  "spirit" },
		{ thingProperty.alchemy,  "alchemy" },
		{ thingProperty.energy,  "energy" },
		{ thingProperty.life,  "life" },
		{ thingProperty.death,  "death" },
		{ thingProperty.physical,  "physical" },
		{ thingProperty.electricity,  "electricity" },
		{ thingProperty.force,  "force" },
		{ thingProperty.fishing,  "fishing" },
		{ thingProperty.hunting,  "hunting" },
		{ thingProperty.reach,  "reach" },
		{ thingProperty.unlock,  "unlock" },
		{ thingProperty.flight,  "flight" },
		{ thingProperty.heal,  "heal" },
		{ thingProperty.range,  "range" },
		{ thingProperty.battle,  "battle" },
		{ thingProperty.protection,  "protection" },
		{ thingProperty.small_damage,  "small damage" },
		{ thingProperty.medium_damage,  "medium damage" },
		{ thingProperty.big_damage,  "large damage" },
		{ thingProperty.powerful_damage,  "powerful damage" },
		{ thingProperty.aoe_damage,  "area of effect" },
		{ thingProperty.dodge_chance,  "dodge chance" },
		{ thingProperty.lifesteal,  "lifesteal" },
		{ thingProperty.persuasion, "persuasion" },
		{ thingProperty.intimidation, "intimidation" },
		{ thingProperty.order_novice, "Novice" },
		{ thingProperty.order_mage, "Mage" },
		{ thingProperty.tier_1, "Basic Inspiration"},
		{ thingProperty.tier_2, "Advanced Inspiration"},
		{ thingProperty.tier_3, "Expert Inspiration"},
		{ thingProperty.tier_4, "Unique Inspiration"},
		{ thingProperty.order_ascendant, "Ascendant" },
		{ thingProperty.willpower, "willpower" },
		{ thingProperty.health_regeneration, "health regeneration" },
		{ thingProperty.willpower_regeneration, "willpower regeneration" },
		{ thingProperty.blessing, "blessing" },
		{ thingProperty.magic_barrier, "magic barrier" },
		{ thingProperty.passive, "passive" },
		{ thingProperty.complex_restoration, "complex restoration" },
		{ thingProperty.melee, "melee" },
		{ thingProperty.chaos, "chaos" },
		{ thingProperty.blood, "blood" },
		{ thingProperty.order, "order" },
		{ thingProperty.self_cast, "self-cast" },
		{ thingProperty.learning_enhancer, "learning enhancer" },
		{ thingProperty.purification, "purification" },
		{ thingProperty.physical_vulnerability, "physical vulnerability" },
		{ thingProperty.elemental_vulnerability, "elemental vulnerability" },
		{ thingProperty.magical_vulnerability, "magical vulnerability" },
		{ thingProperty.non_lethal, "non-lethal" },
		{ thingProperty.utility, "utility" },
		{ thingProperty.consumable, "consumable" },
		{ thingProperty.conjuration, "conjuration" },
		{ thingProperty.curse, "curse" }
	};
	
	/// <summary>
	/// DefineDictionaries switches on these label strings, not on the enum. If a label is renamed
	/// here but not in the switch, both multipliers stay at 0 and the variant silently falls back
	/// to base value and power. The "none" entry is skipped and produces no variant.
	/// </summary>
	public Hash predefinedQualities = new Hash {
		{ predefinedQuality.none,  "none" },
		{ predefinedQuality.ruined,  "Ruined" },
		{ predefinedQuality.worn_out,  "Worn-out" },
		{ predefinedQuality.weak,  "Weak" },
		{ predefinedQuality.shabby,  "Shabby" },
		{ predefinedQuality.splintered,  "Splintered" },
		{ predefinedQuality.balanced,  "Balanced" },
		{ predefinedQuality.honed,  "Honed" },
		{ predefinedQuality.fine,  "Fine" },
		{ predefinedQuality.exquisite,  "Exquisite" },
		{ predefinedQuality.masterwork,  "Masterwork" }
	};
	
	/// <summary>
	/// Used for enemy attack moves. DefineDictionaries declares a local list with the same name, so
	/// it reaches this table through this.attackProperties.
	/// </summary>
	public Hash attackProperties = new Hash {
		{ attackProperty.piercing, "piercing" },
		{ attackProperty.precise, "precise" },
		{ attackProperty.lifesteal, "lifesteal" },
		{ attackProperty.willpower_drain, "willpower drain" },
		{ attackProperty.retaliation, "retaliation" },
		{ attackProperty.lesser_stun, "lesser stun" },
		{ attackProperty.greater_stun, "greater stun" },
		{ attackProperty.aberration_curse, "aberration curse" },
		{ attackProperty.inhibition_curse, "inhibition curse" },
		{ attackProperty.area_of_effect, "area of effect" }
	};
	
	/// <summary>
	/// Converts an ally move's moveType into the type string passed to allyMove.
	/// </summary>
	public Hash moveTypes = new Hash {
		{ moveType.self,  "self" },
		{ moveType.support,  "support" },
		{ moveType.attack,  "attack" }
	};

	/// <summary>
	/// Also shadowed by a local list in DefineDictionaries, which reads it through
	/// this.moveProperties.
	/// </summary>
	public Hash moveProperties = new Hash {
		{ moveProperty.area_of_effect,  "area of effect"},
		{ moveProperty.heal,  "heal"}
	};
	
	/// <summary>
	/// Converts fight styles both for things and for the entries of weaponFightMoves.
	/// </summary>
	public Hash fStyles = new Hash {
		{ fStyle.slashing,  "slashing" },
		{ fStyle.piercing,  "piercing" },
		{ fStyle.bludgeoning,  "bludgeoning" },
		{ fStyle.agile,  "agile" },
		{ fStyle.spiked,  "spiked" },
		{ fStyle.heavy,  "heavy" },
		{ fStyle.fists,  "fists" }
	};
	
	/// <summary>
	/// Converts the damage types listed as enemy vulnerabilities and resistances.
	/// </summary>
	public Hash damageTypes = new Hash {
		{ damageType.physical,  "physical" },
		{ damageType.elemental,  "elemental" },
		{ damageType.magical,  "magical" }
	};
	
	/// <summary>
	/// Base things and iterations take their loot string from here. Quality variants instead
	/// hard-code the same strings inside the switch.
	/// </summary>
	public Hash lootCategories = new Hash {
		{ lootType.none,  "none" },
		{ lootType.common,  "common" },
		{ lootType.uncommon,  "uncommon" },
		{ lootType.rare,  "rare" }
	};
	
	/// <summary>
	/// The value is more than a label: it becomes both the key in quests and the handler written
	/// back onto the ConstructQuest. Renaming a title therefore changes the lookup key.
	/// </summary>
	public Hash questIDs = new Hash {
		{ questID.none,  "none"},
		{ questID.chasing_competence, "Chasing competence" },
		{ questID.herbs_for_the_witch, "Herbs for the witch" },
		{ questID.magic_pond, "Magic pond" },
		{ questID.bad_news, "Bad news" },
		{ questID.fable_buster, "Fablebuster" },
		{ questID.building_reputation, "Building reputation" },
		{ questID.shady_business, "Shady business" },
		{ questID.excavating_the_past, "Excavating the past" },
		{ questID.you_must_be_tripping, "You must be Tripping" },
		{ questID.free_of_charge, "Free of charge" },
		{ questID.achieving_tranquility, "Achieving tranquility" },
		{ questID.patch_yourself_through, "Patch yourself through" },
		{ questID.showing_off, "Showing off" },
		{ questID.a_delicate_matter, "A delicate matter" },
		{ questID.law_enforcement, "Law enforcement" },
		{ questID.rat_pit, "Rat pit" },
		{ questID.garlic_isnt_enough, "Garlic isn't enough" },
		{ questID.better_safe_than_sorry, "Better safe than sorry" },
		{ questID.feeling_of_fulfillment, "Feeling of fulfillment" },
		{ questID.the_black_sheep, "The black sheep" },
		{ questID.white_male_privilege, "White male privilege" },
		{ questID.sound_of_silence, "Sound of silence" },
		{ questID.spoiling_the_superior, "Spoiling the superior" },
		{ questID.connoisseur, "Connoisseur" },
		{ questID.memorable_visit, "Memorable visit" },
		{ questID.fast_and_furious, "Fast and furious" },
		{ questID.first_resort, "First resort" },
		{ questID.menace, "Menace" },
		{ questID.good_old_times, "Good, old times" },
		{ questID.game_of_chess, "Game of chess" },
		{ questID.dwellers_in_the_dark, "Dwellers in the dark" },
		{ questID.manpower, "Manpower" },
		{ questID.unearthly_healer, "Unearthly healer" },
		{ questID.suicidal_otter, "Suicidal otter" },
		{ questID.seeing_is_believing, "Seeing is believing" },
		{ questID.dangerous_hiking, "Dangerous hiking" },
		{ questID.totem_of_strength, "Totem of Strength" },
		{ questID.totem_of_unity, "Totem of Unity" },
		{ questID.disrupting_the_chaos, "Disrupting the chaos" },
		{ questID.invasion_on_the_horizon, "Invasion on the horizon" },
		{ questID.descendant, "Descendant" },
		{ questID.first_inspiration, "First inspiration" },
		{ questID.mature_decision, "Mature decision" },
		{ questID.hettan_support, "Hettan Family's support" },
		{ questID.kahir_support, "Kahir Family's support" },
		{ questID.tundi_support, "Tundi Family's support" },
		{ questID.a_glimpse_into_the_future, "A glimpse into the future" },
		{ questID.the_last_shanty, "The last shanty" },
		{ questID.ripe_for_the_taking, "Ripe for the taking" },
		{ questID.former_glory, "Former glory" },
		{ questID.low_hanging_fruit, "Low hanging fruit" },
		{ questID.what_a_mudman, "What a mudman" },
		{ questID.mark_her_words, "Mark her words" },
		{ questID.a_cry_close_by, "A cry close by" }
	};
	
	public Hash musicTracks = new Hash {
		{ musicTrack.mages_and_mysteries, "mages_and_mysteries" },
		{ musicTrack.call_to_arms, "call_to_arms" },
		{ musicTrack.welcome_to_the_marketplace, "welcome_to_the_marketplace" },
		{ musicTrack.the_journey_begins_short, "the_journey_begins_short" },
		{ musicTrack.the_journey_begins_long, "the_journey_begins_long" },
		{ musicTrack.morken_suffering, "morken_suffering" },
		{ musicTrack.swansong, "swansong" },
		{ musicTrack.peace_once_more, "peace_once_more" },
		{ musicTrack.the_monastery, "the_monastery" },
		{ musicTrack.none, "none" },
		{ musicTrack.foresworn, "foresworn" },
		{ musicTrack.ascendant, "ascendant" }
	};
	
	public Hash ambienceTracks = new Hash {
		{ ambienceTrack.tianna_cauldron, "tianna_cauldron" },
		{ ambienceTrack.morken_rain_ambience, "morken_rain_ambience" },
		{ ambienceTrack.morken_crypt_ambience, "morken_crypt_ambience" },
		{ ambienceTrack.monastery_garden_ambience, "monastery_garden_ambience" },
		{ ambienceTrack.wind_light_ambience, "wind_light_ambience" },
		{ ambienceTrack.tranquil_waterfall_ambience, "tranquil_waterfall_ambience" },
		{ ambienceTrack.morken_rain_outside_ambience, "morken_rain_outside_ambience" },
		{ ambienceTrack.tuvim_city_ambience, "tuvim_city_ambience" }
	};
	
	/// <summary>
	/// Each definition yields a base entry in things keyed by its tag. Quality variants are keyed
	/// "&lt;quality enum name&gt;_&lt;tag&gt;" and iterations "&lt;tag&gt;_&lt;affix&gt;".
	/// </summary>
	[Space(15)] public List<ConstructThing> AllThings;
	public Dictionary<string, Thing> things = new Dictionary<string, Thing>();
	
	[Space(15)] public List<School> AllSchools;
	public Dictionary<string, School> schools = new Dictionary<string, School>();
	
	[Space(15)] public List<ConstructEnemy> AllEnemies;
	/// <summary>
	/// Keyed by the definition's tag. Each value is a fresh Enemy built from the ConstructEnemy.
	/// </summary>
	public Dictionary<string, Enemy> enemies = new Dictionary<string, Enemy>();
	
	[Space(15)] public List<ConstructAlly> AllAllies;
	public Dictionary<string, Ally> allies = new Dictionary<string, Ally>();
	
	[Space(15)] public List<ConstructQuest> AllQuests;
	/// <summary>
	/// Keyed by the quest title string taken from questIDs, not by the enum.
	/// </summary>
	public Dictionary<string, Quest> quests = new Dictionary<string, Quest>();
	
	[Space(15)] public List<NPCType> AllNPCTypes;
	/// <summary>
	/// Unlike the other dictionaries, the NPCType objects from the list are stored as-is, keyed by
	/// their id.
	/// </summary>
	public Dictionary<string, NPCType> npcTypes = new Dictionary<string, NPCType>();
	
	[Space(15)] public List<ConstructWeaponFightMove> AllWeaponFightMoves;
	/// <summary>
	/// Filled by appending one WeaponFightMove per ConstructWeaponFightMove, with the style
	/// converted through fStyles.
	/// </summary>
	[HideInInspector] public List<WeaponFightMove> weaponFightMoves;
	
	/// <summary>
	/// Palette values are assigned in the inspector; nothing in this class reads them.
	/// </summary>
	[Space(75)] public Color black;
	public Color white;
	public Color grey;
	public Color transparent;
	public Color pagePanelColor;
	public Color actionPanelColor;
	public Color smallGrey;
	public Color oldMenuGrey;
	public Color shadyPurple;
	public Color arcanumColor;
	public Color entryGreen;
	public Color meditationColor;
	public Color healthColor;
	public Color willpowerColor;
	public Color valuableColor;
	public Color premiumShade;
	public Color premiumColor;
	
	/// <summary>
	/// UnityEngine.UI ColorBlock presets, each holding the state tints for a Selectable.
	/// </summary>
	[Space(75)] public ColorBlock valuableColors;
	[Space(20)] public ColorBlock arcanumColors;
	[Space(20)] public ColorBlock actionColors;
	[Space(20)] public ColorBlock premiumColors;
	[Space(20)] public ColorBlock greyblueColors;
	[Space(20)] public ColorBlock willpowerColors;
	[Space(20)] public ColorBlock healthColors;
	[Space(20)] public ColorBlock meditationColors;
	[Space(20)] public ColorBlock purchasePremiumColors;
	[Space(20)] public ColorBlock greyscaleColors;
	
	[Space(20)] public Sprite UISprite_popping;
	public List<thingProperty> predefinedLock;

	/// <summary>
	/// Unity calls Awake once when the component is loaded, so the dictionaries are filled before
	/// any Start method runs.
	/// </summary>
	public virtual void Awake() {
		DefineDictionaries();
	}

	/// <summary>
	/// Order of work: schools, things, enemies, allies, quests, NPC types, weapon fight moves.
	/// Dictionary.Add throws on a duplicate key, so tags must be unique across base, quality and
	/// iteration keys. For the same reason the method can run only once per component.
	/// </summary>
	public virtual void DefineDictionaries() {
		foreach (School school in AllSchools) {
			schools.Add(school.tag, school);
		}
		foreach (ConstructThing thing in AllThings) {
			// These two lists are built once per definition, and the same list objects are handed
			// to the base thing and to every variant made from it.
			List<System.String> properties = new List<System.String>();
			List<System.String> fightStyles = new List<System.String>();
			foreach (thingProperty prop in thing.properties) {
				properties.Add((string)thingProperties[prop]);
			}
			foreach (fStyle fight in thing.fightStyles) {
				fightStyles.Add((string)fStyles[fight]);
			}
			// The base entry has an empty parent tag and level 0. Damage is damageHitPoints × 6,
			// truncated, e.g. 2.5 → 15.
			things.Add(thing.tag, new Thing(this, thing.tag, string.Empty, 0, (string)thingTypes[thing.type],
				thing.name, properties, (string)lootCategories[thing.lootCategory], thing.value, thing.timeFactor, 
				thing.powerFactor, thing.expendable, thing.unique, thing.willpowerCost, (int)(thing.damageHitPoints * 6), 
				thing.protection, thing.amplification, thing.authority, thing.description, 
				thing.ailmentInflicted, thing.usingDescriptions, fightStyles));
			// Reused as a scratch buffer by both the quality loop and the iteration loop. Each
			// pass resets it to empty before building.
			string displayName = null;
			if (thing.weaponQualitySpread) {
				// Enum.GetValues yields the members in order of their underlying values; every
				// member except none yields one variant.
				foreach (var key in Enum.GetValues(typeof(predefinedQuality))) {
					string qualityName = (string)predefinedQualities[key]; 
					if (qualityName == "none") 
						continue;
					// The display name is the quality name, a space,
					// then the thing name, as in "Fine Sword".
					displayName = string.Empty;
					// A multiplier left at 0 means "keep the base value" in the constructor call
					// below.
					var qualityMultiplier = 0.0f;
					var powerMultiplier = 0.0f;
					var lootCategory = "none";
					// Variants inherit the definition's unique flag; only Masterwork forces it to
					// true.
					bool unique = thing.unique;
					switch (qualityName) {
					case "Ruined":
						qualityMultiplier = 0.15f;
						powerMultiplier = 0.45f;
						lootCategory = "common";
						break;
					case "Worn-out":
						qualityMultiplier = 0.3f;
						powerMultiplier = 0.55f;
						lootCategory = "common";
						break;
					case "Weak":
						qualityMultiplier = 0.5f;
						powerMultiplier = 0.65f;
						lootCategory = "uncommon";
						break;
					case "Shabby":
						qualityMultiplier = 0.7f;
						powerMultiplier = 0.75f;
						lootCategory = "uncommon";
						break;
					case "Splintered":
						qualityMultiplier = 0.9f;
						powerMultiplier = 0.9f;
						lootCategory = "uncommon";
						break;
					case "Balanced":
						qualityMultiplier = 1.2f;
						powerMultiplier = 1.1f;
						lootCategory = "uncommon";
						break;
					case "Honed":
						qualityMultiplier = 1.5f;
						powerMultiplier = 1.2f;
						lootCategory = "uncommon";
						break;
					case "Fine":
						qualityMultiplier = 1.8f;
						powerMultiplier = 1.3f;
						lootCategory = "uncommon";
						break;
					case "Exquisite":
						qualityMultiplier = 2.5f;
						powerMultiplier = 1.4f;
						lootCategory = "rare";
						break;
					// Masterwork multiplies value by 10 and has loot category "none".
					case "Masterwork":	
						qualityMultiplier = 10;
						powerMultiplier = 1.6f;
						lootCategory = "none";
						unique = true;
						break;
					}
					displayName += qualityName + " ";
					displayName += thing.name;
					// The key uses the enum member name, so a tag "sword" with quality fine gives
					// "fine_sword", with parent "sword" and level 0. Worked example with value 100
					// and damageHitPoints 2 at Fine: value 1.8 × 100 = 180, damage 1.3 × 2 × 6 =
					// 15.6 → 15. Protection is always 0 for quality variants, and willpower cost
					// is not scaled.
					things.Add((predefinedQuality)key + "_" + thing.tag, new Thing(this, 
						(predefinedQuality)key + "_" + thing.tag, thing.tag, 0, (string)thingTypes[thing.type],
						displayName, properties, 
						lootCategory, (int)((qualityMultiplier == 0) ? 
							thing.value : qualityMultiplier * thing.value), thing.timeFactor, 
						(powerMultiplier == 0) ? thing.powerFactor : powerMultiplier * thing.powerFactor, 
						thing.expendable, unique, thing.willpowerCost, 
						(int)((powerMultiplier == 0) ? thing.damageHitPoints * 6 : powerMultiplier * thing.damageHitPoints * 6), 
						0, (powerMultiplier == 0) ? thing.amplification : powerMultiplier * thing.amplification, 
						(powerMultiplier == 0) ? thing.authority : powerMultiplier * thing.authority, thing.description, 
						thing.ailmentInflicted, thing.usingDescriptions, fightStyles));
				}
			}
			
			// iterationNumber counts every iteration and supplies the default id; evolutionLevel counts
			// only the evolving ones and becomes their level, so with iterations [evolving, plain,
			// evolving] the levels are 1, 0 and 2.
			int iterationNumber = 0;
			int evolutionLevel = 0;
			// Every iteration adds one entry to things.
			foreach (Iteration iter in thing.iterations) {
				iterationNumber += 1;
				evolutionLevel += (iter.evolution) ? 1 : 0;
				// An empty affix is replaced by the 1-based position and written back onto the
				// definition, so a third iteration with no affix gets the key "<tag>_3".
				iter.id_affix = (iter.id_affix == string.Empty) ? iterationNumber.ToString() : iter.id_affix;
				displayName = string.Empty;
				// Builds the name as optional prefix plus a space, then customName or the base
				// name, then a space plus optional suffix. Prefix "Old" and suffix "of Ash" on
				// "Sword" give "Old Sword of Ash".
				displayName += (iter.prefix == string.Empty) ? string.Empty : iter.prefix + " ";
				displayName += (iter.customName == string.Empty) ? thing.name : iter.customName;
				displayName += (iter.suffix == string.Empty) ? string.Empty : " " + iter.suffix;
				// Evolving iterations get the base tag as parent and their evolution level; all
				// others get an empty parent and level 0. Any multiplier of 0 keeps the base
				// figure, e.g. valueMultiplier 1.5 on value 40 gives 60. Unlike quality variants,
				// protection and willpower cost are scaled, unique is kept, and loot comes from
				// the iteration's own category.
				things.Add(thing.tag + "_" + iter.id_affix, 
					new Thing(this, thing.tag + "_" + iter.id_affix, 
					(iter.evolution) ? thing.tag : string.Empty, 
					(iter.evolution) ? evolutionLevel : 0,
					(string)thingTypes[thing.type],
					displayName, properties, 
					(string)lootCategories[iter.lootCategory], 
					(int)((iter.valueMultiplier == 0) ? thing.value : iter.valueMultiplier * thing.value), 
					thing.timeFactor, 
					(iter.powerFactorMultiplier == 0) ? thing.powerFactor : iter.powerFactorMultiplier * thing.powerFactor, 
					thing.expendable, thing.unique, 
					(int)((iter.willpowerCostMultiplier == 0) ? thing.willpowerCost : iter.willpowerCostMultiplier * thing.willpowerCost), 
					(int)((iter.powerFactorMultiplier == 0) ? (thing.damageHitPoints * 6) : (iter.powerFactorMultiplier * thing.damageHitPoints * 6)), 
					(iter.powerFactorMultiplier == 0) ? thing.protection : iter.powerFactorMultiplier * thing.protection, 
					(iter.powerFactorMultiplier == 0) ? thing.amplification : iter.powerFactorMultiplier * thing.amplification, 
					(iter.powerFactorMultiplier == 0) ? thing.authority : iter.powerFactorMultiplier * thing.authority, 
					(iter.customDescription == string.Empty) ? thing.description : iter.customDescription, 
					thing.ailmentInflicted, thing.usingDescriptions, fightStyles));
			}
		}
		
		// Declared outside the loops and reassigned for each enemy or move. The last two share
		// names with the lookup-table fields, which is why those fields are reached through this.
		List<attackMove> attacks = null;
		List<string> attackProperties = null;
		List<string> moveProperties = null;
		
		foreach (ConstructEnemy enemy in AllEnemies) {
			List<System.String> vulnerabilities = new List<System.String>();
			foreach (damageType vuln in enemy.vulnerabilities) {
				vulnerabilities.Add((string)damageTypes[vuln]);
			}
			List<System.String> resistances = new List<System.String>();
			foreach (damageType resis in enemy.resistances) {
				resistances.Add((string)damageTypes[resis]);
			}
			// A new list per enemy, so each Enemy receives only its own attacks.
			attacks = new List<attackMove>();
			foreach (ConstructAttackMove move in enemy.attacks) {
				// A new list per move, so moves do not share property lists.
				attackProperties = new List<string>();
				foreach (attackProperty prop in move.attackProperties) {
					attackProperties.Add((string)this.attackProperties[prop]);
				}
				// Move damage is scaled like item damage: damageHitPoints × 6, truncated.
				attacks.Add(new attackMove(move.flavorText, move.missFlavorText, (int)(move.damageHitPoints * 6), 
					move.damageSpread, move.missChance, attackProperties));
			}
			// The same scaled health value fills both health arguments, e.g. maxHealthHitPoints
			// 3.5 → 21 for each.
			enemies.Add(enemy.tag, new Enemy(enemy.tag, enemy.prefix, enemy.name, enemy.suffix,
				(string)natureTypes[enemy.nature], enemy.experienceGranted, enemy.goldPrize,
				(int)(enemy.maxHealthHitPoints * 6), (int)(enemy.maxHealthHitPoints * 6), enemy.minimumRegeneration, 
				enemy.regeneration, enemy.damage, enemy.attackSpeed, enemy.startingTimer, 
				enemy.predictableTimer, attacks, vulnerabilities, resistances, enemy.spawnOnDeath, 
				enemy.description));
		}
		
		foreach (ConstructAlly ally in AllAllies) {
			List<allyMove> moves = new List<allyMove>();
			// ally.school is a thingProperty, so the school string is the property's display
			// string (for example "fire").
			string school = (string)thingProperties[ally.school];
			List<AllyUpgrade> upgrades = new List<AllyUpgrade>();
			// Each upgrade builds its own extra moves with the same conversion used for the ally's
			// base moves below.
			foreach (ConstructAllyUpgrade upgrade in ally.upgrades) {
				List<allyMove> extraMoves = new List<allyMove>();
				foreach (ConstructAllyMove move in upgrade.extraMoves) {
					moveProperties = new List<string>();
					foreach (moveProperty prop in move.moveProperties) {
						moveProperties.Add((string)this.moveProperties[prop]);
					}
					extraMoves.Add(new allyMove((string)moveTypes[move.type], move.flavorText, 
						move.failFlavorText, (int)(move.damageHitPoints * 6), move.powerFactor, 
						moveProperties, move.failChance));
				}
				// The upgrade's multipliers and requiredAuthority are passed through unchanged;
				// only the moves are converted.
				upgrades.Add(new AllyUpgrade(upgrade.name, upgrade.requiredAuthority, extraMoves,
					upgrade.healthMultiplier, upgrade.dmgTakenValue,
					upgrade.dmgDealtMultiplier, upgrade.attSpdMultiplier, 
					upgrade.pfMultiplier));
			}
			// Base moves: type through moveTypes, properties through this.moveProperties, damage ×
			// 6 truncated.
			foreach (ConstructAllyMove move in ally.allyMoves) {
				moveProperties = new List<string>();
				foreach (moveProperty prop in move.moveProperties) {
					moveProperties.Add((string)this.moveProperties[prop]);
				}
				moves.Add(new allyMove((string)moveTypes[move.type], move.flavorText, 
					move.failFlavorText, (int)(move.damageHitPoints * 6), move.powerFactor, 
					moveProperties, move.failChance));
			}
			// Health is scaled by 6 and passed for both health arguments, as with enemies.
			allies.Add(ally.tag, new Ally(ally.tag, ally.name, (string)natureTypes[ally.nature], upgrades, 
				(int)(ally.maxHealthHitPoints * 6), (int)(ally.maxHealthHitPoints * 6), ally.healthAuthorityFactor, ally.damageTaken, 
				ally.minimumRegeneration, ally.regeneration, school, ally.attackSpeed, ally.startingTimer, 
				ally.predictableTimer, moves, ally.spawnOnDeath, ally.description));
		}
		
		foreach (ConstructQuest quest in AllQuests) {
			// Writes the title string back onto the ConstructQuest as its handler; the same string
			// is the dictionary key and the Quest's first argument.
			quest.handler = (string)questIDs[quest.id];
			quests.Add((string)questIDs[quest.id], new Quest((string)questIDs[quest.id], 
				quest.finishedState, quest.name, quest.stateDescriptions));
		}
		
		foreach (NPCType npctype in AllNPCTypes) {
			// Adds the NPCType object itself; Add throws if two types share an id.
			npcTypes.Add(npctype.id, npctype);
		}
		
		foreach (ConstructWeaponFightMove move in AllWeaponFightMoves) {
			// Entries are appended, so the list holds one item per definition in inspector order.
			weaponFightMoves.Add(new WeaponFightMove((string)fStyles[move.style], move.fightMove));
		}
	}
	
	/// <summary>
	/// Scans the thing's property display strings for an exact match. Variants receive the base
	/// definition's property list, so "fine_sword" passes the same requirements as "sword". The
	/// dictionary indexer throws KeyNotFoundException for an unknown thing tag.
	/// </summary>
	public bool PassRequirement(string thing, string requirement) {
		foreach (string prop in things[thing].properties) {
			if (prop == requirement) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Uses object.Equals, so a string element matches by value and a null element matches a null
	/// obj. An empty array returns false.
	/// </summary>
	public bool Contains(Array a, string obj) {
		for (int i = 0; i < a.length; i ++) {
			if (object.Equals(a[i], obj)) return true;
		}
		return false;
	}

	/// <summary>
	/// String == compares by value, ordinally and case-sensitively; "Mage" does not match "mage".
	/// </summary>
	public bool ListContains(List<string> l, string obj) {
		for (int i = 0; i < l.Count; i ++) {
			if (l[i] == obj) return true;
		}
		return false;
	}
	
	/// <summary>
	/// Removes only the first element equal to obj under object.Equals. If none matches, i ends
	/// equal to length and the array is left unchanged.
	/// </summary>
	public void RemoveFromArray(Array a, object obj) {
		var i = 0;
		while (i < a.length) {
			if (object.Equals(a[i], obj)) break;
			i ++;
		}
		if (i < a.length) a.RemoveAt(i);
	}
	
	public virtual void Main() {
		
	}
}
