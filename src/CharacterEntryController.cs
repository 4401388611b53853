/*
 * Represents one character entry in the character tab. On highlight it plays a sound and asks the
 * tab controller, found by tag in Start, to show details for its id and type.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

[Serializable]
public class CharacterEntryController : MonoBehaviour 
{
	public CharacterTabController cTabCtrl;
	
	public string entryID;
	public string type;
	public string shortDescription;
	public string longDescription;
	
	public virtual void  Start (){
		
		cTabCtrl = GameObject.FindGameObjectWithTag("CharacterTabController").GetComponent<CharacterTabController>();
	}

	public virtual void  OnHighlight (){
		
		cTabCtrl.dataCtrl.PlaySound("button");
		cTabCtrl.DisplayDetails(entryID, type);
	}
}
