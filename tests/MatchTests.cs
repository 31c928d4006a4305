/*
 * These tests check match setup and GameManager start-up. With two gamepads, ids 1 to 4 exist, the
 * first two are players, all are alive, every score panel is shown and no exception is logged. The
 * second test checks that a second GameManager removes itself and the first stays the instance.
 * After each Engine.Unload, it builds managers without LevelSettings, or with a partial one, and
 * checks the error lines logged.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests : ArenaTest
{
    [Fact]
    public void TwoGamepadsStartAMatchOfTwoPlayersAndTwoAIBots()
    {
        StartMatch(2);

        Assert.Equal(new[] { 1, 2, 3, 4 }, GameManager.instance.activeBots_List.Select(b => b.playerId));
        Assert.Equal(new[] { true, true, false, false }, GameManager.instance.activeBots_List.Select(b => b.isPlayer));
        Assert.All(GameManager.instance.activeBots_List, b => Assert.True(b.alive));
        Assert.Equal(4, GameManager.instance.livingUnits);
        Assert.All(GameManager.instance.scoreObjects, panel => Assert.True(panel.activeSelf));
        Assert.DoesNotContain("Exception", output.ToString());
    }

    [Fact]
    public void ASecondManagerRemovesItselfAndMissingSettingsAreReported()
    {
        Arena.Load(0);
        GameManager first = GameManager.instance;
        GameManager second = new GameObject("GameManager").AddComponent<GameManager>();
        // The extra manager is gone only after a frame has run.
        Engine.Step(1f / 60);
        Assert.Same(first, GameManager.instance);
        // Unity's == null is true once the object is destroyed.
        Assert.True(second == null);

        Engine.Unload();
        new GameObject("GameManager").AddComponent<GameManager>();
        Assert.Contains("Error: Manager could not find LevelSettings", output.ToString());

        Engine.Unload();
        new GameObject("LevelSettings").AddComponent<LevelSettings>().spawnedPartsParent = new GameObject("SpawnedParts");
        new GameObject("GameManager").AddComponent<GameManager>();
        Assert.Contains("Error: LevelSettings.roundsTilSweap is set to 0", output.ToString());
    }
}
