using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Button that reloads the stored save and always enters game_mode, whether or not a session is
/// already running.
/// </summary>
[System.Serializable]
public class LoadLastSave : MonoBehaviour
{

    //PUBLIC VARIABLES
    public DataController dataCtrl;         //used for storing data
    public Database database;               //used for accessing global data such as colors from anywhere

    /// <summary>
    /// Expects an object tagged DataController carrying a Database; without it the GetComponent
    /// call below throws.
    /// </summary>
    public void Awake()
    {
        FindDataController(); //get the Data Controller
        database = GameObject.FindGameObjectWithTag("DataController").GetComponent<Database>();
    }

    public void OnClick()
    {
        dataCtrl.PlaySound("button"); //play a sound
        // Load must run before FixLoad, and both must finish before the scene changes.
        dataCtrl.Load();
        dataCtrl.FixLoad();

        SceneManager.LoadScene("game_mode");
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
