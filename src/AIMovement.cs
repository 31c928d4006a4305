/*
 * Drives a non-player bot. Each frame it steers the BotUnit toward a random NavMesh waypoint by
 * writing botUnit.dir, and it aims the GloveController at a unit picked by GameManager by writing
 * rotationInput. A coroutine started in Start sets or clears gloveControl.shootInput every half
 * second. Once the unit is no longer alive, Update may spawn one emoji and then removes this
 * component, so the steering stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class AIMovement : MonoBehaviour
{
    /// <summary>
    /// This is compared against a squared distance in CorrectAIMovement, so the real switch radius
    /// is about 2.24 units (the square root of 5).
    /// </summary>
    const float stoppingDistance = 5f;

    /// <summary>
    /// Radius for fetching waypoints for the AI to move towards.
    /// </summary>
    public float detectRadius;

    public LayerMask detectMask;

    /// <summary>
    /// The position of the current waypoint.
    /// </summary>
    Vector3 targetPos;

    /// <summary>
    /// Vector which corrects the AI's path.
    /// </summary>
    Vector3 correctionVector;

    Vector3 gloveSteering;

    BotUnit botUnit;
    BotUnit targetToKill;
    GloveController gloveControl;

    // Start is called before the first frame update
    void Start()
    {
        gloveControl = GetComponent<GloveController>();

        botUnit = GetComponent<BotUnit>();
        // Marks the unit as AI, so BotUnit.Kill skips the controller vibration.
        botUnit.isPlayer = false;

        // targetPos is still zero here, so if sampling fails the first waypoint falls back to the
        // world origin.
        targetPos = FindNewWaypoint();

        targetToKill = GameManager.instance.GetRandomPlayer(botUnit);
        StartCoroutine(ShootGloveChance());
    }

    // Update is called once per frame
    void Update()
    {
        if (!botUnit.alive)
        {
            // This gives a 75% chance of an emoji. The inner roll of Range(0, 10) yields 0 to 9,
            // so 0 to 4 picks Crying and 5 to 9 picks Angry.
            if (Random.Range(0, 100) < 75)
            {
                if (Random.Range(0, 10) < 5)
                {
                    GetComponent<Emojis>().SpawnEmoji(EnumHandler.BotEmojis.Crying);
                }
                else
                {
                    GetComponent<Emojis>().SpawnEmoji(EnumHandler.BotEmojis.Angry);
                }
            }

            // Only this component is removed, not the GameObject. The return skips aiming and
            // steering for the rest of this frame.
            Destroy(this);
            return;
        }

        ShootTowardsPlayers();        
        CorrectAIMovement();

        DrawDebugRays();
    }

    IEnumerator ShootGloveChance()
    {
        WaitForSeconds waitFor = new WaitForSeconds(0.5f);

        while (true)
        {
            // Range(0, 5) yields 0 to 4 and only 4 passes, so each half second there is a 1-in-5
            // chance that shooting is held.
            if (Random.Range(0, 5) > 3)
            {
                gloveControl.shootInput = true;
            }
            else
            {
                gloveControl.shootInput = false;
            }
            
            yield return waitFor;
        }
    }

    void ShootTowardsPlayers()
    {   
        // Aiming stops once fewer than two units are alive, and the previous rotationInput is left
        // unchanged.
        if (GameManager.instance.livingUnits < 2)
            return;

        if (!targetToKill.alive)
        {
            targetToKill = GameManager.instance.GetRandomPlayer(botUnit);
        }

        // The aim direction is measured from the active glove, not from the bot body.
        gloveSteering = targetToKill.gameObject.transform.position - gloveControl.glove_ActiveGO.transform.position;
        

        gloveControl.rotationInput = gloveSteering.normalized;        
    }

    void CorrectAIMovement()
    {
        correctionVector = (targetPos - transform.position).normalized;
        botUnit.dir = correctionVector;

        // For example, a waypoint 2 units away gives a sqrMagnitude of 4, which is below 5, so a
        // new waypoint is picked.
        if ((targetPos - transform.position).sqrMagnitude < stoppingDistance)
        {
            targetPos = FindNewWaypoint();
        }
    }

    void DrawDebugRays()
    {
        if(targetToKill != null && botUnit.alive)
            Debug.DrawLine(transform.position, targetToKill.gameObject.transform.position, Color.cyan);
    }

    Vector3 FindNewWaypoint()
    {
        // This picks a random point within detectRadius of the bot. The area mask of 1 in
        // SamplePosition allows only NavMesh area bit 0.
        Vector3 rnd = Random.insideUnitSphere * detectRadius;
        rnd += transform.position;

        // With no NavMesh point in reach the current waypoint is kept.
        if (!NavMesh.SamplePosition(rnd, out NavMeshHit hit, detectRadius, 1))
            return targetPos;

        // Y is forced to 0, so the waypoint sits on the ground plane whatever height was sampled.
        return new Vector3(hit.position.x, 0, hit.position.z);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, detectRadius);
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(targetPos, 1f);
    }
}
