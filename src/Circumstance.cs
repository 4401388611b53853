/*
 * Decides whether the player's state meets a set of conditions: quest states, held inspirations
 * and items, an equipped weapon or outfit, and a minimum max willpower. Check runs CheckQuests
 * first and calls CheckThings only when the quests pass. Quest ids go through the
 * database.questIDs Hashtable to get the string keys used in dataCtrl.PlayerQuests.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Circumstance {

	public List<QuestRequired> questPrerequisites;
	public List<string> itemPrerequisites;
	public List<string> inspirationPrerequisites;
	public string equippedPrerequisite;
	public int willpowerPrerequisite;
	
	public virtual bool Check(DataController dataCtrl, Database database){
		
		bool passed = CheckQuests(dataCtrl, database);
		
		if(passed){
			
			passed = CheckThings(dataCtrl, database);
			
		}
		
		return passed;
		
	}

	/// <summary>
	/// Same rules as QuestTrigger.Check, but without the newState rule. Empty ifStates passes as
	/// soon as the quest is held, and the next prerequisites are still checked.
	/// </summary>
	public virtual bool CheckQuests(DataController dataCtrl, Database database){

        bool passed = true;

        foreach (QuestRequired prereq in questPrerequisites){

            // An id mapped to "none" counts as met. An empty prerequisite list leaves passed at
            // true.
            if( object.Equals(((Hashtable)database.questIDs)[prereq.id], "none")) passed = true;
            
            else{

                if( dataCtrl.PlayerQuests.ContainsKey( (string)((Hashtable)database.questIDs)[prereq.id] ) ){

                    // Fails unless the held state equals a listed one. For example, state 2 with
                    // ifStates {1, 2} passes on the second entry, and the loop then moves on.
                    passed = false;

                    if ( prereq.ifStates.Length < 1 ){
                        
                        passed = true;
                        continue;
                    }

                    foreach (int stateNumber in prereq.ifStates){

                        if( dataCtrl.PlayerQuests[(string)((Hashtable)database.questIDs)[prereq.id]] == stateNumber ){

                            passed = true;
                            break;
                        }
                    }

                    if(!passed){
        
                        break;
                    }

                }

                else {

                    // A quest the player doesn't hold fails the whole check at once.
                    passed = false;
                    break;
                    
                }
            }
        }
            
        return passed;

	}
	
	public virtual bool CheckThings(DataController dataCtrl, Database database){
	
		foreach (string inspiration in inspirationPrerequisites){
			
			if( !dataCtrl.Contains( dataCtrl.Inspirations, inspiration ) ) return false;
			
		}
	
		foreach (string item in itemPrerequisites){
			
			if( !dataCtrl.Contains( dataCtrl.Items, item ) ) return false;					
			
		}
		
		// An empty string means there is no equipment rule. Otherwise the equipped weapon or the
		// equipped outfit may match.
		if ( equippedPrerequisite != string.Empty ){ 
			
			if ( dataCtrl.Player.equippedWeapon == equippedPrerequisite || dataCtrl.Player.equippedOutfit == equippedPrerequisite ) { }
			else { return false; }			
			
		}

	    // Zero means there is no willpower rule. For example, 20 fails against maxWillpower 15 and
	    // passes against 20 or more.
	    if ( willpowerPrerequisite != 0 && willpowerPrerequisite > dataCtrl.Player.maxWillpower ) return false;
		
		return true;
		
	}
	
}
