using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Opens the developer's page on the Google Play store.
/// </summary>
[System.Serializable]
public class MoreFromThisDevButton : MonoBehaviour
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

    }

    public void OnClick()
    {
        dataCtrl.PlaySound("button"); //play a sound

        //open google play store on the developer's page
        Application.OpenURL("https://play.google.com/store/apps/developer?id=AlmeRix");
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
