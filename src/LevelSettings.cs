using UnityEngine;

/// <summary>
/// The level's own settings: where spawned parts go, how often they are swept and the bounds.
/// </summary>
public class LevelSettings : MonoBehaviour
{
    public static LevelSettings instance;

    public GameObject spawnedPartsParent;
    public int roundsTilSweap;
    public float boundsX;
    public float boundsZ;

    void Awake()
    {
        instance = this;
    }
}
