/*
 * Scrolls this UI element upward at 90 local units per second, scaled by frame time.
 */
using UnityEngine;

public class CreditsScrolling : MonoBehaviour
{
    private void Update()
    {
        RectTransform rt = GetComponent<RectTransform>();
        rt.localPosition += new Vector3(0, 90f * Time.deltaTime, 0);
    }

}
