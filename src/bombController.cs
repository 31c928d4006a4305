/*
 * Spawns the explosion prefab where the bomb sits and then removes the bomb, or knocks it along a
 * glove's forward direction.
 */
using UnityEngine;

public class bombController : MonoBehaviour
{
    public GameObject explosion;
    private Rigidbody rb;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    public void Explode()
    {
        
        Instantiate(explosion, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }

    public void GloveHitBomb(GameObject _gloveGO)
    {
        // Impulse mode applies this force at once, and rb is only set in Start.
        rb.AddForce(_gloveGO.transform.forward * 400, ForceMode.Impulse);
    }
}
