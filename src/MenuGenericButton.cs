using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Generic button that loads the scene named in sceneName.
/// </summary>
[System.Serializable]
public class MenuGenericButton : MonoBehaviour
{
    //PUBLIC VARIABLES
    public DataController dataCtrl;         //used for storing data
    public Database database;               //used for accessing global data such as colors from anywhere
    public string sceneName;                //used to store the name of the next scene

    public void Awake()
    {
        FindDataController(); //get the Data Controller
        database = GameObject.FindGameObjectWithTag("DataController").GetComponent<Database>();
    }

    /// <summary>
    /// Only the instance whose sceneName is "1st_letter" on main_menu acts here. If Letter1 is not
    /// in PlayerPrefs it opens 1st_letter; if Letter1 is there but Letter2 is not, it opens
    /// 2nd_letter; otherwise nothing happens.
    /// </summary>
    public void Start()
    {
        if (sceneName == "1st_letter")
            if (SceneManager.GetActiveScene().name == "main_menu")
                if (!PlayerPrefs.HasKey("Letter1"))
                    SceneManager.LoadScene(sceneName);
                else if (!PlayerPrefs.HasKey("Letter2"))
                    SceneManager.LoadScene("2nd_letter");
    }

    public void OnClick()
    {
        dataCtrl.PlaySound("button"); //play a sound
        SceneManager.LoadScene(sceneName);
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
