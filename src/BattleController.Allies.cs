/*
 * Summons allies when a thing is used and plays out each ally's turns in battle. AlliesConjuration
 * works out how many copies of a database prototype a thing spawns, gives each one a fresh id,
 * lets it inherit a priority target that all current allies share, and logs the arrivals.
 * CalculateAllyBattleTurn spends an ally's timer one whole unit per move, picking a move and a
 * target, then resolving a heal on the player or damage on enemies, and applies regeneration once
 * at the end of the call. Both methods share the class fields allies, allyID, allyUpdate, targets,
 * resistanceName and the experience and gold totals.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public partial class BattleController : MonoBehaviour {

	public virtual void AlliesConjuration(Thing thing) {
		string conjurationFlavor = string.Empty;
		int spawnCount = 0;
		List<string> conjurations = new List<string>();
		Ally newAlly = null;
		
		if (thing.usingDescriptions[0] != null) {
			// The flavor text ends in a newline so each "joins the battle" line added later starts
			// on its own line.
			conjurationFlavor = thing.usingDescriptions[0] + ".\n";
		}

		// The cast truncates, so 0.8 power with 1.5 amplification gives 1.2, then 1; 0.4 with 2.0
		// gives 0.8, then 0, and nothing is summoned.
		spawnCount = (int)(thing.powerFactor * dataCtrl.GetAmplification("average"));

		switch (thing.tag) {
		case "genuine_heart":
			// Caps the count at one; zero or negative counts stay as they are and the loop adds
			// nothing.
			spawnCount = spawnCount <= 1 ? spawnCount : 1;
			for (int i = 0; i < spawnCount; i++) {
				conjurations.Add("unicorn");
			}
			RemoveRedundantAllies("unicorn", 1);
			break;
		case "geologic_design":
			spawnCount = spawnCount <= 1 ? spawnCount : 1;
			for (int i = 0; i < spawnCount; i++) {
				conjurations.Add("golem");
			}
			RemoveRedundantAllies("golem", 1);
			break;
		case "restless_bones":
			spawnCount = spawnCount <= 1 ? spawnCount : 1;
			for (int i = 0; i < spawnCount; i++) {
				conjurations.Add("skeleton_ranged");
			}
			break;
		default:
			break;
		}

		// The literal "null" string marks that no ally has been seen yet. With priorities
		// "enemy_1" and "enemy_1" the flag ends true; with "enemy_1" and "enemy_2" it turns false
		// and the scan stops. With no allies it stays false.
		string targetName = "null";
		bool allTargetsAreTheSame = false;
		foreach (Ally alliedCharacter in allies) {
			if (targetName == "null") {
				targetName = alliedCharacter.priority;
				allTargetsAreTheSame = true;
			} else if (targetName != alliedCharacter.priority) {
				allTargetsAreTheSame = false;
				break;
			}
		}
		
		foreach (string conjuration in conjurations) {
			Ally prototype = database.allies[conjuration];
			
			// Each move is rebuilt as a new allyMove, so the spawned ally does not hold the
			// prototype's move objects.
			List<allyMove> newMoves = new List<allyMove>();
			foreach (allyMove move in prototype.allyMoves) {
				newMoves.Add(new allyMove(move.type, move.flavorText, move.failFlavorText, move.damage, move.powerFactor, move.moveProperties, move.failChance));
			}

			allies.Add(new Ally(prototype.tag, prototype.name, prototype.nature, prototype.upgrades, prototype.maxHealth, prototype.maxHealth, prototype.healthAuthorityFactor, prototype.damageTaken, prototype.minimumRegeneration, prototype.regeneration, prototype.school, prototype.attackSpeed, 0.999f, prototype.predictableTimer, newMoves, prototype.spawnOnDeath, prototype.description, "ally_" + allyID, true, true, dataCtrl.GetAuthority("total")));
			
			Debug.Log("allyID = " + allyID + ", spawning now!");
			Debug.Log("prototype.allyMoves[0].damage = " + prototype.allyMoves[0].damage);

			// The ally is found again by the id it was just given, so allyID must only be
			// incremented afterwards, as it is below, to keep ids unique.
			newAlly = FindAllyByID("ally_" + allyID);
			if (allTargetsAreTheSame) {
				Debug.Log(newAlly.name + " gets a new primary target: [" + targetName + "]");
				newAlly.priority = targetName;
			}

			conjurationFlavor += "\n" + newAlly.name + " joins the battle as your ally.";
			allyID += 1;
		}
		
		// Trim drops the leading newline when there was no flavor prefix.
		if (conjurationFlavor != string.Empty) {
			UpdateBattleLog(conjurationFlavor.Trim(), thing.properties[0]);
		}
	}

	public virtual void CalculateAllyBattleTurn(Ally ally) {
		int maximum;
		int currentHealth;

		// Each pass uses one move and takes 1 off the timer, so a timer of 2.3 gives two moves and
		// leaves 0.3 for later.
		while (ally.timer >= 1) {
			//This conditional avoids things like "Indestructible got no moves?" messages.
			if (ally.health <= 0) {
				ally.timer = 0;
				break;
			}
			
			//This conditional prevents the battle from moving along by itself once no enemy is alive.
			bool allyShouldStop = true;
			foreach (Enemy enemy in enemies) {
				if (enemy.health > 0) {
					allyShouldStop = false;
					break;
				}
			}
			// Returning here also skips the regeneration step at the end.
			if (allyShouldStop) return;
			
			allyUpdate = string.Empty;
			
			Enemy enemyTarget = null;
			allyMove allyMove = null;
			int allyMoveRandInt = UnityEngine.Random.Range(0, ally.allyMoves.Count);
			
			string destinationName = null;
			string pronoun = null;
			string verb = null;
			
			int healAmount = 0;
			float amount;
			
			//Determining what move this ally will use
			if (ally.allyMoves.Count > 1) {
				// Rerolls until the move's flavor text differs from the one used last time.
				while (ally.allyMoves[allyMoveRandInt].flavorText == ally.lastMove) {
					//This is done to avoid repeating the same move flavor text consecutively, unless it's their only move.
					allyMoveRandInt = UnityEngine.Random.Range(0, ally.allyMoves.Count);
				}
			}
			allyMove = ally.allyMoves[allyMoveRandInt];
			ally.lastMove = allyMove.flavorText;

			//This float variable will, most of the time, count for whatever purpose this move will have.
			amount = allyMove.powerFactor;

			//Determining the target that this move activates its effects on or towards
			targets = new List<string> {};
			// Self moves target the ally's own id, support moves the player, and attacks either
			// all enemies, the living priority enemy, or every living enemy as candidates.
			switch (allyMove.type) {

			case "self":
				targets.Add(ally.id);
				break;
			
			case "support":
				targets.Add("player");
				break;
			
			case "attack":
				if (ListContains(ally.allyMoves[allyMoveRandInt].moveProperties, "area of effect")) {
					targets.Add("all_enemies");
				} else {
					if ((ally.priority != string.Empty) && (IsEnemyDead(ally.priority) == false)) {
						targets.Add(ally.priority);
					} else {
						foreach (Enemy enemy in enemies) {
							if (enemy.health > 0) {
								targets.Add(enemy.id);
							}
						}	
					}
				}
				break;
			
			default:
				break;
			}
			
			// One candidate is picked at random; an area attack or a living priority leaves only
			// one candidate.
			string target = targets[UnityEngine.Random.Range(0, targets.Count)];

			//Preparing to resolve the current move type.
			switch (allyMove.type) {
			
			case "self":
				if ((allyMove.moveProperties.Count < 1) && (allyMove.damage < 1)) {
					allyUpdate = dataCtrl.UppercaseFirst(ally.name) + " " + allyMove.flavorText + ".\n\n";
				}
				
				break;
			
			case "support":
				//resolving the support type of move.
				foreach (string property in allyMove.moveProperties) {
					switch (property) {
					
					case "heal":
						allyUpdate = dataCtrl.UppercaseFirst(ally.name) + " " + allyMove.flavorText + ".\n\n";
						allyUpdate += "The target %hv recovered %value health %point.";
						
						if (target == "player") {
							destinationName = "you";
							pronoun = "your";
							verb = "have";
							
							maximum = dataCtrl.Player.maxHealth;
							currentHealth = dataCtrl.Player.health;
							
							// Heals a fraction of maximum health, at least 1, then caps it at the
							// missing health: max 50 with 0.1 power gives 5, but at 48 health only
							// 2.
							healAmount = (int)((maximum * amount) <= 1 ? 1 : (maximum * amount));
							healAmount = currentHealth + healAmount <= maximum ? healAmount : maximum - currentHealth;
							
							dataCtrl.Player.ChangeHealth(healAmount);
						}

						// The possessive forms are replaced before the plain ones, otherwise "the
						// target's" would become the name followed by "'s".
						allyUpdate = allyUpdate.Replace("the target's", pronoun);
						allyUpdate = allyUpdate.Replace("the target", destinationName);
						allyUpdate = allyUpdate.Replace("The target's", dataCtrl.UppercaseFirst(pronoun));
						allyUpdate = allyUpdate.Replace("The target", dataCtrl.UppercaseFirst(destinationName));
						allyUpdate = allyUpdate.Replace("%hv", verb);

						// Zero or less reads as "no"; otherwise concatenating with string.Empty
						// turns the number into text.
						allyUpdate = allyUpdate.Replace("%value", healAmount <= 0 ? "no" : string.Empty + healAmount);
						allyUpdate = allyUpdate.Replace("%point", healAmount != 1 ? "points" : "point");
						break;

					default:
						break;
					}
				}
				break;

			case "attack":
				// Every living enemy is checked, but only the chosen id, or all of them for
				// "all_enemies", is hit; the header line is written once, and each hit adds its
				// own damage lines.
				foreach (Enemy currentEnemy in enemies) {
					enemyTarget = currentEnemy;

					if (enemyTarget.health <= 0) continue;

					int baseDamageDealt = allyMove.damage;
					
					//targetting enemies
					if ((target != "all_enemies") && (target != enemyTarget.id)) continue;
					
					//Initial battle log for the ally's action against this (or these) enemy(s)
					if (allyUpdate == string.Empty) {
						allyUpdate = dataCtrl.UppercaseFirst(ally.name) + " " + allyMove.flavorText + (baseDamageDealt <= 0 ? "." : "!") + "\n\n";
						allyUpdate = allyUpdate.Replace("%ae", "all the enemies");
						allyUpdate = allyUpdate.Replace("%e", enemyTarget.name);
						allyUpdate = allyUpdate.Replace("the target", enemyTarget.name);
					}

					//Evaluating enemy school resistance
					resistanceName = CheckEnemyResistance(ally.school, enemyTarget);
					if (resistanceName != string.Empty) {
						// The resistance factor is truncated too: 10 damage at 0.5 gives 5.
						baseDamageDealt = (int)(baseDamageDealt * dataCtrl.GetEnemyResistance(resistanceName, enemyTarget));
					}
					
					// Health is clamped so it never drops below zero.
					enemyTarget.health = enemyTarget.health - baseDamageDealt > 0 ? enemyTarget.health - baseDamageDealt : 0;
					
					if (enemyTarget.health <= 0) {
						allyUpdate += dataCtrl.UppercaseFirst(ally.name) + " has killed " + enemyTarget.name + " by dealing " + (baseDamageDealt <= 0 ? "no" : baseDamageDealt.ToString()) + " damage.";
						// Experience and gold only build up on a kill, inside these running
						// totals.
						calculatedExperience += GetExperienceReward(enemyTarget);
						calculatedGoldPrize += GetGoldReward(enemyTarget);
					}
					else {
						allyUpdate += dataCtrl.UppercaseFirst(ally.name) + " has dealt " + (baseDamageDealt <= 0 ? "no" : baseDamageDealt.ToString()) + " damage to " + enemyTarget.name + ".";
					}
					
					//Final battle log for the ally's action in this battle step, first informing that the target resisted the attack (in case it did)
					allyUpdate += resistanceName != string.Empty ? "\nThe target resists " + resistanceName + ", thus taking less damage." : string.Empty;
					
					//Last line added to separate ally update and next sense of the battle log.
					allyUpdate += "\n\n";
				}
				break;

			default:
				break;
			}
			
			//Posting an update for the ally's move in the UI, right after turn and before health regeneration
			if (allyUpdate != string.Empty) {
				UpdateBattleLog(allyUpdate.Trim(), ally.school);
			}
			
			ally.timer = ally.timer - 1;
		}
	
		//Regeneration: Allies

		allyUpdate = string.Empty;
		int regen = 0;
		maximum = ally.maxHealth;
		currentHealth = ally.health;
		
		if (ally.regeneration > 0) {
			// The upper bound of the integer Random.Range is exclusive, hence the +1: a minimum of
			// 1 and regeneration of 3 give 1 to 3.
			regen += UnityEngine.Random.Range(ally.minimumRegeneration, 1 + ally.regeneration);
		}
		// Caps the gain at the missing health; a result of zero or less fails the check below, so
		// nothing is logged or applied.
		regen = currentHealth + regen <= maximum ? regen : maximum - currentHealth;
		
		if (regen > 0) {
			allyUpdate += dataCtrl.UppercaseFirst(ally.name) + " has regenerated " + regen + " health %point.\n";	
			allyUpdate = allyUpdate.Replace("%point", regen != 1 ? "points" : "point");
			ChangeAllyHealth(regen, ally);	
		}	
	
		//Posting an update for the ally's regeneration in the UI
		if (allyUpdate != string.Empty) {
			UpdateBattleLog(allyUpdate.Trim(), ally.school);
		}					
	}
}
