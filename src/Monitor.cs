using UnityEngine;

/// <summary>
/// The Hangout Spot monitor prop, switched by dialogue: On plays "on", Off plays "off".
/// </summary>
public class Monitor : MonoBehaviour
{
    public void On()
    {
        GetComponent<Animator>().Play("on");
    }

    public void Off()
    {
        GetComponent<Animator>().Play("off");
    }
}
