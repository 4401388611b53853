/*
 * Runs a letter scene. Start resets the scroll content and records in PlayerPrefs that the first
 * or second letter scene was seen. Update then resizes the scroll content to fit the text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class LetterController : MonoBehaviour {
	public DataController dataCtrl;
	public Database database;

	[Space(20)]
	public GameObject content;
	public GameObject scenePanel;
	public Text sceneText;
	public int contentLength;
	public float timer;

	public virtual void Awake () {
		FindDataController();
		database = GameObject.FindGameObjectWithTag("DataController").GetComponent<Database>();
	}

	public virtual void Start () {
		content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		// The flag is written only on the first visit. Later visits find the key already present
		// and leave it as it is.
		if (SceneManager.GetActiveScene().name == "1st_letter" && PlayerPrefs.HasKey("Letter1") == false) {
			PlayerPrefs.SetInt("Letter1", 1);
		}
		if (SceneManager.GetActiveScene().name == "2nd_letter" && PlayerPrefs.HasKey("Letter2") == false) {
			PlayerPrefs.SetInt("Letter2", 1);
		}
	}

	public virtual void Update () {
		// The timer counts down by frame time, so the content is resized at most every 0.1
		// seconds. The first resize happens once the starting timer value runs out.
		timer -= Time.deltaTime;
		if (timer <= 0) {
			ChangeContentLength();
			timer = 0.1f;
		}
	}

	// OTHER PUBLIC FUNCTIONS
	public virtual void ChangeContentLength() {
		// The content height is the text's current height plus 110, so text 500 high gives 610.
		// scenePanel is pinned at y = -5 on each resize.
		contentLength = (int) (sceneText.GetComponent<RectTransform>().rect.height + 110);
		scenePanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -5);
		content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, contentLength);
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
}
