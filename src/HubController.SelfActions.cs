using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System; 

public partial class HubController : MonoBehaviour {

    public virtual string GenerateButtonText(ActionController script)
    {
        // Returns the label for an ActionController button: its text, the duration when above
        // zero, the Things it uses, then willpower, health and gold costs. Each cost part is left
        // out when it is zero or below.
        string buttonText = null;

        //Willpower is now a collective cost, and must be tracked.
        int wpCost = script.willpowerCost;

        //Track health costs across Things and Invocation.
        int healthCost = script.healthCost;

        //Track Gold costs across Things and Invocation.
        int goldCost = script.goldCost;

        //Feedback
        //Create the text to tell the user what will happen from pressing the button.
        buttonText = script.buttonText + //start first with the button text on the object;
                    (CalculateActionDuration(script) <= 0 ? string.Empty : " [" + CalculateActionDuration(script).ToString("F2") + "s]"); //if the object has a custom enter time, write that down.

        //if this action requires any Items to be used, state so in the Button.
        if (script.passedUsing.length > 0)
        {
            //break paragraph
            buttonText += "\n use:";
            //find every item stated.
            foreach (string usedItem in script.passedUsing)
            {
                //then list them out in feedback
                buttonText += " [" + database.things[usedItem].name + "]";

                //and check additional costs.
                wpCost += database.things[usedItem].willpowerCost;
            }
        }

       
        //total Willpower cost of the entire Action / Sequence.
        buttonText += wpCost <= 0 ? string.Empty : " [-" + wpCost + " Willpower]";

        //Calculate the health cost of the Action/Sequence.
        buttonText += healthCost <= 0 ? string.Empty : " [-" + healthCost + " Health]";

        //Calculate the gold cost of the Action/Sequence.
        buttonText += (goldCost <= 0 || goldCost <= dataCtrl.Player.gold) ? 
                        (goldCost <= 0 ? string.Empty : (" [-" + goldCost + " of your " + dataCtrl.Player.gold + " Gold]")) : (" [You need " + (goldCost - dataCtrl.Player.gold) + " more Gold]");

        // Gold is shown as "-cost of your N Gold" when the player can pay, or as the shortfall
        // when not. With 50 gold, a cost of 80 reads "You need 30 more Gold", and a cost of 30
        // reads "-30 of your 50 Gold".
        return buttonText;
    }

    //Generates the text for the button that moves the player between hubs.
    public virtual string GenerateButtonText(HubController script)
    {
        //This simply retrieves the enterText variable to fill the button.
        string buttonText = null;

        //Willpower is now a collective cost, and must be tracked.
        int wpCost = 0;

        //if the text in the Story Object's Action tab IS set, custom text. Otherwise, use the default.
        buttonText = script.enterText != string.Empty ? script.enterText + GetDurationText(script.enterTime) : "Go to " + script.HubName + GetDurationText(script.enterTime);

        // The willpower total is only written when Things are used, since wpCost starts at zero
        // here. Unlike the ActionController label, the amount is shown without a minus sign.
        if (script.usesThings.length > 0)
        {
            //break paragraph
            buttonText += "\n use:";
            //find every item stated.
            foreach (string usedItem in script.usesThings)
            {
                //then list them out in feedback
                buttonText += " [" + database.things[usedItem].name + "]";

                //and check additional costs.
                wpCost += database.things[usedItem].willpowerCost;
            }

            //total Willpower cost of the entire Action / Sequence.
            buttonText += wpCost <= 0 ? string.Empty : " [" + wpCost + " Willpower]";
        }

        // enterText is compared with string.Empty, so a null enterText still counts as custom text
        // and the "Go to" default is only used for an empty string.
        return buttonText;
    }

    //Calculates an action's duration using Things used in it.
    public virtual float CalculateActionDuration(ActionController script)
    {
        // The time is multiplied by each used Thing's timeFactor, so factors below 1 shorten the
        // action. For example, 10s with factors 0.5 and 0.8 gives 4s.
        float timeRequired;
        // When removeWaiting is set the start value is 0, and since the factors only multiply, the
        // result stays 0 whatever Things are passed.
        timeRequired = dataCtrl.removeWaiting ? 0 : script.timeConsumed; //intial value of time spent.

        // A Thing listed twice in passedUsing applies its timeFactor twice.
        foreach (string passedThing in script.passedUsing)
        {
            //for every amplification, decrease the time needed
            timeRequired *= database.things[passedThing].timeFactor;
        }

        // The label code calls this twice per button. Both calls must return the same value, so it
        // should not change any state.
        return timeRequired;
    }

