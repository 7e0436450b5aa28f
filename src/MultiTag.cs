using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives its object several tags beside Unity's single one.
/// </summary>
public class MultiTag : MonoBehaviour
{
    [SerializeField]
    private List<string> tags = new List<string>();
    [SerializeField]
    private string keyCardName;

    public bool HasTag(string tag)
    {
        return tags.Contains(tag);
    }

    public void LogTags()
    {
        Debug.Log("Tags: " + string.Join(", ", tags));
    }

    public string GetKeyCardName()
    {
        return keyCardName;
    }
}
