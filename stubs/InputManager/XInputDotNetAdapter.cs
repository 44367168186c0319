// Replacement for Luminosity InputManager (not its code): the XInput gamepad adapter; a device stand-in that records the last vibration sent to each gamepad.
using UnityEngine;

namespace Luminosity.IO
{
    public class XInputDotNetAdapter : MonoBehaviour
    {
        GamepadVibration[] vibrations = new GamepadVibration[4];

        public void SetVibration(GamepadVibration vibration, GamepadIndex gamepad)
        {
            vibrations[(int)gamepad] = vibration;
        }

        public GamepadVibration GetVibration(GamepadIndex gamepad)
        {
            return vibrations[(int)gamepad];
        }
    }
}
