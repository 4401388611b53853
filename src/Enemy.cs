/*
 * Describes enemies in two forms: ConstructEnemy holds Inspector-edited data with enum types, and
 * Enemy is the live form with string types, current health, an ailment and an id. Both Enemy
 * constructors copy the given values, and the longer one also takes an id and a spawned flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ConstructEnemy
{
	/// <summary>
	/// New entries start with 10 experience and 15 gold unless edited.
	/// </summary>
	public ConstructEnemy()
	{
		this.experienceGranted = 10;
		this.goldPrize = 15;
	}

	public string tag;
	public string prefix;
	public string name;
	public string suffix;
	public natureType nature;
	public int experienceGranted;
	public int goldPrize;
	public int maxHealth;
	public float maxHealthHitPoints;
	public int minimumRegeneration;
	public int regeneration;
	public int damage;
	public float attackSpeed;
	public float startingTimer;
	public bool predictableTimer;
	public List<ConstructAttackMove> attacks;
	public List<damageType> resistances;
	public List<damageType> vulnerabilities;
	public List<string> spawnOnDeath;
	[TextArea (3, 8)]
	public string description;
}

[System.Serializable]
public class Enemy
{
	public string tag;
	public string prefix;
	public string name;
	public string suffix;
	public string nature;
	public int experienceGranted;
	public int goldPrize;
	public int maxHealth;
	public int health;
	public int minimumRegeneration;
	public int regeneration;
	/// <summary>
	/// Starts empty in both constructors.
	/// </summary>
	public string ailment;
	/// <summary>
	/// Set by neither constructor, so it starts at 0.
	/// </summary>
	public float overdueBurningDamage;

	public int damage;
	public float attackSpeed;
	public float timer;
	public bool predictableTimer;
	public List<attackMove> attacks;
	public List<string> vulnerabilities;
	public List<string> resistances;
	public List<string> spawnOnDeath;
	
	public string description;

	/// <summary>
	/// The shorter constructor sets "-1".
	/// </summary>
	public string id;
	public string lastAttack;
	public bool spawned;

	/// <summary>
	/// Stores the given lists themselves, so enemies built from the same lists share them; an
	/// attackSpeed of 0 becomes 1.
	/// </summary>
	public Enemy(string newTag, string newPrefix, string newName, string newSuffix, string newNature, int newExperienceGranted, int newGoldPrize, int newMaxHealth, int newHealth, int newMinimumRegeneration, int newRegeneration, int newDamage, float newAttackSpeed, float newTimer, bool newPredictableTimer, List<attackMove> newAttacks, List<string> newVulnerabilities, List<string> newResistances, List<string> newSpawnOnDeath, string newDescription)
	{
		this.tag = newTag;
		this.prefix = newPrefix;
		this.name = newName;
		this.suffix = newSuffix;
		this.nature = newNature;
		this.experienceGranted = newExperienceGranted;
		this.goldPrize = newGoldPrize;
		this.maxHealth = newMaxHealth;
		this.health = newHealth;
		this.minimumRegeneration = newMinimumRegeneration;
		this.regeneration = newRegeneration;
		this.ailment = string.Empty;
		this.damage = newDamage;
		this.attackSpeed = (newAttackSpeed == 0) ? 1 : newAttackSpeed;
		this.timer = newTimer;
		this.predictableTimer = newPredictableTimer;
		this.attacks = newAttacks;
		this.vulnerabilities = newVulnerabilities;
		this.resistances = newResistances;
		this.spawnOnDeath = newSpawnOnDeath;
		this.description = newDescription;

		this.id = "-1";
	}

	/// <summary>
	/// Works like the shorter constructor, plus id and spawned. Only vulnerabilities gets its own
	/// copy, so newVulnerabilities must not be null; the other lists stay shared with the caller.
	/// </summary>
	public Enemy(string newTag, string newPrefix, string newName, string newSuffix, string newNature, int newExperienceGranted, int newGoldPrize, int newMaxHealth, int newHealth, int newMinimumRegeneration, int newRegeneration, int newDamage, float newAttackSpeed, float newTimer, bool newPredictableTimer, List<attackMove> newAttacks, List<string> newVulnerabilities, List<string> newResistances, List<string> newSpawnOnDeath, string newDescription, string newID, bool newSpawned)
	{
		this.tag = newTag;
		this.prefix = newPrefix;
		this.name = newName;
		this.suffix = newSuffix;
		this.nature = newNature;
		this.experienceGranted = newExperienceGranted;
		this.goldPrize = newGoldPrize;
		this.maxHealth = newMaxHealth;
		this.health = newHealth;
		this.minimumRegeneration = newMinimumRegeneration;
		this.regeneration = newRegeneration;
		this.ailment = string.Empty;
		this.damage = newDamage;
		this.attackSpeed = (newAttackSpeed == 0) ? 1 : newAttackSpeed;
		this.timer = newTimer;
		this.predictableTimer = newPredictableTimer;
		this.attacks = newAttacks;
		// A list of its own, so a vulnerability gained in battle stays with this enemy.
		this.vulnerabilities = new List<string>(newVulnerabilities);
		this.resistances = newResistances;
		this.spawnOnDeath = newSpawnOnDeath;
		this.description = newDescription;
		this.id = newID;
		this.spawned = newSpawned;
		
	}
}
