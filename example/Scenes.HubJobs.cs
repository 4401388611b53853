// The hub jobs' part of the game page: the treasure chest prefabs that GameController places in treasure hubs.
using UnityEngine;

public static partial class Scenes
{
	static partial void HubJobPage(GameController game)
	{
		game.TreasureTitle.text = "A treasure chest";
		game.openingTreasureTime = 0.5f;
		game.TreasureChest = Chest("TreasureChest", MyEnum.open_treasure_chest, a =>
		{
			a.buttonText = "Open the treasure chest"; a.processingLabel = "Opening..."; a.chooseTimeConsumed = timeType.short_time_3s;
			a.description = "A treasure chest stands half hidden in the grass.";
		});
		game.TreasureChestNearby = Chest("TreasureChestNearby", MyEnum.none, a =>
		{
			a.buttonText = "Search the surroundings"; a.processingLabel = "Searching..."; a.chooseTimeConsumed = timeType.short_time_3s;
			a.conclusion = "You have found a treasure chest!";
		});
	}

	/// <summary>A prefab holding one ActionController; its objectID and enabling are set where it is placed.</summary>
	static GameObject Chest(string name, MyEnum type, System.Action<ActionController> set)
	{
		GameObject go = Ui.Obj(name);
		Ui.Add<ActionController>(go, a => { a.chooseActionType = type; set(a); });
		return EngineStandIn.Engine.MakePrefab(go);
	}
}
