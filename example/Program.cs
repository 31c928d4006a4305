// The start: loads the arena with N gamepads connected (0 to 4), then runs frames of 1/60 s and
// reads the gamepads from standard input, one command a line:
//   wait S            runs S seconds, then prints a status
//   P ACTION          presses a button of player P (1 to 4) for one frame
//   P ACTION VALUE    holds an axis of player P at VALUE
using System;
using System.Globalization;
using System.Linq;
using Rewired;
using UnityEngine;

public static class Program
{
    static readonly string[] buttons = { "Fire", "Dash", "StartButton", "DPad_Left", "DPad_Right", "DPad_Up", "DPad_Down" };
    static readonly string[] axes = { "Move Horizontal", "Move vertical", "Steer" };

    public static void Main(string[] args)
    {
        int gamepads = args.Length > 0 && int.TryParse(args[0], out int count) ? Math.Clamp(count, 0, 4) : 0;
        Arena.Load(gamepads);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0 && !Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
            {
                Console.WriteLine("error: can't read '" + line + "'");
            }
        }
    }

    static bool Command(string[] words)
    {
        if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) && seconds >= 0)
        {
            Engine.Run(seconds);
            Console.WriteLine(Status());
            return true;
        }
        if (words.Length < 2 || !int.TryParse(words[0], out int id) || id < 1 || id > 4)
        {
            return false;
        }
        Player player = ReInput.players.GetPlayer(id - 1);
        string action = string.Join(" ", words.Skip(1));
        string axis = string.Join(" ", words.Skip(1).SkipLast(1));
        if (buttons.Contains(action))
        {
            player.Press(action);
            return true;
        }
        if (axes.Contains(axis) && float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
        {
            player.Hold(axis, value);
            return true;
        }
        return false;
    }

    static string Status()
    {
        string status = $"status: time {Time.time:0.00}, time scale {Time.timeScale:0.00}, pause menu {(Arena.pauseMenu.activeSelf ? "shown" : "hidden")}, scores {string.Join(" ", Arena.scoreTexts.Select(t => t.text))}";
        foreach (BotUnit bot in GameManager.instance.activeBots_List.Where(b => b != null))
        {
            Vector3 at = bot.transform.position;
            status += $"\n  bot {bot.playerId} {(bot.GetComponent<PlayerMovement>() ? "player" : "AI")} {(bot.alive ? "alive" : "dead")} at ({at.x:0.00}, {at.z:0.00})";
        }
        return status;
    }
}
