using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TeleportManager : MonoBehaviour
{
    public TeleportPad[] teleportPads; // Array to hold the references to the teleport pads.
    public FadeScreen fadeScreen; // Reference to the fade screen script.

    private bool isTeleporting;

    /// <summary>
    /// Repeated calls are ignored until the current fade-and-move sequence finishes.
    /// </summary>
    public void TeleportPlayer(int padID, GameObject player)
    {
        if (isTeleporting)
            return;

        isTeleporting = true;
        StartCoroutine(TeleportSequence(padID, player));
    }

    private IEnumerator TeleportSequence(int padID, GameObject player)
    {
        // Fade screen (start to cover in black)
        yield return fadeScreen.FadeIn();

        // Find the teleport pad that matches the given ID
        TeleportPad targetPad = GetTargetPad(padID);

        if (targetPad != null)
        {
            // Move the player to the position of the target pad
            player.transform.position = targetPad.transform.position;
        }

        // Fade out (reveal the new scene or destination)
        yield return fadeScreen.FadeOut();

        isTeleporting = false;
    }

    /// <summary>
    /// Returns the first pad whose ID differs from the given one, so it suits a pair of pads; with
    /// more pads it always picks the earliest different one.
    /// </summary>
    private TeleportPad GetTargetPad(int padID)
    {
        foreach (TeleportPad pad in teleportPads)
        {
            if (pad.padID != padID) // Find the destination pad
            {
                return pad;
            }
        }
        return null;
    }
}