    //Getter for Self-Cast Actions, which must be individually spelled out.
    public virtual void GetSelfCast()
    {
        // Builds one self-cast button per Inspired Thing that has the "self-cast" property and is
        // not tagged soul_weave, then always adds a plain Wait button.
        Thing analyzedThing = null;
        int timeRequired;
        string buttonText = null;
        UnityScript.Lang.Array thingToUse = null;
        List<QuestTrigger> questTrigger = new List<QuestTrigger>();

        UnityScript.Lang.Array listOfTags = new UnityScript.Lang.Array();

        //First, self-cast Self-Castable Resources that are Inspired as Golden Currents.
        foreach (string inspiredResource in dataCtrl.Inspirations)
        {
            // database.things is indexed directly, so each Inspiration must be a key in it.
            analyzedThing = database.things[inspiredResource];

            // listOfTags holds resource keys, not tags. It stops a Thing from getting a second
            // button when its properties list "self-cast" more than once.
            foreach (string tag in analyzedThing.properties)
            {
                //Don't add if this tag has already been analyzed.
                if (tag == "self-cast" && !Contains(listOfTags, inspiredResource) && analyzedThing.tag != "soul_weave")
                {
                    //Each Castable Resource will have a distinct action.
                    thingToUse = new UnityScript.Lang.Array();
                    thingToUse.Add(inspiredResource);

                    listOfTags.Add(inspiredResource);
                    // The base self-action time is 3 scaled by timeFactor and cut to an int. For
                    // example, a factor of 0.9 gives 2, and a factor of 0.3 gives 0.
                    timeRequired = dataCtrl.removeWaiting ? 0 : (int)(3 * analyzedThing.timeFactor);

                    // usingDescriptions must have at least two entries for every self-castable
                    // Thing.
                    buttonText = analyzedThing.usingDescriptions[1] + GetDurationText(timeRequired); //usingDescriptions[1] refers to the string not tied to any Base Action.

                    //NEW: some Things may be used in addition to an Action to amplify it.
                    //if this action requires any Items to be used, state so in the Button.
                    //break paragraph
                    buttonText += "\n use:";
                    //then list them out in feedback
                    buttonText += " [" + database.things[inspiredResource].name + "]";

                    //total Willpower cost of the entire Action / Sequence.
                    buttonText += analyzedThing.willpowerCost <= 0 ? string.Empty : " [" + dataCtrl.GetAmplifiedWillpowerCost(analyzedThing.tag) + " Willpower]";

                    // The cost shown is the amplified cost from dataCtrl, but whether it is shown
                    // at all depends on the base willpowerCost being above zero.
                    gCtrl.CreateActionButton(string.Empty, string.Empty, buttonText, "self-cast", "none", timeRequired, 0, 0, 0, "Invoking...", thingToUse, string.Empty, questTrigger);
                }
            }
        }

        //Now do the same but for invariable Self-Cast Actions
        thingToUse = new UnityScript.Lang.Array();
        // The Wait button uses no Things and takes a fixed 3 units of time, or 0 when waiting is
        // removed.
        timeRequired = dataCtrl.removeWaiting ? 0 : 3;
        buttonText = "Wait\n[don't take any action]" + GetDurationText(timeRequired);
        gCtrl.CreateActionButton(string.Empty, string.Empty, buttonText, "self-cast", "none", timeRequired, 0, 0, 0, "Invoking...", thingToUse, "You abstain from taking any action.", questTrigger);
    }

