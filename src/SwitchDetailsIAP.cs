/*
 * Sets up one button in the premium store and passes its purchase key to PremiumStoreController
 * when clicked. Awake styles the button from the DataController flags and the Database colours.
 * Start finds the store controller by tag and calls CheckPurchase. OnClick hands IAP to
 * UpdatePanel, which opens the matching panel or, for any other key, closes both.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SwitchDetailsIAP : MonoBehaviour
{

    //PUBLIC VARIABLES
    public DataController dataCtrl;         //used for storing data
    public Database database;               //used for accessing global data such as colors from anywhere
    public PremiumStoreController psCtrl;
    public string IAP = string.Empty;
    public string label;
    public Button button;
    public Text bText;

    public void Awake()
    {
        FindDataController(); //get the Data Controller
        database = GameObject.FindGameObjectWithTag("DataController").GetComponent<Database>();

        button = gameObject.GetComponent<Button>();
        bText = transform.GetChild(0).GetComponent<Text>();
        bText.text = label;

        // An empty IAP marks a button with no purchase behind it, so it gets the grey-blue or
        // action colours and white text. Purchase buttons keep their own colours and get black
        // text.
        if (IAP == string.Empty)
        {
            button.colors = (dataCtrl.premiumButtonColors ? database.greyblueColors : database.actionColors);
            bText.color = database.white;
        }
        else
        {
            bText.color = database.black;
        }
    }

    public void Start()
    {
        psCtrl = GameObject.FindGameObjectWithTag("PremiumStoreController").GetComponent<PremiumStoreController>();
        this.CheckPurchase();
    }

    //checks if this IAP has been purchased, if so update the button text and interactable status
    public void CheckPurchase()
    {
        // Only the two known keys are handled; an empty or unknown IAP leaves the button as Awake
        // set it.
        switch (IAP)
        {
            case "ForsakenArts":
                if (dataCtrl.premium_ForsakenArts)
                {
                    button.interactable = false;
                    bText.text = "I am extremely grateful!";
                }
                else
                {
                    button.interactable = true;
                    bText.text = label;
                }

                // Both expansion buttons are hidden until the full unlock is owned, whatever their
                // own purchase state.
                if (!dataCtrl.premium_UnlockFull)
                    gameObject.SetActive(false);
                break;
            case "MysticPatterns":
                if (dataCtrl.premium_MysticPatterns)
                {
                    button.interactable = false;
                    bText.text = "I couldn't do this without you!";
                }
                else
                {
                    button.interactable = true;
                    bText.text = label;
                }

                if (!dataCtrl.premium_UnlockFull)
                    gameObject.SetActive(false);
                break;
        }
    }

    public void OnClick()
    {
        // An empty IAP falls to UpdatePanel's default case, which closes both panels and sets
        // currentIAP to "none".
        psCtrl.UpdatePanel(IAP);
    }

    //Fetch the DataController script
    public void FindDataController()
    {
        GameObject dataControllerObject = GameObject.FindWithTag("DataController");
        if (dataControllerObject != null)
        {
            dataCtrl = dataControllerObject.GetComponent(typeof(DataController)) as DataController;
        }

        if (dataCtrl == null)
        {
            Debug.Log("Cannot find 'DataController' script");
        }
    }
}
