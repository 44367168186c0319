// Replacement for TextMesh Pro (not its code): a font asset, only referenced and assigned.
namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.Object
    {
    }
}
