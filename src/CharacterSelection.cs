/*
 * Drives one player's slot on the join screen. Join binds the slot to an input device and shows a
 * character, Switch cycles the character left or right through Bob, Ern and Rick with animations,
 * and Reset empties the slot. Choices go into GameManager's static per-character and per-player
 * input fields. Per-character counts live on the shared Joining object, whose begin button is
 * refreshed after each change. Every branch keys on the selected string, so it must hold one of
 * the three names for Switch to change anything.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Luminosity.IO;

public class CharacterSelection : MonoBehaviour
{
    /// <summary>
    /// True between Join and Reset.
    /// </summary>
    public bool joined;
    public PlayerID playerinputid;
    public GameObject Bob;
    public GameObject Ern;
    public GameObject Rick;
    public GameObject joinedParent;
    public Button joinedSwitchButton;
    public TextMeshProUGUI text;
    /// <summary>
    /// Slot number 1 to 3; it picks the join sound and decides which GameManager player input
    /// SetRightInput writes.
    /// </summary>
    public int playerid;
    public Joining joining;
    public string selected;
    /// <summary>
    /// Device index passed to Join, 0 to 3; 4 is the value Reset restores when the slot has no
    /// device.
    /// </summary>
    public int inputid = 4;
    public TextMeshProUGUI debugText;

    private void OnEnable()
    {

    }

    private void Update()
    {
        // Rebuilds the debug line every frame, e.g. "Player 2: Ern, InputID:1".
        debugText.text = "Player "+playerid+": "+selected+", InputID:"+ inputid;
    }

    /// <summary>
    /// Moving left goes Bob to Rick, Ern to Bob and Rick to Ern, using the reverse animation clips;
    /// moving right goes Bob to Ern, Ern to Rick and Rick to Bob. The old character's out animation
    /// plays only if that object is still active, and one count moves on Joining from the old
    /// character to the new one.
    /// </summary>
    public void Switch(bool left)
    {
        FindObjectOfType<AudioManager>().Play("JoinMenuSwitch");

        if (left)
        {
            // Any other value of selected, such as null after Reset, matches no branch, so only
            // the sound plays and the begin button is refreshed with unchanged counts.
            if (selected == "Bob")
            {
                selected = "Rick";
                // EnableCharacter activates the new character object and records this slot's
                // device as that character's input before the animation starts.
                EnableCharacter(selected);
                Rick.GetComponent<Animator>().Play("in reverse");
                if (Bob.activeSelf)
                {
                    Bob.GetComponent<Animator>().Play("out reverse");
                }
                joining.bobs--;
                joining.ricks++;
            }
            else if (selected == "Ern")
            {
                selected = "Bob";
                EnableCharacter(selected);
                Bob.GetComponent<Animator>().Play("in reverse");
                if (Ern.activeSelf)
                {
                    Ern.GetComponent<Animator>().Play("out reverse");
                }
                joining.erns--;
                joining.bobs++;
            }
            else if (selected == "Rick")
            {
                selected = "Ern";
                EnableCharacter(selected);
                Ern.GetComponent<Animator>().Play("in reverse");
                if (Rick.activeSelf)
                {
                    Rick.GetComponent<Animator>().Play("out reverse");
                }
                joining.ricks--;
                joining.erns++;
            }
        }
        else
        {
            if (selected == "Bob")
            {
                selected = "Ern";
                EnableCharacter(selected);
                Ern.GetComponent<Animator>().Play("in");
                if (Bob.activeSelf)
                {
                    Bob.GetComponent<Animator>().Play("out");
                }
                joining.bobs--;
                joining.erns++;
            }
            else if (selected == "Ern")
            {
                selected = "Rick";
                EnableCharacter(selected);
                Rick.GetComponent<Animator>().Play("in");
                if (Ern.activeSelf)
                {
                    Ern.GetComponent<Animator>().Play("out");
                }
                joining.erns--;
                joining.ricks++;
            }
            else if (selected == "Rick")
            {
                selected = "Bob";
                EnableCharacter(selected);
                Bob.GetComponent<Animator>().Play("in");
                if (Rick.activeSelf)
                {
                    Rick.GetComponent<Animator>().Play("out");
                }
                joining.ricks--;
                joining.bobs++;
            }
        }
        // Re-evaluates the shared begin button after the counters change.
        joining.UpdateBeginButton();
    }

    /// <summary>
    /// Marks the game as multiplayer, re-applies the selected character's input mapping and stores
    /// this slot's device in the GameManager field for its player number; a playerid outside 1 to 3
    /// writes no player field.
    /// </summary>
    public void SetRightInput()
    {
        GameManager.singleplayer = false;
        EnableCharacter(selected);
        if (playerid == 1)
        {
            GameManager.playerOneInput = playerinputid;
        }
        if (playerid == 2)
        {
            GameManager.playerTwoInput = playerinputid;
        }
        if (playerid == 3)
        {
            GameManager.playerThreeInput = playerinputid;
        }
    }

    /// <summary>
    /// Sets the label, activates the matching character object and saves playerinputid as that
    /// character's input, so playerinputid must already be set, as Join does before calling this.
    /// An unknown name changes only the label text. When the saved language is Russian, the label
    /// switches to the navigator's Russian menu font and a localized name.
    /// </summary>
    public void EnableCharacter(string who)
    {
        text.text = who;
        if (who == "Bob")
        {
            selected = "Bob";
            Bob.SetActive(true);
            GameManager.BobInput = playerinputid;
            if (PlayerPrefs.GetString("Language") == "Russian") 
            {
                text.font = FindObjectOfType<MenuNavigator>().russianMenuFont;
                text.text = "Боб";
            }
        }
        if (who == "Ern")
        {
            selected = "Ern";
            Ern.SetActive(true);
            GameManager.ErnInput = playerinputid;
            if (PlayerPrefs.GetString("Language") == "Russian")
            {
                text.font = FindObjectOfType<MenuNavigator>().russianMenuFont;
                text.text = "Эрн";
            }
        }
        if (who == "Rick")
        {
            selected = "Rick";
            Rick.SetActive(true);
            GameManager.RickInput = playerinputid;
            if (PlayerPrefs.GetString("Language") == "Russian")
            {
                text.font = FindObjectOfType<MenuNavigator>().russianMenuFont;
                text.text = "Рик";
            }
        }
    }

    /// <summary>
    /// Plays a slot-specific sound, maps device index 0 to 3 onto PlayerID One to Four, then marks
    /// the slot joined and shows the chosen character.
    /// </summary>
    public void Join(string who, int id)
    {
        if (playerid == 1)
        {
            FindObjectOfType<AudioManager>().Play("JoinMenuJoin1");
        }
        if (playerid == 2)
        {
            FindObjectOfType<AudioManager>().Play("JoinMenuJoin2");
        }
        if (playerid == 3)
        {
            FindObjectOfType<AudioManager>().Play("JoinMenuJoin3");
        }
        
        if (id == 0)
        {
            playerinputid = PlayerID.One;
            // Only a slot joined from device 0 gets an interactable switch button; the other
            // devices leave it disabled.
            joinedSwitchButton.interactable = true;
        }
        if (id == 1)
        {
            playerinputid = PlayerID.Two;
            joinedSwitchButton.interactable = false;
        }
        if (id == 2)
        {
            playerinputid = PlayerID.Three;
            joinedSwitchButton.interactable = false;
        }
        if (id == 3)
        {
            playerinputid = PlayerID.Four;
            joinedSwitchButton.interactable = false;
        }

        inputid = id;
        joined = true;
        EnableCharacter(who);
        joinedParent.SetActive(true);
    }

    /// <summary>
    /// Returns the slot to its unjoined state and hides all three characters; Joining's counters
    /// are not changed here, and only the begin button is refreshed.
    /// </summary>
    public void Reset()
    {
        inputid = 4;
        selected = null;
        joined = false;
        joinedParent.SetActive(false);
        Bob.SetActive(false);
        Ern.SetActive(false);
        Rick.SetActive(false);
        joining.UpdateBeginButton();
    }
}
