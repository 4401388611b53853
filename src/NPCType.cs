/*
 * Gives an NPC type id its own list of RandomLine entries.
 */
using System.Collections.Generic;

//--------CLASSES--------//

[System.Serializable]
public class NPCType {

    public string id;

    public List<RandomLine> randomLines;

}
