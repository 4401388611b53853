/*
 * Battle rules shared by the partial BattleController: reward rolls for defeated enemies,
 * difficulty scaling of experience and enemy timers, clamped ally health, damage-type grouping and
 * resistance lookup, randomly worded ailments and their cures, and checks that owned inspirations
 * or items meet required properties. Most methods read dataCtrl (player level, difficulty, new
 * game plus, owned things) and database, so FindDataController must have set dataCtrl first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Boo.Lang.Runtime;
using UnityScript.Lang;

public partial class BattleController : MonoBehaviour
{
	/// <summary>
	/// Spawned enemies give nothing. Otherwise the reward is (player level + a tenth of max health,
	/// truncated) times a random 0.8 to 1.2 times the difficulty multiplier. Example: level 10, max
	/// health 55, roll 1.0 and normal difficulty give (10 + 5) * 1 = 15.
	/// </summary>
	public virtual int GetExperienceReward(Enemy  enemy)
	{
		int result;
		if (enemy.spawned)
		{
			result = 0;
		}
		else
		{
			int healthShare = (int)((float)enemy.maxHealth / 10f);
			int experience = (int)((float)(dataCtrl.Player.level + healthShare) * UnityEngine.Random.Range(0.8f, 1.2f) * GetEnemyExperienceMultiplier());
			experience = ((experience < 1) ? 1 : experience);
			if (experience > 0)
			{
				// When site is set this multiplies by 0, so no experience is given despite the
				// minimum of 1 above.
				experience = ((!site) ? 1 : 0) * experience;
			}
			result = experience;
		}
		return result;
	}
	
	/// <summary>
	/// Spawned enemies give no gold. Otherwise goldPrize, looked up by the enemy's tag, is scaled
	/// by a random 0.85 to 1.15 and truncated, so a prize of 100 yields 85 to 115.
	/// </summary>
	public virtual int GetGoldReward(Enemy  enemy)
	{
		int result;
		if (enemy.spawned)
		{
			result = 0;
		}
		else
		{
			int gold = 0;
			if (database.enemies[enemy.tag].goldPrize > 0)
			{
				gold = (int)(database.enemies[enemy.tag].goldPrize * UnityEngine.Random.Range(0.85f, 1.15f));
			}
			else
			{
				gold = 0;
			}
			// In an arena the gold is cut to 67%. For example, 100 becomes 67.
			if (gold > 0)
			{
				gold = (int)((!arena) ? gold : ((float)gold * 0.67f));
			}
			result = gold;
		}
		return result;
	}
	
	/// <summary>
	/// Multipliers are lowest 0.8, low 0.9, normal 1, high 2, higher 5 and extreme 10; an unknown
	/// name keeps 1. New game plus then doubles the value, so extreme gives 20.
	/// </summary>
	public virtual float GetEnemyExperienceMultiplier()
	{
		float result = 1f;
		string difficulty = dataCtrl.gameDifficulty;
		if (difficulty == "lowest")
		{
			result = 0.8f;
		}
		else
		{
			if (difficulty == "low")
			{
				result = 0.9f;
			}
			else
			{
				if (difficulty == "normal")
				{
					result = 1f;
				}
				else
				{
					if (difficulty == "high")
					{
						result = 2f;
					}
					else
					{
						if (difficulty == "higher")
						{
							result = 5f;
						}
						else
						{
							if (difficulty == "extreme")
							{
								result = 10f;
							}
						}
					}
				}
			}
		}
		if (dataCtrl.newGamePlus)
		{
			result *= 2f;
		}
		return result;
	}
	
	/// <summary>
	/// Clamps the result to 0..maxHealth: at 90 of 100, +25 adds only 10; at 10, -25 subtracts only
	/// 10. The int cast truncates fractional changes.
	/// </summary>
	public virtual void ChangeAllyHealth(float  value, Ally ally)
	{
		ally.health = (int)(ally.health + ((ally.health + value > ally.maxHealth) ? (ally.maxHealth - ally.health) : ((ally.health + value < 0f) ? (0f - (float)ally.health) : value)));
	}
	
	/// <summary>
	/// A non-positive attackSpeed counts as 1, so the timer still advances by multiplier.
	/// </summary>
	public virtual void ChangeAllyTimer(Ally  ally, float  multiplier)
	{
		ally.gracePeriod = false;
		ally.timer = ally.timer + ((ally.attackSpeed <= 0f) ? (1f * multiplier) : (ally.attackSpeed * multiplier));
	}
	
	/// <summary>
	/// After the base step, harder settings add 10% (high), 15% (higher) or 30% (extreme) more, and
	/// new game plus adds another 15%. Example: attackSpeed 2, multiplier 1, extreme with new game
	/// plus gives 2 + 0.6 + 0.3 = 2.9.
	/// </summary>
	public virtual void ChangeEnemyTimer(Enemy  enemy, float  multiplier)
	{
		enemy.timer = enemy.timer + ((enemy.attackSpeed <= 0f) ? (1f * multiplier) : (enemy.attackSpeed * multiplier));
		if (dataCtrl.gameDifficulty == "high")
		{
			enemy.timer = enemy.timer + ((enemy.attackSpeed <= 0f) ? (0.1f * multiplier) : (enemy.attackSpeed * 0.1f * multiplier));
		}
		if (dataCtrl.gameDifficulty == "higher")
		{
			enemy.timer = enemy.timer + ((enemy.attackSpeed <= 0f) ? (0.15f * multiplier) : (enemy.attackSpeed * 0.15f * multiplier));
		}
		if (dataCtrl.gameDifficulty == "extreme")
		{
			enemy.timer = enemy.timer + ((enemy.attackSpeed <= 0f) ? (0.3f * multiplier) : (enemy.attackSpeed * 0.3f * multiplier));
		}
		if (dataCtrl.newGamePlus)
		{
			enemy.timer = enemy.timer + ((enemy.attackSpeed <= 0f) ? (0.15f * multiplier) : (enemy.attackSpeed * 0.15f * multiplier));
		}
	}
	
	/// <summary>
	/// Returns the first resistance that covers dmgType, or an empty string. The entries physical,
	/// elemental and magical cover their whole group, as in GetDamageType; any other entry must
	/// equal dmgType. Example: a magical resistance matches death.
	/// </summary>
	public virtual string CheckEnemyResistance(string dmgType, Enemy  enemy)
	{
		string result = string.Empty;
		
		System.Collections.IEnumerator enumerator = enemy.resistances.GetEnumerator();
		while (enumerator.MoveNext())
		{
		object entry = enumerator.Current;
		if(!(entry is string)) entry = Boo.Lang.Runtime.RuntimeServices.Coerce(entry, typeof(string));
		string resistance = (string) entry;
		if (resistance == "physical")
		{
			if ((dmgType == "physical") || (dmgType == "blood"))
			{
				result = resistance;
				break;
			}
		}
		else
		{
			if (resistance == "elemental")
			{
				if ((dmgType == "elemental") || (dmgType == "fire") || (dmgType == "water") || (dmgType == "earth") || (dmgType == "air"))
				{
					result = resistance;
					break;
				}
			}
			else
			{
				if (resistance == "magical")
				{
					if ((dmgType == "magical") || (dmgType == "life") || (dmgType == "death") || (dmgType == "spirit") || (dmgType == "energy") || (dmgType == "order"))
					{
						result = resistance;
						break;
					}
				}
				else
				{
					if (resistance == dmgType)
					{
						result = resistance;
						break;
					}
				}
			}
		}
		
		
		if ((result != string.Empty))
		{
			break;
		}
		
		}
		
		return result;
	}
	
	/// <summary>
	/// Any name outside the three groups, including null, falls back to physical.
	/// </summary>
	public virtual string GetDamageType(string dmg)
	{
		string result = "physical";
		if ((dmg == "physical") || (dmg == "blood"))
		{
			result = "physical";
		}
		if ((dmg == "elemental") || (dmg == "fire") || (dmg == "water") || (dmg == "earth") || (dmg == "air"))
		{
			result = "elemental";
		}
		if ((dmg == "magical") || (dmg == "life") || (dmg == "death") || (dmg == "spirit") || (dmg == "energy") || (dmg == "order"))
		{
			result = "magical";
		}
		return result;
	}
	
	/// <summary>
	/// Integer Random.Range excludes its upper bound, so each roll is 0 to 2. Major joins one of
	/// three adverbs to one of three nouns, such as seriously wounded; an unknown type returns
	/// null.
	/// </summary>
	public virtual string GetAilment(string type)
	{
		string result = null;
		if (type == "minor")
		{
			int roll = UnityEngine.Random.Range(0, 3);
			if (roll == 0)
			{
				result = "hurt";
			}
			else
			{
				if (roll == 1)
				{
					result = "injured";
				}
				else
				{
					if (roll == 2)
					{
						result = "wounded";
					}
				}
			}
		}
		else
		{
			if (type == "minor fatal")
			{
				result = "finished off";
			}
			else
			{
				if (type == "major")
				{
					int adverbRoll = UnityEngine.Random.Range(0, 3);
					if (adverbRoll == 0)
					{
						result = "badly ";
					}
					else
					{
						if (adverbRoll == 1)
						{
							result = "seriously ";
						}
						else
						{
							if (adverbRoll == 2)
							{
								result = "mortally ";
							}
						}
					}
					int nounRoll = UnityEngine.Random.Range(0, 3);
					if (nounRoll == 0)
					{
						result = Boo.Lang.Runtime.RuntimeServices.op_Addition(result, "hurt");
					}
					else
					{
						if (nounRoll == 1)
						{
							result = Boo.Lang.Runtime.RuntimeServices.op_Addition(result, "injured");
						}
						else
						{
							if (nounRoll == 2)
							{
								result = Boo.Lang.Runtime.RuntimeServices.op_Addition(result, "wounded");
							}
						}
					}
				}
				else
				{
					if (type == "major fatal")
					{
						result = "obliterated";
					}
				}
			}
		}
		return result;
	}
	
	/// <summary>
	/// Partially removes the adverb from a major ailment, so mortally wounded becomes wounded;
	/// fully clears it; other types leave it unchanged.
	/// </summary>
	public virtual string CureAilment(string type, string currentAilment)
	{
		if (type == "partially")
		{
			currentAilment = currentAilment.Replace("badly ", string.Empty);
			currentAilment = currentAilment.Replace("seriously ", string.Empty);
			currentAilment = currentAilment.Replace("mortally ", string.Empty);
		}
		else
		{
			if (type == "fully")
			{
				currentAilment = string.Empty;
			}
		}
		return currentAilment;
	}
	
	/// <summary>
	/// Adds dmgType at most once, and only a new entry stores the enemies collection back into
	/// dataCtrl.HubsEnemies under HubTag.
	/// </summary>
	public virtual void TryAddingVulnerability(string dmgType, Enemy  enemy)
	{
		bool added = false;
		if (!ListContains(enemy.vulnerabilities, dmgType))
		{
			enemy.vulnerabilities.Add(dmgType);
			added = true;
		}
		if (added)
		{
			dataCtrl.HubsEnemies[this.HubTag] = enemies;
		}
	}
	
	public virtual bool TryTraveling(HubController  hub)
	{
		return ((hub.passage == "enter") || (hub.passage == "both_ways")) && !enemiesAlive;
	}
	
	/// <summary>
	/// For each required property, scans owned inspirations or items (chosen by method) and takes
	/// the first that passes database.PassRequirement, recording it once in usesThings; one thing
	/// may satisfy several requirements. The result is true only if all are met: no requirements
	/// gives true, and an unknown method fails any non-empty set.
	/// </summary>
	public virtual bool CheckRequirements(string method)
	{
		bool[] requirementsMet = new bool[requiredProperties.Count];
		int i;
		for (i = 0; i < requirementsMet.Length; i++)
		{
			requirementsMet[i] = false;
		}
		// Rebuilt on every call, so usesThings lists only this check's matches.
		usesThings = new Array();
		if (method == "inspiration")
		{
			for (i = 0; i < requiredProperties.Count; i++)
			{
				System.Collections.IEnumerator enumerator = dataCtrl.Inspirations.GetEnumerator();
				while (enumerator.MoveNext())
				{
				object entry = enumerator.Current;
				if(!(entry is string)) entry = Boo.Lang.Runtime.RuntimeServices.Coerce(entry, typeof(string));
				string inspiration = (string) entry;
				if (database.PassRequirement(inspiration, (string) thingProperties[requiredProperties[i]]))
				{
					requirementsMet[i] = true;
					if (!Contains(usesThings, inspiration))
					{
						usesThings.Add(inspiration);
					}
					break;
				}
				
				}
			}
		}
		else
		{
			if (method == "item")
			{
				for (i = 0; i < requiredProperties.Count; i++)
				{
					System.Collections.IEnumerator enumerator = dataCtrl.Items.GetEnumerator();
					while (enumerator.MoveNext())
					{
					object entry = enumerator.Current;
					if(!(entry is string)) entry = Boo.Lang.Runtime.RuntimeServices.Coerce(entry, typeof(string));
					string item = (string) entry;
					if (database.PassRequirement(item, (string) thingProperties[requiredProperties[i]]))
					{
						requirementsMet[i] = true;
						if (!Contains(usesThings, item))
						{
							usesThings.Add(item);
						}
						break;
					}
					
					}
				}
			}
		}
		bool result = true;
		
		for (i = 0; i < requirementsMet.Length; i++)
		{
			if (!requirementsMet[i])
			{
				result = false;
				break;
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// If no object carries the tag, dataCtrl keeps its earlier value; a null dataCtrl is only
	/// logged.
	/// </summary>
	public virtual void FindDataController()
	{
		GameObject gameObject = GameObject.FindWithTag("DataController");
		if (gameObject != null)
		{
			dataCtrl = (DataController) gameObject.GetComponent(typeof(DataController));
		}
		if (dataCtrl == null)
		{
			Debug.Log("Cannot find 'DataController' script");
		}
	}
	
	public virtual bool Contains(Array a, string obj)
	{
		for (int i = 0; i < a.length; i++)
		{
			if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(a[i], obj))
			{
				return true;
			}
		}
		return false;
	}
	
	public virtual bool ListContains(System.Collections.Generic.List<string> l, string obj)
	{
		for (int i = 0; i < l.Count; i++)
		{
			if (System.Convert.ToString(l[i]) == obj)
			{
				return true;
			}
		}
		return false;
	}
	
	public virtual void Main()
	{
	}
}
