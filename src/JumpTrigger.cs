using System.Collections.Generic;
using UnityEngine;

public class JumpTrigger : MonoBehaviour
{
    public float holdSeconds;
    public List<GameObject> touchedArray;

    public bool bob = false;
    public bool ern = false;
    public bool rick = false;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Destroyed only once all three heroes have reached it; the flags are never cleared here.
        if (bob && ern && rick)
        {
            Destroy(gameObject);
        }
    }
}
