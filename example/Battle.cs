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
		battle.HPPanel = Ui.Panel("HPPanel", battle.battleTab.transform);
		battle.HPText = Ui.Label("HPText", battle.HPPanel.transform);
		battle.WPPanel = Ui.Panel("WPPanel", battle.battleTab.transform);
		battle.WPText = Ui.Label("WPText", battle.WPPanel.transform);
	}
}
