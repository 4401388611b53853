using UnityEngine;

[System.Serializable]
public class TreasureChest {

	public string HubTag;
	
	public bool locked; //locked is false -> the player doesn't need a key to open it.
	public string objectID; //associated to the real treasure gameObject.
	public string enablerID; //associated to the enabler gameObject.
	
	public string enableThis;
	
	public string reward; //contains the item the player will obtain upon opening it.
	

    /// <summary>
    /// With locked true, objectID becomes "treasure_chest_locked" and enablerID becomes
    /// "treasure_chest_locked_enabled". enableThis starts out equal to objectID.
    /// </summary>
    public TreasureChest(string newHubTag, bool newLocked, string newReward)
    {
	
        HubTag = newHubTag;

        locked = newLocked;
        objectID = "treasure_chest" + ((!locked)?(string.Empty):("_locked"));

        enablerID = objectID + "_enabled";

        enableThis = objectID;

        reward = newReward;
    }

}
