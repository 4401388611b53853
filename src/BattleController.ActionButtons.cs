/*
 * Builds and handles the battle screen's action menu and resolves the turn the player confirms.
 * DisplayActionButtons picks which items and inspirations to offer from the current target, target
 * type, filter and mystery selection, and CreateActionButton then drops any that break the
 * targeting rules. ConfirmBattleAction pays the chosen action's costs, applies its own effects,
 * runs the player, ally and battle calculations in that order, and ends the battle once no enemy
 * has health left. The remaining methods find combatants by id and create target buttons and info
 * panels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public partial class BattleController : MonoBehaviour {

	public virtual void DisplayActionButtons() {

		// Destroying the old buttons first also resets bActionButtonCount, which the fallback
		// check at the end of this method relies on.
		DestroyGameObjects("bActionButton");

		// Ids already offered are stored here, so each id gets at most one button even when an
		// inventory list holds several copies or several loops visit it.
		UnityScript.Lang.Array usedIDs = new UnityScript.Lang.Array();

		Thing thing = null;

		string tempThing = null;
		string inspiration = null;
		string recentInspiration = null;

		
		// With no target chosen, only Wait is offered, and only when no filter is set.
		if (currentTarget == "none") {

			if (currentTarget == "none" && currentFilter == "none") CreateActionButton("wait", "Wait", "general", "You abstain from taking any action.");
		
		} else {

			if (currentTargetType == "allied") {

				// For the player, healing and willpower items are listed first, then any other
				// items, then inspirations; usedIDs keeps the later loops from repeating earlier
				// ones.
				if (currentTarget == "player") {

					foreach (string itemID in dataCtrl.Items) {

						tempThing = itemID;
						thing = database.things[tempThing];

						// Only the order is set here; CreateActionButton still decides whether
						// each of these items is shown.
						if (!ListContains(thing.properties, "heal") && !ListContains(thing.properties, "willpower")) continue;
						if (Contains(usedIDs, tempThing)) continue;

						usedIDs.Add(tempThing);

							CreateActionButton(thing.tag, thing.name, "item", string.Empty);

					}


				foreach (string itemID in dataCtrl.Items) {

					tempThing = itemID;

					if (Contains(usedIDs, tempThing)) continue;

					usedIDs.Add(tempThing);
					thing = database.things[tempThing];
					thing = database.things[tempThing];

					CreateActionButton(thing.tag, thing.name, "item", string.Empty);

				}

					foreach (string inspirationID in dataCtrl.Inspirations) {

						tempThing = inspirationID;

						if (Contains(usedIDs, tempThing)) continue;

						usedIDs.Add(tempThing);
						thing = database.things[tempThing];
						thing = database.things[tempThing];

						CreateActionButton(thing.tag, thing.name, "inspiration", string.Empty);

					}

				} else {

					// Inspirations are only offered to the all_allies target; a single ally gets
					// none.
					if (currentTarget == "all_allies") {

						foreach (string inspirationID in dataCtrl.Inspirations) {
							
							tempThing = inspirationID;
							
							if (Contains(usedIDs, tempThing)) continue;
							
							usedIDs.Add(tempThing);
							thing = database.things[tempThing];
							thing = database.things[tempThing];
							
							CreateActionButton(thing.tag, thing.name, "inspiration", string.Empty);
							
						}

					}

					// Offers a choice of enemy for the ally to prefer, plus an empty id meaning no
					// preference.
					if (currentFilter == "primaryTarget") {
						
						CreateActionButton(string.Empty, "No preference", "primaryTarget", string.Empty);

						foreach (Enemy enemy in enemies) {

							// Dead enemies are left out of the list.
							if (enemy.health <= 0) continue;
							// The percentage is health over maxHealth times 100, with no decimals:
							// 30 of 40 health shows as 75%.
							CreateActionButton(enemy.id, enemy.name + "\nHealth: " + enemy.health + "/" + enemy.maxHealth + " (" + (System.Convert.ToSingle(enemy.health) / enemy.maxHealth * 100).ToString("F0") + "%)",  "primaryTarget", string.Empty);
							
						}

					}

				}

			} else if (currentTargetType == "hostile") {

				if (currentTarget == "all_enemies") {

					foreach (string itemID in dataCtrl.Items) {

						tempThing = itemID;

						if (Contains(usedIDs, tempThing)) continue;

						usedIDs.Add(tempThing);
						thing = database.things[tempThing];

						// The bond id goes into usedIDs before it is skipped, so it is only
						// handled by the special check below.
						if (tempThing == "emerald_dragon_bond") continue;

						CreateActionButton(thing.tag, thing.name, "item", string.Empty);

					}

					if (Contains(dataCtrl.Items, "emerald_dragon_bond")) {
						
						thing = database.things["emerald_dragon_bond"];
						
						// The bond is offered only outdoors and only while calledDragon is false.
						if (outdoors && !dataCtrl.calledDragon) CreateActionButton(thing.tag, thing.name, "item", string.Empty);
							
					}



					foreach (string inspirationID in dataCtrl.Inspirations) {

						tempThing = inspirationID;

						if (Contains(usedIDs, tempThing)) continue;

						usedIDs.Add(tempThing);
						thing = database.things[tempThing];
						thing = database.things[tempThing];

						CreateActionButton(thing.tag, thing.name, "inspiration", string.Empty);
					}

				} else {

					if (currentFilter == "none") {

						thing = database.things[dataCtrl.Player.equippedWeapon];

						// The equipped weapon is offered unless a mystery filter is active that
						// does not include the weapon's first property.
						if (currentMysteries.Count < 1 || ListContains(currentMysteries, thing.properties[0])) CreateActionButton(thing.tag, thing.name, "item", string.Empty);
						
						// Recent inspirations come first and are marked used, so the full list
						// after them only adds the rest.
						foreach (string itemID in dataCtrl.recentInspirations) {
							
							recentInspiration = itemID;
							if (Contains(usedIDs, recentInspiration)) continue;
							
							usedIDs.Add(recentInspiration);
							
							thing = database.things[recentInspiration];

							Debug.Log("Recent inspiration: " + thing.name);

							CreateActionButton(thing.tag, thing.name, "inspiration", string.Empty);
							
						}

						foreach (string inspirationID in dataCtrl.Inspirations) {

							inspiration = inspirationID;

							if (Contains(usedIDs, inspiration)) continue;
							
							usedIDs.Add(inspiration);
							
							thing = database.things[inspiration];

							CreateActionButton(thing.tag, thing.name, "inspiration", string.Empty);

						}

					} else {

						foreach (string inspirationID in dataCtrl.Inspirations) {
							
							inspiration = inspirationID;
							
							if (Contains(usedIDs, inspiration)) continue;
							
							usedIDs.Add(inspiration);
							
							thing = database.things[inspiration];
							
							CreateActionButton(thing.tag, thing.name, "inspiration", string.Empty);
							
						}

					}

				}

			}
		}

		// Every created button, including the disabled placeholder, raises the count; if nothing
		// passed the filters, this placeholder is made non-interactable by CreateActionButton.
		if (bActionButtonCount < 1) CreateActionButton("none", "There is no such action available to you right now", "none", string.Empty);

	}


	public virtual void UpdateBattleLog (string text, string type) {

		CreateBattleLog(text, type);

	}



	/// <summary>
	/// Either records an ally's preferred target and returns, or resolves a full turn using the
	/// current action fields.
	/// </summary>
	public virtual void ConfirmBattleAction () {

		GameObject[] objects;
		
		int itemIndex;

		// Choosing a preferred target does not use up a turn: it only sets priority, resets the
		// selection and UI, and returns before any costs or turn steps.
		if (currentActionType == "primaryTarget") {
			
			// currentAction holds the chosen enemy id here, or the empty id for no preference.
			if (currentTarget != "all_allies") FindAllyByID(currentTarget).priority = currentAction;
			else {
				
				foreach (Ally ally in allies) {
				
					ally.priority = currentAction;
				
				}
			
			}




			currentAction = "none";
			currentActionType = "none";

			// For a single hostile target with no filter, the action list is scrolled back to its
			// top.
			if (currentTargetType == "hostile" && currentTarget != "all_enemies" && currentFilter == "none") aBContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
			
			objects = GameObject.FindGameObjectsWithTag("bChangeTabButton");
			
			foreach (GameObject tabButton in objects) tabButton.GetComponent<bTabSwitchController>().UpdateButton();
			
			// This path and the full turn path both reset the action, the scroll and the tab
			// buttons in the same way, but only this one sets returnToTab.
			returnToTab = "bActionTab";

			return;

		}


		Flash();

		// Costs are taken from the player before any effect runs, so they are paid even if the
		// action has no effect below.
		if (currentActionWPCost != 0) dataCtrl.Player.ChangeWillpower(-currentActionWPCost);
		if (currentActionHPCost != 0) dataCtrl.Player.ChangeHealth(-currentActionHPCost);
		if (currentActionExpend != string.Empty) {

			// Only the first matching copy is removed, so one use spends one item even when
			// several copies are held.
			for (itemIndex = 0; itemIndex < dataCtrl.Items.length; itemIndex++) {

				if (object.Equals(dataCtrl.Items[itemIndex], currentActionExpend)) {

					dataCtrl.Items.RemoveAt(itemIndex);
					break;

				}

			}

		}

		// These text buffers are cleared so this turn's results start empty.
		update = string.Empty;
		selfUpdate = string.Empty;
		allyUpdate = string.Empty;
		enemyUpdate = string.Empty;
		preExclamation = string.Empty;
		

		DestroyGameObjects("bLog");
		
		UnityScript.Lang.Array enemiesToTarget = new UnityScript.Lang.Array();

		Thing thing = null;
		
		if (currentActionLog != string.Empty) UpdateBattleLog(currentActionLog, string.Empty);

		// Living allies advance their timers by 1 before any turn is worked out.
		foreach (Ally ally in allies) {

			if (ally.health > 0) {
				
				ChangeAllyTimer(ally, 1f);

			}

			if (ally.priority != string.Empty) {

				// A priority that names a dead enemy is cleared, so the ally stops aiming at it.
				ally.priority = IsEnemyDead(ally.priority) ? string.Empty : ally.priority;

			}

		}


		if (currentTargetType == "hostile") {

			// Item and inspiration actions on a hostile target both pass the action id on to the
			// player's turn.
			switch (currentActionType) {
				case "inspiration":
					enemiesToTarget.Add(currentAction);
					break;
				case "item":
					enemiesToTarget.Add(currentAction);
					break;
			}
		}

		if (currentActionType == "inspiration") {
			
			thing = database.things[currentAction];

			// Self effects apply only to inspirations with blessing, self-cast or magic barrier
			// aimed at the player; conjurations apply only when all allies are targeted.
			if (currentTarget == "player") {

				if (ListContains(thing.properties, "blessing") || ListContains(thing.properties, "self-cast") || ListContains(thing.properties, "magic barrier")) PlayerSelfInspire(thing);

			}

			if (currentTarget == "all_allies") {

				if (ListContains(thing.properties, "conjuration")) AlliesConjuration(thing);

			}
		}

		if (currentActionType == "item") {
			
			thing = database.things[currentAction];
			
			if (currentTarget == "player") {

				if (ListContains(thing.properties, "consumable")) PlayerConsumeItem(thing);

			}

		}

		
		
		// The player acts first, then each living ally, then CalculateBattle resolves the rest of
		// the round for the same target.
		CalculatePlayerBattleTurn(currentTarget, enemiesToTarget);



		foreach (Ally ally in allies) {
			
			if (ally.health <= 0) continue;

			CalculateAllyBattleTurn(ally);

		}


		CalculateBattle(currentTarget);



		// Assumes the battle is over and clears the flag on the first enemy found with health
		// above zero.
		bool noOneAlive = true;

		foreach (Enemy enemy in enemies) {

			if (enemy.health <= 0) continue;

			noOneAlive = false;

			break;

		}



		if (noOneAlive) {

			string endOfBattleText = "The battle has ended.";

			// The summon line is added at most once, when at least one living ally was spawned.
			foreach (Ally ally in allies) {

				if (ally.health <= 0) continue;
				if (!ally.spawned) continue;

				endOfBattleText += "\n\nAll the remaining creatures you have summoned disappear.";

				break;

			}

			// Ally ids restart at zero and the ally list is replaced, so allies do not carry into
			// the next battle.
			allyID = 0;
			allies = new List<Ally>();
			
			UpdateBattleLog(endOfBattleText.Trim(), string.Empty);

		}


		currentAction = "none";
		currentActionType = "none";
		
		if (currentTargetType == "hostile" && currentTarget != "all_enemies" && currentFilter == "none") aBContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
		
		objects = GameObject.FindGameObjectsWithTag("bChangeTabButton");
		
		foreach (GameObject tabButton in objects) tabButton.GetComponent<bTabSwitchController>().UpdateButton();



	}
	


	public virtual void Flash () {

		// Sets the flash flag with a 0.05 timer that marks how long the flash lasts.
		flashTimer = 0.05f;
		flash = true;

	}



	/// <summary>
	/// Scrolls the action info, target info and battle log panels back to their top.
	/// </summary>
	public virtual void SwitchAnchoredPosition () {

		actionInfoContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
		targetInfoContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
		battleLogContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);

	}

	
	
	/// <summary>
	/// Returns the first enemy whose id matches, or null when none does.
	/// </summary>
	public virtual Enemy FindEnemyByID (string id) {
		
		Enemy correspondingEnemy = null;
		
		foreach (Enemy enemy in enemies) {
			
			if (enemy.id == id) {
				
				correspondingEnemy = enemy;
				break;
				
			}
			
		}

		return correspondingEnemy;
		
	}

	/// <summary>
	/// Returns the first ally whose id matches, or null when none does.
	/// </summary>
	public virtual Ally FindAllyByID (string id) {

        Ally correspondingAlly = null;
		
		foreach (Ally ally in allies) {
			
			if (ally.id == id) {
				
				correspondingAlly = ally;
				break;
				
			}
			
		}

		return correspondingAlly;
		
	}





	/// <summary>
	/// The button type picks both the prefab and the panel it goes into; the catch-all ids
	/// all_allies, all_enemies, any and none get their own widths.
	/// </summary>
	public virtual void CreateTargetButton (string buttonID, string buttonText, string buttonType) {

		Transform button = null;

		switch (buttonType) {
			case "allied":
				button = Instantiate(bTargetButton, new Vector3(0f, 0f, 0f), Quaternion.identity);
				if (buttonID == "all_allies") button.GetComponent<RectTransform>().sizeDelta = new Vector2(80f, 80f);
				button.transform.SetParent(aTContent.transform, false);

				break;
			case "hostile":
				button = Instantiate(bTargetButton, new Vector3(0f, 0f, 0f), Quaternion.identity);
				if (buttonID == "all_enemies") button.GetComponent<RectTransform>().sizeDelta = new Vector2(80f, 80f);
				button.transform.SetParent(hTContent.transform, false);
				break;
			case "mystery":
				button = Instantiate(bMysteryButton, new Vector3(0f, 0f, 0f), Quaternion.identity);
				// The any mystery button keeps font 0; the check after this switch stops the
				// current font from replacing it.
				if (buttonID == "any") {
					button.GetComponent<RectTransform>().sizeDelta = new Vector2(70f, 80f);
					button.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[0];
				}
				else {
					button.GetComponent<RectTransform>().sizeDelta = new Vector2(80f, 80f);
					// Other mystery buttons take their colours from the school whose key is the
					// button id.
					button.GetComponent<Button>().colors = database.schools[buttonID].colorBlock;
					button.GetChild(0).GetComponent<Text>().color = database.schools[buttonID].textColor;
				}
				button.transform.SetParent(mFContent.transform, false);
				break;
			case "filter":
				button = Instantiate(bFilterButton, new Vector3(0f, 0f, 0f), Quaternion.identity);
				if (buttonID == "none") button.GetComponent<RectTransform>().sizeDelta = new Vector2(70f, 80f);
				else button.GetComponent<RectTransform>().sizeDelta = new Vector2(170f, 80f);
				button.transform.SetParent(aFContent.transform, false);
				break;
			default:
				button = Instantiate(bActionButton, new Vector3(0f, 0f, 0f), Quaternion.identity);
				button.GetComponent<RectTransform>().sizeDelta = new Vector2(170f, 80f);
				button.transform.SetParent(aBContent.transform, false);
				break;
		}

		button.GetChild(0).GetComponent<Text>().text = buttonText;
		if (buttonType != "mystery" || buttonID != "any") button.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];

		bTargetButtonController buttonController = button.GetComponent<bTargetButtonController>();
		buttonController.buttonID = buttonID;
		buttonController.buttonLabel = buttonText;
		buttonController.buttonType = buttonType;

	}
	
	/// <summary>
	/// Item and inspiration buttons pass a chain of filters and are dropped silently if any fails;
	/// other button types skip all filters.
	/// </summary>
	public virtual void CreateActionButton (string buttonID, string buttonText, string buttonType, string buttonLog) {

		if (buttonType == "inspiration" || buttonType == "item") {


			if (currentTargetType == "allied") {

				// Allied targets never get things that deal damage or are marked non-lethal.
				if (database.things[buttonID].damage > 0 || ListContains(database.things[buttonID].properties, "non-lethal")) return;
				if (currentTarget == "player") {
					if (buttonType == "inspiration" && ListContains(database.things[buttonID].properties, "utility")) return;
					// For the player, an item must be consumable or self-cast; inspirations marked
					// utility are left out.
					if (buttonType == "item" && !ListContains(database.things[buttonID].properties, "consumable") && !ListContains(database.things[buttonID].properties, "self-cast")) return;
				}

				// Conjurations are offered only for all_allies, and everything else is refused for
				// all_allies.
				if (currentTarget == "all_allies") {

					if (!ListContains(database.things[buttonID].properties, "conjuration")) return;

				} else if (ListContains(database.things[buttonID].properties, "conjuration")) return;

			}

			if (currentTargetType == "hostile") {

				// All enemies take only area of effect things and a single enemy never does; in
				// both cases the thing must deal damage or be non-lethal, so a damage 0 item
				// without non-lethal is dropped.
				if (currentTarget == "all_enemies") {

					if (!ListContains(database.things[buttonID].properties, "area of effect")) return;

				} else if (ListContains(database.things[buttonID].properties, "area of effect")) return;

				if (database.things[buttonID].damage == 0 && !ListContains(database.things[buttonID].properties, "non-lethal")) return;
			}
			
			// With mysteries selected, the thing's first property must be one of them.
			if (currentMysteries.Count > 0 && !ListContains(currentMysteries, database.things[buttonID].properties[0]) && currentTarget != "none") return;

			if (buttonType == "inspiration") {

				// An inspiration must carry the filter as a property and must not be passive.
				if (currentFilter != "none" && !ListContains(database.things[buttonID].properties, currentFilter)) return;
				if (ListContains(database.things[buttonID].properties, "passive")) return;

			} else {

				// Items only show with no filter or the item filter.
				if (currentFilter != "none" && currentFilter != "item") return;

			}
		}
		
		Transform button = null;

		button = Instantiate(bActionButton, new Vector3(0f, 0f, 0f), Quaternion.identity);
		button.GetComponent<RectTransform>().sizeDelta = new Vector2(170f, 80f);
		
		button.transform.SetParent(aBContent.transform, false);
		
		button.GetChild(0).GetChild(0).GetComponent<Text>().text = buttonText;
		button.GetChild(0).GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
		
		// The placeholder built with id none and type none cannot be clicked.
		if (buttonID == "none" && buttonType == "none") button.GetComponent<Button>().interactable = false;

		bActionButtonController buttonController = button.GetComponent<bActionButtonController>();
		buttonController.buttonID = buttonID;
		buttonController.buttonLabel = buttonText;
		buttonController.buttonType = buttonType;
		buttonController.buttonLog = buttonLog;
		
		// Counts every button made, so DisplayActionButtons can tell whether the list ended up
		// empty.
		bActionButtonCount++;
		
	}
	
	
	
	public virtual void DestroyGameObjects (string tag) {
		
		GameObject[] objectList = GameObject.FindGameObjectsWithTag(tag);
		
		foreach(GameObject item in objectList) {
			
			Destroy(item);
			
		}
		
	// Only the action button tag has a counter, so only it is reset.
	switch (tag) {
		case "bActionButton": bActionButtonCount = 0; break;
		
	}
		
	}




	public virtual void CreateTargetInfo (string infoText, string infoType) {

		Transform info = Instantiate(bTargetInfo, new Vector3(0f, 0f, 0f), Quaternion.identity);

		School school = null;

		info.transform.SetParent(targetInfoContent.transform, false);
		info.GetChild(0).GetComponent<Text>().text = infoText;
		info.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];

		// A type that names a school gives the school's colours; the other named styles come next,
		// and any other value keeps the prefab's look.
		if (database.schools.ContainsKey(infoType)) {

			school = database.schools[infoType];

			info.GetComponent<Image>().color = school.color;
			info.GetChild(0).GetComponent<Text>().color = school.textColor;
		} else {

			switch (infoType) {
				case "middleTitle": info.GetChild(0).GetComponent<Text>().alignment = TextAnchor.MiddleCenter; break;
				case "middleTitlePlain": 
					info.GetChild(0).GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
					info.GetComponent<Image>().color = database.white;
					info.GetChild(0).GetComponent<Text>().color = database.black;
					break;
				case "allyTitle":
					info.GetChild(0).GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
					// allyTitle reads the school of the ally that is the current target.
					school = database.schools[FindAllyByID(currentTarget).school];

					info.GetComponent<Image>().color = school.color;
					info.GetChild(0).GetComponent<Text>().color = school.textColor;
					break;
				case "plain":
					info.GetComponent<Image>().color = database.white;
					info.GetChild(0).GetComponent<Text>().color = database.black;
					break;
				case "healthColor": info.GetComponent<Image>().color = database.healthColor; break;
				case "willpowerColor": info.GetComponent<Image>().color = database.willpowerColor; break;
				case "arcanumColor":
					info.GetComponent<Image>().color = database.arcanumColor;
					info.GetChild(0).GetComponent<Text>().color = database.white;
					break;
				case "pagePanelColor":
					info.GetComponent<Image>().color = database.pagePanelColor;
					info.GetChild(0).GetComponent<Text>().color = database.black;
					break;

			}

		
		}



		bTargetInfoController infoController = info.GetComponent<bTargetInfoController>();
		infoController.updateInfo = true;
		infoController.timer = 0.03f;
			
		// Text settings are taken at the label's current size so the preferred height below
		// matches how it wraps.
		generationSettings = info.GetChild(0).GetComponent<Text>().GetGenerationSettings(info.GetChild(0).GetComponent<Text>().rectTransform.rect.size);

		// Height is 11 plus the text's preferred height: text needing 40 units gives a 51 unit
		// panel, with width left to the layout.
		info.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 11f + textGen.GetPreferredHeight(infoText, generationSettings));
		
	}

}
