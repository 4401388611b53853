/*
 * Rebuilds the battle's target-selection buttons from the current party and enemy lists. It first
 * clears the previous "bTargetButton" objects, then adds group targets, the player, allies and
 * enemies, tagging each button "allied" or "hostile". Within each side, living creatures are
 * handled before fallen ones, so defeated targets still get buttons but come after the living.
 * DisplayTargetInfo runs once all buttons exist.
 */
using Boo.Lang;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

public partial class BattleController : MonoBehaviour
{

	public virtual void DisplayTargetTab() {
		DestroyGameObjects("bTargetButton");
		// Stays false unless some current inspiration has the "conjuration" property; the loop
		// stops at the first match.
		var haveConjurationInspiration = false;
		{
			var inspirationEnumerator = UnityRuntimeServices.GetEnumerator(dataCtrl.Inspirations);
			while (inspirationEnumerator.MoveNext())
			{
				string inspiration = (string)inspirationEnumerator.Current;
				if (ListContains(database.things[inspiration].properties, "conjuration"))
				{
					haveConjurationInspiration = true;
					break;
				}
			}
		}
		if (haveConjurationInspiration)
		{
			// The all-allies target is offered only when such an inspiration is held.
			CreateTargetButton("all_allies", "All\nallies", "allied");
		}
		// The player is always a target, even with no allies or enemies.
		CreateTargetButton("player", "Myself", "allied");
		if (allies.Count > 0)
		{
			{
				// Two passes over the same list: this one keeps allies with health above zero, the
				// next keeps those at zero or below.
				var livingAllyEnumerator = UnityRuntimeServices.GetEnumerator(allies);
				while (livingAllyEnumerator.MoveNext())
				{
					Ally ally = (Ally)livingAllyEnumerator.Current;
					if (ally.health <= 0)
					{
						continue;
					}
					// parseFloat makes the division fractional, so health 15 of 40 gives 37.5,
					// shown as "38%".
					CreateTargetButton(ally.id, ally.name + "\nHealth: " + ally.health + "/" + ally.maxHealth + " (" + ((UnityBuiltins.parseFloat(ally.health) / ally.maxHealth) * 100).ToString("F0") + "%)", "allied");
					UnityRuntimeServices.Update(livingAllyEnumerator, (object)ally);
				}
			}
			{
				var fallenAllyEnumerator = UnityRuntimeServices.GetEnumerator(allies);
				while (fallenAllyEnumerator.MoveNext())
				{
					Ally ally = (Ally)fallenAllyEnumerator.Current;
					if (ally.health > 0)
					{
						continue;
					}
					CreateTargetButton(ally.id, ally.name + "\nHealth: " + ally.health + "/" + ally.maxHealth + " (" + ((UnityBuiltins.parseFloat(ally.health) / ally.maxHealth) * 100).ToString("F0") + "%)", "allied");
					UnityRuntimeServices.Update(fallenAllyEnumerator, (object)ally);
				}
			}
		}
		if (enemies.Count > 0)
		{
			// The all-enemies button exists only while the enemy list is non-empty.
			CreateTargetButton("all_enemies", "All\nenemies", "hostile");
			{
				var livingEnemyEnumerator = UnityRuntimeServices.GetEnumerator(enemies);
				while (livingEnemyEnumerator.MoveNext())
				{
					Enemy enemy = (Enemy)livingEnemyEnumerator.Current;
					if (enemy.health <= 0)
					{
						continue;
					}
					CreateTargetButton(enemy.id, enemy.name + "\nHealth: " + enemy.health + "/" + enemy.maxHealth + " (" + ((UnityBuiltins.parseFloat(enemy.health) / enemy.maxHealth) * 100).ToString("F0") + "%)", "hostile");
					UnityRuntimeServices.Update(livingEnemyEnumerator, (object)enemy);
				}
			}
			{
				var fallenEnemyEnumerator = UnityRuntimeServices.GetEnumerator(enemies);
				while (fallenEnemyEnumerator.MoveNext())
				{
					Enemy enemy = (Enemy)fallenEnemyEnumerator.Current;
					if (enemy.health > 0)
					{
						continue;
					}
					CreateTargetButton(enemy.id, enemy.name + "\nHealth: " + enemy.health + "/" + enemy.maxHealth + " (" + ((UnityBuiltins.parseFloat(enemy.health) / enemy.maxHealth) * 100).ToString("F0") + "%)", "hostile");
					UnityRuntimeServices.Update(fallenEnemyEnumerator, (object)enemy);
				}
			}
		}
		DisplayTargetInfo();
	}
}
