// Stand-in for the Rewired input plug-in: the four players and the gamepads connected. Buttons are
// pressed and axes held through the stand-in's own members (Connect, Press, Hold); a vibration is
// printed.
using System.Collections.Generic;
using System.Linq;
using Rewired.Internal;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public static PlayerHelper players { get; } = new PlayerHelper();
        public static ControllerHelper controllers { get; } = new ControllerHelper();

        /// <summary>Connects this many gamepads and gives the four players fresh ones.</summary>
        public static void Connect(int gamepads)
        {
            controllers.joystickCount = gamepads;
            players.Players = Enumerable.Range(0, 4).Select(id => new Player(id)).ToList();
        }

        public class PlayerHelper
        {
            public IList<Player> Players { get; internal set; } = new List<Player>();

            public Player GetPlayer(int playerId) => Players[playerId];
        }

        public class ControllerHelper
        {
            public int joystickCount { get; internal set; }
        }
    }

    public class Player
    {
        public readonly int id;
        readonly GamepadState gamepad = new GamepadState();

        internal Player(int id)
        {
            this.id = id;
        }

        /// <summary>True in the one frame after the press.</summary>
        public bool GetButtonDown(string actionName) => gamepad.pressedFor.GetValueOrDefault(actionName, -1) == Time.frameCount;

        public float GetAxisRaw(string actionName) => gamepad.held.GetValueOrDefault(actionName);

        public void SetVibration(int motorIndex, float motorLevel, float duration)
        {
            Engine.Print($"vibration player {id + 1} motor {motorIndex} level {motorLevel} for {duration} s");
        }

        public void SetVibration(int motorIndex, float motorLevel, float duration, bool stopOtherMotors)
        {
            SetVibration(motorIndex, motorLevel, duration);
        }

        public void Press(string actionName) => gamepad.pressedFor[actionName] = Time.frameCount + 1;

        public void Hold(string actionName, float value) => gamepad.held[actionName] = value;
    }
}

namespace Rewired.Internal
{
    /// <summary>One gamepad's state: the frame each button's press counts in, and the axes held.</summary>
    public class GamepadState
    {
        internal readonly Dictionary<string, int> pressedFor = new Dictionary<string, int>();
        internal readonly Dictionary<string, float> held = new Dictionary<string, float>();
    }
}
