/*
 * Registers hubs. It finds each active child with a HubController and a non-empty HubTag and adds
 * it to the GameController's hubs dictionary under that tag. It then takes that same dictionary as
 * HubList and logs every registered tag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[System.Serializable]
public class HubListScript : MonoBehaviour {
	public Dictionary<string, GameObject> HubList = new Dictionary<string, GameObject> ();
	public GameController gCtrl;

	/// <summary>
	/// gCtrl is looked up in Awake so it is ready before FindHubs adds to its hubs.
	/// </summary>
	public virtual void Awake() {
		gCtrl = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController> ();
	}

	public virtual void Start() {
	}

	public virtual void DeclareHubs () {
	}

	public virtual void FindHubs() {
		string output = null;
		var transArray = gameObject.GetComponentsInChildren(typeof(Transform));
        foreach (Transform trans in transArray) {
            if (trans.GetComponent<HubController>() != null && trans.GetComponent<HubController>().HubTag != string.Empty && trans.gameObject.activeSelf) {
                // Dictionary.Add throws on a duplicate key. Two active hubs sharing a tag, or a
                // second call to FindHubs, therefore raises an exception here.
                gCtrl.hubs.Add (trans.GetComponent<HubController> ().HubTag, trans.gameObject);
            }
        }
        HubList = gCtrl.hubs;

		output = "Registered following hubs:\n";
		foreach(string key in HubList.Keys)
		{
			output += "\n" + HubList[key].GetComponent<HubController> ().HubTag;
		}

		output += "\n";
		Debug.Log(output);
	}
}
