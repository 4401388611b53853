/*
 * Resizes a scrollable help panel so it fits its text. About every tenth of a second the content
 * height is recomputed from the text heights plus a base margin.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityScript.Lang;

[System.Serializable]
public class HelpController : MonoBehaviour {


	public DataController dataCtrl;

	public Database database;

	[Space(20)]
	public GameObject content;

	public GameObject scenePanel;

	public Text sceneText;

	public Text sceneText2;

	public int baseContentLength;

	public int contentLength;



	public float timer = 0;


	public HelpController () {
	}
	
	public virtual void Awake () {
		// Set values if the variables are empty
		baseContentLength = baseContentLength == 0 ? 110 : baseContentLength;

		FindDataController ();
		database = GameObject.FindGameObjectWithTag ("DataController").GetComponent <Database> (); 
	}
	
	// Use this for initialization
	public virtual void Start () {
		//Keep scene template in the center, just like any other objects!
		content.GetComponent<RectTransform>().anchoredPosition = new Vector2 (0, 0);
	}
	
	// Update is called once per frame
	public virtual void Update () {
		timer += Time.deltaTime;
		
		// Resizing runs about ten times a second rather than every frame.
		if (timer >= 0.1f) {
			ChangeContentLength ();
			timer = 0;
		}
		
	}

	public virtual void ChangeContentLength () {
		// The height is the first text's rect height plus baseContentLength, plus the second
		// text's height if that text is present; for example 400 + 110 + 200 = 710. The int cast
		// drops any fraction.
		contentLength = (int)( sceneText.GetComponent<RectTransform> ().rect.height + baseContentLength );
		if (sceneText2 != null) contentLength = (int)( contentLength + sceneText2.GetComponent<RectTransform> ().rect.height );
		
		// The optional scene panel is moved back to position (0, -5) on each resize.
		if (scenePanel != null) scenePanel.GetComponent<RectTransform>().anchoredPosition = new Vector2 (0, -5);
		
		content.GetComponent<RectTransform>().sizeDelta = new Vector2 (0, contentLength);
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

	public virtual bool Contains (UnityScript.Lang.Array a, string obj) {
        for (int i=0; i<a.length; i++) {
            if (object.Equals (a[i], obj)) 
				return true;
        }
        return false;
	}
	

	
}
