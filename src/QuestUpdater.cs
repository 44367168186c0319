/*
 * Rebuilds its text from GameManager.quests, each passed through GameManager.TranslateQuest, one
 * per line with no trailing newline; an empty list leaves the text empty.
 */
using TMPro;
using UnityEngine;

public class QuestUpdater : MonoBehaviour
{
    TextMeshProUGUI text;
    private void Awake()
    {
        text = GetComponent<TextMeshProUGUI>();
    }
    public void UpdateQuests()
    {
        text.text = "";
        bool first = true;
        foreach(string s in GameManager.quests)
        {
            if (first)
            {
                text.text = text.text + GameManager.TranslateQuest(s);
            }
            else
            {
                text.text = text.text + "\n" + GameManager.TranslateQuest(s);
            }
            first = false;
        }
    }
}
