/*
 * Resolves one round of a hub fight. First the thing the player used strikes either the chosen
 * enemy or every enemy. Then each enemy's timer advances, burns tick, and the enemy attacks the
 * player as many times as its timer allows before it leeches and regenerates. CalculateBattle
 * works on the class's enemies list and its currentTarget, playerImmunity and enemiesAlive fields,
 * reads item and enemy data from database, changes player and run state through dataCtrl, and
 * hands all narration to gCtrl.UpdateAction. Text goes out in a fixed order: player action,
 * self-healing, enemy turns, enemy healing, spawns, then the target summary. Experience and gold
 * are summed per kill and paid in two batches, and the enemy list is stored back under HubTag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class HubController : MonoBehaviour {
    /// <summary>
    /// id is compared with each Enemy.id to find the single target. currentlyUsing holds the tag of
    /// the thing used this round in slot 0. An empty array skips the player's action, so only
    /// rewards, healing and the enemy side run. The array is written to as well: zealous_execution
    /// replaces its own tag in slot 0 with the equipped weapon's tag.
    /// </summary>
    public virtual void CalculateBattle(String id, UnityScript.Lang.Array currentlyUsing) {
        // Extra miss chance added to every enemy attack this round; mist_cloak raises it by 10
        // before any enemy acts.
        Int32 dodgeBonus=0;
        Int32 experienceGained=0;
        Int32 goldGained=0;
        // healthLeeched sums the player's lifesteal over every enemy hit and is paid in the
        // self-healing step. healthAbsorbed collects lurid_salvation kill bonuses and is paid
        // twice: once after the player's action, and again at the very end for kills made during
        // the enemy turns.
        Int32 healthLeeched=0;
        Int32 healthRegenerated=0;
        Int32 healthAbsorbed=0;
        // Counted before the player deals damage, and used only to decide whether extra blank
        // lines separate the reports of several enemies.
        Int32 aliveEnemyCount=0;
        // Filled by an enemy's lifesteal attack and spent in that same enemy's healing step
        // further down.
        Int32 enemyLeech=0;
        // Snapshot of who was alive before any damage. At the end only these, if dead by then, are
        // passed to TrySpawnEnemy, so enemies that were already dead when the round began are not
        // passed again.
        List<Enemy> aliveAtStart= new List<Enemy>();

        foreach (Enemy startEnemy in enemies) {
                if (startEnemy.health>0) {
                    aliveAtStart.Add(startEnemy);
                }
        }
        inspirationFilter="none";
        // Separate buffers, so the player's action, the player's own healing and the enemies'
        // healing reach gCtrl.UpdateAction as separate messages instead of one block.
        String actionText="";
        String selfText="";
        String enemyText="";
        String zealousDescription="";
        String zealousTag="";
        // Fallback miss lines, picked at random when the attack that missed has an empty
        // missFlavorText.
        List<String> missTexts= new List<String>();
        missTexts.Add(" tries to attack you but falls short");
        missTexts.Add(" goes after you to no effect");
        missTexts.Add("'s attempt to hurt you comes to nothing");
        missTexts.Add(" struggles to hit you in vain");
        missTexts.Add("'s efforts to strike go astray");
        // maxStun caps the total stun the player can suffer in this round, summed over every enemy
        // and attack. stunApplied grows only when a stunning attack actually hits.
        Single maxStun=0.66f;
        Single stunApplied=0;
        // Shared by the player's hits, burn ticks and hemic retribution, and overwritten before
        // each use. String.Empty means no resistance applies.
        String resistance=null;

        // All of the player's action lives inside this block. With nothing used, the round goes
        // straight to rewards, self-healing and the enemy turns.
        if (currentlyUsing.length >0) {
                // Only inspirations aimed at one enemy are recorded; targets of "none", "player"
                // or "all" skip the update.
                if (database.things[((String)(currentlyUsing[0]))].type.Equals("inspiration") && ( !currentTarget.Equals("none") &&  ( !currentTarget.Equals("player") && !currentTarget.Equals("all")))) {
                    dataCtrl.UpdateRecentInspirations(((String)(currentlyUsing[0])));
                }
                // zealous_execution becomes a weapon swing. Its description and tag are kept, then
                // slot 0 becomes the equipped weapon, so every later lookup reads weapon data. The
                // kept tag later floors the base damage and swaps in a different resistance
                // formula.
                if ((currentlyUsing[0]).Equals("zealous_execution")) {
                    zealousTag="zealous_execution";
                    zealousDescription=database.things[((String)(currentlyUsing[0]))].usingDescriptions[0];
                    currentlyUsing[0]=dataCtrl.Player.equippedWeapon;
                }
                // Immunity is set at once, so enemies attacking later in this same round already
                // do nothing. It is cleared near the end of a later round in which lucent_womb is
                // not used.
                if ((currentlyUsing[0]).Equals("lucent_womb")) {
                    actionText+=database.things[((String)(currentlyUsing[0]))].usingDescriptions[0]+".\n";
                    playerImmunity=true;
                }
                Int32 baseDamage;
                // Only weapons gain the overgrowth boost. Example: weapon damage 10, overgrowth
                // powerFactor 0.2 and protection 0.3 give 10 × 1.5 = 15, rounded to the nearest
                // integer.
                if (dataCtrl.currentState.Equals("symbiotic_overgrowth") && (database.things[((String)(currentlyUsing[0]))].type.Equals("weapon"))) {
                    Debug.Log("base damage before applying symbiotic_overgrowth = "+database.things[((String)(currentlyUsing[0]))].damage+" and current (1 + dataCtrl.GetProtection(all_float) = "+(1+database.things["symbiotic_overgrowth"].powerFactor+dataCtrl.GetProtection("all_float")));
                    baseDamage=Mathf.RoundToInt(database.things[((String)(currentlyUsing[0]))].damage*(1+database.things["symbiotic_overgrowth"].powerFactor+dataCtrl.GetProtection("all_float")));
                }
                else {
                    baseDamage=database.things[((String)(currentlyUsing[0]))].damage;
                }
                // Base damage is floored at zealous_execution's own damage. A weapon of 8 against
                // a zealous value of 12 swings for 12; a weapon of 15 keeps 15.
                if ((zealousTag).Equals("zealous_execution")) {
                    baseDamage=baseDamage >= database.things["zealous_execution"].damage ? baseDamage : database.things["zealous_execution"].damage;
                }
                // Chooses between the amplification range and the fixed 0.66–1.34 spread further
                // down.
                Boolean isInspiration=database.things[((String)(currentlyUsing[0]))].type.Equals("inspiration");
                Int32 damageDealt=0;
                Boolean hasLifesteal=false;
                Int32 bloodAbsorb=0;

                // properties[0] is read without a length check, here and below, as the thing's
                // primary nature, so every usable thing needs at least one property. For a "blood"
                // thing, bloodAbsorb becomes max health × powerFactor, for example 120 × 0.1 = 12.
                // It only pays out on a kill while lurid_salvation is held.
                if ((((String)(database.things[((String)(currentlyUsing[0]))].properties[0])) == "blood")) {
                    bloodAbsorb=(Int32)(dataCtrl.Player.maxHealth*database.things[((String)(currentlyUsing[0]))].powerFactor);
                }
                // Only raises the flag on dataCtrl; the bond's per-enemy damage is set inside the
                // loop below.
                if ((currentlyUsing[0]).Equals("emerald_dragon_bond")) {
                    dataCtrl.calledDragon=true;
                }
                if (Contains(dataCtrl.Inspirations, "mist_cloak")) {
                    dodgeBonus+=10;
                }
                aliveEnemyCount=0;

                // Counted before any damage this round, so it describes the field as the action
                // begins, not after kills.
                foreach (Enemy countedEnemy in enemies) {
                    if (countedEnemy.health>=1) {
                        aliveEnemyCount++;
                    }
                }
                String randomNature=String.Empty;
                // The integer Range excludes its maximum, so the roll is 0, 1 or 2 and each nature
                // is equally likely. One nature is rolled for the whole round, fills the text
                // placeholders, and replaces the primary property in the resistance check.
                if ((currentlyUsing[0]).Equals("deranged_dart") || (currentlyUsing[0]).Equals("phantom_whips")) {
                    Int32 natureRoll=UnityEngine.Random.Range(0,3);
                    if (natureRoll==0) {
                        randomNature="physical";
                    }
                    else if (natureRoll==1) {
                        randomNature="elemental";
                    }
                    else if (natureRoll==2) {
                        randomNature="magical";
                    }
                }
                // Vulnerability properties only act on area use and are tried once before any
                // enemy is hit, not once per enemy.
                if (currentTarget.Equals("all")) {
                    if (ListContains(database.things[((String)(currentlyUsing[0]))].properties, "physical vulnerability")) {
                        TryAddingVulnerability("physical");
                    }
                    if (ListContains(database.things[((String)(currentlyUsing[0]))].properties, "elemental vulnerability")) {
                        TryAddingVulnerability("elemental");
                    }
                    if (ListContains(database.things[((String)(currentlyUsing[0]))].properties, "magical vulnerability")) {
                        TryAddingVulnerability("magical");
                    }
                }

                // Hits the enemy whose id matches, or every enemy on "all". Dead enemies are
                // skipped, so they take no damage and yield no second reward.
                foreach (Enemy enemy in enemies) {
                    if (enemy.id.Equals(id) || currentTarget.Equals("all")) {
                        if (enemy.health<1) {
                            continue;
                        }
                        resistance=String.Empty;
                        String description=String.Empty;
                        if ((((String)(database.things[((String)(currentlyUsing[0]))].type)) == "weapon")) {
                            // Weapon text comes from moves whose style appears in the weapon's
                            // fightStyles, picked at random. The weapon needs at least one
                            // matching style, because the pick indexes the list directly. "the
                            // target" and "the weapon" are filled in afterwards.
                            List<String> fightMoves= new List<String>();

                            foreach (WeaponFightMove fightMove in database.weaponFightMoves) {
                                if (ListContains(database.things[((String)(currentlyUsing[0]))].fightStyles, fightMove.style)) {
                                    fightMoves.Add(fightMove.fightMove);
                                }
                            }
                            description=fightMoves[UnityEngine.Random.Range(0,fightMoves.Count)]+(zealousDescription != String.Empty ? " "+zealousDescription : String.Empty)+"!\n\n";
                            description=description.Replace("the target", enemy.name);
                            description=description.Replace("the weapon", database.things[((String)(currentlyUsing[0]))].name);
                        }
                        else {
                            // For area use of a non-weapon, a description is written only while
                            // actionText is still empty. The first living enemy therefore gets the
                            // single "%ae" line and later enemies add nothing; text already
                            // written, such as lucent_womb's, suppresses it too.
                            if (currentTarget.Equals("all") && actionText.Equals(String.Empty)) {
                                if (database.things[((String)(currentlyUsing[0]))].usingDescriptions.Count>0) {
                                    description=database.things[((String)(currentlyUsing[0]))].usingDescriptions[UnityEngine.Random.Range(0,database.things[((String)(currentlyUsing[0]))].usingDescriptions.Count)]+"!\n\n";
                                    description=description.Replace("%ae", "all the enemies");
                                }
                            }
                            // Single-target use picks a random using description and fills in the
                            // enemy's name, as well as the weapon placeholders some descriptions
                            // carry.
                            if (!(currentTarget.Equals("all"))) {
                                if (database.things[((String)(currentlyUsing[0]))].usingDescriptions.Count>0) {
                                    description=database.things[((String)(currentlyUsing[0]))].usingDescriptions[UnityEngine.Random.Range(0,database.things[((String)(currentlyUsing[0]))].usingDescriptions.Count)]+"!\n\n";
                                    description=description.Replace("%e", enemy.name);
                                    description=description.Replace("the target", enemy.name);
                                    description=description.Replace("the weapon", database.things[((String)(currentlyUsing[0]))].name);
                                }
                            }
                        }
                        if ((currentlyUsing[0]).Equals("deranged_dart") || (currentlyUsing[0]).Equals("phantom_whips")) {
                            // "%arndNtr" takes the nature with its article, giving "an elemental"
                            // versus "a physical" or "a magical"; "%rndNtr" takes the bare word.
                            description=description.Replace("%arndNtr", (randomNature.Equals("elemental")) ? "an "+randomNature : "a "+randomNature);
                            description=description.Replace("%rndNtr", randomNature);
                        }
                        // These are plain, case-sensitive substring swaps, so "bleeding" becomes
                        // "leaking" and "lifeless" becomes "projectionless", while capitalised
                        // words stay as they are.
                        if (enemy.nature == "immaterial") {
                            description=description.Replace("body", "form");
                            description=description.Replace("flesh", "essence");
                            description=description.Replace("bleed", "leak");
                            description=description.Replace("blood", "ectoplasm");
                            description=description.Replace("life", "projection");
                            description=description.Replace("bone", "fiber");
                        }
                        actionText+=description;
                        // Damage starts from the base value. The item-specific cases below
                        // overwrite it in order, so a later case replaces an earlier one.
                        damageDealt=baseDamage;
                        if ((((String)(database.things[((String)(currentlyUsing[0]))].properties[0])) == "blood")) {
                            // Blood things deal 75% of the enemy's max health × powerFactor,
                            // capped at the thing's damage. Max 200 with powerFactor 0.2 gives 30,
                            // or 20 if the thing's damage is 20.
                            damageDealt=(Int32)(Mathf.Min(enemy.maxHealth*database.things[((String)(currentlyUsing[0]))].powerFactor*0.75f, database.things[((String)(currentlyUsing[0]))].damage));
                        }
                        if ((currentlyUsing[0]).Equals("enlightened_punishment")) {
                            damageDealt=dataCtrl.GetInspirationDamage(database.things["enlightened_punishment"], "normal");
                        }
                        if ((currentlyUsing[0]).Equals("emerald_dragon_bond")) {
                            // The bond deals the smaller of max health × powerFactor and the
                            // thing's damage, without the 0.75 factor used for blood.
                            damageDealt=(Int32)(Mathf.Min(enemy.maxHealth*database.things[((String)(currentlyUsing[0]))].powerFactor,database.things[((String)(currentlyUsing[0]))].damage));
                        }
                        if ((currentlyUsing[0]).Equals("explosive_concoction")) {
                            damageDealt=database.things[((String)(currentlyUsing[0]))].damage;
                            Single concoctionDamage=damageDealt;
                            // Flat damage plus a share of the enemy's max health: 20 + 200 × 0.1 =
                            // 40.
                            damageDealt=(Int32)(concoctionDamage+enemy.maxHealth*database.things[((String)(currentlyUsing[0]))].powerFactor);
                        }
                        // Three times in four, when the enemy has attacks, one of its own attacks
                        // is copied and its damage capped at the whip's. Otherwise, or if the
                        // copied damage is below 1, a generic lash deals the whip's full damage.
                        // The "whipDmg" placeholder stays in the text until the final damage is
                        // known.
                        if ((currentlyUsing[0]).Equals("phantom_whips")) {
                            resistance=CheckEnemyResistance(randomNature, enemy);
                            attackMove phantomAttack=null;
                            Int32 whipDamage=0;
                            String phantomText=String.Empty;
                            if (UnityEngine.Random.Range(0,4)!=0 && enemy.attacks.Count>0) {
                                phantomAttack=enemy.attacks[UnityEngine.Random.Range(0,enemy.attacks.Count)];
                                whipDamage=phantomAttack.damage <= database.things[((String)(currentlyUsing[0]))].damage ? phantomAttack.damage : database.things[((String)(currentlyUsing[0]))].damage;
                                phantomText=String.Empty+database.enemies[enemy.tag].name+"'s Phantom appears.\nIt "+phantomAttack.flavorText+", dealing whipDmg damage!\n";
                                // "your" has to be replaced before "you" because "you" is a
                                // substring of it; in the other order "your" would turn into "its
                                // originalr".
                                phantomText=phantomText.Replace("your", "its original's");
                                phantomText=phantomText.Replace("you", "its original");
                            }
                            if (whipDamage<1) {
                                whipDamage=database.things[((String)(currentlyUsing[0]))].damage;
                                phantomText=String.Empty+database.enemies[enemy.tag].name+"'s Phantom appears.\nIt shapeforms into a whip and lashes out on its original, dealing whipDmg damage!\n";
                            }
                            phantomText+=(resistance != String.Empty ? "\nThe target resists "+resistance+", thus taking less damage." : String.Empty);
                            actionText+=phantomText;
                            damageDealt=whipDamage;
                        }
                        // Resistance is keyed by the rolled nature when there is one, otherwise by
                        // the thing's primary property.
                        if (randomNature != String.Empty) {
                            resistance=CheckEnemyResistance(randomNature, enemy);
                        }
                        else {
                            resistance=CheckEnemyResistance((String)(database.things[((String)(currentlyUsing[0]))].properties[0]), enemy);
                        }
                        // Inspirations scale by a random factor between the player's min and max
                        // amplification; everything else scales by 0.66 to 1.34. The cast
                        // truncates, so 10 base damage ends anywhere from 6 to 13.
                        if (isInspiration) {
                            Debug.Log("damageDealt before amplification = "+damageDealt);
                            damageDealt=(Int32)(damageDealt*(UnityEngine.Random.Range(dataCtrl.GetAmplification("min"),dataCtrl.GetAmplification("max"))));
                            Debug.Log("damageDealt after amplification = "+damageDealt);
                        }
                        else {
                            damageDealt=(Int32)(damageDealt*(UnityEngine.Random.Range(0.66f,1.34f)));
                        }
                        // Resistance only applies when CheckEnemyResistance named one. Zealous
                        // execution passes its powerFactor to ChangedEnemyResistance in place of
                        // the plain multiplier, and either result is multiplied onto the damage
                        // and truncated.
                        if (resistance != String.Empty) {
                            if ((zealousTag).Equals("zealous_execution")) {
                                Debug.Log("damage with standard enemy resistance value = "+damageDealt*dataCtrl.GetEnemyResistance(resistance,enemy));
                                Debug.Log("zealous execution reduced enemy resistance, thus damage = "+damageDealt*dataCtrl.ChangedEnemyResistance(database.things[zealousTag].powerFactor, resistance,enemy));
                                damageDealt=(Int32)(damageDealt*dataCtrl.ChangedEnemyResistance(database.things[zealousTag].powerFactor, resistance,enemy));
                            }
                            else {
                                damageDealt=(Int32)(damageDealt*dataCtrl.GetEnemyResistance(resistance,enemy));
                            }
                            Debug.Log("damageDealt after resistance is applied = "+damageDealt);
                        }

                        // Lifesteal belongs to the thing, not the target, so once the property is
                        // found the flag stays set for every later enemy this round.
                        foreach (String property in database.things[((String)(currentlyUsing[0]))].properties) {
                            if ((property).Equals("lifesteal"))
                            {
                                hasLifesteal=true;
                            }
                        }
                        if (hasLifesteal==true) {
                            // The leech is half the final damage, capped at the health the enemy
                            // has before the hit lands. An enemy at 8 health hit for 20 gives
                            // min(8, 10) = 8. The cast truncates, so a 5-damage hit leeches 2.
                            healthLeeched=(Int32)(healthLeeched+(enemy.health < damageDealt*0.5f ? enemy.health : damageDealt*0.5f));
                        }
                        // Fists add one point after all scaling, so even a zero result still lands
                        // 1 damage. The lifesteal above was computed without this point.
                        if ((currentlyUsing[0]).Equals("fists"))
                        {
                            damageDealt++;
                        }
                        String inflictedAilment=String.Empty;
                        // With righteous_flames and a fire thing, the pending burn becomes the
                        // larger of its current value and damage × powerFactor. A new value under
                        // 1 that would replace the old one clears it to 0. Example: 20 damage ×
                        // 0.25 leaves 5 pending, which ticks in this same call's enemy phase.
                        if (Contains(dataCtrl.Inspirations, "righteous_flames")) {
                            if (database.things[((String)(currentlyUsing[0]))].properties[0].Equals("fire")) {
                                Debug.Log("damageDealt * righteous_flames.powerFactor = "+damageDealt*database.things["righteous_flames"].powerFactor);
                                enemy.overdueBurningDamage=enemy.overdueBurningDamage <= damageDealt*database.things["righteous_flames"].powerFactor ? damageDealt*database.things["righteous_flames"].powerFactor < 1 ? 0 : damageDealt*database.things["righteous_flames"].powerFactor : enemy.overdueBurningDamage;
                            }
                        }
                        // Runs right after this enemy's damage is final, so each whip line gets
                        // its own enemy's number before another enemy could append a second
                        // placeholder.
                        actionText=actionText.Replace("whipDmg", damageDealt.ToString());
                        // Health is clamped at 0, so later checks can treat <=0 or <1 as dead.
                        enemy.health=enemy.health-damageDealt > 0 ? enemy.health-damageDealt : 0;
                        // Ailments depend on the hit's size relative to max health. With max 90, a
                        // hit of 59.4 or more is major and one of 29.7 or more is minor. A major
                        // ailment replaces any current one, a minor one only lands on a living
                        // enemy without an ailment, and a killing minor hit always records the
                        // fatal variant.
                        if (damageDealt >= enemy.maxHealth*0.66f) {
                            if (enemy.health>0) {
                                inflictedAilment=GetAilment("major");
                            }
                            else {
                                inflictedAilment=GetAilment("major fatal");
                            }
                            enemy.ailment=inflictedAilment;
                        }
                        else if (damageDealt >= enemy.maxHealth*0.33f) {
                            if (enemy.health>0 && enemy.ailment == String.Empty) {
                                inflictedAilment=GetAilment("minor");
                            }
                            else if (enemy.health<1) {
                                inflictedAilment=GetAilment("minor fatal");
                            }
                            if (inflictedAilment != String.Empty) {
                                enemy.ailment=inflictedAilment;
                            }
                        }
                        // A kill drops a single target back to "none", but an "all" target
                        // remains. The enemy's tag enters DefeatedEnemies at most once.
                        if (enemy.health<=0) {
                            if (!currentTarget.Equals("all")) {
                                currentTarget="none";
                            }
                            if (!Contains(dataCtrl.DefeatedEnemies, enemy.tag)) {
                                dataCtrl.DefeatedEnemies.Push(enemy.tag);
                            }
                            String killMethod;
                            // Weapons and inspirations report only the damage. phantom_whips
                            // report not even that, since their own text already carries the
                            // number. Any other thing is named in the message.
                            if ((((String)(database.things[((String)(currentlyUsing[0]))].type)) == "weapon") || (database.things[((String)(currentlyUsing[0]))].type.Equals("inspiration"))) {
                                killMethod=(currentlyUsing[0]).Equals("phantom_whips") ? "!" : " by dealing "+damageDealt+" damage!";
                            }
                            else {
                                killMethod=" by using "+database.things[((String)(currentlyUsing[0]))].name+" and dealing "+damageDealt+" damage!";
                            }
                            actionText+="You've killed "+enemy.name+killMethod+(resistance != String.Empty ? "\nThe target resists "+resistance+", thus taking less damage." : String.Empty)+(resistance != String.Empty && inflictedAilment != String.Empty ? "\nDespite that, "+enemy.name+" has been "+inflictedAilment+"!" : inflictedAilment != String.Empty ? "\n"+dataCtrl.UppercaseFirst(enemy.name)+" has been "+inflictedAilment+"!" : String.Empty);
                            experienceGained+=GetExperienceReward(enemy);
                            goldGained+=GetGoldReward(enemy);
                            // On a blood kill, lurid_salvation adds bloodAbsorb plus max health ×
                            // its own powerFactor. With max 120, blood 0.1 and salvation 0.05,
                            // that is 12 + 6 = 18, capped at the missing health when paid.
                            if (Contains(dataCtrl.Inspirations, "lurid_salvation")) {
                                if ((((String)(database.things[((String)(currentlyUsing[0]))].properties[0])) == "blood")) {
                                    actionText+="\nYou absorb and devour the vital fluids from the battlefield.";
                                    healthAbsorbed=(Int32)(healthAbsorbed+(bloodAbsorb+dataCtrl.Player.maxHealth*database.things["lurid_salvation"].powerFactor));
                                }
                            }
                        }
                        else {
                            // A surviving enemy gets a damage report only when the thing's base
                            // damage is at least 1, and never for phantom_whips, whose text
                            // already reported the hit. Zero damage prints "no".
                            if (database.things[((String)(currentlyUsing[0]))].damage >= 1 && !(currentlyUsing[0]).Equals("phantom_whips")) {
                                String usedWith;
                                if ((((String)(database.things[((String)(currentlyUsing[0]))].type)) == "weapon") || (database.things[((String)(currentlyUsing[0]))].type.Equals("inspiration"))) {
                                    usedWith=".";
                                }
                                else {
                                    usedWith=" using "+database.things[((String)(currentlyUsing[0]))].name+".";
                                }
                                actionText+="You've dealt "+(damageDealt >= 1 ? ((object)damageDealt) : "no")+" damage to "+enemy.name+usedWith+(resistance != String.Empty ? "\nThe target resists "+resistance+", thus taking less damage." : String.Empty)+(resistance != String.Empty && inflictedAilment != String.Empty ? "\nDespite that, "+enemy.name+" has been "+inflictedAilment+"!" : inflictedAilment != String.Empty ? "\n"+dataCtrl.UppercaseFirst(enemy.name)+" has been "+inflictedAilment+"!" : String.Empty);
                            }
                            // relentless_gust slows air hits by cutting the timer by attackSpeed ×
                            // powerFactor × a random amplification, which pushes the enemy's next
                            // attacks back. With attackSpeed 1, powerFactor 0.5 and amplification
                            // 1.2, the timer drops by 0.6.
                            if (Contains(dataCtrl.Inspirations, "relentless_gust") && ((((String)(database.things[((String)(currentlyUsing[0]))].properties[0])) == "air"))) {
                                Debug.Log("applying LIFE's new UNIQUE debuff!");
                                enemy.timer=enemy.timer-enemy.attackSpeed*database.things["relentless_gust"].powerFactor*UnityEngine.Random.Range(dataCtrl.GetAmplification("min"),dataCtrl.GetAmplification("max"));
                                actionText+="\n"+dataCtrl.UppercaseFirst(enemy.name)+" has been temporarily slowed down.";
                            }
                            // The same timer cut applies for glacial_arrest, using its own
                            // powerFactor.
                            if ((((String)(database.things[((String)(currentlyUsing[0]))].tag))) == "glacial_arrest") {
                                Debug.Log("applying GLACIAL ARREST's new UNIQUE debuff!");
                                enemy.timer=enemy.timer-enemy.attackSpeed*database.things[((String)(currentlyUsing[0]))].powerFactor*UnityEngine.Random.Range(dataCtrl.GetAmplification("min"),dataCtrl.GetAmplification("max"));
                                actionText+="\n"+dataCtrl.UppercaseFirst(enemy.name)+" has been frozen.";
                            }
                            // One roll in five heals the enemy; otherwise one of eleven outcomes,
                            // rolls 0 to 10, follows.
                            if ((((String)(database.things[((String)(currentlyUsing[0]))].tag))) == "jinx") {
                                Debug.Log("applying JINX's new UNIQUE debuff!");
                                Int32 jinxRoll=UnityEngine.Random.Range(0,5);
                                if (jinxRoll==0) {
                                    // Health before the heal is kept so the message shows the
                                    // amount actually restored after the cap at max health; a
                                    // full-health enemy shows "No health points".
                                    Int32 healthRestored=enemy.health;
                                    enemy.health=(Int32)(enemy.health+enemy.maxHealth*dataCtrl.GetCalculation(database.things[((String)(currentlyUsing[0]))]) <= enemy.maxHealth ? enemy.health+enemy.maxHealth*dataCtrl.GetCalculation(database.things[((String)(currentlyUsing[0]))]) : enemy.maxHealth);
                                    healthRestored=enemy.health-healthRestored;
                                    actionText+="\n"+dataCtrl.UppercaseFirst(enemy.name)+" receives a powerful healing effect.";
                                    actionText+="\n"+(healthRestored != 0 ? ((object)healthRestored) : "No")+" health point"+((healthRestored != 1) ? "s have" : " has")+" been restored to "+enemy.name+".";
                                }
                                else {
                                    // Most outcomes only rename the enemy and cut its timer. The
                                    // true name comes back from database.enemies the next time it
                                    // attacks while the player is not immune.
                                    Int32 transformRoll=UnityEngine.Random.Range(0,11);
                                    if (transformRoll==0) {
                                        enemy.timer=enemy.timer-enemy.attackSpeed*database.things[((String)(currentlyUsing[0]))].powerFactor*UnityEngine.Random.Range(dataCtrl.GetAmplification("min"),dataCtrl.GetAmplification("max"));
                                        actionText+="\n"+dataCtrl.UppercaseFirst(enemy.name)+" has been turned into a Chicken.";
                                        enemy.name="Chicken";
                                    }
                                    else if (transformRoll==1) {
                                        enemy.timer=enemy.timer-enemy.attackSpeed*database.things[((String)(currentlyUsing[0]))].powerFactor*UnityEngine.Random.Range(dataCtrl.GetAmplification("min"),dataCtrl.GetAmplification("max"));
                                        actionText+="\n"+dataCtrl.UppercaseFirst(enemy.name)+" has been turned into a Sheep.";
                                        enemy.name="Sheep";
                                    }
                                    else if (transformRoll==2) {
                                        enemy.timer=enemy.timer-enemy.attackSpeed*database.things[((String)(currentlyUsing[0]))].powerFactor*UnityEngine.Random.Range(dataCtrl.GetAmplification("min"),dataCtrl.GetAmplification("max"));
                                        actionText+="\n"+dataCtrl.UppercaseFirst(enemy.name)+" has been turned into a Frog.";
                                        enemy.name="Frog";
                                    }
                                    else if (transformRoll==3) {
                                        enemy.timer=enemy.timer-enemy.attackSpeed*database.things[((String)(currentlyUsing[0]))].powerFactor*UnityEngine.Random.Range(dataCtrl.GetAmplification("min"),dataCtrl.GetAmplification("max"));
                                        actionText+="\n"+dataCtrl.UppercaseFirst(enemy.name)+" has been turned into a Broom.";
                                        enemy.name="Broom";
                                    }
                                    else if (transformRoll==4) {
                                        // Roll 4 works the other way: it adds a full timer
                                        // advance, with the same difficulty and new game plus
                                        // bonuses as the per-round advance below, so the enemy
                                        // attacks sooner.
                                        enemy.timer=enemy.timer+(enemy.attackSpeed <= 0 ? 1 : enemy.attackSpeed);
                                        if (dataCtrl.gameDifficulty.Equals("high")) {
                                            enemy.timer=enemy.timer+(enemy.attackSpeed <= 0 ? 0.1f : enemy.attackSpeed*0.1f);
                                        }
                                        if (dataCtrl.gameDifficulty.Equals("higher")) {
                                            enemy.timer=enemy.timer+(enemy.attackSpeed <= 0 ? 0.15f : enemy.attackSpeed*0.15f);
                                        }
                                        if (dataCtrl.gameDifficulty.Equals("extreme")) {
                                            enemy.timer=enemy.timer+(enemy.attackSpeed <= 0 ? 0.3f : enemy.attackSpeed*0.3f);
                                        }
                                        if (dataCtrl.newGamePlus) {
                                            enemy.timer=enemy.timer+(enemy.attackSpeed <= 0 ? 0.15f : enemy.attackSpeed*0.15f);
                                        }
                                        actionText+="\n"+dataCtrl.UppercaseFirst(enemy.name)+" for a split of a second has turned into the most nightmarish thing you have ever seen.";
                                        enemy.name="Doombringer";
                                    }
                                    else if (transformRoll==5) {
                                        enemy.timer=enemy.timer-enemy.attackSpeed*database.things[((String)(currentlyUsing[0]))].powerFactor*UnityEngine.Random.Range(dataCtrl.GetAmplification("min"),dataCtrl.GetAmplification("max"));
                                        actionText+="\n"+dataCtrl.UppercaseFirst(enemy.name)+" has been turned into a Cauldron.";
                                        enemy.name="Cauldron";
                                    }
                                    else if (transformRoll==6) {
                                        enemy.timer=enemy.timer-enemy.attackSpeed*database.things[((String)(currentlyUsing[0]))].powerFactor*UnityEngine.Random.Range(dataCtrl.GetAmplification("min"),dataCtrl.GetAmplification("max"));
                                        actionText+="\n"+dataCtrl.UppercaseFirst(enemy.name)+" has been turned into a Shoe.";
                                        enemy.name="Shoe";
                                    }
                                    else if (transformRoll==7) {
                                        enemy.timer=enemy.timer-enemy.attackSpeed*database.things[((String)(currentlyUsing[0]))].powerFactor*UnityEngine.Random.Range(dataCtrl.GetAmplification("min"),dataCtrl.GetAmplification("max"));
                                        actionText+="\n"+dataCtrl.UppercaseFirst(enemy.name)+" has been turned into a bottle of Crazy Charlatan.";
                                        enemy.name="Crazy Charlatan";
                                    }
                                    else if (transformRoll==8) {
                                        enemy.timer=enemy.timer-enemy.attackSpeed*database.things[((String)(currentlyUsing[0]))].powerFactor*UnityEngine.Random.Range(dataCtrl.GetAmplification("min"),dataCtrl.GetAmplification("max"));
                                        actionText+="\n"+dataCtrl.UppercaseFirst(enemy.name)+" has been turned into a Bee.";
                                        enemy.name="Bee";
                                    }
                                    else if (transformRoll==9) {
                                        enemy.timer=enemy.timer-enemy.attackSpeed*database.things[((String)(currentlyUsing[0]))].powerFactor*UnityEngine.Random.Range(dataCtrl.GetAmplification("min"),dataCtrl.GetAmplification("max"));
                                        actionText+="\n"+dataCtrl.UppercaseFirst(enemy.name)+" has been turned into a Pig.";
                                        enemy.name="Pig";
                                    }
                                    else if (transformRoll==10) {
                                        // Roll 10 costs the player a quarter of max willpower,
                                        // truncated (30 gives 7), and triples the timer cut. The
                                        // message reports all willpower lost once it falls below
                                        // 1.
                                        Int32 willpowerLost=(Int32)(dataCtrl.Player.maxWillpower*0.25f);
                                        dataCtrl.Player.ChangeWillpower(-willpowerLost);
                                        enemy.timer=enemy.timer-enemy.attackSpeed*database.things[((String)(currentlyUsing[0]))].powerFactor*UnityEngine.Random.Range(dataCtrl.GetAmplification("min"),dataCtrl.GetAmplification("max"))*3;
                                        actionText+="\n"+dataCtrl.UppercaseFirst(enemy.name)+" has been turned into your deceased Mother.";
                                        actionText+="\nAll of a sudden, you feel a little bit down and discouraged.";
                                        actionText+="\nYou lose "+(dataCtrl.Player.willpower < 1 ? "all your Willpower points." : ((object)willpowerLost)+" Willpower points.");
                                        enemy.name="your Mother";
                                    }
                                }
                            }
                            // fate_quake swaps health ratios with a floor: each side takes the
                            // other's ratio, but at least GetCalculation of its own max. Both
                            // ratios are read before either health changes. Example: player
                            // 30/100, enemy 80/200, floor 0.1 gives the player 40 and the enemy
                            // 200 × 0.3 = 60. Both results are truncated and capped at max.
                            if ((((String)(database.things[((String)(currentlyUsing[0]))].tag))) == "fate_quake") {
                                Int32 oldPlayerHealth=dataCtrl.Player.health;
                                Int32 oldEnemyHealth=enemy.health;
                                Single enemyMaxHealth=GetEnemyMaxHealth(enemy);
                                Debug.Log("fqMaxEnemyHealth = "+enemyMaxHealth);
                                Single enemyRatio=(Single)enemy.health/GetEnemyMaxHealth(enemy);
                                Int32 newPlayerHealth=(Int32)((enemyRatio >= dataCtrl.GetCalculation(database.things[((String)(currentlyUsing[0]))])) ? dataCtrl.Player.maxHealth*((Single)enemy.health/GetEnemyMaxHealth(enemy)) : dataCtrl.Player.maxHealth*dataCtrl.GetCalculation(database.things[((String)(currentlyUsing[0]))]));
                                Single playerRatio=(Single)dataCtrl.Player.health/dataCtrl.Player.maxHealth;
                                Int32 newEnemyHealth=(Int32)((playerRatio >= dataCtrl.GetCalculation(database.things[((String)(currentlyUsing[0]))])) ? GetEnemyMaxHealth(enemy)*((Single)dataCtrl.Player.health/dataCtrl.Player.maxHealth) : GetEnemyMaxHealth(enemy)*dataCtrl.GetCalculation(database.things[((String)(currentlyUsing[0]))]));
                                newPlayerHealth=newPlayerHealth <= dataCtrl.Player.maxHealth ? newPlayerHealth : dataCtrl.Player.maxHealth;
                                newEnemyHealth=newEnemyHealth <= GetEnemyMaxHealth(enemy) ? newEnemyHealth : GetEnemyMaxHealth(enemy);
                                dataCtrl.Player.health=newPlayerHealth;
                                enemy.health=newEnemyHealth;
                                Debug.Log("applying FATE QUAKE's new UNIQUE effect!");
                                actionText+="You use your willpower to swap "+enemy.name+"'s health percentage with yours.";
                                if (oldPlayerHealth==newPlayerHealth) {
                                    actionText+="\nYour health doesn't change.";
                                }
                                else {
                                    actionText+="\nYour health goes from "+oldPlayerHealth+" to "+newPlayerHealth+" health points.";
                                }
                                if (oldEnemyHealth==newEnemyHealth) {
                                    actionText+="\n"+dataCtrl.UppercaseFirst(enemy.name)+"'s health doesn't change.";
                                }
                                else {
                                    actionText+="\n"+dataCtrl.UppercaseFirst(enemy.name)+"'s health goes from "+oldEnemyHealth+" to "+newEnemyHealth+" health points.";
                                }
                            }
                            // Floors the timer after the slows above. With attackSpeed 1, a timer
                            // held at −2 needs three advances, this call's included, to reach 1
                            // again.
                            if (enemy.timer < -2) {
                                enemy.timer=-2;
                            }
                        }
                        // In area mode with more than one enemy alive at the start, blank lines
                        // keep each enemy's report apart.
                        if (aliveEnemyCount>1 && currentTarget.Equals("all")) {
                            actionText+="\n\n";
                        }
                    }
                }
                // The player's action is sent as its own message before any healing or enemy text,
                // and the buffer is emptied for the enemy phase.
                if (!(actionText).Equals("")) {
                    Debug.Log("update 1!");
                    gCtrl.UpdateAction(actionText.Trim());
                    actionText=String.Empty;
                }
        }
        // Kill rewards from the player's action are paid and zeroed here, so the later payout
        // covers only kills by burns and retribution.
        if (experienceGained>0) {
            gCtrl.GiveExperience(experienceGained, false);
            experienceGained=0;
        }
        if (goldGained>0) {
            gCtrl.ChangeGold(goldGained, false, false);
            goldGained=0;
        }
        // enemiesAlive is recomputed only further down, so here it holds the value it had on
        // entry. That lets healing run on a round where nothing was used while enemies remain.
        if (currentlyUsing.length > 0 || enemiesAlive==true) {
            // Leeched health goes straight to ChangeHealth, without the missing-health cap used
            // for absorb and regeneration below.
            if (healthLeeched>0) {
                selfText+=healthLeeched == 1 ? "You've leeched "+healthLeeched+" health point.\n" : "You've leeched "+healthLeeched+" health points.\n";
                dataCtrl.Player.ChangeHealth(healthLeeched);
            }
            if (dataCtrl.currentState.Equals("well-rested")) {
                healthRegenerated+=2;
            }
            if (Contains(dataCtrl.Items, "sacred_root")) {
                healthRegenerated++;
            }
            if (dataCtrl.Player.equippedWeapon.Equals("demons_horns")) {
                healthRegenerated+=2;
            }
            // The bonus base (well-rested 2, sacred_root 1, demons_horns 2) is randomized to
            // between half and all of it. Base 5 gives Range(2, 6), that is 2 to 5; base 0 always
            // gives 0.
            healthRegenerated=UnityEngine.Random.Range(0+healthRegenerated/2,1+healthRegenerated);
            if (dataCtrl.currentState.Equals("hyperaemia")) {
                // hyperaemia adds 6.66% of max health, ±15%. Max 150 gives 9.99, so 8.49 to 11.49
                // is added and then truncated.
                Single hyperaemiaBase=dataCtrl.Player.maxHealth*0.0666f;
                healthRegenerated=(Int32)(healthRegenerated+UnityEngine.Random.Range(hyperaemiaBase*0.85f,hyperaemiaBase*1.15f));
            }
            if (healthRegenerated>0) {
                Debug.Log("Health regenerated is now = "+healthRegenerated);
            }
            // Absorb is capped at the missing health and paid only while the player is hurt;
            // otherwise the reset below drops it. Regeneration is then capped against the health
            // after absorb was added, so absorb takes priority.
            healthAbsorbed=(dataCtrl.Player.health < dataCtrl.Player.maxHealth) ? ((dataCtrl.Player.health+healthAbsorbed <= dataCtrl.Player.maxHealth) ? healthAbsorbed : (dataCtrl.Player.maxHealth-dataCtrl.Player.health)) : healthAbsorbed;
            if (dataCtrl.Player.health < dataCtrl.Player.maxHealth) {
                selfText+=(healthAbsorbed) == 1 ? "You have absorbed "+healthAbsorbed+" health point.\n" : ((healthAbsorbed) > 1 ? "You have absorbed "+healthAbsorbed+" health points.\n" : String.Empty);
                dataCtrl.Player.ChangeHealth(healthAbsorbed);
            }
            healthAbsorbed=0;
            healthRegenerated=(dataCtrl.Player.health < dataCtrl.Player.maxHealth) ? ((dataCtrl.Player.health+healthRegenerated <= dataCtrl.Player.maxHealth) ? healthRegenerated : (dataCtrl.Player.maxHealth-dataCtrl.Player.health)) : healthRegenerated;
            if (dataCtrl.Player.health < dataCtrl.Player.maxHealth) {
                selfText+=(healthRegenerated) == 1 ? "You have regenerated "+healthRegenerated+" health point.\n" : ((healthRegenerated) > 1 ? "You have regenerated "+healthRegenerated+" health points.\n" : String.Empty);
                dataCtrl.Player.ChangeHealth(healthRegenerated);
            }
            // Willpower starts from 1, plus 1 when refreshed and plus max willpower × powerFactor
            // (at least 2) under mental_exaltation. It is then randomized between half and all:
            // base 1 gives 0 or 1, base 4 gives 2 to 4. The amount never pushes willpower past its
            // max.
            if (dataCtrl.Player.willpower < dataCtrl.Player.maxWillpower) {
                Int32 willpowerRegenerated=1;
                if (dataCtrl.currentState.Equals("refreshed")) {
                    willpowerRegenerated++;
                }
                if (dataCtrl.currentState.Equals("mental_exaltation")) {
                    willpowerRegenerated+=dataCtrl.Player.maxWillpower*database.things["mental_exaltation"].powerFactor <= 2 ? 2 : (Int32)(dataCtrl.Player.maxWillpower*database.things["mental_exaltation"].powerFactor);
                }
                willpowerRegenerated=UnityEngine.Random.Range(0+willpowerRegenerated/2,1+willpowerRegenerated);
                willpowerRegenerated=(dataCtrl.Player.willpower+willpowerRegenerated < dataCtrl.Player.maxWillpower) ? (willpowerRegenerated) : (dataCtrl.Player.maxWillpower-dataCtrl.Player.willpower);
                selfText+=(willpowerRegenerated) == 1 ? "You have regenerated "+willpowerRegenerated+" Willpower point.\n" : ((willpowerRegenerated) > 1 ? "You have regenerated "+willpowerRegenerated+" Willpower points.\n" : String.Empty);
                dataCtrl.Player.ChangeWillpower(willpowerRegenerated);
            }
        }
        // Self-healing goes out as its own message, after the action and before any enemy turn.
        if (!(selfText).Equals("")) {
            Debug.Log("selfUpdate!");
            gCtrl.UpdateAction(selfText.Trim());
        }
        enemyText=String.Empty;

        foreach (Enemy enemy in enemies) {
            // actionText is empty again after the earlier send, and now collects burns and
            // attacks. enemyText separately collects healing and is sent after it.
            if (!(actionText).Equals("")) {
                actionText+="\n";
            }
            if (!(enemyText).Equals("")) {
                enemyText+="\n\n";
            }
            // Every enemy's timer advances, dead ones included, before the dead are skipped. The
            // step is attackSpeed, or 1 when attackSpeed ≤ 0; "high", "higher" and "extreme" add
            // 10%, 15% or 30%, and new game plus adds another 15%. attackSpeed 0.8 on extreme with
            // new game plus gives 0.8 + 0.24 + 0.12 = 1.16.
            enemy.timer=enemy.timer+(enemy.attackSpeed <= 0 ? 1 : enemy.attackSpeed);
            if (dataCtrl.gameDifficulty.Equals("high")) {
                enemy.timer=enemy.timer+(enemy.attackSpeed <= 0 ? 0.1f : enemy.attackSpeed*0.1f);
            }
            if (dataCtrl.gameDifficulty.Equals("higher")) {
                enemy.timer=enemy.timer+(enemy.attackSpeed <= 0 ? 0.15f : enemy.attackSpeed*0.15f);
            }
            if (dataCtrl.gameDifficulty.Equals("extreme")) {
                enemy.timer=enemy.timer+(enemy.attackSpeed <= 0 ? 0.3f : enemy.attackSpeed*0.3f);
            }
            if (dataCtrl.newGamePlus) {
                enemy.timer=enemy.timer+(enemy.attackSpeed <= 0 ? 0.15f : enemy.attackSpeed*0.15f);
            }
            if (enemy.health<=0) {
                continue;
            }
            String burnText=String.Empty;
            // Burns tick before the enemy acts. Fire resistance scales the tick, which lands only
            // if it reaches 1 and is then rounded. The stored value, not the resisted one, shrinks
            // by 1.5 each round and clears below 1: 5, 3.33, 2.22, 1.48, then 0.
            if (enemy.overdueBurningDamage >= 1) {
                resistance=CheckEnemyResistance("fire", enemy);
                Single burnDamage=enemy.overdueBurningDamage;
                if (resistance != String.Empty) {
                    burnDamage*=dataCtrl.GetEnemyResistance(resistance,enemy);
                }
                if (burnDamage >= 1) {
                    burnText=dataCtrl.UppercaseFirst(enemy.name)+" burns for "+Mathf.RoundToInt(burnDamage)+" damage after being set on fire last turn.\n";
                    burnText+=(resistance != String.Empty ? "The target resists "+resistance+", thus taking less damage.\n" : String.Empty);
                    enemy.health=enemy.health-Mathf.RoundToInt(burnDamage) > 0 ? enemy.health-Mathf.RoundToInt(burnDamage) : 0;
                }
                if (enemy.health<=0) {
                    // A burn kill drops the target only if it was this enemy; an "all" target
                    // stays.
                    if (!currentTarget.Equals("all") && currentTarget == enemy.id) {
                        currentTarget="none";
                    }
                    if (!Contains(dataCtrl.DefeatedEnemies, enemy.tag)) {
                        dataCtrl.DefeatedEnemies.Push(enemy.tag);
                    }
                    burnText+=dataCtrl.UppercaseFirst(enemy.name)+" was killed.\n";
                    experienceGained+=GetExperienceReward(enemy);
                    goldGained+=GetGoldReward(enemy);
                }
                burnText+="\n";
                actionText+=burnText;
                enemy.overdueBurningDamage=(enemy.overdueBurningDamage/1.5f < 1 ? 0 : enemy.overdueBurningDamage/1.5f);
            }
            else {
                // Values under 1 are cleared so a leftover fraction doesn't linger.
                enemy.overdueBurningDamage=0;
            }
            if (enemy.health>0) {
                Boolean retaliated=false;
                // The enemy attacks once for each threshold its timer holds. Inhibition lowers the
                // threshold to 0.66: a timer of 1.4 then attacks at 1.4 and 0.74, leaving 0.08,
                // instead of once with 0.4 left.
                Single attackThreshold=1;
                if ((dataCtrl.currentState).Equals("inhibition")) {
                    attackThreshold=0.66f;
                }
                while (enemy.timer >= attackThreshold) {
                    if (!(actionText).Equals("")) {
                        actionText+="\n";
                    }
                    // While the player is immune, each attack is announced but does nothing; the
                    // timer is still spent below.
                    if (playerImmunity)
                    {
                        actionText+=dataCtrl.UppercaseFirst(enemy.name)+" attempts to harm you, but can't while you're immune.\n\n";
                    }
                    else {
                        // Undoes a jinx rename before the attack text is built.
                        if (!(enemy.name).Equals(database.enemies[enemy.tag].name)) {
                            enemy.name=database.enemies[enemy.tag].name;
                            actionText+=dataCtrl.UppercaseFirst(enemy.name)+" has returned to the true form.\n";
                        }
                        // dodgeValue starts from the round's dodgeBonus, and damageMitigated is
                        // the player's protection fraction from GetProtection.
                        Int32 dodgeValue=dodgeBonus;
                        Single damageSpread=1;
                        // Reset per attack, so after several attacks only the last one's leech
                        // reaches this enemy's healing step.
                        enemyLeech=0;
                        Int32 willpowerDrained=0;
                        Single damageMitigated=dataCtrl.GetProtection("all_float");
                        // The integer Range excludes 101, so the roll runs from 0 to 100.
                        Int32 enemyAccuracy=UnityEngine.Random.Range(0,101);
                        Debug.Log("enemy currently attacking = "+enemy.name);
                        if (enemy.attacks.Count > 0) {
                            Boolean piercing=false;
                            Boolean precise=false;
                            Boolean lifesteal=false;
                            Boolean willpowerDrain=false;
                            Single stun=0f;
                            Single curseMultiplier=1;
                            String attackEffects=String.Empty;
                            String curse=String.Empty;
                            Int32 attackIndex=UnityEngine.Random.Range(0,enemy.attacks.Count);
                            if (enemy.attacks.Exists(a => a.flavorText != enemy.lastAttack)) {
                                // The enemy rerolls until it picks an attack whose text differs
                                // from its last one, so attacks do not repeat back to back; when
                                // every attack has its last text, the first pick stays.
                                while (enemy.attacks[attackIndex].flavorText == enemy.lastAttack)
                                    attackIndex=UnityEngine.Random.Range(0,enemy.attacks.Count);
                            }
                            // Remembered so that this enemy's next attack can avoid repeating it.
                            enemy.lastAttack=enemy.attacks[attackIndex].flavorText;

                            foreach (String attackProperty in enemy.attacks[attackIndex].attackProperties) {
                                // Only the enemy the player just targeted, or any enemy on "all",
                                // gains one extra attack by adding a threshold to its timer.
                                // retaliated limits this to once per enemy per round.
                                if ((attackProperty).Equals("retaliation")) {
                                    if ((enemy.id == id || currentTarget.Equals("all")) && !retaliated) {
                                        retaliated=true;
                                        enemy.timer=enemy.timer+attackThreshold;
                                        actionText+=dataCtrl.UppercaseFirst(enemy.name)+" immediately retaliates!\n";
                                    }
                                }
                                else if ((attackProperty).Equals("precise")) {
                                    precise=true;
                                    attackEffects+=dataCtrl.UppercaseFirst(enemy.name)+" attacked with deadly precision.\n";
                                }
                                else if ((attackProperty).Equals("piercing")) {
                                    piercing=true;
                                    attackEffects+=dataCtrl.UppercaseFirst(enemy.name)+" pierced your protections.\n";
                                }
                                else if ((attackProperty).Equals("lifesteal")) {
                                    lifesteal=true;
                                }
                                else if ((attackProperty).Equals("willpower drain")) {
                                    willpowerDrain=true;
                                }
                                else if ((attackProperty).Equals("lesser stun")) {
                                    // Stun is trimmed so the round's total never exceeds maxStun.
                                    // A greater stun after a 0.33 hit yields only 0.33. Once the
                                    // cap is reached the property is skipped without a message.
                                    if (stunApplied >= maxStun) {
                                        continue;
                                    }
                                    stun=0.33f;
                                    stun=stunApplied+stun <= maxStun ? stun : maxStun-stunApplied;
                                    attackEffects+=dataCtrl.UppercaseFirst(enemy.name)+" has staggered you.\n";
                                }
                                else if ((attackProperty).Equals("greater stun")) {
                                    if (stunApplied >= maxStun) {
                                        continue;
                                    }
                                    stun=0.66f;
                                    stun=stunApplied+stun <= maxStun ? stun : maxStun-stunApplied;
                                    attackEffects+=dataCtrl.UppercaseFirst(enemy.name)+" has knocked you out.\n";
                                }
                                else if ((attackProperty).Equals("aberration curse")) {
                                    // Half the time, and only if the player is not already in that
                                    // state, the curse is queued. Otherwise this attack's
                                    // willpower drain is tripled.
                                    if (UnityEngine.Random.Range(0,2)==0 && !(dataCtrl.currentState).Equals("aberration")) {
                                        attackEffects+=dataCtrl.UppercaseFirst(enemy.name)+" has placed a curse of Aberration on you.\n";
                                        curse="aberration";
                                    }
                                    else {
                                        curseMultiplier=3;
                                    }
                                }
                                else if ((attackProperty).Equals("inhibition curse")) {
                                    if (UnityEngine.Random.Range(0,2)==0 && !(dataCtrl.currentState).Equals("inhibition")) {
                                        attackEffects+=dataCtrl.UppercaseFirst(enemy.name)+" has placed a curse of Inhibition on you.\n";
                                        curse="inhibition";
                                    }
                                    else {
                                        curseMultiplier=3;
                                    }
                                }
                            }
                            // Miss chance is the attack's missChance, or 10 when that is 0, plus
                            // dodgeBonus; precise zeroes it. A miss needs dodgeValue above the
                            // roll, so 20 misses on rolls 0 to 19, 20 of 101.
                            dodgeValue+=enemy.attacks[attackIndex].missChance != 0 ? enemy.attacks[attackIndex].missChance : 10;
                            if (precise) {
                                dodgeValue=0;
                            }
                            Debug.Log("dodgeValue = "+dodgeValue+" while enemyAccuracy = "+enemyAccuracy);
                            // The two difficulty tags are distinct, so at most one multiplier
                            // applies, and the result is truncated: 7 becomes 10 on extreme or 8
                            // on higher.
                            Int32 damageReceived=enemy.attacks[attackIndex].damage;
                            if ((dataCtrl.gameDifficulty).Equals("extreme")) {
                                damageReceived=(Int32)(damageReceived*1.5f);
                            }
                            if ((dataCtrl.gameDifficulty).Equals("higher")) {
                                damageReceived=(Int32)(damageReceived*1.2f);
                            }
                            damageReceived=(Int32)(damageReceived*damageSpread);
                            Debug.Log("damage received after spread = "+damageReceived);
                            Int32 soulWeaveRemainder=0;
                            Int32 soulWeaveAbsorbed=0;
                            // A miss changes nothing but the text; the Soul Weave line only
                            // reports its remaining capacity.
                            if (dodgeValue>enemyAccuracy && !precise) {
                                if (dataCtrl.capacitySoulWeave >= 1) {
                                    actionText+="Your Soul Weave stands unwavered.\nIt has "+dataCtrl.capacitySoulWeave+" capacity points left.\n\n";
                                }
                                actionText+=dataCtrl.UppercaseFirst(enemy.name)+(enemy.attacks[attackIndex].missFlavorText != String.Empty ? " "+enemy.attacks[attackIndex].missFlavorText+".\n" : missTexts[UnityEngine.Random.Range(0,missTexts.Count)]+".\n");
                            }
                            else {
                                // Stuns and curses take hold only when the attack hits.
                                if (stun>0) {
                                    // The same stun amount is passed to ChangeEnemyTimer for every
                                    // living enemy, the attacker included.
                                    stunApplied+=stun;

                                    foreach (Enemy stunnedEnemy in enemies) {
                                        if (stunnedEnemy.health>0) {
                                            ChangeEnemyTimer(stunnedEnemy, stun);
                                        }
                                    }
                                }
                                if (curse != String.Empty) {
                                    // attackThreshold is read once per enemy before its attack
                                    // loop, so a state change made here does not alter this
                                    // enemy's remaining attacks.
                                    gCtrl.ChangeCurrentState(curse);
                                }
                                actionText+=dataCtrl.UppercaseFirst(enemy.name)+(enemy.attacks[attackIndex].flavorText != String.Empty ? " "+enemy.attacks[attackIndex].flavorText+(enemy.attacks[attackIndex].damage <= 0 ? "." : "!") : " attacks you!")+"\n\n";
                                // Piercing keeps only 20% of protection, so 0.3 becomes 0.06.
                                if (piercing) {
                                    Debug.Log("damageMitigated BEFORE BEING PIERCED = "+damageMitigated);
                                    damageMitigated*=0.2f;
                                }
                                if (willpowerDrain) {
                                    // Drain takes 34% of the damage before the barrier and
                                    // mitigation, at least 1 and truncated, then multiplies by
                                    // curseMultiplier and caps at current willpower. 10 damage
                                    // drains 3, or 9 when a curse roll failed.
                                    willpowerDrained=(Int32)(damageReceived*0.34f <= 1 ? 1 : damageReceived*0.34f);
                                    willpowerDrained=(Int32)(willpowerDrained*curseMultiplier);
                                    willpowerDrained=dataCtrl.Player.willpower-willpowerDrained < 0 ? dataCtrl.Player.willpower : willpowerDrained;
                                    dataCtrl.Player.willpower=(dataCtrl.Player.willpower-willpowerDrained < 0 ? 0 : dataCtrl.Player.willpower-willpowerDrained);
                                    if (willpowerDrained==1) {
                                        attackEffects+=dataCtrl.UppercaseFirst(enemy.name)+" drained "+willpowerDrained+" point of your Willpower.";
                                    }
                                    else {
                                        attackEffects+=dataCtrl.UppercaseFirst(enemy.name)+" drained "+willpowerDrained+" points of your Willpower.";
                                    }
                                }
                                if (dataCtrl.capacitySoulWeave >= 1) {
                                    // Soul Weave soaks damage up to its capacity. 12 damage on
                                    // capacity 5 absorbs 5, destroys the barrier and passes 7; 3
                                    // damage on capacity 10 absorbs all and leaves 7. Capacity
                                    // under 1 is cleared.
                                    soulWeaveRemainder=(Int32)(damageReceived-dataCtrl.capacitySoulWeave < 1 ? 0 : damageReceived-dataCtrl.capacitySoulWeave);
                                    soulWeaveAbsorbed=damageReceived-soulWeaveRemainder < 1 ? 0 : damageReceived-soulWeaveRemainder;
                                    dataCtrl.capacitySoulWeave=Mathf.RoundToInt(dataCtrl.capacitySoulWeave-damageReceived < 1 ? 0 : dataCtrl.capacitySoulWeave-damageReceived);
                                    actionText+=soulWeaveAbsorbed <= 0 ? "Your Soul Weave hasn't absorbed any damage.\n" : "Your Soul Weave has absorbed "+soulWeaveAbsorbed+" points of damage.\n";
                                    actionText+=dataCtrl.capacitySoulWeave > 0 ? "Your barrier has "+dataCtrl.capacitySoulWeave+" capacity points left." : "Your barrier has been destroyed.";
                                    actionText+="\n\n";
                                    damageReceived-=soulWeaveAbsorbed;
                                }
                                else {
                                    dataCtrl.capacitySoulWeave=0;
                                }
                                Int32 damagePreMitigation=damageReceived;
                                // Mitigation is damage × protection, truncated. When that is 1 or
                                // less, a coin flip mitigates 0 or 1, unless protection is 0. 20
                                // damage at 0.3 mitigates 6 and 14 is taken; pierced at 0.06 it is
                                // 1.2, so 1.
                                Int32 mitigated=(Int32)(damageReceived >= 1 ? (damageReceived*damageMitigated <= 1 ? (damageMitigated <= 0 ? 0 : UnityEngine.Random.Range(0,2)) : damageReceived*damageMitigated) : 0);
                                damageReceived=(damageReceived-mitigated <= 0 ? 0 : damageReceived-mitigated);
                                dataCtrl.Player.ChangeHealth(-damageReceived);
                                Debug.Log("damageMitigated = "+damageMitigated);
                                Debug.Log("damagePreMitigation = "+damagePreMitigation);
                                Debug.Log("damageReceived = "+damageReceived);
                                if (lifesteal) {
                                    // Enemy lifesteal takes half the damage that got through,
                                    // truncated, and holds it until the healing step.
                                    enemyLeech=(Int32)(damageReceived*0.5f);
                                }
                                // The mitigation line appears only when something was mitigated.
                                // The damage line drops its newline when effect lines follow. If
                                // mitigation swallowed the whole hit, effect lines are not shown,
                                // only a line break when there were any. Attacks with zero base
                                // damage print none of this.
                                actionText+=enemy.attacks[attackIndex].damage >= 1 ? (mitigated <= 0 ? String.Empty : "You have mitigated "+mitigated+" damage points.\n") : String.Empty;
                                actionText+=enemy.attacks[attackIndex].damage <= 0 ? String.Empty : dataCtrl.UppercaseFirst(enemy.name)+" has dealt "+(damageReceived <= 0 ? "no" : ((object)damageReceived))+" damage."+(attackEffects == String.Empty ? "\n" : String.Empty);
                                actionText+=enemy.attacks[attackIndex].damage >= 1 ? (!(mitigated > 0 && mitigated >= damagePreMitigation && attackEffects != String.Empty) ? (!(mitigated > 0 && mitigated >= damagePreMitigation) ? (attackEffects != String.Empty ? "\n"+attackEffects : String.Empty) : String.Empty) : "\n") : String.Empty;
                                if ((dataCtrl.currentState).Equals("hemic_retribution")) {
                                    String retributionText=String.Empty;
                                    resistance=CheckEnemyResistance("physical", enemy);
                                    // The damage taken × GetCalculation comes back as physical
                                    // damage, reduced by any resistance and truncated. The amount
                                    // shown is capped at the enemy's remaining health.
                                    Int32 retributionDamage=(Int32)(damageReceived*dataCtrl.GetCalculation(database.things["hemic_retribution"]) > 0 ? damageReceived*dataCtrl.GetCalculation(database.things["hemic_retribution"]) : 0);
                                    if (resistance != String.Empty) {
                                        retributionDamage=(Int32)(retributionDamage*dataCtrl.GetEnemyResistance(resistance,enemy));
                                    }
                                    if (retributionDamage>0) {
                                        retributionText="\nThe blood you've just lost forms into a blade and strikes "+enemy.name+" back, dealing "+(enemy.health-retributionDamage > 0 ? retributionDamage : enemy.health)+" damage.\n";
                                        retributionText+=resistance != String.Empty ? "The target resists "+resistance+", thus taking less damage.\n" : String.Empty;
                                        enemy.health=enemy.health-retributionDamage > 0 ? enemy.health-retributionDamage : 0;
                                    }
                                    retributionText+="\n";
                                    actionText+=retributionText;
                                    if (enemy.health<=0) {
                                        if (!currentTarget.Equals("all") && currentTarget == enemy.id) {
                                            currentTarget="none";
                                        }
                                        if (!Contains(dataCtrl.DefeatedEnemies, enemy.tag)) {
                                            dataCtrl.DefeatedEnemies.Push(enemy.tag);
                                        }
                                        actionText+=dataCtrl.UppercaseFirst(enemy.name)+" was killed.\n";
                                        // Kills here are paid in the second reward batch.
                                        // lurid_salvation adds max health × its powerFactor
                                        // without the blood part, and this is paid at the end of
                                        // the round.
                                        experienceGained+=GetExperienceReward(enemy);
                                        goldGained+=GetGoldReward(enemy);
                                        if (Contains(dataCtrl.Inspirations, "lurid_salvation")) {
                                            actionText+="\nYou absorb and devour the vital fluids from the battlefield.\n";
                                            healthAbsorbed=(Int32)(healthAbsorbed+dataCtrl.Player.maxHealth*database.things["lurid_salvation"].powerFactor);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Each pass spends one threshold whether the attack hit, missed or met
                    // immunity, which is what ends the loop.
                    enemy.timer=enemy.timer-attackThreshold;
                }
            }
            if (aliveEnemyCount>1 && !(actionText).Equals("")) {
                actionText+="\n";
            }
            // Enemies killed this round by burns or retribution skip healing.
            if (enemy.health <= 0) {
                continue;
            }
            // The upper bound is exclusive, so regeneration runs from minimumRegeneration up to
            // regeneration inclusive.
            Int32 regeneration=UnityEngine.Random.Range(0+enemy.minimumRegeneration,1+enemy.regeneration);
            // Pollution cuts both amounts to 20%, truncated: 4 becomes 0 and 12 becomes 2.
            if (Contains(dataCtrl.Inspirations, "pollution") && (enemyLeech > 0 || regeneration > 0)) {
                enemyText+="Your menacing presence corrupts "+enemy.name+"'s healing, leeching and regeneration factors.\n";
                enemyLeech=(Int32)(enemyLeech*0.2f);
                regeneration=(Int32)(regeneration*0.2f);
            }
            // Both heals are capped at the missing health and the capped amount is stored back, so
            // the messages show the real gain; a full-health enemy gets neither.
            if (enemyLeech > 0 && enemy.maxHealth-enemy.health != 0) {
                enemyLeech=enemy.maxHealth-enemy.health < enemyLeech ? enemy.maxHealth-enemy.health : enemyLeech;
                enemy.health=enemy.health+enemyLeech < enemy.maxHealth ? enemy.health+enemyLeech : enemy.maxHealth;
                if (enemyLeech == 1)
                {
                    enemyText+=dataCtrl.UppercaseFirst(enemy.name)+" has leeched "+enemyLeech+" health point.\n";
                }
                else {
                    enemyText+=dataCtrl.UppercaseFirst(enemy.name)+" has leeched "+enemyLeech+" health points.\n";
                }
            }
            if (regeneration > 0 && enemy.maxHealth-enemy.health != 0) {
                regeneration=enemy.maxHealth-enemy.health < regeneration ? enemy.maxHealth-enemy.health : regeneration;
                enemy.health=enemy.health+regeneration < enemy.maxHealth ? enemy.health+regeneration : enemy.maxHealth;
                if (regeneration == 1)
                {
                    enemyText+=dataCtrl.UppercaseFirst(enemy.name)+" has regenerated "+regeneration+" health point.\n";
                }
                else {
                    enemyText+=dataCtrl.UppercaseFirst(enemy.name)+" has regenerated "+regeneration+" health points.\n";
                }
            }
            // Relief needs a positive leech plus regeneration. Health at 66% of max or more cures
            // fully through CureAilment, and 33% or more cures partially.
            if (enemy.ailment != String.Empty && enemyLeech+regeneration > 0) {
                String previousAilment=enemy.ailment;
                if (enemy.health >= (enemy.maxHealth*0.66f)) {
                    enemy.ailment=CureAilment("fully", enemy.ailment);
                    enemyText+=dataCtrl.UppercaseFirst(enemy.name)+" is no longer "+previousAilment+".";
                }
                else if (enemy.health >= (enemy.maxHealth*0.33f)) {
                    enemy.ailment=CureAilment("partially", enemy.ailment);
                    enemyText+=dataCtrl.UppercaseFirst(enemy.name)+" is no longer "+previousAilment+".";
                }
            }
        }
        String spawnText=String.Empty;

        // Enemies that were alive at the start and are dead now each get a TrySpawnEnemy call; its
        // returned text is sent after the enemy messages.
        foreach (Enemy deadEnemy in aliveAtStart) {
            if (deadEnemy.health<=0) {
                spawnText+=TrySpawnEnemy(deadEnemy);
            }
        }
        String targetsText=String.Empty;
        Boolean targetFound=false;
        enemiesAlive=false;

        // enemiesAlive and the target list are rebuilt from current health, and targetFound
        // requires the chosen id to belong to a living enemy.
        foreach (Enemy listedEnemy in enemies) {
            if (listedEnemy.health<=0) {
                continue;
            }
            enemiesAlive=true;
            targetsText+="\n - "+(listedEnemy.ailment != String.Empty ? listedEnemy.ailment+" " : String.Empty)+listedEnemy.name+" has "+listedEnemy.health+" health points;";
            if (listedEnemy.id == id) {
                targetFound=true;
            }
        }
        // With no enemy left in an arena hub, hubRoll is set to 100.
        if (arena && enemiesAlive==false) {
            hubRoll=100;
        }
        // A cleared clearable hub adds clearedFlag to DisabledObjects only while CheckCleared
        // reports false.
        if (clearable==true && enemiesAlive==false && CheckCleared()==false) {
            dataCtrl.DisabledObjects.Add(clearedFlag);
        }
        // The round's enemy state is stored under HubTag.
        dataCtrl.HubsEnemies[HubTag]=enemies;
        if (currentTarget.Equals("all") && enemiesAlive==false) {
            currentTarget="none";
        }
        // Immunity survives the round lucent_womb was used. It ends only here, after the next
        // round's enemy phase, so enemies are blocked during that phase too.
        if (playerImmunity && !Contains(currentlyUsing, "lucent_womb")) {
            playerImmunity=false;
            actionText+="Your immunity has worn off.\n";
        }
        actionText+=(actionText).Equals("") ? String.Empty : "\n";
        // Pays the absorb from retribution kills, capped at the missing health exactly as in the
        // self-healing step.
        healthAbsorbed=(dataCtrl.Player.health < dataCtrl.Player.maxHealth) ? ((dataCtrl.Player.health+healthAbsorbed <= dataCtrl.Player.maxHealth) ? healthAbsorbed : (dataCtrl.Player.maxHealth-dataCtrl.Player.health)) : healthAbsorbed;
        if (dataCtrl.Player.health < dataCtrl.Player.maxHealth) {
            actionText+=(healthAbsorbed) == 1 ? "You have absorbed "+healthAbsorbed+" health point.\n" : ((healthAbsorbed) > 1 ? "You have absorbed "+healthAbsorbed+" health points.\n" : String.Empty);
            dataCtrl.Player.ChangeHealth(healthAbsorbed);
        }
        healthAbsorbed=0;
        // The enemy-turn text is sent first, then enemy healing, then spawn text, then the second
        // reward batch and the targeting line.
        if (!(actionText).Equals("")) {
            Debug.Log("update 2!");
            gCtrl.UpdateAction(actionText.Trim());
        }
        if (!(enemyText).Equals("")) {
            Debug.Log("enemyUpdate!");
            gCtrl.UpdateAction(enemyText.Trim());
        }
        if (!(spawnText).Equals("")) {
            Debug.Log("spawnUpdate!");
            gCtrl.UpdateAction(spawnText.Trim());
        }
        // The second reward batch holds only the kills made by burns and hemic retribution during
        // the enemy turns.
        if (experienceGained>0) {
            gCtrl.GiveExperience(experienceGained, false);
            experienceGained=0;
        }
        if (goldGained>0) {
            gCtrl.ChangeGold(goldGained, false, false);
            goldGained=0;
        }
        // On "all", every living enemy is listed with its ailment and health.
        if (currentTarget.Equals("all")) {
            gCtrl.UpdateAction("You're targeting all enemies at once right now:"+targetsText);
        }
        else if (targetFound && currentTarget != "none") {
            // id is parsed as an index into enemies here, so this line relies on ids matching list
            // positions.
            gCtrl.UpdateAction("You're targeting "+(enemies[Int32.Parse(id)].ailment != String.Empty ? enemies[Int32.Parse(id)].ailment+" " : String.Empty)+enemies[Int32.Parse(id)].name+" right now.\nYour target has "+enemies[Int32.Parse(id)].health+" health points left.");
        }
    }
}
