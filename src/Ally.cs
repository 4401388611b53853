/*
 * Describes allies in two forms: the Construct classes hold Inspector-edited data with enum
 * fields, while AllyUpgrade and Ally are the runtime forms with string fields. The long Ally
 * constructor rolls a live ally from its base values and an authority figure. It randomizes
 * authority, scales health, and applies every upgrade whose requiredAuthority the rolled value
 * meets. It then scales each move's damage and powerFactor. Upgrades are applied in list order, so
 * later ones act on what earlier ones produced.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ConstructAllyUpgrade
{
	public string name;
	public float requiredAuthority;
	public List<ConstructAllyMove> extraMoves;
	public float healthMultiplier;
	public float dmgTakenValue;
	public float dmgDealtMultiplier;
	public float attSpdMultiplier;
	public float pfMultiplier;
}


[System.Serializable]
public class AllyUpgrade
{
	public string name;
	/// <summary>
	/// Compared in Ally's constructor with the rolled authority, not with the value passed in.
	/// </summary>
	public float requiredAuthority;
	public List<allyMove> extraMoves;
	public float healthMultiplier;
	public float dmgTakenValue;
	public float dmgDealtMultiplier;
	public float attSpdMultiplier;
	public float pfMultiplier;
	
	public AllyUpgrade(string newName, float newRequiredAuthority, List<allyMove> newExtraMoves, float newHealthMultiplier, float newDmgTakenValue, float newDmgDealtMultiplier, float newAttSpdMultiplier, float newPfMultiplier)
	{
		this.name = newName;
		this.requiredAuthority = newRequiredAuthority;
		this.extraMoves = newExtraMoves;

		// A multiplier left at 0 becomes 1, so an unset field leaves that stat unchanged;
		// dmgTakenValue is added to damageTaken instead, where 0 is already neutral.
		this.healthMultiplier = (newHealthMultiplier == 0)?1:newHealthMultiplier;
		this.dmgTakenValue = (newDmgTakenValue == 0)?0:newDmgTakenValue;
		this.dmgDealtMultiplier = (newDmgDealtMultiplier == 0)?1:newDmgDealtMultiplier;
		this.attSpdMultiplier = (newAttSpdMultiplier == 0)?1:newAttSpdMultiplier;
		this.pfMultiplier = (newPfMultiplier == 0)?1:newPfMultiplier;
	}
}

[System.Serializable]
public class ConstructAlly
{
	public string tag;
	public string name;
	public natureType nature;
	public List<ConstructAllyUpgrade> upgrades;
	public int maxHealth;
	public float maxHealthHitPoints;
	public float healthAuthorityFactor;
	public float damageTaken;
	public int minimumRegeneration;
	public int regeneration;
	public thingProperty school;
	public float attackSpeed;
	public float startingTimer;
	public bool predictableTimer;
	public List<ConstructAllyMove> allyMoves;
	public List<string> spawnOnDeath;
	[TextArea (3, 8)]
	public string description;
}

[System.Serializable]
public class Ally
{
	public string tag;
	public string prefix;
	public string name;
	public string suffix;
	public string nature;
	public List<AllyUpgrade> upgrades;
	public float authority;
	public int maxHealth;
	public int health;
	public float healthAuthorityFactor;
	public float damageTaken;
	public int minimumRegeneration;
	public int regeneration;
	public string school;
	public float attackSpeed;
	public float timer;
	public bool predictableTimer;
	public List<allyMove> allyMoves;
	public List<string> spawnOnDeath;
	
	public string description;
	public string priority;

	public string id;
	public string lastMove;
	public bool spawned;
	public bool gracePeriod;

	/// <summary>
	/// Copies the values as given, except that an attackSpeed of 0 becomes 1; it does no authority
	/// scaling and leaves authority and spawned at their defaults.
	/// </summary>
	public Ally(string newTag, string newName, string newNature, List<AllyUpgrade> newUpgrades, int newMaxHealth, int newHealth, float newHealthAuthorityFactor, float newDamageTaken, int newMinimumRegeneration, int newRegeneration, string newSchool, float newAttackSpeed, float newTimer, bool newPredictableTimer, List<allyMove> newAllyMoves, List<string> newSpawnOnDeath, string newDescription)
	{
		this.tag = newTag;
		this.name = newName;
		this.nature = newNature;
		this.upgrades = newUpgrades;
		this.maxHealth = newMaxHealth;
		this.health = newHealth;
		this.healthAuthorityFactor = newHealthAuthorityFactor;
		this.damageTaken = newDamageTaken;
		this.minimumRegeneration = newMinimumRegeneration;
		this.regeneration = newRegeneration;
		this.school = newSchool;
		this.attackSpeed = (newAttackSpeed == 0) ? 1 : newAttackSpeed;
		this.timer = newTimer;
		this.predictableTimer = newPredictableTimer;
		this.allyMoves = newAllyMoves;
		this.spawnOnDeath = newSpawnOnDeath;
		this.description = newDescription;
		this.priority = string.Empty;
		this.id = "-1";
		this.lastMove = string.Empty;
		this.gracePeriod = false;
	}

	/// <summary>
	/// Besides copying, this rolls the ally's stats from newAuthority. newUpgrades and newAllyMoves
	/// must not be null, since both are enumerated. The moves list passed in is the one that is
	/// extended and rescaled, so the caller's list and its allyMove objects change too.
	/// </summary>
	public Ally(string newTag, string newName, string newNature, List<AllyUpgrade> newUpgrades, int newMaxHealth, int newHealth, float newHealthAuthorityFactor, float newDamageTaken, int newMinimumRegeneration, int newRegeneration, string newSchool, float newAttackSpeed, float newTimer, bool newPredictableTimer, List<allyMove> newAllyMoves, List<string> newSpawnOnDeath, string newDescription, string newID, bool newSpawned, bool newGracePeriod, float newAuthority)
	{
		this.tag = newTag;
		this.name = newName;
		this.nature = newNature;
		this.upgrades = newUpgrades;
		this.maxHealth = newMaxHealth;
		this.health = newHealth;
		this.healthAuthorityFactor = newHealthAuthorityFactor;
		this.damageTaken = newDamageTaken;
		this.minimumRegeneration = newMinimumRegeneration;
		this.regeneration = newRegeneration;
		this.school = newSchool;
		this.attackSpeed = (newAttackSpeed == 0) ? 1 : newAttackSpeed;
		this.timer = newTimer;
		this.predictableTimer = newPredictableTimer;
		this.allyMoves = newAllyMoves;
		this.spawnOnDeath = newSpawnOnDeath;
		this.description = newDescription;
		this.priority = string.Empty;
		this.id = newID;
		this.spawned = newSpawned;
		this.lastMove = string.Empty;
		this.gracePeriod = newGracePeriod;
		this.authority = newAuthority;

		// Taken before authority is rolled, so health and move scaling use the unrolled value; an
		// authority of 50 gives 0.5.
		float inputFactor = (this.authority / 100);
		// Rolled within plus or minus 34 percent, and this rolled value decides which upgrades
		// apply; for example, 50 lands between 33 and 67.
		authority = UnityEngine.Random.Range(authority * 0.66f, authority * 1.34f);
		float scaledHealth = maxHealth;
		// Example: maxHealth 100, inputFactor 0.5 and healthAuthorityFactor 2 give a factor from
		// 1.66 to 2.34, so 166 to 234 health.
		scaledHealth *= (1 + (UnityEngine.Random.Range(inputFactor*0.66f, inputFactor*1.34f) * healthAuthorityFactor));
		float damageMultiplier = 1;
	
		foreach(AllyUpgrade upgrade in upgrades)
		{
			// Each qualifying upgrade overwrites the name, so the last one met in list order names
			// the ally, while its multipliers stack on those before it.
			if(authority >= upgrade.requiredAuthority)
			{
					this.name = upgrade.name;

					scaledHealth *= upgrade.healthMultiplier;
					this.damageTaken += upgrade.dmgTakenValue;
					this.attackSpeed *= upgrade.attSpdMultiplier;
					damageMultiplier *= upgrade.dmgDealtMultiplier;
					
					foreach(allyMove move in upgrade.extraMoves)
					{
						// Extra moves are added as new allyMove objects, so the scaling below
						// never changes the moves stored in the upgrade itself.
						this.allyMoves.Add(new allyMove(move.type, move.flavorText, move.failFlavorText, move.damage, move.powerFactor, move.moveProperties, move.failChance));
					}
					
					// Runs over all moves so far, so base moves and moves from earlier upgrades
					// are multiplied by the pfMultiplier of each later qualifying upgrade too.
					foreach(allyMove move in this.allyMoves)
					{
						move.powerFactor *= upgrade.pfMultiplier;
					}
			}
		}

		foreach(allyMove move in this.allyMoves)
		{
			// Each move rolls its own factor. Damage 10 with a roll of 0.5 and damageMultiplier 1
			// becomes (int)(10 * 2.5) = 25, and damage of 0 or less becomes 0.
			move.damage = (move.damage > 0) ? (int)(move.damage * (1 + (UnityEngine.Random.Range(inputFactor*0.66f, inputFactor*1.34f) * 3 * damageMultiplier))) : 0;
			// powerFactor grows by up to 1.75 times the roll; 0.2 with a roll of 0.5 becomes
			// 0.375, and 0 or less becomes 0.
			move.powerFactor = (move.powerFactor > 0) ? move.powerFactor * (1 + (UnityEngine.Random.Range(inputFactor*0.66f, inputFactor*1.34f) * 1.75f)) : 0;
		}

		// Truncated to an int, and the ally starts at full health.
		this.maxHealth = (int)scaledHealth;
		this.health = this.maxHealth;
	}
}
