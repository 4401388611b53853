/*
 * Shows the application version in `textView` and opens the difficulty choice panel when no
 * difficulty is stored yet. Awake fetches the DataController and Database from the tagged object
 * before Start reads `gameDifficulty`, so both must exist when the scene loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionDisplay : MonoBehaviour {
	public DataController dataCtrl;
	public Database database;
	public string sceneName;
	public Text textView;
	public GameObject difficultyChoicePanel;

	public void Awake() {
		FindDataController ();
		database = GameObject.FindGameObjectWithTag ("DataController").GetComponent<Database> ();
	}

	void Start()
	{
		textView.text = "Version: "+Application.version;
		if (dataCtrl.gameDifficulty == null || dataCtrl.gameDifficulty == string.Empty) {
			difficultyChoicePanel.SetActive (true);

		}
	}

	public void FindDataController()
	{
		GameObject gameManager = GameObject.FindWithTag ("DataController");
		if (gameManager != null)
			dataCtrl = (DataController)gameManager.GetComponent (typeof(DataController));

		if (dataCtrl == null)
			Debug.Log ("Cannot find 'DataController' script");

	}

}
