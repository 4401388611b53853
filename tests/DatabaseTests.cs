/*
 * Checks that Database.DefineDictionaries expands one ConstructThing into its base thing, quality
 * variants and iterations, each stored in the things dictionary under its own key. NewDatabase
 * builds the Database on an inactive GameObject and sets every list it reads to empty, so only the
 * given things feed the expansion.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DatabaseTests
{
	static Database NewDatabase(params ConstructThing[] things)
	{
		GameObject go = new GameObject("DataController");
		// Adding the component to an inactive object holds back Unity's Awake, so the lists can be
		// set first.
		go.SetActive(false);
		Database database = go.AddComponent<Database>();
		database.AllSchools = new List<School>();
		database.AllThings = new List<ConstructThing>(things);
		database.AllEnemies = new List<ConstructEnemy>();
		database.AllAllies = new List<ConstructAlly>();
		database.AllQuests = new List<ConstructQuest>();
		database.AllNPCTypes = new List<NPCType>();
		database.AllWeaponFightMoves = new List<ConstructWeaponFightMove>();
		database.weaponFightMoves = new List<WeaponFightMove>();
		return database;
	}

	/// <summary>
	/// Builds an iteration with empty custom texts; the test varies only the affix, prefix,
	/// evolution flag and power factor multiplier.
	/// </summary>
	static Iteration NewIteration(string idAffix, string prefix, bool evolution, float powerFactorMultiplier) => new Iteration
	{
		id_affix = idAffix, prefix = prefix, customName = "", suffix = "", customDescription = "",
		evolution = evolution, powerFactorMultiplier = powerFactorMultiplier, lootCategory = lootType.rare
	};

	[Fact]
	public void QualityVariantsAndIterationsAreBuiltFromOneConstructThing()
	{
		ConstructThing sword = new ConstructThing
		{
			tag = "sword", name = "Sword", type = thingType.weapon, value = 40, powerFactor = 1,
			damageHitPoints = 2.5f, protection = 3, weaponQualitySpread = true, description = "Sharp.",
			properties = new List<thingProperty> { thingProperty.physical }, fightStyles = new List<fStyle> { fStyle.slashing },
			usingDescriptions = new List<string>(),
			iterations = new List<Iteration> { NewIteration("", "Old", true, 0), NewIteration("", "", false, 2), NewIteration("royal", "", true, 0) }
		};
		Database database = NewDatabase(sword);

		database.DefineDictionaries();

		// The base keeps the plain tag, and its description gains a type heading before the
		// construct's text.
		Thing baseSword = database.things["sword"];
		Assert.Equal(15, baseSword.damage);
		Assert.Equal(new List<string> { "physical" }, baseSword.properties);
		Assert.Equal("A weapon.\n\nSharp.", baseSword.description);

		// A quality variant takes a prefixed tag and name and records its base tag. It is worth 72
		// against the base's 40, with 19 damage, no protection and uncommon loot.
		Thing fine = database.things["fine_sword"];
		Assert.Equal("Fine Sword", fine.name);
		Assert.Equal("sword", fine.basedOn);
		Assert.Equal(72, fine.value);
		Assert.Equal(19, fine.damage);
		Assert.Equal(0, fine.protection);
		Assert.Equal("uncommon", fine.lootCategory);
		// Masterwork is unique, has no loot category and is worth 400. No variant is built under a
		// none prefix.
		Thing masterwork = database.things["masterwork_sword"];
		Assert.True(masterwork.unique);
		Assert.Equal("none", masterwork.lootCategory);
		Assert.Equal(400, masterwork.value);
		Assert.False(database.things.ContainsKey("none_sword"));

		// Iterations are keyed by the base tag plus their position, or their affix when one is
		// set. The first and third evolve from the base at tiers 1 and 2. The second does not
		// evolve: it has no base, tier 0, and its multiplier of 2 doubles damage from 15 to 30 and
		// protection from 3 to 6.
		Thing first = database.things["sword_1"];
		Assert.Equal("Old Sword", first.name);
		Assert.Equal(("sword", 1, 15), (first.basedOn, first.tier, first.damage));
		Thing second = database.things["sword_2"];
		Assert.Equal(("", 0, 30, 6f), (second.basedOn, second.tier, second.damage, second.protection));
		Thing royal = database.things["sword_royal"];
		Assert.Equal(("sword", 2, "rare"), (royal.basedOn, royal.tier, royal.lootCategory));
		// One base, ten quality variants and three iterations make 14 entries.
		Assert.Equal(1 + 10 + 3, database.things.Count);
	}
}
