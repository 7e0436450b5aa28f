using UnityEngine;

public class TeleportPad : MonoBehaviour
{
    public int padID; // Unique ID for each pad to track which one leads where.
    private TeleportManager teleportManager; // Reference to the TeleportManager.
    /// <summary>
    /// Cleared only on exit, so arriving on the destination pad does not trigger another teleport
    /// until the player steps off and back on.
    /// </summary>
    private bool playerOnPad;

    private void Start()
    {
        // Looks up the manager once; with no TeleportManager in the scene the trigger call fails.
        teleportManager = FindObjectOfType<TeleportManager>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player") && !playerOnPad)
        {
            playerOnPad = true;
            teleportManager.TeleportPlayer(padID, other.gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            playerOnPad = false;
        }
    }
}
