// Replacement for Luminosity InputManager (not its code): the four players.
namespace Luminosity.IO
{
    public enum PlayerID
    {
        One,
        Two,
        Three,
        Four
    }
}
