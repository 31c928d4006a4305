/*
 * Spawns a floating emoji above a bot, with a cooldown between spawns. Awake disables the
 * component, so Update only counts down and sets ready after something enables it, as
 * botAnimationHandler.Spawn does. While enabled, the latest emoji is lerped toward spawnPos each
 * frame and is destroyed after ogCooldown seconds.
 */
using UnityEngine;

public class Emojis : MonoBehaviour
{
    public GameObject emojiPrefab;
    public GameObject spawnPos;
    /// <summary>
    /// Speed for the emojis to follow the bots.
    /// </summary>
    public float followSpeed = 10;
    /// <summary>
    /// The cooldown for spawning a new emoji.
    /// </summary>
    public float cooldown = 1.5f;
    /// <summary>
    /// Keeps the inspector cooldown so it can be restored after each countdown and reused as the
    /// emoji's lifetime.
    /// </summary>
    float ogCooldown;

    public bool ready;

    GameObject tempEmoji;

    private void Awake()
    {
        ogCooldown = cooldown;
        this.enabled = false;
    }

    void Update()
    {
        if (tempEmoji != null)
        {
            tempEmoji.transform.position = Vector3.Lerp(tempEmoji.transform.position, spawnPos.transform.position, Time.deltaTime * followSpeed);
        }

        // Once ready is set, the else branch runs every frame and keeps resetting cooldown. The
        // countdown starts again only after SpawnEmoji clears ready.
        if (cooldown > 0 && ready == false)
        {
            cooldown -= Time.deltaTime;
        }
        else
        {
            cooldown = ogCooldown;
            ready = true;
        }
    }

    public void SpawnEmoji(EnumHandler.BotEmojis _whichOne)
    {
        if (ready)
        {
            tempEmoji = Instantiate(emojiPrefab, spawnPos.transform.position, Quaternion.identity);
            tempEmoji.GetComponent<EmojiType>().emojiType = _whichOne;
            Destroy(tempEmoji, ogCooldown);
            ready = false;
        }
    }
}
