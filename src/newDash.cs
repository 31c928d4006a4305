/*
 * Dashes a bot forward, then briefly slows it, then enforces a cooldown. With defaults, dashTime
 * rises at 6 per second, so the dash lasts about 0.17 s and covers about 9 units at 55 per second
 * with movement locked; punishTime then falls from 1 at 5 per second, ramping movementSpeed from a
 * third of its start value back to full over 0.2 s. Only after that does delay count down from 1
 * s, and Dash works again once delay is reset to exactly 0.
 */
using Rewired;
using UnityEngine;

public class newDash : MonoBehaviour
{
    public float dashSpeed = 6;
    public float dashDistance = 55;
    public GameObject dashFX;

    public float dashTime = 2;
    private float punishTime = 0;
    private float delay = 0;
    public float punishSpeed = 5;
    public float delayToNext = 1;

    private float ogSpeed;
    private BotUnit botUnit;

    // Start is called before the first frame update
    void Start()
    {
       botUnit = GetComponent<BotUnit>();
       ogSpeed = botUnit.movementSpeed;
    }

    public void Dash(Rewired.Player _player)
    {
        if (delay == 0 && botUnit.canMove)
        {
            ReInput.players.Players[botUnit.playerId - 1].SetVibration(1, 3f, .1f);
            dashTime = 0;
            punishTime = 1;
            delay = delayToNext;
            Instantiate(dashFX, transform.position, transform.rotation);
        }
    }

    void Update()
    {
        if (punishTime > 0)
        {
            if (dashTime < 1)
            {
                botUnit.canMove = false;
                dashTime += dashSpeed * Time.deltaTime;
                transform.position += transform.forward * dashDistance * Time.deltaTime;
            }
            else
            {
                punishTime = Mathf.Max(punishTime - punishSpeed * Time.deltaTime, 0);
                botUnit.movementSpeed = ogSpeed - ((ogSpeed/1.5f) * punishTime);
                if (dashTime != 2)
                {
                    dashTime = 2;
                    botUnit.canMove = true;
                }
            }
        }
        else
        {
            // -1 marks the idle state, so this branch stops rewriting it.
            if (punishTime != -1)
            {
                punishTime = -1;
            }


            if (delay > 0)
            {
                delay -= 1 * Time.deltaTime;
            }
            else
            {
                delay = 0;
            }
        }
    }
}
