using UnityEngine;

//This class refers to the display of random lines and idle conversations. RandomLines are grouped in a list that is attached to NPCs, and selected according to their circumstances and IDs.
[System.Serializable]
public class RandomLine {

    [TextArea(1,4)]
    public string content;

    [Space(15)]
    public string uniqueID;

    [Space(15)]
    public Circumstance circumstance;

    public virtual bool CheckCircumstance(DataController dataCtrl, Database database){
        return circumstance.Check(dataCtrl, database);
    }

    /// <summary>
    /// Lines without a uniqueID can repeat. A line with a uniqueID fails once that ID is in
    /// UniqueLines.
    /// </summary>
    public virtual bool CheckUniqueID(DataController dataCtrl){
        return !( uniqueID != string.Empty && dataCtrl.Contains( dataCtrl.UniqueLines, uniqueID ) );
    }
	
}
