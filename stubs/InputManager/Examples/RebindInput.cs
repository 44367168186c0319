// Replacement for Luminosity InputManager's rebind example (not its code): an options field showing one binding of an action in a control scheme.
using TMPro;
using UnityEngine;

namespace Luminosity.IO.Examples
{
    public class RebindInput : MonoBehaviour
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

        /// <summary>Finds the binding for the scheme, action and index and shows its key, button or axis.</summary>
        public void Awake()
        {
            m_binding = InputManager.GetControlScheme(m_controlSchemeName)?.GetAction(m_actionName)?.GetBinding(m_bindingIndex);
            if (m_keyDescription != null)
            {
                m_keyDescription.text = m_binding == null ? "" : m_binding.Type == InputType.Axis ? m_binding.Axis : m_binding.Positive;
            }
        }
    }
}
