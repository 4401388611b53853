/*
 * Serializable ally move settings, using enum values for the move type and properties.
 */
using System.Collections.Generic;

[System.Serializable]
public class ConstructAllyMove {

	public string flavorText;
	public moveType type;
	public string failFlavorText;

	public int damage;
    public float damageHitPoints;
    public float powerFactor;	

	public List<moveProperty> moveProperties;

	public int failChance;

}
