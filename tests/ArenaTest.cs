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

    /// <summary>Loads the arena and plays until the spawn clip has released the bots.</summary>
    protected static void StartMatch(int gamepads)
    {
        Arena.Load(gamepads);
        Engine.Run(2.1f);
    }

    protected static BotUnit Bot(int playerId) => GameManager.instance.activeBots_List.First(b => b.playerId == playerId);

    protected static Player Pad(int playerId) => ReInput.players.GetPlayer(playerId - 1);
}
