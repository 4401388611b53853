// The hub jobs' part of the world: a village below the mill with a market, a hut, a garden, a training yard and
// a cellar; the things, quests and NPC type they use.
using System.Collections.Generic;
using UnityEngine;

public static partial class World
{
	/// <summary>
	/// Fill calls this first of the four thing methods, after it has made every list, so each Add
	/// here goes onto a list that already exists.
	/// </summary>
	static partial void HubJobThings(Database db)
	{
		// Thing does not touch unique, so this line is what sets it for herb tea.
		db.AllThings.Add(Thing("h_herb_tea", thingType.item, "Herb tea", t => { t.value = 4; t.powerFactor = 4; t.expendable = true; t.unique = false; },
			thingProperty.life, thingProperty.heal, thingProperty.consumable));
		// Lockpicks are the only thing in the world with the unlock property, the one the cellar
		// lists in requiredProperties.
		db.AllThings.Add(Thing("h_lockpicks", thingType.item, "Lockpicks", t => t.value = 20, thingProperty.physical, thingProperty.unlock));
		db.AllThings.Add(Thing("h_old_ring", thingType.valuable, "Old ring", t => t.value = 40, thingProperty.earth));
		// The blessing's tag is the one the self-target menu has a text for.
		db.AllThings.Add(Thing("golden_current", thingType.inspiration, "Golden Current", t => t.willpowerCost = 2, thingProperty.energy, thingProperty.blessing));
		// Replaces the list as a whole; unlock here is the same property the lockpicks and the
		// cellar use.
		db.predefinedLock = new List<thingProperty> { thingProperty.unlock };

		// There are three descriptions, for states 0 to 2, and the quest finishes at 2. The yard's
		// triggers walk it: Lesson sets 0, Stances moves 0 to 1, and Show moves 1 to 2.
		db.AllQuests.Add(Quest(questID.chasing_competence, "Chasing competence", 2,
			"The monk in the training yard will teach you.", "Show the monk what you practised.", "The monk is pleased with you."));
		// The title text is the same string the hut's Offer action has as its effect, so the two
		// must change together.
		db.AllQuests.Add(Quest(questID.herbs_for_the_witch, "Herbs for the witch", 1, "Pick the herbs in the garden for the witch.", "The witch has her herbs."));
		// Likewise, the Lost ring action's effect repeats this title.
		db.AllQuests.Add(Quest(questID.excavating_the_past, "Excavating the past", 1, "The witch lost a ring by the garden fence.", "You dug up the ring."));

		// The witch's characterType names this id.
		db.AllNPCTypes.Add(new NPCType { id = "h_villager", randomLines = new List<RandomLine> { Line("\"The harvest will be late this year.\"") } });
	}

