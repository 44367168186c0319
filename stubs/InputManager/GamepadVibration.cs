// Replacement for Luminosity InputManager (not its code): motor and trigger strengths of a gamepad vibration.
namespace Luminosity.IO
{
    public struct GamepadVibration
    {
        public float LeftMotor;
        public float RightMotor;
        public float LeftTrigger;
        public float RightTrigger;

        public GamepadVibration(float leftMotor, float rightMotor, float leftTrigger, float rightTrigger)
        {
            LeftMotor = leftMotor;
            RightMotor = rightMotor;
            LeftTrigger = leftTrigger;
            RightTrigger = rightTrigger;
        }
    }
}
