/*
 * Gives each bot one glove at a time and moves it through the states HasGlove, IsFlying and
 * NoGlove. A glove is spawned in the weapon slot, tinted by playerId; when shootInput is set it is
 * detached and flown forward each frame, steered by stick input or towards an AI direction in
 * rotationInput, clamped to the level bounds at a fixed height. A timeout or a hit reported
 * through GloveHitSomething drops the glove as a physics object and, if the bot lives, spawns a
 * new one. PlayerMovement writes rotationInput and shootInput.
 */
using Rewired;
using UnityEngine;

public class GloveController : MonoBehaviour
{
    [Header("Glove Settings")]
    [SerializeField] public Transform glove_weaponSlot;
    [SerializeField] private GameObject glove_Prefab;
    [SerializeField] private GameObject botBodyGO;
    [SerializeField] private float glove_MoveSpeed = 20f;
    [SerializeField] private float glove_RotateSpeed = 4f;
    [SerializeField] private float glove_FlyDuration = 1.5f;
    public GameObject glove_ActiveGO;

    [Header("Debug Glove State")]
    [SerializeField] private EnumHandler.GloveState gloveState;

    [SerializeField] private ParticleSystem[] glove_Particles;
    private AudioSource[] glove_SoundEffects;
    private RotateObject rotateGloveScript;

    private GameObject spawnedPartsParent;

    private BotUnit botUnitScript;

    private float glove_FixedHeight;
    private float glove_FlyDuration_Timer;
    private Animator animator;
    public Vector3 rotationInput;
    public bool shootInput;
    private MeshCollider gloveCollider;
    private LevelSettings lvlSettings;
    /// <summary>
    /// Its value is used directly as a layer number for a spent glove's root object.
    /// </summary>
    private LayerMask usedGloveLayerMask = 8;

    private void Awake()
    {
        lvlSettings = FindObjectOfType<LevelSettings>();
        // A LevelSettings must exist in the scene; its spawnedPartsParent receives launched
        // gloves.
        spawnedPartsParent = lvlSettings.spawnedPartsParent;
        animator = GetComponentInChildren<Animator>();
        gloveState = EnumHandler.GloveState.NoGlove;
        gloveState = EnumHandler.GloveState.HasGlove;
        botUnitScript = GetComponent<BotUnit>();
    }



    void Start()
    {
        InstansiateGlove();
    }

    // Update is called once per frame
    void Update()
    {
        if (botUnitScript && botUnitScript.alive)
        {
            CheckGloveState();
        }
    }

    private void RandomizePitchAndPlay(AudioSource _sound)
    {
        _sound.pitch = Random.Range(.6f, 1.5f);
        _sound.Play();
    }

    private void InstansiateGlove()
    {
        if (glove_weaponSlot != null)
        {
            // Parented to the slot so the held glove follows the bot.
            glove_ActiveGO = Instantiate(glove_Prefab, glove_weaponSlot.position, glove_weaponSlot.rotation, glove_weaponSlot);
        }

        // playerId 1 to 4 maps to texture and colour index 0 to 3.
        glove_ActiveGO.GetComponentInChildren<Renderer>().material.mainTexture = GameManager.instance.gloveTextures[botUnitScript.playerId - 1];
        // Particles and sounds are looked up by index: element 0 plays on launch and stops on
        // drop, element 1 plays on drop.
        glove_Particles = GetComponentsInChildren<ParticleSystem>();
        glove_SoundEffects = botBodyGO.GetComponentsInChildren<AudioSource>();

        rotateGloveScript = GetComponentInChildren<RotateObject>();
        gloveCollider = GetComponentInChildren<MeshCollider>();

        // The spawn height becomes the plane the glove flies on.
        glove_FixedHeight = glove_ActiveGO.transform.position.y;
        glove_FlyDuration_Timer = glove_FlyDuration;

        rotateGloveScript.enabled = true;
        for (int i = 0; i < glove_Particles.Length; i++)
        {
            glove_Particles[i].startColor = GameManager.instance.gloveTrailAndExplosionColors[botUnitScript.playerId - 1];
        }

        gloveState = EnumHandler.GloveState.HasGlove;
    }

    private void CheckGloveState()
    {
        if (!botUnitScript.alive)
        {
            SpitOutGlove();
            return;
        }

        // Steering runs before the launch check, so a glove launched this frame starts moving next
        // frame.
        if (gloveState == EnumHandler.GloveState.IsFlying)
        {
            if (botUnitScript.isPlayer)
            {
                SteerGlove();
            }
            else
            {
                SteerGloveAI();
            }
        }

        else if (gloveState == EnumHandler.GloveState.HasGlove && shootInput)
        {
            if (botUnitScript.isPlayer)
            {
                // Short rumble on launch for human players only.
                ReInput.players.Players[botUnitScript.playerId - 1].SetVibration(0, 1f, .3f);
            }

            RandomizePitchAndPlay(glove_SoundEffects[0]);
            glove_Particles[0].Play();
            animator.SetBool("walk", false);
            glove_FlyDuration_Timer = glove_FlyDuration;
            // Detaching the glove stops it following the bot.
            glove_ActiveGO.transform.parent = spawnedPartsParent.transform;
            gloveState = EnumHandler.GloveState.IsFlying;
        }


        // The timer only drops during steering, so with glove_FlyDuration 1.5 the glove is dropped
        // after about 1.4 s of flight.
        if (glove_FlyDuration_Timer <= .1f && gloveState == EnumHandler.GloveState.IsFlying)
        {
            gloveState = EnumHandler.GloveState.NoGlove;
            GloveHitSomething();
        }
    }

