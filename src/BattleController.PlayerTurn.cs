/*
 * Resolves the player's chosen action in battle and then applies the player's own end-of-turn
 * recovery. The first element of the passed array names a database thing (weapon, spell or
 * inspiration). Its base damage is derived once, then each enemy hit in turn gets narration,
 * damage with randomness, vulnerability and resistance, ailments, kill rewards and effects unique
 * to that thing. Narration builds up in the shared `update` field and is written to the battle log
 * once after the enemy loop. Leeched, absorbed and regenerated health and regenerated willpower
 * then go into `selfUpdate`, which is logged separately. Many class fields (damageDealt,
 * lifeStolen, healthAbsorbed, bloodCost, currentTarget) carry values between these phases, so the
 * order of the steps matters.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityScript.Lang;
using System.Collections.Generic;

public partial class BattleController : MonoBehaviour
{
	/// <summary>
	/// `id` selects the single enemy to hit unless currentTarget is "all_enemies". An empty
	/// `currentlyUsing` skips the attack phase; the recovery phase still runs if `enemiesAlive` is
	/// true. Element 0 may be overwritten here, which changes the caller's array.
	/// </summary>
	public virtual void CalculatePlayerBattleTurn (string id, Array currentlyUsing)
	{
		// Rebuilt on every call from `enemies`, keeping only those with health above zero.
		livingEnemies = new List<Enemy>();
		foreach (Enemy enemy in enemies) {
			if (enemy.health > 0) {
				livingEnemies.Add(enemy);
			}
		}
		originallyUsed = string.Empty;
		// A new list is created each call, so repeated calls don't pile up duplicate miss lines.
		missFlavorTexts = new List<string>(); 
		missFlavorTexts.Add(" tries to attack you but falls short"); 
		missFlavorTexts.Add(" goes after you to no effect"); 
		missFlavorTexts.Add("'s attempt to hurt you comes to nothing"); 
		missFlavorTexts.Add(" struggles to hit you in vain"); 
		missFlavorTexts.Add("'s efforts to strike go astray"); 
		// Stun values are reset at the start of every player turn.
		maxPlayerStun = 0.66f;
		playerStunnedFor = 0;
		if (currentlyUsing.length > 0) {
			// Only inspirations aimed at one specific enemy are recorded as recent; targets of
			// none, the player or all enemies are skipped.
			if (database.things[currentlyUsing[0] as string].type == "inspiration" && currentTarget != "none" && currentTarget != "player" && currentTarget != "all_enemies") {
				dataCtrl.UpdateRecentInspirations(currentlyUsing[0] as string); 
			}
			// zealous_execution attacks with the equipped weapon. Its own key is kept in
			// originallyUsed for the damage floor and resistance change further down. Its first
			// using description becomes preExclamation, which is appended to the weapon's fight
			// move text.
			if ((currentlyUsing[0] as string) == "zealous_execution") {
				originallyUsed = "zealous_execution";
				preExclamation = database.things[currentlyUsing[0] as string].usingDescriptions[0];
				currentlyUsing[0] = dataCtrl.Player.equippedWeapon;
			}
			baseDamage = 0;
			// Under symbiotic_overgrowth, weapon damage is scaled by (1 + overgrowth powerFactor +
			// "all_float" protection) and rounded. For example, damage 10 with factor 0.2 and
			// protection 0.1 gives round(10 × 1.3) = 13. Non-weapons keep their listed damage.
			if (dataCtrl.currentState == "symbiotic_overgrowth") {
				if (database.things[currentlyUsing[0] as string].type == "weapon") {
					Debug.Log("base damage before applying symbiotic_overgrowth = " + database.things[currentlyUsing[0] as string].damage + " and current (1 + dataCtrl.GetProtection(all_float) = " + (1 + database.things["symbiotic_overgrowth"].powerFactor + dataCtrl.GetProtection("all_float")));
					baseDamage = Mathf.RoundToInt(database.things[currentlyUsing[0] as string].damage * (1 + database.things["symbiotic_overgrowth"].powerFactor + dataCtrl.GetProtection("all_float")));
				} else {
					baseDamage = database.things[currentlyUsing[0] as string].damage;
				}
			} else {
				baseDamage = database.things[currentlyUsing[0] as string].damage;	
			}
			// zealous_execution sets a floor under the weapon's damage. A weapon of 8 with a
			// zealous damage of 12 gives 12; a weapon of 15 stays 15.
			if (originallyUsed == "zealous_execution") baseDamage = baseDamage >= database.things[originallyUsed].damage ? baseDamage : database.things[originallyUsed].damage; 
			// Inspirations later roll their damage within the amplification range instead of the
			// default 0.66–1.34 spread.
			amplify = database.things[currentlyUsing[0] as string].type == "inspiration" ? true : false;
			// Per-action accumulators are cleared here so nothing left from the previous action
			// leaks into this one.
			damageDealt = 0;
			dodgeChance = 0;
			enemyAccuracy = 0;
			damageReceived = 0;
			damageMitigated = 0;
			vulnerable = false;
			vulnerabilityName = string.Empty;
			resistanceName = string.Empty;
			enemy = null;
			lifesteal = false;
			lifeStolen = 0;
			healthRegenerated = 0;
			healthAbsorbed = 0;
			bloodCost = 0;
			// Things whose first property is "blood" cost a share of max health. For example,
			// maxHealth 100 × powerFactor 0.1 gives bloodCost 10. This value is reused later by
			// lurid_salvation.
			if (database.things[currentlyUsing[0] as string].properties[0] == "blood") {
				bloodCost = (int) (bloodCost + dataCtrl.Player.maxHealth * database.things[currentlyUsing[0] as string].powerFactor);
			}
				if ((currentlyUsing[0] as string) == "emerald_dragon_bond") dataCtrl.calledDragon = true; 
			// mist_cloak adds 10 to the dodge chance that was just reset to 0.
			if (Contains(dataCtrl.Inspirations, "mist_cloak")) dodgeChance += 10;
			// Counted before any damage is dealt. The count is used at the end of each enemy's
			// pass to separate narration blocks when several enemies are hit together.
			var livingEnemyCount = 0;
			foreach (Enemy enemyCounter in enemies) {
				if (enemyCounter.health < 1) {
					continue;
				} else livingEnemyCount += 1;
			}
			string randomNature = string.Empty;
			// The integer Random.Range excludes its upper bound, so 0–2 maps to physical,
			// elemental or magical. The nature is rolled once per action and shared by every enemy
			// hit.
			if ((currentlyUsing[0] as string) ==  "deranged_dart" || (currentlyUsing[0] as string) ==  "phantom_whips") {
				int randomIndex =  Random.Range(0, 3);
				if (randomIndex == 0) randomNature = "physical"; else if (randomIndex == 1) randomNature = "elemental"; else if (randomIndex == 2) randomNature = "magical";
			}
			// Visits the enemy whose id matches, or every enemy when all are targeted; enemies
			// below 1 health are skipped.
			foreach (Enemy enemyForAilment in enemies) {
				if (enemyForAilment.id == id || currentTarget == "all_enemies") {
					if (enemyForAilment.health < 1) {
						continue;
					} 
					// Vulnerability-inflicting properties are applied before this hit's own
					// vulnerability check.
					if (ListContains(database.things[currentlyUsing[0] as string].properties, "physical vulnerability")) {
						TryAddingVulnerability("physical", enemyForAilment);
					} 
					if (ListContains(database.things[currentlyUsing[0] as string].properties, "elemental vulnerability")) {
						TryAddingVulnerability("elemental", enemyForAilment);
					} 
					if (ListContains(database.things[currentlyUsing[0] as string].properties, "magical vulnerability")) {
						TryAddingVulnerability("magical", enemyForAilment);
					} 
					// Cleared per enemy so one enemy's resistance or vulnerability doesn't carry
					// over to the next.
					resistanceName = string.Empty;
					vulnerable = false;
					// fight move = (just to not forget) string of what will appear in the turn commentary about the fight style move YOU started performing
					string fightMove = string.Empty;
					// restricted weapon move = temporary holder of the pool of moves for used weapon

					if (database.things[currentlyUsing[0] as string].type == "weapon") {
						// The pool holds every fight move whose style appears among the weapon's
						// fightStyles. The weapon needs at least one match, otherwise indexing the
						// empty list throws.
						List<string> restrictedWeaponMoves = new List<string>();
						foreach (WeaponFightMove wMove in database.weaponFightMoves) {
							if (ListContains(database.things[currentlyUsing[0] as string].fightStyles, wMove.style)) {
								restrictedWeaponMoves.Add(wMove.fightMove);
							}
						}
						// The text is built as move, then the optional zealous preExclamation,
						// then "!". The "the target" and "the weapon" phrases are replaced by the
						// enemy and weapon names.
						fightMove = restrictedWeaponMoves[Random.Range(0, restrictedWeaponMoves.Count)] + (preExclamation == string.Empty ? string.Empty : " " + preExclamation) + "!\n\n"; 
						fightMove = fightMove.Replace("the target", enemyForAilment.name);
						fightMove = fightMove.Replace("the weapon", database.things[currentlyUsing[0] as string].name);
					} else {
						// COMMENTARY FOR ALL ENEMIES WHEN YOU USE SPELLS
						if (currentTarget == "all_enemies" && update == string.Empty) {
							// The enclosing check on an empty `update` means an all-enemies spell
							// is narrated only once, on the first living enemy visited; "%ae"
							// stands for the whole group.
							if (database.things[currentlyUsing[0] as string].usingDescriptions.Count > 0) {
								fightMove = database.things[currentlyUsing[0] as string].usingDescriptions[Random.Range(0, database.things[currentlyUsing[0] as string].usingDescriptions.Count)] + "!\n\n";
								fightMove = fightMove.Replace("%ae", "all the enemies");
							}
							// Inhibition marks the battlefield and reports its calculation as a
							// percentage. For example, 0.25 prints as "25%".
							if ((currentlyUsing[0] as string) == "inhibition") {
								battlefieldState = "inhibition";
								fightMove += "The battlefield is now cursed with Inhibition, which slows down the turns of all enemies by " + (dataCtrl.GetCalculation(database.things["inhibition"]) * 100).ToString("F0") + "%.\n\n";
							}
						}
						// YOUR COMMENTARY ON EACH ENEMY BEING HIT WITH SPECIFICALLY SELECTED SPELLS
						if (currentTarget != "all_enemies") {
							// Single-target spells pick a random using description and fill "%e",
							// "the target" and "the weapon". A thing with no descriptions leaves
							// fightMove empty.
							if (database.things[currentlyUsing[0] as string].usingDescriptions.Count > 0) {
								fightMove = database.things[currentlyUsing[0] as string].usingDescriptions[Random.Range(0, database.things[currentlyUsing[0] as string].usingDescriptions.Count)] + "!\n\n";
								fightMove = fightMove.Replace("%e", enemyForAilment.name);
								fightMove = fightMove.Replace("the target", enemyForAilment.name);
								fightMove = fightMove.Replace("the weapon", database.things[currentlyUsing[0] as string].name);
							}
						}
					}
					if ((currentlyUsing[0] as string) ==  "deranged_dart" || (currentlyUsing[0] as string) ==  "phantom_whips") {
						// "%arndNtr" takes the nature with its article ("an elemental", "a
						// physical"); "%rndNtr" takes the bare nature.
						fightMove = fightMove.Replace("%arndNtr", randomNature == "elemental" ? "an " + randomNature : "a " + randomNature);
						fightMove = fightMove.Replace("%rndNtr", randomNature);
					}
					// These are plain substring replacements, so words that contain them change
					// too; for example, "lifeless" becomes "projectionless".
					if (enemyForAilment.nature == "immaterial") {
						fightMove = fightMove.Replace("body", "form");
						fightMove = fightMove.Replace("flesh", "essence");
						fightMove = fightMove.Replace("bleed", "leak");
						fightMove = fightMove.Replace("blood", "ectoplasm");
						fightMove = fightMove.Replace("life", "projection");
						fightMove = fightMove.Replace("bone", "fiber");
					}
						// The move narration is added before damage so that it reads ahead of the
						// damage line.
						update += fightMove;
					// calculation of PLAYER'S damage
					damageDealt = baseDamage;
					// Blood things deal the smaller of 75% of their health cost and their listed
					// damage. For example, 100 × 0.1 × 0.75 = 7.5 against damage 12 gives 7 after
					// the int cast.
					if (database.things[currentlyUsing[0] as string].properties[0] == "blood") {
						damageDealt = (int) (dataCtrl.Player.maxHealth * database.things[currentlyUsing[0] as string].powerFactor * 0.75f <= database.things[currentlyUsing[0] as string].damage ? dataCtrl.Player.maxHealth * database.things[currentlyUsing[0] as string].powerFactor * 0.75f : database.things[currentlyUsing[0] as string].damage);
					}
					// enlightened_punishment replaces baseDamage with the value from
					// GetInspirationDamage.
					if ((currentlyUsing[0] as string) == "enlightened_punishment") damageDealt = dataCtrl.GetInspirationDamage(database.things["enlightened_punishment"], "normal");
					// emerald_dragon_bond deals the smaller of a share of the enemy's max health
					// and its listed damage. For example, 200 × 0.1 = 20 against 30 gives 20.
					if ((currentlyUsing[0] as string) == "emerald_dragon_bond") {
						damageDealt = (int) (enemyForAilment.maxHealth * database.things[currentlyUsing[0] as string].powerFactor <= database.things[currentlyUsing[0] as string].damage ? enemyForAilment.maxHealth * database.things[currentlyUsing[0] as string].powerFactor : database.things[currentlyUsing[0] as string].damage);
					}
					// explosive_concoction adds a share of the enemy's max health to its flat
					// damage. For example, 10 + 200 × 0.05 = 20.
					if ((currentlyUsing[0] as string) == "explosive_concoction") {
						damageDealt = database.things[currentlyUsing[0] as string].damage;
						damageDealt = (int) (damageDealt + enemyForAilment.maxHealth * database.things[currentlyUsing[0] as string].powerFactor);
					}
					// phantomWhips

					if ((currentlyUsing[0] as string) == "phantom_whips") {
						// With 3 chances in 4 (a roll of 1–3 out of 0–3), and only if the enemy
						// has attacks, the phantom copies one of them. It deals the larger of that
						// attack's damage and the whip's damage. "whipDmg" stays as a placeholder
						// until the final damage is known.
						resistanceName = CheckEnemyResistance(randomNature, enemyForAilment); 
						attackMove whipAttack = null;
						var whipDamage = 0;
						string forIndividualWhip = string.Empty;
						if (Random.Range(0, 4) != 0 && enemyForAilment.attacks.Count > 0) {
							whipAttack = enemyForAilment.attacks[Random.Range(0, enemyForAilment.attacks.Count)];
							whipDamage = whipAttack.damage > database.things[currentlyUsing[0] as string].damage ? whipAttack.damage : database.things[currentlyUsing[0] as string].damage;
							forIndividualWhip = string.Empty + database.enemies[enemyForAilment.tag].name + "'s Phantom appears.\nIt " + whipAttack.flavorText + ", dealing whipDmg damage!\n";
							// "your" is replaced before "you"; in the other order "your" would
							// turn into "its originalr".
							forIndividualWhip = forIndividualWhip.Replace("your", "its original's");
							forIndividualWhip = forIndividualWhip.Replace("you", "its original");
						}
						// Covers both a failed roll and a copied attack worth less than 1: the
						// phantom falls back to a plain lash for the whip's own damage.
						if (whipDamage < 1) {
							whipDamage = database.things[currentlyUsing[0] as string].damage;
							forIndividualWhip = string.Empty + database.enemies[enemyForAilment.tag].name + "'s Phantom appears.\nIt shapeforms into a whip and lashes out on its original, dealing whipDmg damage!\n";
						}
						forIndividualWhip += (resistanceName == string.Empty ? string.Empty : "The target resists " + resistanceName + ", thus taking less damage.\n");
						update += forIndividualWhip;
						// This overrides every damage value set above for this enemy.
						damageDealt = whipDamage;
					}
					// The first match wins. A rolled random nature is checked first. Otherwise
					// "physical" matches a physical school or any blood property, "elemental"
					// matches fire, water, earth or air, and "magical" matches life, death,
					// spirit, energy or order. Any other vulnerability must equal the school tag
					// of the first property.
					foreach (string enemyVulnerability in enemyForAilment.vulnerabilities) {
						if (randomNature != string.Empty && randomNature == enemyVulnerability) {
							vulnerable = true;
							vulnerabilityName = randomNature; 
							break;
						}
						// if you hit an enemy vulnerable to your attack type by IMMEDIATELY using a weapon or a spell
						if (enemyVulnerability == "physical") {
							if ("physical" == database.schools[database.things[currentlyUsing[0] as string].properties[0]].tag || ListContains(database.things[currentlyUsing[0] as string].properties, "blood")) {
								vulnerable = true;
								vulnerabilityName = enemyVulnerability;
							} else continue; 
						} else if (enemyVulnerability == "elemental") {
							if (ListContains(database.things[currentlyUsing[0] as string].properties, "fire") || ListContains(database.things[currentlyUsing[0] as string].properties, "water") || ListContains(database.things[currentlyUsing[0] as string].properties, "earth") || ListContains(database.things[currentlyUsing[0] as string].properties, "air")) {
								vulnerable = true;
								vulnerabilityName = enemyVulnerability;
							} else continue; 
						} else if (enemyVulnerability == "magical") {
							if (ListContains(database.things[currentlyUsing[0] as string].properties, "life") || ListContains(database.things[currentlyUsing[0] as string].properties, "death") || ListContains(database.things[currentlyUsing[0] as string].properties, "spirit") || ListContains(database.things[currentlyUsing[0] as string].properties, "energy") || ListContains(database.things[currentlyUsing[0] as string].properties, "order")) {
								vulnerable = true;
								vulnerabilityName = enemyVulnerability;
							} else continue; 
						} else if (enemyVulnerability == database.schools[database.things[currentlyUsing[0] as string].properties[0]].tag) {
							vulnerable = true;
							vulnerabilityName = enemyVulnerability; 
						}
						if (vulnerable) {
							break;
						}
					}
					// Resistance uses the rolled nature when there is one; otherwise it uses the
					// thing's first property.
					if (randomNature != string.Empty) {
						resistanceName = CheckEnemyResistance(randomNature, enemyForAilment);
					} else resistanceName = CheckEnemyResistance(database.things[currentlyUsing[0] as string].properties[0], enemyForAilment);
					// Float Random.Range includes both bounds. For example, 10 damage rolled at
					// 1.2 gives 12, and the int cast truncates any fraction.
					if (amplify) {
						Debug.Log("damageDealt before amplification = " + damageDealt);
						damageDealt = (int) (damageDealt * Random.Range(dataCtrl.GetAmplification("min"), dataCtrl.GetAmplification("max")));
						Debug.Log("damageDealt after amplification = " + damageDealt);
					} else damageDealt = (int) (damageDealt * Random.Range(0.66f, 1.34f));
					// Resistance multiplies the already randomized damage. zealous_execution uses
					// a resistance value altered by its powerFactor instead of the standard one.
					if (resistanceName != string.Empty) {
						if (originallyUsed == "zealous_execution") {
							Debug.Log("damage with standard enemy resistance value = " + (damageDealt * dataCtrl.GetEnemyResistance(resistanceName, enemyForAilment)));
							Debug.Log("zealous execution reduced enemy resistance, thus damage = " + (damageDealt * dataCtrl.ChangedEnemyResistance(database.things[originallyUsed].powerFactor, resistanceName, enemyForAilment)));
							damageDealt = (int) (damageDealt * dataCtrl.ChangedEnemyResistance(database.things[originallyUsed].powerFactor, resistanceName, enemyForAilment));
						} else damageDealt = (int) (damageDealt * dataCtrl.GetEnemyResistance(resistanceName, enemyForAilment));
						Debug.Log("damageDealt after resistance is applied = " + damageDealt);
					}
					// Once set, lifesteal stays true for the remaining enemies of this action,
					// because it is only reset before the loop.
					if (ListContains(database.things[currentlyUsing[0] as string].properties, "lifesteal")) lifesteal = true; 
					if (lifesteal == true) {
						// Half the damage is leeched, capped by the enemy's health before this hit
						// is subtracted. For example, 30 damage against 10 health leeches 10, and
						// 8 damage against 50 health leeches 4.
						lifeStolen = (int) (lifeStolen + (enemyForAilment.health < damageDealt * 0.5f ? enemyForAilment.health : damageDealt * 0.5f));
					}
					// The fists bonus of 1 comes after randomness, resistance and lifesteal, so
					// none of them affect it.
					if ((currentlyUsing[0] as string) == "fists") damageDealt = damageDealt + 1; 
					var thisEnemyAilment = string.Empty;
					if (Contains(dataCtrl.Inspirations, "righteous_flames")) {
						if (database.things[currentlyUsing[0] as string].properties[0] == "fire") {
							Debug.Log("damageDealt * righteous_flames.powerFactor = " + damageDealt * database.things["righteous_flames"].powerFactor);
							// For fire attacks, pending burn damage is raised to damage ×
							// powerFactor if that is larger. If the product is below 1, the
							// burning duration entry is used instead. For example, 20 × 0.25 = 5
							// replaces an existing 3.
							enemyForAilment.overdueBurningDamage = enemyForAilment.overdueBurningDamage <= damageDealt * database.things["righteous_flames"].powerFactor ? damageDealt * database.things["righteous_flames"].powerFactor < 1 ? ailmentDurations["burning"] : damageDealt * database.things["righteous_flames"].powerFactor : enemyForAilment.overdueBurningDamage; 
						}
					}
					// Fills the phantom whip placeholder now that the final damage is known.
					update = update.Replace("whipDmg", damageDealt.ToString());
					// Health never drops below zero.
					enemyForAilment.health = enemyForAilment.health - damageDealt > 0 ? enemyForAilment.health - damageDealt : 0;
					// Thresholds scale with max health. With 100 max health, a hit of 66 or more
					// always sets a major ailment, even over an existing one. A hit of 33 to 65
					// sets a minor ailment only if none is present, or a fatal minor one if the
					// enemy died.
					if (damageDealt >= enemyForAilment.maxHealth * 0.66f) {
						if (enemyForAilment.health > 0) thisEnemyAilment = GetAilment("major"); else thisEnemyAilment = GetAilment("major fatal");
						enemyForAilment.ailment = thisEnemyAilment;
					} else if (damageDealt >= enemyForAilment.maxHealth * 0.33f) {
						if (enemyForAilment.health > 0 && enemyForAilment.ailment == string.Empty) thisEnemyAilment = GetAilment("minor"); else if (enemyForAilment.health < 1) thisEnemyAilment = GetAilment("minor fatal");
						if (thisEnemyAilment != string.Empty) enemyForAilment.ailment = thisEnemyAilment;
					}
					// On a kill, a single-target selection is cleared so that the next action
					// needs a new target. The defeated tag is recorded only once, and experience
					// and gold accumulate for the end of battle.
					if (enemyForAilment.health <= 0) {
						if (currentTarget != "all_enemies") {
							currentTarget = "none"; 
							currentTargetType = "none";
						}
						if (!Contains(dataCtrl.DefeatedEnemies, enemyForAilment.tag)) dataCtrl.DefeatedEnemies.Push(enemyForAilment.tag);
						// Weapons and inspirations report only the damage, phantom whips add
						// nothing because their text already holds the amount, and other things
						// name themselves. Resistance and ailment lines follow.
						update = update + "You've killed " + enemyForAilment.name + (database.things[currentlyUsing[0] as string].type == "weapon" || database.things[currentlyUsing[0] as string].type == "inspiration" ? " by dealing " + damageDealt + " damage!" : (currentlyUsing[0] as string) == "phantom_whips" ? "!" : " by using " + database.things[currentlyUsing[0] as string].name + " and dealing " + damageDealt + " damage!") + (resistanceName == string.Empty ? string.Empty : "\nThe target resists " + resistanceName + ", thus taking less damage.") + (resistanceName != string.Empty && thisEnemyAilment != string.Empty ? "\nDespite that, " + enemyForAilment.name + " has been " + thisEnemyAilment + "!" : thisEnemyAilment != string.Empty ? "\n" + dataCtrl.UppercaseFirst(enemyForAilment.name) + " has been " + thisEnemyAilment + "!" : string.Empty);
						calculatedExperience = calculatedExperience + GetExperienceReward(enemyForAilment); 
						calculatedGoldPrize = calculatedGoldPrize + GetGoldReward(enemyForAilment);
						if (Contains(dataCtrl.Inspirations, "lurid_salvation")) {
							if (database.things[currentlyUsing[0] as string].properties[0] == "blood") {
								update = update + "\nYou absorb and devour the vital fluids from the battlefield.";
								// lurid_salvation refunds the blood cost plus a share of max
								// health. The amount is capped and applied in the recovery phase
								// below.
								healthAbsorbed = (int) (healthAbsorbed + (bloodCost + dataCtrl.Player.maxHealth * database.things["lurid_salvation"].powerFactor)); 
							}
						}
					} else {
						// Things with listed damage below 1 write no damage line. Phantom whips
						// are also skipped because they narrated their own hit.
						if (database.things[currentlyUsing[0] as string].damage >= 1 && (currentlyUsing[0] as string) != "phantom_whips") update += "You've dealt " + (damageDealt >= 1 ? damageDealt.ToString() : "no") + " damage to " + enemyForAilment.name + (database.things[currentlyUsing[0] as string].type == "weapon" || database.things[currentlyUsing[0] as string].type == "inspiration" ? "." : " using " + database.things[currentlyUsing[0] as string].name + ".") + (resistanceName == string.Empty ? string.Empty : "\nThe target resists " + resistanceName + ", thus taking less damage.") + (resistanceName != string.Empty && thisEnemyAilment != string.Empty ? "\nDespite that, " + enemyForAilment.name + " has been " + thisEnemyAilment + "!" : thisEnemyAilment != string.Empty ? "\n" + dataCtrl.UppercaseFirst(enemyForAilment.name) + " has been " + thisEnemyAilment + "!" : string.Empty);
						update = update.Trim();
						update = update + "\n";
						if (Contains(dataCtrl.Inspirations, "relentless_gust")) {
							if (database.things[currentlyUsing[0] as string].properties[0] == "air") {
								Debug.Log("applying AIR's debuff!");
								// A lower timer means a later enemy move. For example, attackSpeed
								// 2 × calculation 0.5 sets the timer back by 1 and prints "1.00
								// turn"; the plural depends only on the calculation being 2 or
								// more.
								enemyForAilment.timer = enemyForAilment.timer - enemyForAilment.attackSpeed * dataCtrl.GetCalculation(database.things["relentless_gust"]);
								update += "\n" + dataCtrl.UppercaseFirst(enemyForAilment.name) + "'s next move has been slowed down by " + (enemyForAilment.attackSpeed * dataCtrl.GetCalculation(database.things["relentless_gust"])).ToString("F2") + " turn" + (dataCtrl.GetCalculation(database.things["relentless_gust"]) < 2 ? "" : "s") + ".";
							}
						}
						if (Contains(dataCtrl.Inspirations, "second_wind")) {
							if (database.things[currentlyUsing[0] as string].properties[0] == "air") {
								// When the roll is at or below powerFactor, the amplified
								// willpower cost of the thing is given back.
								var swChance = Random.Range(0.0f, 1f);
								Debug.Log("swChance = " + swChance);
								if (swChance <= database.things["second_wind"].powerFactor) {
									var willpowerRestore = dataCtrl.GetAmplifiedWillpowerCost((string) currentlyUsing[0]);
									update += "\nThe flow of your magic has been turned around and you skillfully absorb it, recovering " + willpowerRestore + " Willpower point" + (willpowerRestore != 1 ? "s." : ".");
									dataCtrl.Player.ChangeWillpower(willpowerRestore);
								}
							}
						}
						if (database.things[currentlyUsing[0] as string].tag == "glacial_arrest") {
							Debug.Log("applying GLACIAL ARREST's new UNIQUE debuff!");
							// glacial_arrest sets the timer back by attackSpeed × calculation, but
							// the message reports only the calculation as turns.
							enemyForAilment.timer = enemyForAilment.timer - enemyForAilment.attackSpeed * dataCtrl.GetCalculation(database.things[currentlyUsing[0] as string]);
							update += "\n" + dataCtrl.UppercaseFirst(enemyForAilment.name) + " has been frozen for " + dataCtrl.GetCalculation(database.things["glacial_arrest"]).ToString("F2") + " turn" + (dataCtrl.GetCalculation(database.things["glacial_arrest"]) < 2 ? "" : "s") + ".";
						} 
						if (database.things[currentlyUsing[0] as string].tag == "jinx") {
							Debug.Log("applying JINX's new UNIQUE debuff!");
							// A roll of 0 out of 0–4 (one chance in five) heals the enemy;
							// otherwise one of eleven transformations is rolled. Each
							// transformation renames the enemy, which changes how it is named in
							// later narration.
							int jinxRoll = Random.Range(0, 5);
							if (jinxRoll == 0) {
								var jinxedHealthBefore = enemyForAilment.health;
								// The heal is maxHealth × calculation, capped at maxHealth.
								enemyForAilment.health = (int) (enemyForAilment.health + enemyForAilment.maxHealth * dataCtrl.GetCalculation(database.things[currentlyUsing[0] as string]) <= enemyForAilment.maxHealth ? enemyForAilment.health + enemyForAilment.maxHealth * dataCtrl.GetCalculation(database.things[currentlyUsing[0] as string]) : enemyForAilment.maxHealth);
								// Reused to hold the amount actually healed, which can be 0 at
								// full health.
								jinxedHealthBefore = enemyForAilment.health - jinxedHealthBefore;
								update += "\n" + dataCtrl.UppercaseFirst(enemyForAilment.name) + " receives a powerful healing effect.";
								update += "\n" + (jinxedHealthBefore != 0 ? jinxedHealthBefore.ToString() : "No") + " health point" + (jinxedHealthBefore != 1 ? "s have" : " has") + " been restored to " + enemyForAilment.name + ".";
							} else {
								int transformation = Random.Range(0, 11);
								if (transformation == 0) {
									enemyForAilment.timer = enemyForAilment.timer - enemyForAilment.attackSpeed * database.things[currentlyUsing[0] as string].powerFactor * Random.Range(dataCtrl.GetAmplification("min"), dataCtrl.GetAmplification("max"));
									update += "\n" + dataCtrl.UppercaseFirst(enemyForAilment.name) + " has been turned into a Chicken.";
									enemyForAilment.name = "Chicken";
								} else if (transformation == 1) {
									enemyForAilment.timer = enemyForAilment.timer - enemyForAilment.attackSpeed * database.things[currentlyUsing[0] as string].powerFactor * Random.Range(dataCtrl.GetAmplification("min"), dataCtrl.GetAmplification("max"));
									update += "\n" + dataCtrl.UppercaseFirst(enemyForAilment.name) + " has been turned into a Sheep.";
									enemyForAilment.name = "Sheep";
								} else if (transformation == 2) {
									enemyForAilment.timer = enemyForAilment.timer - enemyForAilment.attackSpeed * database.things[currentlyUsing[0] as string].powerFactor * Random.Range(dataCtrl.GetAmplification("min"), dataCtrl.GetAmplification("max"));
									update = update + "\n" + dataCtrl.UppercaseFirst(enemyForAilment.name) + " has been turned into a Frog.";
									enemyForAilment.name = "Frog";
								} else if (transformation == 3) {
									enemyForAilment.timer = enemyForAilment.timer - enemyForAilment.attackSpeed * database.things[currentlyUsing[0] as string].powerFactor * Random.Range(dataCtrl.GetAmplification("min"), dataCtrl.GetAmplification("max"));
									update = update + "\n" + dataCtrl.UppercaseFirst(enemyForAilment.name) + " has been turned into a Broom.";
									enemyForAilment.name = "Broom";
								} else if (transformation == 4) {
									// Doombringer is the only outcome that raises the timer. It
									// adds one attackSpeed (1 if attackSpeed is 0 or below), plus
									// 10%, 15% or 30% more on high, higher or extreme difficulty,
									// and a further 15% in new game plus.
									enemyForAilment.timer = enemyForAilment.timer + (enemyForAilment.attackSpeed <= 0 ? 1.0f : enemyForAilment.attackSpeed);
									if (dataCtrl.gameDifficulty == "high") enemyForAilment.timer = enemyForAilment.timer + (enemyForAilment.attackSpeed <= 0 ? 0.1f : enemyForAilment.attackSpeed * 0.1f);
									if (dataCtrl.gameDifficulty == "higher") enemyForAilment.timer = enemyForAilment.timer + (enemyForAilment.attackSpeed <= 0 ? 0.15f : enemyForAilment.attackSpeed * 0.15f);
									if (dataCtrl.gameDifficulty == "extreme") enemyForAilment.timer = enemyForAilment.timer + (enemyForAilment.attackSpeed <= 0 ? 0.3f : enemyForAilment.attackSpeed * 0.3f);
									if (dataCtrl.newGamePlus) enemyForAilment.timer = enemyForAilment.timer + (enemyForAilment.attackSpeed <= 0 ? 0.15f : enemyForAilment.attackSpeed * 0.15f);
									update += "\n" + dataCtrl.UppercaseFirst(enemyForAilment.name) + " for a split of a second has turned into the most nightmarish thing you have ever seen.";
									enemyForAilment.name = "Doombringer";
								} else if (transformation == 5) {
									enemyForAilment.timer = enemyForAilment.timer - enemyForAilment.attackSpeed * database.things[currentlyUsing[0] as string].powerFactor * Random.Range(dataCtrl.GetAmplification("min"), dataCtrl.GetAmplification("max"));
									update = update + "\n" + dataCtrl.UppercaseFirst(enemyForAilment.name) + " has been turned into a Cauldron.";
									enemyForAilment.name = "Cauldron";
								} else if (transformation == 6) {
									enemyForAilment.timer = enemyForAilment.timer - enemyForAilment.attackSpeed * database.things[currentlyUsing[0] as string].powerFactor * Random.Range(dataCtrl.GetAmplification("min"), dataCtrl.GetAmplification("max"));
									update = update + "\n" + dataCtrl.UppercaseFirst(enemyForAilment.name) + " has been turned into a Shoe.";
									enemyForAilment.name = "Shoe";
								} else if (transformation == 7) {
									enemyForAilment.timer = enemyForAilment.timer - enemyForAilment.attackSpeed * database.things[currentlyUsing[0] as string].powerFactor * Random.Range(dataCtrl.GetAmplification("min"), dataCtrl.GetAmplification("max"));
									update += "\n" + dataCtrl.UppercaseFirst(enemyForAilment.name) + " has been turned into a bottle of Crazy Charlatan.";
									enemyForAilment.name = "Crazy Charlatan";
								} else if (transformation == 8) {
									enemyForAilment.timer = enemyForAilment.timer - enemyForAilment.attackSpeed * database.things[currentlyUsing[0] as string].powerFactor * Random.Range(dataCtrl.GetAmplification("min"), dataCtrl.GetAmplification("max"));
									update = update + "\n" + dataCtrl.UppercaseFirst(enemyForAilment.name) + " has been turned into a Bee.";
									enemyForAilment.name = "Bee";
								} else if (transformation == 9) {
									enemyForAilment.timer = enemyForAilment.timer - enemyForAilment.attackSpeed * database.things[currentlyUsing[0] as string].powerFactor * Random.Range(dataCtrl.GetAmplification("min"), dataCtrl.GetAmplification("max"));
									update = update + "\n" + dataCtrl.UppercaseFirst(enemyForAilment.name) + " has been turned into a Pig.";
									enemyForAilment.name = "Pig";
								} else if (transformation == 10) {
									// Costs a quarter of max willpower, truncated. For example,
									// max 10 costs 2. In return, the slowdown below is three times
									// the usual.
									var jinxWillpowerCost = (int) (dataCtrl.Player.maxWillpower * 0.25f);
									dataCtrl.Player.ChangeWillpower(-jinxWillpowerCost);
									enemyForAilment.timer = enemyForAilment.timer - enemyForAilment.attackSpeed * database.things[currentlyUsing[0] as string].powerFactor * Random.Range(dataCtrl.GetAmplification("min"), dataCtrl.GetAmplification("max")) * 3;
									update = update + "\n" + dataCtrl.UppercaseFirst(enemyForAilment.name) + " has been turned into your deceased Mother.";
									update = update + "\nAll of a sudden, you feel a little bit down and discouraged.";
									// Reads willpower after the loss, so a player driven below 1
									// is told that all willpower was lost.
									update = update + "\nYou lose " + (dataCtrl.Player.willpower < 1 ? "all your Willpower points." : jinxWillpowerCost + " Willpower points.");
									enemyForAilment.name = "your Mother";
								}
							}
						}
						// The new health of each side is the other side's health percentage,
						// capped at the calculation value, and then capped at its own max. For
						// example, an enemy at 30/100 with calculation 0.5 sets the player to
						// maxHealth × 0.3. A player at 80/100 is over the cap, so the enemy goes
						// to 100 × 0.5 = 50. This runs only when the hit did not kill.
						if (database.things[currentlyUsing[0] as string].tag == "fate_quake") {
							var playerHealthBefore = dataCtrl.Player.health;
							var newPlayerHealth = 0;
							var enemyHealthBefore = enemyForAilment.health;
							var newEnemyHealth = 0;
							float fqMaxEnemyHealth = GetEnemyMaxHealth(enemyForAilment);
							Debug.Log("fqMaxEnemyHealth = " + fqMaxEnemyHealth);
							var enemyFqPerc = (float) enemyForAilment.health / GetEnemyMaxHealth(enemyForAilment);
							newPlayerHealth = (int) (enemyFqPerc >= dataCtrl.GetCalculation(database.things[currentlyUsing[0] as string]) ? dataCtrl.Player.maxHealth * dataCtrl.GetCalculation(database.things[currentlyUsing[0] as string]) : dataCtrl.Player.maxHealth * ((float) enemyForAilment.health / GetEnemyMaxHealth(enemyForAilment)));
							var playerFqPerc = (float) dataCtrl.Player.health / dataCtrl.Player.maxHealth;
							newEnemyHealth = (int) (playerFqPerc >= dataCtrl.GetCalculation(database.things[currentlyUsing[0] as string]) ? GetEnemyMaxHealth(enemyForAilment) * dataCtrl.GetCalculation(database.things[currentlyUsing[0] as string]) : GetEnemyMaxHealth(enemyForAilment) * ((float) dataCtrl.Player.health / dataCtrl.Player.maxHealth));
							newPlayerHealth = newPlayerHealth <= dataCtrl.Player.maxHealth ? newPlayerHealth : dataCtrl.Player.maxHealth;
							newEnemyHealth = newEnemyHealth <= GetEnemyMaxHealth(enemyForAilment) ? newEnemyHealth : GetEnemyMaxHealth(enemyForAilment);
							dataCtrl.Player.health = newPlayerHealth;
							enemyForAilment.health = newEnemyHealth;
							Debug.Log("applying FATE QUAKE's new UNIQUE effect!");
							update = update + "\nYou use your willpower to swap " + enemyForAilment.name + "'s health percentage with yours.";
							if (playerHealthBefore == newPlayerHealth) update = update + "\nYour health doesn't change."; else update = update + "\nYour health goes from " + playerHealthBefore + " to " + newPlayerHealth + " health points.";
							if (enemyHealthBefore == newEnemyHealth) update = update + "\n" + dataCtrl.UppercaseFirst(enemyForAilment.name) + "'s health doesn't change."; else update = update + "\n" + dataCtrl.UppercaseFirst(enemyForAilment.name) + "'s health goes from " + enemyHealthBefore + " to " + newEnemyHealth + " health points.";
						}
						// After all slowdowns, the timer is kept from going below -2.
						if (!(enemyForAilment.timer >= -2)) {
							enemyForAilment.timer = -2f;
						}
					}
					// When several enemies are hit together, a blank line separates each enemy's
					// narration block.
					if (livingEnemyCount > 1 && currentTarget == "all_enemies") update = update + (update != string.Empty ? "\n\n" : string.Empty);
				}
			}
			if (update != string.Empty) {
				Debug.Log("update 1!");
				// The narration goes out in a single entry, tagged with the thing's first
				// property, and `update` is then emptied for the next call.
				UpdateBattleLog(update.Trim(), currentlyUsing.length > 0 ? database.things[currentlyUsing[0] as string].properties[0] : string.Empty); update = string.Empty;
			}
		}
		// Recovery runs after any action, or on an empty turn while enemies are still alive.
		if (currentlyUsing.length > 0 || enemiesAlive == true) {
			if (lifeStolen > 0) {
				if (lifeStolen == 1) selfUpdate += "You've leeched " + lifeStolen + " health point.\n"; else selfUpdate += "You've leeched " + lifeStolen + " health points.\n";
				dataCtrl.Player.ChangeHealth(lifeStolen);
			}
			// Cleared so a turn without a move doesn't leech again.
			lifeStolen = 0;
			// Regeneration sources add up: well-rested 2, sacred_root 1 and demons_horns 2.
			if (dataCtrl.currentState == "well-rested") healthRegenerated += 2; 
			if (Contains(dataCtrl.Items, "sacred_root")) healthRegenerated += 1; 
			if (dataCtrl.Player.equippedWeapon == "demons_horns") healthRegenerated += 2;
			// The float range runs from half the total up to total + 1. For example, a total of 5
			// rolls 2.5–6 and truncates to 2–5, and to 6 only on the exact maximum. A total of 0
			// gives 0 unless the roll hits exactly 1.
			healthRegenerated = (int) Random.Range(0 + (float) healthRegenerated / 2, 1 + healthRegenerated);
			if (dataCtrl.currentState == "hyperaemia") {
				// hyperaemia adds about 6.66% of max health, varied by ±15%. For example, max 150
				// adds roughly 8.5–11.5.
				var additionalHealthRegenerated = dataCtrl.Player.maxHealth * 0.0666f;
				healthRegenerated = (int) (healthRegenerated + Random.Range(additionalHealthRegenerated * 0.85f, additionalHealthRegenerated * 1.15f));
			}
			if (healthRegenerated > 0) Debug.Log("Health regenerated is now = " + healthRegenerated);
			// Absorption is trimmed to the missing health. For example, health 95 of 100 with 10
			// absorbed gives 5. At full health nothing is applied.
			healthAbsorbed = dataCtrl.Player.health < dataCtrl.Player.maxHealth ? dataCtrl.Player.health + healthAbsorbed <= dataCtrl.Player.maxHealth ? healthAbsorbed : dataCtrl.Player.maxHealth - dataCtrl.Player.health : healthAbsorbed;
			if (dataCtrl.Player.health < dataCtrl.Player.maxHealth) {
				if (healthAbsorbed == 1) selfUpdate += "You have absorbed " + healthAbsorbed + " health point.\n"; else if (healthAbsorbed > 1) selfUpdate += "You have absorbed " + healthAbsorbed + " health points.\n";
				dataCtrl.Player.ChangeHealth(healthAbsorbed);
			}
			healthAbsorbed = 0;
			// Regeneration is trimmed the same way after absorption has been applied, so both
			// together cannot exceed max health.
			healthRegenerated = dataCtrl.Player.health < dataCtrl.Player.maxHealth ? dataCtrl.Player.health + healthRegenerated <= dataCtrl.Player.maxHealth ? healthRegenerated : dataCtrl.Player.maxHealth - dataCtrl.Player.health : healthRegenerated;
			if (dataCtrl.Player.health < dataCtrl.Player.maxHealth) {
				if (healthRegenerated == 1) selfUpdate += "You have regenerated " + healthRegenerated + " health point.\n"; else if (healthRegenerated > 1) selfUpdate = selfUpdate + "You have regenerated " + healthRegenerated + " health points.\n";
				dataCtrl.Player.ChangeHealth(healthRegenerated);
			}
			// Cleared so a turn without a move doesn't add to this turn's regeneration.
			healthRegenerated = 0;
			if (dataCtrl.Player.willpower < dataCtrl.Player.maxWillpower) {
				// Willpower regeneration starts at 1 and gets +1 when refreshed. mental_exaltation
				// adds 2, or maxWillpower × powerFactor if that is larger than 2.
				var willpowerRegen = 1;
				if (dataCtrl.currentState == "refreshed") willpowerRegen += 1;
				if (dataCtrl.currentState == "mental_exaltation") willpowerRegen = dataCtrl.Player.maxWillpower * database.things["mental_exaltation"].powerFactor <= 2 ? willpowerRegen + 2 : willpowerRegen + (int) (dataCtrl.Player.maxWillpower * database.things["mental_exaltation"].powerFactor);
				// Both bounds are ints, so the integer overload excludes the maximum. A base of 1
				// gives 0 or 1, and a base of 2 gives 1 or 2.
				willpowerRegen = (int) Random.Range(0 + willpowerRegen / 2, 1 + willpowerRegen);
				// Trimmed so willpower stops at its max.
				willpowerRegen = dataCtrl.Player.willpower + willpowerRegen < dataCtrl.Player.maxWillpower ? willpowerRegen : dataCtrl.Player.maxWillpower - dataCtrl.Player.willpower;
				if (willpowerRegen == 1) selfUpdate += "You have regenerated " + willpowerRegen + " Willpower point.\n"; else if (willpowerRegen > 1) selfUpdate += "You have regenerated " + willpowerRegen + " Willpower points.\n";
				dataCtrl.Player.ChangeWillpower(willpowerRegen);
			}
		}
		// Self effects get their own log entry with an empty tag, apart from the attack narration.
		if (selfUpdate != string.Empty) {
			Debug.Log("selfUpdate!");
			UpdateBattleLog(selfUpdate.Trim(), string.Empty);
		} 
	}
}
