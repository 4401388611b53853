/*
 * Thing is the runtime form of every item, valuable, outfit, weapon and inspiration, built with a
 * Database; ConstructThing and Iteration are the Inspector forms. The constructor copies the
 * values and writes a description from the type and, for inspirations, from the school named by
 * the first property. CheckDuplicate tells whether a unique thing is already owned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Thing
{
	public string tag;
	public string basedOn;
	public int tier;
	public string type;
	public string name;
	public List<string> properties;
	public string lootCategory;
	public int value;
	public float timeFactor;
	public float powerFactor;
	public bool expendable;
	public bool unique;
	public int willpowerCost;
	public int damage;
	public float protection;
	public float amplification;
	public float authority;
	
	public string description;
	public string ailmentInflicted;
	public List<string> usingDescriptions;
	public List<string> fightStyles;

	public Thing(Database database, string newTag, string newBasedOn, int newTier, string newType, string newName, List<string> newProperties, string newLootCategory, int newValue, float newTimeFactor, float newPowerFactor, bool newExpendable, bool newUnique, int newWillpowerCost, int newDamage, float newProtection, float newAmplification, float newAuthority, string newDescription, string newAilmentInflicted, List<string> newUsingDescriptions, List<string> newFightStyles)
	{
		this.tag = newTag;
		this.basedOn = newBasedOn;
		this.tier = newTier;
		this.type = newType;
		this.name = newName;
		this.properties = newProperties;
		this.lootCategory = newLootCategory;
		this.value = newValue;
		// Stored as 1 plus the given value: 0.2 becomes 1.2, and 0 becomes 1.
		this.timeFactor = 1 + newTimeFactor;
		this.powerFactor = newPowerFactor;
		this.expendable = newExpendable;
		this.unique = newUnique;
		this.willpowerCost = newWillpowerCost;
		this.damage = newDamage;
		this.protection = newProtection;
		this.amplification = newAmplification;
		this.authority = newAuthority;
		this.ailmentInflicted = newAilmentInflicted;
		this.usingDescriptions = newUsingDescriptions;
		this.fightStyles = newFightStyles;

		// Expendable things of these four types add a single-use note.
		switch(type)
		{
			case "item":
				description = "An item.";
				if(expendable)
					description += "\n\nSingle use.";
				break;
			case "valuable":
				description = "A valuable.";
				if(expendable)
					description += "\n\nSingle use.";
				break;

			case "outfit":
				description = "An outfit.";
				if(expendable)
					description += "\n\nSingle use.";
				break;
			case "weapon":
				description = "A weapon.";
				if(expendable)
					description += "\n\nSingle use.";
				break;
		}

		if(type == "inspiration")
		{
			// properties[0] must name a school in database.schools; it also picks the nature line
			// below, and other schools add none.
			description = "An Inspiration of the " + database.schools[properties[0]].name +  " Mystery.";

			switch(properties[0])
			{
				case "fire":
				case "water":
				case "earth":
				case "air":
					description += "\nIts nature is elemental.";
				break;

				case "life":
				case "death":
				case "spirit":
				case "energy":
				case "order":
					description += "\nIts nature is magical.";
				break;

				case "blood":
					description += "\nIts nature is physical.";
				break;

				case "chaos":
					description += "\nIts nature is random.";
				break;
			}
		}

		if(description != string.Empty)
			description +=  "\n\n" + newDescription;
	}

	/// <summary>
	/// Returns false only for a unique thing already in Items or Inspirations; every non-unique
	/// thing returns true.
	/// </summary>
	public virtual bool CheckDuplicate(DataController dataCtrl)
	{
		if(unique)
		{
			if(dataCtrl.Contains(dataCtrl.Items, tag))
				return false;
			else if(dataCtrl.Contains(dataCtrl.Inspirations, tag))
				return false;
			else
				return true;
		}
		else
			return true;
	}
}

//Serializable versions of database types for Inspector use
[System.Serializable]
public class ConstructThing
{
	/// <summary>
	/// New entries default to unique.
	/// </summary>
	public ConstructThing()
	{
		this.unique = true;
	}

	public string tag;
	public thingType type;
	public string name;
	public bool weaponQualitySpread;
	public List<Iteration> iterations;
	public List<thingProperty> properties;
	public lootType lootCategory;
	public int value;
	public float timeFactor;
	public float powerFactor;
	public bool expendable;
	public bool unique;
	public int willpowerCost;
	public int damage;
	public float damageHitPoints;
	public float protection;
	public float amplification;
	public float authority;
	
	[TextArea (3, 15)]
	public string description;
	public string ailmentInflicted;
	[TextArea (2, 15)]
	public List<string> usingDescriptions;
	public List<fStyle> fightStyles;
}

[System.Serializable]
public class Iteration
{
	public string id_affix;
	public predefinedQuality predefinedQuality;
	public string prefix;
	public string customName;
	public string suffix;
	public lootType lootCategory;
	public float valueMultiplier;
	public float powerFactorMultiplier;
	public float willpowerCostMultiplier;
	public bool evolution;
	[TextArea (3, 15)]
	public string customDescription;
}
