// Replacement for Luminosity InputManager (not its code): which gamepad a device call is for.
namespace Luminosity.IO
{
    public enum GamepadIndex
    {
        GamepadOne,
        GamepadTwo,
        GamepadThree,
        GamepadFour
    }
}
