/*
 * A two-click confirm button for one bonding choice: the first click plays a sound and opens a 1.6
 * second window, during which Update shows a countdown in buttonText, and when it runs out the
 * label reverts to correctText. A second click inside the window calls Confirm, which loads the
 * premium menu scene when type is go_premium and otherwise hands school to
 * BondingController.OnClick.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[System.Serializable]
public class BondMysteryController : MonoBehaviour
{
	public BondingController bondingCtrl;
	
	public School school;
	
	public string type;
	
	public string correctText;
	
	public Text buttonText;
	
	public bool confirm;
	
	public float confirmTimer;
	
	public virtual void Awake()
	{
		bondingCtrl = GameObject.FindGameObjectWithTag("BondingController").GetComponent<BondingController>();
	}
	
	public virtual void Start()
	{
	}
	
	public virtual void Update()
	{
		if (confirm)
		{
			buttonText.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Are you sure? Click again to confirm!\n[", confirmTimer.ToString("F2")), "s]");
			confirmTimer -= Time.deltaTime;
			if (!(confirmTimer > 0f))
			{
				confirmTimer = 1.6f;
				confirm = false;
				buttonText.text = correctText;
			}
		}
	}
	
	public virtual void OnClick()
	{
		if (confirm)
		{
			Confirm();
		}
		else
		{
			bondingCtrl.dataCtrl.PlaySound("button");
			confirmTimer = 1.6f;
			confirm = true;
		}
	}
	
	public virtual void Confirm()
	{
		if (type == "go_premium")
		{
			SceneManager.LoadScene("premium_menu");
		}
		else
		{
			bondingCtrl.OnClick(school);
		}
	}
	
	public virtual void Main()
	{
	}
}
