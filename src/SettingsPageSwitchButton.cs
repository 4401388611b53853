/*
 * Switches a settings screen between two pages by showing or hiding SecondPageSettings and
 * relabelling the button. settingsPage holds the current page. UpdatePageSwitchText turns that
 * page into both the visibility and the label, and Start and OnClick then copy the label into
 * buttonText.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[System.Serializable]
public class SettingsPageSwitchButton : MonoBehaviour
{
    //PUBLIC VARIABLES
    public DataController dataCtrl;         //used for storing data
    public Database database;               //used for accessing global data such as colors from anywhere
    public Text buttonText;                 //the text for this button
    public GameObject SecondPageSettings;

    public int settingsPage = 0;
    public string text = "Show next page";

    public void Awake()
    {
        FindDataController(); //get the Data Controller
        database = GameObject.FindGameObjectWithTag("DataController").GetComponent<Database>();
    }

    public void Start()
    {
        // This replaces any inspector value with the Text on the first child, so Start must run
        // before OnClick writes to buttonText.
        buttonText = transform.GetChild(0).GetComponent<Text>();
        UpdatePageSwitchText();
        buttonText.text = text;
    }

    public void OnClick()
    {
        dataCtrl.PlaySound("button"); //play a sound

        // Any value other than 0 becomes 0, so one click returns an out-of-range page to a handled
        // case.
        if (settingsPage == 0)
            settingsPage = 1;
        else
            settingsPage = 0;

        UpdatePageSwitchText();
        buttonText.text = text;
    }

    public void UpdatePageSwitchText()
    {
        // The label names the page that is not showing, so page 0 offers the audio and visual
        // settings that page 1 reveals. A settingsPage other than 0 or 1 matches no case and
        // leaves both the panel and the label unchanged.
        switch (settingsPage)
        {
            case 0:
                SecondPageSettings.SetActive(false);
                text = "Show audio and visual settings";
                break;
            case 1:
                SecondPageSettings.SetActive(true);
                text = "Show general settings";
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
