/*
 * Shows a flash panel for about a third of a second the first time this runs after launch. It uses
 * the DataController's flashedAtLaunch flag to skip the flash on later loads.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class FlashPanelController : MonoBehaviour {

	public DataController dataCtrl;
	public Database database;

	public float timer;
	public GameObject flashPanel;

	public void Awake() {
		FindDataController ();
		database = GameObject.FindGameObjectWithTag ("DataController").GetComponent<Database> ();
		// Awake sets the flag at once, so any later instance finds it true and keeps the panel
		// hidden.
		if (dataCtrl.flashedAtLaunch) {
			flashPanel.SetActive (false);
		} else { 
			flashPanel.SetActive (true);
			dataCtrl.flashedAtLaunch = true;
		}
	}

	public void Start () {
		timer = 0;
	}
	
	// Update is called once per frame
	public void Update () {
		if (timer > 0.33f) {
			flashPanel.SetActive (false);
		} else {
			timer += Time.deltaTime;
		}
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
