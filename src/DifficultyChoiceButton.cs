/*
 * Lets the player pick a difficulty. At start the label is built from the configured level. A
 * click stores that level on the DataController, saves it in PlayerPrefs under "difficulty" and
 * hides the choice panel.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class DifficultyChoiceButton : MonoBehaviour {

	public DataController dataCtrl;
	public Database database;

	public string difficultyLevel;
	public GameObject difficultyChoicePanel;
	public Text buttonText;

	public void Awake() {
		FindDataController ();
		database = GameObject.FindGameObjectWithTag ("DataController").GetComponent<Database> ();
		buttonText = this.transform.GetChild(0).GetComponent<Text> ();
	}

	public void Start() {
		buttonText.text = "I am a" + (difficultyLevel == "high" ? "n " : difficultyLevel == "higher" ? "n " : " ") + dataCtrl.GetDifficultyText(difficultyLevel);
	}

	public void OnClick() {
		dataCtrl.PlaySound ("button");
		dataCtrl.gameDifficulty = difficultyLevel;
		PlayerPrefs.SetString ("difficulty", dataCtrl.gameDifficulty); //save
		difficultyChoicePanel.SetActive (false);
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
