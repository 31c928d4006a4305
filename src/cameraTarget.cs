using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carries the camera rig to the middle of its living targets while it follows them.
/// </summary>
public class cameraTarget : MonoBehaviour
{
    public static cameraTarget instance;

    public bool follow;
    public List<GameObject> targets = new List<GameObject>();

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (!follow)
        {
            return;
        }

        Vector3 sum = Vector3.zero;
        int count = 0;
        foreach (GameObject target in targets)
        {
            if (target != null)
            {
                sum += target.transform.position;
                count += 1;
            }
        }

        if (count > 0)
        {
            transform.position = sum / count;
        }
    }
}