    /// <summary>
    /// Builds restoration buttons: healing from Inspirations, then, from items, complex
    /// restoration, heal, willpower or purification. Each item gets at most one of these, in that
    /// order of priority.
    /// </summary>
    public virtual void GetSelfActions()
    {
        Thing analyzedThing = null;
        int timeRequired;
        string buttonText = null;
        UnityScript.Lang.Array thingToUse = null;
        List<QuestTrigger> questTrigger = new List<QuestTrigger>();

        UnityScript.Lang.Array listOfTags = new UnityScript.Lang.Array();

        // Inspired heals are scaled by the average amplification. Items below use their raw
        // powerFactor.
        float averageAmplification = dataCtrl.GetAmplification("average");

        Debug.Log("Average Amplification variable = " + averageAmplification);

        //CHECK Heals
        //First, self-cast Healing Spells, Ointments, etc.
        foreach (string inspiredResource in dataCtrl.Inspirations)
        {
            // This loop skips all heal buttons when health is full. The continue only moves on to
            // the next property.
            analyzedThing = database.things[inspiredResource];

            foreach (string tag in analyzedThing.properties)
            {
                //Don't add if this tag has already been analyzed.
                if (tag == "heal" && !Contains(listOfTags, inspiredResource))
                {
                    //don't add button if we're already at max
                    if(dataCtrl.Player.health >= dataCtrl.Player.maxHealth)
                    {
                        continue;
                    }

                    //Each Resource will have a distinct action.
                    thingToUse = new UnityScript.Lang.Array();
                    thingToUse.Add(inspiredResource);

                    listOfTags.Add(inspiredResource);
                    // The time is cut to an int, like the other self-actions.
                    timeRequired = dataCtrl.removeWaiting ? 0 : (int)(3 * analyzedThing.timeFactor);

                    //Change button text depending on Health Points/Willpower actually recovered at time of button drawing.
                    buttonText = Mathf.RoundToInt(database.things[inspiredResource].powerFactor * averageAmplification) + dataCtrl.Player.health < dataCtrl.Player.maxHealth ?
                      "Recover " + Mathf.RoundToInt(database.things[inspiredResource].powerFactor * averageAmplification) //whether will or health
                      + " health points" + GetDurationText(timeRequired) : "Fully heal yourself" + GetDurationText(timeRequired);

                    //NEW: some Things may be used in addition to an Action to amplify it.
                    //if this action requires any Items to be used, state so in the Button.
                    //break paragraph
                    buttonText += "\n use:";
                    //then list them out in feedback
                    buttonText += " [" + database.things[inspiredResource].name + "]";

                    //total Willpower cost of the entire Action / Sequence.
                    buttonText += analyzedThing.willpowerCost <= 0 ? string.Empty : " [" + dataCtrl.GetAmplifiedWillpowerCost(analyzedThing.tag) + " Willpower]";

                    // The argument passed is the rounded amount healed, the same number the label
                    // shows. For example, a powerFactor of 10 with amplification 1.25 gives 12.5,
                    // and Mathf.RoundToInt rounds half to even, so it gives 12.
                    gCtrl.CreateActionButton(string.Empty, string.Empty, buttonText, "recover_health_points", Mathf.RoundToInt(database.things[inspiredResource].powerFactor * averageAmplification).ToString(), timeRequired, 0, 0, 0, "Invoking...", thingToUse, string.Empty, questTrigger);
                }
            }
        }

        //Inspired Items used for restoration must be accounted for too.
        foreach (string itemFound in dataCtrl.Items)
        {
            // Items are checked in a fixed order, so an item with both "complex restoration" and
            // "heal" only becomes a complex restoration button.
            analyzedThing = database.things[itemFound];

            //Complex Restorations have priority over others since they deal with Health AND Willpower.
            if (ListContains(database.things[itemFound].properties, "complex restoration") && !Contains(listOfTags, itemFound))
            {
                //Only self-cast if they're needed.
                if (dataCtrl.Player.health < dataCtrl.Player.maxHealth || dataCtrl.Player.willpower < dataCtrl.Player.maxWillpower)
                {
                    // Shown when either health or willpower is below its maximum.
                    thingToUse = new UnityScript.Lang.Array();
                    thingToUse.Add(itemFound);

                    listOfTags.Add(itemFound);
                    timeRequired = dataCtrl.removeWaiting ? 0 : (int)(3 * analyzedThing.timeFactor);

                    //Change button text depending on Health Points/Willpower actually recovered at time of button drawing.
                    buttonText = (database.things[itemFound].powerFactor < 1 ? "Recover " + (100 * database.things[itemFound].powerFactor) //percentage-based
                        + "% of your health and Willpower" : "Fully heal yourself and restore all your Willpower") + GetDurationText(timeRequired); //complete restore
                      

                    //NEW: some Things may be used in addition to an Action to amplify it.
                    //if this action requires any Items to be used, state so in the Button.
                    //break paragraph
                    buttonText += "\n use:";
                    //then list them out in feedback
                    buttonText += " [" + database.things[itemFound].name + "]";

                    //total Willpower cost of the entire Action / Sequence.
                    buttonText += analyzedThing.willpowerCost <= 0 ? string.Empty : " [" + analyzedThing.willpowerCost + " Willpower]";

                    // The powerFactor is passed as is. The receiver reads it as a fraction or as a
                    // full restore.
                    gCtrl.CreateActionButton(string.Empty, string.Empty, buttonText, "heal_and_willpower", database.things[itemFound].powerFactor.ToString(), timeRequired, 0, 0, 0, "Eating...", thingToUse, string.Empty, questTrigger);
                }
            }
            //Healing ones do next since they're less complicated than others.
            else if (ListContains(database.things[itemFound].properties, "heal") && !Contains(listOfTags, itemFound))
            {
                //don't add button if we're already at max
                if (dataCtrl.Player.health < dataCtrl.Player.maxHealth)
                {
                    thingToUse = new UnityScript.Lang.Array();
                    thingToUse.Add(itemFound);

                    listOfTags.Add(itemFound);
                    timeRequired = dataCtrl.removeWaiting ? 0 : (int)(3 * analyzedThing.timeFactor);

                    //Change button text depending on Health Points/Willpower actually recovered at time of button drawing.
                    buttonText = (database.things[itemFound].powerFactor + dataCtrl.Player.health < dataCtrl.Player.maxHealth ?
                      "Recover " + database.things[itemFound].powerFactor.ToString("F0") //whether will or health
                      + " health points" : "Fully heal yourself") + GetDurationText(timeRequired);

                    //NEW: some Things may be used in addition to an Action to amplify it.
                    //if this action requires any Items to be used, state so in the Button.
                    //break paragraph
                    buttonText += "\n use:";
                    //then list them out in feedback
                    buttonText += " [" + database.things[itemFound].name + "]";

                    //total Willpower cost of the entire Action / Sequence.
                    buttonText += analyzedThing.willpowerCost <= 0 ? string.Empty : " [" + analyzedThing.willpowerCost + " Willpower]";

                    // Here powerFactor is a flat number of points and is not amplified.
                    gCtrl.CreateActionButton(string.Empty, string.Empty, buttonText, "heal", database.things[itemFound].powerFactor.ToString(), timeRequired, 0, 0, 0, "Consuming...", thingToUse, string.Empty, questTrigger);
                }
            }
            //Willpower is more complicated because heal-wp results may have been restored by heals.
            else if (ListContains(database.things[itemFound].properties, "willpower") && !Contains(listOfTags, itemFound))
            {
                //only add button if we're not at max willpower.
                if (dataCtrl.Player.willpower < dataCtrl.Player.maxWillpower)
                {
                    thingToUse = new UnityScript.Lang.Array();
                    thingToUse.Add(itemFound);

                    listOfTags.Add(itemFound);
                    timeRequired = dataCtrl.removeWaiting ? 0 : (int)(3 * analyzedThing.timeFactor);

                    //Change button text depending on Health Points/Willpower actually recovered at time of button drawing.
                    buttonText = (database.things[itemFound].powerFactor + dataCtrl.Player.willpower < dataCtrl.Player.maxWillpower ?
                      "Recover " + database.things[itemFound].powerFactor.ToString("F0") //whether will or health
                      + " Willpower points" : "Restore all your Willpower") + GetDurationText(timeRequired);

                    //NEW: some Things may be used in addition to an Action to amplify it.
                    //if this action requires any Items to be used, state so in the Button.
                    //break paragraph
                    buttonText += "\n use:";
                    //then list them out in feedback
                    buttonText += " [" + database.things[itemFound].name + "]";

                    //total Willpower cost of the entire Action / Sequence.
                    buttonText += analyzedThing.willpowerCost <= 0 ? string.Empty : " [" + analyzedThing.willpowerCost + " Willpower]";

                    gCtrl.CreateActionButton(string.Empty, string.Empty, buttonText, "willpower", database.things[itemFound].powerFactor.ToString(), timeRequired, 0, 0, 0, "Drinking...", thingToUse, string.Empty, questTrigger);
                }
            }
            else if (ListContains(database.things[itemFound].properties, "purification") && !Contains(listOfTags, itemFound) && dataCtrl.currentState != "normal")
            {
                // Purification is only offered outside the "normal" state. Unlike the others it is
                // not gated by health or willpower.
                thingToUse = new UnityScript.Lang.Array();
                thingToUse.Add(itemFound);

                listOfTags.Add(itemFound);
                timeRequired = dataCtrl.removeWaiting ? 0 : (int)(3 * analyzedThing.timeFactor);

                buttonText = "Remove any positive or negative effects" + GetDurationText(timeRequired);
                
                //NEW: some Things may be used in addition to an Action to amplify it.
                //if this action requires any Items to be used, state so in the Button.
                //break paragraph
                buttonText += "\n use:";
                //then list them out in feedback
                buttonText += " [" + database.things[itemFound].name + "]";

                //total Willpower cost of the entire Action / Sequence.
                buttonText += analyzedThing.willpowerCost <= 0 ? string.Empty : " [" + analyzedThing.willpowerCost + " Willpower]";

                //for purification, the amount purified is considered, not points restored.
                gCtrl.CreateActionButton(string.Empty, string.Empty, buttonText, "purification", database.things[itemFound].powerFactor.ToString(), timeRequired, 0, 0, 0, "Drinking...", thingToUse, string.Empty, questTrigger);
            }
        }
    }

