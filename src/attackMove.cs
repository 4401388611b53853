/*
 * Attack move that uses strings for its attack properties instead of enums. It has no
 * damageHitPoints field.
 */
using UnityEngine;
using System.Collections.Generic;

//--------CLASSES--------//

[System.Serializable]
public class attackMove {

	public string flavorText;
	public string missFlavorText;

	public int damage;
	public float damageSpread;

	public int missChance;

	public List<string> attackProperties;
	
	/// <summary>
	/// Copies each argument into a field. The attackProperties list is stored by reference, so
	/// changes made through either variable affect the same list.
	/// </summary>
	public attackMove (string newFlavorText, string newMissFlavorText, int newDamage, float newDamageSpread, int newMissChance, List<string> newAttackProperties){
		
		flavorText = newFlavorText;
		missFlavorText = newMissFlavorText;
		
		damage = newDamage;
		damageSpread = newDamageSpread;
		
		missChance = newMissChance;
		
		attackProperties = newAttackProperties;	
		
	}
	
}
