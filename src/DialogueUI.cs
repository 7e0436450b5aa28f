using TMPro;
using UnityEngine;

public class DialogueUI : MonoBehaviour
{
    public TextMeshProUGUI contentText; // The text where the clue will be shown.

    public void Start()
    {
        // Requires a child named "GuideText" with a TextMeshProUGUI component.
        contentText = transform.Find("GuideText").GetComponent<TextMeshProUGUI>();
    }
    public void ShowText(string content)
    {
        contentText.text = content;
        // Showing text also reactivates the panel after HideText.
        gameObject.SetActive(true); // Enable the UI
    }

    public void HideText()
    {
        gameObject.SetActive(false); // Disable the UI
    }
}
