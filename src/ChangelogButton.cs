/*
 * Shows a changelog panel automatically the first time each newer app version starts, and lets a
 * button toggle that panel afterwards. Start compares a number built from Application.version with
 * the one stored in PlayerPrefs, then fills the panel text. The text is the current changelog plus
 * any non-empty advertisement and older sections.
 */
using UnityEngine;
using System;
using UnityScript.Lang;
using UnityEngine.UI;

[Serializable]
public class ChangelogButton : MonoBehaviour 
{
	public DataController dataCtrl;
	public Database database;
	public GameObject ChangelogPanel;
	public Text advertisementTitleText;
	[TextArea(3, 6)]
	public string advertisementTitle;
	public Text changelogText;
	[TextArea(10, 50)]
	public string changelog;
	[TextArea(3, 30)]
	public string advertisement;
	[TextArea(10, 50)]
	public string changelogOld;
	[TextArea(3, 30)]
	public string advertisementOld;
	public bool showChangelog;

	public virtual void  Awake (){
		
		FindDataController();
		database = GameObject.FindGameObjectWithTag("DataController").GetComponent<Database>();
	}
	
	public virtual void  Start (){
		
		string numberVersion = Application.version;
		// The dots are stripped so the version reads as one integer, for example "1.2.3" becomes
		// 123.
		int versionNumber = UnityBuiltins.parseInt(numberVersion.Replace(".", String.Empty));
		Debug.Log("versionNumber = " + versionNumber + " and LastChangelog = " + PlayerPrefs.GetInt("LastChangelog"));
		// The panel opens when no value is stored or the stored value is lower. Saving the new
		// number keeps later launches of the same version from opening it again.
		if (!PlayerPrefs.HasKey("LastChangelog") || PlayerPrefs.GetInt("LastChangelog") < versionNumber){
			ChangelogPanel.SetActive(true);
			PlayerPrefs.SetInt("LastChangelog", versionNumber);
		}
		// An empty title keeps the text the label already has.
		if (!(advertisementTitle == String.Empty)) advertisementTitleText.text = advertisementTitle;
		// Empty sections are skipped, so separators appear only between sections that exist.
		changelogText.text = changelog + (advertisement == String.Empty ? String.Empty : "\n\n***\n\n" + advertisement)  + (changelogOld == String.Empty ? String.Empty : "\n\n***\n\n" + changelogOld) + (advertisementOld == String.Empty ? String.Empty : "\n\n***\n\n" + advertisementOld);
	}

	public virtual void  OnClick (){
		
		dataCtrl.PlaySound("button");
		// The toggle relies on the panel's own active state, not the local one.
		if (ChangelogPanel.activeSelf)
		{
			ChangelogPanel.SetActive(false);
		}
		else
		{
			ChangelogPanel.SetActive(true);
		}	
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
