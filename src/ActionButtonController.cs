/*
 * Runs a timed action button. Pressing it stops every object tagged ActionButton, passes this
 * button's configured action fields to the GameController, and starts a countdown from
 * actionDuration. Update then shows the seconds left on the label each frame and calls
 * PerformAction when the countdown reaches zero. Pressing again while it runs cancels it and
 * restores the plain label. Start must find the controllers by tag before ParseButton is used.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class ActionButtonController : MonoBehaviour
{
	public DataController dataCtrl;
	public GameController gCtrl;
	public Text buttonTextView;
	public Button button;
	public string objectID;
	public string enableID;
	public string buttonText;
	public string actionType;
	public string actionEffect;
	public float actionDuration;
	public int willpowerCost;
	public int healthCost;
	public int goldCost;
	public string actionLabel;
	public UnityScript.Lang.Array passedUsing;
	public string actionConclusion;
	public List<QuestTrigger> questTrigger;
	public int damage;
	public float timeLeft;
	public bool inProgress;
	
	public void Awake()
	{
		inProgress = false;
	}
	
	public void Start()
	{
		gCtrl = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		FindDataController();
	}
	
	public void Update()
	{
		if (inProgress)
		{
			timeLeft -= Time.deltaTime;
			// For example, label "Search" with 1.5 seconds left shows "Search", a line break, then
			// " [1.50s]".
			buttonTextView.text = actionLabel + "\n [" + timeLeft.ToString("F2") + "s]";
			if (timeLeft <= 0)
			{
				// Cleared before PerformAction so completion fires only once per press.
				inProgress = false;
				gCtrl.PerformAction();
			}
		}
	}
	
	public void ParseButton()
	{
		if (!inProgress)
		{
			dataCtrl.PlaySound("button");
			// This runs before inProgress is set, so if this button receives its own Stop message,
			// the flag set afterwards still leaves only this button counting down.
			StopActions();
			timeLeft = actionDuration;
			gCtrl.ProcessAction(objectID, enableID, buttonText, actionType, actionEffect, actionDuration, actionLabel, passedUsing, willpowerCost, healthCost, goldCost, actionConclusion, questTrigger);
			inProgress = true;
		}
		else
		{
			Stop();
			dataCtrl.PlaySound("buttonStop");
		}
	}
	
	public void StopActions()
	{
		GameObject[] objects = GameObject.FindGameObjectsWithTag("ActionButton");
		foreach (GameObject _go in objects)
		{
			_go.SendMessage("Stop");
		}
	}
	
	public void Stop()
	{
		inProgress = false;
		buttonTextView.text = buttonText;
	}
	
	public void FindDataController()
	{
		GameObject dc = GameObject.FindWithTag("DataController");
		if (dc != null)
		{
			dataCtrl = ((DataController)dc.GetComponent(typeof(DataController)));
		}
		if (dataCtrl == null)
		{
			Debug.Log("Cannot find \'DataController\' script");
		}
	}
}
