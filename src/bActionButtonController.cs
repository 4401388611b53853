/*
 * A battle menu button that finds its controllers, sends clicks to the battle controller by button
 * type, and restyles itself from the current battle and player state. Start finds the controllers
 * and the database, takes the clickable button, its label and a second button from fixed child
 * positions, wires OnClick, and calls UpdateButton once. UpdateButton clears and recomputes costs
 * for inspiration and item buttons and shows the matching cost panels. It dims the button when the
 * player can't pay, then picks colors by type and by what is currently selected. OnClick sends the
 * costs and expend value that UpdateButton last stored, so UpdateButton has to run again whenever
 * buttonID, buttonType or the player's resources change.
 */
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;
using System;


[Serializable]
public class bActionButtonController : MonoBehaviour
{

    /// <summary>
    /// Found by tag in Start, so values set in the Inspector are overwritten.
    /// </summary>
    public DataController dataCtrl;
    public GameController gCtrl;
    public Database database;
    public BattleController battleCtrl;


    public Text buttonText;
    public Button button;
    public Button buttonPanel;

    public GameObject wpCostPanel;
    public Text wpCostText;

    public GameObject hpCostPanel;
    public Text hpCostText;

    public GameObject goldCostPanel;
    public Text goldCostText;

    public GameObject itemCostPanel;
    public Text itemCostText;

    /// <summary>
    /// buttonType selects the click route and the styling: "allied", "hostile", "mystery",
    /// "filter", "item", "inspiration" and "none" are checked, and any other value is treated as an
    /// action.
    /// </summary>
    public string buttonLabel;
    public string buttonID;
    public string buttonType;
    public string buttonLog;
    
    /// <summary>
    /// Recomputed by UpdateButton on each call and passed along by OnClick for action buttons.
    /// </summary>
    public int willpowerCost;
    public int healthCost;
    public int goldCost;

    /// <summary>
    /// Holds the id of the thing used up by an item button, or string.Empty when nothing is used
    /// up.
    /// </summary>
    public string expend;

    // Use this for initialization
    public virtual void Start()
    {
        // If no object carries the tag, FindGameObjectWithTag returns null and GetComponent
        // throws, so both controllers must exist in the scene before Start.
        gCtrl = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        battleCtrl = GameObject.FindGameObjectWithTag("BattleController").GetComponent<BattleController>();

        FindDataController();

        // The Database component must sit on the same object that FindDataController locates by
        // the DataController tag.
        database = GameObject.FindGameObjectWithTag("DataController").GetComponent<Database>();

        // Relies on child order: child 0 is the clickable button with its Text as its own first
        // child, and child 2 is the second button. Child 1 is not read here.
        button = transform.GetChild(0).GetComponent<Button>();
        buttonText = transform.GetChild(0).GetChild(0).GetComponent<Text>();
        buttonPanel = transform.GetChild(2).GetComponent<Button>();

		// The listener is added once in Start, so UpdateButton can run many times without stacking
		// click handlers.
		button.onClick.AddListener (OnClick);

        UpdateButton();

    }

    public virtual void OnClick()
    {

        dataCtrl.PlaySound("button");
        // Target, mystery and filter buttons send only id and type; only the action route carries
        // the log text, costs and expended thing.
        if (buttonType == "allied" || buttonType == "hostile" ) battleCtrl.ParseTargetButton(buttonID, buttonType); // Allied or Hostile Target
        else if (buttonType == "mystery") battleCtrl.ParseMysteryButton(buttonID, buttonType);
        else if (buttonType == "filter") battleCtrl.ParseFilterButton(buttonID, buttonType);
        else battleCtrl.ParseActionButton(buttonID, buttonType, buttonLog, willpowerCost, healthCost, expend); // Action



    }

    /// <summary>
    /// Color is a struct, so the argument is a copy and the caller must assign the returned value
    /// back.
    /// </summary>
    public virtual Color ChangeAlpha(Color color, float alpha)
    {
        Color newColor = color;
        newColor.a = alpha;
        return newColor;
    }


