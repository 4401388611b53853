/*
 * Runs the scene where the player bonds their Arcanum with a Mystery. Start shows the intro panel,
 * clears old entries and sets help text by how many bonds exist; when show is false and showTimer
 * runs out, Update builds one button entry per eligible school and keeps the scroll content tall
 * enough for them. Each entry's BondMysteryController calls back into OnClick, which records the
 * bond, drops inspirations no bond allows with a point refund, and returns to character_mode;
 * StayVersatile returns without bonding. dataCtrl and database both come from the object tagged
 * DataController and must exist before Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class BondingController : MonoBehaviour
{
	public DataController dataCtrl;
	
	public Database database;
	
	
	public GameObject DisplaySpellPanel;
	
	
	
	public Text DisplaySpellNameText;
	
	
	public Text DisplaySpellText;
	
	
	
	public GameObject ShortSpellPanel;
	
	
	public GameObject LongSpellPanel;
	
	
	
	public GameObject BondingIntroductionPanel;
	
	
	
	public GameObject BondingContent;
	
	
	
	public int BondingContentLength;
	
	
	
	public Transform BondingEntryPrefab;
	
	
	public GameObject inspirationPointsPanel;
	
	
	public Text inspirationPointsText;
	
	public int entriesCreated;
	
	public float timer;
	
	public float showTimer;
	
	public bool show;
	
	/// <summary>
	/// With show true, Update skips building entries; they are built only after show turns false
	/// and showTimer runs out.
	/// </summary>
	public virtual void Awake()
	{
		show = true;
		FindDataController();
		this.database = GameObject.FindGameObjectWithTag("DataController").GetComponent<Database>();
	}
	
	public virtual void Start()
	{
		DisplaySpellPanel.SetActive(true);
		DisplayBonding();
		dataCtrl.PlaySound("ambientChorus");
		DestroyBondingEntries();
		// Scroll content is reset to its top before any entries are built.
		BondingContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
		inspirationPointsPanel.GetComponent<Image>().color = database.arcanumColor;
		inspirationPointsText.color = database.white;
		if (dataCtrl.arcanumBonds.Count < 1)
		{
			inspirationPointsText.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Bonding with a Mystery allows you to learn all tiers of its magic.", "\nYou get access to ADVANCED, EXPERT and UNIQUE inspirations of the Mystery of your choice."), "\nAs the game progresses you will get a chance to bond with up to four different Mysteries!"), "\nInspirations that cannot be used anymore are refunded."), "\nWarning: Each Arcanum bond is FINAL and PERMANENT.");
		}
		else
		{
			inspirationPointsText.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Bonding again with another Mystery gives you access to even more inspirations.", "\nBond with the Mystery of your choice."), "\nIts BASIC, ADVANCED, EXPERT and UNIQUE inspirations await!"), "\nWarning: Each Arcanum bond is FINAL and PERMANENT.");
		}
	}
	
	/// <summary>
	/// timer limits the resize to once per 0.1 s. Content height is 40 plus 85 per entry, so three
	/// entries give 295, matching the 85-unit spacing in CreateBondingEntries.
	/// </summary>
	public virtual void Update()
	{
		timer -= Time.deltaTime;
		if (!show)
		{
			showTimer -= Time.deltaTime;
			if (!(showTimer > 0f))
			{
				CreateBondingEntries();
				show = true;
			}
		}
		if (!(timer > 0f))
		{
			BondingContentLength = 40 + (85 * entriesCreated);
			BondingContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, BondingContentLength);
			timer = 0.1f;
		}
	}
	
	/// <summary>
	/// Collects unbonded schools in three passes, so the list holds, in order, premium schools
	/// whose expansion is not owned (shown as purchase prompts), premium schools that are owned,
	/// then free schools other than physical. Premium schools are listed only when
	/// premium_UnlockFull is set and their requirement is forsaken_arts or mystic_patterns. If
	/// nothing is eligible the player gets a bonding point and returns to character_mode; otherwise
	/// each school gets an entry 85 units below the previous one, starting at -15.
	/// </summary>
	public virtual void CreateBondingEntries()
	{
		System.Collections.Generic.List<School> list = new System.Collections.Generic.List<School>();
		entriesCreated = 0;
		
		foreach (School item in database.AllSchools)
		{
			bool flag = ListContains(dataCtrl.arcanumBonds, item.tag);
			if (flag)
			{
				continue;
			}
			bool flag2 = item.requirement != string.Empty;
			if (flag2)
			{
				string text = item.requirement;
				string text2 = text;
				if (text2 == "forsaken_arts")
				{
					bool flag3 = dataCtrl.premium_UnlockFull && !dataCtrl.premium_ForsakenArts;
					if (flag3)
					{
						list.Add(item);
					}
				}
				else
				{
					if (text2 == "mystic_patterns")
					{
						bool flag4 = dataCtrl.premium_UnlockFull && !dataCtrl.premium_MysticPatterns;
						if (flag4)
						{
							list.Add(item);
						}
					}
				}
			}
		}
		
		
		foreach (School item2 in database.AllSchools)
		{
			bool flag5 = ListContains(dataCtrl.arcanumBonds, item2.tag);
			if (flag5)
			{
				continue;
			}
			bool flag6 = item2.requirement != string.Empty;
			if (flag6)
			{
				string text3 = item2.requirement;
				string text4 = text3;
				if (text4 == "forsaken_arts")
				{
					bool flag7 = dataCtrl.premium_UnlockFull && dataCtrl.premium_ForsakenArts;
					if (flag7)
					{
						list.Add(item2);
					}
				}
				else
				{
					if (text4 == "mystic_patterns")
					{
						bool flag8 = dataCtrl.premium_UnlockFull && dataCtrl.premium_MysticPatterns;
						if (flag8)
						{
							list.Add(item2);
						}
					}
				}
			}
		}
		
		
		foreach (School school in database.AllSchools)
		{
			if (school.tag == "physical")
			{
				continue;
			}
			if (ListContains(dataCtrl.arcanumBonds, school.tag))
			{
				continue;
			}
			if (school.requirement == string.Empty)
			{
				list.Add(school);
			}
		}
		
		if (list.Count <= 0)
		{
			dataCtrl.bondingPoints++;
			SceneManager.LoadScene("character_mode");
		}
		else
		{
			Transform transform = null;
			
			foreach (School school in list)
			{
				string purchaseText = string.Empty;
				transform = UnityEngine.Object.Instantiate(BondingEntryPrefab, new Vector3(0f, -15f + (-85f * entriesCreated), 0f), Quaternion.identity);
				transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, -15f + (-85f * entriesCreated), 0f);
				transform.transform.SetParent(BondingContent.transform, false);
				transform.GetComponent<BondMysteryController>().school = school;
				transform.GetComponent<Button>().colors = school.colorBlock;
				if (school.tag == "spirit" || school.tag == "blood" || school.tag == "order")
				{
					transform.GetChild(0).GetComponent<Text>().color = database.white;
				}
				else
				{
					transform.GetChild(0).GetComponent<Text>().color = database.black;
				}
				string text8 = school.requirement;
				if ((text8 == "forsaken_arts"))
				{
					bool flag15 = dataCtrl.premium_ForsakenArts;
					if (flag15)
					{
						transform.GetComponent<Button>().interactable = true;
					}
					else
					{
						// An unowned expansion leaves the button clickable but retypes it as
						// go_premium, so BondMysteryController opens the premium menu instead of
						// bonding, and its label becomes the purchase prompt below.
						transform.GetComponent<Button>().interactable = true;
						transform.GetComponent<Button>().colors = database.purchasePremiumColors;
						transform.GetComponent<BondMysteryController>().type = "go_premium";
						transform.GetChild(0).GetComponent<Text>().color = database.black;
						purchaseText = Boo.Lang.Runtime.RuntimeServices.op_Addition("Support me by purchasing the\n\"Forsaken Arts\"\nexpansion to access the Mystery of ", school.name);
					}
				}
				else
				{
					text8 = school.requirement;
					if ((text8 == "mystic_patterns"))
					{
						bool flag16 = dataCtrl.premium_MysticPatterns;
						if (flag16)
						{
							transform.GetComponent<Button>().interactable = true;
						}
						else
						{
							transform.GetComponent<Button>().interactable = true;
							transform.GetComponent<Button>().colors = database.purchasePremiumColors;
							transform.GetComponent<BondMysteryController>().type = "go_premium";
							transform.GetChild(0).GetComponent<Text>().color = database.black;
							purchaseText = Boo.Lang.Runtime.RuntimeServices.op_Addition("Support me by purchasing the\n\"Mystic Patterns\"\nexpansion to access the Mystery of ", school.name);
						}
					}
				}
				if (dataCtrl.arcanumBonds.Count < 1)
				{
					transform.GetChild(0).GetComponent<Text>().text = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Bond your Arcanum with the Mystery of ", school.name), ":"), "\n"), school.studyDescription);
				}
				else
				{
					transform.GetChild(0).GetComponent<Text>().text = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Bond your Arcanum with the Mystery of ", school.name), ":"), "\n"), school.studyDescription);
				}
				if (purchaseText != string.Empty)
				{
					transform.GetChild(0).GetComponent<Text>().text = purchaseText;
				}
				// correctText keeps the final label so BondMysteryController can restore it when
				// its confirm window expires.
				transform.GetComponent<BondMysteryController>().correctText = transform.GetChild(0).GetComponent<Text>().text;
				entriesCreated++;
			}
		}
	}
	
	/// <summary>
	/// Destroys every object tagged BondingEntry and resets the count used for placement and
	/// content height.
	/// </summary>
	public virtual void DestroyBondingEntries()
	{
		GameObject[] array = GameObject.FindGameObjectsWithTag("BondingEntry");
		foreach (GameObject ua in array)
		{
			UnityEngine.Object.Destroy(ua);
		}
		entriesCreated = 0;
	}
	
	/// <summary>
	/// Colours the panels and shows the longer awakening text while fewer than two bonds exist, a
	/// shorter one afterwards.
	/// </summary>
	public virtual void DisplayBonding()
	{
		DisplaySpellPanel.GetComponent<Image>().color = database.arcanumColor;
		DisplaySpellPanel.SetActive(true);
		DisplaySpellNameText.text = "Your Arcanum has matured!";
		ShortSpellPanel.GetComponent<Image>().color = database.shadyPurple;
		LongSpellPanel.GetComponent<Image>().color = database.arcanumColor;
		if (dataCtrl.arcanumBonds.Count < 2)
		{
			DisplaySpellText.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Suddenly, you feel as if your head is about to explode.", "\nIt seems your Arcanum has destabilized itself."), "\nYou take a deep dive into your mind to examine the situation."), "\n\nTurns out, through your experience, your magic has grown powerful and demands your attention."), "\n\nYour has Arcanum matured and expanded."), "\n\nYou can now amplify its flow and polarize your Arcanum by permanently bonding it with one of the Mysteries and expanding your pool of inspirations.");
		}
		else
		{
			DisplaySpellText.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Through your experience, your magic has grown powerful and demands your attention.", "\n\nYour has Arcanum matured and expanded."), "\n\nYou can now amplify its flow and polarize your Arcanum by permanently bonding it with one of the Mysteries and expanding your pool of inspirations.");
		}
	}
	
	public virtual void OnClick(School  school)
	{
		dataCtrl.PlaySound("bell");
		BondWithMystery(school);
	}
	
	/// <summary>
	/// The tag is added before RemoveSpellsByBonds so the new school's inspirations survive the
	/// pruning.
	/// </summary>
	public virtual void BondWithMystery(School  school)
	{
		dataCtrl.bondingPoints++;
		dataCtrl.arcanumBonds.Add(school.tag);
		RemoveSpellsByBonds();
		SceneManager.LoadScene("character_mode");
	}
	
	/// <summary>
	/// Grants the bonding point and leaves the scene without adding any bond.
	/// </summary>
	public virtual void StayVersatile()
	{
		dataCtrl.PlaySound("bell");
		dataCtrl.bondingPoints++;
		SceneManager.LoadScene("character_mode");
	}
	
	/// <summary>
	/// Rebuilds dataCtrl.Inspirations, keeping only inspirations whose first property in
	/// database.things is physical or a bonded school tag, and refunds one inspiration point per
	/// dropped entry. Example: 10 inspirations with 3 dropped leaves 7 and adds 3 points.
	/// </summary>
	public virtual void RemoveSpellsByBonds()
	{
		Array array = new Array();
		int oldCount = dataCtrl.Inspirations.length;
		System.Collections.IEnumerator enumerator = dataCtrl.Inspirations.GetEnumerator();
		while (enumerator.MoveNext())
		{
		object __item = enumerator.Current;
		if(!(__item is string)) __item = Boo.Lang.Runtime.RuntimeServices.Coerce(__item, typeof(string));
		string text = (string) __item;
		// Physical inspirations are kept whatever the bonds are.
		if (database.things[text].properties[0] != "physical")
		{
			if (!ListContains(dataCtrl.arcanumBonds, database.things[text].properties[0]))
			{
				continue;
			}
		}
		array.Add(text);
		
		}
		int newCount = array.length;
		dataCtrl.Inspirations = array;
		dataCtrl.Player.inspirationPoints += oldCount - newCount;
	}
	
	/// <summary>
	/// Removes only the first element equal to obj; later duplicates stay in the array.
	/// </summary>
	public virtual void RemoveFromArray(Array a, string obj)
	{
		for (int i = 0; i < a.length; i++)
		{
			if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(a[i], obj))
			{
				a.RemoveAt(i);
				break;
			}
		}
	}
	
	public virtual bool Contains(Array a, string obj)
	{
		// Uses the Boo runtime equality so untyped Array entries can be compared against the
		// string.
		for (int i = 0; i < a.length; i++)
		{
			if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(a[i], obj))
			{
				return true;
			}
		}
		return false;
	}
	
	public virtual bool ListContains(System.Collections.Generic.List<string> l, string obj)
	{
		for (int i = 0; i < l.Count; i++)
		{
			if (l[i] == obj)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// If no object carries the tag, dataCtrl keeps its earlier value; a null dataCtrl is only
	/// logged, and later calls through it will fail.
	/// </summary>
	public virtual void FindDataController()
	{
		GameObject gameObject = GameObject.FindWithTag("DataController");
		if (gameObject != null)
		{
			dataCtrl = (DataController) gameObject.GetComponent(typeof(DataController));
		}
		if (dataCtrl == null)
		{
			Debug.Log("Cannot find 'DataController' script");
		}
	}
	
	public virtual void Main()
	{
	}
}
