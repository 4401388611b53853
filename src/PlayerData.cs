/*
 * Holds game and settings state as plain public fields, marked Serializable so a .NET serializer
 * that honors that attribute can save and restore the whole object graph. It has no logic of its
 * own: all values are set and read through the public fields.
 */
using System;
using System.Collections.Generic;
[Serializable()]
public class PlayerData 
{
	public Boolean gameSaved;
	public Boolean newGamePlus;
	public int iteration;
	
	public String gameDifficulty;
	public Boolean difficultyUpdate1;
	public int recentInspirationsLimit;
	
	public Boolean premium_UnlockFull;
	public Boolean premium_MightySupporter;
	public Boolean premium_ArcaneSupporter;
	public Boolean premium_RemoveWaiting;
	
	public Boolean premium_ForsakenArts;
	public Boolean premium_MysticPatterns;

	public int currentFont;

	public Boolean muteSounds;
	public float soundsVolumeSetting;
	public float musicVolumeSetting;
	public float ambienceVolumeSetting;

	public Boolean flashDisabled;
	public float flashDuration;

	public string previousHub;
	public string currentHub;
	public string finalConclusion;
	public Boolean overrideTravel;
	public string nextHub;
	/// <summary>
	/// These fields are typed as Object, so they can hold any value; a serializer that honors the
	/// Serializable attribute can only save a stored value if that value and everything it
	/// references are serializable too.
	/// </summary>
	public Object HubsEnemies;
	public Object HubsTreasures;
	public Object PlayerQuests;
	public Object DisabledObjects;
	public Object ActivatedObjects;
	public Object Items;
	public Object Inspirations;
	public Object UniqueLines;
	public Object DefeatedEnemies;
	public Boolean basicTraining;
	public Boolean hasReassignedInspirations;
	public Boolean hasRetrospected;
	public Boolean newStatSystem;
	public Boolean hasTrained;
	public int maxTrainings;
	public int extraMaxInnerAmplification;
	public int	extraMaxInnerAuthority;
	public int	extraMaxHealth;
	public int extraMaxWillpower;
	public Boolean usedSoulWeave;
	public float capacitySoulWeave;
	public Boolean calledDragon;
	public float innerAmplificationMultiplier;
	public float innerAuthority;
	/// <summary>
	/// Starts as null because the constructor leaves it unset, so it must be assigned before
	/// anything is added.
	/// </summary>
	public List<String> arcanumBonds;
	public int bondingPoints;
	public List<string> recentInspirations;
	public string currentState;
	public PlayerCharacter Player;
	public string equippedFirstOrnament;
	public string equippedSecondOrnament;
	public string equippedCharm;



	/// <summary>
	/// Leaves every field at its default: false for Booleans, zero for numbers and null for
	/// strings, lists and objects.
	/// </summary>
	public PlayerData()
	{
		
	}
}