    public virtual void UpdateButton()
    {
        bool interactable = true;

        float alpha = 1;

        // Clear Any old values
        willpowerCost = 0;
        healthCost = 0;
        goldCost = 0;

        // Resetting first keeps a cost panel from an earlier buttonID visible after the button is
        // reused for another type.
        expend = string.Empty;

        hpCostPanel.SetActive(false);
        wpCostPanel.SetActive(false);
        goldCostPanel.SetActive(false);
        itemCostPanel.SetActive(false);

        if (buttonType == "item")
        {
            if (database.things[buttonID].expendable) expend = buttonID;

            buttonText.text = buttonLabel;
            // For an expendable item, expend equals buttonID here, so the panel reads "[-item]".
            if (expend != string.Empty)
            {
                if (expend == buttonID)
                {
                    itemCostText.text = "[-item]";
                }
                else
                {
                    itemCostText.text = "[-" + database.things[expend].name + "]";
                }
                itemCostPanel.SetActive(true);

            }
        }

        if (buttonType == "inspiration")
        {
            willpowerCost = dataCtrl.GetAmplifiedWillpowerCost(buttonID);

            healthCost = dataCtrl.GetHealthCost(buttonID);

            // Example: with 3 willpower and a cost of 5, the button is disabled.
            if (dataCtrl.Player.willpower < willpowerCost) interactable = false;

            // The player must keep at least one health. With 5 health, a cost of 5 disables the
            // button (4 < 5), while a cost of 4 leaves it usable and the player ends at 1 health.
            if (dataCtrl.Player.health - 1 < healthCost) interactable = false;



            buttonText.text = buttonLabel;
            if (willpowerCost > 0)
            {


                wpCostText.text = "[-" + willpowerCost + "]";
                wpCostPanel.SetActive(true);


            }
            if (healthCost > 0)
            {

                hpCostText.text = "[-" + healthCost + "]";
                hpCostPanel.SetActive(true);
            }

            if (goldCost > 0)
            {

                goldCostText.text = "[-" + goldCost + "]";
                goldCostPanel.SetActive(true);
            }
        }

        if (buttonType == "none") interactable = false;

        if (!interactable)
        {
            // A disabled button fades every cost text and panel image to 55 percent, including
            // panels that are hidden.
            alpha = .55f;

        }



        wpCostText.color = ChangeAlpha(wpCostText.color, alpha);
        hpCostText.color = ChangeAlpha(hpCostText.color, alpha);
        goldCostText.color = ChangeAlpha(goldCostText.color, alpha);
        itemCostText.color = ChangeAlpha(itemCostText.color, alpha);

        wpCostPanel.GetComponent<Image>().color = ChangeAlpha(wpCostPanel.GetComponent<Image>().color, alpha);
        hpCostPanel.GetComponent<Image>().color = ChangeAlpha(hpCostPanel.GetComponent<Image>().color, alpha);
        goldCostPanel.GetComponent<Image>().color = ChangeAlpha(goldCostPanel.GetComponent<Image>().color, alpha);
        itemCostPanel.GetComponent<Image>().color = ChangeAlpha(itemCostPanel.GetComponent<Image>().color, alpha);

        button.interactable = interactable; // put this at the end of visual effects

        School school = null;

        // Across the types, a selected button gets arcanumColors with white text. Otherwise it
        // gets actionColors with white text, or premiumColors with black text when
        // dataCtrl.premiumButtonColors is set.
        if (buttonType == "allied" )
        {
            if (battleCtrl.currentTarget == buttonID)
            {
                button.colors = database.arcanumColors;
                buttonText.color = database.white;


            }
            else
            {
                button.colors = !dataCtrl.premiumButtonColors ? database.actionColors : database.premiumColors;
                buttonText.color = !dataCtrl.premiumButtonColors ? database.white : database.black;
            }
        }
        else if (buttonType == "hostile")
        {
            // A current target of "all_enemies" highlights every hostile button at once, but dead
            // enemies still turn greyscale.
            if (battleCtrl.currentTarget == buttonID || battleCtrl.currentTarget == "all_enemies")
            {
                if (buttonID != "all_enemies")
                {
                    if (battleCtrl.IsEnemyDead(buttonID))

                    {
                        // Only the color block changes here, so the label keeps whatever text
                        // color it had before.
                        button.colors = database.greyscaleColors;
                    }
                    else
                    {
                        button.colors = database.arcanumColors;
                        buttonText.color = database.white;
                    }
                }
                else // all enemies 
                {
                    button.colors = database.arcanumColors;
                    buttonText.color = database.white;
                }
            }
            else
            {
                if (buttonID != "all_enemies")
                {
                    if (battleCtrl.IsEnemyDead(buttonID))

                    {
                        button.colors = database.greyscaleColors;
                    }
                    else
                    {


                        button.colors = !dataCtrl.premiumButtonColors ? database.actionColors : database.premiumColors;
                        buttonText.color = !dataCtrl.premiumButtonColors ? database.white : database.black;
                    }
                }
                else // all enemies 
                {
                    button.colors = !dataCtrl.premiumButtonColors ? database.actionColors : database.premiumColors;
                    buttonText.color = !dataCtrl.premiumButtonColors ? database.white : database.black;
                }
            }
        }
        else if (buttonType == "mystery")
        {
            // Mysteries are a list, so several mystery buttons can be highlighted at the same
            // time.
            if (ListContains(battleCtrl.currentMysteries, buttonID))
            {
                button.colors = database.arcanumColors;
                buttonText.color = database.white;
            }

            else if (buttonID == "any")
            {
                button.colors = !dataCtrl.premiumButtonColors ? database.actionColors : database.premiumColors;
                buttonText.color = !dataCtrl.premiumButtonColors ? database.white : database.black;
            }

            else
            {
                // Any mystery id other than "any" must be a key in database.schools, or the lookup
                // throws.
                button.colors = database.schools[buttonID].colorBlock;
                buttonText.color = database.schools[buttonID].textColor;
            }
        }
        else if (buttonType == "filter")
        {
            if (battleCtrl.currentFilter == buttonID)
            {
                button.colors = database.arcanumColors;
                buttonText.color = database.white;
            }

            else
            {
                button.colors = !dataCtrl.premiumButtonColors ? database.actionColors : database.premiumColors;
                buttonText.color = !dataCtrl.premiumButtonColors ? database.white : database.black;
            }
        }
        else if (battleCtrl.currentAction == buttonID)
        {
            button.colors = database.arcanumColors;
            buttonText.color = database.white;
        }
        else if (buttonType == "inspiration")
        {
                // The thing's first property is used as the school key, so an inspiration needs at
                // least one property that names a school.
                school = database.schools[database.things[buttonID].properties[0]];
            button.colors = school.colorBlock;
            buttonText.color = school.textColor;
        }
        else if (buttonType == "item")
        {
            // For consumables the tags are checked in order: "heal", then "willpower", then
            // "complex restoration". A consumable with none of them falls back to the school in
            // its first property.
            if (battleCtrl.ListContains(database.things[buttonID].properties, "consumable"))
            {
                if (battleCtrl.ListContains(database.things[buttonID].properties, "heal"))
                {
                    button.colors = database.healthColors;
                    buttonText.color = database.black;

                }
                else if (battleCtrl.ListContains(database.things[buttonID].properties, "willpower"))
                {
                    button.colors = database.willpowerColors;
                    buttonText.color = database.black;
                }
                else if (battleCtrl.ListContains(database.things[buttonID].properties, "complex restoration"))
                {
                    button.colors = database.meditationColors;
                    buttonText.color = database.black;
                }
                else
                {
                    school = database.schools[database.things[buttonID].properties[0]];
                    button.colors = school.colorBlock;
                    buttonText.color = school.textColor;
                }



            }

            else
            {
                school = database.schools[database.things[buttonID].properties[0]];
                button.colors = school.colorBlock;
                buttonText.color = school.textColor;


            }

        }
        else
        {
            button.colors = !dataCtrl.premiumButtonColors ? database.actionColors : database.premiumColors;
            buttonText.color = !dataCtrl.premiumButtonColors ? database.white : database.black;
        }

        // This reads the state set on the button earlier, so any type can end up here. The label
        // is then forced to black at 55 percent alpha, which overrides the type colors chosen
        // above.
        if (!button.interactable)
        {
            buttonText.color = database.black;
            alpha = .55f;
            buttonText.color = ChangeAlpha(buttonText.color, alpha);
            // The panel follows the button, so it turns interactable again once the player can
            // afford the cost.
            buttonPanel.interactable = false;
        }
        else
        {
            buttonPanel.interactable = true;
        }
    }

    /// <summary>
    /// Compares with string equality and stops at the first match; a null list throws.
    /// </summary>
    public virtual bool ListContains(List<string> l, string obj)
    {
        for (int i = 0; i < l.Count; i++)
        {
            if (l[i] == obj) { return true; }
        }
        return false;
    }

    public virtual void FindDataController()
    {
        GameObject tempObj = GameObject.FindWithTag("DataController");
		if (tempObj != null) {
			dataCtrl = tempObj.GetComponent (typeof(DataController)) as DataController;
		} 
        // Only logs. Start then continues, and the first use of dataCtrl in UpdateButton or
        // OnClick throws.
        if(dataCtrl==null) Debug.Log("Cannot find 'DataController' script");
    }
}
