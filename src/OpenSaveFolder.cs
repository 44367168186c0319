/*
 * Opens the persistent data folder, where controls.inc is saved, through the system URL handler.
 */
using UnityEngine;

public class OpenSaveFolder : MonoBehaviour
{
    public void Open ()
    {
        Application.OpenURL(Application.persistentDataPath);
    }
}
