/*
 * Holds the resolution, window mode and quality index set by other code and applies them together
 * when Apply is called.
 */
using UnityEngine;

public class GraphicsApplier : MonoBehaviour
{
    [HideInInspector]
    public int qualityIndex;
    [HideInInspector]
    public FullScreenMode fm;
    [HideInInspector]
    public int width;
    [HideInInspector]
    public int height;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void Apply()
    {
        Screen.SetResolution(width, height, fm);
        QualitySettings.SetQualityLevel(qualityIndex);
    }
}
