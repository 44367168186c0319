/*
 * Shows one save slot in the menu and loads or starts it. On each enable it looks for
 * savefile_<number>.inc under the persistent data path. If the file is there, it deserializes a
 * SaveData with a BinaryFormatter that uses SaveDataBinder as its binder, and fills in the fruit
 * count, the animal count and a chapter title in the current language; otherwise it shows the
 * empty state. Load fades to black, and at full cover ReallyLoad either loads the slot or creates
 * a new game for it first. In singleplayer, Update lets whichever of four controllers presses Join
 * become the active player.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Luminosity.IO;

public class SaveFile : MonoBehaviour, IPointerEnterHandler
{
    public int number;
    public Saving saving;
    public GameObject filenum, empty;
    public TextMeshProUGUI fruitText, animalText, chapterText;
    public Image fruitImage, animalImage;
    public GameObject deleteCross;

    private void OnEnable()
    {
        CheckIfExists();
    }

    /// <summary>
    /// Runs on every OnEnable, so the slot shows any save written or deleted since it was last
    /// displayed.
    /// </summary>
    private void CheckIfExists()
    {
        if(System.IO.File.Exists(Application.persistentDataPath + "/savefile_" + number.ToString() + ".inc"))
        {
            empty.SetActive(false);
            deleteCross.SetActive(true);
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            using FileStream file = File.Open(Application.persistentDataPath + "/savefile_" + number.ToString() + ".inc", FileMode.Open);
            SaveData data = (SaveData)bf.Deserialize(file);
            fruitText.text = data.howmanyfruits.ToString();
            //Chapter
            if(data.level == "Bob's Home" || data.level == "Ern's Home" || data.level == "Rick's Home")
            {
                if(GameManager.language == "Russian")
                {
                    chapterText.text = "Пролог";
                    chapterText.font = FindObjectOfType<MenuNavigator>().russianMenuFont;
                }
                else if(GameManager.language == "German")
                {
                    chapterText.text = "Prolog";
                }
                else
                {
                    chapterText.text = "Prologue";
                }
            }
            if(data.events != null)
            {
                if(data.events.Contains("EnteredBiosphere"))
                {
                    if(GameManager.language == "Russian")
                    {
                        chapterText.text = "Вторая Глава";
                        chapterText.font = FindObjectOfType<MenuNavigator>().russianMenuFont;
                    }
                    else if(GameManager.language == "German")
                    {
                        chapterText.text = "Kapitel Zwei";
                    }
                    else
                    {
                        chapterText.text = "Chapter Two";
                    }
                }
                if(data.events.Contains("Chapter 3"))
                {
                    if(GameManager.language == "Russian")
                    {
                        chapterText.text = "Третья Глава";
                        chapterText.font = FindObjectOfType<MenuNavigator>().russianMenuFont;
                    }
                    else if(GameManager.language == "German")
                    {
                        chapterText.text = "Kapitel drei";
                    }
                    else
                    {
                        chapterText.text = "Chapter Three";
                    }
                }
                if(data.events.Contains("Chapter 4"))
                {
                    if(GameManager.language == "Russian")
                    {
                        chapterText.text = "Четвёртая Глава";
                        chapterText.font = FindObjectOfType<MenuNavigator>().russianMenuFont;
                    }
                    else if(GameManager.language == "German")
                    {
                        chapterText.text = "Kapitel Vier";
                    }
                    else
                    {
                        chapterText.text = "Chapter Four";
                    }
                    // The animal count is only shown from chapter 4; earlier saves hide both the
                    // count and its icon.
                    animalText.text = data.collectedAnimals.Count.ToString();
                }
                else
                {
                    animalText.enabled = false;
                    animalImage.enabled = false;
                }
                if(data.events.Contains("Chapter 5"))
                {
                    if(GameManager.language == "Russian")
                    {
                        chapterText.text = "Пятая Глава";
                        chapterText.font = FindObjectOfType<MenuNavigator>().russianMenuFont;
                    }
                    else if(GameManager.language == "German")
                    {
                        chapterText.text = "Kapitel fünf";
                    }
                    else
                    {
                        chapterText.text = "Chapter Five";
                    }
                }
                // If no rule above set a title, the text keeps its previous value; only a previous
                // Chapter One is translated, and English leaves it as it is.
                if(chapterText.text == "Chapter One")
                {
                    if(GameManager.language == "Russian")
                    {
                        chapterText.text = "Первая Глава";
                        chapterText.font = FindObjectOfType<MenuNavigator>().russianMenuFont;
                    }
                    else if(GameManager.language == "German")
                    {
                        chapterText.text = "Kapitel eins";
                    }
                }
            }
            file.Close();
        }
        else
        {
            // An empty slot hides its stats and delete cross, and clears the right field of its
            // MenuNavigation.
            filenum.SetActive(false);
            fruitText.enabled = false;
            animalText.enabled = false;
            fruitImage.enabled = false;
            animalImage.enabled = false;
            empty.SetActive(true);
            deleteCross.SetActive(false);
            GetComponent<MenuNavigation>().right = null;
        }
    }

    void Update()
    {
        if(GameManager.singleplayer)
        {
            if(GameManager.playernumber != 0)
            {
                // Join on controllers One to Four sets playernumber to 0 to 3; each inequality
                // check skips the controller that is already active.
                if(InputManager.GetButtonDown("Join", PlayerID.One))
                {
                    GameManager.playernumber = 0;
                }
            }
            if(GameManager.playernumber != 1)
            {
                if(InputManager.GetButtonDown("Join", PlayerID.Two))
                {
                    GameManager.playernumber = 1;
                }
            }
            if(GameManager.playernumber != 2)
            {
                if(InputManager.GetButtonDown("Join", PlayerID.Three))
                {
                    GameManager.playernumber = 2;
                }
            }
            if(GameManager.playernumber != 3)
            {
                if(InputManager.GetButtonDown("Join", PlayerID.Four))
                {
                    GameManager.playernumber = 3;
                }
            }
        }
    }

    public void Load()
    {
        // The load itself waits for ReallyLoad, which FadeToBlack calls once the screen is fully
        // covered, while the music fades out.
        FindObjectOfType<FadeToBlack>().StartFade(ReallyLoad);
        FindObjectOfType<Music>().FadeOut();
        FindObjectOfType<AudioManager>().Play("UISaveFilePress");
    }

    private void ReallyLoad()
    {
        //Remember last save file
        PlayerPrefs.SetInt("PrevSaveFile", number);

        // The slot number is first stored in PlayerPrefs as PrevSaveFile, so it is kept on both
        // paths.
        if(System.IO.File.Exists(Application.persistentDataPath + "/savefile_" + number.ToString() + ".inc"))
        {
            //Start
            saving.Load(number);
        }
        else
        {
            // A missing file means a new game: the slot number is set on GameManager before
            // NewGame, and the fresh state is then loaded through the same Load path.
            GameManager.savefile = number;
            saving.NewGame();
            saving.Load(number);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        FindObjectOfType<AudioManager>().Play("UISaveFileHover");
    }
}
