/*
 * Fades in an info panel over its first half second and can resize it to fit its text. Start finds
 * the controllers, takes its own Image and first-child Text, and makes both fully transparent.
 * Update then raises their alpha, and, while updateInfo is set, resizes the panel each frame until
 * its timer runs out.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

[Serializable]
public class bTargetInfoController : MonoBehaviour {

	public DataController dataCtrl;
	public GameController gCtrl;
	public Database database;
	public BattleController battleCtrl;

	// For the attack panel
	public GameObject infoPanel;
	public Text infoText;
	public Image infoImage;
	public string infoLabel;
	public bool updateInfo;
	public float timer;

	// Fading in
	public bool displaying;
	public float displayTimer;
	public float displayingTime;

	// For the active entry
	public Text buttonText;
	public Button button;
	public string buttonLabel;
	public string buttonID;
	public string buttonType;

	public virtual void  Awake (){
		// Set in Awake so the fade length is ready before Start resets the timer.
		displayingTime = 0.4f;
	}
	
	public virtual void  Start (){

		gCtrl = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		battleCtrl = GameObject.FindGameObjectWithTag("BattleController").GetComponent<BattleController>();
		FindDataController();
		database = GameObject.FindGameObjectWithTag("DataController").GetComponent<Database>();

		infoPanel = this.gameObject;
		infoText = transform.GetChild(0).GetComponent<Text>();
		infoImage = this.gameObject.GetComponent<Image>();

		displaying = true;
		displayTimer = 0;
		Color color = infoImage.color;
		Color colorText = infoText.color;
		
		// Image and text share one alpha, so they fade together.
		color.a = 0;
		colorText.a = color.a;
		
		infoImage.color = color;
		infoText.color = colorText;
	}

	public virtual void  Update (){
		
		if (displaying){
			displayTimer += Time.deltaTime;
			if (displayTimer > 0.1f){
				Color color = infoImage.color;
				Color colorText = infoText.color;
				// After a 0.1 s delay, alpha rises linearly. For example, at 0.3 s it is (0.3 -
				// 0.1) / 0.4 = 0.5, and it reaches 1 at 0.5 s.
				color.a = (displayTimer - 0.1f) / displayingTime;
				colorText.a = color.a;
				infoImage.color = color;
				infoText.color = colorText;
			}
			if (displayTimer >= displayingTime + 0.1f){
				displaying = false;
			}
		}
		if (updateInfo){
			timer -= Time.deltaTime;
			// Resizing over several frames lets the panel follow the text while the text layout
			// settles.
			UpdateInfo();
			if (timer <= 0) updateInfo = false;
		}
	}

	public virtual void  UpdateInfo (){
		
		// The height is the text's height plus 11. The zero width delta leaves the width to the
		// anchors.
		gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 11 + infoText.GetComponent<RectTransform>().rect.height);
	}
	
	public virtual void  UpdateButton (){
		
	}
	
	public virtual void  FindDataController (){
		
		GameObject DataControllerObject = GameObject.FindWithTag ("DataController");
		if (DataControllerObject != null){
			dataCtrl = DataControllerObject.GetComponent (typeof(DataController)) as DataController;
		}
		if (dataCtrl == null){
			Debug.Log ("Cannot find 'DataController' script");
		}
	}

}
