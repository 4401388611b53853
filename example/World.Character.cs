// The character screens' part of the world: a weapon and an outfit, inspirations of two schools, the stone tablet,
// three quests for the journal, and the Old Tower with its top, where the tale ends, and the Mage Rooms after it.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class World
{
	static partial void CharacterThings(Database db)
	{
		db.AllThings.Add(Thing("c_sword", thingType.weapon, "Old sword", t => { t.damageHitPoints = 2; t.description = "Notched, but still sharp."; }, thingProperty.physical));
		db.AllThings.Add(Thing("c_cloak", thingType.outfit, "Grey cloak", t => { t.protection = 0.1f; t.description = "Thick wool that keeps out the wind."; }, thingProperty.air, thingProperty.protection));
		db.AllThings.Add(Thing("unstable_stone_tablet", thingType.character, "Cracked stone tablet", t => t.description = "Its signs shift when you look away.", thingProperty.earth));
		// Fire has one basic and twenty advanced inspirations, enough to learn twenty; water has one of each tier.
		db.AllThings.Add(Thing("c_spark", thingType.inspiration, "Spark", t => t.description = "A spark leaps from your fingers.", thingProperty.fire, thingProperty.tier_1));
		db.AllThings.Add(Thing("c_ember", thingType.inspiration, "Ember", t =>
		{
			t.description = "A coal glows in your palm.";
			for (int i = 2; i <= 20; i++) t.iterations.Add(new Iteration { suffix = i.ToString() });
		}, thingProperty.fire, thingProperty.tier_2));
		db.AllThings.Add(Thing("c_drop", thingType.inspiration, "Drop", t => t.description = "Dew gathers on your skin.", thingProperty.water, thingProperty.tier_1));
		db.AllThings.Add(Thing("c_wave", thingType.inspiration, "Wave", t => t.description = "Water rises and falls at your word.", thingProperty.water, thingProperty.tier_2));
		// The expansion's Mystery, offered for bonding only with the full game.
		db.AllSchools.Find(s => s.tag == "chaos").requirement = "forsaken_arts";
		db.AllQuests.Add(Quest(questID.first_inspiration, "", 1, "A glowing stone in the Old Tower woke the magic in you."));
		db.AllQuests.Add(Quest(questID.bad_news, "", 1, "A letter pinned in the Old Tower tells of a flood upstream.", "You burned the letter. The news stays with you."));
		db.AllQuests.Add(Quest(questID.magic_pond, "", 2, "The pond below the Old Tower shows faces that are not yours.", "", "The pond is still."));
	}

	static partial void CharacterHubs(GameObject start)
	{
		Transform tower = Hub("Hub_CTower", start.transform, "Old Tower", "A crooked tower of grey stone leans over the stream.", h => h.chooseEnterTime = timeType.quick_1s).transform;
		CharacterAction("c_stone", tower, MyEnum.first_inspiration, "c_spark", "Touch the glowing stone", a => a.questTrigger = new List<QuestTrigger> { Trigger(questID.first_inspiration, 0) });
		CharacterAction("", tower, MyEnum.experience_percentage, "10", "Read the old notes");
		CharacterAction("c_scroll", tower, MyEnum.reward, "c_wave", "Read the wet scroll");
		CharacterAction("c_sword", tower, MyEnum.reward, "c_sword", "Take the old sword");
		CharacterAction("c_cloak", tower, MyEnum.reward, "c_cloak", "Take the grey cloak");
		CharacterAction("c_tablet", tower, MyEnum.reward, "unstable_stone_tablet", "Pick up the cracked tablet");
		CharacterAction("", tower, MyEnum.none, "", "Read the pinned letter", a => a.questTrigger = new List<QuestTrigger> { Trigger(questID.bad_news, 0) });
		CharacterAction("", tower, MyEnum.none, "", "Burn the letter", a => { a.questTrigger = new List<QuestTrigger> { Trigger(questID.bad_news, 1, 0) }; a.conclusion = "The letter curls into ash."; });
		CharacterAction("", tower, MyEnum.none, "", "Look into the pond", a => a.questTrigger = new List<QuestTrigger> { Trigger(questID.magic_pond, 0) });

		Transform top = Hub("Hub_CTowerTop", tower, "Tower Top", "Wind sweeps the flat roof. The valley lies below.", h => h.chooseEnterTime = timeType.quick_1s).transform;
		CharacterAction("c_calm", top, MyEnum.text, "learn_meditation", "Gather your thoughts", a => { a.autoExecute = true; a.conclusion = "Up here your mind grows still. You learn to gather your thoughts."; });
		CharacterAction("", top, MyEnum.end_game, "", "Watch the sun set and end your tale");
		// VictoryText sends the player here after the ending.
		Hub("Hub_Monastery_MageRooms", top, "Mage Rooms", "Quiet rooms where old mages rest. Your tale has been told.", h => h.chooseEnterTime = timeType.quick_1s);
	}

	/// <summary>An action of the tower; one with an object id is done once.</summary>
	static void CharacterAction(string objectID, Transform hub, MyEnum type, string effect, string label, Action<ActionController> set = null) =>
		Action(label, hub, type, effect, a =>
		{
			a.objectID = objectID;
			Timed(a, label, "...", timeType.quick_1s, "");
			set?.Invoke(a);
		});
}
