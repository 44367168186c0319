/*
 * Points the delete window's DeleteBox at the slot number of the SaveFile this icon sits under.
 */
using UnityEngine;

public class IconDeleteSaveFile : MonoBehaviour
{
    public GameObject deleteWindow;

    public void OpenDeleteWindow()
    {
        deleteWindow.transform.Find("DeleteBox").GetComponent<DeletingSaveFile>().UpdateNumber(GetComponentInParent<SaveFile>().number);
    }
}