    /// <summary>
    /// Builds one blessing or magic barrier button per Inspired Thing. It skips a Thing whose tag
    /// matches the current state, one that was already added, and Soul Weave when usedSoulWeave is
    /// true.
    /// </summary>
    public virtual void GetSelfBlessings()
    {
        //Based on these categories, create Actions to self-Inspire with Blessings.
        Thing analyzedThing = null;
        int timeRequired;
        string buttonText = null;
        string statusText = null;
        UnityScript.Lang.Array thingToUse = null;
        List<QuestTrigger> questTrigger = new List<QuestTrigger>();

        UnityScript.Lang.Array listOfTags = new UnityScript.Lang.Array();

        float averageAmplification = dataCtrl.GetAmplification("average");

        //Check the Things that are available for Blessings: Golden Current, Soul Weave, Concrete Carapace, Symbiotic Overgrowth, or Mental Exaltation.
        foreach (string inspiredResource in dataCtrl.Inspirations)
        {
            analyzedThing = database.things[inspiredResource];

            //Is it a blessing, or a magic barrier from Soul Weave?
            if (ListContains(analyzedThing.properties, "blessing") || ListContains(analyzedThing.properties, "magic barrier"))
            {
                //Only add button if we're not currently in the tag's state, and if we haven't used this yet.
                if (dataCtrl.currentState == analyzedThing.tag || Contains(listOfTags, inspiredResource) == true )
                {
                    // A state that is already active gets no button, so a blessing cannot be taken
                    // again while it is on.
                    continue;
                }

                //Cannot be used if Soul Weave has just been used.
                if(analyzedThing.tag == "soul_weave" && dataCtrl.usedSoulWeave == true)
                {
                    // usedSoulWeave blocks the barrier until something else clears it.
                    continue;
                }

                //Each Blessing will have a distinct action.
                thingToUse = new UnityScript.Lang.Array();
                thingToUse.Add(inspiredResource);

                listOfTags.Add(inspiredResource);
                // The time is cut to an int, like the self-actions.
                timeRequired = dataCtrl.removeWaiting ? 0 : (int)(3 * analyzedThing.timeFactor);

                // The texts are reset so that a tag with no case produces empty text instead of
                // keeping the previous blessing's text.
                buttonText = string.Empty;
                statusText = string.Empty;

                switch (analyzedThing.tag)
                {
                    case "golden_current":
                        buttonText = "Inspire yourself with a blessing called " + analyzedThing.name + GetDurationText(timeRequired) + ", which will make you earn twice as much gold";
                        // This case shows the base willpowerCost, not the amplified cost.
                        buttonText += analyzedThing.willpowerCost <= 0 ? string.Empty : "\n[" + analyzedThing.willpowerCost + " Willpower]"; //Gold Current is unique.
                        statusText = "You're now blessed with " + analyzedThing.name + ". You find twice as many gold coins as usual.";

                        break;
                    case "concrete_carapace":
                        // Protection is powerFactor times average amplification as a percentage.
                        // For example, 0.2 at 1.5 gives 30%.
                        buttonText = "Inspire yourself with a blessing called " + analyzedThing.name + GetDurationText(timeRequired) + ", which will increase your protection by " + Mathf.RoundToInt(database.things[inspiredResource].powerFactor * dataCtrl.GetAmplification("average") * 100) + "%";
                        // Both the check and the amount use the amplified cost here.
                        buttonText += dataCtrl.GetAmplifiedWillpowerCost(analyzedThing.tag) <= 0 ? string.Empty : "\n[" + dataCtrl.GetAmplifiedWillpowerCost(analyzedThing.tag) + " Willpower]"; //increase Protection to makes the enemy take less damage on their action.
                        statusText = "You're now blessed with " + analyzedThing.name + ". You have up to " + Mathf.RoundToInt(database.things[inspiredResource].powerFactor * dataCtrl.GetAmplification("average") * 100) + "% additional protection.";

                        break;
                    case "symbiotic_overgrowth":
                        // The percentage adds GetProtection("all") to the blessing's own
                        // powerFactor percentage, and the Thing is looked up by the fixed key
                        // "symbiotic_overgrowth".
                        buttonText = "Inspire yourself with a blessing called " + analyzedThing.name + GetDurationText(timeRequired) + ", which will increase your weapon damage by " + (database.things["symbiotic_overgrowth"].powerFactor * 100 + dataCtrl.GetProtection("all")) + "%";
                        buttonText += analyzedThing.willpowerCost <= 0 ? string.Empty : "\n[" + analyzedThing.willpowerCost + " Willpower]"; //make the characters stronger.
                        statusText = "You're now blessed with " + analyzedThing.name + ". Your weapon damage is " + (database.things["symbiotic_overgrowth"].powerFactor * 100 + dataCtrl.GetProtection("all")) + "% higher.";

                        break;
                    case "mental_exaltation":
                        // The regeneration is maxWillpower times powerFactor cut to an int, with a
                        // floor of 2. For example, 40 × 0.1 gives 4. The button and the status
                        // both use "<= 2", as the regeneration itself does.
                        buttonText = "Inspire yourself with a blessing called " + analyzedThing.name + GetDurationText(timeRequired) + ", which will increase your willpower regeneration by " + (dataCtrl.Player.maxWillpower * analyzedThing.powerFactor <= 2 ? 2 : (int)(dataCtrl.Player.maxWillpower * analyzedThing.powerFactor)) + " per battle turn";
                        buttonText += dataCtrl.GetAmplifiedWillpowerCost(analyzedThing.tag) <= 0 ? string.Empty : "\n[" + dataCtrl.GetAmplifiedWillpowerCost(analyzedThing.tag) + " Willpower]";
                        statusText = "You're now blessed with " + analyzedThing.name + ". You regenerate " + (dataCtrl.Player.maxWillpower * analyzedThing.powerFactor <= 2 ? 2 : (int)(dataCtrl.Player.maxWillpower * analyzedThing.powerFactor)) + " extra Willpower points per battle turn.";

                        break;
                    case "hemic_retribution":
                        // GetCalculation returns a fraction that is shown as a whole percentage.
                        buttonText = "Inspire yourself with a blessing called " + analyzedThing.name + GetDurationText(timeRequired) + ", which will reflect " + (dataCtrl.GetCalculation(analyzedThing) * 100).ToString("F0") + "% of health lost back at the enemy who attacked you as damage.";
                        // A fixed health cost of 5 is always shown, whatever the Thing's
                        // willpowerCost.
                        buttonText += "\n[" + 5 + " health]";
                        statusText = "You're now blessed with " + analyzedThing.name + ". You reflect " + (dataCtrl.GetCalculation(analyzedThing) * 100).ToString("F0") + "% of health lost back at any enemy who attacks you.";
                        break;
                    case "soul_weave":
                        // The absorption range is powerFactor scaled by the min and max
                        // amplifications, each rounded.
                        buttonText = "Inspire yourself with a magic barrier called " + analyzedThing.name + ", which will absorb between " + (Mathf.RoundToInt(analyzedThing.powerFactor * dataCtrl.GetAmplification("min")) + " and " + Mathf.RoundToInt(analyzedThing.powerFactor * dataCtrl.GetAmplification("max"))) + " damage points" + GetDurationText(timeRequired);
                        // The shown cost is the base cost at max amplification, capped at
                        // maxWillpower. For example, a cost of 20 at 1.5 gives 30, which becomes
                        // 25 if maxWillpower is 25.
                        buttonText += analyzedThing.willpowerCost <= 0 ? string.Empty : "\n[" + (dataCtrl.Player.maxWillpower >= Mathf.RoundToInt(analyzedThing.willpowerCost * dataCtrl.GetAmplification("max"))? Mathf.RoundToInt(analyzedThing.willpowerCost * dataCtrl.GetAmplification("max")) : dataCtrl.Player.maxWillpower ) + " Willpower]";
                        statusText = "You inspired yourself with " + analyzedThing.name + ", a magic barrier.";

                        break;

                    default:
                        // An unknown blessing tag still gets a button, but with empty text.
                        break;
                }

                // The tag is passed as the argument so the button can tell which blessing to
                // apply.
                gCtrl.CreateActionButton(string.Empty, string.Empty, buttonText, "blessing", analyzedThing.tag, timeRequired, 0, 0, 0, "Invoking...", thingToUse, statusText, questTrigger);
            }
        }
    }
}
