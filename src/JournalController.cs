/*
 * Builds the quest journal as a scrollable list with one button per quest in the player's quest
 * map: unfinished quests first, then finished ones with a "[Finished]" prefix. A quest counts as
 * finished once the player's stored state is at least its finishedState. Awake finds
 * DataController and Database on the object tagged DataController, Start builds the list, and
 * Update keeps the content tall enough to scroll. ActivateJournalEntry and CloseEntry show and
 * hide the detail panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

[System.Serializable]
public class JournalController : MonoBehaviour {
	public DataController dataCtrl;
	public Database database;
	public GameController gCtrl;

	public GameObject JournalContent;
	public int jContentLength;
	public Transform JournalEntryPrefab;
	public GameObject DisplayEntryPanel;
	public Text EntryNameText;
	public Text EntryDescriptionText;

	public int entriesCreated;

	public float timer;

	public string currentEntry;

	public virtual void Awake() {
		FindDataController();
		// This lookup has no null check, so a scene without the DataController tag throws here.
		database = GameObject.FindGameObjectWithTag("DataController").GetComponent<Database>();
	}
	
	public virtual void Start() {
		dataCtrl.UpdateFont(EntryNameText);
		dataCtrl.UpdateFont(EntryDescriptionText);
		JournalContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		CreateJournalEntries();

		// Start leaves no entry marked as open.
		currentEntry = string.Empty;
	}

	public virtual void Update () {
		timer -= Time.deltaTime;
		if (timer <= 0) {
			// Entries are 65 units apart here. For example, 3 entries give 40 + 65 * 3 = 235.
			jContentLength = 40 + 65 * entriesCreated;
			JournalContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, jContentLength);
			timer = 0.1f;
		}
	}

	public virtual void ActivateJournalEntry(string entry) {
		// The player's state also serves as the index into stateDescriptions, so it must stay
		// below that array's length. States past finishedState still show the finished label.
		if (database.quests[entry].finishedState <= dataCtrl.PlayerQuests[entry]) {
			EntryNameText.text = "[Finished]\n" + database.quests[entry].name;
		}
		else {
			EntryNameText.text = database.quests[entry].name;
		}
		EntryDescriptionText.text = database.quests[entry].stateDescriptions[dataCtrl.PlayerQuests[entry]];
		DisplayEntryPanel.SetActive(true);
	}

	public virtual void CloseEntry() {
		currentEntry = string.Empty;

		DisplayEntryPanel.SetActive(false);
	}
	
	public virtual void CreateJournalEntries() {
		entriesCreated = 0;

		// Sort quests first
		foreach(var quest in dataCtrl.PlayerQuests.Keys) {
			// Two passes over the same keys put unfinished quests first and finished ones after,
			// each pass in the dictionary's own order. entriesCreated carries over between the
			// passes, so positions continue downward.
			if (database.quests[quest].finishedState > dataCtrl.PlayerQuests[quest]) {
				Transform newObject = Instantiate (JournalEntryPrefab, new Vector3 (0, (-15 + -65 * entriesCreated), 0), Quaternion.identity) as Transform;
				newObject.GetComponent<RectTransform>().anchoredPosition = new Vector3 (0, (-15 + -65 * entriesCreated), 0);
				newObject.transform.SetParent (JournalContent.transform, false);
				// Each entry's font comes from the player's chosen font index.
				newObject.GetChild(0).GetComponent<Text> ().font = dataCtrl.fonts[dataCtrl.currentFont];

				newObject.GetChild(0).GetComponent<Text> ().text = database.quests[quest].name;
				// entryID records which quest key this entry opens.
				newObject.GetComponent<JournalEntryController>().entryID = quest;

				newObject.GetComponent<Button>().colors = database.arcanumColors;
				entriesCreated += 1; 
			}
		}
		foreach(var quest in dataCtrl.PlayerQuests.Keys) {
			if (database.quests[quest].finishedState <= dataCtrl.PlayerQuests[quest]) {
				Transform newObject = Instantiate (JournalEntryPrefab, new Vector3 (0, (-15 + -65 * entriesCreated), 0), Quaternion.identity) as Transform;
				newObject.GetComponent<RectTransform>().anchoredPosition = new Vector3 (0, (-15 + -65 * entriesCreated), 0);
				newObject.transform.SetParent (JournalContent.transform, false);
				newObject.GetChild(0).GetComponent<Text> ().font = dataCtrl.fonts[dataCtrl.currentFont];

				newObject.GetChild(0).GetComponent<Text> ().text = "[Finished]\n" + database.quests[quest].name;
				newObject.GetComponent<JournalEntryController>().entryID = quest;

				newObject.GetComponent<Button>().colors = database.arcanumColors;
				entriesCreated += 1; 
			}
		}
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
}
