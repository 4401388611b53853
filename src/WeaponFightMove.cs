/*
 * Holds a fight style name and its move text, both set by the constructor.
 */
using UnityEngine;

[System.Serializable]
public class WeaponFightMove {

	public string style;
	public string fightMove;
	
	public WeaponFightMove (string newStyle, string newFightMove){
		
		style = newStyle;
		fightMove = newFightMove;
		
	}
	
}
