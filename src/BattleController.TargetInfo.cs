/*
 * Builds the battle screen's target panel for whatever is currently selected, as a series of text
 * entries each created with a style key. The selection is read from the shared currentTarget and
 * currentTargetType fields. It picks one of several views: the hub when nothing is targeted, the
 * player, all allies, one ally, one enemy, or all enemies. Stats come from dataCtrl, gCtrl,
 * cHubCtrl and the database tables, and each view's text is built up in one reused info string.
 * Whether the player owns the bestiary book decides how much detail a single enemy's view shows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public partial class BattleController : MonoBehaviour
{
    /// <summary>
    /// Clears the earlier target-info objects, then branches on the target fields and appends
    /// entries through CreateTargetInfo; an unknown target type returns without adding anything.
    /// </summary>
    public void DisplayTargetInfo()
    {
        Flash();
        // Runs before any entry is created, so the objects removed here are never ones made by
        // this call.
        DestroyGameObjects("bTargetInfo");

        // True only when the bestiary book is among the player's items; this unlocks the detailed
        // single-enemy view (regeneration, damage range, attack speed, attack effects, spawning),
        // while the other enemy views always show resistances.
        bool arcanum = dataCtrl.Contains(dataCtrl.Items, "book_bestiary_of_kingdom");
        string info = string.Empty;
        // Never reassigned in this method, so every CreateTargetInfo call that passes title passes
        // an empty style.
        string title = string.Empty;
        Enemy selectedEnemy = null;
        Ally selectedAlly = null;
        string resistance = string.Empty;
        int[] damageArray = null;
        int dmgMin = 0;
        int dmgMax = 0;

        // The literal "none" means no target is selected, so the panel describes the current hub
        // instead of a combatant.
        if (currentTarget == "none")
        {
            CreateTargetInfo(cHubCtrl.HubName, "middleTitle");

            // Override "title" if you want the HUB's actual description to have special styling
            CreateTargetInfo((cHubCtrl.HubDescription != string.Empty) ? cHubCtrl.HubDescription : "You are in the " + cHubCtrl.HubName + ".", title);

            // The locked text is shown only when it is non-empty, so an unlocked hub adds just the
            // name and description entries.
            if (cHubCtrl.locked != string.Empty)
            {
                CreateTargetInfo((cHubCtrl.locked != string.Empty) ? cHubCtrl.locked : "You are in danger.", title);
            }
        }
        else if (currentTargetType == "allied")
        {
            if (currentTarget == "player")
            {
                info = "You";
                CreateTargetInfo(info, "middleTitlePlain");
                //SUBSHEET 2 OF 7: BATTLE INFO ABOUT AMPLIFICATION, AUTHORITY, AND PROTECTION

                if (gCtrl.currentStateDescriptions.Count > 0)
                {
                    // Each active state gets its own entry, styled by the school that gCtrl
                    // reports for it.
                    foreach (string stateDescription in gCtrl.currentStateDescriptions)
                    {
                        info = ("\n" + gCtrl.GetCurrentStateDescriptionText(stateDescription, "sentence"));

                        // Newlines inside the sentence, including the one just prepended, become
                        // spaces, and the Trim below removes the leading one, so each state reads
                        // as a single line.
                        info = info.Replace("\n", " ");

                        CreateTargetInfo(info.Trim(), gCtrl.GetCurrentStateDescriptionText(stateDescription, "school"));
                    }

                    info = string.Empty;
                }

                // F2 keeps two decimals, so a roll range of 1 to 1.25 reads "1.00 to 1.25".
                info = "Your current Amplification rolls: " + (dataCtrl.GetAmplification("min")).ToString("F2") + " to " + (dataCtrl.GetAmplification("max").ToString("F2")) +
                    "\nWhenever you cast a battle Inspiration, its base damage and Willpower cost are multiplied by rolled amplification value.";
                CreateTargetInfo(info, "arcanumColor");

                info = "Your current Authority: " + (dataCtrl.GetAuthority("total").ToString("F0")) +
                    "\nWhenever you cast a conjuration Inspiration, the statistics of the summoned creature and its Willpower cost are multiplied by current authority value.";
                CreateTargetInfo(info, "arcanumColor");

                // The protection value is concatenated as-is with a percent sign; no number
                // formatting is applied here.
                info = "Your entire current Protection: " + (dataCtrl.GetProtection("all") + "%") + "\nDamage received is reduced by the protection's percentage value.";
                CreateTargetInfo(info, "healthColor");

                info = "Your currently equipped outfit: " + database.things[dataCtrl.Player.equippedOutfit].name;
                info += "\n   Protection: " + (dataCtrl.GetProtection("outfit")) + "%" + "\n   Amplification: " + database.things[dataCtrl.Player.equippedOutfit].amplification + "%" + "\n   Authority: " + dataCtrl.GetAuthority("outfit");
                // The outfit entry is styled by its first property, so the equipped outfit's
                // record needs at least one property.
                CreateTargetInfo(info, database.things[dataCtrl.Player.equippedOutfit].properties[0]);

                info = "Your currently equipped weapon: " + database.things[dataCtrl.Player.equippedWeapon].name;
                // In the symbiotic_overgrowth state a boosted figure is appended in brackets:
                // weapon damage times (the state's powerFactor plus total protection as a
                // fraction), rounded. With damage 10, powerFactor 1.5 and protection 0.2 this
                // reads "10 (17)".
                info += "\n   Base damage: " + database.things[dataCtrl.Player.equippedWeapon].damage + ((dataCtrl.currentState != ("symbiotic_overgrowth")) ? (string.Empty) :
                    (" (" + (Mathf.RoundToInt(database.things[dataCtrl.Player.equippedWeapon].damage * (database.things["symbiotic_overgrowth"].powerFactor + 
                    dataCtrl.GetProtection("all_float")))) + ")")) + "\n   Amplification: " + database.things[dataCtrl.Player.equippedWeapon].amplification + "%" + "\n   Authority: " + dataCtrl.GetAuthority("weapon");
                CreateTargetInfo(info, database.things[dataCtrl.Player.equippedWeapon].properties[0]);

                info = string.Empty;
            }
            else if (currentTarget == "all_allies")
            {
                info = "Allies";
                CreateTargetInfo(info, "middleTitle");

                info = ("Prepare to perform actions related to allies in general.\n\n");
                CreateTargetInfo(info.Trim(), string.Empty);

                // Allies at zero health or below are skipped, so only living allies are listed.
                foreach (Ally a in allies)
                {
                    if (a.health < 1)
                    {
                        continue;
                    }

                    info = dataCtrl.UppercaseFirst(a.name);
                    CreateTargetInfo(info.Trim(), a.school);

                    // Health is converted to float before dividing so the percentage isn't cut off
                    // by integer division: 30 of 40 gives 0.75, shown as "75%".
                    info = ("\nHealth: " + a.health + "/" + a.maxHealth + " (" + (((float.Parse(a.health.ToString())) / a.maxHealth) * 100).ToString("F0") + "%)");
                    // damageTaken is a fraction, so 0.8 is shown as "80%".
                    info += "\nDamage taken: " + ((a.damageTaken * 100).ToString("F0") + "%");
                    // A non-empty priority holds an enemy ID, and the ally keeps attacking that
                    // enemy; otherwise it picks a random enemy each turn.
                    info += ((a.priority != string.Empty) ? ("\nRegular offensive moves will target " + FindEnemyByID(a.priority).name + " until the enemy dies.") : 
                            ("\nRegular offensive moves will target a random enemy every turn."));
                    CreateTargetInfo(info.Trim(), a.school);
                }

                info = string.Empty;
            }
            else
            {
                // Any other allied target string is an ally ID, and the ally must exist because
                // its fields are read right away.
                selectedAlly = FindAllyByID(currentTarget);
                info = dataCtrl.UppercaseFirst(selectedAlly.name);
                CreateTargetInfo(info, selectedAlly.school);

                info = ("Health: " + selectedAlly.health + "/" + selectedAlly.maxHealth + " (" + (((float.Parse(selectedAlly.health.ToString())) / selectedAlly.maxHealth) * 100).ToString("F0") + "%)");
                info += "\nDamage taken: " + ((selectedAlly.damageTaken * 100).ToString("F0") + "%");

                // The first pass counts damaging moves so the array can be sized exactly; the
                // second pass fills it.
                int damagingMoveCount = 0;
                foreach (allyMove move in selectedAlly.allyMoves)
                {
                    if (move.damage > 0) ++damagingMoveCount;
                }

                damageArray = new int[damagingMoveCount];
                int n = 0;
                bool hasDmgMove = false;
                bool hasHealMove = false;
                // If several moves heal, the powerFactor of the last one in the list is the one
                // reported.
                float healFactor = 0f;
                bool hasAreaOfEffect = false;

                foreach (allyMove move in selectedAlly.allyMoves)
                {
                    if (move.damage > 0)
                    {
                        damageArray[n] = move.damage;
                        hasDmgMove = true;
                        ++n;
                    }

                    foreach (string property in move.moveProperties)
                    {
                        switch (property)
                        {
                            case "heal":
                                hasHealMove = true;
                                healFactor = move.powerFactor;
                                break;
                            case "area of effect":
                                hasAreaOfEffect = true;
                                break;
                        }
                    }
                }

                string movesInfo = ("\n\nAvailable moves:\n");
                // hasDmgMove is set exactly when the array received an entry, so Mathf.Min and
                // Mathf.Max never see an empty array. Attack speed and targeting lines appear only
                // for allies that can deal damage.
                if (hasDmgMove)
                {
                    dmgMin = Mathf.Min(damageArray);
                    dmgMax = Mathf.Max(damageArray);
                    info += ("\nAttack speed: " + (selectedAlly.attackSpeed).ToString("F2"));
                    // Moves dealing 5 and 12 show "[5-12]"; if every damaging move deals 8, just
                    // "8" is shown.
                    info += "\nDamage dealt: " + ((dmgMin != dmgMax) ? ("[" + dmgMin + "-" + dmgMax + "]") : dmgMax.ToString());
                    info += ((selectedAlly.priority != string.Empty) ? ("\nRegular offensive moves will target " + FindEnemyByID(selectedAlly.priority).name + " until the enemy dies.") : 
                        ("\nRegular offensive moves will target a random enemy every turn."));

                    movesInfo += "\n   - has a move with lethal damage;";
                }

                if (hasAreaOfEffect)
                {
                    movesInfo += "\n   - has a move with an area of effect;";
                }

                if (hasHealMove)
                {
                    // A heal powerFactor of 0.4 reads "up to 40% health".
                    movesInfo += ("\n   - has a move which heals for up to " + ((healFactor * 100).ToString("F0")) + "% health;");
                }

                info += movesInfo;

                CreateTargetInfo(info, selectedAlly.school);
                info = string.Empty;
            }
        }
        else if (currentTargetType == "hostile")
        {
            if (currentTarget != "all_enemies")
            {
                // The enemy's tag selects the database entry that supplies the name prefix and
                // suffix, with any ailment placed in front.
                selectedEnemy = FindEnemyByID(currentTarget);

                //SUBSHEET 4 OF 7: BATTLE INFO ABOUT ENEMY VULNERABILITIES BY DAMAGE TYPE
                info = ((selectedEnemy.ailment != string.Empty) ? (selectedEnemy.ailment + " ") : (string.Empty)) + 
                    database.enemies[selectedEnemy.tag].prefix + selectedEnemy.name + database.enemies[selectedEnemy.tag].suffix;
                CreateTargetInfo(info, "middleTitle");

                info = ("Health: " + selectedEnemy.health + "/" + selectedEnemy.maxHealth + " (" + 
                    (((float.Parse(selectedEnemy.health.ToString())) / selectedEnemy.maxHealth) * 100).ToString("F0") + "%)");

                if (arcanum)
                {
                    if (selectedEnemy.health > 0)
                    {
                        bool retaliation = false;
                        bool piercing = false;
                        bool precision = false;
                        bool lifesteal = false;
                        bool willdrain = false;
                        bool lesserstun = false;
                        bool greaterstun = false;
                        bool aberrationCurse = false;
                        bool inhibitionCurse = false;
                        bool area = false;

                        // A minimumRegeneration of 0 or less gives "[up to 5]"; a minimum of 2 and
                        // maximum of 5 gives "[2-5]".
                        if (selectedEnemy.regeneration > 0) info += ("\n   [" + ((selectedEnemy.minimumRegeneration <= 0) ? ("up to ") : (selectedEnemy.minimumRegeneration + "-")) + selectedEnemy.regeneration + "] health regeneration per turn;");

                        foreach (object damageType in database.damageTypes.Keys)
                        {
                            resistance = database.damageTypes[damageType] as string;

                            // A resistance factor below 1 means damage of that type is reduced.
                            // The percentage shown is 1 minus the factor, so 0.75 reads "resists
                            // 25%". A vulnerability is only reported for a type the enemy also
                            // resists.
                            if (dataCtrl.GetEnemyResistance(resistance, selectedEnemy) < 1.0f)
                            {
                                info += ("\n   resists " + (Mathf.RoundToInt((1 - dataCtrl.GetEnemyResistance(resistance, selectedEnemy)) * 100)) + "% of " + resistance + " damage;");

                                if (ListContains(selectedEnemy.vulnerabilities, resistance)) info += ("\n      has " + resistance + " vulnerability;");
                            }
                        }

                        if (selectedEnemy.attacks.Count > 0)
                        {
                            // Every attack is included, even zero-damage ones, so a zero can
                            // become the minimum of the range.
                            damageArray = new int[selectedEnemy.attacks.Count];
                            List<string> properties = null;
                            int n = 0;
                            bool hasAttackProperties = false;

                            foreach (attackMove move in selectedEnemy.attacks)
                            {
                                damageArray[n] = move.damage;

                                if (move.attackProperties.Count > 0) hasAttackProperties = true;

                                ++n;
                            }

                            dmgMin = Mathf.Min(damageArray);
                            dmgMax = Mathf.Max(damageArray);

                            if (dataCtrl.gameDifficulty == "higher")
                            {
                                // The int cast drops the fraction: a 7-damage attack becomes 8 on
                                // "higher" (8.4) and 10 on "extreme" (10.5). The "high" difficulty
                                // does not change the damage shown.
                                dmgMin = (int)(dmgMin * 1.2f);
                                dmgMax = (int)(dmgMax * 1.2f);
                            }

                            if (dataCtrl.gameDifficulty == "extreme")
                            {
                                dmgMin = (int)(dmgMin * 1.5f);
                                dmgMax = (int)(dmgMax * 1.5f);
                            }

                            // When the strongest attack deals nothing, the enemy is reported as
                            // harmless and no attack speed is shown.
                            if (dmgMax > 0)
                            {
                                info += ";" + ((dmgMin != dmgMax) ? ("\n   [" + dmgMin + "-" + dmgMax + "] base damage;") : "\n   [" + dmgMax + "] base damage;");

                                // An attack speed of 0 or less is shown as 1, and the difficulty
                                // bonuses below then add fixed amounts instead of percentages.
                                float attackSpeed = ((selectedEnemy.attackSpeed <= 0) ? (1) : (selectedEnemy.attackSpeed));

                                // The bonuses add up: a speed of 2 on "extreme" with new game plus
                                // becomes 2 + 0.6 + 0.3 = 2.90.
                                if (dataCtrl.gameDifficulty == "high")
                                {
                                    attackSpeed += (selectedEnemy.attackSpeed <= 0) ? (0.1f) : (selectedEnemy.attackSpeed * 0.1f);
                                }

                                if (dataCtrl.gameDifficulty == "higher")
                                {
                                    attackSpeed += (selectedEnemy.attackSpeed <= 0) ? (0.15f) : (selectedEnemy.attackSpeed * 0.15f);
                                }

                                if (dataCtrl.gameDifficulty == "extreme")
                                {
                                    attackSpeed += (selectedEnemy.attackSpeed <= 0) ? (0.3f) : (selectedEnemy.attackSpeed * 0.3f);
                                }

                                if (dataCtrl.newGamePlus == true)
                                {
                                    attackSpeed += (selectedEnemy.attackSpeed <= 0) ? (0.15f) : (selectedEnemy.attackSpeed * 0.15f);
                                }

                                info += "\n   [" + (attackSpeed).ToString("F2") + "] attack speed;";
                            }
                            else
                            {
                                info += "\n   can't harm you";
                            }

                            if (hasAttackProperties)
                            {
                                // Flags are gathered across all attacks, so each effect is listed
                                // once if any attack has it.
                                foreach (attackMove move in selectedEnemy.attacks)
                                {
                                    properties = move.attackProperties;

                                    if (ListContains(properties, "retaliation")) retaliation = true;

                                    if (ListContains(properties, "piercing")) piercing = true;

                                    if (ListContains(properties, "precise")) precision = true;

                                    if (ListContains(properties, "lifesteal")) lifesteal = true;

                                    if (ListContains(properties, "willpower drain")) willdrain = true;

                                    if (ListContains(properties, "lesser stun")) lesserstun = true;

                                    if (ListContains(properties, "great stun")) greaterstun = true;

                                    if (ListContains(properties, "aberration curse")) aberrationCurse = true;

                                    if (ListContains(properties, "inhibition curse")) inhibitionCurse = true;

                                    if (ListContains(properties, "area of effect")) area = true;
                                }

                                if (retaliation) info += "\n   can retaliate";
                                if (piercing) info += "\n   can pierce protections";
                                if (precision) info += "\n   can attack with precision";
                                if (lifesteal) info += "\n   can leach life"; // heal itself with damage inflicted
                                if (willdrain) info += "\n   can drain willpower";
                                if (lesserstun) info += "\n   can stagger you";
                                if (greaterstun) info += "\n   can faint you"; // knock out
                                if (aberrationCurse) info += "\n   can curse you with " + database.things["aberration"].name;
                                if (inhibitionCurse) info += "\n   can curse you with " + database.things["inhibition"].name;
                                if (area) info += "\n   can attack with an area of effect"; // multi-target
                            }
                            else info += "\n   can't inflict any effects";
                        }
                        else if (selectedEnemy.damage < 1)
                        {
                            info += "\n   can't harm you;";
                        }
                        else
                        {
                            // Enemies without an attack list fall back to their single damage
                            // field. This value isn't cast to int, so 7 on "extreme" shows as
                            // 10.5.
                            if (dataCtrl.gameDifficulty == "extreme")
                            {
                                info += ";\n   [" + (selectedEnemy.damage * 1.5f) + "] base damage;";
                            }
                            else if (dataCtrl.gameDifficulty == "higher")
                            {
                                info += ";\n   [" + (selectedEnemy.damage * 1.2f) + "] base damage;";
                            }
                            else
                            {
                                info += ";\n   [" + selectedEnemy.damage + "] base damage";
                            }
                        }

                        // Checked for every living enemy in the bestiary view, whichever damage
                        // branch ran above.
                        if (selectedEnemy.spawnOnDeath.Count > 0) info += ";\n   will spawn units on death";
                    }
                    else
                    {
                        info += ";\n   has been defeated";
                    }
                }
                else if (selectedEnemy.health > 0)
                {
                    // Without the bestiary, a living enemy's view lists only its resistances and
                    // vulnerabilities.
                    foreach (object damageType in database.damageTypes.Keys)
                    {
                        resistance = database.damageTypes[damageType] as string;

                        if (dataCtrl.GetEnemyResistance(resistance, selectedEnemy) < 1.0f)
                        {
                            info += "\n   resists " + (Mathf.RoundToInt((1 - dataCtrl.GetEnemyResistance(resistance, selectedEnemy)) * 100)) + "% of " + resistance + " damage";

                            if (ListContains(selectedEnemy.vulnerabilities, resistance)) info += "\n   has " + resistance + " vulnerability";
                        }
                    }
                }
                else
                {
                    info += ";\n   has been defeated";
                }

                CreateTargetInfo(info, title);
                info = string.Empty;
            }
            else
            {
                info = "You're targeting all of the enemies right now.";
                CreateTargetInfo(info, title);

                // Only the "inhibition" battlefield state adds a line here; GetCalculation's
                // result is a fraction, so 0.25 reads "25%".
                if ((battlefieldState != string.Empty) && (battlefieldState == "inhibition"))
                {
                    info = "The battlefield has been cursed with " + database.things["inhibition"].name + ", slowing down the turns of all enemies by " + 
                        (dataCtrl.GetCalculation(database.things["inhibition"]) * 100).ToString("F0") + "%.";

                    CreateTargetInfo(info, "spirit");
                    info = string.Empty;
                }

                // Every enemy is listed, including defeated ones, since health isn't checked in
                // this loop.
                foreach (Enemy e in enemies)
                {
                    //SUBSHEET 4 OF 7: BATTLE INFO ABOUT ENEMY VULNERABILITIES BY DAMAGE TYPE
                    info = ((e.ailment != string.Empty) ? (e.ailment + " ") : (string.Empty)) + 
                        database.enemies[e.tag].prefix + e.name + database.enemies[e.tag].suffix;
                    CreateTargetInfo(info, string.Empty);

                    info = ("Health: " + e.health + "/" + e.maxHealth + " (" + (((float.Parse(e.health.ToString())) / e.maxHealth) * 100).ToString("F0") + "%)");

                    foreach (object damageType in database.damageTypes.Keys)
                    {
                        resistance = database.damageTypes[damageType] as string;

                        // This is the same resistance rule as the single-enemy view, applied to
                        // each enemy whether or not the bestiary is owned.
                        if (dataCtrl.GetEnemyResistance(resistance, e) < 1.0f)
                        {
                            info += "\n   resists " + (Mathf.RoundToInt((1 - dataCtrl.GetEnemyResistance(resistance, e)) * 100)) + "% of " + resistance + " damage;";

                            if (ListContains(e.vulnerabilities, resistance)) info += "\n      has " + resistance + " vulnerability";
                        }
                    }

                    CreateTargetInfo(info, title);
                    info = string.Empty;
                }
            }
        }
        else { return; }

        // Most branches clear info after their last entry; this adds a final trimmed entry only
        // when text is still left in info.
        if (info != string.Empty) CreateTargetInfo(info.Trim(), title);
    }
}