	static partial void HubJobHubs(GameObject start)
	{
		// The village is a child of the mill. Market, hut, garden, yard and cellar are made under
		// it, so they are its destinations.
		Transform village = Hub("Hub_HVillage", start.transform, "Village square", "Houses lean around a well in the middle of the square.", h =>
		{
			h.enterText = "Walk down to the village"; h.enterDescription = "A path leads down to the village.";
			h.leaveText = "Climb back up to the mill"; h.leaveDescription = "The path back up to the mill starts here.";
			h.enableTreasures = true;
			h.musicBackground = new List<musicTrack> { musicTrack.the_journey_begins_short };
			h.ambienceBackground = new List<ambienceTrack> { ambienceTrack.wind_light_ambience };
		}).transform;
		// Timed's w gives a willpower cost of 2; the effect "50" is passed as a string like every
		// effect.
		Action("Sacks", village, MyEnum.gold, "50", a => Timed(a, "Carry flour sacks", "Carrying...", timeType.short_time_3s, "The miller pays you for your help.", w: 2));
		Action("Well", village, MyEnum.change_current_state, "refreshed", a => Timed(a, "Splash your face at the well", "Splashing...", timeType.quick_1s, ""));

		Transform market = Hub("Hub_HMarket", village, "Market", "Stalls with cloth roofs line the street.", h =>
		{
			h.shop = true; h.enableTreasures = true;
			h.musicBackground = new List<musicTrack> { musicTrack.welcome_to_the_marketplace };
			h.ambienceBackground = new List<ambienceTrack> { ambienceTrack.tuvim_city_ambience };
		}).transform;
		Action("Tea", market, MyEnum.reward, "h_herb_tea", a => Timed(a, "Buy herb tea", "Buying...", timeType.quick_1s, "", g: 5));
		// Timed leaves uniquePurchase alone, so setting it after the call keeps it. Here g gives a
		// gold cost of 20, against the tea's 5.
		Action("Lockpicks", market, MyEnum.reward, "h_lockpicks", a => { Timed(a, "Buy lockpicks", "Buying...", timeType.quick_1s, "", g: 20); a.uniquePurchase = true; });

		Transform hut = Hub("Hub_HHut", village, "Witch's hut", "Bundles of dried plants hang from the beams.", h =>
		{
			h.enableTreasures = true;
			h.ambienceBackground = new List<ambienceTrack> { ambienceTrack.tianna_cauldron };
		}).transform;
		Ui.Add<NPCController>(Ui.Obj("Witch", hut), n =>
		{
			// h_villager ties the witch to the NPC type added in HubJobThings.
			n.characterName = "the witch"; n.chooseTalkingTime = timeType.quick_1s; n.characterType = new List<string> { "h_villager" };
			// Only the third entry carries a prerequisite, herbs_for_the_witch in state 0; the
			// second has the empty uniqueID that Line defaults to.
			n.randomLines = new List<RandomLine>
			{
				Line("\"A new face! Come in, and mind the cat.\"", "h_witch_greeting"),
				Line("\"Stir clockwise, never the other way.\""),
				Line("\"Have you picked my herbs yet?\"", "h_witch_herbs", InState(questID.herbs_for_the_witch, 0)),
			};
		});
		Ui.Add<ExamineController>(Ui.Obj("Cauldron", hut), e =>
		{
			e.examinationSubject = "the cauldron"; e.chooseExaminingTime = timeType.quick_1s;
			e.randomLines = new List<RandomLine>
			{
				Line("Something green bubbles inside."), Line("The iron is warm to the touch."),
				// For the monk's pupil (his quest in any state) while the witch waits for her herbs.
				Line("Water simmers, waiting for the herbs.", "", InState(questID.chasing_competence), InState(questID.herbs_for_the_witch, 0)),
			};
		});
		// objectID is set after Timed, which does not assign it.
		Action("Offer", hut, MyEnum.start_quest, "Herbs for the witch", a => { Timed(a, "Offer to pick herbs", "Offering...", timeType.quick_1s, ""); a.objectID = "offer"; });
		Action("Lost ring", hut, MyEnum.start_quest, "Excavating the past", a => { Timed(a, "Ask about her lost ring", "Asking...", timeType.quick_1s, ""); a.objectID = "lost_ring"; });

		Transform garden = Hub("Hub_HGarden", village, "Herb garden", "Rows of herbs grow behind a low fence.", h => h.enableTreasures = true).transform;
		// Trigger can only require states of the quest it sets, so this trigger is written out to
		// require chasing_competence as well. It moves herbs_for_the_witch from 0 to its finished
		// state 1.
		Action("Herbs", garden, MyEnum.gold, "20", a =>
		{
			Timed(a, "Pick herbs for the witch", "Picking...", timeType.short_time_3s, "The witch pays you from afar.");
			// Only the monk's pupil (his quest in any state) picks them, while the witch waits for them.
			a.questTrigger = new List<QuestTrigger> { new QuestTrigger { listening = true, id = questID.herbs_for_the_witch, newState = 1,
				prerequisites = new List<QuestRequired> { InState(questID.chasing_competence), InState(questID.herbs_for_the_witch, 0) } } };
		});
		// Digging finishes the witch's quest for her ring once she has asked; before that it only finds the ring.
		Action("Ring", garden, MyEnum.reward, "h_old_ring", a =>
		{
			Timed(a, "Dig by the fence", "Digging...", timeType.short_time_3s, ""); a.objectID = "ring";
			// Built with no states, this trigger has an empty prerequisite list and sets state 1,
			// the finished state, with no condition on the quest's current state.
			a.questTrigger = new List<QuestTrigger> { Trigger(questID.excavating_the_past, 1) };
		});
		Action("Meditate", garden, MyEnum.meditate, "", a => Timed(a, "Meditate among the herbs", "Meditating...", timeType.meditation_time_7s, ""));
		Action("Back", garden, MyEnum.travel, "back", a => Timed(a, "Leave the way you came", "Leaving...", timeType.quick_1s, ""));

		Transform yard = Hub("Hub_HTrainingYard", village, "Training yard", "Straw dummies stand in a row. An old monk watches.", h => h.leaveText = "Back to the square").transform;
		// Lesson calls no Timed, so it sets no time or costs. Its Trigger has no prerequisite and
		// sets chasing_competence to 0.
		Action("Lesson", yard, MyEnum.text, "learn_meditation", a =>
		{
			a.autoExecute = true; a.objectID = "lesson"; a.conclusion = "The monk teaches you to turn your mind to yourself.";
			a.questTrigger = new List<QuestTrigger> { Trigger(questID.chasing_competence, 0) };
		});
		Action("Teaching", yard, MyEnum.reward, "golden_current", a => { Timed(a, "Listen to the monk's teaching", "Listening...", timeType.short_time_3s, ""); a.objectID = "teaching"; });
		Action("Stances", yard, MyEnum.experience_percentage, "1", a =>
		{
			Timed(a, "Practise the stances", "Practising...", timeType.short_time_3s, "");
			// With 0 given, this sets state 1 only while the quest is in state 0.
			a.questTrigger = new List<QuestTrigger> { Trigger(questID.chasing_competence, 1, 0) };
		});
		// The named arguments come in another order: h gives a health cost of 2 and w a willpower
		// cost of 3.
		Action("Dummies", yard, MyEnum.train_against_dummies, "2", a => Timed(a, "Train against the dummies", "Training...", timeType.medium_time_5s, "", h: 2, w: 3));
		Action("Show", yard, MyEnum.none, "", a =>
		{
			Timed(a, "Show the monk your progress", "Showing...", timeType.short_time_3s, "The monk nods slowly.");
			// Sets state 2, the finished state, only from state 1, so Stances must have run after
			// the lesson first.
			a.questTrigger = new List<QuestTrigger> { Trigger(questID.chasing_competence, 2, 1) };
		});

		Transform cellar = Hub("Hub_HCellar", village, "Cellar", "Cool air and the smell of apples.", h =>
		{
			h.requiredProperties = new List<thingProperty> { thingProperty.unlock };
			h.enterDescription = "A locked door leads down to a cellar.";
		}).transform;
		Action("Sleep", cellar, MyEnum.sleep, "", a => Timed(a, "Sleep on the straw", "Sleeping...", timeType.long_time_10s, ""));
	}

	/// <summary>
	/// Copies the quest array into a new list. With no quests given, as in Line("Something green
	/// bubbles inside."), the prerequisites are empty and uniqueID stays at its empty default.
	/// </summary>
	static RandomLine Line(string content, string uniqueID = "", params QuestRequired[] quests) => new RandomLine
	{
		content = content, uniqueID = uniqueID, circumstance = new Circumstance { questPrerequisites = new List<QuestRequired>(quests) }
	};
}
