using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;
using System.Linq;
//BattleController
public partial class BattleController:MonoBehaviour{

/// <summary>
/// Resolves one round for every enemy in order: burning damage first, then as many attacks as the
/// enemy's timer pays for, then timer growth, leech, regeneration and ailment healing. Kills from
/// burning or blood retaliation add experience and gold to the running totals and clear the
/// player's single-enemy target. The id is the enemy the player engaged this round and is only read
/// by the "retaliation" property.
/// </summary>
public virtual void CalculateBattle(string id){//calculates battle results and updates enemies
	//resets non-player variable(s):
	enemyUpdate=string.Empty;
	
	//Performs attacking and post-attack calculations:
	foreach(Enemy enemy in enemies){
		//Resets variable(s), adds line break before updates and converts enemyUpdate from existence to emptiness:
		if(update!=string.Empty){//if update exists,
			update+="\n";//creates a single line break.
		}
        if (enemyUpdate != string.Empty)
        {//if an update related to enemies exists,
            // The result of Trim is discarded, so enemyUpdate keeps any trailing whitespace and
            // the double break is appended to the untrimmed text.
            enemyUpdate.Trim();
            enemyUpdate += "\n\n";//creates double line break for new enemy-related updates.
        }
		string bleedingCalcUpdate=string.Empty;
		int calculatedHemicDmg = 0;
		// Declared per enemy so lifesteal from this enemy's last successful hit on the player
		// carries down to the leech step after the attack loop; it stays zero when no hit lands or
		// the attack has no lifesteal.
		int reducedHealth = 0;//pre-set for lifesteal, current or not
		if(enemy.health>0){//if enemy is alive,
			string ailmentCalcUpdate=string.Empty;
			// Burning below one point is treated as spent and cleared in the else branch, so a
			// value such as 0.9 never ticks again.
			if(enemy.overdueBurningDamage>=1){//if overdue burning damage value is one or higher,
				//Deals burning damage per enemy's fire resistance, if any:
				resistanceName=CheckEnemyResistance("fire",enemy);
				float calculatedOverdueBurningDmg=enemy.overdueBurningDamage;
				if(resistanceName!=string.Empty){
					// The resistance value is a multiplier on the damage, so the burn can fall
					// below one after scaling and then deals nothing this round even though the
					// overdue value was one or more.
					calculatedOverdueBurningDmg*=dataCtrl.GetEnemyResistance(resistanceName,enemy);
				}
				//Activates burning calculations and updates battle log:
                if (calculatedOverdueBurningDmg>=1){//if final burning calculations are one or higher,
                    ailmentCalcUpdate = dataCtrl.UppercaseFirst(enemy.name) + " burns for " + Mathf.RoundToInt(calculatedOverdueBurningDmg) + " damage due to being on fire.\n";
					ailmentCalcUpdate+=(resistanceName==string.Empty)?string.Empty:"The target resists "+resistanceName+", thus taking less damage.\n";
					//Damages enemy:
					enemy.health=	enemy.health-Mathf.RoundToInt(calculatedOverdueBurningDmg)>0?//if targeted enemy's health minus damage is greater than zero,
									enemy.health-Mathf.RoundToInt(calculatedOverdueBurningDmg)://deducts calculated burning damage from enemy's health, otherwise
									0;//sets enemy's health to zero.
				}

				//Kills targeted enemy if applicable:
				if(enemy.health<=0){
					// A kill only clears the player's target when it names this enemy; an
					// "all_enemies" target is kept here and cleared after the loop once no enemy
					// is alive.
					if(currentTarget!="all_enemies" && currentTarget==enemy.id){
						currentTarget="none";
						currentTargetType="none";
					}
					//Records kill if applicable:
					if(!Contains(dataCtrl.DefeatedEnemies,enemy.tag)){
						dataCtrl.DefeatedEnemies.Push(enemy.tag);
					}
					//Updates battle log with enemy status (if applicable):
					ailmentCalcUpdate+=dataCtrl.UppercaseFirst(enemy.name)+" was killed.\n";
					//Calculates experience and gold rewards for standard enemies:
					calculatedExperience+=GetExperienceReward(enemy);
					calculatedGoldPrize+=GetGoldReward(enemy);
				}

				//Updates battle log with burning calculation updates (if applicable):
                if (ailmentCalcUpdate != string.Empty)//if enemy ailment calculation update exists,
                {
                    // Burning is logged under its own channel before any attack text, so the burn
                    // and a resulting death appear ahead of this enemy's attacks.
                    UpdateBattleLog(ailmentCalcUpdate.Trim(), "fire");
					ailmentCalcUpdate=string.Empty;
				}

				//Reduces enemy overdue ailment damage
				enemy.overdueBurningDamage=	enemy.overdueBurningDamage/1.5f<1?
											0:
											enemy.overdueBurningDamage/1.5f;
				
			}else{//Nullifies overdue burning damage if one is below
				enemy.overdueBurningDamage=0;
			}

            //If timer in effect, commences attacking process:
            if (enemy.health > 0) {
                // Kept outside the attack loop so the "retaliation" property adds at most one
                // extra attack per enemy per round.
                bool isRetaliating = false;//assumes enemy is not retaliating
                //Sets player's speed, taking inhibition into consideration:
                playerSpeed = 1;
                if (battlefieldState == "inhibition") playerSpeed += dataCtrl.GetCalculation(database.things["inhibition"]);
                if (dataCtrl.currentState == "inhibition") playerSpeed *= 0.66f;
                // Each pass spends playerSpeed from the timer at the end of the loop body;
                // leftover timer carries into the next round before this round's growth is added.
                while (enemy.timer >= playerSpeed) {
                    //Cancels all attacking abilities of dead enemies:
                    if (enemy.health <= 0) {
                        // Zeroing the timer stops a killed enemy from keeping banked attacks.
                        enemy.timer = 0;
                        break;//leaves attack loop.
                    }
                    //Restores enemy's true form if altered:
                    if (update != string.Empty) update += "\n";
                    // An enemy whose name differs from its database entry is restored on its next
                    // attack, which also ends any disguise before the attack text is built with
                    // the name.
                    if (enemy.name != database.enemies[enemy.tag].name) {
                        enemy.name = database.enemies[enemy.tag].name;
                        update += dataCtrl.UppercaseFirst(enemy.name) + " has returned to the true form.\n";
                    }
                    string attackUpdate = string.Empty;
                    // Range with integer bounds excludes the upper bound, so this picks an index
                    // from zero to Count minus one; the enemy is expected to have at least one
                    // attack here, because indexing attacks below would throw on an empty list.
                    var randomAttackChoice = UnityEngine.Random.Range(0, enemy.attacks.Count);
                    var consecutiveDamageMultiplier = 1f;
                    //Resets chosen attack if it has been used last:
                    if (enemy.attacks.Exists(a => a.flavorText != enemy.lastAttack)) {
                        // Rerolls until the flavor text differs from the last attack used, so two
                        // attacks with the same flavor text count as one; when every attack shares
                        // that text there is nothing to reroll.
                        while (enemy.attacks[randomAttackChoice].flavorText == enemy.lastAttack) {
                            randomAttackChoice = UnityEngine.Random.Range(0, enemy.attacks.Count);
                        }
                    }

                    // Attacks are told apart by flavor text alone, which is what the reroll above
                    // compares.
                    enemy.lastAttack = enemy.attacks[randomAttackChoice].flavorText;//saves last used attack text
                    //adds all allies to targets if area of effect is true:
                    targets = new List<string>();
                    // An area attack has a single "all_allies" target that hits the player and
                    // every living ally without a grace period; otherwise one of the player or
                    // those allies is picked at random with equal odds.
                    if (ListContains(enemy.attacks[randomAttackChoice].attackProperties, "area of effect")) {
                        targets.Add("all_allies");
                    }
					else{
						targets.Add("player");
						foreach(Ally ally in allies){
							if(ally.health>0 && !ally.gracePeriod){
								targets.Add(ally.id);
							}
						}
					}
                    // With no eligible allies the list holds only "player", so the player is
                    // always chosen.
                    var selectedTargetId = targets[UnityEngine.Random.Range(0, targets.Count)];//selects a target

                    //Goes through all allies and:
                    attackUpdate = string.Empty;
                    // Allies take the attack's flat damage scaled by difficulty and their own
                    // damageTaken factor; they get no dodge, mitigation, barrier, stun or attack
                    // property effects, which apply only to the player below.
                    foreach (Ally ally in allies) {
                        if (ally.gracePeriod) continue;//disregards ally if the ally has grace period
                        if (ally.health <= 0) continue;//disregards ally if the ally is not alive

                        //Updates battle log:
                        if (selectedTargetId == "all_allies" || selectedTargetId == ally.id) {//if enemy is targeting all allies or current ally,
                            // The attack is introduced once per attack even when an area attack
                            // hits several allies; later allies only get a line break.
                            if (attackUpdate == string.Empty) {//if contents of attack update do not exist,
                                attackUpdate = dataCtrl.UppercaseFirst(enemy.name) + (enemy.attacks[randomAttackChoice].flavorText != string.Empty ? " " + enemy.attacks[randomAttackChoice].flavorText + (enemy.attacks[randomAttackChoice].damage <= 0 ? "." : "!") : " attacks you!") + "\n\n";//introduces attack and attack the description
                                //Inserts ally name to attack result if "you"/"your" is present in such result:
                                attackUpdate = attackUpdate.Replace("your", ally.name + "'s");
                                attackUpdate = attackUpdate.Replace("you", ally.name);
                                update += attackUpdate;
                            } else update += "\n";
                            //Deals ally damage:
                            damageReceived = enemy.attacks[randomAttackChoice].damage;
                            // Difficulty scaling truncates toward zero; for example 7 damage
                            // becomes 10 on "extreme" and 8 on "higher".
                            if (dataCtrl.gameDifficulty == "extreme") damageReceived = (int)(damageReceived * 1.5f);
                            if (dataCtrl.gameDifficulty == "higher") damageReceived = (int)(damageReceived * 1.2f);
                            damageReceived = (int)(damageReceived * ally.damageTaken);
                            update+= enemy.attacks[randomAttackChoice].damage<=0?
                                    string.Empty:
									dataCtrl.UppercaseFirst(enemy.name)+" has dealt "+(damageReceived<=0?"no":damageReceived.ToString())+" damage to "+ally.name+".\n";//updates battle log with enemy's attack and damage dealt
                            //Changes ally's health status:
                            ChangeAllyHealth(-damageReceived, ally);
                            //Updates battle log (if applicable):
                            if (ally.health <= 0) {
                                update += dataCtrl.UppercaseFirst(ally.name) + " has been killed.\n";
                            }
                        }

                    }

                    //Deals player damage (if player is target):
                    //Also considers miss chance
                    if (selectedTargetId =="player" || selectedTargetId == "all_allies") {
                        // Immunity blocks the whole hit on the player, including stuns, curses,
                        // drains and lifesteal, because all of those are handled in the else
                        // branch.
                        if (playerImmunity > 0) {
                            update += dataCtrl.UppercaseFirst(enemy.name) + " attempts to harm you, but can't while you're immune.\n\n";//updates battle log with failed attack due to player's immunity
                        } else {
                        //Sets player dodge value:
                        var dodgeValue = dodgeChance;
                        // Reset on every attack that reaches the player, so only the last such
                        // attack of the round decides the lifesteal amount used for leeching.
                        reducedHealth = 0;//pre-set for lifesteal, current or not
                        var reducedWillpower = 0;//pre-set for willpower drain, current or not
                        //Sets optimal damage mitigation:
                        damageMitigated = dataCtrl.GetProtection("all_float");
                        //Sets enemy random attack accuracy:
                        enemyAccuracy = UnityEngine.Random.Range(0, 101);
                        Debug.Log("enemy currently attacking = " + enemy.name);
                        // Always true at this point since an attack was already picked from this
                        // list above.
                        if (enemy.attacks.Count > 0){//if chosen enemy has at least one attack,
                            var attackIsPiercing = false;
                            var addsPreciseShot = false;
                            var hasLifesteal = false;
                            var addsWillpowerDrain = false;
                            var stunTime = 0f;
                            var drainMultiplier=1f;
                            var bonusUpdate = string.Empty;
                            var curse = string.Empty;
                            foreach (var attackProperty in enemy.attacks[randomAttackChoice].attackProperties) {
                                switch (attackProperty) {
                                    case "retaliation":
                                        // An enemy that was engaged, or any enemy while all are
                                        // targeted, retaliates once per round, adding another
                                        // attack's worth of timer.
                                        if ((enemy.id==id || currentTarget == "all_enemies") && !isRetaliating) {//if enemy engaged, immediately retaliates or all enemies:
                                            isRetaliating = true;
                                            enemy.timer += playerSpeed;//adds another attack
                                            update += dataCtrl.UppercaseFirst(enemy.name) + " immediately retaliates!\n";
                                        }
                                        break;
                                    case "precise":
                                        addsPreciseShot = true;
                                        bonusUpdate += dataCtrl.UppercaseFirst(enemy.name) + " attacked with deadly precision.\n";
                                        break;
                                    case "piercing":
                                        attackIsPiercing = true;
                                        bonusUpdate += dataCtrl.UppercaseFirst(enemy.name) + " pierced your protections.\n";
                                        break;
                                    case "lifesteal":
                                        hasLifesteal = true;
                                        break;
                                    case "willpower drain":
                                        addsWillpowerDrain = true;
                                        break;
                                    case "lesser stun":
                                        // Stuns only start while the current stun is under the cap
                                        // and are trimmed to the remaining room; for example with
                                        // 0.5 already stunned and a cap of 0.75, a 0.66 stun is
                                        // cut to 0.25.
                                        if (playerStunnedFor < maxPlayerStun) {//if player isn't stunned,
                                            stunTime = 0.33f;
                                            stunTime=playerStunnedFor+stunTime<=maxPlayerStun?//removes overload time if resultant stun is higher than max stun time
                                                    stunTime://if combined resultant stun time is lower or equal less than max stun
                                                    maxPlayerStun-playerStunnedFor;//limits stun to max stun remainder
                                            //Updates battle log
                                            bonusUpdate += dataCtrl.UppercaseFirst(enemy.name) + " has staggered you.\n";
                                        }
                                        break;
                                    case "greater stun":
                                        if (playerStunnedFor < maxPlayerStun){//if player isn't stunned,
                                            stunTime = 0.66f;
                                            stunTime=playerStunnedFor+stunTime<=maxPlayerStun?//removes overload time if resultant stun is higher than max stun time
                                                    stunTime://if combined resultant stun time is lower or equal less than max stun
                                                    maxPlayerStun-playerStunnedFor;//limits stun to max stun remainder
                                            //Updates battle log:
                                            bonusUpdate += dataCtrl.UppercaseFirst(enemy.name) + " has knocked you out.\n";
                                        }
                                        break;
                                    case "aberration curse":
                                        // Each curse takes hold with a one in two chance, once the
                                        // attack hits, and never replaces itself; a failed or
                                        // repeated curse sets the drain multiplier to 3, which
                                        // triples willpower drain from the same attack.
                                        if (UnityEngine.Random.Range(0, 2) == 0 && dataCtrl.currentState != "aberration") {//if chosen value is zero and if state is not aberration,
                                            //Updates battle log:
                                            bonusUpdate += dataCtrl.UppercaseFirst(enemy.name) + " has placed a curse of Aberration on you.\n";
                                            curse = "aberration";
                                        }
										else{//if curse fails, triples willpower drain
											drainMultiplier=3;
										}
                                        break;
                                    case "inhibition curse":
                                        if (UnityEngine.Random.Range(0, 2) == 0 && dataCtrl.currentState != "inhibition") {
                                            //Updates battle log:
                                            bonusUpdate += dataCtrl.UppercaseFirst(enemy.name) + " has placed a curse of Inhibition on you.\n";
                                            curse = "inhibition";
                                        }else{//if curse fails, triples willpower drain
											drainMultiplier=3;
										}
                                        break;
                                }
                            }

                            // An attack with a miss chance of zero uses 10 instead, so zero cannot
                            // express "never misses"; only the "precise" property removes dodge.
                            dodgeValue += enemy.attacks[randomAttackChoice].missChance != 0 ? enemy.attacks[randomAttackChoice].missChance : 10;//adds attack's miss chance
                            if (addsPreciseShot) dodgeValue = 0;//nullifies player's dodgeValue for precise shot attacks
                            Debug.Log("dodgeValue = " + dodgeValue + " while enemyAccuracy = " + enemyAccuracy);
                            damageReceived = enemy.attacks[randomAttackChoice].damage;
                            if (dataCtrl.gameDifficulty == "extreme") damageReceived = (int)(damageReceived * 1.5f);
                            if (dataCtrl.gameDifficulty == "higher") damageReceived = (int)(damageReceived * 1.2f);
                            // The multiplier is set to 1 above and never changed, so this step
                            // keeps the damage as it is apart from truncation.
                            damageReceived = (int)(damageReceived * consecutiveDamageMultiplier);
                            Debug.Log("damage received after spread = " + damageReceived);
                            var damagePastSoulWeave = 0;//assumes no damage gets past the soul weave
                            var damageAbsorbedBySoulWeave = 0;
                            //Deals damage considering miss chances:
                            if (dodgeValue > enemyAccuracy && !addsPreciseShot) {
                                //Updates battle log with player's miss:
                                if (dataCtrl.capacitySoulWeave >= 1) update += "Your Soul Weave stands unwavered.\nIt has " + dataCtrl.capacitySoulWeave + " capacity points left.\n\n";
                                // With no miss text of its own, a random shared miss text is
                                // appended straight after the name, so those texts are expected to
                                // start with their own leading space.
                                update += dataCtrl.UppercaseFirst(enemy.name) + (enemy.attacks[randomAttackChoice].missFlavorText==string.Empty? missFlavorTexts[UnityEngine.Random.Range(0, missFlavorTexts.Count)]+ ".\n":" " + enemy.attacks[randomAttackChoice].missFlavorText + ".\n");
                            }else{
                                //Applies hit stun (stuns and curses take hold only when the attack hits)
                                if (stunTime > 0) {
                                    // The stun is paid for by pushing back every living enemy's timer
                                    // by the same amount, including the attacker.
                                    playerStunnedFor += stunTime;
                                    //Delays all living enemies' timers:
                                    foreach (Enemy oEnemy in enemies) {
                                        if (oEnemy.health <= 0) continue;
                                        ChangeEnemyTimer(oEnemy, stunTime);
                                    }
                                }
                                if (curse != string.Empty) ChangeCurrentState(curse);
								//Introduces enemy's attack in battle log:
                                if (attackUpdate == string.Empty) {//if attack was not previously introduced in the battle log,
                                    // Skipped when the ally loop already introduced this attack,
                                    // so an area attack is announced once for the whole party.
                                    update += dataCtrl.UppercaseFirst(enemy.name) + (enemy.attacks[randomAttackChoice].flavorText != string.Empty ? " " + enemy.attacks[randomAttackChoice].flavorText + (enemy.attacks[randomAttackChoice].damage <= 0 ? "." : "!") : " attacks you!") + "\n\n";//introduces attack and attack the description
                                }else{//otherwise, inserts line break
									update+="\n";//adds line break
								}
								//Applies enemy piercing:
                                if (attackIsPiercing) {
									Debug.Log("damageMitigated BEFORE BEING PIERCED = "+damageMitigated);
                                    // Piercing keeps a fifth of the player's mitigation factor;
                                    // for example 0.5 becomes 0.1.
                                    damageMitigated *= 0.2f;
                                }
                                //Sets willpower drain:
                                if (addsWillpowerDrain) {
                                    //Determines willpower to be deducted and deducts it from player's willpower:
                                    reducedWillpower = (int)(damageReceived * 0.34f <= 1 ? 1 : damageReceived * 0.34f);
                                    reducedWillpower = (int)(reducedWillpower * drainMultiplier);
                                    reducedWillpower=dataCtrl.Player.willpower-reducedWillpower<0?
													dataCtrl.Player.willpower:
													reducedWillpower;
                                    dataCtrl.Player.willpower = dataCtrl.Player.willpower - reducedWillpower < 0 ? 0 : dataCtrl.Player.willpower - reducedWillpower;
                                    //Updates battle log with player's deducted willpower:
                                    if (reducedWillpower == 1) {//if willpower to be deducted is iqual to one,
                                        bonusUpdate += dataCtrl.UppercaseFirst(enemy.name) + " drained " + reducedWillpower + " point of your Willpower.\n";
                                    } else {//if willpower to be deducted is higher than one,
                                        bonusUpdate += dataCtrl.UppercaseFirst(enemy.name) + " drained " + reducedWillpower + " points of your Willpower.\n";
                                    }
                                }
                                //Deducts soul weave's capacity and residual damage to be considered (if applicable)
                                if (dataCtrl.capacitySoulWeave >= 1) {
                                    // The barrier absorbs up to its capacity and only the excess
                                    // moves on; for example 12 damage against 5 capacity absorbs
                                    // 5, leaves 7, and the barrier drops to zero.
                                    damagePastSoulWeave = (int)(damageReceived-dataCtrl.capacitySoulWeave < 1 ? 0 : damageReceived - dataCtrl.capacitySoulWeave);
                                    damageAbsorbedBySoulWeave=(damageReceived - damagePastSoulWeave<1?0:damageReceived - damagePastSoulWeave);
                                    dataCtrl.capacitySoulWeave = Mathf.RoundToInt(dataCtrl.capacitySoulWeave-damageReceived < 1 ? 0 : dataCtrl.capacitySoulWeave-damageReceived);
									//Updates battle log with soul weave status:
									update += (damageAbsorbedBySoulWeave <= 0 ? "Your Soul Weave hasn't absorbed any damage.\n" : "Your Soul Weave has absorbed " + damageAbsorbedBySoulWeave + " points of damage.\n");
                                    //Updates capacity remainder (if any)
                                    update += (dataCtrl.capacitySoulWeave > 0 ? "Your barrier has " + dataCtrl.capacitySoulWeave + " capacity points left." : "Your barrier has been destroyed.");
                                    //Adds extra line break for next update:
                                    update += "\n\n";
                                    //Applies damage redirected to soul weave (if any):
                                    damageReceived -= damageAbsorbedBySoulWeave;
                                } else dataCtrl.capacitySoulWeave = 0;

                                //Determines player's health status:
                                var damageReceivedPreMitigation=damageReceived;
                                var damageMitigationConsideredPermitted = 0;//ads pre-set of mitigated damage status
                                // Mitigated points are the damage times the mitigation factor,
                                // truncated. When that product is one or less and the factor is
                                // positive, a coin flip mitigates zero or one point; no damage
                                // mitigates nothing. For example 10 damage at 0.25 mitigates 2,
                                // and 3 damage at 0.2 mitigates 0 or 1.
                                damageMitigationConsideredPermitted = (int)(damageReceived >= 1 ? damageReceived * damageMitigated <= 1 ? damageMitigated <= 0 ? 0 : UnityEngine.Random.Range(0, 2) : damageReceived * damageMitigated : 0);
                                damageReceived = damageReceived - damageMitigationConsideredPermitted <= 0 ? 0 : damageReceived - damageMitigationConsideredPermitted;
                                dataCtrl.Player.ChangeHealth(-damageReceived);
                                Debug.Log("damageMitigated = "+damageMitigated);
                                Debug.Log("damagePreMitigation = "+damageReceivedPreMitigation);
                                Debug.Log("damageReceived = "+damageReceived);
                                // Lifesteal is half the damage actually dealt after barrier and
                                // mitigation, truncated, and is applied to the enemy only after
                                // its attack loop ends.
                                if (hasLifesteal) reducedHealth = (int)(damageReceived * 0.5f);
                                //Updates battle log:
                                update += enemy.attacks[randomAttackChoice].damage >= 1 ? (damageMitigationConsideredPermitted <= 0 ? string.Empty : "You have mitigated " + damageMitigationConsideredPermitted + " damage points.\n") : string.Empty;
                                update += enemy.attacks[randomAttackChoice].damage <= 0 ? string.Empty : (dataCtrl.UppercaseFirst(enemy.name) + " has dealt " + (damageReceived <= 0 ? "no" : damageReceived.ToString()) + " damage to you." + (bonusUpdate == string.Empty ? "\n" : string.Empty));//updates battle log with enemy's attack and damage dealt
                                // Bonus text such as piercing or drain follows the damage line;
                                // when mitigation covered all the damage and bonus text exists,
                                // only a line break is added and the bonus text is dropped.
                                update += enemy.attacks[randomAttackChoice].damage >= 1 ? (!(damageMitigationConsideredPermitted > 0 && damageMitigationConsideredPermitted >= damageReceivedPreMitigation && bonusUpdate != string.Empty)?
																							(!(damageMitigationConsideredPermitted > 0 && damageMitigationConsideredPermitted >= damageReceivedPreMitigation)?
                                                                                            (bonusUpdate == string.Empty ? string.Empty : "\n" + bonusUpdate)://if the enemy's attack was not fully mitigated, adds bonus updates
                                                                                            string.Empty) :
                                                                                            "\n") ://otherwise, inserts line break
																							string.Empty;
								//Gives a blood weapon from damage calculations typical to hemic retribution:
								if(dataCtrl.currentState=="hemic_retribution"){//if game state is hemic retribution,
									bleedingCalcUpdate=string.Empty;
                                    //Deals hemic damage per enemy's physical resistance, if any:
                                    resistanceName = CheckEnemyResistance("physical", enemy);
                                    // Blood retaliation is the health actually lost times the
                                    // hemic calculation, truncated and never negative, then scaled
                                    // by physical resistance; it can kill the attacker during its
                                    // own attack loop, which ends any further attacks.
                                    calculatedHemicDmg = (int)(damageReceived * dataCtrl.GetCalculation(database.things["hemic_retribution"]) > 0 ? damageReceived * dataCtrl.GetCalculation(database.things["hemic_retribution"]) : 0);
                                    if (resistanceName != string.Empty) {
                                        calculatedHemicDmg = (int)(calculatedHemicDmg * dataCtrl.GetEnemyResistance(resistanceName, enemy));
                                    }
                                    //Activates hemic calculations and updates battle log:
                                    if (calculatedHemicDmg>0){//if final hemic calculations are one or higher,
                                        // The shown damage is capped at the enemy's remaining
                                        // health, while the subtraction below clamps health at
                                        // zero.
                                        bleedingCalcUpdate= "\nThe blood you've just lost forms into a blade and strikes "+enemy.name+" back, dealing " + (enemy.health - calculatedHemicDmg > 0 ? calculatedHemicDmg : enemy.health) + " damage.\n";
                                        bleedingCalcUpdate+=(resistanceName==string.Empty)?string.Empty:"The target resists "+resistanceName+", thus taking less damage.\n";
                                        //Damages enemy:
                                        enemy.health=	enemy.health-calculatedHemicDmg>0?//if targeted enemy's health minus damage is greater than zero,
														enemy.health-calculatedHemicDmg://deducts calculated hemic damage from enemy's health, otherwise
														0;//sets enemy's health to zero.

                                        //Kills targeted enemy if applicable:
                                        if(enemy.health<=0){
											if(currentTarget!="all_enemies" && currentTarget==enemy.id){
                                                currentTarget="none";
                                                currentTargetType="none";
                                            }
                                            //Records kill if applicable:
                                            if(!Contains(dataCtrl.DefeatedEnemies,enemy.tag)){
                                                dataCtrl.DefeatedEnemies.Push(enemy.tag);
                                            }
                                            //Updates battle log with enemy status (if applicable):
                                            bleedingCalcUpdate+=dataCtrl.UppercaseFirst(enemy.name)+" was killed.\n";
                                            //Calculates experience and gold rewards for standard enemies:
                                            calculatedExperience+=GetExperienceReward(enemy);
                                            calculatedGoldPrize+=GetGoldReward(enemy);

                                            //Restores health based on power factor if player has "lurid salvation":
                                            if(Contains(dataCtrl.Inspirations, "lurid_salvation")){//if "lurid_salvation" is among inspirations,
                                                //Updates battle log:
                                                bleedingCalcUpdate+="\nYou absorb and devour the vital fluids from the battlefield.\n";
                                                //Accumulates healing:
                                                healthAbsorbed=(int)(healthAbsorbed+dataCtrl.Player.maxHealth*database.things["lurid_salvation"].powerFactor);
                                            }
                                        }
                                    }
								}
                            }
                        }
                        }
                    }
                    // Paid even when the attack missed or was blocked by immunity, so every pass
                    // spends one attack's worth of timer.
                    enemy.timer -= playerSpeed;
                    if (update != string.Empty) {//if an update related to the attack exists,
                        //Updates battle log:
                        UpdateBattleLog(update.Trim(), string.Empty);
                        update = string.Empty;//resets update now that attack damage calculations are completed
                    }
                    if (bleedingCalcUpdate != string.Empty) {//if an extra attack update exists,
                        //Updates battle log with enemy status (if applicable):
                        UpdateBattleLog(bleedingCalcUpdate.Trim(), "blood");
                        bleedingCalcUpdate=string.Empty;
                    }
                }
            }
        }
			
            //Concludes enemy attack timer and calculates natural enemy attack speed pre-growth
            if (enemy.health > 0) {
                // Timer growth per round is the attack speed, or 1 when it is zero or negative,
                // plus difficulty and new game bonuses; for example speed 2 on "extreme" adds 2.6,
                // and 2.9 with new game plus.
                enemy.timer += (enemy.attackSpeed<=0?1:enemy.attackSpeed);
                //Applies initial increase in attack speed per game difficulty:
                if (dataCtrl.gameDifficulty == "high") enemy.timer += (enemy.attackSpeed<=0?0.1f:enemy.attackSpeed*0.1f);
                if (dataCtrl.gameDifficulty == "higher") enemy.timer += (enemy.attackSpeed<=0?0.15f:enemy.attackSpeed*0.15f);
                if (dataCtrl.gameDifficulty == "extreme") enemy.timer += (enemy.attackSpeed <= 0 ? 0.3f : enemy.attackSpeed * 0.3f);
                if (dataCtrl.newGamePlus) enemy.timer += (enemy.attackSpeed <= 0 ? 0.15f : enemy.attackSpeed * 0.15f);
                //Alters enemy timer overall factors, health regeneration and life leeching
                //Delays enemy timer for each active ally:
                float extraOffset = 0.5f;
                foreach (Ally ally in allies) {
                    if (ally.health <= 0) continue;//goes to next ally if selected ally is dead
                    if (ally.gracePeriod) continue;//goes to next ally if selected ally has grace period

                    ChangeEnemyTimer(enemy, extraOffset);
                }
                // Integer Range excludes the upper bound, so regeneration rolls from
                // minimumRegeneration to regeneration inclusive.
                var regainedHealth = UnityEngine.Random.Range(0 + enemy.minimumRegeneration, 1 + enemy.regeneration);
                if (Contains(dataCtrl.Inspirations, "pollution")) {//if pollution is among inspirations, weakens enemies' regenerating and life leeching
                    // The pollution message is shown only when there was leech or regeneration to
                    // weaken; both are cut to a fifth and truncated, so a leech of 4 becomes 0.
                    if (reducedHealth > 0 || regainedHealth > 0) {//only describes new factor if enemy leeched on player or has any regeneration
                        enemyUpdate += "Your menacing presence corrupts " + enemy.name + "'s healing, leeching and regeneration factors.\n";
                        reducedHealth=(int)(reducedHealth*0.2f);
                        regainedHealth=(int)(regainedHealth*0.2f);
                    }
                    //Updates battle log:
                    if (enemyUpdate != string.Empty) {//if an enemy update exists,
                        UpdateBattleLog(enemyUpdate.Trim(), "death");
                        enemyUpdate = string.Empty;
                    }
                }
                // Both heals stop at max health and are trimmed to the missing amount, so the
                // logged number is what was actually restored.
                if (reducedHealth > 0 && enemy.maxHealth - enemy.health != 0) {//if enemy has lifesteal, has at least one health point and is not at full health,
                    reducedHealth = enemy.maxHealth - enemy.health < reducedHealth ? enemy.maxHealth - enemy.health : reducedHealth;
                    enemy.health = enemy.health + reducedHealth < enemy.maxHealth ? enemy.health + reducedHealth : enemy.maxHealth;
                    //Updates enemy update:
                    if (reducedHealth == 1) {//if reduced health is equal to one,
                        enemyUpdate += dataCtrl.UppercaseFirst(enemy.name) + " has leeched " + reducedHealth + " health point.\n";
                    } else {//if reduced health is higher than one,
                        enemyUpdate += dataCtrl.UppercaseFirst(enemy.name) + " has leeched " + reducedHealth + " health points.\n";
                    }
                }
                if (regainedHealth > 0 && enemy.maxHealth - enemy.health != 0) {//if enemy has regeneration, has at least one health point and is not at full health,
                    regainedHealth = enemy.maxHealth - enemy.health < regainedHealth ? enemy.maxHealth - enemy.health : regainedHealth;
                    enemy.health = enemy.health + regainedHealth < enemy.maxHealth ? enemy.health + regainedHealth : enemy.maxHealth;
                    //Updates enemy update:
                    if (regainedHealth == 1) {//if regained health is equal to one,
                        enemyUpdate += dataCtrl.UppercaseFirst(enemy.name) + " has regenerated " + regainedHealth + " health point.\n";
                    } else {//if regained health is higher than one,
                        enemyUpdate += dataCtrl.UppercaseFirst(enemy.name) + " has regenerated " + regainedHealth + " health points.\n";
                    }
                }
                // Ailments are only healed on a round when the enemy actually leeched or
                // regenerated; at two thirds health or more they are cured fully, at one third or
                // more partially.
                if (enemy.ailment != string.Empty && reducedHealth + regainedHealth > 0) {
                    var previousAilment = enemy.ailment;
                    //Handles enemy ailment
                    if (enemy.health >= enemy.maxHealth * 0.66f) {//if enemy's health is at two-thirds of its max health or higher,
                        enemy.ailment = CureAilment("fully", enemy.ailment);
                        //Updates battle log with newly present ailment:
                        enemyUpdate += dataCtrl.UppercaseFirst(enemy.name) + " is no longer " + previousAilment + ".";
                    } else if (enemy.health >= enemy.maxHealth * 0.33f) {//if enemy's health is at one-third of its max health or higher,
                        enemy.ailment = CureAilment("partially", enemy.ailment);
                        //Updates battle log with newly present ailment:
                        enemyUpdate += dataCtrl.UppercaseFirst(enemy.name) + " is no longer " + previousAilment + ".";
                    }//otherwise, leaves newly present ailment alone
                }
            }

            //Updates battle-related log (if applicable):
            if (update != string.Empty) {//if an update related to enemy initiatives,
                //Updates battle log:
                UpdateBattleLog(update.Trim(), string.Empty);
                update = string.Empty;
            }
            if (enemyUpdate != string.Empty) {//if an update related to enemy status exists,
                //Updates battle log:
                UpdateBattleLog(enemyUpdate.Trim(), string.Empty);
                enemyUpdate = string.Empty;
            }
        }
		var spawnUpdate=string.Empty;
		// Only enemies that died are handed to TrySpawnEnemy, and the spawn text is logged last,
		// after immunity and absorbed health.
		foreach(Enemy enemy in livingEnemies){//tries spawning replacements for enemies which were killed
			if(enemy.health>0)continue;//skips living enemies
			spawnUpdate+=TrySpawnEnemy(enemy);
		}
		//Checks whether any enemy is alive:
        enemiesAlive=false;
        foreach(Enemy enemy in enemies){
			if (enemy.health>0){//if enemy is alive,
                enemiesAlive = true;
			}
		}
        // In an arena, clearing every enemy sets hubRoll to 100.
        if (arena && !enemiesAlive) hubRoll = 100;//if arena is active and player has killed all enemies, gives player a free go
		if(currentTarget=="all_enemies" && !enemiesAlive){//if targeted all enemies but all of them are dead, negates all_enemies target:
			currentTarget="none";
			currentTargetType="none";
		}
		//Removes player immunity (if applicable):
		if (playerImmunity > 0) {
			// Immunity counts down once per round, after all enemies have acted, so immunity from
			// this round still blocked every attack in it.
			playerImmunity -= 1;//removes an extra immunity turn
			if (playerImmunity <= 0) {
			    playerImmunity = 0;//sets player immunity to zero
			    update += "Your immunity has worn off.\n";//updates battle log with player immunity
			}
		}
		update+=(update=="" || update==string.Empty)?string.Empty:"\n";//adds line break if the size of the battle update is equal or higher to one
		//Replenishes health from damage absorbed:
		healthAbsorbed=dataCtrl.Player.health<dataCtrl.Player.maxHealth?
						dataCtrl.Player.health+healthAbsorbed<=dataCtrl.Player.maxHealth?
						healthAbsorbed:
						dataCtrl.Player.maxHealth-dataCtrl.Player.health:
						healthAbsorbed;
		if (dataCtrl.Player.health < dataCtrl.Player.maxHealth) {//if current player health is not at maximum:
			//Applies absorption if health was absorbed:
			if(healthAbsorbed==1)update+= "You have absorbed " + healthAbsorbed + " health point.\n";//informs one extra health point has been obtained
			else if(healthAbsorbed>1)update+= "You have absorbed " + healthAbsorbed + " health points.\n";//informs player has obtained multiple extra health point has been obtained
			dataCtrl.Player.ChangeHealth(healthAbsorbed);
		}
		healthAbsorbed=0;
		//Updates battle log:
		if(update!=string.Empty){
			Debug.Log("update 2!");
			UpdateBattleLog(update.Trim(),string.Empty);
		}
		if(enemyUpdate!=string.Empty){
			Debug.Log("enemyUpdate!");
			UpdateBattleLog(enemyUpdate.Trim(),string.Empty);
		}
		if(spawnUpdate!=string.Empty){
			Debug.Log("spawnUpdate!");
			UpdateBattleLog(spawnUpdate.Trim(),string.Empty);
		}
	}
}
