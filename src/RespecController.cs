using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Two-click confirmation button. The first click arms it for 1.6 seconds, and a second click
/// within that window runs Confirm.
/// </summary>
[System.Serializable]
public class RespecController : MonoBehaviour
{
    public CharacterTabController cTabCtrl;
    [TextArea(3, 20)]
    public string respecText;
    [Space(3)]
    public Text buttonText;
    public bool confirm; //whether a button has been clicked already, requiring a confirmation
    public float confirmTimer;
    public string type; //"respec" or "go_premium"

    public void Awake()
    {

    }

    public void Start()
    {
        cTabCtrl = GameObject.FindGameObjectWithTag("CharacterTabController").GetComponent<CharacterTabController>();
        buttonText.text = respecText;
    }

    public void Update()
    {
        // Shows the remaining time with two decimals, counts it down, and disarms the button once
        // it reaches zero.
        if (confirm)
        {
            buttonText.text = (type == "goPremium" ? "Are you sure? Click again to confirm!\n[" + confirmTimer.ToString("F2") + "s]" : "Are you sure? Click again to confirm!\n[" + confirmTimer.ToString("F2") + "s]");
            confirmTimer -= Time.deltaTime;

            if (confirmTimer <= 0)
            {
                // Put back to the same window that OnClick sets, so the next arming starts from
                // 1.6s.
                confirmTimer = 1.6f; //reset to default
                confirm = false; //reset
                buttonText.text = respecText;
            }
        }
    }

    public void OnClick()
    {
        if (confirm) //if this is a second click (confirming a previous click)
        {
            Confirm();
        }
        else //otherwise it is the first click
        {
            cTabCtrl.dataCtrl.PlaySound("button"); //play a sound
            confirmTimer = 1.6f;
            confirm = true;
        }
    }

    /// <summary>
    /// Only "respec" and "go_premium" do anything here; any other type is ignored.
    /// </summary>
    public void Confirm()
    {
        if (type == "respec")
            cTabCtrl.Respec();
        else if (type == "go_premium")
            SceneManager.LoadScene("premium_menu");
    }
}
