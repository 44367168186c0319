using UnityEngine;

/// <summary>
/// Mike's gun while Bob controls him: Shoot fires a "MikeBullet" the way Mike faces.
/// </summary>
public class MikeShooting : MonoBehaviour
{
    public GameObject bullet;
    public float bulletSpeed = 20f;

    public void Shoot()
    {
        GetComponent<Animator>().Play("shoot");
        GameObject b = Instantiate(bullet, transform.position, new Quaternion());
        b.GetComponent<Rigidbody2D>().velocity = new Vector2(Mathf.Sign(transform.localScale.x) * bulletSpeed, 0);
        Destroy(b, 3f);
    }
}
