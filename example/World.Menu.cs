// The menu part of the world: the two quests that the menus check (the trial end and New Game Plus), and the
// hubs where a player reaches them.
using System.Collections.Generic;
using UnityEngine;

public static partial class World
{
	static partial void MenuThings(Database db)
	{
		// Passing null for set is allowed, since Thing calls it with ?.Invoke. The tag differs
		// from c_spark, though both things are named Spark.
		db.AllThings.Add(Thing("m_spark", thingType.inspiration, "Spark", null, thingProperty.fire));
		// Finished at state 1, with one description each for states 0 and 1.
		db.AllQuests.Add(Quest(questID.building_reputation, "Building reputation", 1, "The guild has heard of you.", "The guild trusts you now."));
		db.AllQuests.Add(Quest(questID.mature_decision, "Mature decision", 1, "A choice waits at the shrine.", "You have made your choice."));
	}

	static partial void MenuHubs(GameObject start)
	{
		GameObject guild = Hub("Hub_MGuildHall", start.transform, "Guild Hall", "Notices cover the walls of the guild hall.");
		Action("Errand", guild.transform, MyEnum.none, "", a =>
		{
			a.buttonText = "Run an errand for the guild";
			a.processingLabel = "Running the errand...";
			// Both triggers are made without states, so neither has a prerequisite on the quest's
			// current state; one sets 0 and the other sets 1.
			a.questTrigger = new List<QuestTrigger> { Trigger(questID.building_reputation, 0), Trigger(questID.building_reputation, 1) };
		});
		GameObject shrine = Hub("Hub_MShrine", start.transform, "Quiet Shrine", "A small shrine stands among old stones.");
		Action("Decision", shrine.transform, MyEnum.experience_percentage, "1", a =>
		{
			a.buttonText = "Make a mature decision";
			a.processingLabel = "Deciding...";
			// The same pair of triggers as the errand, for the other quest, on an
			// experience_percentage action whose effect is "1".
			a.questTrigger = new List<QuestTrigger> { Trigger(questID.mature_decision, 0), Trigger(questID.mature_decision, 1) };
		});
		Action("Carvings", shrine.transform, MyEnum.reward, "m_spark", a => { a.buttonText = "Study the carvings"; a.processingLabel = "Studying..."; });
	}
}
