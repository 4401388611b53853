/*
 * Base behaviour for a choice button: on Start it links itself by tag to the scene's
 * GameController and DataController, and it holds the button's text, id and action data for
 * derived classes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ChoiceButtonController : MonoBehaviour
{
	public DataController dataCtrl;
	public GameController gCtrl;
	public Text buttonText;
	public Button button;
	public string buttonName;
	public int buttonID;
	public float actionDuration;
	public string actionLabel;

	// Use this for initialization
	public virtual void Start()
	{
		// Assumes an object tagged GameController exists in the scene.
		gCtrl = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

		//connect to DataController script
		FindDataController();
	}

	/// <summary>
	/// Empty here; derived classes can override it.
	/// </summary>
	public virtual void ParseButton()
	{

	}

	/// <summary>
	/// Leaves dataCtrl null and logs a message when no object tagged DataController is found.
	/// </summary>
	public virtual void FindDataController()
	{
		GameObject dataControllerObject = GameObject.FindWithTag("DataController");
		if(dataControllerObject != null)
			dataCtrl = dataControllerObject.GetComponent(typeof(DataController)) as DataController;

		if(dataCtrl == null)
			Debug.Log("Cannot find 'DataController' script");
	}

}
