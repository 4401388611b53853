/*
 * Builds the end-of-game epilogue text from the saved player state and keeps the scroll area sized
 * to fit it. Awake finds the tagged DataController object and takes both DataController and
 * Database from it. Start resets the scroll position and runs either Ending or Divination, picked
 * by the ending flag. Both call DetermineTheEnding, which joins inspector-set paragraphs chosen by
 * quest states, equipped weapon, gold, willpower, inspirations and arcanum bonds. Ending also sets
 * the player's hub from a held item and saves. Update resizes the content to the text height every
 * 0.1 seconds.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class VictoryText : MonoBehaviour
{
    /// <summary>
    /// Set in Awake by tag lookup; DetermineTheEnding reads its PlayerQuests, Player, Inspirations
    /// and arcanumBonds, and Ending writes currentHub and saves through it.
    /// </summary>
    public DataController dataCtrl;

    /// <summary>
    /// Supplies quest state descriptions, things and schools, all looked up by key in
    /// DetermineTheEnding.
    /// </summary>
    public Database database;

    [Space(20)]
    public bool ending;

    [Space(20)]
    public GameObject content;

    public GameObject scenePanel;

    public Text sceneText;

    /// <summary>
    /// Text height plus 110 units of padding, recomputed on each resize and used as the content
    /// height.
    /// </summary>
    public int contentLength;

    /// <summary>
    /// Overwritten in Start with this object's own Text component, so an inspector value here is
    /// not kept.
    /// </summary>
    public Text victoryText;

    [Space(20)]
    [TextArea(3, 7)]
    public string storyStarted;

    [Space(20)]
    [TextArea(3, 7)]
    public string training;

    [Space(20)]
    [TextArea(3, 7)]
    public string dragonAlly;

    [Space(20)]
    [TextArea(3, 7)]
    public string dragonKilled;

    [Space(20)]
    [TextArea(3, 7)]
    public string thugKilled;

    [Space(20)]
    [TextArea(3, 7)]
    public string historiciansRefer;

    [Space(20)]
    [TextArea(3, 7)]
    public string playerNobody;

    [Space(20)]
    [TextArea(3, 7)]
    public string demonsHorns;

    [Space(20)]
    [TextArea(3, 7)]
    public string theConqueror;

    [Space(20)]
    [TextArea(3, 7)]
    public string wealthy;

    [Space(20)]
    [TextArea(3, 7)]
    public string fandalKing;

    [Space(20)]
    [TextArea(3, 7)]
    public string yolaRegent;

    [Space(20)]
    [TextArea(3, 7)]
    public string prolocKilled;

    [Space(20)]
    [TextArea(3, 7)]
    public string noxirStory;

    [Space(20)]
    [TextArea(3, 7)]
    public string afterProloc;

    [Space(20)]
    [TextArea(3, 7)]
    public string ascendant;

    [Space(20)]
    [TextArea(3, 7)]
    public string rogue;

    [Space(20)]
    [TextArea(3, 7)]
    public string mansion;

    [Space(20)]
    [TextArea(3, 7)]
    public string tomb;

    [Space(20)]
    [TextArea(3, 7)]
    public string lastWords;

    [Space(20)]
    [TextArea(3, 7)]
    public string futureMolding;

    /// <summary>
    /// Counts down by frame time in Update; at zero or below it triggers a resize and is reset to
    /// 0.1.
    /// </summary>
    public float timer;

    public virtual void Awake()
    {
        FindDataController();
        // Uses the same tag as FindDataController, so both components must sit on that one object.
        database = GameObject.FindGameObjectWithTag("DataController").GetComponent<Database>();
    }

    public virtual void Start()
    {
        // Puts the scroll content back at its top-left anchor before the text is filled in.
        content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        victoryText = GetComponent<Text>();
        if (ending)
            Ending();
        else
            Divination();
    }

    /// <summary>
    /// RuntimeServices.op_Addition is the Boo runtime's string concatenation, so this is ending
    /// text plus futureMolding plus a blank line.
    /// </summary>
    public virtual void Divination() => victoryText.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(DetermineTheEnding(), futureMolding), "\n\n");

    public virtual void Ending()
    {
        victoryText.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(DetermineTheEnding(), lastWords), "\n\n");
        // Items is a UnityScript Array, so the scan goes through Contains rather than a List
        // method.
        if (Contains(dataCtrl.Items, "ascendant_signet"))
            dataCtrl.currentHub = "Hub_Monastery_AscendantChambers";
        else
            dataCtrl.currentHub = "Hub_Monastery_MageRooms";
        // Saves after currentHub is set so the hub choice is persisted along with the rest of the
        // state.
        dataCtrl.Save();
    }

    public virtual void Update()
    {
        timer -= Time.deltaTime;
        // Resizing on a timer rather than every frame keeps the layout work to about ten times a
        // second while text height settles.
        if (!(timer > 0))
        {
            ChangeContentLength();
            timer = 0.1f;
        }
    }

    public virtual void ChangeContentLength()
    {
        // Example: a text block 400 units tall gives a content height of 510.
        contentLength = (int)(sceneText.GetComponent<RectTransform>().rect.height + 110f);
        scenePanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -5f);
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, contentLength);
    }

    public virtual void CompleteGameJournal()
    {
        // Replaces the quest dictionary outright, so earlier states are lost; Dictionary.Add
        // throws if two database quests share an id.
        dataCtrl.Player.gold = 10000;
        dataCtrl.PlayerQuests = new Dictionary<string, int>();
        foreach (string quest in database.quests.Keys)
            dataCtrl.PlayerQuests.Add(database.quests[quest].id, database.quests[quest].finishedState);
    }

    public virtual string DetermineTheEnding()
    {
        string returnString = null;
        returnString = RuntimeServices.op_Addition(returnString, storyStarted);
        returnString = RuntimeServices.op_Addition(returnString, "\n\n");
        // The stored state is used as an index into stateDescriptions, so it must lie within that
        // list's range.
        if (dataCtrl.PlayerQuests.ContainsKey("First inspiration"))
        {
            returnString =
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(returnString,
                        database.quests["First inspiration"].stateDescriptions[
                            dataCtrl.PlayerQuests["First inspiration"]]), "\n\n");
        }

        returnString = RuntimeServices.op_Addition(returnString, thugKilled);
        returnString = RuntimeServices.op_Addition(returnString, "\n\n");
        if (DetermineQuest("Building reputation", 3))
        {
            returnString = RuntimeServices.op_Addition(returnString, training);
            returnString = RuntimeServices.op_Addition(returnString, "\n\n");
        }

        // The same "Descendant" state 8 check appears again below for prolocKilled; the dragon
        // paragraphs fall between the two.
        if (DetermineQuest("Descendant", 8))
        {
            returnString = RuntimeServices.op_Addition(returnString, noxirStory);
            returnString = RuntimeServices.op_Addition(returnString, "\n\n");
        }

        if (DetermineQuest("Disrupting the chaos", 3))
        {
            returnString = RuntimeServices.op_Addition(returnString, dragonAlly);
            returnString = RuntimeServices.op_Addition(returnString, "\n\n");
        }

        if (DetermineQuest("Disrupting the chaos", 2))
        {
            returnString = RuntimeServices.op_Addition(returnString, dragonKilled);
            returnString = RuntimeServices.op_Addition(returnString, "\n\n");
        }

        if (DetermineQuest("Descendant", 8))
        {
            returnString = RuntimeServices.op_Addition(returnString, prolocKilled);
            returnString = RuntimeServices.op_Addition(returnString, "\n\n");
        }

        // Stays 0 when "Game of chess" is absent, and is reused later for the Kingmaker title, so
        // it must be declared outside the if.
        int familySupportCount = 0;
        if (dataCtrl.PlayerQuests.ContainsKey("Game of chess"))
        {
            familySupportCount = 0;
            if (DetermineQuest("Hettan Family's support", 1))
                familySupportCount += 1;
            if (DetermineQuest("Kahir Family's support", 1))
                familySupportCount += 1;
            if (DetermineQuest("Tundi Family's support", 1))
                familySupportCount += 1;
            // Example: Hettan and Tundi at state 1, Kahir not recorded gives a count of 2, so
            // fandalKing is used.
            if (familySupportCount >= 2)
            {
                returnString = RuntimeServices.op_Addition(returnString, fandalKing);
                returnString = RuntimeServices.op_Addition(returnString, "\n\n");
            }
            else
            {
                returnString = RuntimeServices.op_Addition(returnString, yolaRegent);
                returnString = RuntimeServices.op_Addition(returnString, "\n\n");
            }
        }

        // Any recorded state of "Mature decision" adds afterProloc; states 1 and 2 then add
        // ascendant or rogue after it.
        if (dataCtrl.PlayerQuests.ContainsKey("Mature decision"))
        {
            returnString = RuntimeServices.op_Addition(returnString, afterProloc);
            returnString = RuntimeServices.op_Addition(returnString, "\n\n");
        }

        if (DetermineQuest("Mature decision", 1))
        {
            returnString = RuntimeServices.op_Addition(returnString, this.ascendant);
            returnString = RuntimeServices.op_Addition(returnString, "\n\n");
        }

        if (DetermineQuest("Mature decision", 2))
        {
            returnString = RuntimeServices.op_Addition(returnString, rogue);
            returnString = RuntimeServices.op_Addition(returnString, "\n\n");
        }

        if (dataCtrl.Player.equippedWeapon == "demons_horns")
        {
            returnString = RuntimeServices.op_Addition(returnString, demonsHorns);
            returnString = RuntimeServices.op_Addition(returnString, "\n\n");
        }

        if (dataCtrl.Player.equippedWeapon == "the_conqueror")
        {
            returnString = RuntimeServices.op_Addition(returnString, theConqueror);
            returnString = RuntimeServices.op_Addition(returnString, "\n\n");
        }

        // The same 1500 gold limit also gives the Baron title further down.
        if (dataCtrl.Player.gold >= 1500)
        {
            returnString = RuntimeServices.op_Addition(returnString, wealthy);
            returnString = RuntimeServices.op_Addition(returnString, "\n\n");
        }

        // Each earned title is added as its own line ending in "...", and an empty result switches
        // the text to playerNobody.
        string titles = String.Empty;
        if (DetermineQuest("Mature decision", 1))
        {
            titles = RuntimeServices.op_Addition(titles, "Ascendant...");
            titles = RuntimeServices.op_Addition(titles, "\n");
        }

        if (DetermineQuest("Mature decision", 2))
        {
            titles = RuntimeServices.op_Addition(titles, "Rogue...");
            titles = RuntimeServices.op_Addition(titles, "\n");
        }

        if (DetermineQuest("Mature decision", 1) &&
            DetermineQuest("Disrupting the chaos", 3))
        {
            titles = RuntimeServices.op_Addition(titles, "Demigod...");
            titles = RuntimeServices.op_Addition(titles, "\n");
        }

        if (DetermineQuest("Mature decision", 2) &&
            DetermineQuest("Disrupting the chaos", 2))
        {
            titles = RuntimeServices.op_Addition(titles, "Lone wolf...");
            titles = RuntimeServices.op_Addition(titles, "\n");
        }

        int fireCounter = 0;
        int lifeCounter = 0;
        int waterCounter = 0;
        int airCounter = 0;
        int deathCounter = 0;
        bool chaosFound;
        chaosFound = default;
        // For each inspiration, the first property of its thing is a school key, and that school's
        // tag adds one to one to three of the counters; chaos only sets a flag, and any other tag
        // adds nothing.
        if (dataCtrl.Inspirations.length > 0)
        {
            foreach (string inspiration in dataCtrl.Inspirations)
            {
                String firstElement = database.schools[database.things[inspiration].properties[0]].tag;
                if (RuntimeServices.EqualityOperator(firstElement, "fire"))
                {
                    fireCounter += 1;
                    deathCounter += 1;
                }
                else if (RuntimeServices.EqualityOperator(firstElement, "water"))
                {
                    fireCounter += 1;
                    waterCounter += 1;
                }
                else if (RuntimeServices.EqualityOperator(firstElement, "earth"))
                {
                    fireCounter += 1;
                    waterCounter += 1;
                    deathCounter += 1;
                }
                else if (RuntimeServices.EqualityOperator(firstElement, "air"))
                {
                    fireCounter += 1;
                    airCounter += 1;
                }
                else if (RuntimeServices.EqualityOperator(firstElement, "energy"))
                {
                    airCounter += 1;
                    deathCounter += 1;
                }
                else if (RuntimeServices.EqualityOperator(firstElement, "life"))
                {
                    lifeCounter += 1;
                    waterCounter += 1;
                }
                else if (RuntimeServices.EqualityOperator(firstElement, "death"))
                {
                    lifeCounter += 1;
                    deathCounter += 1;
                }
                else if (RuntimeServices.EqualityOperator(firstElement, "spirit"))
                {
                    lifeCounter += 1;
                    airCounter += 1;
                }
                else if (RuntimeServices.EqualityOperator(firstElement, "chaos"))
                    chaosFound = true;
            }
        }

        // The count is cut to a whole number and each counter must exceed it: 10 inspirations give
        // 5.5, cut to 5, so a title needs 6; with no inspirations all counters and the threshold
        // are 0, so no school title is given.
        int threshold = (int)((float)dataCtrl.Inspirations.length * 0.55f);
        if (fireCounter > threshold)
        {
            titles = RuntimeServices.op_Addition(titles, "Elementalist...");
            titles = RuntimeServices.op_Addition(titles, "\n");
        }

        if (airCounter > threshold)
        {
            titles = RuntimeServices.op_Addition(titles, "Magician...");
            titles = RuntimeServices.op_Addition(titles, "\n");
        }

        if (deathCounter > threshold)
        {
            titles = RuntimeServices.op_Addition(titles, "Annihilator...");
            titles = RuntimeServices.op_Addition(titles, "\n");
        }

        if (chaosFound)
        {
            titles = RuntimeServices.op_Addition(titles, "Maniac...");
            titles = RuntimeServices.op_Addition(titles, "\n");
        }
        if (waterCounter > threshold)
        {
            titles = RuntimeServices.op_Addition(titles, "Druid...");
            titles = RuntimeServices.op_Addition(titles, "\n");
        }

        if (lifeCounter > threshold)
        {
            titles = RuntimeServices.op_Addition(titles, "Witch doctor...");
            titles = RuntimeServices.op_Addition(titles, "\n");
        }

        // Needs exactly two bonds, life and death; with three or more bonds none of these four
        // bond titles apply.
        if (dataCtrl.arcanumBonds.Count == 2 && ListContains(dataCtrl.arcanumBonds, "life") &&
            ListContains(dataCtrl.arcanumBonds, "death"))
        {
            titles = RuntimeServices.op_Addition(titles, "Freak...");
            titles = RuntimeServices.op_Addition(titles, "\n");
        }

        if (dataCtrl.arcanumBonds.Count == 2 && ListContains(dataCtrl.arcanumBonds, "water") &&
            ListContains(dataCtrl.arcanumBonds, "fire"))
        {
            titles = RuntimeServices.op_Addition(titles, "Head of steam...");
            titles = RuntimeServices.op_Addition(titles, "\n");
        }

        // With exactly one bond, Obsessed maniac and Pacifist split on whether that bond is life,
        // so exactly one of them is given.
        if (dataCtrl.arcanumBonds.Count == 1 && !ListContains(dataCtrl.arcanumBonds, "life"))
        {
            titles = RuntimeServices.op_Addition(titles, "Obsessed maniac...");
            titles = RuntimeServices.op_Addition(titles, "\n");
        }

        if (dataCtrl.arcanumBonds.Count == 1 && ListContains(dataCtrl.arcanumBonds, "life"))
        {
            titles = RuntimeServices.op_Addition(titles, "Pacifist...");
            titles = RuntimeServices.op_Addition(titles, "\n");
        }

        if (DetermineQuest("Disrupting the chaos", 2))
        {
            titles = RuntimeServices.op_Addition(titles, "Dragon slayer...");
            titles = RuntimeServices.op_Addition(titles, "\n");
        }

        if (DetermineQuest("Disrupting the chaos", 3))
        {
            titles = RuntimeServices.op_Addition(titles, "Beastmaster...");
            titles = RuntimeServices.op_Addition(titles, "\n");
        }

        // Stays 0 unless "Game of chess" was recorded, so Kingmaker needs that quest as well as
        // two family supports.
        if (familySupportCount >= 2)
        {
            titles = RuntimeServices.op_Addition(titles, "Kingmaker...");
            titles = RuntimeServices.op_Addition(titles, "\n");
        }

        if (dataCtrl.Player.maxWillpower >= 150)
        {
            titles = RuntimeServices.op_Addition(titles, "Sage...");
            titles = RuntimeServices.op_Addition(titles, "\n");
        }

        if (dataCtrl.Player.gold >= 1500)
        {
            titles = RuntimeServices.op_Addition(titles, "Baron...");
            titles = RuntimeServices.op_Addition(titles, "\n");
        }

        if (dataCtrl.Player.equippedWeapon == "demons_horns")
        {
            titles = RuntimeServices.op_Addition(titles, "Fiend...");
            titles = RuntimeServices.op_Addition(titles, "\n");
        }

        // Compared with String.Empty, the value titles started from, so it is true only when no
        // title was added.
        if (titles == String.Empty)
        {
            returnString = RuntimeServices.op_Addition(returnString, playerNobody);
            returnString = RuntimeServices.op_Addition(returnString, "\n\n");
        }
        else
        {
            returnString = RuntimeServices.op_Addition(returnString, historiciansRefer);
            returnString = RuntimeServices.op_Addition(returnString, "\n\n");
            returnString = RuntimeServices.op_Addition(returnString, titles);
            returnString = RuntimeServices.op_Addition(returnString, "\n\n");
        }

        if (DetermineQuest("Ripe for the taking", 2))
        {
            returnString = RuntimeServices.op_Addition(returnString, mansion);
            returnString = RuntimeServices.op_Addition(returnString, "\n\n");
        }

        if (DetermineQuest("Former glory", 7))
        {
            returnString = RuntimeServices.op_Addition(returnString, tomb);
            returnString = RuntimeServices.op_Addition(returnString, "\n\n");
        }

        return returnString;
    }

    /// <summary>
    /// A quest that is absent and one at another state both give false, so callers cannot tell the
    /// two apart.
    /// </summary>
    public virtual bool DetermineQuest(string id, int value) => dataCtrl.PlayerQuests.ContainsKey(id) && dataCtrl.PlayerQuests[id] == value;

    public virtual void FindDataController()
    {
        // If no tagged object exists, dataCtrl keeps any inspector value, and the log appears only
        // if that value is also null.
        GameObject gameObject = GameObject.FindWithTag("DataController");
        if (gameObject != null)
            dataCtrl = (DataController)gameObject.GetComponent(typeof(DataController));
        if (dataCtrl == null)
            Debug.Log("Cannot find 'DataController' script");
    }

    public virtual bool Contains(UnityScript.Lang.Array a, string obj)
    {
        // Linear scan using the Boo runtime equality, so elements are compared by value to the
        // string.
        for (int i = 0; i < a.length; i++)
            if (RuntimeServices.EqualityOperator(a[i], obj))
                return true;
        return false;
    }

    /// <summary>
    /// Check if a list contains a particular string
    /// </summary>
    /// <returns>True if the string is contained in the list, false if not</returns>
    public virtual bool ListContains(List<string> l, string obj)
    {
        // Uses string ==, so matching is exact and case-sensitive: "Life" does not match "life".
        for (int i = 0; i < l.Count; i++)
            if (l[i] == obj)
                return true;
        return false;
    }

    public virtual void Main()
    {
    }
}
