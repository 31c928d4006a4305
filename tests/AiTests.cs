/*
 * Xunit tests of the AI bots, the gloves they fire and the scrolling floor, built on ArenaTest's
 * StartMatch, Bot and Pad helpers. Each test starts a match, and most then advance game time with
 * Engine.Run or single Engine.Step frames before checking positions, rotations, material offsets
 * or the text gathered in output. AIMovement's private fields targetPos and targetToKill are read
 * and written by reflection, so these tests depend on those exact field names.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AiTests : ArenaTest
{
    /// <summary>
    /// GetField returns null for a name that is not a private instance field of AIMovement, so a
    /// renamed field makes the later SetValue or GetValue throw NullReferenceException.
    /// </summary>
    static FieldInfo Field(string name) => typeof(AIMovement).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);

    [Fact]
    public void AnAIBotWalksToItsWaypointAndTakesANewOneThere()
    {
        StartMatch(3);
        AIMovement ai = Bot(4).GetComponent<AIMovement>();
        // Pinning the waypoint to the origin gives a known goal: after 0.3 s the bot must have
        // closed more than one unit of its starting distance.
        Field("targetPos").SetValue(ai, new Vector3(0, 0, 0));
        float distance = Vector3.Distance(ai.transform.position, Vector3.zero);
        Engine.Run(0.3f);
        Assert.True(Vector3.Distance(ai.transform.position, Vector3.zero) < distance - 1);

        // Placing the bot at (1, 0, 1), close to the origin waypoint, means the next frame is
        // expected to hold a new waypoint: not the origin, on y = 0, and within detectRadius + 0.5
        // of the bot.
        ai.transform.position = new Vector3(1, 0, 1);
        Engine.Step(1f / 60);
        Vector3 waypoint = (Vector3)Field("targetPos").GetValue(ai);
        Assert.NotEqual(Vector3.zero, waypoint);
        Assert.Equal(0, waypoint.y);
        Assert.InRange(Vector3.Distance(ai.transform.position, waypoint), 0, ai.detectRadius + 0.5f);
    }

    [Fact]
    public void GetRandomPlayerPicksAnotherLivingBotOrNone()
    {
        StartMatch(4);
        BotUnit me = Bot(1);
        // The pick is random, so thirty draws are checked, and each must be a living bot other
        // than the one asking.
        for (int i = 0; i < 30; i++)
        {
            BotUnit other = GameManager.instance.GetRandomPlayer(me);
            Assert.True(other != me && other.alive);
        }
        // With bots 2 and 3 dead, bot 4 is the only candidate left; once it dies too, the result
        // must be null.
        Bot(2).Kill();
        Bot(3).Kill();
        Assert.Same(Bot(4), GameManager.instance.GetRandomPlayer(me));
        Bot(4).Kill();
        Assert.Null(GameManager.instance.GetRandomPlayer(me));
    }

    [Fact]
    public void AnAIGloveTurnsTowardItsTarget()
    {
        StartMatch(3);
        AIMovement ai = Bot(4).GetComponent<AIMovement>();
        GloveController gloves = ai.GetComponent<GloveController>();
        GameObject glove = gloves.glove_ActiveGO;
        ai.transform.position = Vector3.zero;
        Vector3 target = ((BotUnit)Field("targetToKill").GetValue(ai)).transform.position;
        // LookRotation of origin minus target points the bot straight away from its target, so the
        // glove starts far off course and any turn toward the target is easy to measure.
        ai.transform.rotation = Quaternion.LookRotation(Vector3.zero - target);
        gloves.shootInput = true;
        Engine.Step(1f / 60);
        // One frame of shootInput must already have moved the glove under spawnedPartsParent.
        Assert.Same(LevelSettings.instance.spawnedPartsParent.transform, glove.transform.parent);

        float launched = AngleToTarget(ai, glove), launchTime = Time.time;
        while (Time.time < launchTime + 0.2f)
        {
            Engine.Step(1f / 60);
        }

        // The angle must fall below 80% of its value at launch, or below 5 degrees when it started
        // small: launched at 180 it must drop under 144, launched at 3 under 5.
        Assert.True(AngleToTarget(ai, glove) < System.Math.Max(launched * 0.8f, 5));
        // The third argument rounds both values to 3 decimals before comparing.
        Assert.Equal(0.5f, glove.transform.position.y, 3);
    }

    /// <summary>Degrees between the glove's facing and the way to the AI's target, seen from above.</summary>
    static float AngleToTarget(AIMovement ai, GameObject glove)
    {
        Vector3 to = ((BotUnit)Field("targetToKill").GetValue(ai)).transform.position - glove.transform.position;
        Vector3 facing = glove.transform.forward;
        // Atan2 of the cross and dot products in the x-z plane gives the signed angle, and Abs
        // folds it into 0 to 180: for to = (0, 0, 1) and facing = (1, 0, 0) it is Atan2(-1, 0) =
        // -90°, so 90.
        return System.MathF.Abs(System.MathF.Atan2(to.x * facing.z - to.z * facing.x, to.x * facing.x + to.z * facing.z)) * Mathf.Rad2Deg;
    }

    [Fact]
    public void FourAIBotsLeftToPlayKillOneAnother()
    {
        StartMatch(0);
        // At most 30 seconds of game time run, stopping at the first second after which some bot
        // is dead; First below throws if none has died.
        for (int second = 0; second < 30 && GameManager.instance.activeBots_List.All(b => b.alive); second++)
        {
            Engine.Run(1);
        }
        BotUnit dead = GameManager.instance.activeBots_List.First(b => !b.alive);
        Engine.Step(1f / 60);

        // Instantiate prints "instantiated " plus the copy's Label, e.g. "instantiated
        // GloveVsBotFX(Clone)#57" for an unparented copy; a parented one prints its parent's path
        // first and would not match.
        Assert.Contains("instantiated GloveVsBotFX", output.ToString());
        // Object's == counts a destroyed component as null, so this holds once the dead bot's
        // AIMovement is destroyed or gone.
        Assert.True(dead.GetComponent<AIMovement>() == null);
    }

    [Fact]
    public void TheGloveSpinsHeldAndFlyingAndStopsWhenSpatOut()
    {
        StartMatch(4);
        GloveController gloves = Bot(1).GetComponent<GloveController>();
        Transform mesh = gloves.glove_ActiveGO.transform.GetChild(0);
        Quaternion held = mesh.localRotation;
        Engine.Run(0.1f);
        // The precision 2 rounds both y values to two decimals, so the mesh must have turned
        // visibly while the glove is held.
        Assert.NotEqual(held.y, mesh.localRotation.y, 2);

        Pad(1).Press("Fire");
        Engine.Run(0.1f);
        Quaternion flying = mesh.localRotation;
        Engine.Run(0.1f);
        Assert.NotEqual(flying.y, mesh.localRotation.y, 2);

        Engine.Run(2);
        Quaternion spatOut = mesh.localRotation;
        Engine.Run(0.2f);
        // Quaternion equality here compares all four fields exactly, so the mesh must not have
        // turned at all.
        Assert.Equal(spatOut, mesh.localRotation);
    }

    [Fact]
    public void TheFloorScrolls()
    {
        StartMatch(4);
        // The material getter replaces sharedMaterial with the renderer's own copy, so code using
        // either property afterwards touches this same Material.
        Material floor = Arena.floor.GetComponent<Renderer>().material;
        float before = floor.GetTextureOffset("_MainTex").x;
        Engine.Run(1);

        // Over one second the x offset must grow by 0.1, rounded to 3 decimals, which is a scroll
        // rate of 0.1 per second.
        Assert.Equal(0.1f, floor.GetTextureOffset("_MainTex").x - before, 3);
    }
}
