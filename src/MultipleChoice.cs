/*
 * Shows one label at a time from a list of option strings. Awake builds one hidden child per
 * option from OptionPre, with labels translated to German when that language is active. Set shows
 * a named option, and Right and Left cycle with wraparound and slide animations. Every change
 * calls TriggerFunction, which reports the choice to OptionsMenu, either as an index for the
 * Resolution object or by SendMessage with the option string.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
public class MultipleChoice : MonoBehaviour
{
    /// <summary>
    /// Name of the OptionsMenu method that TriggerFunction calls through SendMessage with the
    /// chosen option string; the object named Resolution does not use it.
    /// </summary>
    public string function;
    public string defaultOption;
    public string id;
    public GameObject OptionPre;
    /// <summary>
    /// Option strings, parallel by index to optionsGos; the values sent to OptionsMenu are these
    /// untranslated strings.
    /// </summary>
    public List<string> options;

    private List<GameObject> optionsGos;

    /// <summary>
    /// Index of the shown option in both options and optionsGos.
    /// </summary>
    private int current;
    void Awake()
    {
        UpdateOptions();
    }

    /// <summary>
    /// Maps a fixed set of labels to German only when GameManager.language is German; any other
    /// label or language comes back unchanged.
    /// </summary>
    string Translate(string s)
    {
        if (GameManager.language == "German")
        {
            if (s == "On")
            {
                return "An";
            }
            else if (s == "Off")
            {
                return "Aus";
            }
            else if (s == "High")
            {
                return "Hoch";
            }
            else if (s == "Medium")
            {
                return "Medium";
            }
            else if (s == "Low")
            {
                return "Niedrig";
            }
            else if (s == "Fullscreen")
            {
                return "Vollbild";
            }
            else if (s == "Borderless")
            {
                return "Fenster (Ohne Rahmen)";
            }
            else if (s == "Windowed")
            {
                return "Fenster";
            }
            else if (s == "English")
            {
                return "Englisch";
            }
            else if (s == "German")
            {
                return "Deutsch";
            }
            else
            {
                return s;
            }
        }
        else
        {
            return s;
        }
    }

    /// <summary>
    /// Creates one inactive child from OptionPre per option with a translated label and replaces
    /// optionsGos with the new list; Set, Right or Left must then make one child visible.
    /// </summary>
    public void UpdateOptions()
    {
        optionsGos = new List<GameObject>();
        foreach (string s in options)
        {
            GameObject instantiated = Instantiate(OptionPre, transform);
            instantiated.GetComponent<TextMeshProUGUI>().text = Translate(s);
            optionsGos.Add(instantiated);
            instantiated.SetActive(false);
        }
    }

    /// <summary>
    /// Re-translates every label so a language change shows, then shows the option equal to which.
    /// With duplicates the last match wins, and with no match current stays as it was.
    /// TriggerFunction runs in every case; for example, options On and Off with Set("Off") give
    /// current 1 and send "Off".
    /// </summary>
    public void Set(string which)
    {
        int i = 0;
        foreach (string s in options)
        {
            optionsGos[i].GetComponent<TMP_Text>().text = Translate(options[i]);
            if (s == which)
            {
                optionsGos.ForEach(o => o.SetActive(false));
                current = i;
                optionsGos[i].SetActive(true);
                optionsGos[i].GetComponent<Animator>().Play("visible");
            }
            i++;
        }
        TriggerFunction();
    }

    public void TriggerFunction()
    {
        // The object named Resolution passes its index, which OptionsMenu.SetResolution looks up
        // in its resolutions array; every other chooser sends the option string to the method
        // named by function.
        if (gameObject.name == "Resolution")
        {
            FindObjectOfType<OptionsMenu>().SetResolution(current);
        }
        else
        {
            FindObjectOfType<OptionsMenu>().SendMessage(function, options[current]);
        }
    }

    /// <summary>
    /// Steps forward with wraparound and animates the old and new labels together. For example,
    /// with three options and current 2, current becomes 0, and lastCurrent, first -1, becomes 2. A
    /// single option does nothing.
    /// </summary>
    public void Right()
    {
        if (options.Count > 1)
        {
            current++;
            if (current >= optionsGos.Count)
            {
                current = 0;
            }
            int lastCurrent = (current - 1);
            if (lastCurrent == -1)
            {
                lastCurrent = optionsGos.Count - 1;
            }
            optionsGos[current].SetActive(true);
            optionsGos[lastCurrent].SetActive(true);
            optionsGos[current].GetComponent<Animator>().Play("leftin");
            optionsGos[lastCurrent].GetComponent<Animator>().Play("leftout");
            TriggerFunction();
        }
    }
    /// <summary>
    /// Mirror of Right: with three options and current 0, current becomes 2, and lastCurrent, first
    /// 3, wraps to 0.
    /// </summary>
    public void Left()
    {
        if (options.Count > 1)
        {
            current--;
            if (current == -1)
            {
                current = (optionsGos.Count - 1);
            }
            int lastCurrent = (current + 1);
            if (lastCurrent >= optionsGos.Count)
            {
                lastCurrent = 0;
            }
            optionsGos[current].SetActive(true);
            optionsGos[lastCurrent].SetActive(true);
            optionsGos[current].GetComponent<Animator>().Play("rightin");
            optionsGos[lastCurrent].GetComponent<Animator>().Play("rightout");
            TriggerFunction();
        }
    }
}
