using UnityEngine;

/// <summary>
/// On the Hangout Spot's GameManager: Night swaps the day objects for the night ones.
/// </summary>
public class SetNight : MonoBehaviour
{
    public GameObject[] day;
    public GameObject[] night;

    public void Night()
    {
        foreach (GameObject g in day)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in night)
        {
            g.SetActive(true);
        }
    }
}
