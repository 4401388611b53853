/*
 * Runs a timed "examine" button that picks a line to show through the GameController when its
 * countdown ends. Awake sets the duration from the chosen time type and finds the DataController,
 * Database and GameController. Start gathers candidate lines from the database's NPC types named
 * in examinationType. ParseButton starts or cancels the countdown, and Update runs it and then
 * calls RandomDialogue. RandomDialogue filters the lines by their circumstances and prefers lines
 * not yet in examinedLines.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

[System.Serializable]
public class ExamineController : MonoBehaviour {


	public GameController gCtrl;

	public DataController dataCtrl;

	public Database database;
	
	public Boo.Lang.Hash timeTypes = new Boo.Lang.Hash () {
		{timeType.quick_1s, 1},
		{timeType.instant_0s, 0},
		{timeType.short_time_3s, 3},
		{timeType.medium_time_5s, 5},
		{timeType.long_time_10s, 10},
		{timeType.meditation_time_7s, 7}
	};
	
	public timeType chooseExaminingTime;

	[HideInInspector]
	public float talkingTime;

	
	[Space(25)]
	public string examinationSubject;

	[Space(25)]
	public List<string> examinationType;

	[Space(25)]
	public List<RandomLine> randomLines;

	[Space(50)]
	public RandomLine previousLine;
	
	public List<string> examinedLines;

	[Space(100)]
	public string dialogueText;
	
	public float timeLeft;

	public bool inProgress;

	public Text buttonTextView;
	

	
	public ExamineController () {
		// Default duration; Awake replaces it with the value for chooseExaminingTime.
		talkingTime = 1;
	}
	
	public virtual void Awake () {
		talkingTime = System.Convert.ToSingle (timeTypes[chooseExaminingTime]);
		timeLeft = talkingTime;
		
		FindDataController ();
		database = GameObject.FindGameObjectWithTag ("DataController").GetComponent <Database> ();
		gCtrl = GameObject.FindGameObjectWithTag ("GameController").GetComponent <GameController> ();
	}
	

	public virtual void Start () {
		
		foreach (string name in examinationType) {
			
			// Lines from every listed type are appended to any lines already set in the inspector.
			foreach (RandomLine line in database.npcTypes[name].randomLines) {
				
				randomLines.Add (line);
				
			}
		}
		GetDialogueButtonText ();
	}


	public virtual string GetDialogueButtonText () {
			
			// Builds text such as "Examine chest [5.00s]"; the time suffix is left out when
			// removeWaiting is on or the duration is zero or less.
			dialogueText = "Examine " + examinationSubject + (dataCtrl.removeWaiting == false ? (talkingTime <= 0 ? string.Empty : " [" + talkingTime.ToString("F2") + "s]") : string.Empty);
			
			return dialogueText;
	}
	
	public virtual void ParseButton () {
		// Starting a countdown first sends Stop to every object tagged ActionButton, so only one
		// action runs at a time.
		if (inProgress == false) {
			dataCtrl.PlaySound("button");
			StopActions ();
			timeLeft = talkingTime;
			inProgress = true;
			
		} else {
			Stop ();
			dataCtrl.PlaySound("buttonStop");
		}
	}
	
	// Update is called once per frame
	public virtual void Update () {
		
		if (inProgress == true) {	
			timeLeft -= Time.deltaTime;
			
			buttonTextView.text = "Examining..." + "\n [" + timeLeft.ToString("F2") + "s]";
			
			// inProgress is cleared before RandomDialogue so that Update does not trigger it again
			// on the next frame.
			if (timeLeft <= 0) {
				
				inProgress = false;
				RandomDialogue ();
				
			}
		}
	}

	public virtual void StopActions () {
		var buttons = GameObject.FindGameObjectsWithTag ("ActionButton");
		foreach (GameObject button in buttons) {
			button.SendMessage ("Stop");
		}
	}
	
	public virtual void Stop () {
		inProgress = false;
		buttonTextView.text = dialogueText;
		
	}



	public virtual void RandomDialogue () {

		string finalContent = null;


		var availableContent = new List<RandomLine> ();

		// Only lines whose circumstances currently hold are candidates.
		foreach (RandomLine line in randomLines) {
			if (line.CheckCircumstance (dataCtrl, database)) {
				availableContent.Add (line);

			} 
		}

		if(availableContent.Count < 1) {

			finalContent = "\"You look around and see nothing interesting.\"";

		} else {
			RandomLine finalLine = null;

			// Redraws until it finds an unseen line; once every available line has been seen (a
			// single one, or circumstances that left only seen lines) it accepts a seen line.
			while (true){
				
				finalLine = availableContent [Random.Range(0, availableContent.Count)];
				
				if (!ListContains (examinedLines, finalLine.content) || availableContent.TrueForAll (line => ListContains (examinedLines, line.content))) { break; }
			}

			Debug.Log ("finalLine.content belongs to already examined lines? = " + ListContains (examinedLines, finalLine.content));
			finalContent = finalLine.content;


			// Lines that have a uniqueID are recorded in dataCtrl.UniqueLines.
			if (finalLine.uniqueID != string.Empty) dataCtrl.UniqueLines.Add (finalLine.uniqueID);


			examinedLines.Add (finalLine.content);

			previousLine = finalLine;

		}



		// Once as many lines have been seen as are now available, the seen list is cleared and the
		// cycle starts over. With 3 available lines it clears after the third, and it always
		// clears when none were available.
		if(examinedLines.Count >= availableContent.Count) examinedLines = new List <string> ();



		// The GameController is updated in this order: flash, reset the conclusion, set the action
		// text, redraw the hub, then show the conclusion.
		gCtrl.Flash();
		gCtrl.ResetConclusion();
		gCtrl.UpdateAction(finalContent);
		gCtrl.DisplayHub();
		gCtrl.DisplayFinalConclusion();

	}

	
	public virtual void FindDataController () {
		
		var go = GameObject.FindWithTag ("DataController");
		
		if (go != null) {
			
			dataCtrl = go.GetComponent <DataController> ();
			
		}
		
		if (dataCtrl == null) {
			
			Debug.Log ("Cannot find 'DataController' script");
			
		}
		
	}
	
	
	public virtual bool Contains (UnityScript.Lang.Array a, string obj) {
        for (int i=0; i<a.length; i++) {
            if (object.Equals (a[i], obj)) 
				return true;
        }
        return false;
	}
	
	/// <summary>
	/// Exact string comparison over the list, writing a debug log line for every element it
	/// compares.
	/// </summary>
	public virtual bool ListContains (List<string> l, string obj) {
        for (int i=0; i<l.Count; i++) {
			Debug.Log("l[i] ="+ l[i] + ", obj = " + obj);
            if (l[i]==obj) 
				return true;
        }
        return false;
	}
	

}
