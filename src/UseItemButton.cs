/*
 * Item button in the character tab: a click plays the sound, uses the item by entryID and type,
 * resets both detail texts, rebuilds the entry list and hides the details panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UseItemButton : MonoBehaviour {

	public CharacterTabController cTabCtrl;
	public string type;
	public string entryID;


	public void Start()
	{
		cTabCtrl =GameObject.FindGameObjectWithTag ("CharacterTabController").GetComponent<CharacterTabController> ();
	}




	public void OnClick () {

		cTabCtrl.dataCtrl.PlaySound ("button");
		cTabCtrl.UseItem (entryID, type);
		cTabCtrl.ShortDetailsText.text = "null";
		cTabCtrl.LongDetailsText.text = "null";

		cTabCtrl.ClearCharacterEntries();
		cTabCtrl.CreateCharacterEntries();

		cTabCtrl.DisplayDetailsPanel.SetActive (false);

	}
}
