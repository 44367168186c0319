using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Scream : MonoBehaviour
{
    public GameObject screamBoxPrefab;
    public string sound;
    public bool offByDefault;

    public string[] screams;
    public string[] german;

    // Start is called before the first frame update
    void Start()
    {
        if (offByDefault == false)
        {
            StartCoroutine("Spawn");
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void StopCo()
    {
        StopCoroutine("Spawn");
    }

    public void StartCo()
    {
        StartCoroutine("Spawn");
    }

    /// <summary>
    /// Runs forever: after the last box it restarts itself by name, and the language is picked
    /// again on each pass.
    /// </summary>
    public IEnumerator Spawn()
    {
        string[] usedScreams;

        if (GameManager.language == "German")
        {
            usedScreams = german;
        }
        else
        {
            usedScreams = screams;
        }

        foreach (string scream in usedScreams)
        {
            GameObject screamBoxClone = Instantiate(screamBoxPrefab, transform);
            screamBoxClone.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = scream;
            // Boxes live 8 s and appear every 1.5 s, so up to six overlap on screen.
            Destroy(screamBoxClone, 8);

            if (sound != null)
            {
                FindObjectOfType<AudioManager>().Play(sound);
            }

            yield return new WaitForSeconds(1.5f);
        }

        // Every pass is started by name, so StopCo's by-name stop ends it. The frame's wait keeps
        // an empty list from restarting it within the same call.
        yield return null;
        StartCoroutine("Spawn");
    }
}
