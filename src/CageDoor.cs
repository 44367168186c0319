using UnityEngine;

/// <summary>
/// A locked door (tagged "CageDoor", with a Range). Its trigger zone is off until Unlock; a hero
/// pressing Talk in the zone fades to black and Open runs: the door opens and the zone goes.
/// </summary>
public class CageDoor : MonoBehaviour
{
    public Collider2D wall;

    public void Unlock()
    {
        GetComponent<BoxCollider2D>().enabled = true;
    }

    public void Open()
    {
        GetComponent<Animator>().Play("open");
        wall.enabled = false;
        GetComponent<BoxCollider2D>().enabled = false;
    }
}
