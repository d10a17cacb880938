// Plain stand-in for the Rewired input plug-in, not Rewired itself: only the members that the game
// calls. Every player reads the keyboard through one map, which the host sets as Rewired's Input
// Manager would hold it; vibration prints a line, as there is no controller.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        /// <summary>
        /// Action id to the key that the keyboard map binds to it.
        /// </summary>
        public static readonly Dictionary<int, KeyCode> keyboardMap = new Dictionary<int, KeyCode>();
        public static readonly PlayerHelper players = new PlayerHelper();

        public class PlayerHelper
        {
            readonly Player player = new Player();

            public Player GetPlayer(int playerId)
            {
                return player;
            }
        }
    }

    public class Player
    {
        public bool GetButtonDown(int actionId)
        {
            return ReInput.keyboardMap.TryGetValue(actionId, out KeyCode key) && Input.GetKeyDown(key);
        }

        public void SetVibration(int motorIndex, float motorLevel, float duration)
        {
            Engine.Print(string.Format(CultureInfo.InvariantCulture, "vibration: motor {0} level {1} for {2} s", motorIndex, motorLevel, duration));
        }
    }
}
