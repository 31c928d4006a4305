/*
 * These tests check what happens when bots die: death effects, the baby bot and its bomb, bomb
 * explosions, scoring the last bot standing, the camera, new rounds and sweeps, stuck bots, and
 * the leader on a tie. Bots reads the manager's live list, which empties when a round ends and
 * refills when a new one starts. KillAllBut ends a round by killing every bot except one, usually
 * followed by 3.5 s for the next round to begin.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests : ArenaTest
{
    static List<BotUnit> Bots => GameManager.instance.activeBots_List;

    static void KillAllBut(int survivor)
    {
        // ToList snapshots the bots first, so the loop is unaffected if killing changes the list.
        foreach (BotUnit bot in Bots.Where(b => b.playerId != survivor).ToList())
        {
            bot.Kill();
        }
    }

    [Fact]
    public void ADeathPlaysItsSoundCheersAndLaunchesTheHeadOnce()
    {
        StartMatch(4);
        // The animated model's first child is taken as the head.
        GameObject model = Bot(2).GetComponentInChildren<Animator>().gameObject;
        Transform head = model.transform.GetChild(0);
        Bot(2).Kill();
        Engine.Run(0.7f);

        Assert.Contains("sound death", output.ToString());
        Assert.All(GameObject.FindWithTag("Crew").GetComponentsInChildren<Animator>(), crew => Assert.True(crew.GetBool("cheer")));
        Assert.Matches("shown .*/Model/HeadSmoke", output.ToString());
        Assert.Same(LevelSettings.instance.spawnedPartsParent.transform, head.parent);
        Assert.True(head.position.y > 1.5f);
        // Detaching again adds no second Rigidbody under the head.
        model.SendMessage("DetachHead");
        Assert.Single(head.GetComponentsInChildren<Rigidbody>());
    }

    [Fact]
    public void TheBabyBotCarriesItsPlayersLooksAndDropsABomb()
    {
        StartMatch(4);
        Bot(2).Kill();
        Engine.Run(2);
        BotBoy baby = Object.FindObjectOfType<BotBoy>();
        MaterialPropertyBlock ring = new MaterialPropertyBlock();
        baby.GetComponentInChildren<SpriteRenderer>().GetPropertyBlock(ring);

        // Ring and texture are indexed by playerId - 1, so player 2 uses index 1.
        Assert.Same(GameManager.instance.botRings[1], ring.GetTexture("_MainTex"));
        Assert.Same(GameManager.instance.botTextures[1], baby.GetComponent<Renderer>().material.mainTexture);
        Transform bomb = Object.FindObjectOfType<bombController>().transform;
        Assert.Same(LevelSettings.instance.spawnedPartsParent.transform, bomb.parent);
        // The bomb lands exactly 2 units from the baby bot.
        Assert.Equal(2, Vector3.Distance(baby.transform.position, bomb.position), 3);
        Assert.Contains("sound bomb drop", output.ToString());
    }

    [Fact]
    public void TheBombExplodesAndIsGone()
    {
        StartMatch(4);
        GameObject bomb = Object.Instantiate(Arena.bombPrefab, new Vector3(3, 0, 3), Quaternion.identity);
        // Within 3.1 s of spawning, the bomb destroys itself and logs its explosion.
        Engine.Run(3.1f);

        Assert.True(bomb == null);
        Assert.Contains("instantiated ExplosionFX", output.ToString());
    }

    [Fact]
    public void TheLastOneStandingScoresAndEveryBotIsRemoved()
    {
        StartMatch(4);
        // A copy is kept because Bots empties once the round ends. Index 0 is player 1.
        List<BotUnit> bots = Bots.ToList();
        KillAllBut(1);

        Assert.True(bots[0].GetComponentInChildren<Animator>().GetBool("won"));
        Assert.All(bots.Skip(1), bot => Assert.True(bot.GetComponentInChildren<Animator>().GetBool("reset")));
        // The score for player 1 is stored at index 0 and shown as the text "1".
        Assert.Equal(1, GameManager.instance.playerScores[0]);
        Assert.Equal("1", Arena.scoreTexts[0].text);
        // The camera stops following, and its position must stay fixed until every bot is
        // destroyed about 2.1 s later.
        Assert.False(cameraTarget.instance.follow);
        Assert.Empty(cameraTarget.instance.targets);
        Vector3 cameraAt = cameraTarget.instance.transform.position;

        Engine.Run(2.1f);
        Assert.All(bots, bot => Assert.True(bot == null));
        Assert.Equal(cameraAt, cameraTarget.instance.transform.position);
    }

    [Fact]
    public void TheCameraFollowsTheMiddleOfTheLivingBots()
    {
        StartMatch(4);
        Bot(2).Kill();
        Engine.Run(0.1f);

        Vector3 cameraAt = cameraTarget.instance.transform.position;
        // The middle of bots 1, 3 and 4 is at x = -10/3 and z = -2, meaning their coordinates sum
        // to -10 and -6.
        Assert.Equal(-10f / 3, cameraAt.x, 2);
        Assert.Equal(-2, cameraAt.z, 2);
    }

    [Fact]
    public void NewRoundsKeepTheScoresAndSweepEveryThirdRound()
    {
        StartMatch(4);
        int newRounds = 0;
        GameManager.instance.NewRound += () => newRounds++;
        KillAllBut(1);
        // 3.5 s after the round ends, exactly one NewRound fires with four live bots, and the
        // camera follows again.
        Engine.Run(3.5f);

        Assert.Equal(1, newRounds);
        Assert.Equal(4, Bots.Count);
        Assert.All(Bots, bot => Assert.True(bot.alive));
        Assert.True(cameraTarget.instance.follow);
        Assert.Equal("1", Arena.scoreTexts[0].text);
        // A part spawned during the first round is kept to detect the sweep.
        Transform part = LevelSettings.instance.spawnedPartsParent.transform.GetChild(0);

        KillAllBut(1);
        Engine.Run(3.5f);
        // The second round end keeps the part, but one frame after the third it is destroyed.
        Assert.True(part != null);
        KillAllBut(1);
        Engine.Step(1f / 60);
        Assert.True(part == null);
    }

    [Fact]
    public void BotsNeverResetAreRemovedAfterSixSeconds()
    {
        StartMatch(4);
        BotUnit stuck = Bot(3), alsoStuck = Bot(4);
        // With animators off, bots 3 and 4 never reach reset.
        stuck.GetComponentInChildren<Animator>().enabled = false;
        alsoStuck.GetComponentInChildren<Animator>().enabled = false;
        KillAllBut(1);
        Engine.Run(4);

        // At 4 s only the stuck bots remain. By 7 s they are removed and four new bots exist.
        Assert.Equal(new[] { stuck, alsoStuck }, Bots);
        Engine.Run(3);
        Assert.True(stuck == null && alsoStuck == null);
        Assert.Equal(4, Bots.Count);
    }

    [Fact]
    public void TheLeaderKeepsTheLeadOnATie()
    {
        StartMatch(4);
        KillAllBut(1);
        Engine.Run(3.5f);
        Assert.Equal(1, GameManager.instance.highestScore);
        Assert.Same(Bot(1).gameObject, GameManager.instance.leadingPlayer);

        KillAllBut(2);
        // At 1 to 1 the lead stays with bot 1. Bot 2 takes it only with a second win.
        Assert.Same(Bot(1).gameObject, GameManager.instance.leadingPlayer);
        Engine.Run(3.5f);
        KillAllBut(2);
        Assert.Equal(2, GameManager.instance.highestScore);
        Assert.Same(Bot(2).gameObject, GameManager.instance.leadingPlayer);
    }
}
