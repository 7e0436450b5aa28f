/*
 * Holds a content string and a DialogueUI reference; Interact does nothing.
 */
using TMPro;
using UnityEngine;

public class Interactable : MonoBehaviour
{
    public string content; 
    public DialogueUI dialogueUI;
    protected void Interact()
    {
        
    }
}
