/*
 * Runs the character-select join screen, letting keyboard-and-mouse (input id 0) and players Two
 * to Four (ids 1 to 3) each join once, guarded by the k0 and c1 to c3 flags. NewJoin gives each
 * new id the next free slot with a fixed starting character and counts it in bobs, erns or ricks.
 * After joining, Join and UI_Right presses switch one way and UI_Left the other through
 * FindAndSwitch. UpdateBeginButton sets whether Begin is usable and writes the two-player co-op
 * state into GameManager. ResetEverything clears the flags, counters and all three slots.
 */
using System.Collections.Generic;
using Luminosity.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Joining : MonoBehaviour
{
    public CharacterSelection player1;
    public CharacterSelection player2;
    public CharacterSelection player3;

    public TextMeshProUGUI twoplayerdebug;

    bool k0 = false;
    bool c1 = false;
    bool c2 = false;
    bool c3 = false;

    public Button beginButton;
    public AudioManager audioManager;

    /// <summary>
    /// Switches every selection bound to inputId; an id with no joined selection does nothing.
    /// </summary>
    void FindAndSwitch(int inputId, bool left)
    {
        //find existing character selection with inputid of and switch
        CharacterSelection[] chars = FindObjectsOfType<CharacterSelection>();
        // Every CharacterSelection in the scene is scanned on each call, so more than one match is
        // switched.
        foreach (CharacterSelection c in chars)
        {
            if (c.inputid == inputId)
            {
                c.Switch(left);
            }
        }
    }

    public void KBMJoin()
    {
        if (!k0)
        {
                // Keyboard joining only happens through this public method; Update polls no
                // keyboard join.
                k0 = true;
                NewJoin(0);
        }
    }

    void Update()
    {
        // Refreshed every frame.
        twoplayerdebug.text = "Twoplayer: " +GameManager.twoplayercoop.ToString();
        //JOIN
        if (InputManager.GetButtonDown("Join", PlayerID.Two))
        {
            if (!c1)
            {
                c1 = true;
                NewJoin(1);
            }
            else
            {
                // A second Join press from a joined controller acts like UI_Right.
                FindAndSwitch(1, false);
            }
        }
        if (InputManager.GetButtonDown("Join", PlayerID.Three))
        {
            if (!c2)
            {
                c2 = true;
                NewJoin(2);
            }
            else
            {
                FindAndSwitch(2, false);
            }
        }
        if (InputManager.GetButtonDown("Join", PlayerID.Four))
        {
            if (!c3)
            {
                c3 = true;
                NewJoin(3);
            }
            else
            {
                FindAndSwitch(3, false);
            }
        }

        //SWITCH
        if (InputManager.GetButtonDown("UI_Right", PlayerID.Two) && c1)
        {
            FindAndSwitch(1, false);
        }
        if (InputManager.GetButtonDown("UI_Right", PlayerID.Three) && c2)
        {
            FindAndSwitch(2, false);
        }
        if (InputManager.GetButtonDown("UI_Right", PlayerID.Four) && c3)
        {
            FindAndSwitch(3, false);
        }

        //SWITCH LEFT
        if (InputManager.GetButtonDown("UI_Left", PlayerID.Two) && c1)
        {
            FindAndSwitch(1, true);
        }
        if (InputManager.GetButtonDown("UI_Left", PlayerID.Three) && c2)
        {
            FindAndSwitch(2, true);
        }
        if (InputManager.GetButtonDown("UI_Left", PlayerID.Four) && c3)
        {
            FindAndSwitch(3, true);
        }
    }

    public int bobs = 0;
    public int erns = 0;
    public int ricks = 0;

    public void UpdateBeginButton()
    {
        if (player1.joined && player2.joined)
        {
            // Begin needs the first two slots joined and no character held by two or more
            // selections.
            if (bobs < 2 && erns < 2 && ricks < 2)
            {
                beginButton.interactable = true;
            }
            else
            {
                beginButton.interactable = false;
            }

            if (player3.joined)
            {
                GameManager.twoplayercoop = false;
                GameManager.tpcWhichPlayerIsBot = null;
            }
            else
            {
                GameManager.twoplayercoop = true;
                List<string> tpcchoices = new List<string>();
                tpcchoices.Add("Bob");
                tpcchoices.Add("Ern");
                tpcchoices.Add("Rick");
                // With player1 on "Bob" and player2 on "Rick", only "Ern" is left, so Ern becomes
                // the bot. If both hold the same name, one copy is removed and the first remaining
                // name is used.
                tpcchoices.Remove(player1.selected);
                tpcchoices.Remove(player2.selected);
                GameManager.tpcWhichPlayerIsBot = tpcchoices[0];
            }
        }
        else
        {
            beginButton.interactable = false;
        }
    }

    void NewJoin(int inputid)
    {
        // Slots fill in order. With all three joined, no slot changes, but the caller's flag is
        // already set and UpdateBeginButton still runs.
        if (!player1.joined)
        {
            player1.Join("Bob", inputid);
            bobs++;
        }
        else if (!player2.joined)
        {
            player2.Join("Ern", inputid);
            erns++;
        }
        else if (!player3.joined)
        {
            player3.Join("Rick", inputid);
            ricks++;
        }

        UpdateBeginButton();
    }

    public void ResetEverything()
    {
        // Only twoplayercoop is cleared here. tpcWhichPlayerIsBot keeps its last value until
        // UpdateBeginButton runs again.
        GameManager.twoplayercoop = false;
        k0 = false;
        c1 = false;
        c2 = false;
        c3 = false;
        bobs = 0;
        erns = 0;
        ricks = 0;
        player1.Reset();
        player2.Reset();
        player3.Reset();
    }
}
