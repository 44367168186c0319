/*
 * Drops the animals listed in GameManager.collectedAnimals at this object's position, one every
 * 0.4 seconds. It runs on Start when triggerAtStart is set, or whenever StartSpawning is called.
 * Each copy of animalPrefab takes the sprite at that index in the manager's animalSprites and is
 * turned from a pickup into a falling, spinning physics body.
 */
using UnityEngine;
using System.Collections;

public class AnimalSpawner : MonoBehaviour {
    public GameObject animalPrefab;
    public bool triggerAtStart;

    void Start() {
        if (triggerAtStart) {
            StartSpawning();
        }
    }
    public void StartSpawning() {
        StartCoroutine(StartSpawningCo());
    }
    IEnumerator StartSpawningCo() {
        if (GameManager.collectedAnimals.Count > 0) {
            foreach (int t in GameManager.collectedAnimals) {
                // Each stored int is an index into animalSprites, so it must lie within that
                // array's bounds.
                Sprite animalSprite = GameManager.GetInstance().animalSprites[t];
                GameObject myAnimal = Instantiate(animalPrefab, this.transform.position, new Quaternion());
                myAnimal.name = "CollectibleAnimal";
                myAnimal.GetComponent<CollectibleAnimal>().glitterPrefab = null;
                myAnimal.GetComponent<CollectibleAnimal>().enabled = false;
                myAnimal.GetComponent<SpriteRenderer>().sprite = animalSprite;
                myAnimal.GetComponent<CircleCollider2D>().isTrigger = false;
                myAnimal.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
                myAnimal.GetComponent<Rigidbody2D>().angularVelocity = 20;
                myAnimal.GetComponent<Rigidbody2D>().gravityScale = 5;
                yield return new WaitForSeconds(0.4f);
            }
        }
    }
}
