/*
 * These tests drive bot 1 through its pad in a four-pad match. They cover stick movement and the
 * bound, firing and steering the glove, dash and its cooldown, pausing with StartButton, and DPad
 * emojis. Hold keeps an axis value until it is held again with another value, and Press triggers a
 * button once. Each test runs the engine and then checks transforms, animator flags, enabled
 * states and logged lines.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : ArenaTest
{
    [Fact]
    public void TheStickMovesAndTurnsTheBotUpToTheBound()
    {
        StartMatch(4);
        BotUnit bot = Bot(1);
        Pad(1).Hold("Move Horizontal", 1);
        Engine.Run(0.5f);

        Assert.InRange(bot.transform.position.x, -6f, 0f);
        // A forward x of 1 means the bot has turned to face +x.
        Assert.Equal(1, bot.transform.forward.x, 3);
        Assert.True(bot.GetComponentInChildren<Animator>().GetBool("walk"));

        Engine.Run(3);
        // Three more seconds of pushing leave the bot clamped exactly at boundsX.
        Assert.Equal(LevelSettings.instance.boundsX, bot.transform.position.x);
    }

    [Fact]
    public void FireSendsTheGloveOffSteeredAtItsHeightThenANewOneIsInTheSlot()
    {
        StartMatch(4);
        GloveController gloves = Bot(1).GetComponent<GloveController>();
        GameObject glove = gloves.glove_ActiveGO;
        Quaternion before = glove.transform.rotation;
        float height = glove.transform.position.y;
        Pad(1).Press("Fire");
        // Steer is held for 0.2 s and then released. The flying glove's rotation must change while
        // its height stays fixed.
        Pad(1).Hold("Steer", 1);
        Engine.Run(0.2f);
        Pad(1).Hold("Steer", 0);
        Engine.Run(0.3f);

        Assert.Same(LevelSettings.instance.spawnedPartsParent.transform, glove.transform.parent);
        Assert.NotEqual(before.y, glove.transform.rotation.y, 2);
        Assert.Equal(height, glove.transform.position.y, 3);
        Assert.InRange(glove.transform.position.x, -20f, 20f);
        Assert.Contains("vibration player 1 motor 0", output.ToString());

        // Two seconds later the slot holds a new glove, and the old one is on layer 8.
        Engine.Run(2);
        Assert.NotSame(glove, gloves.glove_ActiveGO);
        Assert.Same(gloves.glove_weaponSlot, gloves.glove_ActiveGO.transform.parent);
        Assert.Equal(8, glove.layer);
    }

    [Fact]
    public void DashBurstsForwardThenWaitsForItsCooldown()
    {
        StartMatch(4);
        BotUnit bot = Bot(1);
        Vector3 start = bot.transform.position;
        // No stick is held, so all movement comes from the dash: 8 to 10 units in 0.3 s.
        Pad(1).Press("Dash");
        Engine.Run(0.3f);
        Vector3 dashed = bot.transform.position;

        Assert.InRange(Vector3.Distance(start, dashed), 8f, 10f);
        // A second dash within the cooldown leaves the bot where it stopped.
        Pad(1).Press("Dash");
        Engine.Run(0.3f);
        Assert.Equal(0, Vector3.Distance(dashed, bot.transform.position), 3);
    }

    [Fact]
    public void StartButtonPausesAndUnpauses()
    {
        StartMatch(4);
        BotUnit bot = Bot(1);
        Vector3 start = bot.transform.position;
        Pad(1).Press("StartButton");
        // The stick is held after pausing, and the bot must not move because it and its
        // GloveController are disabled.
        Pad(1).Hold("Move Horizontal", 1);
        Engine.Run(0.5f);

        Assert.Equal(0.2f, Time.timeScale);
        // While paused, the time scale is 0.2 and the fixed step is 0.
        Assert.Equal(0f, Time.fixedDeltaTime);
        Assert.True(Arena.pauseMenu.activeSelf);
        Assert.False(bot.enabled || bot.GetComponent<GloveController>().enabled);
        Assert.Equal(start, bot.transform.position);
        Assert.Contains("audio snapshot Paused", output.ToString());

        Pad(1).Press("StartButton");
        Engine.Run(0.1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Arena.pauseMenu.activeSelf);
        Assert.True(bot.enabled && bot.GetComponent<GloveController>().enabled);
        Assert.Contains("audio snapshot Playing", output.ToString());
    }

    [Fact]
    public void DPadShowsTheChosenEmojiOnceTheBotIsReady()
    {
        // Loads without StartMatch. At 1.6 s the bots are not yet released, and DPad shows
        // nothing.
        Arena.Load(4);
        Engine.Run(1.5f);
        Pad(1).Press("DPad_Up");
        Engine.Run(0.1f);
        Assert.Null(Object.FindObjectOfType<EmojiType>());

        // At about 4.2 s, DPad_Up shows only the face at index 2.
        Engine.Run(2.5f);
        Pad(1).Press("DPad_Up");
        Engine.Run(0.1f);
        EmojiType emoji = Object.FindObjectOfType<EmojiType>();
        Assert.Equal(new[] { false, false, true, false }, System.Array.ConvertAll(emoji.emojis, face => face.activeSelf));

        // The emoji object destroys itself within 1.5 s.
        Engine.Run(1.5f);
        Assert.True(emoji == null);
    }
}
