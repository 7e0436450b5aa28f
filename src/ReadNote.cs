/*
 * While the player overlaps this note's trigger, Update shows a prompt every frame and toggles the
 * note image on left click or E. When the player is away, the image is hidden. Trigger enter and
 * exit from objects tagged Player set the flag that Update reads.
 */
using UnityEngine;

public class ReadNote : MonoBehaviour
{
    public DialogueUI dialogueUI;
    [SerializeField]
    private GameObject noteImage;
    private bool playerIsNearNote;

    private void Update()
    {
       if(playerIsNearNote)
        {
            dialogueUI.ShowText("Found a note, press E to read it.");
            // Either input toggles the image, so one press opens it and the next closes it.
            if(Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.E))
            {
                if(noteImage.activeSelf)
                {
                    noteImage.SetActive(false);
                }
                else
                {
                    noteImage.SetActive(true);
                }

            }
                
        }
       else
        {
            if(noteImage.activeSelf)
            {
                noteImage.SetActive(false);
            }
        }

    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.CompareTag("Player"))
        {
            playerIsNearNote = true;
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            playerIsNearNote = false;
        }
    }
}
