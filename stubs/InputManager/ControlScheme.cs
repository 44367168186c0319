// Replacement for Luminosity InputManager (not its code): a named set of actions used by one player.
using System.Collections.Generic;

namespace Luminosity.IO
{
    public class ControlScheme
    {
        public string Name;
        public PlayerID Player;
        internal readonly List<InputAction> actions = new List<InputAction>();

        public ControlScheme(string name, PlayerID player)
        {
            Name = name;
            Player = player;
        }

        public InputAction GetAction(string name)
        {
            return actions.Find(a => a.Name == name);
        }
    }
}
