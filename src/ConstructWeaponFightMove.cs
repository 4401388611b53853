/*
 * Pairs an fStyle value with multi-line fight move text.
 */
using UnityEngine;

[System.Serializable]
public class ConstructWeaponFightMove {
	
	public fStyle style;
	
	[TextArea(2,15)]	
	public string fightMove;
	
}
