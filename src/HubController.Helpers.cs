/*
 * Holds the rules a hub uses for combat and travel. It works out experience and gold rewards for
 * defeated enemies and scales enemy attack timers by difficulty. It also matches a damage type
 * against an enemy's resistance groups, rolls and cures ailment strings, and checks whether the
 * player's inspirations or items meet the hub's required properties. Rewards and timers read the
 * difficulty string and the new-game-plus flag from the shared DataController, so
 * FindDataController must have set dataCtrl before they run. Adding a vulnerability writes this
 * hub's enemy list back into DataController under HubTag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using Array = UnityScript.Lang.Array;
using Random = UnityEngine.Random;

public partial class HubController : MonoBehaviour {

	/// <summary>
	/// Spawned enemies give no experience. Otherwise the reward is player level times a random
	/// factor from 1 to 1.25 times the difficulty multiplier, truncated to an int and raised to at
	/// least 1. It is then zeroed when site is set. For example, level 10 with a roll of 1.1 on
	/// "high" gives (int)(10 * 1.1 * 2) = 22.
	/// </summary>
	public virtual int GetExperienceReward(Enemy enemy) {
		int reward;
		if (enemy.spawned == true) {
			reward = 0;
		}
		else {
			reward = (int) (dataCtrl.Player.level * Random.Range(1f, 1.25f) * GetEnemyExperienceMultiplier());
			reward = (reward >= 1) ? reward : 1;
			reward = (site == true) ? 0 : reward;
		}
		return reward;
	}

	/// <summary>
	/// Gold comes from the enemy's database entry, looked up by the enemy's tag. Spawned enemies,
	/// and entries whose prize is zero or below, give 0.
	/// </summary>
	public virtual int GetGoldReward(Enemy enemy) {
		int reward;
		if (enemy.spawned == true) {
			reward = 0;
		}
		else {
			int gold = 0;
			if (database.enemies[enemy.tag].goldPrize > 0) {
				// The prize is scaled by a random 0.85 to 1.15 and truncated, so a prize of 20
				// yields between 17 and 23.
				gold = (int) (database.enemies[enemy.tag].goldPrize * Random.Range(0.85f, 1.15f));
			}
			else
				gold = 0;
			// In an arena, positive gold is cut to two thirds and truncated again, so 30 becomes
			// 20.
			gold = (gold > 0) ? (int) ((arena == false) ? gold : (gold * 0.67f)) : gold;
			reward = gold;
		}
		return reward;
	}

	/// <summary>
	/// Maps the difficulty string to a multiplier, and any unrecognised string keeps 1. New game
	/// plus doubles the result, so "extreme" in new game plus gives 20.
	/// </summary>
	public virtual float GetEnemyExperienceMultiplier() {
		float multiplier = 1f;
		var difficulty = dataCtrl.gameDifficulty;
		switch (difficulty) {
			case "lowest" : multiplier  = 0.8f; break;
			case "low" : multiplier  = 0.9f; break;
			case "normal" : multiplier  = 1f; break; 
			case "high" : multiplier  = 2f; break;
			case "higher" : multiplier  = 5f; break;
			case "extreme" : multiplier  = 10f; break;
		}
		if (dataCtrl.newGamePlus == true) {
			multiplier *= 2;
		}
		return multiplier;
	}

	/// <summary>
	/// Adds one attack interval to the timer, scaled by multiplier. The interval is attackSpeed, or
	/// 1 when attackSpeed is zero or below. High, higher and extreme add a further 10%, 15% or 30%
	/// of that interval, and new game plus adds another 15%. With attackSpeed 2 and multiplier 1 on
	/// extreme in new game plus, the timer grows by 2 + 0.6 + 0.3 = 2.9.
	/// </summary>
	public virtual void ChangeEnemyTimer(Enemy enemy, float multiplier) {
		enemy.timer += (enemy.attackSpeed <= 0) ? (1f * multiplier) : (enemy.attackSpeed * multiplier);
		if (dataCtrl.gameDifficulty == "high") {
			enemy.timer += (enemy.attackSpeed <= 0) ? (0.1f * multiplier) : (enemy.attackSpeed * 0.1f * multiplier);
		}
		if (dataCtrl.gameDifficulty == "higher") {
			enemy.timer += (enemy.attackSpeed <= 0) ? (0.15f * multiplier) : (enemy.attackSpeed * 0.15f * multiplier);
		}
		if (dataCtrl.gameDifficulty == "extreme") {
			enemy.timer += (enemy.attackSpeed <= 0) ? (0.3f * multiplier) : (enemy.attackSpeed * 0.3f * multiplier);
		}
		if (dataCtrl.newGamePlus == true) {
			enemy.timer += (enemy.attackSpeed <= 0) ? (0.15f * multiplier) : (enemy.attackSpeed * 0.15f * multiplier);
		}
	}

	/// <summary>
	/// Returns the first of the enemy's resistances that covers dmgType, or an empty string if none
	/// does. The group names physical, elemental and magical each cover a fixed set of damage
	/// types, and any other resistance matches only the identical damage type. A fire hit on an
	/// enemy with "elemental" therefore returns "elemental", not "fire".
	/// </summary>
	public virtual string CheckEnemyResistance(string dmgType, Enemy enemy) {
		string typeResisted = string.Empty;
		foreach (string type in enemy.resistances) {
			if (type == "physical") {
				if (dmgType == "physical" || dmgType == "blood") {
					typeResisted = type;
					break;
				}
			}
			else if (type == "elemental") {
				if (dmgType == "elemental" || dmgType == "fire" || dmgType == "water" || dmgType == "earth" || dmgType == "air") {
					typeResisted = type;
					break;
				}
			}
			else if (type == "magical") {
				if (dmgType == "magical" || dmgType == "life" || dmgType == "death" || dmgType == "spirit" || dmgType == "energy" || dmgType == "order") {
					typeResisted = type;
					break;
				}
			}
			else {
				if (type == dmgType) {
					typeResisted = type;
					break;
				}
			}
		}
		return typeResisted;
	}

	/// <summary>
	/// "minor" picks one of three wound words. "major" puts one of three severity words in front of
	/// another wound word, for example "seriously injured". The two fatal types give fixed words,
	/// and any other type returns null.
	/// </summary>
	public virtual string GetAilment(string type) {
		string ailment = null;
		switch (type) {
			case "minor":
				// Random.Range with int arguments excludes the upper bound, so the roll is 0, 1 or
				// 2 and each branch is reachable.
				var roll = Random.Range(0,3);
				if (roll == 0) {
					ailment = "hurt";
				}
				else if (roll == 1) {
					ailment = "injured";
				}
				else if (roll == 2) {
					ailment = "wounded";
				}
				break;
			case "minor fatal":	ailment = "finished off"; break;
			case "major":
				var severityRoll = Random.Range(0,3);
				if (severityRoll == 0) {
					ailment = "badly ";
				}
				else if (severityRoll == 1) {
					ailment = "seriously ";
				}
				else if (severityRoll == 2) {
					ailment = "mortally ";
				}
				var woundRoll = Random.Range(0,3);
				if (woundRoll == 0) {
					ailment = ailment + "hurt";
				}
				else if (woundRoll == 1) {
					ailment = ailment + "injured";
				}
				else if (woundRoll == 2) {
					ailment = ailment + "wounded";
				}
				break;
			case "major fatal":	ailment = "obliterated"; break;
		}
		return ailment;
	}

	/// <summary>
	/// "partially" strips the severity prefix, so "mortally wounded" becomes "wounded". "fully"
	/// clears the ailment to an empty string, and any other type returns it unchanged.
	/// </summary>
	public virtual string CureAilment(string type, string currentAilment) {
		switch (type) {
			case "partially":
				currentAilment = currentAilment.Replace("badly ", string.Empty);
				currentAilment = currentAilment.Replace("seriously ", string.Empty);
				currentAilment = currentAilment.Replace("mortally ", string.Empty);
				break;
			case "fully":	currentAilment = string.Empty; break;
		}
		return currentAilment;
	}

	/// <summary>
	/// Adds dmgType to each enemy of this hub that does not already have it. The list is stored
	/// back under HubTag only when at least one enemy was changed.
	/// </summary>
	public virtual void TryAddingVulnerability(string dmgType) {
		var hubWasChanged = false;

		foreach (Enemy enemy in enemies) {
			if (ListContains(enemy.vulnerabilities, dmgType) == false) {
				enemy.vulnerabilities.Add(dmgType);
				hubWasChanged = true;
			}
		}

		if (hubWasChanged == true) {
			dataCtrl.HubsEnemies[HubTag] = enemies;
		}
	}

	/// <summary>
	/// Travel into the given hub is allowed only when its passage is "enter" or "both_ways" and
	/// enemiesAlive on this hub is false.
	/// </summary>
	public virtual bool TryTraveling(HubController hub) {
		return ((hub.passage == "enter" || hub.passage == "both_ways") && enemiesAlive == false) ? true : false;
	}

	/// <summary>
	/// Each required property is tested against the chosen source list, inspirations or items.
	/// pass[i] turns true at the first thing that meets that property's thingProperties value, and
	/// each matching thing is recorded once in usesThings, which is rebuilt on every call. An
	/// unknown method leaves every entry false. An empty requirement list always passes.
	/// </summary>
	public virtual bool CheckRequirements(string method) {
		bool[] pass = new bool[requiredProperties.Count];
		bool allPassed = true;

		for (var i = 0; i < pass.Length; i++) {
			pass[i] = false;
		}
		usesThings = new Array();
		switch (method) {
			case "inspiration":
				for (var i = 0; i < requiredProperties.Count; i++) {
					foreach (string thing in dataCtrl.Inspirations) {
						if (database.PassRequirement(thing, (string) thingProperties[requiredProperties[i]]) == true) {
							pass[i] = true;
							if (Contains(usesThings, thing) == false) {
								usesThings.Add(thing);
							}
							break;
						}
					}
				}
				break;

			case "item":
				for (var i = 0; i < requiredProperties.Count; i++) {
					foreach (string thing in dataCtrl.Items) {
						if (database.PassRequirement(thing, (string) thingProperties[requiredProperties[i]]) == true) {
							pass[i] = true;
							if (Contains(usesThings, thing) == false) {
								usesThings.Add(thing);
							}
							break;
						}
					}
				}
				break;
		}

		foreach (bool p in pass) {
			if (p != true) {
				allPassed = false;
				break;
			}
		}

		return allPassed;
	}

	/// <summary>
	/// If no object has the DataController tag, dataCtrl keeps whatever value it held before, and
	/// the message is logged only when that value is null.
	/// </summary>
	public virtual void FindDataController() {
		var controller = GameObject.FindWithTag("DataController");
    	if (controller != null) {
    		dataCtrl = controller.GetComponent<DataController>();
    	}
    	if (dataCtrl == null) {
    		Debug.Log("Cannot find 'DataController' script");
    	}
    }

    /// <summary>
    /// Compares with object.Equals, so string elements match by value.
    /// </summary>
    public virtual bool Contains(Array a, string obj) {
    	for (var i = 0; i < a.length; i++) {
    	    if (object.Equals(a[i], obj))
    	        return true;
    	}
    	return false;
    }

    public virtual bool ListContains(List<string> l, string obj) {
    	for (var i = 0; i < l.Count; i++) {
    	    if (l[i] == obj)
    	        return true;
    	}
    	return false;
    }
}
