/*
 * Keeps battle state and feedback in step: it builds coloured, auto-sized entries in the
 * action-info and battle-log panels, answers whether enemies or allies are dead, resets a hub's
 * enemies between visits, scales enemy health by difficulty, and applies consumed items and
 * self-inspirations to the player. Data comes from database (things, schools, enemy templates) and
 * dataCtrl (player, current state, defeated enemies, disabled objects) and is written back into
 * the enemies and allies lists and dataCtrl. PlayerConsumeItem and PlayerSelfInspire build one log
 * string and pass it to UpdateBattleLog with a type string. Their colour types ("healthColor",
 * "willpowerColor", "meditationColor") are the same strings CreateBattleLog switches on.
 * RefreshHub depends on CheckCleared and repeats the forgotten-memory blending from
 * SetupForgottenMemories.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public partial class BattleController : MonoBehaviour
{
    /// <summary>
    /// Colour precedence is layered, and later steps overwrite earlier ones. The current action's
    /// school comes first, then any consumable restoration colour, then infoType's school if it is
    /// a school key. The entry height is fitted to the wrapped text.
    /// </summary>
    public virtual void CreateActionInfo(string infoText, string infoType)
    {
        School school = null;
        var obj = Instantiate(bActionInfo, new Vector3(0, 0, 0), Quaternion.identity);
        // Passing false keeps the prefab's local position and scale, so the entry is placed by the
        // content's layout rather than by the world origin used in Instantiate.
        obj.transform.SetParent(actionInfoContent.transform, false);
        obj.GetChild(0).GetComponent<Text>().text = infoText;
        obj.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];

        //if info type is an item or inspiration, use the colours of its school
        if ((currentActionType == "item") || (currentActionType == "inspiration"))
        {
            Thing thing = database.things[currentAction];
            // The first property of an item or inspiration must be a school key, or this lookup
            // throws.
            school = database.schools[database.things[currentAction].properties[0]];

            obj.GetComponent<Image>().color = school.color;
            obj.GetChild(0).GetComponent<Text>().color = school.textColor;

            // A consumable with several restoration properties ends with the colour of the last
            // matching block: complex restoration beats heal, and heal beats willpower.
            if (ListContains(thing.properties, "consumable"))
            {
                if (ListContains(thing.properties, "willpower"))
                {
                    obj.GetComponent<Image>().color = database.willpowerColor;
                    obj.GetChild(0).GetComponent<Text>().color = database.black;
                }
                if (ListContains(thing.properties, "heal"))
                {
                    obj.GetComponent<Image>().color = database.healthColor;
                    obj.GetChild(0).GetComponent<Text>().color = database.black;
                }
                if (ListContains(thing.properties, "complex restoration"))
                {
                    obj.GetComponent<Image>().color = database.meditationColor;
                    obj.GetChild(0).GetComponent<Text>().color = database.black;
                }
            }
        }
        // A school given as infoType overrides every colour chosen from the current action above.
        if (database.schools.ContainsKey(infoType))
        {
            school = database.schools[infoType];
            obj.GetComponent<Image>().color = school.color;
            obj.GetChild(0).GetComponent<Text>().color = school.textColor;
        }
        if (infoType == "middleTitle")
            obj.GetChild(0).GetComponent<Text>().alignment = TextAnchor.MiddleCenter;

        bTargetInfoController infoController = obj.GetComponent<bTargetInfoController>();
        infoController.updateInfo = true;
        infoController.timer = 0.03f;
        // The settings use the text rect's current size, so the preferred height is for text
        // wrapped at the entry's width. For example, a preferred height of 24 gives an entry 35
        // high. An x of 0 in sizeDelta leaves the width to the anchors.
        generationSettings = obj.GetChild(0).GetComponent<Text>().GetGenerationSettings(obj.GetChild(0).GetComponent<Text>().rectTransform.rect.size);
        obj.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 11 + textGen.GetPreferredHeight(infoText, generationSettings));
    }

    /// <summary>
    /// Works like CreateActionInfo but under battleLogContent with 10 units of padding. The colour
    /// comes only from logType, either a school key or one of the colour names in the switch. Any
    /// other value, including an empty string, keeps the prefab's default colours.
    /// </summary>
    public virtual void CreateBattleLog(string logText, string logType)
    {
        var obj = Instantiate(bLog, new Vector3(0, 0, 0), Quaternion.identity);
        obj.transform.SetParent(battleLogContent.transform, false);
        obj.GetChild(0).GetComponent<Text>().text = logText;
        obj.GetChild(0).GetComponent<Text>().font = dataCtrl.fonts[dataCtrl.currentFont];
        if (database.schools.ContainsKey(logType))
        {
            obj.GetComponent<Image>().color = database.schools[logType].color;
            obj.GetChild(0).GetComponent<Text>().color = database.schools[logType].textColor;
        }
        // The switch runs after the school check, so a colour name here overrides a school colour
        // set above.
        switch (logType)
        {
            case ("middleTitle"):
                obj.GetChild(0).GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
                break;
            case ("healthColor"):
                obj.GetComponent<Image>().color = database.healthColor;
                obj.GetChild(0).GetComponent<Text>().color = database.black;
                break;
            case ("willpowerColor"):
                obj.GetComponent<Image>().color = database.willpowerColor;
                obj.GetChild(0).GetComponent<Text>().color = database.black;
                break;
            case ("meditationColor"):
                obj.GetComponent<Image>().color = database.meditationColor;
                obj.GetChild(0).GetComponent<Text>().color = database.black;
                break;
        }
        bTargetInfoController infoController = obj.GetComponent<bTargetInfoController>();
        infoController.updateInfo = true;
        infoController.timer = 0.03f;
        generationSettings = obj.GetChild(0).GetComponent<Text>().GetGenerationSettings(obj.GetChild(0).GetComponent<Text>().rectTransform.rect.size);
        obj.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 10 + textGen.GetPreferredHeight(logText, generationSettings));
    }

    /// <summary>
    /// Returns at the first enemy with positive health. An empty enemies list gives false.
    /// </summary>
    public virtual bool AreEnemiesAlive()
    {
        bool aliveEnemy = false;
        foreach (Enemy enemy in enemies)
        {
            if (enemy.health > 0)
            {
                aliveEnemy = true;
                break;
            }
        }
        return aliveEnemy;
    }

    /// <summary>
    /// The group target "all_enemies" never counts as dead. An id matching no enemy returns false.
    /// With duplicate ids, any dead match returns true.
    /// </summary>
    public virtual bool IsEnemyDead(string id)
    {
        if (id == "all_enemies") return false; //guard clause
        foreach (Enemy enemy in enemies)
        {
            if (enemy.id == id && enemy.health <= 0) return true;//guard clause
        }
        return false;
    }

    public virtual bool IsAllyDead(string id)
    {   
        // The player and the "all_allies" group target are never reported dead here, whatever
        // their health.
        if (id == "player" || id == "all_allies") return false; //guard clause
        foreach (Ally ally in allies)
        {
            if (ally.id == id && ally.health <= 0) return true;//guard clause
        }
        return false;
    }

    /// <summary>
    /// While the state is "hyperaemia", no state can be set through this method, including
    /// "normal", so that state can't be left from here. Only three states get a message; any other
    /// state, such as the inspiration tags, is set without one.
    /// </summary>
    public virtual void ChangeCurrentState (string newState)
    {
        if(dataCtrl.currentState == "hyperaemia")
        {
            UpdateBattleLog("The curse of Hyperaemia nullifies any attempts to change your state.\n", "blood");
        }
        else
        {
            dataCtrl.currentState = newState;
            switch (newState)
            {
                case ("normal"):
                    UpdateBattleLog("You feel normal.", string.Empty);
                    break;
                case ("refreshed"):
                    UpdateBattleLog("You feel refreshed.", string.Empty);
                    break;
                case ("well-rested"):
                    UpdateBattleLog("You feel well-rested.", string.Empty);
                    break;
            }
        }
    }

    /// <summary>
    /// True only when clearedFlag is among dataCtrl.DisabledObjects.
    /// </summary>
    public virtual bool CheckCleared ()
    {
        if (dataCtrl.DisabledObjects.length > 0)
        {
            foreach(string disabledObject in dataCtrl.DisabledObjects)
            {
                if (disabledObject == clearedFlag) return true; //guard clause
            }
        }
        return false;
    }

    /// <summary>
    /// Turns each "forgotten_memory" enemy into a blend with a random defeated enemy. It keeps its
    /// own attacks and gains the other's. Name, regeneration, damage, timing, vulnerabilities and
    /// resistances are taken from the other. Nothing happens unless more than one defeated entry
    /// exists.
    /// </summary>
    public virtual void SetupForgottenMemories ()
    {
        foreach(Enemy enemy in enemies) //for
        {
            if (enemy.tag == "forgotten_memory" && dataCtrl.DefeatedEnemies.length > 1)//if
            {                
                // Random.Range with ints excludes the upper bound, so any index from 0 to length-1
                // can be picked. The loop below redraws until the tag differs from this enemy's
                // own.
                string otherEnemy = dataCtrl.DefeatedEnemies[UnityEngine.Random.Range(0, dataCtrl.DefeatedEnemies.length)] as string;
                while (otherEnemy == enemy.tag) otherEnemy = dataCtrl.DefeatedEnemies[UnityEngine.Random.Range(0, dataCtrl.DefeatedEnemies.length)] as string; //while

                // The name reads as "own template name of other template name".
                enemy.name = database.enemies[enemy.tag].name + " of " + database.enemies[otherEnemy].name;
                enemy.minimumRegeneration = database.enemies[otherEnemy].minimumRegeneration;
                enemy.regeneration = database.enemies[otherEnemy].regeneration;
                enemy.damage = database.enemies[otherEnemy].damage;
                enemy.attackSpeed = database.enemies[otherEnemy].attackSpeed;
                enemy.timer = database.enemies[otherEnemy].timer;
                enemy.predictableTimer = database.enemies[otherEnemy].predictableTimer;
                // A new list is built so that adding the second template's moves doesn't change
                // either template's own attacks list.
                var amalgamMoves = new List<attackMove>();
                foreach (attackMove move in database.enemies[enemy.tag].attacks) amalgamMoves.Add(move);
                foreach (attackMove move in database.enemies[otherEnemy].attacks) amalgamMoves.Add(move);
                enemy.attacks = amalgamMoves;
                // This shares the template's vulnerabilities list rather than copying it.
                // RefreshHub later replaces it with a fresh copy of the enemy's own template list.
                enemy.vulnerabilities = database.enemies[otherEnemy].vulnerabilities;
                enemy.resistances = database.enemies[otherEnemy].resistances;
            } //if
        } //for
    }

    /// <summary>
    /// Enemies are reset only when this hub isn't cleared and dataCtrl.currentHub differs from
    /// HubTag. Target, filters, immunity and hubRoll are reset every time.
    /// </summary>
    public virtual void RefreshHub()
    {
        if (!CheckCleared() && dataCtrl.currentHub != HubTag)
        {
            while (enemies.Count > enemyList.Count) enemies.RemoveAt(enemies.Count - 1);
            foreach(Enemy enemy in enemies) //for
            {//refreshing
                // Forgotten memories are re-blended with a fresh random partner on each refresh.
                // Unlike SetupForgottenMemories, this doesn't copy the partner's vulnerabilities,
                // because they are rebuilt from the enemy's own template below.
                if (enemy.tag == "forgotten_memory" && dataCtrl.DefeatedEnemies.length > 1)//if
                {                
                    string otherEnemy = dataCtrl.DefeatedEnemies[UnityEngine.Random.Range(0, dataCtrl.DefeatedEnemies.length)] as string;
                    while (otherEnemy == enemy.tag) otherEnemy = dataCtrl.DefeatedEnemies[UnityEngine.Random.Range(0, dataCtrl.DefeatedEnemies.length)] as string; //while

                    enemy.name = database.enemies[enemy.tag].name + " of " + database.enemies[otherEnemy].name;
                    enemy.minimumRegeneration = database.enemies[otherEnemy].minimumRegeneration;
                    enemy.regeneration = database.enemies[otherEnemy].regeneration;
                    enemy.damage = database.enemies[otherEnemy].damage;
                    enemy.attackSpeed = database.enemies[otherEnemy].attackSpeed;
                    enemy.timer = database.enemies[otherEnemy].timer;
                    enemy.predictableTimer = database.enemies[otherEnemy].predictableTimer;
                    var amalgamMoves = new List<attackMove>();
                    foreach (attackMove move in database.enemies[enemy.tag].attacks) amalgamMoves.Add(move);
                    foreach (attackMove move in database.enemies[otherEnemy].attacks) amalgamMoves.Add(move);
                    enemy.attacks = amalgamMoves;
                    enemy.resistances = database.enemies[otherEnemy].resistances;
                } //if
                // spawnOnDeath is restored from the template for every enemy, blended or not.
                enemy.spawnOnDeath = database.enemies[enemy.tag].spawnOnDeath;
                Debug.Log("Refreshing hubs, enemy " + enemy.name + ": current vuln count = " + enemy.vulnerabilities.Count);
                // Vulnerabilities gained in battle are dropped and the enemy's own are restored.
                enemy.vulnerabilities = new List<string>(database.enemies[enemy.tag].vulnerabilities);
                Debug.Log("database vuln count = " + database.enemies[enemy.tag].vulnerabilities.Count);
                // Health returns to the enemy's stored maxHealth; it isn't recalculated here.
                enemy.health = enemy.maxHealth;
                enemy.ailment = string.Empty;
                enemy.lastAttack = string.Empty;
                enemy.overdueBurningDamage = 0;
                enemy.timer = 0.9999f;//refreshed
            } //for
        }
        currentTarget = "none";
        inspirationFilter = "none";
        sellingFilter = "none";
        playerImmunity = 0;
        // The integer Range excludes its maximum, so hubRoll runs from 1 to 1 + rarity. For
        // example, rarity 3 gives a value from 1 to 4.
        hubRoll = UnityEngine.Random.Range(1, 2 + rarity);
    }

    /// <summary>
    /// Scales the template's maxHealth by a difficulty factor and doubles it for New Game+. The
    /// result is truncated to int. For example, base 10 on "low" with New Game+ gives 10 × 0.67 × 2
    /// = 13.4, so 13. An unknown difficulty is treated as "normal".
    /// </summary>
    public virtual int GetEnemyMaxHealth(Enemy enemy)
    {
        int maxHealth;
        float NGMult = (dataCtrl.newGamePlus == true) ? 2 : 1;

        switch (dataCtrl.gameDifficulty)
        {
            case ("lowest"):
                // Only "lowest" and "low" clamp to at least 1. For example, base 2 on "lowest"
                // gives 0.68, which is raised to 1.
                maxHealth = (int)((database.enemies[enemy.tag].maxHealth * 0.34f * NGMult) < 1 ? 1 : database.enemies[enemy.tag].maxHealth * 0.34f * NGMult);
                break;
            case ("low"):
                maxHealth = (int)((database.enemies[enemy.tag].maxHealth * 0.67f * NGMult) < 1 ? 1 : database.enemies[enemy.tag].maxHealth * 0.67f * NGMult);
                break;
            case ("normal"):
                maxHealth = (int)(database.enemies[enemy.tag].maxHealth * NGMult);
                break;
            case ("high"):
                maxHealth = (int)(database.enemies[enemy.tag].maxHealth * 1.25f * NGMult);
                break;
            case ("higher"):
                maxHealth = (int)(database.enemies[enemy.tag].maxHealth * 1.75f * NGMult);
                break;
            case ("extreme"):
                maxHealth = (int)(database.enemies[enemy.tag].maxHealth * 2.5f * NGMult);
                break;
            default:
                maxHealth = (int)(database.enemies[enemy.tag].maxHealth * NGMult);
                break;
        }
        return maxHealth;
    }

    /// <summary>
    /// Each recognised property is applied in turn, so one item can do several things and their
    /// messages accumulate. logType ends as the type of the last matching block.
    /// </summary>
    public virtual void PlayerConsumeItem(Thing thing)
    {
        string log = string.Empty;
        float powerValue = 0;
        int appliedValue = 0;
        int appliedWillpowerValue = 0;
        string logType = string.Empty;

        log += "You consume the " + thing.name + ".\n\n";

        if (ListContains(thing.properties, "heal"))
        {
            logType = "healthColor";
            powerValue = thing.powerFactor; //not amplified by anything
            // Healing is capped at the missing health. For example, max 50, health 45 and power 20
            // apply 5.
            appliedValue = (int)((dataCtrl.Player.maxHealth - dataCtrl.Player.health) >= powerValue ? powerValue
                : (dataCtrl.Player.maxHealth - dataCtrl.Player.health));
            dataCtrl.Player.ChangeHealth(appliedValue);
            // Checked after the change, so "fully healed" appears exactly when the cap was
            // reached.
            log += (dataCtrl.Player.health != dataCtrl.Player.maxHealth) ? string.Empty //if
                : "You have fully healed yourself.\n"; //else
            log += ("You have recovered " + appliedValue + " health point" + (appliedValue != 1 ? "s" : string.Empty) + ".");
        }
        if (ListContains(thing.properties, "willpower"))
        {
            logType = "willpowerColor";
            powerValue = thing.powerFactor; //not amplified by anything
            appliedWillpowerValue = (int)((dataCtrl.Player.maxWillpower - dataCtrl.Player.willpower) >= powerValue ? powerValue
                : (dataCtrl.Player.maxWillpower - dataCtrl.Player.willpower));
            dataCtrl.Player.ChangeWillpower(appliedWillpowerValue);
            log += (dataCtrl.Player.willpower != dataCtrl.Player.maxWillpower) ? string.Empty //if
                : "Your mind is sharp and fully focused again.\n"; //else
            log += ("You have recovered " + appliedWillpowerValue + " Willpower point" + (appliedWillpowerValue != 1 ? "s" : string.Empty) + ".");
        }
        if (ListContains(thing.properties, "complex restoration"))
        {
            logType = "meditationColor";
            // A fraction of max health is used as the cap for both health and willpower. For
            // example, maxHealth 100 and powerFactor 0.3 restore up to 30 of each.
            powerValue = (dataCtrl.Player.maxHealth * thing.powerFactor);
            appliedValue = (int)((dataCtrl.Player.maxHealth - dataCtrl.Player.health) >= powerValue ? powerValue
                : (dataCtrl.Player.maxHealth - dataCtrl.Player.health));

            appliedWillpowerValue = (int)((dataCtrl.Player.maxWillpower - dataCtrl.Player.willpower) >= powerValue ? powerValue
                : (dataCtrl.Player.maxWillpower - dataCtrl.Player.willpower));
            dataCtrl.Player.ChangeHealth(appliedValue);
            dataCtrl.Player.ChangeWillpower(appliedWillpowerValue);
            log += (dataCtrl.Player.health != dataCtrl.Player.maxHealth) ? string.Empty //if
                : "You have been fully healed.\n"; //else
            log += (dataCtrl.Player.willpower != dataCtrl.Player.maxWillpower) ? string.Empty //if
                : "Your entire Willpower has been restored.\n"; //else
            log += ("You have recovered " + appliedValue + " health point" + (appliedValue != 1 ? "s" : string.Empty)
                +" and " + appliedWillpowerValue + " Willpower point" + (appliedWillpowerValue != 1 ? "s" : string.Empty) + ".");
        }
        if (ListContains(thing.properties, "purification"))
        {
            // The colour comes from the item's first property, normally its school.
            logType = thing.properties[0];
            log += "You have removed any positive or negative effects from your body.";
            log += (dataCtrl.capacitySoulWeave <= 0) ? string.Empty //if
                : "\nYour Soul Weave was not affected.";
            // Under "hyperaemia", ChangeCurrentState refuses the reset and logs its own line.
            ChangeCurrentState("normal");
        }
        UpdateBattleLog(log, logType);
    }

    /// <summary>
    /// Applies a self-targeted inspiration chosen by tag. The text starts with the first using
    /// description when that isn't null. Five tags set the player's state through
    /// ChangeCurrentState, so "hyperaemia" blocks them while their message is still logged.
    /// </summary>
    public virtual void PlayerSelfInspire(Thing thing)
    {
        string log = string.Empty;
        float powerValue = 0;
        int appliedValue = 0;

        log += (thing.usingDescriptions[0] != null) ? (thing.usingDescriptions[0] + ".\n\n") : string.Empty;
        switch (thing.tag)
        {
            case ("vigor_restoration"):
                // The heal is amplified, then capped at missing health as in PlayerConsumeItem.
                powerValue = thing.powerFactor * dataCtrl.GetAmplification("average");
                appliedValue = (int)((dataCtrl.Player.maxHealth - dataCtrl.Player.health) >= powerValue ? powerValue
                : (dataCtrl.Player.maxHealth - dataCtrl.Player.health));
                dataCtrl.Player.ChangeHealth(appliedValue);

                log += (dataCtrl.Player.health != dataCtrl.Player.maxHealth) ? ("You have recovered " + appliedValue + " health points.")//if
                : ("You have fully healed yourself.\n" +
                    "You have recovered " + appliedValue + " health points."); //else
                break;
            case ("golden_current"):
                log += ("You're now blessed with " + thing.name + ". You find twice as many gold coins as usual.");
                ChangeCurrentState(thing.tag);
                break;
            case ("concrete_carapace"):
                log += ("You're now blessed with " + thing.name + ". You have up to " 
                    + Mathf.RoundToInt((thing.powerFactor * dataCtrl.GetAmplification("average")) * 100) + "% additional protection.");
                ChangeCurrentState(thing.tag);
                break;
            case ("symbiotic_overgrowth"):
                log += ("You're now blessed with " + thing.name + ". Your weapon damage is " +
                    ((database.things["symbiotic_overgrowth"].powerFactor * 100) + dataCtrl.GetProtection("all")) + "% higher.");
                ChangeCurrentState(thing.tag);
                break;
            case ("mental_exaltation"):
                log += ("You're now blessed with " + thing.name + ". You regenerate " +
                    ((dataCtrl.Player.maxWillpower * thing.powerFactor <= 2) ? 2 : ((int)(dataCtrl.Player.maxWillpower * thing.powerFactor))) +
                    " extra Willpower points per battle turn.");
                ChangeCurrentState(thing.tag);
                break;
            case ("hemic_retribution"):
                log += ("You're now blessed with " + thing.name + ". You reflect " + ((dataCtrl.GetCalculation(thing) * 100).ToString("F0")) +
                    "% of health lost back at any enemy who attacks you.");
                ChangeCurrentState(thing.tag);
                break;
            case ("soul_weave"):
                log += ("You inspired yourself with " + thing.name + ", a magic barrier.");
                // The new capacity replaces any existing capacity instead of adding to it.
                dataCtrl.capacitySoulWeave = Mathf.RoundToInt(database.things["soul_weave"].powerFactor * dataCtrl.GetAmplification("average_roll"));
                log += "\n" + database.things["soul_weave"].name + " has " + dataCtrl.capacitySoulWeave + " capacity points.";
                break;
            case ("lucent_womb"):
                log += ("You covered yourself with " + thing.name + ", rendering enemy actions useless against you for this and one subsequent turn.");
                // Zero immunity becomes 2 and any positive value becomes 2, so immunity never
                // stacks above two turns.
                playerImmunity = (playerImmunity + 2 <= 2) ? playerImmunity + 2 : 2;
                break;
        }
        // Nothing is logged only when the description is null and the tag matches no case.
        if (log != string.Empty) UpdateBattleLog(log, thing.properties[0]);
    }

    /// <summary>
    /// Counting starts at 1, so the first matching ally makes the counter 2. Matches are removed
    /// once the counter exceeds maxNumber. For example, maxNumber 3 with four matching allies keeps
    /// the first two and removes the last two.
    /// </summary>
    public virtual void RemoveRedundantAllies(string unitTag, int maxNumber)
    {
        int counter = 1;
        List<Ally> redundantAllies = new List<Ally>();
        foreach (Ally ally in allies)
        {
            if (ally.tag == unitTag)
            {
                counter += 1;
                if (counter > maxNumber) redundantAllies.Add(ally);
            }
        }
        // Removal happens after the scan because removing from a List inside its own foreach
        // throws InvalidOperationException.
        foreach (Ally ally in redundantAllies) allies.Remove(ally);
    }
}//battleController
