using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Owns the IAP detail panels and records which one is open in currentIAP.
/// </summary>
[System.Serializable]
public class PremiumStoreController : MonoBehaviour
{

    //PUBLIC VARIABLES
    public DataController dataCtrl;         //used for storing data
    public Database database;               //used for accessing global data such as colors from anywhere
    public string currentIAP;               //reference to the current IAP
    public GameObject ForsakenArtsPanel;    //reference to the ForsakenArts panel
    public GameObject MysticPatternsPanel;  //reference to the MysticPatterns panel

    public void Awake()
    {
        FindDataController(); //get the Data Controller
        database = GameObject.FindGameObjectWithTag("DataController").GetComponent<Database>();
    }

    public void Start()
    {

    }

    /// <summary>
    /// Opening one panel does not hide the other. Any other name, including an empty string, hides
    /// both and sets currentIAP to "none".
    /// </summary>
    public void UpdatePanel(string openIAP)
    {
        currentIAP = openIAP;

        switch (openIAP)
        {
            case "ForsakenArts":
                ForsakenArtsPanel.SetActive(true);
                break;
            case "MysticPatterns":
                MysticPatternsPanel.SetActive(true);
                break;
            default:
                ForsakenArtsPanel.SetActive(false);
                MysticPatternsPanel.SetActive(false);
                currentIAP = "none";
                break;
        }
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
