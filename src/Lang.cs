using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The conversations of GameManager.language, read from Data/Lang/&lt;language&gt;.txt: "[Name]" or
/// "[Name] canMove" opens a conversation, each following "who|method|text" line is one sentence.
/// </summary>
public static class Lang
{
    public static string folder = Path.Combine(AppContext.BaseDirectory, "Data", "Lang");
    static Dictionary<string, SentConv> convs;
    static string loadedLanguage;

    /// <summary>
    /// (Re)loads the file of the current language.
    /// </summary>
    public static void Start()
    {
        convs = new Dictionary<string, SentConv>();
        loadedLanguage = GameManager.language;
        SentConv current = null;
        foreach (string line in File.ReadAllLines(Path.Combine(folder, GameManager.language + ".txt")))
        {
            if (line.Trim() == "" || line.StartsWith("#"))
            {
                continue;
            }
            if (line.StartsWith("["))
            {
                current = new SentConv();
                current.canMove = line.EndsWith(" canMove");
                convs[line.Substring(1, line.IndexOf(']') - 1)] = current;
                continue;
            }
            string[] parts = line.Split('|', 3);
            sent s = new sent();
            s.addsent(parts[1], parts[0], parts[2]);
            current.Add(s);
        }
    }

    /// <summary>
    /// An unknown name gives an empty conversation, never null.
    /// </summary>
    public static SentConv GetConv(string name)
    {
        if (convs == null || loadedLanguage != GameManager.language)
        {
            Start();
        }
        SentConv conv;
        if (convs.TryGetValue(name, out conv))
        {
            return conv;
        }
        return new SentConv();
    }
}
