/*
 * Ally move that uses strings for its type and properties instead of enums. It has no
 * damageHitPoints field.
 */
using System.Collections.Generic;

//--------CLASSES--------//

[System.Serializable]
public class allyMove {
	
	public string flavorText;
	public string type;
	public string failFlavorText;
	
	public int damage;
	public float powerFactor;

	public List<string> moveProperties;
	
	public int failChance;
	
	/// <summary>
	/// Copies each argument into a field. The moveProperties list is stored by reference, so later
	/// changes to the caller's list show here.
	/// </summary>
	public allyMove (string newType, string newFlavorText, string newFailFlavorText, int newDamage, float newPowerFactor, List<string> newMoveProperties, int newFailChance){
		
		type = newType;
		flavorText = newFlavorText;
		failFlavorText = newFailFlavorText;
		
		damage = newDamage;
		powerFactor = newPowerFactor;
		
		moveProperties = newMoveProperties;
		
		failChance = newFailChance;
	}
}
