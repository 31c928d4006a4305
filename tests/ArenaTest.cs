using System.IO;
using System.Linq;
using Rewired;
using UnityEngine;
using Xunit;

// The scene is static: tests run one at a time, each on a freshly loaded arena.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class ArenaTest
{
    protected readonly StringWriter output = new StringWriter();

    protected ArenaTest()
    {
        Engine.output = output;
    }

    protected static BotUnit Bot(int playerId) => GameManager.instance.activeBots_List.First(b => b.playerId == playerId);

    protected static Player Pad(int playerId) => ReInput.players.GetPlayer(playerId - 1);
}
