/*
 * Moves a quest through the player's journal when the prerequisite quests are in accepted states.
 * A newState of 0 adds a quest the player doesn't hold yet. Any other value overwrites the state
 * of a held quest. Each change is reported through gCtrl.UpdateAction and a sound, and experience
 * is granted when the quest first reaches its finished state. Check applies the same prerequisite
 * rules as Circumstance.CheckQuests, plus a rule for newState 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

//--------CLASSES--------//

//An action, or reaction to a player action/ inaction.

[System.Serializable]
public class QuestTrigger{

	public bool listening;

	[Space(10)]
	public List<QuestRequired> prerequisites;

	[Space(10)]
	public questID id;
	public int newState;

	public virtual void Activate (DataController dataCtrl, GameController gCtrl, Database database){

		// A trigger whose id maps to "none" does nothing.
		if (object.Equals(((Hashtable)database.questIDs)[id], "none")) return;

		// With newState 0, Check already fails for a held quest. So this block only adds new
		// quests, and the return keeps the block below from running on the quest just added.
		if ( Check(dataCtrl, database) && newState == 0 ){

			if ( !dataCtrl.PlayerQuests.ContainsKey((string)((Hashtable)database.questIDs)[id]) ){
		
				dataCtrl.PlayerQuests.Add ((string)((Hashtable)database.questIDs)[id], 0);
				gCtrl.UpdateAction("New quest added to Journal:\n\"" + database.quests[(string)((Hashtable)database.questIDs)[id]].name + "\"");
				dataCtrl.PlaySound("newQuest");
				return;
			}
		}
		
		// A quest the player doesn't hold yet is left alone: only newState 0 adds it, above.
		if (Check(dataCtrl,database) && dataCtrl.PlayerQuests.ContainsKey((string)((Hashtable)database.questIDs)[id])){
			
			// The previous state is kept so that completion fires only when the state crosses
			// finishedState.
			int previousState = dataCtrl.PlayerQuests[(string)((Hashtable)database.questIDs)[id]];

			dataCtrl.PlayerQuests[(string)((Hashtable)database.questIDs)[id]] = newState;
			Debug.Log ("database.questIDs[id] = " + ((Hashtable)database.questIDs)[id] );
			
			// For example, with finishedState 3, a move from 2 to 3 completes the quest, while a
			// move from 3 to 4 only reports an update.
			if ( database.quests[(string)((Hashtable)database.questIDs)[id]].finishedState <= dataCtrl.PlayerQuests[(string)((Hashtable)database.questIDs)[id]] && database.quests[(string)((Hashtable)database.questIDs)[id]].finishedState > previousState){
				
				dataCtrl.PlaySound("finishQuest");
				// Below level 30 the reward is 1 plus expRequired times 0.34, truncated:
				// expRequired 100 gives 35. From level 30 on it is 1 plus expRequired divided by
				// level, times 10: expRequired 3000 at level 30 gives 1001.
				gCtrl.UpdateAction("Quest has been succesfully completed:\n\"" + database.quests[(string)((Hashtable)database.questIDs)[id]].name + "\"");

                //added 1 point to make sure you will be able to level up if you complete a quest during a boss battle,
                //and have gained enough EXP to trigger a levelup.

				if ( dataCtrl.Player.level < 30 )
				gCtrl.GiveExperience ( (int)( 1 + ( dataCtrl.Player.expRequired * 0.34f ) ), false );
				else
				gCtrl.GiveExperience ( 1 + ( dataCtrl.Player.expRequired / dataCtrl.Player.level ) * 10, false );
				
			}
			
			else {
				
				dataCtrl.PlaySound("updateQuest");
				gCtrl.UpdateAction("Quest updated:\n\"" + database.quests[(string)((Hashtable)database.questIDs)[id]].name + "\"\nCheck Journal for more informations.");
			}
        }
	}

    public virtual bool Check(DataController dataCtrl, Database database)
    {

        bool passed = true;

        foreach (QuestRequired prereq in prerequisites){

            if( object.Equals(((Hashtable)database.questIDs)[prereq.id], "none")) passed = true;
            
            else{

                if( dataCtrl.PlayerQuests.ContainsKey( (string)((Hashtable)database.questIDs)[prereq.id] ) ){

                    // Fails unless the held state matches one of ifStates. A quest that is missing
                    // fails at once, in the else branch below.
                    passed = false;

                    // An empty ifStates list passes as soon as the quest is held; the later
                    // prerequisites are still checked.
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

                    passed = false;
                    break;
                    
                }
            }
        }

        // A start trigger fails for a quest the player already holds, so it can't reset that quest
        // to 0.
        if ( newState == 0 ){            
            if( dataCtrl.PlayerQuests.ContainsKey( (string)((Hashtable)database.questIDs)[id] ) ) passed = false; 
        }
            
        return passed;

	}


}

/// <summary>
/// Names one quest and the states it must be in for a prerequisite to pass.
/// </summary>
[System.Serializable]
public class QuestRequired{

	public questID id;

	/// <summary>
	/// A freshly created entry holds five zeros, which match only state 0.
	/// </summary>
	[Space(5)]
	public int[] ifStates = new int[5];

}
