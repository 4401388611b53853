/*
 * Scene-switching tab: Awake looks up the DataController on the object tagged "DataController",
 * and ChangeTab plays the button sound through it before loading the scene named in `sceneName`.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TabController : MonoBehaviour {

	public DataController dataCtrl;
	public string sceneName;

	public void Awake() {
		FindDataController ();
	}

	public void ChangeTab(){
		dataCtrl.PlaySound ("button");
		SceneManager.LoadScene (sceneName);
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
