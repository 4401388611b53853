/*
 * Builds the death-screen message at scene start: it plays a laugh through the shared
 * DataController, then joins one random voice line, one random death line and a closing sentence,
 * separated by blank lines, into this object's Text.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class DeathText : MonoBehaviour {

	public DataController dataCtrl;
	public Text deathText;
	[TextAreaAttribute(1, 2)]
	public string[] voiceLines;

	[TextAreaAttribute(1, 2)]
	public string[] deathLines;

	public void Awake() {
		FindDataController ();
	}

	public void Start () {
		dataCtrl.PlayEvilLaughSound();
		dataCtrl.Initialize ();
		deathText = GetComponent<Text> ();
		var wholeText = "";
		// Integer Random.Range excludes its maximum, so the index runs from 0 to Length-1, and
		// both arrays must hold at least one line.
		wholeText += voiceLines [Random.Range (0, voiceLines.Length)];
		wholeText += "\n\n";
		wholeText += deathLines [Random.Range (0, deathLines.Length)];
		wholeText += "\n\nYou're dead."; //add You're dead.
		deathText.text = wholeText;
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

}
