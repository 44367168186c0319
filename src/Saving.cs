using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Writes and reads the save files (persistentDataPath + "/savefile_<n>.inc") and is the game's one
/// scene loader. After a Load the heroes are put at the saved save point once the scene is loaded.
/// </summary>
public class Saving : MonoBehaviour
{
    public string newGameScene;
    public string customSceneValue;

    // Kept static because this object goes with the scene that starts the load.
    static string loadedSavePointID;

    static string FilePath(int number)
    {
        return Application.persistentDataPath + "/savefile_" + number.ToString() + ".inc";
    }

    public void Save(string savePointId)
    {
        // customSceneValue, when set, is the scene the save resumes in instead of this one.
        string level = SceneManager.GetActiveScene().name;
        if (!string.IsNullOrEmpty(customSceneValue))
        {
            level = customSceneValue;
        }
        Write(level, savePointId);

        SavePoint sp = FindSavePoint(savePointId);
        if (sp != null)
        {
            foreach (GameObject c in GameManager.GetAllCharacters())
            {
                c.GetComponent<PlayerMovement>().previousSavePoint = sp.transform.position;
            }
        }
        GameObject icon = GetComponent<GameManager>().savingIcon;
        if (icon != null)
        {
            icon.GetComponent<SavingIcon>().FadeIn();
        }
    }

    /// <summary>
    /// A fresh file for GameManager.savefile: the progress is reset and the game starts in newGameScene.
    /// </summary>
    public void NewGame()
    {
        GameManager.events = new List<string>();
        GameManager.fruits = new List<string>();
        GameManager.howmanyfruits = 0;
        GameManager.rings = new List<string>();
        GameManager.howmanyrings = 0;
        GameManager.collectedAnimals = new List<int>();
        GameManager.quests = new List<string>();
        GameManager.carrying = new Dictionary<string, int>();
        GameManager.dialoguesTriggered = new List<string>();
        GameManager.heartsUnlocked = 1;
        GameManager.nightLevel = false;
        GameManager.backathangout = false;
        GameManager.lastCharacter = null;
        Write(newGameScene, "");
    }

    public void Load(int saveFileNumber)
    {
        GameManager.savefile = saveFileNumber;
        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new SaveDataBinder();
        using FileStream file = File.Open(FilePath(saveFileNumber), FileMode.Open);
        SaveData data = (SaveData)bf.Deserialize(file);
        file.Close();

        GameManager.events = data.events;
        GameManager.fruits = data.fruits;
        GameManager.howmanyfruits = data.howmanyfruits;
        GameManager.rings = data.rings;
        GameManager.howmanyrings = data.howmanyrings;
        GameManager.collectedAnimals = data.collectedAnimals;
        GameManager.quests = data.quests;
        GameManager.carrying = data.carrying;
        GameManager.dialoguesTriggered = data.dialoguesTriggered;
        GameManager.heartsUnlocked = data.heartsUnlocked;
        GameManager.nightLevel = data.nightLevel;
        GameManager.backathangout = data.backathangout;
        GameManager.lastCharacter = data.lastCharacter;

        loadedSavePointID = data.savePointID;
        SceneManager.sceneLoaded += PlaceCharacters;
        LoadScene(data.level);
    }

    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    void Write(string level, string savePointId)
    {
        SaveData data = new SaveData();
        data.level = level;
        data.savePointID = savePointId;
        data.events = GameManager.events;
        data.fruits = GameManager.fruits;
        data.howmanyfruits = GameManager.howmanyfruits;
        data.rings = GameManager.rings;
        data.howmanyrings = GameManager.howmanyrings;
        data.collectedAnimals = GameManager.collectedAnimals;
        data.quests = GameManager.quests;
        data.carrying = GameManager.carrying;
        data.dialoguesTriggered = GameManager.dialoguesTriggered;
        data.heartsUnlocked = GameManager.heartsUnlocked;
        data.nightLevel = GameManager.nightLevel;
        data.backathangout = GameManager.backathangout;
        data.lastCharacter = GameManager.lastCharacter;

        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(FilePath(GameManager.savefile));
        bf.Serialize(file, data);
        file.Close();
    }

    static SavePoint FindSavePoint(string savePointId)
    {
        foreach (SavePoint sp in FindObjectsOfType<SavePoint>())
        {
            if (sp.savePointID.ToString() == savePointId)
            {
                return sp;
            }
        }
        return null;
    }

    /// <summary>
    /// Runs once, when the loaded save's scene is in: every hero stands at the saved save point and
    /// respawns there. A save without a matching point (new game, "100") keeps the scene's places.
    /// </summary>
    static void PlaceCharacters(Scene scene, LoadSceneMode mode)
    {
        SceneManager.sceneLoaded -= PlaceCharacters;
        SavePoint sp = FindSavePoint(loadedSavePointID);
        if (sp != null)
        {
            foreach (GameObject c in GameManager.GetAllCharacters())
            {
                c.transform.position = sp.transform.position;
                c.GetComponent<PlayerMovement>().previousSavePoint = sp.transform.position;
            }
        }
    }
}
