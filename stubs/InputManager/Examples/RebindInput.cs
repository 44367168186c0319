// Replacement for Luminosity InputManager's rebind example (not its code): an options field showing one binding of an action in a control scheme;
// a click starts listening, and the next key or gamepad button pressed becomes that binding.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Luminosity.IO.Examples
{
    public class RebindInput : MonoBehaviour, IPointerDownHandler
    {
        public enum RebindType
        {
            Keyboard,
            GamepadButton,
            GamepadAxis
        }

        public TMP_Text m_keyDescription;
        public string m_controlSchemeName;
        public string m_actionName;
        public int m_bindingIndex;
        public RebindType m_rebindType;

        InputBinding m_binding;
        bool m_listening;

        /// <summary>Finds the binding for the scheme, action and index and shows its key, button or axis.</summary>
        public void Awake()
        {
            m_binding = InputManager.GetControlScheme(m_controlSchemeName)?.GetAction(m_actionName)?.GetBinding(m_bindingIndex);
            if (m_keyDescription != null)
            {
                m_keyDescription.text = m_binding == null ? "" : m_binding.Type == InputType.Axis ? m_binding.Axis : m_binding.Positive;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            m_listening = m_binding != null;
        }

        /// <summary>While listening: a key (Keyboard) or a button of the scheme's gamepad (GamepadButton) that goes down is the new binding.</summary>
        void Update()
        {
            if (!m_listening)
            {
                return;
            }
            string pressed = m_rebindType == RebindType.Keyboard
                ? Enum.GetValues(typeof(KeyCode)).Cast<KeyCode>().Where(Input.GetKeyDown).Select(k => k.ToString()).FirstOrDefault()
                : InputManager.GetControlScheme(m_controlSchemeName).actions.SelectMany(a => a.bindings).FirstOrDefault(b => b.Type == InputType.Button && b.Down)?.Positive;
            if (pressed != null)
            {
                m_listening = false;
                m_binding.Type = m_rebindType == RebindType.Keyboard ? InputType.Key : InputType.Button;
                m_binding.Positive = pressed;
                Awake();
            }
        }
    }
}
