/*
 * Defines a component whose Start and Update are empty and do nothing.
 */
using UnityEngine;

public class CheckIfCanBeginMultiplayer : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
