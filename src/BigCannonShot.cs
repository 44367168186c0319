/*
 * Flies toward the position GameManager.GetErn() had at Start. After 2.5 seconds it spawns an
 * explosion and a cluster object, fades out, and removes itself.
 */
using UnityEngine;
using DG.Tweening;

public class BigCannonShot : MonoBehaviour
{
    public GameObject explosion;
    public GameObject cluster;
    // how long until it hits the ground (auto--explode)
    float timer = 2.5f;
    public Vector2 targetPos;

    private void Start()
    {
        targetPos = GameManager.GetErn().transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // MoveTowards at 15 units per second stops exactly at the target, so the shot rests there
        // until the timer runs out.
        transform.position = Vector2.MoveTowards(transform.position, targetPos, Time.deltaTime * 15);

        timer -= Time.deltaTime;

        if(timer <= 0)
        {
            // destroy and explode
            GetComponent<SpriteRenderer>().DOFade(0, 0.3f);
            GameObject tempExplosion = Instantiate(explosion, transform.position, new Quaternion());
            GameObject tempCluster = Instantiate(cluster, transform.position, new Quaternion());
            tempExplosion.SetActive(true);
            Destroy(tempExplosion, 1f);
            Destroy(tempCluster, 10f);
            Destroy(gameObject, 1f);
            GetComponent<Rigidbody2D>().velocity = new Vector2();
            // Removing this component stops Update, so the explosion runs only once while the
            // sprite fades during the object's last second.
            Destroy(GetComponent<BigCannonShot>());
        }
    }
}
