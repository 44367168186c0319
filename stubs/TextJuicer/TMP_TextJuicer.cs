// Replacement for TextJuicer (not its code): animation progress 0..1 of a text, advancing over its duration while playing.
using TMPro;
using UnityEngine;

namespace BrunoMikoski.TextJuicer
{
    public class TMP_TextJuicer : MonoBehaviour
    {
        public float duration = 1;
        public float progress { get; private set; }
        public bool isPlaying { get; private set; }
        /// <summary>The text being animated, taken from the TMP_Text when the juicer is updated after SetDirty.</summary>
        public string text { get; private set; } = "";

        bool dirty = true;

        public void SetDirty()
        {
            dirty = true;
        }

        public void UpdateIfDirty()
        {
            if (dirty)
            {
                text = GetComponent<TMP_Text>().text;
                dirty = false;
            }
        }

        public void Play()
        {
            UpdateIfDirty();
            progress = 0;
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void SetProgress(float value)
        {
            progress = Mathf.Clamp01(value);
        }

        void Update()
        {
            if (isPlaying)
            {
                SetProgress(progress + Time.deltaTime / duration);
                isPlaying = progress < 1;
            }
        }
    }
}
