using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Fades the Image on its own object. A new fade replaces one still running.
/// </summary>
public class ScreenFader : MonoBehaviour
{
    // Alpha behind an open window
    const float dimAlpha = 0.6f;

    /// <summary>
    /// A scene comes in: the screen clears from opaque.
    /// </summary>
    public void FadeEnter(float timeToFade)
    {
        Fade(1f, 0f, timeToFade);
    }

    /// <summary>
    /// A scene is left: the screen goes opaque.
    /// </summary>
    public void FadeExit(float timeToFade)
    {
        Fade(0f, 1f, timeToFade);
    }

    /// <summary>
    /// Dims the screen behind a window.
    /// </summary>
    public void FadeOn(float timeToFade)
    {
        Fade(Alpha(), dimAlpha, timeToFade);
    }

    public void FadeOff(float timeToFade)
    {
        Fade(Alpha(), 0f, timeToFade);
    }

    float Alpha()
    {
        Image image = GetComponent<Image>();
        return image != null ? image.color.a : 0f;
    }

    void Fade(float startAlpha, float targetAlpha, float timeToFade)
    {
        Image image = GetComponent<Image>();
        if (image != null)
        {
            StopAllCoroutines();
            StartCoroutine(FadeRoutine(image, startAlpha, targetAlpha, timeToFade));
        }
    }

    IEnumerator FadeRoutine(Image image, float startAlpha, float targetAlpha, float timeToFade)
    {
        Color color = image.color;
        float elapsedTime = 0f;

        while (elapsedTime < timeToFade)
        {
            color.a = startAlpha + (targetAlpha - startAlpha) * elapsedTime / timeToFade;
            image.color = color;
            yield return null;
            elapsedTime += Time.deltaTime;
        }

        color.a = targetAlpha;
        image.color = color;
    }
}
