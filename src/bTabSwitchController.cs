/*
 * Drives one battle-tab button whose behavior is chosen by the effect string. OnClick acts on a
 * click, UpdateButton refreshes its label and enabled state from BattleController, and Update runs
 * two timers. The timers are the action countdown and the give-up confirmation window. Controllers
 * and data are found by tag in Awake, so Start can colour the button from the premium setting.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

[Serializable]
public class bTabSwitchController : MonoBehaviour {

	public DataController dataCtrl;
	public GameController gCtrl;
	public Database database;
	public BattleController battleCtrl;

	public string label;
	public string effect;
	public string tab;

	public Text buttonText;
	public Button button;

	public bool confirm;
	public float timer;

	public bool performing;
	public float duration;

	public virtual void  Awake (){

		gCtrl = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		battleCtrl = GameObject.FindGameObjectWithTag("BattleController").GetComponent<BattleController>();
		FindDataController();
		database = GameObject.FindGameObjectWithTag("DataController").GetComponent<Database>();
	}

	public virtual void  Start (){

		button.colors = dataCtrl.premiumButtonColors ? database.premiumColors : database.actionColors;
		buttonText.color = dataCtrl.premiumButtonColors ? database.black : database.white;
		UpdateButton();
	}

	/// <summary>
	/// Each effect returns after its branch, and an unknown effect does nothing.
	/// </summary>
	public virtual void  OnClick (){
		
		if (effect == "confirmTheTarget"){
			dataCtrl.PlaySound("button");
			tab = "bActionTab";
			battleCtrl.ChangeBattleTab(tab);
			return;
		}
		if (effect == "changeTheTarget"){
			dataCtrl.PlaySound("button");
			tab = "bTargetTab";
			battleCtrl.ChangeBattleTab(tab);
			return;
		}
		if (effect == "confirmTheAction"){
			// A second click while counting down cancels the action. The countdown is reset and
			// the idle label is restored.
			if (performing){
				duration = dataCtrl.removeWaiting ? 0 : 3.0f;
				performing = false;
				dataCtrl.PlaySound("buttonStop");
				buttonText.text = label + (duration <= 0 ? String.Empty : "\n[" + duration.ToString("F2") + "s]");
			}else{
				dataCtrl.PlaySound("button");
				duration = dataCtrl.removeWaiting ? 0 : 3.0f;
				performing = true;
			}
			return;
		}
		if (effect == "continueTheBattle"){
			dataCtrl.PlaySound("button");
			// After an action the player returns to target selection while enemies remain;
			// otherwise the battle tab closes.
			if (battleCtrl.AreEnemiesAlive()){
				tab = "bTargetTab";
				battleCtrl.ChangeBattleTab(tab);
			}else{
				battleCtrl.DeactivateBattleTab();
			}
			return;
		}
		if (effect == "giveUpTheBattle"){
			dataCtrl.PlaySound("button");
			// Giving up takes two clicks. The first arms a 1.5 s confirmation, and a click inside
			// that window kills the player.
			if (confirm){
				// Subtracting the current health brings the player to exactly zero.
				dataCtrl.Player.ChangeHealth(-dataCtrl.Player.health);
			}else{
				button.interactable = false;
				confirm = true;
				timer = 1.5f;
			}
			return;
		}
	}

	/// <summary>
	/// The label is reset first, so branches that leave it alone show the plain label.
	/// </summary>
	public virtual void  UpdateButton (){
		
		buttonText.text = label;
		if (effect == "confirmTheTarget"){
			button.interactable = true;
			// Hostile and allied targets are rejected when already dead, and "none" is allowed as
			// an explicit choice.
			if (battleCtrl.currentTargetType == "hostile"){
				if (battleCtrl.IsEnemyDead(battleCtrl.currentTarget)){
					buttonText.text = "Can't target\na fallen enemy";
					button.interactable = false;
				}else{
					buttonText.text = label;
				}
				return;
			}
			if (battleCtrl.currentTargetType == "allied"){
				if (battleCtrl.IsAllyDead(battleCtrl.currentTarget)){
					buttonText.text = "Can't target\na fallen ally";
					button.interactable = false;
				}else{
					buttonText.text = label;
				}
				return;
			}
			if (battleCtrl.currentTargetType == "none"){
				buttonText.text = "Don't target anyone";
				button.interactable = true;
			}
			return;
		}
		if (effect == "changeTheTarget"){
			if (battleCtrl.currentTarget == "none"){
				buttonText.text = "Pick a target";
			}
			return;
		}
		if (effect == "confirmTheAction"){
			// Refreshing also cancels any running countdown, so the button shows the full wait
			// again.
			duration = dataCtrl.removeWaiting ? 0 : 3.0f;
			if (performing){
				dataCtrl.PlaySound("buttonStop");
				performing = false;
			}
			buttonText.text = label + (duration <= 0 ? String.Empty : "\n[" + duration.ToString("F2") + "s]");
			// The button stays disabled until an action has been chosen.
			if (battleCtrl.currentAction == "none" && battleCtrl.currentAction != "general"){
				button.interactable = false;
			}else{
				button.interactable = true;
			}
			return;
		}
		if (effect == "giveUpTheBattle"){
			// Once no enemy is alive, giving up is disabled and the label announces the win.
			if (!(battleCtrl.AreEnemiesAlive())){
				button.interactable = false;
				buttonText.text = "You won the battle!";
			}else{
				button.interactable = true;
				buttonText.text = label;
			}
			return;
		}
		if (effect == "continueTheBattle"){
			if (!(battleCtrl.AreEnemiesAlive())){
				buttonText.text = "Resume exploration";
			}else{
				buttonText.text = label;
			}
			return;
		}
	}

	public virtual void  Update (){
		
		// The countdown shows remaining time each frame. At zero it plays a drum sound and
		// switches to the log tab.
		if (performing){
			duration -= Time.deltaTime;
			buttonText.text = "Performing the action..." + (duration <= 0 ? String.Empty : "\n[" + duration.ToString("F2") + "s]");
			if (duration <= 0){
				performing = false;
				duration = dataCtrl == null ? 3.0f : 0;
				buttonText.text = label + (duration <= 0 ? String.Empty : "\n[" + duration.ToString("F2") + "s]");
				dataCtrl.PlaySound("nativeDrum");
				tab = "bLogTab";
				battleCtrl.ChangeBattleTab(tab);
			}
		}
		if (confirm){
			timer -= Time.deltaTime;
			buttonText.text = "Give up the battle\n[you die]\n[" + timer.ToString("F2") + "s]";
			// From 1.5 s, the button is disabled for the first 0.75 s so a quick double click
			// cannot confirm. It is then clickable for the last 0.75 s, after which the label
			// reverts.
			if (timer <= 0.75f && !(button.interactable)){
				button.interactable = true;
			}
			if (timer <= 0){
				confirm = false;
				buttonText.text = label;
			}
		}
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
