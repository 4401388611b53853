/*
 * Builds the action buttons for the hub's selling screen and its combat menus; each button goes
 * through gCtrl.CreateActionButton with an action name, a target value, a time cost and an array
 * of the things it uses. Item and inspiration tags come from dataCtrl's held lists and are looked
 * up in database.things. Where a time cost is computed, it is three times the thing's timeFactor,
 * truncated, or zero while removeWaiting is set, and GetDurationText turns it into the label
 * suffix. SetTarget records which live enemy later single-target actions apply to.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Collections.Generic;
using System.Linq;

public partial class HubController : MonoBehaviour {
  
  /// <summary>
  /// Works as a two-state toggle on sellingFilter. While it is "none", only an opening button is
  /// shown, whose "selling_filter" action carries "items". Any other value lists the sellable items
  /// plus a cancel button that carries "none" back.
  /// </summary>
  public virtual void GetItemSelling ()
  {
      Thing thing = null;int cost=0;string title=null; Array usedThings = new Array();List<QuestTrigger> triggers=new List<QuestTrigger>();
      Array listed = new Array();
      if(sellingFilter=="none")
      {
          gCtrl.CreateActionButton(string.Empty, string.Empty,"Sell items...","selling_filter","items",0,0,0,0,"Filtering...",usedThings,string.Empty,triggers);
      }
      else{
          foreach(string item in dataCtrl.Items)
          {
              thing=database.things[item];
              // Items worth less than 1 gold have no button, and neither do the equipped weapon or
              // outfit, so the player cannot sell what they are wearing or wielding.
              if(thing.value<1 || thing.tag==dataCtrl.Player.equippedWeapon || thing.tag==dataCtrl.Player.equippedOutfit) continue;
              // The sale price is 30% of value, truncated; for example, a value of 25 gives 7.5,
              // shown as 7 gold.
              int price=(int)(thing.value*0.3f);
              // listed holds the tags already shown, so an item held more than once gets only one
              // sell button.
              if(!Contains(listed, item))
              {
                  listed.Add(item);
                  cost=(int)(dataCtrl.removeWaiting==true?(0):(thing.timeFactor*3.0f));
                  title=thing.name;
                  title = title+("\nSell item for "+price+" gold");
                  title = title+(((thing.damage<=0)?(string.Empty):("[Base damage: "+thing.damage+"] ")));
                  // Protection is stored as a fraction and shown as a percentage, so 0.25 appears
                  // as "25%".
                  title = title+(((thing.protection<=0)?(string.Empty):("[Protection: "+(thing.protection*100)+"%] ")));
                  title = title+(((thing.amplification<=0)?(string.Empty):("[Amplification: "+thing.amplification+"%] ")));
                  title = title+(((thing.authority<=0)?(string.Empty):("[Authority: "+thing.authority+"] ")));
                  // Trim removes the trailing space left by the last bracketed stat. Unlike the
                  // attack buttons, sale buttons pass a fixed cost of 1.
                  gCtrl.CreateActionButton(string.Empty, string.Empty,title.Trim(),"sell",item,1,0,0,0,"Selling...",usedThings,string.Empty,triggers);
              }
          }
          gCtrl.CreateActionButton(string.Empty, string.Empty,"Cancel selling...","selling_filter","none",0,0,0,0,"Filtering...",usedThings,string.Empty,triggers);
      }
  }
  
  /// <summary>
  /// Returns an empty suffix when waiting is switched off or the cost is not positive; otherwise it
  /// returns the value with two decimals, so 4 becomes " [4.00s]".
  /// </summary>
  public virtual string GetDurationText ( float value)
  {
      return ((dataCtrl.removeWaiting==true)?(string.Empty):((value<=0)?(string.Empty):(" ["+value.ToString("F2")+"s]")));
  }
  
  /// <summary>
  /// Lists the actions that hit every enemy at once, all sent as "attack" with target "all". The
  /// optional dragon call comes first. Non-damaging area items and damaging area items follow, and
  /// area inspirations come last.
  /// </summary>
  public virtual void GetAoE ()
  {
      bool areaOfEffect;
      Thing thing = null;int damage=0,cost=0;string title=null; Array usedThings = null;
      List<QuestTrigger> triggers = new List<QuestTrigger>();
      // The dragon option is offered only outdoors, only while the bond item is held, and only
      // before the dragon has been called.
      if(Contains(dataCtrl.Items, "emerald_dragon_bond") && outdoors==true && !(dataCtrl.calledDragon==true))
      {
          thing=database.things["emerald_dragon_bond"];
          usedThings=new Array();
          usedThings.Add(thing.tag);
          // A timeFactor of 1.5 gives 4.5, truncated to a cost of 4.
          cost=(int)(dataCtrl.removeWaiting==true?(0):(thing.timeFactor*3.0f));
          title = "Communicate with Issir and demand he aids you in battle"+GetDurationText(cost);
          // powerFactor is a fraction; 0.4 is shown as "Up to -40%".
          title = title+("\n [Up to -"+(thing.powerFactor*100).ToString("F0"));
          title = title+("% of enemies' health]");
          title = title+(((thing.willpowerCost<=0)?(string.Empty):(" ["+thing.willpowerCost+" Willpower]")));
          // usedThings holds the bond tag, so the action is tied to that item.
          gCtrl.CreateActionButton(string.Empty,string.Empty,title,"attack","all",cost,0,0,0,"Communicating...",usedThings,string.Empty,triggers);
      }
      Array listed = new Array();
      foreach(string item in dataCtrl.Items)
      {
          areaOfEffect=false;
          thing=database.things[item];
          // A fresh array for each item means each button carries only its own item.
          usedThings=new Array();
          // This first pass takes only items with no positive damage. That is why the damage<1
          // branch below always runs for the items that get this far.
          if(thing.damage>0 || thing.type=="character") continue;
          foreach(string property in thing.properties)
          {
              if(property=="area of effect")
              {
                  UnityEngine.Debug.Log(("prop = " +property));
                  areaOfEffect=true;
                  break;
              }
          }
          if(areaOfEffect==false) continue;
          // An item held more than once gets only one button. The same listed array is shared with
          // the next loop, so an item listed here is not listed again there.
          if(!Contains(listed, item))
          {
              usedThings.Add(item);
              listed.Add(item);
          }
          else continue;
          damage=thing.damage;
          cost=(int)(dataCtrl.removeWaiting==true?(0):(thing.timeFactor*3.0f));
          if(damage<1){
              // The third property, when present, names the effect shown in the label; with two or
              // fewer properties the name is left empty.
              title = "Affect all enemies with "+((thing.properties.Count<=2)?(string.Empty):(""+thing.properties[2]))+GetDurationText(cost);
              title = title+("\n [Non-lethal]");
              title = title+("\nuse: ["+thing.name);
              title = title+("]");
              title = title+(((thing.willpowerCost<=0)?(string.Empty):(" ["+thing.willpowerCost+" Willpower]")));
              gCtrl.CreateActionButton(string.Empty,string.Empty,title,"attack","all",cost,0,0,0,"Throwing...",usedThings,string.Empty,triggers);
          }
      }
      foreach(string item in dataCtrl.Items)
      {
          areaOfEffect=false;
          thing=database.things[item];
          usedThings=new Array();
          // The second pass is the complement of the first: area items with at least 1 damage.
          if(thing.damage<1 || thing.type=="character") continue;
          foreach(string property in thing.properties)
          {
              if(property=="area of effect")
              {
                  UnityEngine.Debug.Log(("prop = " +property));
                  areaOfEffect=true;
                  break;
              }
          }
          if(areaOfEffect==false) continue;
          if(!Contains(listed, item))
          {
              usedThings.Add(item);
              listed.Add(item);
          }
          else continue;
          damage=thing.damage;
          cost=(int)(dataCtrl.removeWaiting==true?(0):(thing.timeFactor*3.0f));
          if(thing.tag=="explosive_concoction"){
              title = "Attack all enemies with "+thing.name+GetDurationText(cost);
              // The explosive concoction also advertises its percentage-of-health damage,
              // powerFactor times 100 with no decimals.
              title = title+("\n [Base damage: "+damage+" points + up to "+(thing.powerFactor*100).ToString("F0"));
              title = title+("% of enemies' health]");
              title = title+(((thing.willpowerCost<=0)?(string.Empty):(" ["+thing.willpowerCost+" Willpower]")));
              gCtrl.CreateActionButton(string.Empty,string.Empty,title,"attack","all",cost,0,0,0,"Throwing...",usedThings,string.Empty,triggers);
          }
          else{
              title = "Attack all enemies with "+thing.name+GetDurationText(cost);
              title = title+("\n [Base damage: "+damage+"]");
              title = title+(((thing.willpowerCost<=0)?(string.Empty):(" ["+thing.willpowerCost+" Willpower]")));
              gCtrl.CreateActionButton(string.Empty,string.Empty,title,"attack","all",cost,0,0,0,"Throwing...",usedThings,string.Empty,triggers);
          }
      }
      // Inspirations are not checked against listed, so a tag that appears twice in Inspirations
      // gets two buttons.
      foreach(string item in dataCtrl.Inspirations)
      {
          areaOfEffect=false;
          thing=database.things[item];
          usedThings=new Array();
          if(thing.damage<1) continue;
          foreach(string property in thing.properties)
          {
              if(property=="area of effect")
              {
                  areaOfEffect=true;
                  break;
              }
          }
          if(areaOfEffect==false) continue;
          usedThings.Add(item);
          damage=thing.damage;
          cost=(int)(dataCtrl.removeWaiting==true?(0):(thing.timeFactor*3.0f));
          title = "Inspire all enemies with "+thing.name+GetDurationText(cost);
          title = title+("\n [Base damage: "+damage+"]");
          // Inspirations show the amplified willpower cost from dataCtrl rather than the raw
          // willpowerCost of the thing.
          title = title+(((dataCtrl.GetAmplifiedWillpowerCost(thing.tag)<=0)?(string.Empty):(" ["+dataCtrl.GetAmplifiedWillpowerCost(thing.tag)+" Willpower]")));
          gCtrl.CreateActionButton(string.Empty,string.Empty,title,"attack","all",cost,0,0,0,"Invoking...",usedThings,string.Empty,triggers);
      }
  }
  
  /// <summary>
  /// Builds the single-target actions against one enemy. singleAction "none" lists every matching
  /// inspiration, then the bare-fist or equipped-weapon attack. Any other value builds only the
  /// button for that one inspiration tag.
  /// </summary>
  public virtual void GetAttackActions ( Enemy enemy, string singleAction)
  {
      Thing thing = null;int damage=0,cost=0;string title=null; Array usedThings = null;List<QuestTrigger> triggers = new List<QuestTrigger>();
      // done collects every tag that already has a button, so the weapon loop does not repeat one.
      Array done = new Array();
      bool areaOfEffect;
      string type=null;
      foreach(string item in dataCtrl.Inspirations)
      {
          areaOfEffect=false;
          if(singleAction!="none"){
              if(singleAction!=item) continue;
              thing=database.things[singleAction];
          }
          else{
              thing=database.things[item];
          }
          usedThings=new Array();
          // Non-damaging inspirations are dropped except the three named ones, which have effects
          // of their own that the labels below describe.
          if(thing.damage<1 && thing.tag!="glacial_arrest" && thing.tag!="jinx" && thing.tag!="fate_quake") continue;
          foreach(string property in thing.properties)
          {
              if(property=="area of effect")
              {
                  areaOfEffect=true;
                  break;
              }
          }
          // Any inspiration tagged "area of effect" is skipped here; GetAoE lists those instead.
          if(areaOfEffect==true) continue;
          // In single-action mode the inspirationFilter check is bypassed, so the requested
          // inspiration is shown whatever filter is active.
          if(!ListContains(thing.properties, inspirationFilter) && singleAction=="none") continue;
          usedThings.Add(item);
          cost=(int)(dataCtrl.removeWaiting==true?(0):(thing.timeFactor*3.0f));
          done.Add(item);
          if(thing.tag=="zealous_execution"){
              title = "Attack "+enemy.name+" with "+thing.name+" using "+database.things[dataCtrl.Player.equippedWeapon].name;
              // powerFactor is the share of resistances kept; 0.3 gives "ignoring 70%".
              title = title+(", ignoring "+Mathf.RoundToInt((1.0f-thing.powerFactor)*100)+"%");
              title = title+(" of its resistances");
              title = title+GetDurationText(cost);
              // Each figure shows the larger of the weapon damage and the inspiration's own
              // damage: first the weapon-only figure, then the "all" figure in parentheses.
              title = title+("\n [Base damage: "+((dataCtrl.GetWeaponDamage("weapon")>=thing.damage)?(dataCtrl.GetWeaponDamage("weapon")):(thing.damage))+" ("+((dataCtrl.GetWeaponDamage("all")>=thing.damage)?(dataCtrl.GetWeaponDamage("all")):(thing.damage))+")]");
          }
          else{
              title = "Inspire "+enemy.name+" with "+thing.name+GetDurationText(cost);
              title = title+(((thing.damage!=0)?("\n [Base damage: "+dataCtrl.GetInspirationDamage(thing,"normal")+" ("+dataCtrl.GetInspirationDamage(thing,"amplified")+")]"):(" [Non-lethal]")));
          }
          if(thing.tag=="glacial_arrest"){
              title = title+("\n[Freezes "+enemy.name+"]");
          }
          if(thing.tag=="jinx"){
              title = title+("\n[Unpredictable outcome]");
          }
          if(thing.tag=="fate_quake"){
              // The minimum health left after the swap comes from GetCalculation, shown as a whole
              // percentage.
              title = title+("\n[Swap health with the target]\n[Minimum health afterwards: "+(dataCtrl.GetCalculation(thing)*100).ToString("F0"));
              title = title+("%]");
              // Fate quake always shows 55% of maximum willpower instead of the amplified cost; a
              // maximum of 80 shows "44 Willpower".
              title = title+(" ["+(dataCtrl.Player.maxWillpower*0.55f).ToString("F0")+" Willpower]");
          }
          else{
              title = title+(((dataCtrl.GetAmplifiedWillpowerCost(thing.tag)<=0)?(string.Empty):(" ["+dataCtrl.GetAmplifiedWillpowerCost(thing.tag)+" Willpower]")));
          }
          int healthCost=0;
          // This expects properties to have at least one entry. Blood inspirations also cost
          // health: maxHealth times powerFactor, truncated, so 120 and 0.15 give 18.
          if(thing.properties[0]=="blood"){
              healthCost=(int)(dataCtrl.Player.maxHealth*thing.powerFactor);
              title = title+((healthCost<=0)?(string.Empty):(" ["+healthCost+" health]"));
          }
          gCtrl.CreateActionButton(string.Empty,string.Empty,title,"attack",enemy.id,cost,0,0,0,"Invoking...",usedThings,string.Empty,triggers);
      }
      // A single requested inspiration never adds the weapon buttons below.
      if(singleAction!="none") return;
      if(dataCtrl.Player.equippedWeapon=="fists"){
          thing=database.things["fists"];
          usedThings=new Array();
          usedThings.Add("fists");
          damage=thing.damage;
          cost=(int)(dataCtrl.removeWaiting==true?(0):(thing.timeFactor*3.0f));
          // Adding "fists" to done stops the item loop from building a second fists button if that
          // tag is also held.
          done.Add("fists");
          title = "Attack "+enemy.name+" with "+thing.name+GetDurationText(cost);
          title = title+("\n [Base damage: "+dataCtrl.GetWeaponDamage("weapon")+" ("+dataCtrl.GetWeaponDamage("all")+")]");
          title = title+(((thing.willpowerCost<=0)?(string.Empty):(" ["+thing.willpowerCost+" Willpower]")));
          gCtrl.CreateActionButton(string.Empty,string.Empty,title,"attack",enemy.id,cost,0,0,0,"Fighting...",usedThings,string.Empty,triggers);
      }
      foreach(string item in dataCtrl.Items)
      {
          // Only the equipped weapon gets a button here. Once it is added to done, further copies
          // of the same tag are skipped.
          if(item!=dataCtrl.Player.equippedWeapon) continue;
          if(Contains(done, item)==true) continue;
          areaOfEffect=false;
          thing=database.things[item];
          type=thing.type;
          usedThings=new Array();
          if(thing.damage<1) continue;
          foreach(string property in thing.properties)
          {
              if(property=="area of effect")
              {
                  areaOfEffect=true;
                  break;
              }
          }
          if(areaOfEffect==true) continue;
          usedThings.Add(item);
          damage=thing.damage;
          cost=(int)(dataCtrl.removeWaiting==true?(0):(thing.timeFactor*3.0f));
          done.Add(item);
          title = "Attack "+enemy.name+" with "+thing.name+GetDurationText(cost);
          // Weapons show the weapon-only and overall damage from dataCtrl; other item types show
          // their raw damage.
          if(type=="weapon") title = title+("\n [Base damage: "+dataCtrl.GetWeaponDamage("weapon")+" ("+dataCtrl.GetWeaponDamage("all")+")]"); else title = title+("\n [Base damage: "+damage+"]");
          title = title+(((thing.willpowerCost<=0)?(string.Empty):(" ["+thing.willpowerCost+" Willpower]")));
          gCtrl.CreateActionButton(string.Empty,string.Empty,title,"attack",enemy.id,cost,0,0,0,"Fighting...",usedThings,string.Empty,triggers);
      }
  }
  
  /// <summary>
  /// currentTarget is always set to the given id, but targetedEnemy changes only when an enemy with
  /// that id still has health above zero. Otherwise targetedEnemy keeps its previous value. If
  /// several enemies match, the last one in the list wins.
  /// </summary>
  public virtual void SetTarget ( string id)
  {
      currentTarget=id;
      foreach(Enemy enemy in enemies)
      {
          if(enemy.id==currentTarget && enemy.health>0){
              targetedEnemy=enemy;
          }
      }
  }
}
