using System.Collections.Generic;
using UnityEngine;
using Rewired;

/// <summary>
/// A fighter's movement, bounds clamping and death handling, shared by players and AI.
/// </summary>
public class BotUnit : MonoBehaviour
{
    #region variables

    /// <summary>
    /// movement speed of the bots
    /// </summary>
    public float movementSpeed = 15f;
    [HideInInspector]
    public bool isPlayer = true;

    /// <summary>
    /// player id of the corresponding bot
    /// </summary>
    public int playerId;

    /// <summary>
    /// the smallaah
    /// </summary>
    public GameObject botBoiPrefab;

    /// <summary>
    /// Used as a layer index, not a bit mask, when assigned to gameObject.layer in Kill.
    /// </summary>
    LayerMask usedGloveLayerMask = 8;

    /// <summary>
    /// reference to the level settings instance for the bounds
    /// </summary>
    LevelSettings lvlSettings;

    /// <summary>
    /// Animator reference
    /// </summary>
    Animator animator;

    /// <summary>
    /// the friction of the bot - determines smoothness of movement
    /// </summary>
    public float friction = 1;

    /// <summary>
    /// is currently alive?
    /// </summary>
    public bool alive = true;

    /// <summary>
    /// just a too be sure we only spawn baby bots... ONCE!
    /// </summary>
    public bool canSpawnBoi = true;

    /// <summary>
    /// can the bot move? (are they in a round?)
    /// </summary>
    public bool canMove = true;

    /// <summary>
    /// for setting the texture of the ring under the unit
    /// </summary>
    SpriteRenderer pPlate;

    /// <summary>
    /// Character controller attached to the player
    /// </summary>
    [HideInInspector]
    public CharacterController charController;
    [HideInInspector]
    public Vector3 dir;
    Vector3 curVel;
    #endregion

    #region Logic Methods

    void Awake()
    {
        animator = GetComponentInChildren<Animator>();
        charController = GetComponent<CharacterController>();
        pPlate = GetComponentInChildren<SpriteRenderer>();

        curVel = dir = Vector3.zero;
        lvlSettings = FindObjectOfType<LevelSettings>();
    }

    void Start()
    {
        MaterialPropertyBlock matPropBlock = new MaterialPropertyBlock();
        // A property block overrides the ring texture on this renderer without creating a new
        // material instance.
        matPropBlock.SetTexture("_MainTex", GameManager.instance.botRings[playerId - 1]);
        pPlate.SetPropertyBlock(matPropBlock);
    }

    void Update()
    {
        if (alive && canMove)
        {
            MoveBasedOnInput();
        }

        //keep the unit within the level bounds
        float boundedX = Mathf.Clamp(transform.position.x, -lvlSettings.boundsX, lvlSettings.boundsX);
        float boundedZ = Mathf.Clamp(transform.position.z, -lvlSettings.boundsZ, lvlSettings.boundsZ);
        // Only X and Z are clamped to plus or minus the bounds. Height is left untouched.
        transform.position = new Vector3(boundedX, transform.position.y, boundedZ);
    }

    //when a bot is enabled, make it alive and not have its die state, since it could've been deactivated while dying
    public void Enable()
    {
        alive = true;
        animator.SetBool("die", false);
    }

    void MoveBasedOnInput()
    {
        // Velocity moves toward dir by at most 5 × friction per second. With friction 1, going
        // from rest to a unit direction takes 0.2 s.
        curVel = Vector3.MoveTowards(curVel, dir, 5 * friction * Time.deltaTime);

        // At full velocity a unit dir moves movementSpeed units per second, 15 by default.
        charController.Move(curVel * Time.deltaTime * movementSpeed);

        //rotate based on direction the player is "heading" towards
        //anim state based on movement
        if (Mathf.Abs(dir.x) > 0 || Mathf.Abs(dir.z) > 0)
        {
            // Rotation only happens for a non-zero direction, since a zero vector gives
            // LookRotation no facing.
            transform.rotation = Quaternion.LookRotation(dir.normalized);

            animator.SetBool("walk", true);
        }
        else
        {
            animator.SetBool("walk", false);
        }
    }

    /// <summary>
    /// Set the units state to not alive, refresh some animation states, destroy the plate underneath it.
    /// Spawn another character based off of this bot&
    /// </summary>
    public void Kill()
    {
        // Repeat calls do nothing. Only the first call rumbles, spawns the baby and reports the
        // death.
        if (!alive)
        {
            return;
        }

        if (isPlayer == true)
        {
            //rumble vibration for the controller when it dies
            Rewired.Player myPlayer = ReInput.players.Players[playerId - 1];
            // A 0.15 s pulse on motor 0. playerId is 1-based into Rewired's player list.
            myPlayer.SetVibration(0, 2f, 0.15f, true);
        }


        //only for my unholy swap between the gloveCollision script and the actual enemy
        gameObject.layer = usedGloveLayerMask;
        // Only children and grandchildren are relayered. Deeper descendants keep their layer.
        foreach (Transform child in transform)
        {
            child.gameObject.layer = usedGloveLayerMask;
            foreach (Transform grandChild in child.transform)
            {
                grandChild.gameObject.layer = usedGloveLayerMask;
            }
        }

        alive = false;
        // Disabling stops Update, so the body is no longer moved or clamped after death.
        this.enabled = false;

        animator.SetBool("die", true);

        GetComponent<GloveController>().BotWasHit();
        Destroy(pPlate);

        if (GetComponent<newDash>() != null)
        {
            Destroy(GetComponent<newDash>());
        }

        if (canSpawnBoi)
        {
            // Cleared before spawning so a repeated death cannot spawn a second baby.
            canSpawnBoi = false;
            SpawnBabyBot();
        }

        cameraTarget.instance.targets.Remove(this.gameObject);
        GameManager.instance.BotDied();
    }


    /// <summary>
    /// Spawns a baby bot when the daddy bot dies
    /// It passes on the material/texture for compatibility with the colorcode logic etc
    /// </summary>
    void SpawnBabyBot()
    {
        GameObject tempBot = Instantiate(botBoiPrefab, transform.position, Quaternion.identity);
        tempBot.GetComponent<BotUnit>().playerId = playerId;
        tempBot.GetComponent<BotBoy>().daddy = GetComponent<BotUnit>();

        // Reading BotMaterials also schedules the holder's removal.
        List<Renderer> renderers = tempBot.GetComponent<BotMaterialHolder>().BotMaterials;
        foreach (Renderer rend in renderers)
        {
            // Index is playerId - 1, the same 1-based rule as the rings.
            rend.material.mainTexture = GameManager.instance.botTextures[playerId - 1];
        }
    }
    #endregion
}
