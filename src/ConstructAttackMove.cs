/*
 * Serializable attack move settings, using enum values for the attack properties.
 */
using System.Collections.Generic;

[System.Serializable]
public class ConstructAttackMove {

	public string flavorText;
	public string missFlavorText;

	public int damage;
    public float damageHitPoints;
    public float damageSpread;	

	public int missChance;

	public List<attackProperty> attackProperties;

}
