// Replacement for Luminosity InputManager (not its code): a named action of a control scheme with its bindings and the state the host pressed or held.
using System.Collections.Generic;

namespace Luminosity.IO
{
    public class InputAction
    {
        public string Name;
        internal readonly List<InputBinding> bindings = new List<InputBinding>();
        internal bool down, held, up, pressOnly;

        public InputAction(string name)
        {
            Name = name;
        }

        public InputBinding GetBinding(int index)
        {
            return bindings[index];
        }

        internal bool GetButton()
        {
            return held || bindings.Exists(b => b.Held);
        }

        internal bool GetButtonDown()
        {
            return down || bindings.Exists(b => b.Down);
        }

        internal bool GetButtonUp()
        {
            return up || bindings.Exists(b => b.Up);
        }

        /// <summary>The binding value of largest size; 1 when none has a value but the host holds the action.</summary>
        internal float GetAxis()
        {
            float v = 0;
            foreach (InputBinding b in bindings)
            {
                float x = b.Value();
                if (System.Math.Abs(x) > System.Math.Abs(v))
                {
                    v = x;
                }
            }
            return v == 0 && held ? 1 : v;
        }

        internal void EndFrame()
        {
            down = false;
            up = false;
            if (pressOnly)
            {
                held = false;
                up = true;
                pressOnly = false;
            }
            foreach (InputBinding b in bindings)
            {
                b.EndFrame();
            }
        }
    }
}
