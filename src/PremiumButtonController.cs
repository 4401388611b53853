/*
 * Chooses the message shown on a premium button from the purchase flags on the shared
 * DataController. Awake finds that controller and the Database through the "DataController" tag.
 * Start runs after every Awake and writes one of five inspector-set strings into textView.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class PremiumButtonController : MonoBehaviour
{

    //PUBLIC VARIABLES
    public DataController dataCtrl;         //used for storing data
    public Database database;               //used for accessing global data such as colors from anywhere
    public string unlockFull;
    public string expansionAvailable;
    public string mightySupporter;
    public string arcaneSupporter;
    [TextArea(1, 2)]
    public string thankYou;

    public Text textView;
    
    public void Awake()
    {
        FindDataController(); //get the Data Controller
        database = GameObject.FindGameObjectWithTag("DataController").GetComponent<Database>();
    }

    public void Start()
    {
        // The checks form a ladder, so the first flag that is still false wins. For example, with
        // the full unlock owned but one expansion missing, the expansion text shows even when no
        // supporter tier is bought.
        if (!dataCtrl.premium_UnlockFull)
            textView.text = unlockFull;
        else if (!dataCtrl.premium_ForsakenArts || !dataCtrl.premium_MysticPatterns)
            textView.text = expansionAvailable;
        else if (!dataCtrl.premium_MightySupporter)
        {
            textView.text = mightySupporter;
            // Only the two supporter cases and the thank-you case set a font size; the first two
            // cases keep textView's current size.
            textView.fontSize = 24;
        }
        else if (!dataCtrl.premium_ArcaneSupporter)
        {
            textView.text = arcaneSupporter;
            textView.fontSize = 24;
        }
        else
        {
            textView.text = thankYou;
            textView.fontSize = 22;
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
