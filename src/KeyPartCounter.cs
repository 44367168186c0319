/*
 * Shows a key-part tally while the key quest is in progress, meaning the PhonThrownKey event
 * exists and KasperQuestFinished does not, and hides the text object otherwise.
 */
using TMPro;
using UnityEngine;

public class KeyPartCounter : MonoBehaviour
{
    public GameObject go;

    void Start()
    {
        UpdateText();
    }

    public void UpdateText()
    {
        if (GameManager.events.Contains("PhonThrownKey") && !GameManager.events.Contains("KasperQuestFinished"))
        {
            go.SetActive(true);
            // Each of the four CollectedKey events adds one part; e.g. with keys 1 and 3 collected
            // the text reads "2/4".
            int parts = 0;
            if (GameManager.events.Contains("CollectedKey1"))
            {
                parts++;
            }
            if (GameManager.events.Contains("CollectedKey2"))
            {
                parts++;
            }
            if (GameManager.events.Contains("CollectedKey3"))
            {
                parts++;
            }
            if (GameManager.events.Contains("CollectedKey4"))
            {
                parts++;
            }
            go.GetComponent<TextMeshProUGUI>().text = parts.ToString() + "/4";
        }
        else
        {
            go.SetActive(false);
        }
    }
}
