/*
 * Types out the attached text one character at a time after a 1.5 second delay. Each character
 * plays a sound, and there is an extra one second pause after the character at index stopAt. Once
 * every character is shown, the first input fades to black and loads the configured scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Luminosity.IO;

public class WriteOutText : MonoBehaviour
{
    TextMeshProUGUI text;
    public int stopAt;
    public int stopAtGerman;
    public string scene;
    bool done;
    bool alreadyClicked;

    // Start is called before the first frame update
    void Start()
    {
        // A German stop index of zero counts as unset, so the default stopAt is kept.
        if (GameManager.language == "German" && stopAtGerman != 0)
        {
            stopAt = stopAtGerman;
        }

        text = GetComponent<TextMeshProUGUI>();
        text.maxVisibleCharacters = 0;
        StartCoroutine(Starty());
    }

    IEnumerator Starty()
    {
        yield return new WaitForSeconds(1.5f);
        StartCoroutine(Write());
    }

    // Update is called once per frame
    void Update()
    {
        if (InputManager.AnyInput() == true && done == true && alreadyClicked == false)
        {
            FindObjectOfType<FadeToBlack>().StartFade(new FadeToBlack.TestDelegate(StartGame));
            alreadyClicked = true;
        }
    }

    public void StartGame()
    {
        FindObjectOfType<Saving>().LoadScene(scene);
    }

    public IEnumerator Write()
    {
        for (int i = 0; i < text.text.Length; i++)
        {
            text.maxVisibleCharacters = text.maxVisibleCharacters + 1;
            FindObjectOfType<AudioManager>().Play("TypeOutSound");
            yield return new WaitForSeconds(0.05f);

            // Example: a stopAt of 4 pauses after the fifth character appears, because i starts at
            // zero.
            if (i == stopAt)
            {
                yield return new WaitForSeconds(1);
            }
        }

        done = true;
    }
}
