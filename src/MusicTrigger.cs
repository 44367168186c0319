/*
 * Switches to the configured track unless it is already playing, fades the music out when the name
 * is empty, and can destroy this object afterward.
 */
using UnityEngine;

public class MusicTrigger : MonoBehaviour
{
    public string music;
    public bool destroy;

    public void Trigger()
    {
        if (music != "")
        {
            FindObjectOfType<Music>().PlayIfNotPlaying(music);
        }
        else
        {
            FindObjectOfType<Music>().FadeOut();
        }

        if (destroy)
        {
            Destroy(gameObject);
        }
    }
}
