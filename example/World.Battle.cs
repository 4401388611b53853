// The battle's part of the world: a shrine that gives what a fight needs, a watchtower guarded by a hound, and a gate
// guarded by a stone sentinel that strikes back and never lands a blow.
using System.Collections.Generic;
using UnityEngine;

public static partial class World
{
	/// <summary>
	/// Fill calls this after building AllThings with fists and regular clothes, so the lookup of
	/// the fists tag below finds that entry; on a list without it, Find returns null and the Add on
	/// its fightStyles throws.
	/// </summary>
	static partial void BattleThings(Database db)
	{
		// Fists, the weapon every adventure starts with, fight in the fists style.
		db.AllThings.Find(t => t.tag == "fists").fightStyles.Add(fStyle.fists);
		// Thing makes fresh empty lists before it runs the lambda, so usingDescriptions.Add here
		// writes into a list that belongs to this thing alone.
		db.AllThings.Add(Thing("b_ember_dart", thingType.inspiration, "Ember Dart", t =>
		{
			t.damageHitPoints = 1;
			t.willpowerCost = 12;
			t.usingDescriptions.Add("You flick a glowing ember at %e");
		}, thingProperty.fire, thingProperty.tier_1));
		// Its tag is the effect of the shrine's TakeDraught reward in BattleHubs, so the two
		// strings must stay equal.
		db.AllThings.Add(Thing("b_healing_draught", thingType.item, "Healing Draught", t =>
		{
			t.powerFactor = 5;
			t.expendable = true;
		}, thingProperty.life, thingProperty.consumable, thingProperty.heal));
		db.AllThings.Add(Thing("restless_bones", thingType.inspiration, "Restless Bones", t =>
		{
			t.powerFactor = 1.5f;
			t.willpowerCost = 8;
			t.usingDescriptions.Add("You rap the ground and old bones climb out of it");
		}, thingProperty.death, thingProperty.conjuration));

		db.AllThings.Add(Thing("b_leeching_touch", thingType.inspiration, "Leeching Touch", t =>
		{
			t.damageHitPoints = 1;
			t.willpowerCost = 6;
			t.usingDescriptions.Add("You press a cold palm against %e");
		}, thingProperty.death, thingProperty.lifesteal));

		// Adds a move for the same fists style that the fists weapon is given above.
		db.AllWeaponFightMoves.Add(
			new ConstructWeaponFightMove { style = fStyle.fists, fightMove = "You punch the target as hard as you can" });
		// The tag is what the watchtower's enemyList names in BattleHubs, so renaming it means
		// changing both.
		db.AllEnemies.Add(new ConstructEnemy
		{
			tag = "b_ash_hound", name = "Ash Hound", maxHealthHitPoints = 2, attackSpeed = 1, goldPrize = 20,
			description = "A lean grey hound with embers for eyes.",
			attacks = new List<ConstructAttackMove>
			{
				new ConstructAttackMove { flavorText = "snaps at you", damageHitPoints = 0.34f, attackProperties = new List<attackProperty> { attackProperty.precise } },
			},
		});
		// Both attacks read the same; each strikes back and curses, and each misses.
		ConstructAttackMove swing = new ConstructAttackMove
		{
			flavorText = "swings a heavy stone arm at you", damageHitPoints = 0.34f, missChance = 101,
			attackProperties = new List<attackProperty> { attackProperty.retaliation, attackProperty.aberration_curse, attackProperty.inhibition_curse },
		};
		// Both entries of attacks hold the swing declared above, and its tag is what the gate's
		// enemyList names.
		db.AllEnemies.Add(new ConstructEnemy
		{
			tag = "b_stone_sentinel", name = "Stone Sentinel", maxHealthHitPoints = 1.5f, attackSpeed = 2,
			description = "A knight of grey stone, cracked along one arm.",
			attacks = new List<ConstructAttackMove> { swing, swing },
			resistances = new List<damageType> { damageType.elemental },
			vulnerabilities = new List<damageType> { damageType.elemental },
		});
		db.AllAllies.Add(new ConstructAlly
		{
			tag = "skeleton_ranged", name = "Bone Archer", school = thingProperty.death, maxHealthHitPoints = 1, damageTaken = 1, attackSpeed = 1,
			upgrades = new List<ConstructAllyUpgrade>(),
			allyMoves = new List<ConstructAllyMove>
			{
				new ConstructAllyMove { type = moveType.attack, flavorText = "looses a bone arrow at %e", damageHitPoints = 0.34f },
			},
		});
	}

	/// <summary>
	/// Hubs calls this with the Old Mill hub. Parenting all three hubs to start.transform makes
	/// them child hubs of the mill, which Hub's summary calls its destinations.
	/// </summary>
	static partial void BattleHubs(GameObject start)
	{
		GameObject shrine = Hub("Hub_BShrine", start.transform, "Wayside Shrine", "A mossy shrine leans by the road. Gifts for travellers lie on its ledge.");
		// Each reward's effect is a thing tag from BattleThings. These four actions set only
		// button text and label, so time and costs stay at whatever ActionController starts with.
		Action("TakeDraught", shrine.transform, MyEnum.reward, "b_healing_draught", a => { a.buttonText = "Take a healing draught"; a.processingLabel = "Taking..."; });
		Action("ReadEmberScroll", shrine.transform, MyEnum.reward, "b_ember_dart", a => { a.buttonText = "Read the ember scroll"; a.processingLabel = "Reading..."; });
		Action("ReadBoneScroll", shrine.transform, MyEnum.reward, "restless_bones", a => { a.buttonText = "Read the bone scroll"; a.processingLabel = "Reading..."; });
		Action("ReadLeechScroll", shrine.transform, MyEnum.reward, "b_leeching_touch", a => { a.buttonText = "Read the leech scroll"; a.processingLabel = "Reading..."; });
		// Timed here sets a health cost of 5 through h, leaves willpower and gold at 0, and gives
		// an empty conclusion.
		Action("SleepOnStones", shrine.transform, MyEnum.change_current_state, "well-rested",
			a => Timed(a, "Sleep on the cold stones", "Sleeping...", timeType.quick_1s, "", h: 5));
		// The set lambda runs after Hub has assigned the name and description, so it only adds the
		// guard.
		Hub("Hub_BWatchtower", start.transform, "Old Watchtower", "Broken stones ring a cold fire pit at the foot of the tower.", h =>
		{
			h.enemyList = new List<string> { "b_ash_hound" };
			h.locked = "Something growls between the stones.";
			h.clearable = true;
		});
		Hub("Hub_BGate", start.transform, "Sentinel Gate", "A sealed gate stands at the end of the road.", h =>
		{
			h.enemyList = new List<string> { "b_stone_sentinel" };
			h.locked = "A stone figure turns its head towards you.";
			h.clearable = true;
		});
	}
}
