using UnityEngine;

/// <summary>
/// Shakes the camera while shake, the seconds left to shake, is above 0, then puts it back at rest.
/// </summary>
public class ScreenShake : MonoBehaviour
{
    public static float shake;

    [SerializeField] private float shakeAmount = 0.3f;
    private Vector3 restPosition;

    void Start()
    {
        restPosition = transform.localPosition;
    }

    void Update()
    {
        if (shake > 0)
        {
            transform.localPosition = restPosition + Random.insideUnitSphere * shakeAmount;
            shake -= Time.deltaTime;
        }
        else
        {
            transform.localPosition = restPosition;
        }
    }
}
