using UnityEngine;

/// <summary>
/// Spins the object around its y axis at rotateSpeed degrees per second.
/// </summary>
public class RotateObject : MonoBehaviour
{

    [SerializeField] private float rotateSpeed = 400f;

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(0, rotateSpeed * Time.deltaTime, 0);
    }
}
