/*
 * Quest definitions: ConstructQuest for Inspector editing with a questID, and Quest for runtime
 * use with a string id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ConstructQuest
{
	[Space(15)]
	public string handler;

	[Space(15)]
	public questID id;

	[Space(15)]
	public int finishedState;

	[Space(15)]
	[TextArea (1, 2)]
	public string name;

	[Space(15)]
	[TextArea (1, 10)]
	public List<string> stateDescriptions;
}

[System.Serializable]
public class Quest
{
	[Space(15)]
	public string id;

	[Space(15)]
	public int finishedState;

	[Space(15)]
	[TextArea (1, 2)]
	public string name;

	[Space(15)]
	[TextArea (1, 10)]
	public List<string> stateDescriptions;

	public Quest(string newID, int newFinishedState, string newName, List<string> newStateDescriptions)
	{
		this.id = newID;
		this.finishedState = newFinishedState;
		// An empty name falls back to the id; a null name stays null, since it is not equal to
		// string.Empty.
		this.name = (newName != string.Empty) ? newName : newID;
		this.stateDescriptions = newStateDescriptions;
	}
}
