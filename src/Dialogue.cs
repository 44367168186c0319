/*
 * Serializable list of sentences, each edited in a multi-line text area.
 */
using UnityEngine;

[System.Serializable]
public class Dialogue
{   
    [TextArea(3, 10)]
    public string[] sentences;
}
