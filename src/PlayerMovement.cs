/*
 * Reads the Rewired player matching this bot's playerId each frame and turns it into bot movement,
 * glove steering and firing, dashes, emojis and pause toggling.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    [HideInInspector] public Rewired.Player player;

    private BotUnit botUnit;
    private GloveController gloveControl;
    private newDash dashScript;
    private float steerInput;
    private Emojis emojiScript;

    // Start is called before the first frame update
    void Start()
    {
        botUnit = GetComponent<BotUnit>();
        gloveControl = GetComponent<GloveController>();
        dashScript = GetComponent<newDash>();
        emojiScript = GetComponent<Emojis>();
        // playerId is 1-based, so bot 1 reads Rewired player 0.
        player = Rewired.ReInput.players.GetPlayer(botUnit.playerId - 1);
    }

    // Update is called once per frame
    void Update()
    {
        if (player.GetButtonDown("StartButton"))
        {
            GameManager.instance.OpenPausMenu();
        }

        // Pause and emoji buttons are read before the alive check, so they still work after the
        // bot dies.
        DPadInput();

        if (!botUnit.alive)
        {
            return;
        }

        if (player.GetButtonDown("Dash"))
        {
            dashScript.Dash(player);
        }

        

        botUnit.dir.x = player.GetAxisRaw("Move Horizontal");
        botUnit.dir.z = player.GetAxisRaw("Move vertical");

        

        steerInput = player.GetAxisRaw("Steer");
        // Only the y component is set; GloveController reads it as the turn axis while steering a
        // player glove.
        gloveControl.rotationInput.y = steerInput;

        // GetButtonDown is true only on the press frame, so shootInput lasts one frame and one
        // press launches one glove.
        if (player.GetButtonDown("Fire"))
        {
            gloveControl.shootInput = true;
        }
        else
        {
            gloveControl.shootInput = false;
        }
    }

    private void DPadInput()
    {
        if (player.GetButtonDown("DPad_Left"))
        {
            emojiScript.SpawnEmoji(EnumHandler.BotEmojis.Happy); // VICORIREES
        }
        if (player.GetButtonDown("DPad_Right"))
        {
            emojiScript.SpawnEmoji(EnumHandler.BotEmojis.Crying); // DEAD
        }
        if (player.GetButtonDown("DPad_Up"))
        {
            emojiScript.SpawnEmoji(EnumHandler.BotEmojis.Smirk); // ARMED
        }
        if (player.GetButtonDown("DPad_Down"))
        {
            emojiScript.SpawnEmoji(EnumHandler.BotEmojis.Angry); // NOT ARMED
        }
    }
}
