using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Covers the screen with the black Image beside it, changing its alpha one step a frame.
/// </summary>
public class FadeScreen : MonoBehaviour
{
    [SerializeField]
    private float fadeDuration = 1f;

    public IEnumerator FadeIn()
    {
        return Fade(0, 1);
    }

    public IEnumerator FadeOut()
    {
        return Fade(1, 0);
    }

    private IEnumerator Fade(float from, float to)
    {
        Image image = GetComponent<Image>();
        Color color = image.color;
        for (float time = 0; time < fadeDuration; time += Time.deltaTime)
        {
            color.a = from + (to - from) * time / fadeDuration;
            image.color = color;
            yield return null;
        }
        color.a = to;
        image.color = color;
    }
}
