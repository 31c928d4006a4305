/*
 * Sits on a child of a bot and handles its animation-driven events: walking and dying sounds,
 * smoke, detaching the head as a physics object, and switching the parent's control components.
 * InitSpawn disables BotUnit, GloveController, newDash, Emojis and the movement script, and Spawn
 * re-enables them, so the bot stays inert between the two calls. Reset removes the bot from
 * GameManager.activeBots_List and destroys the parent object.
 */
using System.Collections.Generic;
using UnityEngine;

public class botAnimationHandler : MonoBehaviour
{
    public AudioSource aud;
    public AudioClip sndDie, sndWalk;
    public GameObject walkSmoke;
    public GameObject myHead;
    public GameObject headSmoke;
    public GameObject blastOffEffect;
    public GameObject winKonfetti;
    newDash dashScript;
    GloveController gloveControl;
    GameObject crew;
    Emojis emojis;
    BotUnit botUnitScript;
    void Awake()
    {
        gloveControl = GetComponentInParent<GloveController>();
        emojis = GetComponentInParent<Emojis>();
        if(GetComponentInParent<newDash>())
        {
            dashScript = GetComponentInParent<newDash>();
            // newDash starts disabled here and is turned on only by Spawn.
            dashScript.enabled = false;
        }
        botUnitScript = GetComponentInParent<BotUnit>();
        // The crew object is looked up once by tag, and die expects it to carry a crewHandler.
        crew = GameObject.FindWithTag("Crew");
    }

    public void die()
    {
        aud.PlayOneShot(sndDie);
        aud.pitch = Random.Range(0.9f, 1.1f);
        crew.GetComponent<crewHandler>().cheer(12);
    }
    public void walk()
    {
        aud.PlayOneShot(sndWalk);
        aud.pitch = Random.Range(0.9f, 1.1f);
        Instantiate(walkSmoke, transform.position, Quaternion.identity);
    }
    public void DetachHead()
    {
        headSmoke.SetActive(true);
        myHead.transform.parent = LevelSettings.instance.spawnedPartsParent.transform;
        // Because of this check, a repeat call only re-enables the smoke and re-parents the head;
        // no second impulse is applied.
        if (myHead.GetComponent<Rigidbody>() == null)
        {
            Rigidbody rb = myHead.AddComponent<Rigidbody>();
            rb.mass = 1;

            Vector3 upToBias = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
            // The head gets a mostly upward impulse of 12, with up to 1 unit of random bias on
            // each axis.
            rb.AddForceAtPosition(Vector3.up * 12f + upToBias, myHead.transform.position, ForceMode.Impulse);
            // A random spin of up to 3 per axis is applied as a torque impulse.
            Vector3 randomVec3 = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * 3f;

            rb.AddTorque(randomVec3, ForceMode.Impulse);
        }
    }

    public void InitSpawn()
    {
        if(botUnitScript)
            botUnitScript.enabled = false;
        if(gloveControl)
            gloveControl.enabled = false;
        if(dashScript)
            dashScript.enabled = false;
        if(emojis)
            emojis.enabled = false;
        // Human bots carry PlayerMovement; when it is absent, the parent's AIMovement is toggled
        // instead.
        if(GetComponentInParent<PlayerMovement>())
            GetComponentInParent<PlayerMovement>().enabled = false;
        else
            GetComponentInParent<AIMovement>().enabled = false;
    }

    public void Spawn()
    {
        if(botUnitScript)
            botUnitScript.enabled = true;
        if(gloveControl)
            gloveControl.enabled = true;
        if(dashScript)
            dashScript.enabled = true;
        if(emojis)
            emojis.enabled = true;
        if(GetComponentInParent<PlayerMovement>())
            GetComponentInParent<PlayerMovement>().enabled = true;
        else
            GetComponentInParent<AIMovement>().enabled = true;
    }

    public void Reset()
    {
        List<BotUnit> activeBots = GameManager.instance.activeBots_List;
        // The bot is removed by its index in the shared list before the parent is destroyed, so
        // the list no longer holds it.
        activeBots.RemoveAt(activeBots.IndexOf(botUnitScript));
        Destroy(transform.parent.gameObject);
    }

    public void RoundWon()
    {
        Reset();
    }

    public void BlastOff()
    {
        Instantiate(blastOffEffect, transform.position, Quaternion.identity);
    }
}