    private void SteerGloveAI()
    {
        if (glove_ActiveGO != null)
        {
            if (gloveCollider)
            {
                gloveCollider.enabled = true;
            }

            glove_FlyDuration_Timer -= Time.deltaTime;

            // Slerp covers this fraction of the remaining turn each frame, so the glove eases
            // toward rotationInput: 4 × 0.016 s gives 6.4% per frame.
            float step = glove_RotateSpeed * Time.deltaTime;

            Quaternion toRotation = Quaternion.LookRotation(rotationInput);

            glove_ActiveGO.transform.position += glove_ActiveGO.transform.forward * Time.deltaTime * glove_MoveSpeed;
            glove_ActiveGO.transform.rotation = Quaternion.Slerp(glove_ActiveGO.transform.rotation, toRotation, step);

            float boundedX = Mathf.Clamp(glove_ActiveGO.transform.position.x, -lvlSettings.boundsX, lvlSettings.boundsX);
            float boundedZ = Mathf.Clamp(glove_ActiveGO.transform.position.z, -lvlSettings.boundsZ, lvlSettings.boundsZ);
            // Clamping x and z to ±bounds and pinning y keeps the glove inside the arena on one
            // plane.
            glove_ActiveGO.transform.position = new Vector3(boundedX, glove_FixedHeight, boundedZ);
        }
    }

    private void SteerGlove()
    {
        gloveCollider.enabled = true;

        glove_FlyDuration_Timer -= Time.deltaTime;

        glove_ActiveGO.transform.position += glove_ActiveGO.transform.forward * Time.deltaTime * glove_MoveSpeed;
        // Turn rate in degrees per second is stick value × rotate speed × 100; full deflection at
        // the default 4 gives 400.
        float rotationOutput = rotationInput.y * (glove_RotateSpeed * 100) * Time.deltaTime;
        glove_ActiveGO.transform.Rotate(0, rotationOutput, 0);




        float boundedX = Mathf.Clamp(glove_ActiveGO.transform.position.x, -lvlSettings.boundsX, lvlSettings.boundsX);
        float boundedZ = Mathf.Clamp(glove_ActiveGO.transform.position.z, -lvlSettings.boundsZ, lvlSettings.boundsZ);
        glove_ActiveGO.transform.position = new Vector3(boundedX, glove_FixedHeight, boundedZ);
    }

    /// <summary>
    /// Called by GloveContact on a glove or bomb hit and by CheckGloveState on timeout.
    /// </summary>
    public void GloveHitSomething()
    {
        if (botUnitScript.isPlayer)
        {
            ReInput.players.Players[botUnitScript.playerId - 1].SetVibration(0, 4f, .1f);
        }
        SpitOutGlove();
        if (botUnitScript.alive)
        {
            // Spawning a fresh glove sets the state back to HasGlove.
            InstansiateGlove();
        }
    }

    public void BotWasHit()
    {
        if (botUnitScript.isPlayer)
        {
            ReInput.players.Players[botUnitScript.playerId - 1].SetVibration(0, 4f, .1f);
        }
        SpitOutGlove();
        // Disabling this component stops its Update, so no further launches happen.
        enabled = false;
    }

    private void SpitOutGlove()
    {
        if (glove_ActiveGO != null)
        {
            glove_ActiveGO.layer = usedGloveLayerMask.value;
            for (int i = 0; i < glove_ActiveGO.transform.childCount; i++)
            {
                glove_ActiveGO.transform.GetChild(i).gameObject.layer = LayerMask.NameToLayer("Used_Gloves");
            }

            glove_ActiveGO.GetComponentInChildren<MeshCollider>().enabled = true;
            // Moves the glove under the level's spawnedPartsParent, whose children GameManager
            // destroys every roundsTilSweap rounds.
            glove_ActiveGO.transform.parent = LevelSettings.instance.spawnedPartsParent.transform;
            glove_ActiveGO.GetComponent<Rigidbody>().useGravity = true;
            // Gravity plus an impulse of 10 along its forward axis makes the dropped glove carry
            // on and fall as a physics prop.
            glove_ActiveGO.GetComponent<Rigidbody>().AddForce(glove_ActiveGO.transform.forward * 10, ForceMode.Impulse);

            RandomizePitchAndPlay(glove_SoundEffects[1]);
            glove_Particles[1].Play();
            glove_Particles[0].Stop();
            glove_SoundEffects[0].Stop();


            if (!glove_Particles[1].isEmitting)
            {
                for (int i = 0; i < glove_Particles.Length; i++)
                {
                    Destroy(glove_Particles[i]);
                }
            }

            try
            {
                // Removing GloveContact stops the dropped glove from killing bots; any exception
                // from these destroys is logged rather than thrown.
                Destroy(glove_ActiveGO.GetComponentInParent<GloveContact>());
                Destroy(rotateGloveScript);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex, this);
            }
        }
    }
}
