/*
 * Handles the end-of-game screen: it finds the DataController and Database on the object tagged
 * "DataController", and its click handler plays the button sound and loads the "game_mode" scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[System.Serializable]
public class GameEndingController : MonoBehaviour {


	public DataController dataCtrl;

	public Database database;

	
	public GameEndingController () {
	}
	
	public virtual void Awake () {
		FindDataController ();
		database = GameObject.FindGameObjectWithTag ("DataController").GetComponent <Database> ();
	}
	
	// Use this for initialization
	public virtual void Start () {
	}

	/// <summary>
	/// Depends on dataCtrl having been found in Awake.
	/// </summary>
	public virtual void OnClick () {
		dataCtrl.PlaySound ("button");
		SceneManager.LoadScene ("game_mode");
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
	
}
