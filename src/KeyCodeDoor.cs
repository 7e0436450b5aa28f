/*
 * Opens the door by deactivating the GameObject it sits on.
 */
using UnityEngine;

public class KeyCodeDoor : MonoBehaviour
{
    public void OpenDoor()
    {
        gameObject.SetActive(false);
    }
}
