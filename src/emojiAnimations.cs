/*
 * Animates an emoji by flipping all child sprites horizontally every timeToFlip seconds and
 * jittering its local position around where it started.
 */
using UnityEngine;

public class emojiAnimations : MonoBehaviour
{
    SpriteRenderer[] emoji;
    [SerializeField] private float timeToFlip;
    private float time;
    private bool flip = false;

    private Vector3 ogPos;
    [SerializeField] private float shakeiness;
    private Vector3 shake = Vector3.zero;
    private float uShake = 0;

    void Start()
    {
        ogPos = transform.localPosition;
        emoji = gameObject.GetComponentsInChildren<SpriteRenderer>();
    }

    void Update()
    {
        // time starts at 0, so the first flip happens on the first frame.
        if(time > 0)
        {
            time -= 1 * Time.deltaTime;
        }
        else
        {
            flip = !flip;
            time = timeToFlip;
            foreach (SpriteRenderer child in emoji)
            {
                child.flipX = flip;
            }
        }
        if (uShake > 0)
        {
            uShake -= 1 * Time.deltaTime;
        }
        else
        {
            // A new random offset of up to shakeiness per axis is drawn every 0.04 seconds. It is
            // added to ogPos rather than accumulated, so the emoji never drifts.
            shake = new Vector3(Random.Range(-shakeiness, shakeiness), Random.Range(-shakeiness, shakeiness), Random.Range(-shakeiness, shakeiness));
            uShake = 0.04f;
        }
        transform.localPosition = ogPos + shake;
    }
}
