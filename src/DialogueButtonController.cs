/*
 * Runs a timed "talking" action from a button. ParseButton starts or cancels it, and Update counts
 * the time down on the button label. At zero, Update invokes the assigned dialogue delegate.
 * Starting a run first sends Stop to every object tagged ActionButton, so only one timed action
 * goes at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class DialogueButtonController : MonoBehaviour {

	public GameController gCtrl;
	public DataController dataCtrl;
	public Database database;

	public delegate void Dialogue();
	[Space(100)]
	public Dialogue dialogue;
	public string dialogueText;
	public float talkingTime;
	public float timeLeft;
	public bool inProgress;

	public Text buttonTextView;

	public void Awake() {
		FindDataController ();
		database = GameObject.FindGameObjectWithTag ("DataController").GetComponent<Database> ();
		gCtrl = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController> ();
	}

	public void Start () {
		timeLeft = talkingTime;
	}

	public void ParseButton() {
		if (!inProgress) {
			dataCtrl.PlaySound ("button");
			// The Stop messages go out before inProgress is set, so if this button also carries
			// the tag, its own Stop cannot cancel the new run.
			StopActions ();
			timeLeft = talkingTime;
			gCtrl.currentActionType = "talking";
			inProgress = true;
		} else {
			Stop ();
			dataCtrl.PlaySound ("buttonStop");
		}
	}

	public void Update() {
		if (inProgress) {
			timeLeft -= Time.deltaTime;
			// With talkingTime 3 the label shows "Talking..." and then " [3.00s]", dropping each
			// frame. The label is written before the zero check, so the last frame can show a
			// small negative value.
			buttonTextView.text = "Talking..." + "\n [" + timeLeft.ToString("F2") + "s]";
			if (timeLeft <= 0) {
				inProgress = false;
				dialogue ();
			}
		}
	}

	public void StopActions() {
		GameObject[] objects; // Assigns the objects to a "gameObjects" list which stores the gameObjects with tag "ActionButton"
		objects = GameObject.FindGameObjectsWithTag ("ActionButton");
		foreach (GameObject go in objects) {
			// SendMessage calls a method named Stop on each tagged object's components, so each of
			// those objects needs one.
			go.SendMessage("Stop");
		}
	}

	public void Stop() {
		inProgress = false;
		buttonTextView.text = dialogueText;
	}

	public void FindDataController() {
		GameObject objDataController = GameObject.FindWithTag ("DataController");
		if (objDataController != null) {
			dataCtrl = objDataController.GetComponent (typeof(DataController)) as DataController;
		} 
		if (dataCtrl == null) {
			Debug.Log ("Cannot find 'DataController' script");
		}
	}

	public bool Contains(UnityScript.Lang.Array a, string obj) {
		for (int i = 0; i < a.length; i++) {
			if (object.Equals (a [i], obj)) {
				return true;
			}
		}
		return false;
	}

	public bool ListContains(List<string> l, string obj) {
		for (int i = 0; i < l.Count; i++) {
			Debug.Log ("l[i] =" + l[i] + ", obj = " + obj);
			if (l[i] == obj) {
				return true;
			}
		}
		return false;
	}

}
