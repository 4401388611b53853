/*
 * Keeps a scroll view's content tall enough for its text. Every tenth of a second it reads this
 * Text's rendered height, adds a margin, applies the result as the content height and moves the
 * scene panel back to the origin.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class EntryScrollView : MonoBehaviour {

	public DataController dataCtrl;
	public Database database;

	[Space(20)]
	public GameObject content;
	public GameObject scenePanel;
	public Text textView;
	public int contentLength;
	public float timer;

	public void Awake() {
		FindDataController ();
		database = GameObject.FindGameObjectWithTag ("DataController").GetComponent<Database> ();
	}

	public void Start () {
		content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
		textView = GetComponent<Text> ();
	}
	
	// Update is called once per frame
	public void Update () {
		// If the timer starts at 0, the first resize happens on the first frame.
		timer -= Time.deltaTime;
		if (timer <= 0) {
			ChangeContentLength ();
			timer = 0.1f;
		}
	}

	public void ChangeContentLength() {
		// A text 400 units high gives a content height of 510, and the int cast drops any
		// fraction.
		contentLength = (int)(textView.GetComponent<RectTransform> ().rect.height + 110);
		scenePanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
		content.GetComponent<RectTransform>().sizeDelta = new Vector2(0,contentLength);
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
}
