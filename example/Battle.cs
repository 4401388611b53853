// The battle tab of game_mode: the BattleController with its tabs, contents and prefabs.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>The battle tab's controller; its tab stays hidden until a battle starts.</summary>
	static void BattleObject()
	{
		BattleController battle = Ui.Add<BattleController>(Ui.Obj("BattleController", null, "BattleController"));
		battle.battleTab = Ui.Panel("BattleTab", battle.transform, false);
		Ui.Add<EngineStandIn.Covering>(battle.battleTab);
		battle.HPPanel = Ui.Panel("HPPanel", battle.battleTab.transform);
		battle.HPText = Ui.Label("HPText", battle.HPPanel.transform);
		battle.WPPanel = Ui.Panel("WPPanel", battle.battleTab.transform);
		battle.WPText = Ui.Label("WPText", battle.WPPanel.transform);

		Transform targetTab = (battle.bTargetTab = Ui.Panel("bTargetTab", battle.battleTab.transform)).transform;
		battle.targetInfoContent = Ui.Obj("TargetInfoContent", targetTab);
		battle.aTContent = Ui.Obj("AlliedTargets", targetTab);
		battle.hTContent = Ui.Obj("HostileTargets", targetTab);
		battle.bConfirmTheTarget = TabButton(targetTab, "confirmTheTarget", "Confirm the target");
		TabButton(targetTab, "giveUpTheBattle", "Give up the battle");

		Transform actionTab = (battle.bActionTab = Ui.Panel("bActionTab", battle.battleTab.transform)).transform;
		battle.actionInfoContent = Ui.Obj("ActionInfoContent", actionTab);
		battle.mFContent = Ui.Obj("MysteryFilters", actionTab);
		battle.aFContent = Ui.Obj("ActionFilters", actionTab);
		battle.aBContent = Ui.Obj("ActionButtons", actionTab);
		battle.bChangeTheTarget = TabButton(actionTab, "changeTheTarget", "Change the target");
		battle.bConfirmTheAction = TabButton(actionTab, "confirmTheAction", "Confirm the action");

		Transform logTab = (battle.bLogTab = Ui.Panel("bLogTab", battle.battleTab.transform)).transform;
		battle.battleLogContent = Ui.Obj("BattleLogContent", logTab);
		TabButton(logTab, "continueTheBattle", "Continue the battle");

		battle.bTargetButton = ListButton("bTargetButton");
		battle.bMysteryButton = ListButton("bMysteryButton");
		battle.bFilterButton = ListButton("bFilterButton");
		battle.bTargetInfo = Entry("bTargetInfo");
		battle.bActionInfo = Entry("bActionInfo");
		battle.bLog = Entry("bLog");
		battle.bActionButton = ActionButton();
	}

	/// <summary>A button that switches or ends the battle's tabs, as its effect says.</summary>
	static Button TabButton(Transform tab, string effect, string label) =>
		Ui.Button<bTabSwitchController>(effect, tab, b => b.OnClick, b =>
		{
			b.effect = effect;
			b.label = label;
			b.button = b.GetComponent<Button>();
			b.buttonText = b.transform.GetChild(0).GetComponent<Text>();
		}, label, "bChangeTabButton").GetComponent<Button>();

	/// <summary>A target, mystery or filter button; its script wires its own click.</summary>
	static Transform ListButton(string tag)
	{
		Button button = Ui.Button(tag, null, "", null, tag);
		Ui.Add<bTargetButtonController>(button.gameObject);
		return EngineStandIn.Engine.MakePrefab(button.gameObject).transform;
	}

	/// <summary>An entry of the target info, the action info or the battle log: a panel with its text.</summary>
	static Transform Entry(string tag)
	{
		GameObject entry = Ui.Panel(tag, null, true, tag);
		Ui.Label("Text", entry.transform);
		Ui.Add<bTargetInfoController>(entry);
		return EngineStandIn.Engine.MakePrefab(entry).transform;
	}

	/// <summary>An action: child 0 the button with its label and cost panels, child 2 the panel's button.</summary>
	static Transform ActionButton()
	{
		GameObject root = Ui.Panel("bActionButton", null, true, "bActionButton");
		Ui.Add<Button>(root);
		Transform button = Ui.Button("Button", root.transform).transform;
		Ui.Obj("Frame", root.transform);
		Ui.Add<Button>(Ui.Panel("Panel", root.transform));
		bActionButtonController action = Ui.Add<bActionButtonController>(root);
		action.wpCostPanel = CostPanel(button, "Willpower", out action.wpCostText);
		action.hpCostPanel = CostPanel(button, "Health", out action.hpCostText);
		action.goldCostPanel = CostPanel(button, "Gold", out action.goldCostText);
		action.itemCostPanel = CostPanel(button, "Item", out action.itemCostText);
		return EngineStandIn.Engine.MakePrefab(root).transform;
	}

	static GameObject CostPanel(Transform button, string cost, out Text text)
	{
		GameObject panel = Ui.Panel(cost + "CostPanel", button, false);
		Ui.Label("Caption", panel.transform, cost);
		text = Ui.Label("Cost", panel.transform);
		return panel;
	}
}
