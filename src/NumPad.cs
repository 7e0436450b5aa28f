/*
 * Appends pressed digits to the display text and checks that whole text against the password on
 * Execute. On a match it opens the linked door and hides itself after one second.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class NumPad : MonoBehaviour
{

    [SerializeField]
    private TextMeshProUGUI contentText;

    [SerializeField]
    private string passWord;

    [SerializeField]
    private KeyCodeDoor keyCodeDoor;
   
    public void print(int num) {
       contentText.text += num;
    }

    public void Execute()
    {
        // Digits keep appending after a shown INCORRECT message, so Clear is needed before a retry
        // can match.
        if (contentText.text == passWord)
        {
            contentText.text = "ACCESS";
            keyCodeDoor.OpenDoor();
            StartCoroutine(DisableSelf());
        }
        else
            contentText.text = "INCORRECT";
    }

    public void Clear() {
        contentText.text = "";
    }

    public IEnumerator DisableSelf()
    {
        yield return new WaitForSeconds(1f); 
        gameObject.SetActive(false); 
    }
}
