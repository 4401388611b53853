using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Colors a Scrollbar from the Database according to the premium button color setting.
/// </summary>
[System.Serializable]
public class SliderController : MonoBehaviour 
{
    //PUBLIC VARIABLES
    public DataController dataCtrl;     //used for storing data
    public Database database;           //used for accessing global data such as colors from anywhere

    public Scrollbar scrollbar;         //the Scrollbar component of this slider
    public string customColor;

    public void Awake()
    {
        FindDataController(); //get the Data Controller
        database = GameObject.FindGameObjectWithTag("DataController").GetComponent<Database>();
    }

	public void Start () 
    {
        scrollbar = GetComponent<Scrollbar>();

        //set the button colors
        if (dataCtrl.premiumButtonColors)
        {
            // The "greyblue" option only applies while premium colors are enabled.
            if (customColor == "greyblue")
                scrollbar.colors = database.greyblueColors;
            else
                scrollbar.colors = database.premiumColors;
        }
        else
        {
            scrollbar.colors = database.actionColors;
        }
    }
	
    //ensure that the scrollbar value cannot reach or drop below 0
    public void CheckScrollbarBounds()
    {
        scrollbar.value = (scrollbar.value > 0 ? scrollbar.value : 0.01f);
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
