// Replacement for TextMesh Pro (not its code): a text component that keeps its string, colour, font and visible-character count.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        public TMP_FontAsset font;
        public int maxVisibleCharacters = 99999;
    }
}
