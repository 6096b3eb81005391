using UnityEngine;
using Rewired;

/// <summary>
/// Publishes each Globals.Buttons value whose Rewired action of the same name was pressed this frame.
/// </summary>
public class InputManager : MonoBehaviour
{
    public int PlayerID;

    void Update()
    {
        Player player = ReInput.players.GetPlayer(PlayerID);
        foreach (Globals.Buttons button in System.Enum.GetValues(typeof(Globals.Buttons)))
        {
            if (player.GetButtonDown(button.ToString()))
            {
                EventRouter.Publish(button);
            }
        }
    }
}
