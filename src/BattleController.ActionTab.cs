/*
 * Builds the battle screen's action tab from the shared selection fields currentAction,
 * currentActionType, currentTarget, currentTargetType, currentFilter and currentMysteries.
 * DisplayActionTab calls DestroyGameObjects for the mystery and filter buttons and recreates them.
 * Mystery buttons come from arcanum bonds and from the schools of carried items. Filter buttons
 * depend on the kind of target and on which properties the player's inspirations and items have.
 * It then calls DisplayActionInfo, which turns the same fields into a run of CreateActionInfo text
 * entries, and then DisplayActionButtons. Literal IDs such as "none", "player", "all_allies" and
 * "all_enemies" mark special targets and actions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;
public partial class BattleController : MonoBehaviour
{
    /// <summary>
    /// Writes the info panel for the current selection. With no action chosen it gives hints for
    /// the filters and the primary target. Otherwise it describes the chosen item, inspiration or
    /// general action and then adds its properties and its description text with placeholders
    /// filled in.
    /// </summary>
    public virtual void DisplayActionInfo()
    {
        Flash();
        // Called with the "bActionInfo" key before any CreateActionInfo call, so the entries below
        // are the only ones made by this call.
        DestroyGameObjects("bActionInfo");
        string description = string.Empty;
        Thing item = null;
        string property = null;
        Enemy enemy = null;
        string resistance = null;
        string name = null;
        string target = null;
        // Only a single hostile target fills enemy here. For "all_enemies" and for allied targets
        // it stays null, and the hostile branches below that print enemy.name depend on this
        // lookup.
        if (currentTargetType == "hostile" && currentTarget != "all_enemies") enemy = FindEnemyByID(currentTarget);
        // "none" means no action is chosen yet, so the panel shows guidance instead of an action
        // description.
        if (currentAction == "none")
        {
            if (currentFilter == "primaryTarget")
            {
                // The literal text "null" marks "not yet seeded". string.Empty is a real value
                // that means the ally has no preferred enemy.
                string sharedPriority = "null";
                bool prioritiesMatch = false;
                name = currentTarget != "all_allies" ? FindAllyByID(currentTarget).name : "all the allies";
                target = currentTarget != "all_allies" ? FindAllyByID(currentTarget).name + "'s" : "all the allies'";
                if (currentTarget == "all_allies")
                {
                    // The first ally seeds sharedPriority and sets prioritiesMatch to true, and the
                    // first ally with a different priority resets it to false. So true means every
                    // ally shares the first ally's priority. With no allies it stays false and
                    // sharedPriority stays "null".
                    foreach (Ally a in allies)
                    {
                        if (sharedPriority == "null")
                        {
                            sharedPriority = a.priority;
                            prioritiesMatch = true;
                        }
                        else if (sharedPriority != a.priority)
                        {
                            prioritiesMatch = false;
                            break;
                        }
                    }
                }
                else
                    sharedPriority = FindAllyByID(currentTarget).priority;
                // An empty priority means no preference, which the text describes as a random
                // enemy each turn.
                if (sharedPriority == string.Empty)
                {
                    // For a single ally the condition is always true. For "all_allies" it needs
                    // every ally to share one priority. Example: priorities "e1" and "e2" give
                    // prioritiesMatch false, so no sentence is added. With no allies,
                    // sharedPriority stays "null" and prioritiesMatch false, so neither branch
                    // prints anything.
                    if (currentTarget == "all_allies" && prioritiesMatch != false || currentTarget != "all_allies")
                        CreateActionInfo(dataCtrl.UppercaseFirst(target) + " regular offensive moves will target a random enemy every turn.", string.Empty);
                }
                else if (currentTarget == "all_allies" && prioritiesMatch != false || currentTarget != "all_allies")
                {
                    // sharedPriority is an enemy ID here, and the enemy it names becomes the subject
                    // of the detail block below.
                    CreateActionInfo(dataCtrl.UppercaseFirst(target) + " regular offensive moves will target " + FindEnemyByID(sharedPriority).name + " until the enemy dies.", string.Empty);
                    enemy = FindEnemyByID(sharedPriority);
                    // The title joins the ailment (if any, plus a space), then the prefix from the
                    // enemy's database entry, the enemy name and the suffix from that entry.
                    description = (enemy.ailment != string.Empty ? enemy.ailment + " " : string.Empty) + database.enemies[enemy.tag].prefix + enemy.name + database.enemies[enemy.tag].suffix;
                    CreateActionInfo(description, "middleTitle");
                    // parseFloat makes the division floating point. Example: health 30 of 120
                    // gives 30 / 120 * 100 = 25, shown as "Health: 30/120 (25%)".
                    description = "Health: " + enemy.health + "/" + enemy.maxHealth + " (" + (UnityBuiltins.parseFloat(enemy.health) / enemy.maxHealth * 100).ToString("F0") + "%)";
                    // Each damage type name comes from the values of database.damageTypes. Only
                    // types with a resistance factor below 1 are listed. Example: a factor of 0.75
                    // prints "resists 25%". A vulnerability line is added only under a type that
                    // is already listed.
                    foreach (object i in ((Hashtable)database.damageTypes).Keys)
                    {
                        resistance = (string)((Hashtable)database.damageTypes)[i];
                        if (!(dataCtrl.GetEnemyResistance(resistance, enemy) >= 1f))
                        {
                            description += "\n   resists " + Mathf.RoundToInt((1f - dataCtrl.GetEnemyResistance(resistance, enemy)) * 100) + "% of " + resistance + " damage;";
                            if (this.ListContains(enemy.vulnerabilities, resistance))
                                description += "\n      has " + resistance + " vulnerability;";
                        }
                    }
                    CreateActionInfo(description, string.Empty);
                    description = string.Empty;
                }
                // In primaryTarget mode this prompt is added after any priority details, whatever
                // the current priority is.
                CreateActionInfo("Choose the primary target for " + name + ".", string.Empty);
            }
            // The prompt is added only when at least one action button is counted.
            if (bActionButtonCount > 0)
                if (currentAction != "none") CreateActionInfo("Confirm the action to proceed.", string.Empty);
                else CreateActionInfo("Select an action below.", string.Empty);
            if (currentFilter != "primaryTarget")
            {
                // Mystery hints depend on how many are selected. With 0 the single-mystery hint
                // appears, with 1 the multiple-mystery hint appears, and with 2 or more only the
                // double-tap hint appears. None of them appear until a target is chosen.
                if (currentMysteries.Count < 1 && currentTarget != "none")
                    CreateActionInfo("You can choose a Mystery to filter the actions with.", string.Empty);
                else if (currentMysteries.Count < 2 && currentTarget != "none")
                    CreateActionInfo("You can choose multiple Mysteries to filter the actions with.", string.Empty);
                if (currentMysteries.Count > 1 && currentTarget != "none")
                    CreateActionInfo("You can choose a Mystery to exclusively filter the actions with by double-tapping it.", string.Empty);
            }
            if (currentFilter == "none" && currentTarget != "none")
                CreateActionInfo("You can choose a specific property to filter the actions with.", string.Empty);
        }
        else
        {
            // The action type picks how currentAction is read: "item" and "inspiration" look it up
            // in database.things, and "general" compares it to fixed names.
            switch (currentActionType)
            {
                case "item":
                    // This lookup also feeds the properties and description block at the end of
                    // the method.
                    item = database.things[currentAction];
                    CreateActionInfo(item.name, "middleTitle");
                    switch (currentTargetType)
                    {
                        case "allied":
                            // Only a consumable used on the player gets text. In every other
                            // allied case description stays empty, and CreateActionInfo still
                            // receives an empty string.
                            if (currentTarget == "player" && this.ListContains(item.properties, "consumable"))
                            {
                                description = "Consume the " + item.name + ".";
                                if (this.ListContains(item.properties, "purification"))
                                    description += "\nPurify and bring yourself back to the normal state.";
                                if (this.ListContains(item.properties, "willpower"))
                                    description += "\nRecover up to " + item.powerFactor.ToString("F0") + " Willpower points.";
                                if (this.ListContains(item.properties, "heal"))
                                    description += "\nRecover up to " + item.powerFactor.ToString("F0") + " health points.";
                                if (this.ListContains(item.properties, "complex restoration"))
                                    description += "\nRecover up to " + (item.powerFactor * 100).ToString("F0") + "% of your Willpower and health.";
                            }
                            CreateActionInfo(description, string.Empty);
                            description = string.Empty;
                            break;
                        case "hostile":
                            // Against all enemies the item is thrown, and damage is shown only
                            // when it is above 0. Against a single enemy only the equipped weapon
                            // produces text, which shows the item damage followed by
                            // GetWeaponDamage("all") in parentheses.
                            if (currentTarget == "all_enemies")
                            {
                                description = "Throw the " + item.name + " at all the enemies.";
                                description += item.damage <= 0 ? string.Empty : "\nDamage: " + item.damage;
                            }
                            else if (item.tag == dataCtrl.Player.equippedWeapon)
                                description = "Attack " + enemy.name + " using the " + item.name + ".\nDamage: " + item.damage + " (" + dataCtrl.GetWeaponDamage("all") + ")";
                            CreateActionInfo(description, string.Empty);
                            break;
                    }
                    break;
                case "inspiration":
                    Debug.Log("Trying to display an inspiration.");
                    item = database.things[currentAction];
                    CreateActionInfo(item.name, "middleTitle");
                    switch (currentTargetType)
                    {
                        case "allied":
                            if (currentTarget == "player")
                            {
                                if (this.ListContains(item.properties, "self-cast"))
                                {
                                    description = "Inspire yourself with the " + item.name + ".";
                                    if (item.tag == "lucent_womb")
                                        description += "\nBecome immune to the enemies' actions for this and one subsequent turn.";
                                    if (this.ListContains(item.properties, "heal"))
                                        description += "\nRecover up to " + (item.powerFactor * dataCtrl.GetAmplification("average")).ToString("F0") + " health points.";
                                    if (this.ListContains(item.properties, "magic barrier"))
                                        description += "\nThe barrier will absorb between " + Mathf.RoundToInt((item.powerFactor * dataCtrl.GetAmplification("min"))) + " and " + Mathf.RoundToInt((item.powerFactor * dataCtrl.GetAmplification("max"))) + " damage points.";
                                }
                                else if (this.ListContains(item.properties, "blessing"))
                                {
                                    description = "Inspire yourself with a blessing called " + item.name + ".";
                                    // Newlines in the effect text from gCtrl become spaces, so the
                                    // effect stays on one line of the entry.
                                    description += "\nEffect: " + gCtrl.GetCurrentStateDescriptionText(item.tag + "_effect", "sentence").Replace("\n", " ");
                                }
                            }
                            // This is a separate check, not an else of the "player" case. Only
                            // conjuration inspirations fill description. A tag not in the switch
                            // leaves the creature and restriction empty, so the sentence ends
                            // after "to conjure ".
                            if (currentTarget == "all_allies")
                            {
                                string conjuredCreature = string.Empty;
                                string restriction = string.Empty;
                                if (this.ListContains(item.properties, "conjuration"))
                                {
                                    switch (item.tag)
                                    {
                                        case "genuine_heart":
                                            conjuredCreature = "a Unicorn.";
                                            restriction = "\nYou can have a maximum of one.";
                                            break;
                                        case "geologic_design":
                                            conjuredCreature = "a Golem.";
                                            restriction = "\nYou can have a maximum of one.";
                                            break;
                                        case "restless_bones":
                                            conjuredCreature = "a Skeleton.";
                                            restriction = "\nYou can have as many as you like.";
                                            break;
                                    }
                                    description = "Cast the " + item.name + " inspiration to conjure " + conjuredCreature + restriction;
                                }
                            }
                            CreateActionInfo(description, string.Empty);
                            break;
                        case "hostile":
                            if (item.tag == "zealous_execution")
                            {
                                description = "Attack " + enemy.name + " with " + item.name + " using the " + database.things[dataCtrl.Player.equippedWeapon].name + ".";
                                // The shown percentage is the complement of powerFactor. Example:
                                // 0.4 gives "Ignores 60%".
                                description += "\nIgnores " + Mathf.RoundToInt((1f - item.powerFactor) * 100) + "%" + " of the enemy's resistances.";
                                // Each figure shows the larger of the weapon damage and the item's
                                // own damage. Example: weapon 12 and item 15 show 15. The first
                                // figure uses "weapon" and the one in parentheses uses "all".
                                description += "\nDamage: " + (dataCtrl.GetWeaponDamage("weapon") >= item.damage ? dataCtrl.GetWeaponDamage("weapon") : item.damage) + " (" + (dataCtrl.GetWeaponDamage("all") >= item.damage ? dataCtrl.GetWeaponDamage("all") : item.damage) + ")";
                            }
                            else
                            {
                                if (currentTarget == "all_enemies")
                                    description = "Inspire all the enemies with " + item.name + ".";
                                else
                                    description = "Inspire " + enemy.name + " with " + item.name + ".";
                                // Damage appears only for inspirations with positive damage that
                                // are not "non-lethal", as the normal value followed by the
                                // amplified value.
                                if (item.damage > 0 && !this.ListContains(item.properties, "non-lethal"))
                                    description += "\nDamage: " + dataCtrl.GetInspirationDamage(item, "normal") + " (" + dataCtrl.GetInspirationDamage(item, "amplified") + ")";
                                if (item.tag == "glacial_arrest")
                                    description += "\nFreezes the target for up to " + dataCtrl.GetCalculation(item).ToString("F2") + " turn" + (dataCtrl.GetCalculation(item) < 2f ? string.Empty : "s") + ".";
                                if (item.tag == "jinx")
                                    description += "\nThe target is subjected to an unpredictable effect.";
                                if (item.tag == "fate_quake")
                                    description += "\nSwaps health with the target.\nThe minimal resulting health for you and the target afterwards: " + (dataCtrl.GetCalculation(item) * 100).ToString("F0") + "%";
                                if (item.tag == "inhibition")
                                    description += "\nCurses the battlefield, slowing down the turns of all enemies by " + (dataCtrl.GetCalculation(database.things["inhibition"]) * 100).ToString("F0") + "%.";
                                if (this.ListContains(item.properties, "lifesteal"))
                                    description += "\nLife leech rate: " + (item.powerFactor * 100).ToString("F0") + "% of damage dealt.";
                            }
                            CreateActionInfo(description, string.Empty);
                            break;
                    }
                    break;
                case "general":
                    switch (currentAction)
                    {
                        case "wait":
                            CreateActionInfo("Wait", "middleTitle");
                            break;
                    }
                    break;
            }
            // In primaryTarget mode with an action chosen, currentAction holds the picked enemy's
            // ID rather than an action, and string.Empty stands for "no preference". The enemy
            // block repeats the one used when no action is chosen.
            if (currentFilter == "primaryTarget")
            {
                target = currentTarget != "all_allies" ? FindAllyByID(currentTarget).name + "'s" : "All the allies'";
                if (currentAction != string.Empty)
                {
                    enemy = FindEnemyByID(currentAction);
                    CreateActionInfo(target + " regular offensive moves will target " + enemy.name + " until the enemy dies.", string.Empty);
                    description = (enemy.ailment != string.Empty ? enemy.ailment + " " : string.Empty) + database.enemies[enemy.tag].prefix + enemy.name + database.enemies[enemy.tag].suffix;
                    CreateActionInfo(description, "middleTitle");
                    description = "Health: " + enemy.health + "/" + enemy.maxHealth + " (" + (UnityBuiltins.parseFloat(enemy.health) / enemy.maxHealth * 100).ToString("F0") + "%)";
                    foreach (object i in ((Hashtable)database.damageTypes).Keys)
                    {
                        resistance = (string)((Hashtable)database.damageTypes)[i];
                        if (!(dataCtrl.GetEnemyResistance(resistance, enemy) >= 1f))
                        {
                            description += "\n   resists " + Mathf.RoundToInt((1f - dataCtrl.GetEnemyResistance(resistance, enemy)) * 100) + "% of " + resistance + " damage;";
                            if (this.ListContains(enemy.vulnerabilities, resistance))
                                description += "\n      has " + resistance + " vulnerability;";
                        }
                    }
                    CreateActionInfo(description, string.Empty);
                    description = string.Empty;
                }
                else
                {
                    CreateActionInfo(target + " regular offensive moves will target a random enemy every turn.", string.Empty);
                    CreateActionInfo("No preference", "middleTitle");
                }
            }
            // Here item was set by the matching case above, so its properties and description are
            // available.
            if (currentActionType == "item" || currentActionType == "inspiration")
            {
                description = "Properties:";
                // Each property is placed on its own indented line with a comma after it. Trim
                // removes only surrounding whitespace, so the last comma stays. Example:
                // ["fire","heal"] gives "Properties:\n   fire,\n   heal,".
                foreach (object i in item.properties)
                {
                    property = (string)i;
                    description += "\n   " + property + ",";
                }
                CreateActionInfo(description.Trim(), string.Empty);
                description = item.description;
                // Placeholders in the description are filled from powerFactor and damage. Example:
                // powerFactor 0.25 turns "pf%" into "25%", "pfInt" into "0", "pfFloat" into "0.25"
                // and "pfReverse%" into "75%".
                description = description.Replace("pf%", Mathf.RoundToInt(item.powerFactor * 100) + "%");
                description = description.Replace("pfInt", string.Empty + Mathf.RoundToInt(item.powerFactor));
                description = description.Replace("pfFloat", string.Empty + item.powerFactor);
                description = description.Replace("bDmg", string.Empty + item.damage);
                description = description.Replace("pfReverse%", Mathf.RoundToInt((1f - item.powerFactor) * 100) + "%");
                CreateActionInfo(description.Trim(), string.Empty);
                description = string.Empty;
            }
            if (bActionButtonCount > 0) CreateActionInfo("Confirm the action to proceed.", string.Empty);
        }
    }
    /// <summary>
    /// Rebuilds the mystery and filter button rows for the current target, then refreshes the info
    /// panel and the action buttons.
    /// </summary>
    public virtual void DisplayActionTab()
    {
        DestroyGameObjects("bMysteryButton");
        DestroyGameObjects("bFilterButton");
        // The "any" mystery button and, further down, the "none" filter button are created for
        // every target.
        CreateTargetButton("any", "Any\nMystery", "mystery");
        if (currentTarget != "none")
        {
            // schoolList records schools that already have a button, so a school is not given a
            // second button from items. "physical" is seeded so items whose first property names
            // the physical school get no extra button, and the PHYSICAL button is added once at
            // the end.
            List<string> schoolList = new List<string>();
            schoolList.Add("physical");
            School school = null;
            foreach (object o in dataCtrl.arcanumBonds)
            {
                string tag = (string)o;
                school = database.schools[tag];
                schoolList.Add(school.tag);
                CreateTargetButton(school.tag, school.name.ToUpper(), "mystery");
            }
            foreach (object o in dataCtrl.Items)
            {
                // An item's school is the first entry of its properties, which must be a key in
                // database.schools. Example: bonds [fire] and items of schools fire and water give
                // FIRE, WATER, then PHYSICAL.
                school = database.schools[database.things[(string)o].properties[0]];
                if (!(this.ListContains(schoolList, school.tag)))
                {
                    schoolList.Add(school.tag);
                    CreateTargetButton(school.tag, school.name.ToUpper(), "mystery");
                }
            }
            CreateTargetButton("physical", "PHYSICAL", "mystery");
        }
        Ally ally = null;
        Enemy priority = null;
        CreateTargetButton("none", "No\nFilter", "filter");
        if (currentTargetType == "allied")
        {
            // This scan runs for any allied target, but its result is used only for "all_allies".
            bool conjurationFound = false;
            foreach (object o in dataCtrl.Inspirations)
            {
                string inspiration = (string)o;
                if (ListContains(database.things[inspiration].properties, "conjuration"))
                {
                    conjurationFound = true;
                    break;
                }
            }
            if (currentTarget == "player")
            {
                // The player always gets the consumable-items filter. The self-cast and blessing
                // filters appear only if at least one known inspiration has that property.
                CreateTargetButton("item", "CONSUMABLE\nitems", "filter");
                bool selfCastFound = false;
                bool blessingFound = false;
                foreach (object o in dataCtrl.Inspirations)
                {
                    string tag = (string)o;
                    if (!selfCastFound && ListContains(database.things[tag].properties, "self-cast")) selfCastFound = true;
                    if (!blessingFound && ListContains(database.things[tag].properties, "blessing")) blessingFound = true;
                }
                if (selfCastFound) CreateTargetButton("self-cast", "SELF-CAST\ninspirations", "filter");
                if (blessingFound) CreateTargetButton("blessing", "BLESSING\ninspirations", "filter");
            }
            else if (currentTarget == "all_allies")
            {
                if (conjurationFound) CreateTargetButton("conjuration", "CONJURATION\ninspirations", "filter");
                // The primary-target filter for all allies appears only if some ally has health
                // above 0.
                bool availableAllyFound = false;
                foreach (object o in allies)
                {
                    ally = (Ally)o;
                    if (ally.health > 0)
                    {
                        availableAllyFound = true;
                        break;
                    }
                }
                if (availableAllyFound) CreateTargetButton("primaryTarget", "Pick the primary target\nfor all the allies", "filter");
            }
            else
            {
                ally = FindAllyByID(currentTarget);
                priority = FindEnemyByID(ally.priority);
                // When ally.priority is empty, the ternary takes the "no preference" text, so the
                // enemy from the lookup above is not read.
                CreateTargetButton("primaryTarget", "Pick the primary target" + (ally.priority != string.Empty ? "\n[Currently: " + priority.name + "]" : "\n[Currently: no preference]"), "filter");
            }
        }
        if (currentTargetType == "hostile")
        {
            bool basicFound = false;
            bool advancedFound = false;
            bool expertFound = false;
            bool singleTargetUniqueInspirationFound = false;
            bool impactFound = false;
            // The else-if chain lets one inspiration set at most one flag per pass. The three
            // named tags mark single-target uniques whether or not they have the "Unique
            // Inspiration" property. A damaging or non-lethal "Unique Inspiration" without "area
            // of effect" also counts.
            if (currentTarget != "all_enemies")
            {
                foreach (object o in dataCtrl.Inspirations)
                {
                    string inspiration = (string)o;
                    if (!basicFound && ListContains(database.things[inspiration].properties, "Basic Inspiration")) basicFound = true;
                    else if (!advancedFound && ListContains(database.things[inspiration].properties, "Advanced Inspiration")) advancedFound = true;
                    else if (!expertFound && ListContains(database.things[inspiration].properties, "Expert Inspiration")) expertFound = true;
                    else if (!singleTargetUniqueInspirationFound)
                    {
                        if (ListContains(database.things[inspiration].properties, "Unique Inspiration"))
                            if (database.things[inspiration].damage > 0 || this.ListContains(database.things[inspiration].properties, "non-lethal"))
                                if (!this.ListContains(database.things[inspiration].properties, "area of effect"))
                                {
                                    singleTargetUniqueInspirationFound = true;
                                    continue;
                                }
                        if (inspiration == "glacial_arrest" || inspiration == "jinx" || inspiration == "fate_quake")
                            singleTargetUniqueInspirationFound = true;
                    }
                }
            }
            else
            {
                // Against all enemies only area-of-effect items and area-of-effect unique
                // inspirations count. The basic, advanced and expert flags stay false here, and
                // impactFound is never set for a single enemy.
                foreach (object o in dataCtrl.Items)
                {
                    string item = (string)o;
                    if (!impactFound && this.ListContains(database.things[item].properties, "area of effect")) impactFound = true;
                }
                foreach (object o in dataCtrl.Inspirations)
                {
                    string inspiration = (string)o;
                    if (!singleTargetUniqueInspirationFound && ListContains(database.things[inspiration].properties, "Unique Inspiration") && ListContains(database.things[inspiration].properties, "area of effect")) singleTargetUniqueInspirationFound = true;
                }
            }
            // Buttons are created in a fixed order: offensive items, then unique, expert, advanced
            // and basic inspirations.
            if (impactFound) CreateTargetButton("item", "OFFENSIVE\nitems", "filter");
            if (singleTargetUniqueInspirationFound) CreateTargetButton("Unique Inspiration", "UNIQUE\ninspirations", "filter");
            if (expertFound) CreateTargetButton("Expert Inspiration", "EXPERT\ninspirations", "filter");
            if (advancedFound) CreateTargetButton("Advanced Inspiration", "ADVANCED\ninspirations", "filter");
            if (basicFound) CreateTargetButton("Basic Inspiration", "BASIC\ninspirations", "filter");
        }
        // The info panel is written before DisplayActionButtons is called.
        DisplayActionInfo();
        DisplayActionButtons();
    }
}
