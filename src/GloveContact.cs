/*
 * Handles the first hit of a glove by the tag of what it touched: a Player is killed, while a
 * Glove or Bomb makes the glove's GloveController discard it. Each hit triggers slow motion and
 * screen shake, and the component removes itself so later contacts do nothing.
 */
using UnityEngine;

public class GloveContact : MonoBehaviour
{
    private GameObject localBotGO;
    private GloveController thisGloveControllerScript;

    public bool noThrust;
    public GameObject gloveVSGloveParticle, gloveVSBotParticle;
    private ParticleSystem glovesCollideParticle;
    public float slowmoAmount = -0.5f;

    // Start is called before the first frame update
    void Start()
    {
        localBotGO = GetComponentInParent<BotUnit>().gameObject;
        thisGloveControllerScript = GetComponentInParent<GloveController>();
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == "Player")
        {
            // Bot hits are handled even when noThrust is set.
            GloveHitBot(ref other);
        }

        else if (!noThrust && other.gameObject.tag == "Glove")
        {
            Destroy(GetComponent<GloveContact>());
            Destroy(GetComponent<RotateObject>());

            // Set at once because the component is only destroyed at the end of the frame, so
            // further contacts before then skip these branches.
            noThrust = true;
            thisGloveControllerScript.GloveHitSomething();

            Instantiate(gloveVSGloveParticle, gameObject.transform.position, Quaternion.identity);
            OnHitEffects();
        }
        else if (!noThrust && other.gameObject.tag == "Bomb")
        {
            other.gameObject.GetComponent<bombController>().GloveHitBomb(gameObject);

            noThrust = true;
            thisGloveControllerScript.GloveHitSomething();

            Instantiate(gloveVSGloveParticle, gameObject.transform.position, Quaternion.identity);
            OnHitEffects();
        }
    }

    private void GloveHitBot(ref Collision _other)
    {
        OnHitEffects();

        Instantiate(gloveVSBotParticle, gameObject.transform.position, Quaternion.identity);
        _other.gameObject.GetComponentInParent<BotUnit>().Kill();
        Destroy(GetComponent<GloveContact>());
        Destroy(GetComponent<RotateObject>());
    }

    private void OnHitEffects()
    {
        // 0.2 slows time, which GameManager.Update then ramps back to 1.
        GameManager.instance.bulletTimeSlowness = .2f;
        ScreenShake.shake = .3f;
    }
}
