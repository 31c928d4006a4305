/*
 * Runs a round-based match for up to four bots as one scene-wide instance. SpawnBots places player
 * or AI bots at indexed spawn points and records them in activeBots_List, whose order also indexes
 * scores, score texts and textures. Each BotDied lowers livingUnits; at one survivor
 * CheckLivingBots scores it, kills the rest and starts StartNewRound, which waits for every bot to
 * be destroyed, may clear debris, raises NewRound and spawns again. Unless paused, Update derives
 * time scale, physics step and audio pitch from bulletTimeSlowness.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using UnityEngine.UI;
using UnityEngine.Audio;
using TMPro;
public class GameManager : MonoBehaviour
{

    public static GameManager instance;
    private LevelSettings lvlSettings;

    [SerializeField] private GameObject playerBotPrefab;
    [SerializeField] private GameObject aiBotPrefab;

    [SerializeField] private TextMeshProUGUI[] playerScoresText;

    /// <summary>
    /// Multiplier applied to Time.timeScale each unpaused frame; hits drop it to 0.2 and Update
    /// raises it back to 1.
    /// </summary>
    public float bulletTimeSlowness = 1f;
    private float ogSlowTime;

    /// <summary>
    /// How many rounds pass before StartNewRound destroys everything under spawnedPartsParent;
    /// FetchLevelSettings forces at least 1.
    /// </summary>
    private int roundsTilSweap;

    [SerializeField] private AudioMixer audioMixer;
    [SerializeField] private AudioMixerSnapshot[] audioSnapShots;
    private float[] SnapShotWeights = new float[2];


    private GameObject cameraParent;

    public Texture[] botTextures;
    public Texture[] gloveTextures;
    public Texture[] botRings;
    public Color[] gloveTrailAndExplosionColors;

    [SerializeField] private Transform[] spawnPoints;
    private GameObject spawnedPartsParent;
    private int lastRoundLeader;

    public GameObject[] scoreObjects;
    public int[] playerScores = new int[4];
    /// <summary>
    /// Best score seen across all rounds; a player becomes leader only by exceeding it, so ties
    /// keep the current leader.
    /// </summary>
    public int highestScore;
    [HideInInspector] public GameObject leadingPlayer;




    /// <summary>
    /// When true every round fills all four slots, using AI bots for slots without a joystick; when
    /// false only joystick players spawn.
    /// </summary>
    public static bool spawnBots = true;

    // NewRound Event
    public event DelegateVoid NewRound;
    public delegate void DelegateVoid();


    /// <summary>
    /// Bots still alive this round; set from the list size at spawn and lowered by BotDied, which
    /// never takes it below 1.
    /// </summary>
    public int livingUnits;

    public GameObject pausMenu;
    private bool paused;
    public bool ignoreIntroSequence;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        FetchLevelSettings();

        if (!Application.isEditor)
        {
            // Outside the editor this flag is always cleared, so in a build Start never spawns
            // bots itself.
            ignoreIntroSequence = false;
        }
        activeBots_List = new List<BotUnit>();
    }


    // Start is called before the first frame update
    void Start()
    {
        cameraParent = Camera.main.transform.parent.gameObject;
        pausMenu.SetActive(false);
        if (ignoreIntroSequence)
        {
            SpawnBots();
        }
    }


    /// <summary>
    /// One instance is reused by every poll in StartNewRound; WaitForSeconds counts scaled time, so
    /// slow motion lengthens each 0.2 s poll.
    /// </summary>
    private WaitForSeconds waitFor = new WaitForSeconds(0.2f);

    public void OpenPausMenu()
    {
        paused = !paused;
        activeBots_List.RemoveAll(bot => bot == null);

        if (paused)
        {
            // Update skips its time handling while paused, so these values hold until the menu
            // closes.
            Time.timeScale = 0.2f;
            Time.fixedDeltaTime = 0;

            SnapShotWeights[0] = 0f;
            SnapShotWeights[1] = 1;
            audioMixer.TransitionToSnapshots(audioSnapShots, SnapShotWeights, 0.0f);

            pausMenu.SetActive(true);
            for (int i = 0; i < activeBots_List.Count; i++)
            {
                activeBots_List[i].enabled = false;
                activeBots_List[i].GetComponent<GloveController>().enabled = false;
            }

        }
        else
        {
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;

            SnapShotWeights[0] = 1f;
            SnapShotWeights[1] = 0;
            audioMixer.TransitionToSnapshots(audioSnapShots, SnapShotWeights, 0.0f);

            pausMenu.SetActive(false);
            for (int i = 0; i < activeBots_List.Count; i++)
            {
                activeBots_List[i].enabled = true;
                activeBots_List[i].GetComponent<GloveController>().enabled = true;
            }
        }
    }


    /// <summary>
    /// Without a LevelSettings this logs and returns, leaving lvlSettings and spawnedPartsParent
    /// null and roundsTilSweap at 0.
    /// </summary>
    private void FetchLevelSettings()
    {
        if (!FindObjectOfType<LevelSettings>())
        {
            Debug.LogError("Manager could not find LevelSettings Script! Please add one to the scene. I'm begging you");
            return;
        }

        lvlSettings = FindObjectOfType<LevelSettings>();

        if (!lvlSettings.spawnedPartsParent)
        {
            Debug.LogError("Manager could not find LevelSettings.spawnedPartsParent. FIX!!!");
        }
        else
        {
            spawnedPartsParent = FindObjectOfType<LevelSettings>().spawnedPartsParent;
        }
        // A value of 0 would never equal currentRound, which is at least 1 when compared, so
        // debris would never be cleared; 1 clears it every round.
        if (lvlSettings.roundsTilSweap == 0)
        {
            Debug.LogError("LevelSettings.roundsTilSweap is set to 0. FIX!!! Setting roundsTilSweap = 1, for now");
            roundsTilSweap = 1;
        }
        else
        {
            roundsTilSweap = FindObjectOfType<LevelSettings>().roundsTilSweap;
        }
    }

    void Update()
    {
        if (!paused)
        {
            // Recovery is 2 per second of scaled time: from 0.2 it reaches 1 after 0.4 s, then
            // snaps to exactly 1.
            if (bulletTimeSlowness < 1)
            {
                bulletTimeSlowness += 2f * Time.deltaTime;
            }
            else
            {
                bulletTimeSlowness = 1f;
            }


            // Scaling the fixed step with time keeps physics steps per real second constant: at
            // 0.2 the step is 0.004 s.
            Time.fixedDeltaTime = bulletTimeSlowness * .02f;
            Time.timeScale = bulletTimeSlowness;
            audioMixer.SetFloat("masterPitch", Time.timeScale);
        }
    }

    [SerializeField] private int currentRound;
    [SerializeField] private int totalRoundsPlayed;

    public List<BotUnit> activeBots_List;
    private bool running;



    private void CheckLivingBots()
    {
        if (livingUnits == 1)
        {
            for (int i = 0; i < activeBots_List.Count; i++)
            {
                if (activeBots_List[i].alive)
                {
                    activeBots_List[i].GetComponentInChildren<Animator>().SetBool("won", true);

                    // Score index i is the survivor's list position, the same index used for its
                    // score text and spawn slot.
                    playerScores[i] += 1;
                    playerScoresText[i].text = playerScores[i].ToString();

                    cameraTarget.instance.follow = false;
                    cameraTarget.instance.targets.Clear();
                    // Reseeds Unity's random generator from the current millisecond, which also
                    // affects every later Random call.
                    Random.InitState(System.DateTime.Now.Millisecond);
                    
                    if (!activeBots_List[i].isPlayer)
                    {
                        // Range(100, 200) returns 100 to 199, so values below 175 give an AI
                        // winner a 75% chance of an emoji; the next roll splits it 50/50 between
                        // Smirk and Happy.
                        if (Random.Range(100, 200) < 175)
                        {
                            if (Random.Range(0, 10) < 5)
                            {
                                activeBots_List[i].GetComponent<Emojis>().SpawnEmoji(EnumHandler.BotEmojis.Smirk);
                            }
                            else
                            {
                                activeBots_List[i].GetComponent<Emojis>().SpawnEmoji(EnumHandler.BotEmojis.Happy);
                            }
                        }
                    }
                }
                else
                {
                    activeBots_List[i].Kill();
                    activeBots_List[i].GetComponentInChildren<Animator>().SetBool("reset", true);
                }
            }
            StartCoroutine(StartNewRound());
        }

        else if (livingUnits < 1)
        {
            // With no survivor, bots still marked alive are killed and reset, with no score or new
            // round.
            for (int i = 0; i < activeBots_List.Count; i++)
            {
                if (activeBots_List[i].alive)
                {
                    activeBots_List[i].Kill();
                    activeBots_List[i].GetComponentInChildren<Animator>().SetBool("reset", true);
                }
            }
        }

        CalculateLeadingPlayer();
    }


    private int waitTime;

    private IEnumerator StartNewRound()
    {
        if (!running)
        {
            running = true;
        }
        else
        {
            yield break;
        }

        currentRound += 1;
        totalRoundsPlayed += 1;
        if (currentRound == roundsTilSweap)
        {
            foreach (Transform child in spawnedPartsParent.transform)
            {
                Destroy(child.gameObject);
            }
            currentRound = 0;
        }

        // Makes sure that the manager doesn't try to call SpawnBots() before all bots are destroyed
        Debug.Log("Manager: Waits for all to die", this);
        waitTime = 0;
        // The list only shrinks as destroyed bots are removed below, polling every 0.2 s.
        while (activeBots_List.Count > 0)
        {
            // Removes destroyed unit from the list
            for (int i = 0; i < activeBots_List.Count; i++)
            {
                if (activeBots_List[i] == null)
                {
                    // Steps back so the element that shifts into slot i is checked too.
                    activeBots_List.RemoveAt(i);
                    i--;
                }
            }


            // Destroys all remaning units if they don't die after 6 seconds
            waitTime += 1;
            // waitTime counts polls, so the forced destroy starts on the 31st poll and repeats
            // each poll until the list is empty.
            if (waitTime > 30)
            {
                for (int i = 0; i < activeBots_List.Count; i++)
                {
                    Destroy(activeBots_List[i].gameObject);
                }
            }

            yield return waitFor;
        }
        Debug.Log("Manager: Done waiting", this);

        // Sends NewRound event
        if (NewRound != null)
        {
            NewRound();
        }


        SpawnBots();


        running = false;
    }



    /// <summary>
    /// Lerps the camera parent toward its current angles plus byAngles, with t rising by
    /// deltaTime/inTime per frame, so the turn takes about inTime seconds.
    /// </summary>
    private IEnumerator RotateCamera(Vector3 byAngles, float inTime)
    {
        var fromAngle = cameraParent.transform.rotation;
        var toAngle = Quaternion.Euler(cameraParent.transform.eulerAngles + byAngles);
        for (var t = 0f; t < 1; t += Time.deltaTime / inTime)
        {
            cameraParent.transform.rotation = Quaternion.Lerp(fromAngle, toAngle, t);
            yield return null;
        }
    }

    public void SpawnBots()
    {
        if (spawnBots)
        {
            //Spawn 4 bots
            for (int i = 0; i < 4; i++)
            {
                // Example with two joysticks: slots 0 and 1 get player bots and slots 2 and 3 get
                // AI bots.
                if (i < ReInput.controllers.joystickCount)
                {
                    CreateAndDropBots(i, playerBotPrefab);
                }
                else
                {
                    CreateAndDropBots(i, aiBotPrefab);
                }
            }

        }
        else
        {
            //Spawn controller.jointCount bots
            for (int i = 0; i < ReInput.controllers.joystickCount && i < 4; i++)
            {
                // Only joystick players spawn, capped at four to match the spawn points and score
                // slots.
                CreateAndDropBots(i, playerBotPrefab);
            }
        }

        livingUnits = activeBots_List.Count;

        cameraTarget.instance.follow = true;

        CalculateLeadingPlayer();
        UpdateUI_Elements();

    }


    private void CreateAndDropBots(int _index, GameObject _prefabToSpawn)
    {
        GameObject bot = Instantiate(_prefabToSpawn, spawnPoints[_index].position, spawnPoints[_index].rotation);

        BotUnit botUnitScript = bot.GetComponent<BotUnit>();
        List<Renderer> botRenderers = bot.GetComponentInChildren<BotMaterialHolder>().BotMaterials;

        foreach (var rendererComp in botRenderers)
        {
            rendererComp.material.mainTexture = botTextures[_index];
        }

        bot.GetComponent<BotUnit>().playerId = _index + 1;
        activeBots_List.Add(botUnitScript);
        cameraTarget.instance.targets.Add(bot);

    }



    /// <summary>
    /// Deaths only count while more than one bot is alive: with four bots the third death brings
    /// livingUnits to 1 and awards the round, and later calls are ignored.
    /// </summary>
    public void BotDied()
    {
        if (livingUnits > 1)
        {
            livingUnits -= 1;
            CheckLivingBots();
        }
        else
        {
            return;
        }
    }

    public BotUnit GetRandomPlayer(BotUnit _excludeMe)
    {
        if (activeBots_List.Count <= 1)
        {
            return null;
        }

        // Works on a copy so activeBots_List is untouched; walking backwards keeps unvisited
        // indices stable during RemoveAt.
        List<BotUnit> tempList = new List<BotUnit>(this.activeBots_List);

        for (int i = tempList.Count - 1; i >= 0; i--)
        {
            if (tempList[i].Equals(_excludeMe) || !tempList[i].alive)
            {
                tempList.RemoveAt(i);
            }
        }

        if (tempList.Count == 0)
        {
            return null;
        }

        return tempList[Random.Range(0, tempList.Count)];
    }



    private void UpdateUI_Elements()
    {
        for (int i = 0; i < activeBots_List.Count; i++)
        {
            if (activeBots_List[i] != null)
            {
                scoreObjects[i].SetActive(true);
            }
        }
        for (int i = activeBots_List.Count; i < scoreObjects.Length; i++)
        {
            scoreObjects[i].SetActive(false);
        }
    }

    /// <summary>
    /// Scans scores in list order: one above highestScore takes the lead and raises it, otherwise
    /// leadingPlayer points at the stored leader's bot, or null if destroyed. Example: scores
    /// 2,3,0,0 with highestScore 2 make slot 1 the leader at 3.
    /// </summary>
    private void CalculateLeadingPlayer()
    {
        for (int i = 0; i < activeBots_List.Count; i++)
        {
            if (playerScores[i] > highestScore)
            {
                highestScore = playerScores[i];
                leadingPlayer = activeBots_List[i].gameObject;
                lastRoundLeader = i;
            }
            else if (activeBots_List[lastRoundLeader] != null)
            {
                leadingPlayer = activeBots_List[lastRoundLeader].gameObject;
            }
            else
            {
                leadingPlayer = null;
            }
        }
    }


}
