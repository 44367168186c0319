using UnityEngine;

/// <summary>
/// A door or bridge: Open plays "open" and lets heroes through, Close plays "close" and blocks again.
/// </summary>
public class Door : MonoBehaviour
{
    public void Open()
    {
        GetComponent<Animator>().Play("open");
        GetComponent<Collider2D>().enabled = false;
    }

    public void Close()
    {
        GetComponent<Animator>().Play("close");
        GetComponent<Collider2D>().enabled = true;
    }
}
