using UnityEngine;

/// <summary>
/// Shakes the camera it sits on for a moment and puts it back. Each frame the offset of the last
/// frame is taken off in Update and a new one is added in LateUpdate (after CameraFollow has moved
/// the camera), so following goes on unshaken and a new shake never drifts the camera.
/// </summary>
public class CameraShake : MonoBehaviour
{
    Vector3 offset;
    float timeLeft;
    float magnitude;

    public void ShakeDefault()
    {
        Shake(0.2f, 0.3f);
    }

    public void ShakeLight()
    {
        Shake(0.15f, 0.1f);
    }

    public void Shake(float duration, float magnitude)
    {
        timeLeft = duration;
        this.magnitude = magnitude;
    }

    void Update()
    {
        transform.position -= offset;
        offset = Vector3.zero;
    }

    void LateUpdate()
    {
        if (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            offset = new Vector3(Random.Range(-1f, 1f) * magnitude, Random.Range(-1f, 1f) * magnitude, 0);
            transform.position += offset;
        }
    }
}
