/*
 * Drives one shop button, chosen by the purchase string. After Awake finds the DataController,
 * Start reads the matching premium flag and either disables the button with a thank-you text or
 * enables it with standardText. Some purchases also show or hide other shop buttons and panels, so
 * buttons on the same screen affect each other.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ShopButtonController : MonoBehaviour {

	public DataController dataCtrl;

	public GameObject unlockFullButton;
	public Button button;
	public Text bText;
	public GameObject unlockFullTextPanel;
	public GameObject forsakenArtsButton;
	public GameObject mysticPatternsButton;
	public GameObject mightySupporterButton;
	public GameObject mightySupporterTextPanel;
	public GameObject arcaneSupporterButton;
	public GameObject arcaneSupporterTextPanel;

	public string standardText;
	public string purchase;

	// Use this for initialization
	public virtual void Awake()
	{
		// Found in Awake so that CheckPurchase in Start can read the flags.
		FindDataController();
	}

	public virtual void Start()
	{
		CheckPurchase();
	}

	public virtual void CheckPurchase()
	{
		// A purchase string not listed here changes nothing.
		switch(purchase)
		{
			case "UnlockFull":
				// Owning the full unlock hides its button and reveals the Forsaken Arts, Mystic
				// Patterns and Mighty Supporter offers.
				if(dataCtrl.premium_UnlockFull)
				{
					this.unlockFullButton.SetActive(false);
					this.forsakenArtsButton.SetActive(true);
					this.mysticPatternsButton.SetActive(true);
					
					this.mightySupporterButton.SetActive(true);
					this.mightySupporterTextPanel.SetActive(true);
				}
				else
				{
					// Until the full unlock is owned, the Mighty Supporter offer stays hidden.
					button.interactable = true;
					bText.text = standardText;
					this.unlockFullTextPanel.SetActive(true);
					this.mightySupporterButton.SetActive(false);
					this.mightySupporterTextPanel.SetActive(false);
				}
			break;

			case "ForsakenArts":
				if(dataCtrl.premium_ForsakenArts)
				{
					button.interactable = false;
					bText.text = "I am extremely grateful!";
				}
				else
				{
					button.interactable = true;
					bText.text = standardText;
				}
			break;

			case "MysticPatterns":
				if(dataCtrl.premium_MysticPatterns)
				{
					button.interactable = false;
					bText.text = "I couldn't do this without you!";
				}
				else
				{
					button.interactable = true;
					bText.text = standardText;
				}
			break;

			case "MightySupporter":
				// Once Mighty Supporter is owned, its own button and panel are hidden and the
				// Arcane Supporter offer appears.
				if(dataCtrl.premium_MightySupporter)
				{
					button.interactable = false;
					bText.text = "I will not let you down!";
					this.arcaneSupporterButton.SetActive(true);
					this.arcaneSupporterTextPanel.SetActive(true);
					this.mightySupporterButton.SetActive(false);
					this.mightySupporterTextPanel.SetActive(false);
				}
				else
				{
					button.interactable = true;
					bText.text = standardText;
				}
			break;

			case "ArcaneSupporter":
				if(dataCtrl.premium_ArcaneSupporter)
				{
					button.interactable = false;
					bText.text = "I will not let you down!";
				}
				else
				{
					button.interactable = true;
					bText.text = standardText;
				}
			break;

			case "RemoveWaiting":
				if(dataCtrl.premium_RemoveWaiting)
				{
					button.interactable = false;
					bText.text = "Thank you! =]";
				}
				else
				{
					button.interactable = true;
					bText.text = standardText;
				}
			break;
		}
	}

	public virtual void FindDataController()
	{
		GameObject fasearched = GameObject.FindWithTag("DataController");
		if(fasearched != null)
			dataCtrl = fasearched.GetComponent(typeof(DataController)) as DataController;

		if(dataCtrl == null)
			Debug.Log("Cannot find 'DataController' script");
	}
}
