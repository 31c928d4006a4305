/*
 * These tests check what a fired glove does when it meets a bot, another glove or a bomb, and
 * check that bullet time and screen shake wear off. Each test starts a four-pad match, places bots
 * with Place, presses the fire button through Pad, and advances time with Engine.Run or
 * Engine.Step. It then checks the scene and the text logged to the shared output writer. Count
 * turns that log into numbers, so repeated effects can be checked by how often they happened.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class HitTests : ArenaTest
{
    /// <summary>
    /// Puts the bot on the x axis with the given yaw: 90 faces +x and -90 faces -x. It returns the
    /// bot's GloveController so callers can reach its glove fields.
    /// </summary>
    static GloveController Place(int playerId, float x, float yaw)
    {
        BotUnit bot = Bot(playerId);
        bot.transform.position = new Vector3(x, 0, 0);
        bot.transform.rotation = Quaternion.Euler(0, yaw, 0);
        return bot.GetComponent<GloveController>();
    }

    /// <summary>
    /// The argument is a regular expression. It is matched against everything logged since this
    /// test instance was built.
    /// </summary>
    int Count(string line) => Regex.Matches(output.ToString(), line).Count;

    [Fact]
    public void AGloveKillsABotOnceAndFallsAfterItsFlight()
    {
        StartMatch(4);
        // The glove is captured before firing because glove_ActiveGO later points at its
        // replacement.
        GameObject glove = Place(1, 0, 90).glove_ActiveGO;
        BotUnit target = Bot(2);
        // Bot 1 stands at the origin facing +x, with bot 2 six units ahead on that line.
        Place(2, 6, 0);
        Pad(1).Press("Fire");
        // The loop stops on the frame the target dies, or after one second at 60 frames, so the
        // checks below see bullet time and shake before they decay.
        for (int frame = 0; frame < 60 && target.alive; frame++)
        {
            Engine.Step(1f / 60);
        }

        Assert.False(target.alive);
        Assert.InRange(Time.timeScale, 0.2f, 0.3f);
        Assert.Equal(0.3f, ScreenShake.shake, 1);
        Assert.Equal(3, GameManager.instance.livingUnits);
        Assert.Equal(8, target.transform.GetChild(0).gameObject.layer);
        Assert.DoesNotContain(target.gameObject, cameraTarget.instance.targets);
        Assert.Equal(2, Object.FindObjectOfType<BotBoy>().GetComponent<BotUnit>().playerId);
        Assert.Contains("vibration player 2 motor 0 level 2", output.ToString());

        // Two seconds later the spent glove belongs to spawnedPartsParent and has fallen below y
        // 0.
        Engine.Run(2);
        Assert.Same(LevelSettings.instance.spawnedPartsParent.transform, glove.transform.parent);
        Assert.True(glove.transform.position.y < 0);
        // A second punch at the dead bot logs one more GloveVsBotFX but no second BabyBot, and
        // livingUnits stays 3.
        Pad(1).Press("Fire");
        Engine.Run(1);
        Assert.Equal(2, Count("instantiated GloveVsBotFX"));
        Assert.Equal(1, Count("instantiated BabyBot"));
        Assert.Equal(3, GameManager.instance.livingUnits);
    }

    [Fact]
    public void TwoGlovesStopEachOtherAndBothOwnersGetNewOnes()
    {
        StartMatch(4);
        // The bots stand ten units apart and face each other.
        GloveController left = Place(1, -5, 90), right = Place(2, 5, -90);
        GameObject leftGlove = left.glove_ActiveGO, rightGlove = right.glove_ActiveGO;
        Pad(1).Press("Fire");
        Pad(2).Press("Fire");
        Engine.Run(0.5f);

        // Each glove logs its own effect, so there are two in total.
        Assert.Equal(2, Count("instantiated GloveVsGloveFX"));
        // Unity's == null is true for destroyed components, so GloveContact is gone from both
        // gloves.
        Assert.True(leftGlove.GetComponent<GloveContact>() == null && rightGlove.GetComponent<GloveContact>() == null);
        Assert.Same(left.glove_weaponSlot, left.glove_ActiveGO.transform.parent);
        Assert.Same(right.glove_weaponSlot, right.glove_ActiveGO.transform.parent);
        Assert.True(Bot(1).alive && Bot(2).alive);
    }

    [Fact]
    public void AGlovePushesABombAlongItsFacing()
    {
        StartMatch(4);
        GloveController gloves = Place(1, 0, 90);
        // The bomb sits five units straight ahead of bot 1.
        GameObject bomb = Object.Instantiate(Arena.bombPrefab, new Vector3(5, 0, 0), Quaternion.identity);
        Pad(1).Press("Fire");
        Engine.Run(0.5f);

        // The bomb ends between 6 and 20 on x while z stays 0, so it moved only along the bot's
        // facing.
        Assert.InRange(bomb.transform.position.x, 6f, 20f);
        Assert.Equal(0, bomb.transform.position.z, 3);
        Assert.Same(gloves.glove_weaponSlot, gloves.glove_ActiveGO.transform.parent);
    }

    [Fact]
    public void BulletTimeAndShakeRecoverButNotWhilePaused()
    {
        StartMatch(4);
        Transform mainCamera = Camera.main.transform;
        Vector3 rest = mainCamera.localPosition;
        // Slowness and shake are set directly, without a hit.
        GameManager.instance.bulletTimeSlowness = 0.2f;
        ScreenShake.shake = 0.3f;
        Engine.Run(0.1f);
        Assert.NotEqual(rest, mainCamera.localPosition);

        // After one more second, time scale, fixed step and camera are all back at rest.
        Engine.Run(1);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.02f, Time.fixedDeltaTime);
        Assert.Equal(rest, mainCamera.localPosition);

        Pad(1).Press("StartButton");
        // One frame lets the pause take effect before slowness is set again. The slowness must
        // then stay at 0.2 while paused.
        Engine.Step(1f / 60);
        GameManager.instance.bulletTimeSlowness = 0.2f;
        Engine.Run(0.5f);
        Assert.Equal(0.2f, GameManager.instance.bulletTimeSlowness);
    }
}
