// Replacement for TextMesh Pro (not its code): an input field whose text the host types into; Select comes from Selectable.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        public string text = "";
        public bool isFocused { get; private set; }

        public void ActivateInputField()
        {
            isFocused = true;
        }
    }
}
