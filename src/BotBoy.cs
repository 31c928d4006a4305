/*
 * Drives the small bot spawned when a bot dies. Start tints its ring sprite with the owner's
 * texture from GameManager.botRings, and Walk and Bomb play sounds with a random pitch. Bomb also
 * drops a bomb prefab two units ahead.
 */
using UnityEngine;

public class BotBoy : MonoBehaviour
{
    BotUnit unit;
    [HideInInspector] public BotUnit daddy;
    Animator anim;


    AudioSource aud;
    [SerializeField] AudioClip sndWalk, sndPickup, sndDrop;

    float bombTime = 1;
    [SerializeField] GameObject WalkSmoke;
    [SerializeField] GameObject bomb;

    float bombDelay;

    SpriteRenderer pPlate;

    void Start()
    {
        aud = GetComponent<AudioSource>();
        anim = GetComponent<Animator>();
        unit = GetComponent<BotUnit>();

        pPlate = GetComponentInChildren<SpriteRenderer>();
        MaterialPropertyBlock matPropBlock = new MaterialPropertyBlock();
        // playerId is 1-based and is copied from the parent by BotUnit.SpawnBabyBot before this
        // Start runs, so id 1 reads botRings[0].
        matPropBlock.SetTexture("_MainTex", GameManager.instance.botRings[unit.playerId - 1]);
        pPlate.SetPropertyBlock(matPropBlock);
    }

    void Walk()
    {
        AudioPlay(sndWalk);       
    }

    void AudioPlay(AudioClip clip)
    {
        aud.PlayOneShot(clip);
        aud.pitch = Random.Range(0.8f, 1.2f);
    }


    void Bomb()
    {
        AudioPlay(sndDrop);

        Instantiate(bomb, transform.position + (transform.forward * 2), Quaternion.identity, LevelSettings.instance.spawnedPartsParent.transform);
        bombTime = bombDelay;
    }
}
