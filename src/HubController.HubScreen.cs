/*
 * Builds the screen for the current hub. It picks ambience and music, keeps each hub's enemy list
 * in dataCtrl.HubsEnemies, and builds two text blocks: primary for the hub description and
 * secondary for details. It also creates buttons through gCtrl for fighting, child hubs, NPCs,
 * examinables, actions, the way back to the parent hub, and the self-targeting and equipment
 * menus. Enemy state is worked out first because almost every later button depends on
 * enemiesAlive. Both texts are written to gCtrl.sceneText at the end, unless an active shop filter
 * returns early.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityScript.Lang;

public partial class HubController : MonoBehaviour {

	public virtual void GetHub() {
		HubController baseHub = null;
		// Ambience is chosen only while this hub is the current hub, and an empty ambience list
		// sets it to "none". For any other hub, currentAmbience is left as it was.
		if (dataCtrl.currentHub == HubTag) {
			if (ambience.Count > 0) {
				string chosenAmbience = ambience[Random.Range(0, ambience.Count)];
				dataCtrl.currentAmbience = chosenAmbience;
			} else 
				dataCtrl.currentAmbience = "none";	
		}
		// The first call for a hub registers its enemies under HubTag. Later calls replace the
		// local list with the stored entry, so defeated enemies stay recorded between visits.
		if (dataCtrl.HubsEnemies.ContainsKey(HubTag) != true) {
			dataCtrl.HubsEnemies.Add(HubTag, enemies);
		}
		else {
			enemies = dataCtrl.HubsEnemies[HubTag];
		}
		bool styled = false;
		int buttonCounter = 0;

		ActionController actionButton = null;
		// An empty HubDescription falls back to "You are in the <HubName>."
		string primary = (HubDescription == string.Empty ? "You are in the " + HubName + "." : HubDescription);
		secondary = string.Empty;
		Array subjects = new Array();
		
		List<QuestTrigger>	questTriggers = new List<QuestTrigger>();
		currentlyFighting = new Array();
		
		Thing			tempThing = null;
		bool			isPropertyPresent;
		string			tempProperty = null;

		enemiesAlive = false;
		// The enemy section runs unless the hub is clearable and CheckCleared reports it cleared.
		// A cleared hub leaves enemiesAlive false.
		if ( ( clearable ) == false || ( CheckCleared() ) == false ) {
			foreach (Enemy	tempEnemy in enemies) {
				if (tempEnemy.health > 0) {
					enemiesAlive = true;
					break;
				}
			}

			// Because && binds before ||, this reads as (no living enemies and arena) or
			// meditationDisabled. An arena that still has living enemies adds no notice unless
			// meditation is disabled.
			if (enemiesAlive == false && arena == true || meditationDisabled == true)
				primary = primary + "\n\nYou cannot meditate here.";

			if (enemiesAlive) {
				secondary = secondary + "\n\n" + locked + "\n";
				foreach (Enemy	threat in enemies) {
					if (threat.health > 0) {
						secondary = secondary + "\n- "
								+ (threat.ailment != string.Empty ?
										threat.ailment + " " : string.Empty)
								+ database.enemies[threat.tag].prefix + threat.name + database.enemies[threat.tag].suffix
										+	":"
												+ "\n   has " + threat.health + " health points left;";

						// The resistance multiplier from GetEnemyResistance is shown as the share
						// resisted. For example, a multiplier of 0.25 gives RoundToInt(0.75 * 100)
						// = 75, so the text reads "resists 75% of" that type. A vulnerability line
						// is printed only when that same type is also resisted.
						foreach (object property in ((Hashtable)database.damageTypes).Keys) {
							string tempResistance = (string)((Hashtable)database.damageTypes)[property];

							if (dataCtrl.GetEnemyResistance(tempResistance, threat) < 1) {
								secondary = secondary + "\n   resists "
										+	Mathf.RoundToInt(( 1 - dataCtrl.GetEnemyResistance(tempResistance, threat) ) * 100) + "% of "
										+	tempResistance + " damage;";
								if (ListContains(threat.vulnerabilities, tempResistance))
									secondary = secondary + "\n      has " + tempResistance + " vulnerability;";
							}
						}
					}
					else {
						// Defeated enemies are listed by name only, without the database prefix or
						// suffix.
						secondary = secondary + "\n- "
									+ (threat.ailment != string.Empty ?
											threat.ailment + " " : string.Empty)
									+ threat.name
									+	":"
									+	"\n   has been defeated;";
					}
				}

				// A single engage button is offered whenever any enemy has health above zero.
				gCtrl.CreateActionButton(string.Empty, string.Empty, "Engage the enemy...", "engage_the_enemy", "effect", buttonCounter, 0, 0, 0, "Engaging...", subjects, "You've engaged the enemy.", questTriggers );
			}
		}
		if  ( enemiesAlive ) {
			// The track changes only when the current music is not already a battle track, so
			// re-rendering during a fight keeps the same song playing.
			if ( battleMusic.Count > 0 && ListContains(battleMusic, dataCtrl.currentMusic) == false ) {
				string enemyMusic = null;
				enemyMusic = battleMusic[Random.Range(0, battleMusic.Count)];

				// This rerolls until the pick differs from the last battle track, as long as the
				// list holds another track to pick.
				if ( battleMusic.Exists(track => track != dataCtrl.previousBattleMusic) )
					while ( enemyMusic == dataCtrl.previousBattleMusic )
						enemyMusic = battleMusic[Random.Range(0, battleMusic.Count)];

				dataCtrl.ChangeMusic(enemyMusic, battleMusic);

				// Remembered so the reroll above avoids this track in the next fight.
				dataCtrl.previousBattleMusic = enemyMusic;
			}
		} else {
			// Calm music is picked only for the current hub. Otherwise "none" is passed to
			// ChangeMusic.
			if ( music.Count > 0 && dataCtrl.currentHub == HubTag ) {
				string chosenMusic = music[Random.Range(0, music.Count)];
				dataCtrl.ChangeMusic(chosenMusic, music);
			}
			else {
				Debug.Log("happens when: " + dataCtrl.currentHub + " != " + HubTag + " OR music.Count == " + music.Count);
				Debug.Log("thus, GetHub sets music to: none");
				dataCtrl.ChangeMusic("none", music);
			}
		}

		// The game saves only when saving is allowed and no enemy is alive.
		if ( allowSaving && enemiesAlive == false )
			gCtrl.SaveGame();

		// The parent object's HubController, when present, becomes the destination for the leave
		// button in the passage switch below.
		if ( gameObject.transform.parent.gameObject.GetComponent<HubController>() != null ) 
			baseHub = gameObject.transform.parent.gameObject.GetComponent<HubController>();

		if ( shop ) {
			GetItemSelling();

			/// applies effect when in active shop menu
			if ( sellingFilter != "none" )
				return;
		}

		// Each direct child is checked separately for a hub, an NPC, an examinable and an action
		// component. One child can therefore add several entries.
		foreach ( Transform child in transform ) {
			if ( child.GetComponent<HubController>() != null && child.gameObject.activeSelf ) {
				HubController childHub = child.GetComponent<HubController>();

				// A child hub whose hubRoll is above the player's current luck is hidden.
				if ( childHub.hubRoll > dataCtrl.currentLuck )
					continue;

				bool allowed = true;
				// Travel is allowed only when TryTraveling succeeds and every listening trigger
				// passes Check. Triggers that are not listening are ignored, and the first failing
				// trigger stops the loop.
				if ( TryTraveling(child.GetComponent<HubController>()) ) {
					if ( childHub.questTrigger.Count > 0 )
						foreach ( QuestTrigger trigger in childHub.questTrigger ) {
							if (trigger.listening && trigger.Check(dataCtrl, database) == false) {
								allowed = false;
								break;
							}
					}
				} else
					allowed = false;

				if ( allowed == false )
					continue;

				// The child's enterDescription, when set, replaces the default "You can travel to"
				// line.
				secondary = secondary + (childHub.enterDescription == string.Empty ?	"\n\nYou can travel to " + childHub.HubName + "." :
				"\n\n" + childHub.enterDescription);

				if ( childHub.requiredProperties.Count > 0 ) {
					secondary = secondary + "\n   Requires a thing with one of the following properties:";
					foreach (thingProperty property in childHub.requiredProperties)
						secondary = secondary + "\n   [" + ((Hashtable)database.thingProperties)[property] + "] ";
				}

				// With required properties, the code can add up to two identical travel buttons:
				// one if the item check passes and one if the inspiration check passes. If neither
				// passes, only the requirement text appears.
				if ( childHub.requiredProperties.Count > 0 ) {
						if ( childHub.CheckRequirements("item") )
							gCtrl.CreateActionButton( string.Empty, string.Empty, GenerateButtonText(childHub), "travel", childHub.HubTag, childHub.enterTime, 0, 0, 0, "Traveling...",
								childHub.usesThings, string.Empty, childHub.questTrigger );
						if ( childHub.CheckRequirements("inspiration") )
							gCtrl.CreateActionButton( string.Empty, string.Empty, GenerateButtonText(childHub), "travel", childHub.HubTag, childHub.enterTime, 0, 0, 0, "Traveling...",
								childHub.usesThings, string.Empty, childHub.questTrigger );
				} else
					gCtrl.CreateActionButton( string.Empty, string.Empty, GenerateButtonText(childHub), "travel", childHub.HubTag, childHub.enterTime, 0, 0, 0, "Traveling...",
						childHub.usesThings, string.Empty, childHub.questTrigger );
			}

			// NPC dialogue is offered only for living NPCs and only while no enemy is alive.
			if ( child.GetComponent<NPCController>() != null && child.gameObject.activeSelf ) {
				NPCController npc = child.GetComponent<NPCController>();

				if ( !npc.dead && !enemiesAlive )
					gCtrl.CreateDialogueButton(npc);
			}

			if ( child.GetComponent<ExamineController>() != null && child.gameObject.activeSelf ) {
				ExamineController examine = child.GetComponent<ExamineController>();

				// Examinables are hidden during a fight.
				if (!enemiesAlive)
					gCtrl.CreateExaminationButton(examine);
			}

			if ( child.GetComponent<ActionController>() != null && child.gameObject.activeSelf ) {
				actionButton = child.GetComponent<ActionController>();
				// Random.Range with ints excludes its upper bound, so luckFactor falls in 1 to 1 +
				// rarity. Rarity 0 always gives 1, and rarity 2 gives 1, 2 or 3.
				int luckFactor = Random.Range(1, 2 + actionButton.rarity);

				// Auto-executing actions run here without a button, and only outside combat.
				if ( actionButton.autoExecute && !enemiesAlive ) {
					bool conditionsMet = true;
					// conditionsMet stays true unless a listening trigger fails Check. The loop
					// stops at the first failure.
					if ( actionButton.questTrigger.Count > 0 )
						foreach ( QuestTrigger trigger in actionButton.questTrigger ) {
							if ( trigger.listening && trigger.Check(dataCtrl, database) )
								conditionsMet = true;
							else
							if ( trigger.listening == false )
								conditionsMet = true;
							else {
								conditionsMet = false;
								break;
							}
						}


					// An auto action whose luck roll exceeds currentLuck is skipped for this
					// render and may fire on a later one.
					if ( conditionsMet && luckFactor > dataCtrl.currentLuck )
						continue;

					// The auto action fires only when CheckDisabled passes. It then records its
					// HubTag-prefixed IDs as disabled or activated, activates its triggers,
					// updates the action text and finally applies its effect.
					if ( conditionsMet && actionButton.CheckDisabled(HubTag) ) {
						if (actionButton.objectID != string.Empty)
							dataCtrl.DisabledObjects.Push(HubTag + "_" + actionButton.objectID);
						if (actionButton.enableThis != string.Empty)
							dataCtrl.ActivatedObjects.Push(HubTag + "_" + actionButton.enableThis);
						/// fires off any quest triggers that exist in this object
						foreach ( QuestTrigger trigger in actionButton.questTrigger )
							trigger.Activate(dataCtrl, gCtrl, database);
						/// updates action to reflect the outcome
						if (actionButton.conclusion != string.Empty)
							gCtrl.UpdateAction(actionButton.conclusion);
						/// execute action
						gCtrl.ParseEffect(actionButton.actionType, actionButton.actionEffect);

						// Setting basicTraining here unlocks the targeting menu later in this same
						// call.
						if ( actionButton.actionEffect == "learn_meditation" )
							dataCtrl.basicTraining = true;
					}
				}
				else {
					// Auto-executing actions that are skipped during a fight never become buttons.
					if (actionButton.autoExecute)
						continue;

					// During a fight, only travel actions remain, and only in hubs marked
					// safeToLeave.
					if ( enemiesAlive == true  && ( actionButton.actionType == "travel"  && safeToLeave ) == false )
						continue;

					bool condition = ( actionButton.disabled == true ? false : true );
					bool conditionsMet = true;
					if ( actionButton.questTrigger.Count > 0 )
						foreach ( QuestTrigger trigger in actionButton.questTrigger ) {
							if ( trigger.listening && trigger.Check(dataCtrl, database) )
								conditionsMet = true;
							else
							if ( trigger.listening == false )
								conditionsMet = true;
							else {
								conditionsMet = false;
								break;
							}
						}

					// Passing triggers are required first. A disabled action then needs both
					// CheckEnabled and CheckDisabled to pass, while an enabled action needs only
					// CheckDisabled. Failed triggers force the action hidden.
					if ( actionButton.questTrigger.Count < 1 || conditionsMet == true ) {
						if ( actionButton.disabled ) {
							condition = actionButton.CheckEnabled(HubTag);
							if ( condition == true )
								condition = actionButton.CheckDisabled(HubTag);
						} else
						if ( actionButton.disabled == false )
							condition = actionButton.CheckDisabled(HubTag);
					} else
						condition = false;

					// A unique purchase is hidden once its actionEffect is already among the
					// player's items.
					if ( actionButton.uniquePurchase && Contains(dataCtrl.Items, actionButton.actionEffect) == true )
						condition = false;

					// The luck roll happens on every call, so availability can change between
					// renders. For example, rarity 3 with currentLuck 2 shows the action for rolls
					// 1 and 2 out of 1 to 4.
					if ( condition && luckFactor <= dataCtrl.currentLuck ) {
						string objID = null;

						// IDs are prefixed with HubTag so that matching object names in different
						// hubs stay distinct, using the same format as the auto-execute path.
						if ( actionButton.objectID != string.Empty )
							objID = HubTag + "_" + actionButton.objectID;

						string enableID = null;

						if ( actionButton.enableThis != string.Empty )
							enableID = HubTag + "_" + actionButton.enableThis;

						if ( actionButton.description != string.Empty )
							secondary = secondary + "\n\n" + actionButton.description;

						if ( actionButton.requiredProperties.Count > 0 ) {
							secondary = secondary + "\n   Requires a thing with one of the following properties:";
							foreach (thingProperty property in actionButton.requiredProperties)
								secondary = secondary + "\n   [" + ((Hashtable)database.thingProperties)[property] + "] ";
						}

						// "text" actions add only their description and requirement lines, with no
						// button.
						if ( actionButton.actionType == "text" )
							continue;

						if ( actionButton.requiredProperties.Count > 0 ) {
							if ( actionButton.CheckRequirements("item") ) {
								gCtrl.CreateActionButton( objID, enableID, GenerateButtonText(actionButton), actionButton.actionType, actionButton.actionEffect, CalculateActionDuration(actionButton), actionButton.willpowerCost, actionButton.healthCost, actionButton.goldCost, actionButton.processingLabel,
									actionButton.passedUsing, actionButton.conclusion, actionButton.questTrigger );
								buttonCounter = buttonCounter + 1;
							}
							if ( actionButton.CheckRequirements("inspiration") ) {
								gCtrl.CreateActionButton( objID, enableID, GenerateButtonText(actionButton), actionButton.actionType, actionButton.actionEffect, CalculateActionDuration(actionButton), actionButton.willpowerCost, actionButton.healthCost, actionButton.goldCost, actionButton.processingLabel,
									actionButton.passedUsing, actionButton.conclusion, actionButton.questTrigger );
								buttonCounter = buttonCounter + 1;
							}
						} else {
							gCtrl.CreateActionButton( objID, enableID, GenerateButtonText(actionButton), actionButton.actionType, actionButton.actionEffect, CalculateActionDuration(actionButton), actionButton.willpowerCost, actionButton.healthCost, actionButton.goldCost, actionButton.processingLabel,
								actionButton.passedUsing, actionButton.conclusion, actionButton.questTrigger );
							buttonCounter = buttonCounter + 1;
						}
					}
				}
			}
		}

		// "both_ways" and "leave" both add a return button to the parent hub once enemies are dead
		// or the hub is safeToLeave. "enter", "none" and any other value add nothing.
		switch ( passage ) {
			case "both_ways": {
				if (baseHub != null)
					if (enemiesAlive == false || safeToLeave) {
						// The label is leaveText or "Go to <parent>", followed by the duration
						// text. The travel time is the parent's enterTime.
						gCtrl.CreateActionButton( string.Empty, string.Empty, (leaveText != string.Empty ?
							leaveText : "Go to " + baseHub.HubName) + GetDurationText(baseHub.enterTime), "travel", baseHub.HubTag, baseHub.enterTime,
							0, 0, 0, "Traveling...", subjects, string.Empty, questTriggers );

						secondary = secondary + "\n\n" + (leaveDescription != string.Empty ?
							leaveDescription : "You can travel to " + baseHub.HubName + ".");
					}
				break;
			}
			case "leave": {
				if (baseHub != null)
					if (enemiesAlive == false || safeToLeave) {
						gCtrl.CreateActionButton( string.Empty, string.Empty, (leaveText != string.Empty ?
							leaveText : "Go to " + baseHub.HubName) + GetDurationText(baseHub.enterTime), "travel", baseHub.HubTag, baseHub.enterTime,
							0, 0, 0, "Traveling...", subjects, string.Empty, questTriggers );

						secondary = secondary + "\n\n" + (leaveDescription != string.Empty ?
							leaveDescription : "You can travel to " + baseHub.HubName + ".");
					}
				break;
			}
			case "enter": {
				break;
			}
			case "none": {
				break;
			}
		}

		// Self-targeting and equipment menus appear only after basic training. currentTarget picks
		// which menu is built.
		if (dataCtrl.basicTraining) {
			if (currentTarget == "none") {
				string targetPresumption = "You're targeting yourself right now.";
				// Each stat that is full adds its own line to the text shown when the button is
				// used.
				if (dataCtrl.Player.health >= dataCtrl.Player.maxHealth)
					targetPresumption = targetPresumption + "\nYour health is full.";
				if (dataCtrl.Player.willpower >= dataCtrl.Player.maxWillpower)
					targetPresumption = targetPresumption + "\nYour Willpower is full.";

				gCtrl.CreateActionButton(string.Empty, string.Empty, "About me...", "target", "player", 0, 0,
					0, 0, "Targeting...", subjects, targetPresumption, questTriggers);
			}

			if (currentTarget == "player") {
				GetSelfBlessings();
				GetSelfActions();

				// Meditation requires no living enemies, a non-arena hub and meditation not
				// disabled. The premium flag picks the 3.5-duration variant instead of the
				// 7-duration one.
				if (enemiesAlive == false && arena == false && meditationDisabled == false) {
					if (dataCtrl.premium_ArcaneSupporter)
						gCtrl.CreateActionButton(string.Empty, string.Empty, "Meditate here\nRecover up to 95% health and 100% of your Willpower"
							+ GetDurationText(3.5f) + "\nuse: [Potent Meditation]", "meditate_potently", string.Empty, 3.5f,
						0, 0, 0, "You're emptying your mind...", subjects, string.Empty, questTriggers);
						else
							gCtrl.CreateActionButton(string.Empty, string.Empty, "Meditate here\n+34% health (up to 90%)\n+34% Willpower (up to 100%)"
								+ GetDurationText(7) + "\nuse: [Meditation]", "meditate", string.Empty, 7,
							0, 0, 0, "You're emptying your mind...", subjects, string.Empty, questTriggers);
				}

				if (styled == false) {
					gCtrl.CreateActionButton(string.Empty, string.Empty, "Cancel targeting", "target", "none", 0, 0,
						0, 0, "Canceling...", subjects, string.Empty, questTriggers);
					styled = true;
				}
			}
			else
				if (currentTarget == "equipement") {
					gCtrl.CreateActionButton( string.Empty, string.Empty, "Cancel equipping", "target", "none",
						0, 0, 0, 0, "Canceling...", subjects, string.Empty, questTriggers);
					gCtrl.CreateActionButton( string.Empty, string.Empty, "Equip Weapon...", "target", "equipWeapon",
						0, 0, 0, 0, "Selecting...", subjects, string.Empty, questTriggers);
					gCtrl.CreateActionButton( string.Empty, string.Empty, "Equip Outfit...", "target", "equipOutfit",
						0, 0, 0, 0, "Selecting...", subjects, string.Empty, questTriggers);
				}
				else
					if (currentTarget == "equipWeapon") {
						gCtrl.CreateActionButton( string.Empty, string.Empty, "Cancel equipping", "target", "none",
							0, 0, 0, 0, "Canceling...", subjects, string.Empty, questTriggers );

						// Lists carried weapons except the one already equipped. Items not typed
						// "weapon" in database.things are skipped.
						foreach (string thisThing in dataCtrl.Items) {
							isPropertyPresent = false;

							if ( thisThing == dataCtrl.Player.equippedWeapon )
								continue;

							tempThing = database.things[thisThing];
							if ( tempThing.type != "weapon" )
								continue;

							// A fresh Array is made for each button so each equip button carries
							// only its own item tag.
							subjects = new Array();
							subjects.Add(thisThing);
							gCtrl.CreateActionButton( string.Empty, string.Empty, "Equip " + tempThing.name + "\n["
								+ tempThing.damage + " damage]\n[" + tempThing.amplification + "% amplification]",
								"equip", thisThing, 0, 0, 0, 0, "Equipping...", subjects, string.Empty, questTriggers);
						}
						subjects = new Array();
					}
					else
						if (currentTarget == "equipOutfit") {
							gCtrl.CreateActionButton( string.Empty, string.Empty, "Cancel equipping", "target", "none",
								0, 0, 0, 0, "Canceling...", subjects, string.Empty, questTriggers );

							foreach (string thisThing in dataCtrl.Items) {
								isPropertyPresent = false;

								if ( thisThing == dataCtrl.Player.equippedOutfit )
									continue;

								tempThing = database.things[thisThing];
								if ( tempThing.type != "outfit" )
									continue;

								// Outfits with the "area of effect" property are left out of the
								// equip list.
								foreach ( string property in tempThing.properties ) {
									tempProperty = property;
									if ( tempProperty == "area of effect" ) {
										isPropertyPresent = true;
										break;
									}
								}

								if ( isPropertyPresent == true )
									continue;

								subjects = new Array();
								subjects.Add(thisThing);
								gCtrl.CreateActionButton( string.Empty, string.Empty, "Equip " + tempThing.name + "\n["
									+ tempThing.protection + " protection]\n[" + tempThing.amplification + "% amplification]",
									"equip", thisThing, 0, 0, 0, 0, "Equipping...", subjects, string.Empty, questTriggers);
							}
							subjects = new Array();
						}
		}

		// The secondary block is added after a "***" separator only when it is not empty.
		gCtrl.sceneText.text = primary + ( secondary == string.Empty ? string.Empty : "\n\n\n***" + secondary );
	}
}
