/*
 * A journal entry that, when highlighted, plays the button sound and makes its entryID the
 * JournalController's current entry. That controller is found by tag in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

[System.Serializable]
public class JournalEntryController : MonoBehaviour {
	public JournalController jCtrl;
	public string entryID;
	public string shortDescription;
	public string longDescription;
    
	public virtual void Start () {
		jCtrl = GameObject.FindGameObjectWithTag("JournalController").GetComponent<JournalController>();
	}
	
	// OTHER public functions
	public virtual void OnHighlight() {
		jCtrl.dataCtrl.PlaySound("button");
		jCtrl.currentEntry = entryID;
		jCtrl.ActivateJournalEntry(entryID);
	}
}
