/*
 * Opens the device's mail client with a prefilled subscription request when the button is clicked.
 * Start tints the button grey-blue only when both premium flags are set. OnClick plays the shared
 * button sound and then calls SendEmail, which builds the mailto link.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[System.Serializable]
public class SubscribeEmailButton : MonoBehaviour
{

    //PUBLIC VARIABLES
    public DataController dataCtrl;         //used for storing data
    public Database database;               //used for accessing global data such as colors from anywhere

    public void Awake()
    {
        FindDataController(); //get the Data Controller
        database = GameObject.FindGameObjectWithTag("DataController").GetComponent<Database>();
    }

    public void Start()
    {
        if (dataCtrl.premium_MightySupporter && dataCtrl.premiumButtonColors)
            GetComponent<Button>().colors = database.greyblueColors;
    }

    public void OnClick()
    {
        dataCtrl.PlaySound("button"); //play a sound

        SendEmail();
    }

    public void SendEmail()
    {
        string email = "news@studio.example";
        // The subject and the body are escaped separately so their spaces, newlines and symbols
        // survive as query values, while the address and the ?, = and & separators stay literal.
        string subject = MyEscapeURL("Subscription to news from AlmeRix");
        string body = MyEscapeURL("I want to get:\n\n" +
                                "- news about Mighty Mage!\n" +
                                "- news about other games from developer AlmeRix!\n\n" +
                                "I want to know about your future products!");

        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
        Debug.Log("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    public string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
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
