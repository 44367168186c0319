using UnityEngine;

/// <summary>
/// A caged animal to rescue: a hero touching it records its id with GameManager.CollectedAnimal,
/// leaves GameManager's collect text and shine where it was, and the animal goes. Released copies
/// made by AnimalSpawner have this component disabled and no glitter.
/// </summary>
public class CollectibleAnimal : MonoBehaviour
{
    public int id;
    public GameObject glitterPrefab;

    void Start()
    {
        // An animal rescued earlier is gone when the scene loads.
        if (GameManager.collectedAnimals.Contains(id))
        {
            Destroy(gameObject);
        }
    }

    public void SpawnGlitter()
    {
        if (glitterPrefab != null)
        {
            Instantiate(glitterPrefab, transform);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (enabled && collision.gameObject.tag == "character")
        {
            GameManager gm = GameManager.GetInstance();
            GameManager.CollectedAnimal(id);
            FindObjectOfType<AudioManager>().Play("GetItem");
            Instantiate(gm.collectAnimalTextPrefab, transform.position, new Quaternion());
            Instantiate(gm.collectibleAnimalShine, transform.position, new Quaternion());
            Destroy(gameObject);
        }
    }
}
