// Replacement for Luminosity InputManager (not its code): one binding of an action; keys are read from UnityEngine.Input, a gamepad's buttons and axes are fed by the host.
using System;
using UnityEngine;

namespace Luminosity.IO
{
    public class InputBinding
    {
        public InputType Type;
        /// <summary>Key name (Key) or button name (Button) that pushes the value up.</summary>
        public string Positive;
        /// <summary>Key name that pushes the value down (Key only).</summary>
        public string Negative;
        /// <summary>Gamepad axis name (Axis only).</summary>
        public string Axis;
        /// <summary>Flips the sign of the value.</summary>
        public bool Invert;

        internal float value;
        bool wasOn;

        float Host => Invert ? -value : value;

        /// <summary>The value the action reads through this binding: the host's device value plus held keys, sign flipped when inverted.</summary>
        internal float Value()
        {
            float v = value;
            if (Type == InputType.Key)
            {
                v += (Key(Positive, Input.GetKey) ? 1 : 0) - (Key(Negative, Input.GetKey) ? 1 : 0);
            }
            return Invert ? -v : v;
        }

        internal bool Held => Value() > 0.5f;
        internal bool Down => (Host > 0.5f && !wasOn) || Key(Positive, Input.GetKeyDown);
        internal bool Up => (Host <= 0.5f && wasOn) || Key(Positive, Input.GetKeyUp);

        internal void EndFrame()
        {
            wasOn = Host > 0.5f;
        }

        bool Key(string name, Func<KeyCode, bool> state)
        {
            return Type == InputType.Key && Enum.TryParse(name, out KeyCode key) && state(key);
        }

        internal static InputBinding Parse(string text)
        {
            string[] words = text.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            InputBinding b = new InputBinding { Type = (InputType)Enum.Parse(typeof(InputType), words[0], true) };
            int n = words.Length;
            if (words[n - 1] == "inverted")
            {
                b.Invert = true;
                n--;
            }
            if (b.Type == InputType.Axis)
            {
                b.Axis = words[1];
            }
            else
            {
                b.Positive = words[1];
                b.Negative = n > 2 ? words[2] : null;
            }
            return b;
        }

        public override string ToString()
        {
            string s = Type.ToString().ToLowerInvariant() + " " + (Type == InputType.Axis ? Axis : Positive);
            if (Negative != null)
            {
                s += " " + Negative;
            }
            return Invert ? s + " inverted" : s;
        }
    }
}
