/*
 * A save point either stores its own position as the previous save point of the three players Bob,
 * Ern and Rick, or writes a save file through the GameManager's Saving component, passing
 * savePointID as a string.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SavePoint : MonoBehaviour
{
    public int savePointID;
    public bool onlySetPreviousSavePoint; // DOES NOT SAVE A SAVE FILE
    public GameObject waitUpToDestroy;

    public void Save()
    {
        if(onlySetPreviousSavePoint)
        {
            //Save it to the players
            GameObject.Find("Bob").GetComponent<PlayerMovement>().previousSavePoint = transform.position;
            GameObject.Find("Ern").GetComponent<PlayerMovement>().previousSavePoint = transform.position;
            GameObject.Find("Rick").GetComponent<PlayerMovement>().previousSavePoint = transform.position;
        }
        else
        {
            GameObject.Find("GameManager").GetComponent<Saving>().Save(savePointID.ToString());
        }
    }
}
