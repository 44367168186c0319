// Replacement for Luminosity InputManager (not its code): per-player actions read from the game's controls file (Data/DefaultControls.inc); Load/Save read and write that format; the host presses, holds or moves actions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Luminosity.IO
{
    public static class InputManager
    {
        static List<ControlScheme> schemes;

        static List<ControlScheme> Schemes => schemes ?? (schemes = Read(Path.Combine(AppContext.BaseDirectory, "Data", "DefaultControls.inc")));

        public static bool GetButton(string name, PlayerID player = PlayerID.One)
        {
            return GetAction(player, name)?.GetButton() ?? false;
        }

        public static bool GetButtonDown(string name, PlayerID player = PlayerID.One)
        {
            return GetAction(player, name)?.GetButtonDown() ?? false;
        }

        public static bool GetButtonUp(string name, PlayerID player = PlayerID.One)
        {
            return GetAction(player, name)?.GetButtonUp() ?? false;
        }

        public static float GetAxis(string name, PlayerID player = PlayerID.One)
        {
            return GetAction(player, name)?.GetAxis() ?? 0;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Input.GetKeyDown(key);
        }

        /// <summary>True while any action of any player is pressed or has an axis value.</summary>
        public static bool AnyInput()
        {
            return Schemes.Exists(s => s.actions.Exists(a => a.GetButton() || a.GetAxis() != 0));
        }

        public static InputAction GetAction(PlayerID player, string name)
        {
            return Schemes.Find(s => s.Player == player)?.GetAction(name);
        }

        internal static ControlScheme GetControlScheme(string name)
        {
            return Schemes.Find(s => s.Name == name);
        }

        public static void Load(string path)
        {
            schemes = Read(path);
        }

        public static void Save(string path)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("# Controls: [scheme player], then one line per action: name = binding, binding ...");
            sb.AppendLine("# binding: key <positive> [negative] | button <name> | axis <name>, followed by 'inverted' when inverted");
            foreach (ControlScheme s in Schemes)
            {
                sb.AppendLine("[" + s.Name + " " + s.Player + "]");
                foreach (InputAction a in s.actions)
                {
                    sb.AppendLine(a.Name + " = " + string.Join(", ", a.bindings));
                }
            }
            File.WriteAllText(path, sb.ToString());
        }

        static List<ControlScheme> Read(string path)
        {
            List<ControlScheme> read = new List<ControlScheme>();
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                if (line.StartsWith("["))
                {
                    string[] head = line.Trim('[', ']').Split(' ');
                    read.Add(new ControlScheme(head[0], (PlayerID)Enum.Parse(typeof(PlayerID), head[1])));
                    continue;
                }
                int eq = line.IndexOf('=');
                InputAction action = new InputAction(line.Substring(0, eq).Trim());
                foreach (string b in line.Substring(eq + 1).Split(','))
                {
                    action.bindings.Add(InputBinding.Parse(b));
                }
                read[read.Count - 1].actions.Add(action);
            }
            return read;
        }

        /// <summary>Host: the action goes down this frame and comes up the next.</summary>
        internal static void Press(string name, PlayerID player)
        {
            InputAction a = GetAction(player, name);
            a.down = true;
            a.held = true;
            a.up = false;
            a.pressOnly = true;
        }

        /// <summary>Host: holds the action down (down on the first frame) or releases it (up on the next frame).</summary>
        internal static void Hold(string name, PlayerID player, bool held)
        {
            InputAction a = GetAction(player, name);
            if (held)
            {
                a.down = !a.held;
                a.held = true;
            }
            else if (a.held)
            {
                a.down = false;
                a.held = false;
                a.up = true;
            }
            a.pressOnly = false;
        }

        /// <summary>Host: the device value coming in through one binding of the action (kept until changed); GetAxis flips it when that binding is inverted.</summary>
        internal static void SetAxis(string name, PlayerID player, float value, int binding = 0)
        {
            GetAction(player, name).GetBinding(binding).value = value;
        }

        /// <summary>Engine: end of frame; down and up last one frame, a press comes up.</summary>
        internal static void EndFrame()
        {
            if (schemes == null)
            {
                return;
            }
            foreach (ControlScheme s in schemes)
            {
                foreach (InputAction a in s.actions)
                {
                    a.EndFrame();
                }
            }
        }

        internal static void ResetState()
        {
            schemes = null;
        }
    }
}
