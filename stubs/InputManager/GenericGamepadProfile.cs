// Replacement for Luminosity InputManager (not its code): a gamepad layout asset, only referenced.
namespace Luminosity.IO
{
    public class GenericGamepadProfile : UnityEngine.Object
    {
    }
}
