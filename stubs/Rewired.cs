// Stand-in for Rewired, the input library: not Rewired itself. The host presses actions and sets
// axes; a press is seen by GetButtonDown for exactly one frame.
using System.Collections.Generic;

namespace Rewired
{
    public static class ReInput
    {
        public static readonly Players players = new Players();

        internal static void NextFrame()
        {
            foreach (Player p in players.All.Values)
            {
                p.Down = p.Pressed;
                p.Pressed = new HashSet<string>();
            }
        }
    }

    public class Players
    {
        internal readonly Dictionary<int, Player> All = new Dictionary<int, Player>();

        public Player GetPlayer(int playerId)
        {
            if (!All.ContainsKey(playerId)) All[playerId] = new Player();
            return All[playerId];
        }
    }

    public class Player
    {
        public readonly Controllers controllers = new Controllers();
        internal HashSet<string> Pressed = new HashSet<string>(), Down = new HashSet<string>();
        readonly Dictionary<string, float> Axes = new Dictionary<string, float>();

        public bool GetButtonDown(string actionName) => Down.Contains(actionName);
        public float GetAxis(string actionName) => Axes.TryGetValue(actionName, out float v) ? v : 0f;

        // The host's side: a press is seen in the next frame only
        public void Press(string actionName) => Pressed.Add(actionName);
        public void SetAxis(string actionName, float value) => Axes[actionName] = value;
    }

    public class Controllers
    {
        public int joystickCount;
    }
}
