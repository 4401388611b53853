using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Boo.Lang.Runtime;
using UnityScript.Lang;

public partial class BattleController : MonoBehaviour
{
	/// <summary>
	/// Experience for defeating an enemy. Spawned enemies give none, and outside a site the reward
	/// is never below 1.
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
			// Health adds a tenth of itself to the base, truncated. For example, 95 max health
			// adds 9.
			int num = (int)((float)enemy.maxHealth / 10f);
			// The player's level plus the health share, varied by ±20% and scaled by difficulty.
			// For example, level 5 plus 9 at roll 1.0 on "high" (×2) gives 28.
			int num2 = (int)((float)(dataCtrl.Player.level + num) * UnityEngine.Random.Range(0.8f, 1.2f) * GetEnemyExperienceMultiplier());
			num2 = ((num2 < 1) ? 1 : num2);
			bool flag = num2 > 0;
			if (flag)
			{
				// On a site the reward is zeroed after the floor of 1, so sites never give
				// experience.
				num2 = (int)(((!site) ? 1 : 0) * num2);
			}
			result = num2;
		}
		return result;
	}
	
	/// <summary>
	/// Gold for defeating an enemy, from the database prize keyed by the enemy's tag, varied by
	/// ±15%. Spawned enemies give none.
	/// </summary>
	public virtual int GetGoldReward(Enemy  enemy)
	{
		int i;
		if (enemy.spawned)
		{
			i = 0;
		}
		else
		{
			int num = 0;
			bool flag = database.enemies[enemy.tag].goldPrize > 0;
			if (flag)
			{
				float num2 = database.enemies[enemy.tag].goldPrize * UnityEngine.Random.Range(0.85f, 1.15f);
				num = (int)num2;
			}
			else
			{
				num = 0;
			}
			// In an arena the gold is cut to 67%. For example, 100 becomes 67.
			bool flag2 = num > 0;
			if (flag2)
			{
				num = (int)((!arena) ? num : ((float)num * 0.67f));
			}
			i = num;
		}
		return i;
	}
	
	/// <summary>
	/// Difficulty names that are not listed leave the multiplier at 1. New game plus then doubles
	/// whatever was chosen, so "extreme" with new game plus gives 20.
	/// </summary>
	public virtual float GetEnemyExperienceMultiplier()
	{
		float result = 1f;
		string text = dataCtrl.gameDifficulty;
		string text2 = text;
		if (text2 == "lowest")
		{
			result = 0.8f;
		}
		else
		{
			if (text2 == "low")
			{
				result = 0.9f;
			}
			else
			{
				if (text2 == "normal")
				{
					result = 1f;
				}
				else
				{
					if (text2 == "high")
					{
						result = 2f;
					}
					else
					{
						if (text2 == "higher")
						{
							result = 5f;
						}
						else
						{
							if (text2 == "extreme")
							{
								result = 10f;
							}
						}
					}
				}
			}
		}
		bool newGamePlus = dataCtrl.newGamePlus;
		if (newGamePlus)
		{
			result *= 2f;
		}
		return result;
	}
	
	/// <summary>
	/// Adds value to health but clamps the result to 0..maxHealth. A heal past full stops at max,
	/// and damage past zero stops at 0.
	/// </summary>
	public virtual void ChangeAllyHealth(float  value, Ally ally)
	{
		ally.health = (int)((float)(ally.health + (float)((ally.health + value > ally.maxHealth) ? (ally.maxHealth - ally.health) : ((ally.health + value < 0f) ? (0f - (float)ally.health) : value))));
	}
	
	/// <summary>
	/// Advancing the timer ends the ally's grace period. An attack speed of zero or less counts as
	/// 1.
	/// </summary>
	public virtual void ChangeAllyTimer(Ally  ally, float  multiplier)
	{
		ally.gracePeriod = false;
		ally.timer = (float)(ally.timer + (float)(((float)ally.attackSpeed <= 0f) ? (1f * multiplier) : ((float)ally.attackSpeed * multiplier)));
	}
	
	/// <summary>
	/// Enemy timers advance like ally timers. "high", "higher" and "extreme" add 10%, 15% and 30%
	/// of the step, and new game plus adds another 15% on top.
	/// </summary>
	public virtual void ChangeEnemyTimer(Enemy  enemy, float  multiplier)
	{
		enemy.timer = (float)(enemy.timer + (float)(((float)enemy.attackSpeed <= 0f) ? (1f * multiplier) : ((float)enemy.attackSpeed * multiplier)));
		bool b = dataCtrl.gameDifficulty == "high";
		if (b)
		{
			enemy.timer = (float)(enemy.timer + (float)(((float)enemy.attackSpeed <= 0f) ? (0.1f * multiplier) : ((float)enemy.attackSpeed * 0.1f * multiplier)));
		}
		b = dataCtrl.gameDifficulty == "higher";
		if (b)
		{
			enemy.timer = (float)(enemy.timer + (float)(((float)enemy.attackSpeed <= 0f) ? (0.15f * multiplier) : ((float)enemy.attackSpeed * 0.15f * multiplier)));
		}
		b = dataCtrl.gameDifficulty == "extreme";
		if (b)
		{
			enemy.timer = (float)(enemy.timer + (float)(((float)enemy.attackSpeed <= 0f) ? (0.3f * multiplier) : ((float)enemy.attackSpeed * 0.3f * multiplier)));
		}
		if (dataCtrl.newGamePlus)
		{
			enemy.timer = (float)(enemy.timer + (float)(((float)enemy.attackSpeed <= 0f) ? (0.15f * multiplier) : ((float)enemy.attackSpeed * 0.15f * multiplier)));
		}
	}
	
	/// <summary>
	/// Returns the first resistance that covers dmgType, or an empty string if none does. The broad
	/// resistances "physical", "elemental" and "magical" cover their whole families, and any other
	/// entry must match exactly.
	/// </summary>
	public virtual string CheckEnemyResistance(string dmgType, Enemy  enemy)
	{
		string result = string.Empty;
		
		System.Collections.IEnumerator enumerator = enemy.resistances.GetEnumerator();
		while (enumerator.MoveNext())
		{
		object __item = enumerator.Current;
		// Resistance entries are untyped and are coerced to string before comparing.
		if(!(__item is string)) __item = Boo.Lang.Runtime.RuntimeServices.Coerce(__item, typeof(string));
		string text = (string) __item;
		string text2 = text;
		string text3 = text2;
		if (text3 == "physical")
		{
			if ((dmgType == "physical") || (dmgType == "blood"))
			{
				result = text;
				break;
			}
		}
		else
		{
			if (text3 == "elemental")
			{
				if ((dmgType == "elemental") || (dmgType == "fire") || (dmgType == "water") || (dmgType == "earth") || (dmgType == "air"))
				{
					result = text;
					break;
				}
			}
			else
			{
				if (text3 == "magical")
				{
					if ((dmgType == "magical") || (dmgType == "life") || (dmgType == "death") || (dmgType == "spirit") || (dmgType == "energy") || (dmgType == "order"))
					{
						result = text;
						break;
					}
				}
				else
				{
					if (text == dmgType)
					{
						result = text;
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
	/// Maps a specific damage type to its family. Unknown types fall back to "physical".
	/// </summary>
	public virtual string GetDamageType(string dmg)
	{
		string result = "physical";
		bool flag = (((dmg == "physical") || (dmg == "blood"))?1:0) != 0;
		if (flag)
		{
			result = "physical";
		}
		bool flag2 = (dmg == "elemental") || (dmg == "fire") || (dmg == "water") || (dmg == "earth") || (dmg == "air");
		if (flag2)
		{
			result = "elemental";
		}
		bool flag3 = (dmg == "magical") || (dmg == "life") || (dmg == "death") || (dmg == "spirit") || (dmg == "energy") || (dmg == "order");
		if (flag3)
		{
			result = "magical";
		}
		return result;
	}
	
	/// <summary>
	/// Returns a random injury phrase for the given severity, or null for an unknown severity.
	/// "major" joins one of three adverbs, each ending in a space, with one of three nouns, giving
	/// nine combinations.
	/// </summary>
	public virtual string GetAilment(string type)
	{
		string result = null;
		string text = type;
		string text2 = text;
		if (text2 == "minor")
		{
			int num = UnityEngine.Random.Range(0, 3);
			if (num == 0)
			{
				result = "hurt";
			}
			else
			{
				if (num == 1)
				{
					result = "injured";
				}
				else
				{
					if (num == 2)
					{
						result = "wounded";
					}
				}
			}
		}
		else
		{
			if (text2 == "minor fatal")
			{
				result = "finished off";
			}
			else
			{
				if (text2 == "major")
				{
					int num2 = UnityEngine.Random.Range(0, 3);
					if (num2 == 0)
					{
						result = "badly ";
					}
					else
					{
						if (num2 == 1)
						{
							result = "seriously ";
						}
						else
						{
							if (num2 == 2)
							{
								result = "mortally ";
							}
						}
					}
					int num3 = UnityEngine.Random.Range(0, 3);
					if (num3 == 0)
					{
						result = Boo.Lang.Runtime.RuntimeServices.op_Addition(result, "hurt");
					}
					else
					{
						if (num3 == 1)
						{
							result = Boo.Lang.Runtime.RuntimeServices.op_Addition(result, "injured");
						}
						else
						{
							if (num3 == 2)
							{
								result = Boo.Lang.Runtime.RuntimeServices.op_Addition(result, "wounded");
							}
						}
					}
				}
				else
				{
					if (text2 == "major fatal")
					{
						result = "obliterated";
					}
				}
			}
		}
		return result;
	}
	
	/// <summary>
	/// "partially" strips the severity adverbs so that, for example, "badly hurt" becomes "hurt".
	/// "fully" clears the ailment, and any other type returns it unchanged.
	/// </summary>
	public virtual string CureAilment(string type, string currentAilment)
	{
		string text = type;
		string text2 = text;
		if (text2 == "partially")
		{
			// currentAilment must not be null on these paths, because Replace is called on it.
			currentAilment = currentAilment.Replace("badly ", string.Empty);
			currentAilment = currentAilment.Replace("seriously ", string.Empty);
			currentAilment = currentAilment.Replace("mortally ", string.Empty);
		}
		else
		{
			if (text2 == "fully")
			{
				currentAilment = string.Empty;
			}
		}
		return currentAilment;
	}
	
	/// <summary>
	/// Adds each vulnerability only once. The hub's stored enemy list is overwritten only when
	/// something was actually added.
	/// </summary>
	public virtual void TryAddingVulnerability(string dmgType, Enemy  enemy)
	{
		bool flag = false;
		bool flag2 = !ListContains(enemy.vulnerabilities, dmgType);
		if (flag2)
		{
			enemy.vulnerabilities.Add(dmgType);
			flag = true;
		}
		if (flag)
		{
			dataCtrl.HubsEnemies[this.HubTag] = enemies;
		}
	}
	
	/// <summary>
	/// Travel needs an entering or two-way passage and no enemies left alive.
	/// </summary>
	public virtual bool TryTraveling(HubController  hub)
	{
		bool flag = (((((hub.passage == "enter") || (hub.passage == "both_ways")))?1:0) != 0 && !enemiesAlive) ? true : false;
		return flag;
	}
	
	/// <summary>
	/// True when every required property is met by at least one owned inspiration or item,
	/// depending on method. Each match is recorded once in usesThings. An empty requirement list
	/// passes, and an unknown method fails unless that list is empty.
	/// </summary>
	public virtual bool CheckRequirements(string method)
	{
		bool[] array = new bool[requiredProperties.Count];
		int i;
		for (i = 0; i < array.Length; i++)
		{
			array[i] = false;
		}
		// usesThings is rebuilt on every call, so it only reflects the most recent check.
		usesThings = new Array();
		string text = method;
		string text2 = text;
		if (text2 == "inspiration")
		{
			for (i = 0; i < requiredProperties.Count; i++)
			{
				System.Collections.IEnumerator enumerator = dataCtrl.Inspirations.GetEnumerator();
				while (enumerator.MoveNext())
				{
				object __item = enumerator.Current;
				if(!(__item is string)) __item = Boo.Lang.Runtime.RuntimeServices.Coerce(__item, typeof(string));
				string text5 = (string) __item;
				bool flag2 = database.PassRequirement(text5, (string) thingProperties[requiredProperties[i]]);
				if (flag2)
				{
					array[i] = true;
					bool flag3 = !Contains(usesThings, text5);
					if (flag3)
					{
						usesThings.Add(text5);
					}
					// Only the first thing that meets each requirement is recorded.
					break;
				}
				
				}
			}
		}
		else
		{
			if (text2 == "item")
			{
				for (i = 0; i < requiredProperties.Count; i++)
				{
					System.Collections.IEnumerator enumerator2 = dataCtrl.Items.GetEnumerator();
					while (enumerator2.MoveNext())
					{
					object __item = enumerator2.Current;
					if(!(__item is string)) __item = Boo.Lang.Runtime.RuntimeServices.Coerce(__item, typeof(string));
					string text6 = (string) __item;
					bool flag4 = database.PassRequirement(text6, (string) thingProperties[requiredProperties[i]]);
					if (flag4)
					{
						array[i] = true;
						bool flag5 = !Contains(usesThings, text6);
						if (flag5)
						{
							usesThings.Add(text6);
						}
						break;
					}
					
					}
				}
			}
		}
		bool result = true;
		
		bool[] array3 = array;
		for (i = 0; i < array3.Length; i++)
		{
			if (!array3[i])
			{
				result = false;
				break;
			}
		}
		
		return result;
	}
	
	public virtual void FindDataController()
	{
		GameObject gameObject = GameObject.FindWithTag("DataController");
		bool flag = gameObject != null;
		if (flag)
		{
			dataCtrl = (DataController) gameObject.GetComponent(typeof(DataController));
		}
		bool flag2 = dataCtrl == null;
		if (flag2)
		{
			Debug.Log("Cannot find 'DataController' script");
		}
	}
	
	/// <summary>
	/// Membership test on an untyped Array, comparing with Boo runtime equality.
	/// </summary>
	public virtual bool Contains(Array a, string obj)
	{
		for (int i = 0; i < a.length; i++)
		{
			bool flag = Boo.Lang.Runtime.RuntimeServices.EqualityOperator(a[i], obj);
			if (flag)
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
			bool flag = System.Convert.ToString(l[i]) == obj;
			if (flag)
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
