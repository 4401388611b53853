/*
 * Holds the player's level, health, willpower, experience, gold and equipment, and changes them
 * with clamping. Leveling and death go through its methods.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[System.Serializable]
public class PlayerCharacter
{
	public int level;
	public int maxHealth;
	public int health;
	public int maxWillpower;
	public int willpower;
	public int experience;
	public int expRequired;
	public int inspirationPoints;
	public int gold;
	public string equippedWeapon;
	public string equippedOutfit;
	public float amplificationMin;
	public float amplificationMax;
	public float innerAmplification;

	public PlayerCharacter(int newLevel, int newMaxHealth, int newMaxWillpower)
	{
		this.level = newLevel;
		this.maxHealth = newMaxHealth;
		this.health = this.maxHealth;
		this.maxWillpower = newMaxWillpower;
		this.willpower = this.maxWillpower;
		this.experience = 0;
		// Level 1 needs 4 experience.
		this.expRequired = CalculateRequirement();
		this.inspirationPoints = 0;
		this.gold = 0;
		this.amplificationMin = 0.66f;
		this.amplificationMax = 1.00f;
		this.innerAmplification = 0;
	}

	/// <summary>
	/// Adds experience one point at a time, so one large reward can cause several level-ups, each
	/// resetting experience to 0. At level 1, 10 points level up at 4, then leave 6 of the 16
	/// needed next.
	/// </summary>
	public virtual void GiveExperience(int value, GameController gCtrl)
	{
		gCtrl.UpdateAction("You got " + value + " experience points.");

		for(int i = 0; i < value; i++)
		{
			this.experience += 1;

			if(this.experience >= this.expRequired)
			{
				this.LevelUp();
				gCtrl.dataCtrl.PlaySound("ambientChorus");
				gCtrl.UpdateAction("You leveled up!\nYour power grows.\nLearn a new Inspiration using your Arcanum in Character tab!");
			}
		}
	}

	public virtual int CalculateRequirement()
	{
		int requirement = 0;

		int requiredExpFactor = 4;
		// Four times the level squared: level 3 needs 36.
		requirement = requiredExpFactor * level * level;

		return requirement;
	}

	public virtual void LevelUp()
	{
		this.level += 1;
		this.experience = 0;
		this.expRequired = CalculateRequirement();
		this.inspirationPoints += 1;
		this.maxHealth += 1;
		// Health refills, since ChangeHealth clamps at the new maximum.
		ChangeHealth(this.maxHealth);
		// Uses the new level; reaching level 3 gives (int)(maxWillpower + 2.31), which adds 2.
		this.maxWillpower = (int)(this.maxWillpower + (this.level * 0.77f) );
	}

	public virtual void ChangeWillpower(int value)
	{
		// Clamped to the range 0 to maxWillpower.
		this.willpower = ( (this.willpower + value) >= 0 ) ? ( (this.willpower + value <= maxWillpower) ? (this.willpower + value) : this.maxWillpower) : 0;
	}

	public virtual void ChangeHealth(int value)
	{
		this.health = ( (this.health + value) >= 0 ) ? ( (this.health + value <= maxHealth) ? (this.health + value) : this.maxHealth) : 0;

		// Reaching 0 health loads the death_screen scene.
		if(this.health == 0)
			Die();
	}

	public virtual void ChangeGold(int value, GameController gCtrl)
	{
		if(value < 0)
			gCtrl.UpdateAction("You have lost " + (value*-1) + " Gold.");
		else if(value > 0)
			gCtrl.UpdateAction("You have received " + value + " Gold.");

		// Gold never goes below 0, although the message reports the full amount lost.
		this.gold = ( (this.gold + value) >= 0 ) ? (this.gold + value) : 0;
	}

	public virtual void Die()
	{
		SceneManager.LoadScene("death_screen");
	}
}
