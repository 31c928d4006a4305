/*
 * Shows one of four child emoji objects according to emojiType, which Emojis.SpawnEmoji sets right
 * after instantiating the prefab and before this Start runs.
 */
using UnityEngine;

public class EmojiType : MonoBehaviour
{
    public EnumHandler.BotEmojis emojiType;
    public GameObject[] emojis;

    void Start()
    {
        // The index order is fixed: Happy 0, Crying 1, Smirk 2, Angry 3. The emojis array needs at
        // least four entries for these cases, and a null or destroyed slot is skipped.
        switch (emojiType)
        {
            case EnumHandler.BotEmojis.Happy:
                if (emojis[0])
                {
                    emojis[0].SetActive(true);
                }
                break;
            case EnumHandler.BotEmojis.Crying:
                if (emojis[1])
                {
                    emojis[1].SetActive(true);
                }
                break;
            case EnumHandler.BotEmojis.Smirk:
                if (emojis[2])
                {
                    emojis[2].SetActive(true);
                }
                break;
            case EnumHandler.BotEmojis.Angry:
                if (emojis[3])
                {
                    emojis[3].SetActive(true);
                }
                break;
            default:
                break;
        }
    }
}
