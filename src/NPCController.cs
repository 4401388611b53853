/*
 * An NPC the player talks to through a timed button. Awake turns the chosen timeType into a
 * talking time in seconds and finds the controllers, and Start merges in the random lines of each
 * of the character's npc types from the database. ParseButton starts or cancels the countdown, and
 * Update counts it down and shows the remaining time. When the countdown reaches zero,
 * RandomDialogue picks an eligible line, records unique lines in DataController and has
 * GameController display the text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Linq;
using Array = UnityScript.Lang.Array;
using Hash = Boo.Lang.Hash;
using Random = UnityEngine.Random;

[System.Serializable]
public class NPCController : MonoBehaviour {
	public GameController gCtrl;
	public DataController dataCtrl;
	public Database database;

	/// <summary>
	/// Seconds for each timeType choice. Awake casts the looked-up value to int, so every entry is
	/// stored as an int.
	/// </summary>
	public Hash timeTypes = new Hash {
		{ timeType.quick_1s, 1	},
		{ timeType.instant_0s, 0 },
		{ timeType.short_time_3s, 3	},
		{ timeType.medium_time_5s, 5 },
		{ timeType.long_time_10s, 10 },
		{ timeType.meditation_time_7s, 7 }
	};
	public timeType chooseTalkingTime;
	[HideInInspector]
	public float talkingTime = 1;
	[Space(25)]
	public string characterName;
	[Space(25)]
	public List<string> characterType;

    [Space(25)]
    public bool dead;
	[Space(25)]
	public List<RandomLine> randomLines;
	[Space(50)]
	public RandomLine previousLine;

	[Space(100)]
	public string dialogueText;
	// For waiting purposes
	public float timeLeft;
	public bool inProgress = false;
	public Text buttonTextView;

	public virtual void Awake() {
		talkingTime = (int) timeTypes[chooseTalkingTime];
		timeLeft = talkingTime;
		FindDataController();
		database = GameObject.FindGameObjectWithTag("DataController").GetComponent<Database>();
		gCtrl = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
	}

	public virtual void Start() {
		foreach (string type in characterType) {
			foreach (RandomLine line in database.npcTypes[type].randomLines) {
				randomLines.Add(line);
			}
		}
		GetDialogueButtonText();
	}

	public virtual string GetDialogueButtonText() {
		// Builds the label, for example "Talk to " plus the name plus " [3.00s]" for a 3 second
		// talk. The time suffix is left out when waiting is removed or the talking time is zero or
		// less.
		dialogueText = "Talk to " + characterName + ((dataCtrl.removeWaiting == false) ? ((talkingTime <= 0) ? string.Empty : " [" + talkingTime.ToString("F2") + "s]") : string.Empty);
		return dialogueText;
	}

	// OTHER functions
    public virtual void ParseButton() {
		// Starting a talk first sends Stop to every object tagged ActionButton and resets the
		// countdown. Pressing the button again while talking cancels the talk instead.
		if (inProgress == false) {
			dataCtrl.PlaySound("button");
			StopActions();
			timeLeft 	= talkingTime;
			inProgress	= true;
		}
		else {
			Stop();
			dataCtrl.PlaySound("buttonStop");
		}
    }

	public virtual void Update() {
		// Timer
		if (inProgress == true) {
			timeLeft -= Time.deltaTime;
			buttonTextView.text = "Talking...\n [" + timeLeft.ToString("F2") + "s]";
		}
		// inProgress is cleared before the dialogue runs, so each countdown triggers
		// RandomDialogue only once.
		if (timeLeft <= 0 && inProgress == true) {
			inProgress = false;
			RandomDialogue();
		}
    }

	public virtual void StopActions() {
		var actions = GameObject.FindGameObjectsWithTag("ActionButton");
		foreach (GameObject action in actions) {
			action.SendMessage("Stop");
		}
	}

    public virtual void Stop() {
    	inProgress 	= false;
        buttonTextView.text = dialogueText;
    }

    public virtual void RandomDialogue() {
    	string text = null;

    	List<RandomLine> possibleLines = new List<RandomLine>();
    	List<RandomLine> possibleOnceLines = new List<RandomLine>();

    	// A line is eligible only when both its circumstance check and its CheckUniqueID check
    	// pass. If no line is eligible, the fixed fallback text is shown instead.
    	foreach (RandomLine line in randomLines) {
    		if (line.CheckCircumstance(dataCtrl, database) == true && line.CheckUniqueID(dataCtrl)) {
    			possibleLines.Add(line);
    		}
    	}
    	if (possibleLines.Count < 1) {
    		text = "\"Business as usual.\nThank you for paying me a visit!\"";
    	}
    	else {
    		// Eligible lines with a uniqueID take priority: whenever at least one exists, the pick
    		// is made only among them.
    		foreach (RandomLine line in possibleLines) {
    			if (line.uniqueID != string.Empty && line.CheckUniqueID(dataCtrl) == true) {
    				possibleOnceLines.Add(line);
    			}
    		}
    		RandomLine finalLine = null;
    		// Draws again while the pick equals the previous line, unless there is at most one
    		// eligible line in total.
    		while (true) {
    			if (possibleOnceLines.Count > 0) {
    				finalLine = possibleOnceLines[Random.Range(0, possibleOnceLines.Count)];
    			}
    			else {
    				finalLine = possibleLines[Random.Range(0, possibleLines.Count)];
    			}
    			if (finalLine != previousLine || possibleLines.Count <= 1) {
    				break;
    			}
    		}
    		text = finalLine.content;
    		// The shown line's uniqueID is added to DataController's UniqueLines.
    		if (finalLine.uniqueID != string.Empty) {
    			dataCtrl.UniqueLines.Add(finalLine.uniqueID);
    		}
    		previousLine = finalLine;
    	}

    	// GameController's conclusion is reset before the new text is set, and then the hub and
    	// the final conclusion are redrawn.
    	gCtrl.Flash();
        gCtrl.ResetConclusion();
    	gCtrl.UpdateAction(text);
    	gCtrl.DisplayHub();
        gCtrl.DisplayFinalConclusion();
    }

    public virtual void FindDataController() {
		var controller = GameObject.FindWithTag("DataController");
    	if (controller != null) {
    		dataCtrl = controller.GetComponent<DataController>();
    	}
    	if (dataCtrl == null) {
    		Debug.Log("Cannot find 'DataController' script");
    	}
    }

    public virtual bool Contains(Array a, string obj) {
    	for (var i = 0; i < a.length; i++) {
    	    if (object.Equals(a[i], obj))
    	        return true;
    	}
    	return false;
    }

    public virtual bool ListContains(List<string> l, string obj) {
    	for (var i = 0; i < l.Count; i++) {
    		// Logs each comparison made during the search.
    		Debug.Log("l[i] =" + l[i] + ", obj = " + obj);
    	    if (l[i] == obj)
    	        return true;
    	}
    	return false;
    }
}
