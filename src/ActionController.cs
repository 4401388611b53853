/*
 * Holds the inspector settings of one game action and answers whether that action is available.
 * Awake finds the DataController and Database on the object tagged "DataController" and takes the
 * property and quest tables from the database. It also turns the chosen enum values into a time in
 * seconds and an action name. CheckDisabled and CheckEnabled look up a token built from a hub tag
 * and objectID in the DataController's lists. CheckRequirements tests the player's inspirations or
 * items against the required properties and records which entries passed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

[System.Serializable]
public class ActionController : MonoBehaviour {


	public DataController dataCtrl;

	public Database database;


	[Space(10)]
	public bool site;


	[Space(10)]
	public bool inverseEnabling;
	public string objectID;
	public bool disabled;


	[Space(6)]
	public string enableThis;


	/// <summary>
	/// Seconds for each timeType, read in Awake for chooseTimeConsumed; for example medium_time_5s
	/// gives 5.
	/// </summary>
	public Boo.Lang.Hash timeTypes = new Boo.Lang.Hash () {
		{timeType.quick_1s, 1},
		{timeType.instant_0s, 0},
		{timeType.short_time_3s, 3},
		{timeType.medium_time_5s, 5},
		{timeType.long_time_10s, 10},
		{timeType.meditation_time_7s, 7}
	};


	public Boo.Lang.Hash actions = new Boo.Lang.Hash () {
		{MyEnum.none, "none"},
		{MyEnum.reward, "reward"},
        {MyEnum.travel, "travel"},
        {MyEnum.loot, "loot"},
		{MyEnum.clear, "clear"},
		{MyEnum.wait, "wait"},
		{MyEnum.text, "text"},
		{MyEnum.meditate, "meditate"},
		{MyEnum.sleep, "sleep"},
		{MyEnum.start_quest, "start_quest"},
		{MyEnum.gold, "gold"},
		{MyEnum.arena, "arena"},
		{MyEnum.end_game, "end_game"},
		{MyEnum.game_over, "game_over"},
		{MyEnum.experience_percentage, "experience_percentage"},
		{MyEnum.train_against_dummies, "train_against_dummies"},
		{MyEnum.first_inspiration, "first_inspiration"},
		{MyEnum.cleared_first_time_experience, "cleared_first_time_experience"},
		{MyEnum.change_current_state, "change_current_state"},
		{MyEnum.force_travel, "force_travel"},
		{MyEnum.gold_exact_amount, "gold_exact_amount"},
		{MyEnum.open_treasure_chest, "open_treasure_chest"},
	};

	[Space(6)]
	public MyEnum chooseActionType;
	[HideInInspector]
	public string actionType;

	[Tooltip("Depending on action type:\n\nnone <-> skip effect\nreward <-> thing (dictionary keyword)\ntravel <-> hub_tag_name string\nloot <-> TODO, currently small/medium/big\nclear <-> skip effect\nwait <-> skip effect")]
	public string actionEffect;

	[Space(7)]
	public timeType chooseTimeConsumed; 
	[HideInInspector]
	public float timeConsumed;

    [Space(7)]
    public int willpowerCost;

	[Space(7)]
	public int healthCost;

	[Space(7)]
    public int goldCost;

	[Space(7)]
    public bool uniquePurchase;
    
	[Space(7)]
	public int rarity;



    public Boo.Lang.Hash thingProperties;

	[Space(7)]
	public List<thingProperty> requiredProperties;

	public Boo.Lang.Hash questIDs;


	[Space (15)]
	public List<QuestTrigger> questTrigger;

	[Space(15)]
	public bool autoExecute = false;

	/// <summary>
	/// Thing names that met a requirement in the last CheckRequirements call; it is emptied in
	/// Start and at the start of each check.
	/// </summary>
	public UnityScript.Lang.Array passedUsing = new UnityScript.Lang.Array();


	[TextArea(2, 4)]
	public string buttonText;
	
	[TextArea(1, 4)]
	public string processingLabel; // shown while doing the action

	[Space(20)]
	[TextArea(3, 25)]
	public string description; // shown when doing the action

	[Space(20)]
	[TextArea(3, 25)]
	public string conclusion; // shown after finishing an action


	public ActionController () {
	}
	
	public virtual void Awake () {
		FindDataController ();
		database = GameObject.FindGameObjectWithTag ("DataController").GetComponent <Database> ();
		thingProperties = database.thingProperties;
		questIDs = database.questIDs;
		
		// Looks up the seconds for the chosen time type and the name for the chosen action, so
		// long_time_10s becomes 10f.
		timeConsumed = System.Convert.ToSingle (timeTypes[chooseTimeConsumed]);
		actionType = (string)actions[chooseActionType];
	}
	
	// Use this for initialization
	public virtual void Start () {
		passedUsing = new UnityScript.Lang.Array ();
	}

	/// <summary>
	/// Returns true when the presence of the token in DisabledObjects matches inverseEnabling:
	/// found with inverseEnabling set gives true, found without it gives false, and not found gives
	/// the opposite. An empty objectID or an empty list counts as not found.
	/// </summary>
	public virtual bool CheckDisabled (string HubTag) {
		// check if disabled object tokens exist in dataCtrl.DisabledObjects
		if (objectID != string.Empty && dataCtrl.DisabledObjects.length > 0) {
			
			// For example, hub "forest" and objectID "gate" give "forest_gate".
			var currentDisabledObject = HubTag + "_" + objectID;

			foreach (string s in dataCtrl.DisabledObjects) {
				if (s == currentDisabledObject) { 
					Debug.Log (currentDisabledObject + " was found in DisabledObjects"); 
					return inverseEnabling ? true : false; 
				}

			}
            
        }

		if (inverseEnabling) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// Returns true only when objectID is set and its "HubTag_objectID" token is in
	/// ActivatedObjects; inverseEnabling plays no part here.
	/// </summary>
	public virtual bool CheckEnabled (string HubTag) {
		// check if activated object tokens exist in dataCtrl.ActivatedObjects
		if (objectID != string.Empty && dataCtrl.ActivatedObjects.length > 0) {
			
			var currentActivatedObject = HubTag + "_" + objectID;

			foreach (string s in dataCtrl.ActivatedObjects) {
				if (s == currentActivatedObject) { 
					return true; 
				}

			}

			return false;
            
        }

		return false;

	}

	/// <summary>
	/// "inspiration" searches dataCtrl.Inspirations and "item" searches dataCtrl.Items; any other
	/// method leaves every requirement unmet. Each required property is met by the first entry that
	/// database.PassRequirement accepts for that property's string from thingProperties. The result
	/// is true only when all are met, so an empty requiredProperties list returns true for any
	/// method.
	/// </summary>
	public virtual bool CheckRequirements (string method) {
		bool[] requirementsPassed = new bool[requiredProperties.Count];

		for (int i=0; i< requirementsPassed.Length; i++) {
			requirementsPassed[i] = false; 
		}
		
		// Reset so passedUsing lists only the entries matched in this call.
		passedUsing = new UnityScript.Lang.Array();

		if (method == "inspiration") {

			for (int i=0; i< requiredProperties.Count; i++) {

				foreach (string s in dataCtrl.Inspirations) {
					
					if (database.PassRequirement(s, (string)thingProperties[requiredProperties[i]])) {
						
						requirementsPassed[i] = true;
						
						// An entry that meets several requirements is recorded once, so one item
						// passing two properties adds one entry.
						if (!(Contains(passedUsing, s))) {
							passedUsing.Add(s);
							
						}
						
						break;
					}
				}
			}




		} else if (method == "item") {

			for (int i=0; i< requiredProperties.Count; i++) {
				
				foreach (string s in dataCtrl.Items) {
					
					if (database.PassRequirement(s, (string)thingProperties[requiredProperties[i]])) {
						
						requirementsPassed[i] = true;
						
						if (!(Contains(passedUsing, s))) {
							passedUsing.Add(s);
							
						}
						
						break;
					}
				}
			}




		}
		
		var all_requirements_passed = true;
		
		foreach (bool b in requirementsPassed) {
			if (!b) {
				all_requirements_passed = false;
				break;
			}
		}
		
		return all_requirements_passed;
		
		
	}

	/// <summary>
	/// Linear search with object.Equals, so a stored string matches by value.
	/// </summary>
	public virtual bool Contains (UnityScript.Lang.Array a, string obj) {
        for (int i=0; i<a.length; i++) {
            if (object.Equals (a[i], obj)) 
				return true;
        }
        return false;
	}
	
	/// <summary>
	/// When no tagged object exists, dataCtrl keeps the value it already had; the log line is
	/// written only when it ends up null.
	/// </summary>
	public virtual void FindDataController () {
		
		var go = GameObject.FindWithTag ("DataController");
		
		if (go != null) {
			
			dataCtrl = go.GetComponent <DataController> ();
			
		}
		
		if (dataCtrl == null) {
			
			Debug.Log ("Cannot find 'DataController' script");
			
		}
		
	}
	


}
