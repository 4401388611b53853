/*
 * Runs the arcanum screen, where the player spends inspiration points, and also holds four small
 * back buttons that close detail panels on other screens. Awake finds the shared DataController
 * and Database on the object tagged DataController. Start then destroys the old entry buttons,
 * rebuilds them through CreateArcanumEntries and recolours the points panel. GetSchools decides
 * which schools still have inspirations left to learn, TryToLearnInspiration picks one of them at
 * random, and DisplayNewSpell shows it. OnClick, EnhanceAmplification and IncreaseStatistic each
 * change player data and then call Start again, and Update keeps the scroll content height in step
 * with entriesCreated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;

[System.Serializable]
public class ArcanumController : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Holds the player state, the learned inspirations and the bonds. Awake sets it through
	/// FindDataController, and every rebuild reads it.
	/// </summary>
	public DataController dataCtrl;
	public Database database;
	public UnityEngine.GameObject DisplaySpellPanel;
	public UnityEngine.UI.Text DisplaySpellNameText;
	public UnityEngine.UI.Text DisplaySpellText;
	public UnityEngine.GameObject ShortSpellPanel;
	public UnityEngine.GameObject LongSpellPanel;
	public UnityEngine.GameObject ArcanumContent;
	/// <summary>
	/// Height in pixels given to ArcanumContent. Update recomputes it from entriesCreated.
	/// </summary>
	public int arcanumContentLength;
	public UnityEngine.Transform ArcanumEntryPrefab;
	public UnityEngine.GameObject inspirationPointsPanel;
	public UnityEngine.UI.Text inspirationPointsText;
	/// <summary>
	/// Counts the entry buttons placed by the current CreateArcanumEntries run. Both each new
	/// button's vertical offset and the content height come from this count.
	/// </summary>
	public int entriesCreated;
	/// <summary>
	/// Countdown in seconds. Each time it reaches zero, Update resizes the content and sets it back
	/// to 0.1.
	/// </summary>
	public float timer;

	public virtual void Awake()
	{
		FindDataController();
		// Database sits on the same tagged object as DataController. If no object carries the tag,
		// this line throws, while FindDataController only logs a message.
		database = UnityEngine.GameObject.FindGameObjectWithTag("DataController").GetComponent<Database>();
	}

	public virtual void Start()
	{
		dataCtrl.UpdateFont(DisplaySpellNameText);
		dataCtrl.UpdateFont(DisplaySpellText);
		// Unity's Destroy takes effect at the end of the frame, so the old buttons still exist
		// while the new ones are added. The new layout does not depend on them, because positions
		// come from entriesCreated, which both methods reset.
		DestroyArcanumEntries();
		// Scrolls the list back to the top after each rebuild.
		ArcanumContent.GetComponent<UnityEngine.RectTransform>().anchoredPosition = new UnityEngine.Vector2(0, 0);
		CreateArcanumEntries();
		// The highlight colours are used only while at least one point can be spent. Zero or a
		// negative count falls to the dimmed branch.
		if (dataCtrl.Player.inspirationPoints > 0)
		{
			inspirationPointsPanel.GetComponent<UnityEngine.UI.Image>().color = database.arcanumColor;
			inspirationPointsText.color = database.white;
		}
		else
		{
			inspirationPointsPanel.GetComponent<UnityEngine.UI.Image>().color = database.shadyPurple;
			inspirationPointsText.color = database.black;
		}

		inspirationPointsText.text = Boo.Lang.Runtime.RuntimeServices.op_Addition("Available inspiration points: ", Boo.Lang.Runtime.RuntimeServices.Coerce(dataCtrl.Player.inspirationPoints, typeof(object)));
	}

	public virtual void Update()
	{
		timer -= UnityEngine.Time.deltaTime;
		// This limits resizing to roughly ten times a second rather than every frame. For example,
		// 5 entries give 40 + 85 * 5 = 465.
		if (!(timer > 0))
		{
			arcanumContentLength = 40 + (85 * entriesCreated);
			ArcanumContent.GetComponent<UnityEngine.RectTransform>().sizeDelta = new UnityEngine.Vector2(0, arcanumContentLength);
			timer = 0.1f;
		}
	}

	/// <summary>
	/// Lays out buttons from top to bottom, 85 units apart. First comes one per school with
	/// unlearned inspirations, then one amplification button, then authority, health and willpower
	/// buttons, which appear only at 20 or more learned inspirations. Entry n sits at y = -15 - 85
	/// * n, so the third button (n = 2) is at -185. The same value goes to both the instantiate
	/// position and anchoredPosition, and the button is then parented with worldPositionStays
	/// false.
	/// </summary>
	public virtual void CreateArcanumEntries()
	{
		List<School> schoolsWithInspirations = new List<School>();
		Dictionary<string, List<Thing>> schoolDictionary = GetSchools();
		entriesCreated = 0;
		{
			School school;
			System.Collections.IEnumerator iterator = UnityRuntimeServices.GetEnumerator(database.AllSchools);
			while (iterator.MoveNext())
			{
				object current = iterator.Current;
				if (!(current is School))
				{
					current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(School));
				}

				school = ((School)(current));
				// GetSchools adds a key for every school in AllSchools, so this lookup always
				// finds its key. A school whose list is empty gets no button.
				if (schoolDictionary[school.tag].Count > 0)
				{
					schoolsWithInspirations.Add(school);
					UnityRuntimeServices.Update(iterator, school);
				}
			}
		}
		UnityEngine.Transform learnInspiration = null;
		{
			School school;
			System.Collections.IEnumerator iterator = UnityRuntimeServices.GetEnumerator(schoolsWithInspirations);
			while (iterator.MoveNext())
			{
				object current = iterator.Current;
				if (!(current is School))
				{
					current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(School));
				}

				school = ((School)(current));
				learnInspiration = UnityEngine.Object.Instantiate(ArcanumEntryPrefab, new UnityEngine.Vector3(0, -15 + (-85 * entriesCreated), 0), UnityEngine.Quaternion.identity);
				learnInspiration.GetComponent<UnityEngine.RectTransform>().anchoredPosition = new UnityEngine.Vector3(0, -15 + (-85 * entriesCreated), 0);
				learnInspiration.transform.SetParent(ArcanumContent.transform, false);
				// With no points left, the buttons stay visible but cannot be clicked.
				if (dataCtrl.Player.inspirationPoints < 1)
				{
					learnInspiration.GetComponent<UnityEngine.UI.Button>().interactable = false;
				}

				learnInspiration.GetComponent<LearnInspirationController>().school = school;
				UnityRuntimeServices.Update(iterator, school);
				learnInspiration.GetComponent<UnityEngine.UI.Button>().colors = school.colorBlock;
				UnityRuntimeServices.Update(iterator, school);
				// Light text is used only for the spirit, blood and order schools, and only while
				// points are available. Every other case gets dark text.
				if (dataCtrl.Player.inspirationPoints > 0 && (school.tag == "spirit" || school.tag == "blood" || school.tag == "order"))
				{
					learnInspiration.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = database.white;
				}
				else
				{
					learnInspiration.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = database.black;
				}

				// The label shows the school name, then the study description on a second line.
				learnInspiration.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Study the Mystery of ", Boo.Lang.Runtime.RuntimeServices.Coerce(school.name, typeof(object))), ":"), Boo.Lang.Runtime.RuntimeServices.Coerce("\n" + school.studyDescription, typeof(object)));
				UnityRuntimeServices.Update(iterator, school);
				entriesCreated++;
			}
		}
		// At 20 or more learned inspirations the amplification button is active, as long as points
		// remain. Below 20 it becomes a disabled notice.
		if (dataCtrl.Inspirations.length >= 20)
		{
			learnInspiration = UnityEngine.Object.Instantiate(ArcanumEntryPrefab, new UnityEngine.Vector3(0, -15 + (-85 * entriesCreated), 0), UnityEngine.Quaternion.identity);
			learnInspiration.GetComponent<UnityEngine.RectTransform>().anchoredPosition = new UnityEngine.Vector3(0, -15 + (-85 * entriesCreated), 0);
			learnInspiration.transform.SetParent(ArcanumContent.transform, false);
			if (dataCtrl.Player.inspirationPoints < 1)
			{
				learnInspiration.GetComponent<UnityEngine.UI.Button>().interactable = false;
				learnInspiration.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = database.black;
			}
			else
			{
				learnInspiration.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = database.white;
			}

			learnInspiration.GetComponent<UnityEngine.UI.Button>().colors = database.arcanumColors;
			learnInspiration.GetComponent<LearnInspirationController>().type = "amplification";
			// The offered gain is 5 times the multiplier, and the current value is shown as a
			// whole percentage. For example, innerAmplification 0.15 with multiplier 2 displays
			// 0.15 * 100 * 2 = 30 %.
			learnInspiration.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Increase your Inner Amplification by ", Boo.Lang.Runtime.RuntimeServices.Coerce(5 * dataCtrl.innerAmplificationMultiplier, typeof(object))), " %"), "\nCurrent Inner Amplification: "), Boo.Lang.Runtime.RuntimeServices.Coerce((dataCtrl.Player.innerAmplification * 100 * dataCtrl.innerAmplificationMultiplier).ToString("F0"), typeof(object))), " %");
			entriesCreated++;
		}
		else
		{
			learnInspiration = UnityEngine.Object.Instantiate(ArcanumEntryPrefab, new UnityEngine.Vector3(0, -15 + (-85 * entriesCreated), 0), UnityEngine.Quaternion.identity);
			learnInspiration.GetComponent<UnityEngine.RectTransform>().anchoredPosition = new UnityEngine.Vector3(0, -15 + (-85 * entriesCreated), 0);
			learnInspiration.transform.SetParent(ArcanumContent.transform, false);
			learnInspiration.GetComponent<UnityEngine.UI.Button>().interactable = false;
			learnInspiration.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = database.black;
			learnInspiration.GetComponent<UnityEngine.UI.Button>().colors = database.arcanumColors;
			learnInspiration.GetComponent<LearnInspirationController>().type = "amplification";
			// Only the plural differs between the two branches. 19 learned gives "1 more
			// inspiration"; 17 learned gives "3 more inspirations".
			if (20 - dataCtrl.Inspirations.length == 1)
			{
				learnInspiration.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Statistics increasing is unlocked after learning 20 inspirations", "\nYou need to learn "), Boo.Lang.Runtime.RuntimeServices.Coerce(20 - dataCtrl.Inspirations.length, typeof(object))), " more inspiration to see these options");
			}
			else
			{
				learnInspiration.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Statistics increasing is unlocked after learning 20 inspirations", "\nYou need to learn "), Boo.Lang.Runtime.RuntimeServices.Coerce(20 - dataCtrl.Inspirations.length, typeof(object))), " more inspirations to see these options");
			}

			entriesCreated++;
		}
		// The three statistic buttons use the same threshold of 20 as the amplification button,
		// but below it they are not created at all.
		if (dataCtrl.Inspirations.length >= 20)
		{
			learnInspiration = UnityEngine.Object.Instantiate(ArcanumEntryPrefab, new UnityEngine.Vector3(0, -15 + (-85 * entriesCreated), 0), UnityEngine.Quaternion.identity);
			learnInspiration.GetComponent<UnityEngine.RectTransform>().anchoredPosition = new UnityEngine.Vector3(0, -15 + (-85 * entriesCreated), 0);
			learnInspiration.transform.SetParent(ArcanumContent.transform, false);
			if (dataCtrl.Player.inspirationPoints < 1)
			{
				learnInspiration.GetComponent<UnityEngine.UI.Button>().interactable = false;
			}

			if (dataCtrl.Player.inspirationPoints < 1)
			{
				learnInspiration.GetComponent<UnityEngine.UI.Button>().interactable = false;
				learnInspiration.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = database.black;
			}
			else
			{
				learnInspiration.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = database.white;
			}

			learnInspiration.GetComponent<UnityEngine.UI.Button>().colors = database.arcanumColors;
			learnInspiration.GetComponent<LearnInspirationController>().type = "authority";
			learnInspiration.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Increase your Inner Authority by 3", "\nCurrent Inner Authority: "), Boo.Lang.Runtime.RuntimeServices.Coerce(dataCtrl.innerAuthority, typeof(object)));
			entriesCreated++;
			learnInspiration = UnityEngine.Object.Instantiate(ArcanumEntryPrefab, new UnityEngine.Vector3(0, -15 + (-85 * entriesCreated), 0), UnityEngine.Quaternion.identity);
			learnInspiration.GetComponent<UnityEngine.RectTransform>().anchoredPosition = new UnityEngine.Vector3(0, -15 + (-85 * entriesCreated), 0);
			learnInspiration.transform.SetParent(ArcanumContent.transform, false);
			if (dataCtrl.Player.inspirationPoints < 1)
			{
				learnInspiration.GetComponent<UnityEngine.UI.Button>().interactable = false;
			}

			learnInspiration.GetComponent<LearnInspirationController>().type = "health";
			learnInspiration.GetComponent<UnityEngine.UI.Button>().colors = database.healthColors;
			// The health and willpower labels stay dark whatever the point count.
			learnInspiration.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = database.black;
			learnInspiration.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Increase your maximum health by 1 point", "\nCurrent maximum health: "), Boo.Lang.Runtime.RuntimeServices.Coerce(dataCtrl.Player.maxHealth, typeof(object)));
			entriesCreated++;
			learnInspiration = UnityEngine.Object.Instantiate(ArcanumEntryPrefab, new UnityEngine.Vector3(0, -15 + (-85 * entriesCreated), 0), UnityEngine.Quaternion.identity);
			learnInspiration.GetComponent<UnityEngine.RectTransform>().anchoredPosition = new UnityEngine.Vector3(0, -15 + (-85 * entriesCreated), 0);
			learnInspiration.transform.SetParent(ArcanumContent.transform, false);
			if (dataCtrl.Player.inspirationPoints < 1)
			{
				learnInspiration.GetComponent<UnityEngine.UI.Button>().interactable = false;
			}

			learnInspiration.GetComponent<LearnInspirationController>().type = "willpower";
			learnInspiration.GetComponent<UnityEngine.UI.Button>().colors = database.willpowerColors;
			learnInspiration.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = database.black;
			learnInspiration.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Increase your maximum Willpower by 12 points", "\nCurrent maximum Willpower: "), Boo.Lang.Runtime.RuntimeServices.Coerce(dataCtrl.Player.maxWillpower, typeof(object)));
			entriesCreated++;
		}
	}

	/// <summary>
	/// Finds entries by the ArcanumEntry tag across the whole scene, so every object with that tag
	/// is removed, not only the children of ArcanumContent.
	/// </summary>
	public virtual void DestroyArcanumEntries()
	{
		UnityEngine.GameObject[] arcanumEntries = UnityEngine.GameObject.FindGameObjectsWithTag("ArcanumEntry");
		for (int i = 0, count = arcanumEntries.Length; i < count; i++)
		{
			UnityEngine.Object.Destroy(arcanumEntries[i]);
		}
		entriesCreated = 0;
	}

	/// <summary>
	/// Maps each school tag to the inspirations of that school that are unlearned and not physical;
	/// a Thing's school is its properties[0]. Every school gets a key first, even if it has no
	/// candidates. When the player has any arcanum bonds, only inspirations of bonded schools are
	/// added, so unbonded schools keep empty lists and get no button.
	/// </summary>
	public virtual Dictionary<string, List<Thing>> GetSchools()
	{
		Dictionary<string, List<Thing>> dictionary = new Dictionary<string, List<Thing>>();
		{
			School school;
			System.Collections.IEnumerator iterator = UnityRuntimeServices.GetEnumerator(database.AllSchools);
			while (iterator.MoveNext())
			{
				object current = iterator.Current;
				if (!(current is School))
				{
					current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(School));
				}

				school = ((School)(current));
				// Dictionary.Add throws if two schools share a tag.
				dictionary.Add(school.tag, new List<Thing>());
				UnityRuntimeServices.Update(iterator, school);
			}
		}
		{
			string tag;
			System.Collections.IEnumerator iterator = UnityRuntimeServices.GetEnumerator(database.things.Keys);
			while (iterator.MoveNext())
			{
				object current = iterator.Current;
				if (!(current is string))
				{
					current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(string));
				}

				tag = ((string)(current));
				// properties[0] is read for every inspiration, so each one needs at least one
				// property. Unless that value is physical, it must also be a school tag, or the
				// dictionary lookup below throws.
				if (database.things[tag].type == "inspiration" && database.things[tag].properties[0] != "physical" && !Contains(dataCtrl.Inspirations, database.things[tag].tag))
				{
					if (dataCtrl.arcanumBonds.Count > 0)
					{
						if (ListContains(dataCtrl.arcanumBonds, database.things[tag].properties[0]))
						{
							dictionary[database.things[tag].properties[0]].Add(database.things[tag]);
							UnityRuntimeServices.Update(iterator, tag);
						}
					}
					else
					{
						dictionary[database.things[tag].properties[0]].Add(database.things[tag]);
						UnityRuntimeServices.Update(iterator, tag);
					}
				}
			}
		}
		return dictionary;
	}

	/// <summary>
	/// Gathers candidate inspirations of the given school, picks one uniformly at random, records
	/// it as learned, spends one point and shows it. If there is no candidate, nothing changes and
	/// no point is spent.
	/// </summary>
	public virtual void TryToLearnInspiration(School school)
	{
		List<Thing> learnableInspirations = new List<Thing>();
		string type = school.tag;
		// A player with bonds may draw any unlearned inspiration of the school, with no tier
		// restriction.
		if (dataCtrl.arcanumBonds.Count > 0)
		{
			string tag;
			System.Collections.IEnumerator iterator = UnityRuntimeServices.GetEnumerator(database.things.Keys);
			while (iterator.MoveNext())
			{
				object current = iterator.Current;
				if (!(current is string))
				{
					current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(string));
				}

				tag = ((string)(current));
				if (database.things[tag].type == "inspiration" && !Contains(dataCtrl.Inspirations, database.things[tag].tag) && database.things[tag].properties[0] == type && ListContains(dataCtrl.arcanumBonds, database.things[tag].properties[0]))
				{
					learnableInspirations.Add(database.things[tag]);
					UnityRuntimeServices.Update(iterator, tag);
				}
			}
		}
		else
		{
			// Without bonds, learning moves through the tiers in this list order.
			string learnTier = string.Empty;
			List<string> tiers = new List<string>();
			tiers.Add("Basic Inspiration");
			tiers.Add("Advanced Inspiration");
			tiers.Add("Expert Inspiration");
			tiers.Add("Unique Inspiration");
			{
				string tier;
				System.Collections.IEnumerator tierIterator = UnityRuntimeServices.GetEnumerator(tiers);
				while (tierIterator.MoveNext())
				{
					object currentTier = tierIterator.Current;
					if (!(currentTier is string))
					{
						currentTier = Boo.Lang.Runtime.RuntimeServices.Coerce(currentTier, typeof(string));
					}

					tier = ((string)(currentTier));
					// A tier counts as complete as soon as any single learned inspiration, from
					// any school, carries that tier label. For example, one Basic and no Advanced
					// learned makes learnTier "Advanced Inspiration".
					bool tierComplete = false;
					{
						object inspiration;
						System.Collections.IEnumerator inspirationIterator = UnityRuntimeServices.GetEnumerator(dataCtrl.Inspirations);
						while (inspirationIterator.MoveNext())
						{
							inspiration = inspirationIterator.Current;
							if (ListContains(database.things[(string)Boo.Lang.Runtime.RuntimeServices.Coerce(inspiration, typeof(string))].properties, tier))
							{
								tierComplete = true;
								break;
							}
						}
					}
					if (!tierComplete)
					{
						learnTier = tier;
						UnityRuntimeServices.Update(tierIterator, tier);
						break;
					}
				}
			}
			UnityEngine.Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition("learnTier = ", Boo.Lang.Runtime.RuntimeServices.Coerce(learnTier, typeof(object))));
			// If the chosen tier has no unlearned inspiration in this school, the candidate list
			// stays empty and nothing is learned.
			if (learnTier != string.Empty)
			{
				string tag;
				System.Collections.IEnumerator iterator = UnityRuntimeServices.GetEnumerator(database.things.Keys);
				while (iterator.MoveNext())
				{
					object current = iterator.Current;
					if (!(current is string))
					{
						current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(string));
					}

					tag = ((string)(current));
					if (database.things[tag].type == "inspiration" && ListContains(database.things[tag].properties, learnTier) && !Contains(dataCtrl.Inspirations, database.things[tag].tag) && database.things[tag].properties[0] == type)
					{
						learnableInspirations.Add(database.things[tag]);
						UnityRuntimeServices.Update(iterator, tag);
					}
				}
			}
			else
			{
				// Every tier already has a learned inspiration, so any unlearned inspiration of
				// this school qualifies.
				string tag;
				System.Collections.IEnumerator iterator = UnityRuntimeServices.GetEnumerator(database.things.Keys);
				while (iterator.MoveNext())
				{
					object current = iterator.Current;
					if (!(current is string))
					{
						current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(string));
					}

					tag = ((string)(current));
					if (database.things[tag].type == "inspiration" && !Contains(dataCtrl.Inspirations, database.things[tag].tag) && database.things[tag].properties[0] == type)
					{
						learnableInspirations.Add(database.things[tag]);
						UnityRuntimeServices.Update(iterator, tag);
					}
				}
			}
		}
		if (learnableInspirations.Count > 0)
		{
			// Random.Range with int arguments excludes its maximum, so each index from 0 to Count
			// - 1 can be drawn.
			int randNum = UnityEngine.Random.Range(0, learnableInspirations.Count);
			dataCtrl.Inspirations.Add(learnableInspirations[randNum].tag);
			dataCtrl.Player.inspirationPoints--;
			dataCtrl.PlaySound("bell");
			DisplayNewSpell(database.things[learnableInspirations[randNum].tag]);
		}
	}

	/// <summary>
	/// Opens the spell panel, colours both spell panels by the spell's school, and builds the
	/// description text from the Thing's fields.
	/// </summary>
	public virtual void DisplayNewSpell(Thing thing)
	{
		string desc = string.Empty;
		DisplaySpellPanel.SetActive(true);
		DisplaySpellNameText.text = thing.name;
		ShortSpellPanel.GetComponent<UnityEngine.UI.Image>().color = database.schools[thing.properties[0]].color;
		LongSpellPanel.GetComponent<UnityEngine.UI.Image>().color = database.schools[thing.properties[0]].color;
		// Uses the same light-text school set as the arcanum buttons.
		if (thing.properties[0] == "spirit" || thing.properties[0] == "blood" || thing.properties[0] == "order")
		{
			ShortSpellPanel.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = database.white;
			LongSpellPanel.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = database.white;
		}
		else
		{
			ShortSpellPanel.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = database.black;
			LongSpellPanel.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = database.black;
		}

		string properties = null;
		{
			string property;
			System.Collections.IEnumerator iterator = UnityRuntimeServices.GetEnumerator(thing.properties);
			while (iterator.MoveNext())
			{
				object current = iterator.Current;
				if (!(current is string))
				{
					current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(string));
				}

				property = ((string)(current));
				// Each property is followed by a newline, giving one property per line under the
				// Properties heading.
				properties = Boo.Lang.Runtime.RuntimeServices.op_Addition(properties, property + "\n");
				UnityRuntimeServices.Update(iterator, property);
			}
		}
		// The damage line appears only when damage is positive. The willpower line appears when
		// the cost is positive, reads "unusual" when the cost is exactly -1, and is left out for 0
		// or any other negative value.
		desc = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("You've learned a new spell!\n\n", Boo.Lang.Runtime.RuntimeServices.Coerce(thing.description, typeof(object))), Boo.Lang.Runtime.RuntimeServices.Coerce((thing.damage <= 0) ? string.Empty : ("\n\nBase damage: " + Boo.Lang.Runtime.RuntimeServices.Coerce(thing.damage, typeof(object))), typeof(object))), Boo.Lang.Runtime.RuntimeServices.Coerce((thing.willpowerCost <= 0) ? ((thing.willpowerCost != -1) ? string.Empty : "\n\nBase Willpower cost: unusual") : ("\n\nBase Willpower cost: " + Boo.Lang.Runtime.RuntimeServices.Coerce(thing.willpowerCost, typeof(object))), typeof(object))), Boo.Lang.Runtime.RuntimeServices.Coerce("\n\nProperties:\n", typeof(object))), Boo.Lang.Runtime.RuntimeServices.Coerce(properties, typeof(object)));
		// Placeholders in the text are filled in this order. For example, powerFactor 0.3 gives
		// "30%" for pf%, "0" for pfInt and "70%" for pfReverse%.
		desc = desc.Replace("pf%", Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.Coerce(UnityEngine.Mathf.RoundToInt(thing.powerFactor * 100), typeof(object)), "%"));
		desc = desc.Replace("pfInt", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Boo.Lang.Runtime.RuntimeServices.Coerce(UnityEngine.Mathf.RoundToInt(thing.powerFactor), typeof(object))));
		desc = desc.Replace("pfFloat", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Boo.Lang.Runtime.RuntimeServices.Coerce(thing.powerFactor, typeof(object))));
		desc = desc.Replace("bDmg", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Boo.Lang.Runtime.RuntimeServices.Coerce(thing.damage, typeof(object))));
		desc = desc.Replace("pfReverse%", Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.Coerce(UnityEngine.Mathf.RoundToInt((1 - thing.powerFactor) * 100), typeof(object)), "%"));
		DisplaySpellText.text = desc;
	}

	public virtual void OnClick(School school)
	{
		dataCtrl.PlaySound("button");
		TryToLearnInspiration(school);
		// Start rebuilds the list. A school with no candidates left loses its button, and all
		// buttons disable once points reach zero.
		Start();
	}

	/// <summary>
	/// Makes the same change as the amplification case of IncreaseStatistic, except that
	/// extraMaxInnerAmplification is not incremented.
	/// </summary>
	public virtual void EnhanceAmplification()
	{
		dataCtrl.PlaySound("button");
		dataCtrl.Player.inspirationPoints--;
		dataCtrl.Player.innerAmplification += 0.05f;
		Start();
	}

	/// <summary>
	/// Each known type spends one point, raises its stat and increments its matching extra counter:
	/// amplification adds 0.05, authority 3, health 1 and willpower 12. Any other type only plays
	/// the sound and rebuilds the list.
	/// </summary>
	public virtual void IncreaseStatistic(string type)
	{
		dataCtrl.PlaySound("button");
		switch (type)
		{
		case "amplification":
		{
			dataCtrl.Player.inspirationPoints--;
			dataCtrl.Player.innerAmplification += 0.05f;
			dataCtrl.extraMaxInnerAmplification++;
			break;
		}

		case "authority":
		{
			dataCtrl.Player.inspirationPoints--;
			dataCtrl.innerAuthority += 3;
			dataCtrl.extraMaxInnerAuthority++;
			break;
		}

		case "health":
		{
			dataCtrl.Player.inspirationPoints--;
			dataCtrl.Player.maxHealth += 1;
			dataCtrl.extraMaxHealth++;
			break;
		}

		case "willpower":
		{
			dataCtrl.Player.inspirationPoints--;
			dataCtrl.Player.maxWillpower += 12;
			dataCtrl.extraMaxWillpower++;
			break;
		}
		}

		Start();
	}

	/// <summary>
	/// Linear search of a UnityScript Array using the runtime's equality operator. An empty array
	/// returns false.
	/// </summary>
	public virtual bool Contains(Array a, string obj)
	{
		{
			int i = 0;
			for (; i < a.length; i++)
			{
				if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(a[i], obj))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Linear search using string ==, which compares contents exactly, case included. An empty list
	/// returns false.
	/// </summary>
	public virtual bool ListContains(System.Collections.Generic.List<string> l, string obj)
	{
		{
			int i = 0;
			for (; i < l.Count; i++)
			{
				if (l[i] == obj)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// When nothing carries the tag, dataCtrl keeps whatever value it already had; the message is
	/// logged only if it is still null.
	/// </summary>
	public virtual void FindDataController()
	{
		UnityEngine.GameObject dataControllerObject = UnityEngine.GameObject.FindWithTag("DataController");
		if (dataControllerObject != null)
		{
			dataCtrl = (DataController)(dataControllerObject.GetComponent(typeof(DataController)));
		}

		if (dataCtrl == null)
		{
			UnityEngine.Debug.Log("Cannot find 'DataController' script");
		}
	}

	public virtual void Main()
	{
	}

	/// <summary>
	/// Serialized fields assigned in the Inspector replace these nulls after construction.
	/// </summary>
	public ArcanumController()
	{
		DisplaySpellPanel = null;
		DisplaySpellNameText = null;
		DisplaySpellText = null;
		ShortSpellPanel = null;
		LongSpellPanel = null;
		ArcanumContent = null;
	}
}

/// <summary>
/// Closes the arcanum spell panel. The controller is found by tag in Start, so the tagged object
/// must exist before this button is clicked.
/// </summary>
[System.Serializable]
public class BackToArcanumButton : UnityEngine.MonoBehaviour
{
	public ArcanumController aCtrl;

	public virtual void Start()
	{
		aCtrl = UnityEngine.GameObject.FindGameObjectWithTag("ArcanumController").GetComponent<ArcanumController>();
	}

	public virtual void OnClick()
	{
		aCtrl.dataCtrl.PlaySound("button");
		// Sets the description to the literal text "null" before hiding the panel.
		aCtrl.DisplaySpellText.text = "null";
		aCtrl.DisplaySpellPanel.SetActive(false);
	}

	public virtual void Main()
	{
	}

	public BackToArcanumButton()
	{
		aCtrl = null;
	}
}

/// <summary>
/// Closes the bonding screen's spell panel, then sets the bonding controller's showTimer to 0.35
/// and show to false.
/// </summary>
[System.Serializable]
public class BackToBondingButton : UnityEngine.MonoBehaviour
{
	public BondingController bCtrl;

	public virtual void Start()
	{
		bCtrl = UnityEngine.GameObject.FindGameObjectWithTag("BondingController").GetComponent<BondingController>();
	}

	public virtual void OnClick()
	{
		bCtrl.dataCtrl.PlaySound("button");
		bCtrl.DisplaySpellText.text = "null";
		bCtrl.DisplaySpellPanel.SetActive(false);
		bCtrl.showTimer = 0.35f;
		bCtrl.show = false;
	}

	public virtual void Main()
	{
	}

	public BackToBondingButton()
	{
		bCtrl = null;
	}
}

/// <summary>
/// Hides the character tab's detail panel after setting both detail texts to the literal text
/// "null".
/// </summary>
[System.Serializable]
public class BackToCharacterButtonScript : UnityEngine.MonoBehaviour
{
	public CharacterTabController cTabCtrl;

	public virtual void Start()
	{
		cTabCtrl = UnityEngine.GameObject.FindGameObjectWithTag("CharacterTabController").GetComponent<CharacterTabController>();
	}

	public virtual void OnClick()
	{
		cTabCtrl.dataCtrl.PlaySound("button");
		cTabCtrl.ShortDetailsText.text = "null";
		cTabCtrl.LongDetailsText.text = "null";
		cTabCtrl.DisplayDetailsPanel.SetActive(false);
	}

	public virtual void Main()
	{
	}

	public BackToCharacterButtonScript()
	{
		cTabCtrl = null;
	}
}

/// <summary>
/// Closes the journal entry by calling JournalController.CloseEntry, which also clears
/// currentEntry.
/// </summary>
[System.Serializable]
public class BackToJournalButtonScript : UnityEngine.MonoBehaviour
{
	public JournalController jCtrl;

	public virtual void Start()
	{
		jCtrl = UnityEngine.GameObject.FindGameObjectWithTag("JournalController").GetComponent<JournalController>();
	}

	public virtual void OnClick()
	{
		jCtrl.dataCtrl.PlaySound("button");
		jCtrl.CloseEntry();
	}

	public virtual void Main()
	{
	}

	public BackToJournalButtonScript()
	{
		jCtrl = null;
	}
}
