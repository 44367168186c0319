/*
 * Picks one of five main menu backgrounds from the progress in the last used save file, whose slot
 * is read from PlayerPrefs on Awake. The file is deserialized with BinaryFormatter using
 * SaveDataBinder as its binder, and its event list picks the background by the latest chapter
 * reached. A CompletedGame event also swaps the logo sprite. With no previous slot or no file, the
 * first background is shown.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuBackgroundManager : MonoBehaviour
{
    public GameObject one;
    public GameObject two;
    public GameObject three;
    public GameObject four;
    public GameObject five;

    public Image logo;
    public Sprite escapedLogo;

    private void Awake()
    {
        UpdateMenuBackground();
    }

    private void UpdateMenuBackground()
    {
        int prev;
        // GetInt returns 0 when the key is missing, so 0 means no save slot has been used yet.
        if (PlayerPrefs.GetInt("PrevSaveFile") != 0)
        {
            prev = PlayerPrefs.GetInt("PrevSaveFile");
        }
        else
        {
            DisableAll();
            one.SetActive(true);
            return;
        }

        if (File.Exists(Application.persistentDataPath + "/savefile_" + prev.ToString() + ".inc"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            using FileStream file = File.Open(Application.persistentDataPath + "/savefile_" + prev.ToString() + ".inc", FileMode.Open);
            SaveData data = (SaveData) bf.Deserialize(file);
            // A save with a null event list leaves the backgrounds as the scene set them.
            if (data.events != null)
            {
                // The checks go from the latest chapter down, so a save holding both Chapter 3 and
                // Chapter 5 shows background five.
                if (data.events.Contains("Chapter 5"))
                {
                    DisableAll();
                    five.SetActive(true);
                }
                else if (data.events.Contains("Chapter 4"))
                {
                    DisableAll();
                    four.SetActive(true);
                }
                else if (data.events.Contains("Chapter 3"))
                {
                    DisableAll();
                    three.SetActive(true);
                }
                else if (data.events.Contains("EnteredBiosphere"))
                {
                    DisableAll();
                    two.SetActive(true);
                }
                else
                {
                    DisableAll();
                    one.SetActive(true);
                }

                // The logo check sits outside the chapter chain, so it applies at any chapter.
                if (data.events.Contains("CompletedGame"))
                {
                    logo.sprite = escapedLogo;
                }
            }
            file.Close();
        }
        else
        {
            DisableAll();
            one.SetActive(true);
        }
    }

    /// <summary>
    /// Hides all five so only the chosen one ends up active.
    /// </summary>
    private void DisableAll()
    {
        one.SetActive(false);
        two.SetActive(false);
        three.SetActive(false);
        four.SetActive(false);
        five.SetActive(false);
    }
}
