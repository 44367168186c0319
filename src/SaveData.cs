using System.Collections.Generic;

/// <summary>
/// One save file's record, written by Saving with BinaryFormatter to savefile_<n>.inc: the scene to
/// resume, the save point to stand at, and GameManager's static progress.
/// </summary>
[System.Serializable]
public class SaveData
{
    public string level;
    public string savePointID;
    public List<string> events;
    public List<string> fruits;
    public int howmanyfruits;
    public List<string> rings;
    public int howmanyrings;
    public List<int> collectedAnimals;
    public List<string> quests;
    public Dictionary<string, int> carrying;
    public List<string> dialoguesTriggered;
    public int heartsUnlocked;
    public bool nightLevel;
    public bool backathangout;
    public string lastCharacter;
}
