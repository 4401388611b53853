/*
 * Decides whether to show a notice. Without the full unlock the notice stays visible with its own
 * text. With the unlock it hides, unless waiting-time removal is owned but not switched on; then
 * it reappears with a hint to disable the waiting times in Settings.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class FreeTrialText : MonoBehaviour {

	public DataController dataCtrl;
	public Database database;
	
	public string sceneName;
	public Text textView;

	public void Awake() {
		FindDataController ();
		database = GameObject.FindGameObjectWithTag ("DataController").GetComponent<Database> ();
	}

	// Use this for initialization
	public void Start () {
		if (dataCtrl.premium_UnlockFull) {
			this.gameObject.SetActive (false);
			if (dataCtrl.premium_RemoveWaiting && !dataCtrl.removeWaiting) { //if NO waiting times and NOT enabled
				this.gameObject.SetActive (true);
				textView.text = "You can disable the waiting times in Settings!";
			}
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
