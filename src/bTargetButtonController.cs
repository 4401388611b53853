/*
 * Controls one button in the battle target and action lists, set up by buttonType and buttonID.
 * Clicks go to the matching BattleController parser. UpdateButton recomputes costs, the enabled
 * state, the label and the colours. Colours come from the current target, mystery, filter and
 * action in BattleController and from Database entries. Start wires the click listener itself and
 * expects the label Text as the first child.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

[Serializable]
public class bTargetButtonController : MonoBehaviour {
	
	public DataController dataCtrl;
	public GameController gCtrl;
	public Database database;
	public BattleController battleCtrl;

	public Text buttonText;
	public Button button;
	public string buttonLabel;
	public string buttonID;
	public string buttonType;
	public string buttonLog;
	public int willpowerCost;
	public int healthCost;
	public string expend;
	
	public virtual void  Start (){

		gCtrl = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		battleCtrl = GameObject.FindGameObjectWithTag("BattleController").GetComponent<BattleController>();
		FindDataController();
		database = GameObject.FindGameObjectWithTag("DataController").GetComponent<Database>();
		button = this.GetComponent<Button>();
		buttonText = transform.GetChild(0).GetComponent<Text>();
		// The listener is added in code, so the Button's inspector onClick should not also call
		// OnClick.
		button.onClick.AddListener(OnClick);
		UpdateButton();
	}

	public virtual void  OnClick (){
		
		dataCtrl.PlaySound("button");
		// Allied, hostile, mystery and filter buttons have their own parsers. Every other type is
		// treated as an action and also passes its log text, costs and expended item.
		if (buttonType == "allied" || buttonType == "hostile"){
			battleCtrl.ParseTargetButton(buttonID, buttonType);
			return;
		}
		else if (buttonType == "mystery"){
			battleCtrl.ParseMysteryButton(buttonID, buttonType);
			return;
		}
		else if (buttonType == "filter"){
			battleCtrl.ParseFilterButton(buttonID, buttonType);
			return;
		}
		else{
			battleCtrl.ParseActionButton(buttonID, buttonType, buttonLog, willpowerCost, healthCost, expend);
			return;
		}
	}

	public virtual void  UpdateButton (){
		
		bool interactable = true;
		// Costs and the expended item are cleared on each refresh, so a button that changed type
		// keeps no stale values.
		willpowerCost = 0;
		healthCost = 0;
		expend = String.Empty;
		if (buttonType == "item"){
			// Using an expendable item consumes the item itself, so it is shown as "[-item]".
			if (database.things[buttonID].expendable) expend = buttonID;
			buttonText.text = buttonLabel + (willpowerCost <= 0 ? String.Empty : "\n[-" + willpowerCost + " Willpower]") + (healthCost <= 0 ? String.Empty : "\n[-" + healthCost + " Health]") + (expend == String.Empty ? String.Empty : expend == buttonID ? "\n[-item]" : "\n[-" + database.things[expend].name + "]");
		}else if (buttonType == "inspiration"){
			this.willpowerCost = dataCtrl.GetAmplifiedWillpowerCost(this.buttonID);
			this.healthCost = dataCtrl.GetHealthCost(this.buttonID);
			// An inspiration is disabled when the player lacks the willpower.
			if (dataCtrl.Player.willpower < this.willpowerCost) interactable = false;
			// An inspiration is also disabled unless at least 1 health would remain. With 5
			// health, a cost of 4 passes (4 < 4 is false) and a cost of 5 fails.
			if (dataCtrl.Player.health - 1 < this.healthCost) interactable = false;
			buttonText.text = buttonLabel + (willpowerCost <= 0 ? String.Empty : "\n[-" + willpowerCost + " Willpower]") + (healthCost <= 0 ? String.Empty : "\n[-" + healthCost + " Health]") + (expend == String.Empty ? String.Empty : "\n[-" + database.things[expend].name + "]");
		}else if (buttonType == "none"){
			// A "none" button is never clickable.
			interactable = false;
		}
		button.interactable = interactable;

		School school = null;

		// Color the target or filter buttons, to signal whether they are the current ones.

		if (buttonType == "allied"){
			// An ally is highlighted when it is the current target or when all allies are
			// targeted. A dead ally stays greyscale either way.
			if (battleCtrl.currentTarget == buttonID || battleCtrl.currentTarget == "all_allies"){
				if (battleCtrl.IsAllyDead(buttonID)){
					button.colors = database.greyscaleColors;
				}else{
					button.colors = database.arcanumColors;
					buttonText.color = database.white;
				}
			}else{
				if (battleCtrl.IsAllyDead(buttonID)){
					button.colors = database.greyscaleColors;
				}else{
					button.colors = dataCtrl.premiumButtonColors ? database.premiumColors : database.actionColors;
					buttonText.color = dataCtrl.premiumButtonColors ? database.black : database.white;
				}
			}
		}else if (buttonType == "hostile"){
			if (battleCtrl.currentTarget == buttonID || battleCtrl.currentTarget == "all_enemies"){
				// The "all_enemies" button has no enemy of its own, so it is never greyed as dead.
				if (buttonID != "all_enemies"){
					if (battleCtrl.IsEnemyDead(buttonID)){
						button.colors = database.greyscaleColors;
					}else{
						button.colors = database.arcanumColors;
						buttonText.color = database.white;
					}
				}else{
					button.colors = database.arcanumColors;
					buttonText.color = database.white;
				}
			}else {
				if (buttonID != "all_enemies"){
					if (battleCtrl.IsEnemyDead(buttonID)){
						button.colors = database.greyscaleColors;
					}else{
						button.colors = dataCtrl.premiumButtonColors ? database.premiumColors : database.actionColors;
						buttonText.color = dataCtrl.premiumButtonColors ? database.black : database.white;
					}
				}else{
					button.colors = dataCtrl.premiumButtonColors ? database.premiumColors : database.actionColors;
					buttonText.color = dataCtrl.premiumButtonColors ? database.black : database.white;
				}
			}
		}else if (buttonType == "mystery"){
			// "any" is highlighted when no mystery is selected or no one is targeted. Every other
			// mystery button is highlighted only when it is in the current list.
			if (ListContains(battleCtrl.currentMysteries, buttonID) || (buttonID == "any" && (battleCtrl.currentMysteries.Count < 1 || battleCtrl.currentTarget == "none"))){
				button.colors = database.arcanumColors;
				buttonText.color = database.white;
			}else{
				if (buttonID == "any"){
					button.colors = dataCtrl.premiumButtonColors ? database.premiumColors : database.actionColors;
					buttonText.color = dataCtrl.premiumButtonColors ? database.black : database.white;
				}else{
					// Unselected mystery buttons take the colours of the school with the same id.
					button.colors = database.schools[buttonID].colorBlock;
					buttonText.color = database.schools[buttonID].textColor;
				}
			}
		}else if (buttonType == "filter"){
			if (battleCtrl.currentFilter == buttonID){
				button.colors = database.arcanumColors;
				buttonText.color = database.white;
			}else{
				button.colors = dataCtrl.premiumButtonColors ? database.premiumColors : database.actionColors;
				buttonText.color = dataCtrl.premiumButtonColors ? database.black : database.white;
			}
		// Then, color the other action/items buttons, to better signal what they are.
		}else{
			// The chosen action is highlighted before any type-specific colouring.
			if (battleCtrl.currentAction == buttonID){
				button.colors = database.arcanumColors;
				buttonText.color = database.white;
			}else if (buttonType == "inspiration"){
				// Inspirations are coloured by the school named in their first property.
				school = database.schools[database.things[buttonID].properties[0]];
				button.colors = school.colorBlock;
				buttonText.color = school.textColor;
			}else if (buttonType == "item"){
				// Consumables are checked in order: heal, then willpower, then complex
				// restoration. Anything else falls back to its first-property school.
				if (battleCtrl.ListContains(database.things[buttonID].properties, "consumable")){
					if (battleCtrl.ListContains(database.things[buttonID].properties, "heal")){
						button.colors = database.healthColors;
						buttonText.color = database.black;
					}else if (battleCtrl.ListContains(database.things[buttonID].properties, "willpower")){
						button.colors = database.willpowerColors;
						buttonText.color = database.black;
					}else if (battleCtrl.ListContains(database.things[buttonID].properties, "complex restoration")){
						button.colors = database.meditationColors;
						buttonText.color = database.black;
					}else{
						school = database.schools[database.things[buttonID].properties[0]];
						button.colors = school.colorBlock;
						buttonText.color = school.textColor;
					}
				}else{
					school = database.schools[database.things[buttonID].properties[0]];
					button.colors = school.colorBlock;
					buttonText.color = school.textColor;
				}
			}else{
				button.colors = dataCtrl.premiumButtonColors ? database.premiumColors : database.actionColors;
				buttonText.color = dataCtrl.premiumButtonColors ? database.black : database.white;
			}
		}
		// Disabled buttons always get black text, overriding any colour chosen above.
		if (!(button.interactable)){
			buttonText.color = database.black;
		}
	}

	/// <summary>
	/// This is a linear search with string equality, and an empty list returns false.
	/// </summary>
	public virtual bool ListContains (List<string> l, string obj){
		
		for (int i = 0; i < l.Count; i++){
			if (l[i] == obj) return true;
		}
		return false;
	}

	public virtual void  FindDataController (){
		
		GameObject DataControllerObject = GameObject.FindWithTag ("DataController");
		if (DataControllerObject != null){
			dataCtrl = DataControllerObject.GetComponent (typeof(DataController)) as DataController;
		}
		if (dataCtrl == null){
			Debug.Log ("Cannot find 'DataController' script");
		}
	}

}
