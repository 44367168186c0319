// Replacement for TextMesh Pro (not its code): the UI text component.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
