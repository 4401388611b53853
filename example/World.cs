// The small world of the example: the Database lists and the hubs of game_mode, in their plainest form.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class World
{
	public const string Start = "Hub_TaleAboutProloc";

	// Each part of the game adds its own things and hubs in a file of its own.
	static partial void HubJobThings(Database db);
	static partial void BattleThings(Database db);
	static partial void CharacterThings(Database db);
	static partial void MenuThings(Database db);
	static partial void HubJobHubs(GameObject start);
	static partial void BattleHubs(GameObject start);
	static partial void CharacterHubs(GameObject start);
	static partial void MenuHubs(GameObject start);

	static readonly string[] schools = { "physical", "fire", "water", "earth", "air", "spirit", "life", "death", "energy", "order", "blood", "chaos" };

	/// <summary>The Database lists and colours, as the DataController object's inspector holds them.</summary>
	public static void Fill(Database db)
	{
		db.AllThings = new List<ConstructThing>
		{
			Thing("fists", thingType.weapon, "Fists", t => t.damageHitPoints = 0.5f, thingProperty.physical),
			Thing("regular_clothes", thingType.outfit, "Regular clothes", null, thingProperty.physical, thingProperty.protection),
		};
		db.AllQuests = new List<ConstructQuest>();
		db.AllNPCTypes = new List<NPCType>();
		db.AllEnemies = new List<ConstructEnemy>();
		db.AllAllies = new List<ConstructAlly>();
		db.AllWeaponFightMoves = new List<ConstructWeaponFightMove>();
		db.AllSchools = new List<School>();
		foreach (string tag in schools)
			db.AllSchools.Add(new School(tag, char.ToUpper(tag[0]) + tag.Substring(1), "The ways of " + tag + ".", new List<string> { tag }, "",
				new Color(0.5f, 0.5f, 0.5f), new ColorBlock(), new Color(0, 0, 0)));
		db.black = new Color(0, 0, 0);
		db.white = new Color(1, 1, 1);
		db.grey = new Color(0.5f, 0.5f, 0.5f);
		db.transparent = new Color(0, 0, 0, 0);
		db.healthColor = new Color(0.8f, 0.2f, 0.2f);
		db.willpowerColor = new Color(0.2f, 0.4f, 0.9f);
		db.meditationColor = new Color(0.6f, 0.8f, 0.9f);
		db.arcanumColor = new Color(0.5f, 0.3f, 0.7f);
		HubJobThings(db);
		BattleThings(db);
		CharacterThings(db);
		MenuThings(db);
	}

	/// <summary>The hubs under the world's root; the root itself is no hub.</summary>
	public static void Hubs(Transform root)
	{
		GameObject start = Hub(Start, root, "Old Mill", "You stand in the yard of an old mill. The wheel creaks in the stream.",
			h => h.allowSaving = true);
		Action("Wait", start.transform, MyEnum.wait, "", a => { a.buttonText = "Wait a while"; a.processingLabel = "Waiting..."; a.chooseTimeConsumed = timeType.short_time_3s; a.conclusion = "Time passes. Nothing happens."; });
		Hub("Hub_Meadow", start.transform, "Meadow", "Tall grass sways around you.", h => h.chooseEnterTime = timeType.quick_1s);
		HubJobHubs(start);
		BattleHubs(start);
		CharacterHubs(start);
		MenuHubs(start);
	}

	public static ConstructThing Thing(string tag, thingType type, string name, Action<ConstructThing> set, params thingProperty[] properties)
	{
		ConstructThing thing = new ConstructThing
		{
			tag = tag, type = type, name = name, properties = new List<thingProperty>(properties), description = "",
			ailmentInflicted = "", iterations = new List<Iteration>(), usingDescriptions = new List<string>(), fightStyles = new List<fStyle>()
		};
		set?.Invoke(thing);
		return thing;
	}

	/// <summary>A quest: its title in the journal, the state that finishes it and each state's description.</summary>
	public static ConstructQuest Quest(questID id, string name, int finishedState, params string[] stateDescriptions) =>
		new ConstructQuest { id = id, name = name, finishedState = finishedState, stateDescriptions = new List<string>(stateDescriptions) };

	/// <summary>A quest in one of the states given.</summary>
	public static QuestRequired InState(questID id, params int[] states) => new QuestRequired { id = id, ifStates = states };

	/// <summary>A listening trigger that sets the quest's state; with states given, only while the quest is in one of them.</summary>
	public static QuestTrigger Trigger(questID id, int newState, params int[] ifStates) => new QuestTrigger
	{
		listening = true, id = id, newState = newState,
		prerequisites = ifStates.Length == 0 ? new List<QuestRequired>() : new List<QuestRequired> { InState(id, ifStates) }
	};

	/// <summary>A timed action's button, label, time, conclusion and costs (willpower, health, gold).</summary>
	public static void Timed(ActionController a, string button, string label, timeType time, string conclusion, int w = 0, int h = 0, int g = 0)
	{
		a.buttonText = button; a.processingLabel = label; a.chooseTimeConsumed = time; a.conclusion = conclusion;
		a.willpowerCost = w; a.healthCost = h; a.goldCost = g;
	}

	/// <summary>A hub: its object's name is its tag; its child hubs are its destinations.</summary>
	public static GameObject Hub(string tag, Transform parent, string name, string description, Action<HubController> set = null)
	{
		GameObject go = Ui.Obj(tag, parent);
		Ui.Add<HubController>(go, h => { h.HubName = name; h.HubDescription = description; set?.Invoke(h); });
		return go;
	}

	/// <summary>An action in a hub, shown as a button.</summary>
	public static ActionController Action(string name, Transform hub, MyEnum type, string effect, Action<ActionController> set = null) =>
		Ui.Add<ActionController>(Ui.Obj(name, hub), a => { a.chooseActionType = type; a.actionEffect = effect; set?.Invoke(a); });
}
