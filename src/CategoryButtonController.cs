/*
 * Refreshes the character tab when a category label is highlighted. It plays a sound, passes its
 * category string to the tab controller, and has that controller clear and rebuild the character
 * entries. The tab controller is found by tag in Start.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

[Serializable]
public class CategoryButtonController : MonoBehaviour 
{
	public CharacterTabController cTabCtrl;
	public Database database;
	
	public string category;
	public string shortDescription;
	public string longDescription;
	
	public Text CategoryText;
	public Button CategoryButton;
	
	public virtual void  Awake (){
		
		CategoryText = GetComponent<Text>();
		CategoryButton = GetComponent<Button>();
	}

	public virtual void  Start (){
		
		cTabCtrl = GameObject.FindGameObjectWithTag("CharacterTabController").GetComponent<CharacterTabController>();
	}

	public virtual void  OnHighlight (){
		
		cTabCtrl.dataCtrl.PlaySound("button");
		// The category is passed before the entries are rebuilt, so the rebuild can use the new
		// category.
		cTabCtrl.TriggerCategory(this.category);
		cTabCtrl.ClearCharacterEntries();
		cTabCtrl.CreateCharacterEntries();
	}
}
