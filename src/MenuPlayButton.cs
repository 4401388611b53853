using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Play button. Its label and behaviour depend on whether the current session has been loaded
/// (gameSaved).
/// </summary>
[System.Serializable]
public class MenuPlayButton : MonoBehaviour
{

    //PUBLIC VARIABLES
    public DataController dataCtrl;         //used for storing data
    public Database database;               //used for accessing global data such as colors from anywhere
    public Text buttonText;                 //the text for this button

    public void Awake()
    {
        FindDataController(); //get the Data Controller
        database = GameObject.FindGameObjectWithTag("DataController").GetComponent<Database>();
    }

    public void Start()
    {
        // Grey-blue colors only when both the supporter purchase and premium button colors are
        // set.
        if (dataCtrl.premium_MightySupporter && dataCtrl.premiumButtonColors)
            GetComponent<Button>().colors = database.greyblueColors;

        //set the text depending on whether a save has been loaded
        if (!dataCtrl.gameSaved)
            buttonText.text = "Start the adventure!";
        else
            buttonText.text = "Continue the adventure!";
    }

    public void OnClick()
    {
        // A null or non-positive health counts as dead, so the last save is reloaded instead of
        // continuing.
        if (dataCtrl.Player.health == null || dataCtrl.Player.health <= 0) //if the current character is dead, load the last save
        {
            dataCtrl.PlaySound("button"); //play a sound
            dataCtrl.Load();
            dataCtrl.FixLoad();
            // Marking the session as loaded makes the next click continue without reloading.
            dataCtrl.gameSaved = true;

            SceneManager.LoadScene("game_mode");
        }
        else
        {
            // The session is already loaded, so the scene opens without reading the save again.
            if (dataCtrl.gameSaved) //if this is continuing a session already in progress
            {
                dataCtrl.PlaySound("button"); //play a sound

                SceneManager.LoadScene("game_mode");
            }
            else //else a new save has been loaded
            {
                dataCtrl.PlaySound("button"); //play a sound
                dataCtrl.Load();
                dataCtrl.FixLoad();
                dataCtrl.gameSaved = true;

                SceneManager.LoadScene("game_mode");
            }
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
