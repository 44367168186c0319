// Replacement for Luminosity InputManager (not its code): the generic gamepad adapter component with the profile it uses for gamepad one.
using UnityEngine;

namespace Luminosity.IO
{
    public class GenericGamepadStateAdapter : MonoBehaviour
    {
        public GenericGamepadProfile m_gamepadOne;
    }
}
