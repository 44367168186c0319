// Replacement for Luminosity InputManager (not its code): what a binding reads: keyboard keys, a gamepad button or a gamepad axis.
namespace Luminosity.IO
{
    public enum InputType
    {
        Key,
        Button,
        Axis
    }
}
