using UnityEngine;
using System.Collections;

/// <summary>
/// Plays each sound through an AudioSource of its own, and fades the music.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    public AudioClip[] playerClips;
    public AudioClip[] winClips;
    public AudioClip[] uiClips;
    public AudioSource musicSource;

    const float lowPitch = 0.95f;
    const float highPitch = 1.05f;

    /// <summary>
    /// Plays one clip at a point; its AudioSource is removed once the clip is over when
    /// destroyWhenDone is set.
    /// </summary>
    public void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, bool randomizePitch, bool destroyWhenDone)
    {
        if (clip != null)
        {
            GameObject go = new GameObject("SoundFX " + clip.name);
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            if (randomizePitch)
            {
                source.pitch = Random.Range(lowPitch, highPitch);
            }
            source.Play();

            if (destroyWhenDone)
            {
                StartCoroutine(DestroyWhenDoneRoutine(go, clip.length));
            }
        }
    }

    IEnumerator DestroyWhenDoneRoutine(GameObject go, float length)
    {
        yield return new WaitForSeconds(length);
        Destroy(go);
    }

    public void PlayWinSound(int index, bool randomizePitch = true)
    {
        PlayClipAtPoint(winClips[index], Vector3.zero, 1f, randomizePitch, true);
    }

    public void PlayerSound(int index, float volume = 1f)
    {
        PlayClipAtPoint(playerClips[index], Vector3.zero, volume, false, true);
    }

    public void UISound(int index)
    {
        PlayClipAtPoint(uiClips[index], Vector3.zero, 1f, false, true);
    }

    /// <summary>
    /// The music's volume moves to the target over the time; stopWhenDone then stops it.
    /// </summary>
    public void FadeMusic(float volume, float timeToFade, bool stopWhenDone = false)
    {
        if (musicSource != null)
        {
            StartCoroutine(FadeMusicRoutine(volume, timeToFade, stopWhenDone));
        }
    }

    IEnumerator FadeMusicRoutine(float volume, float timeToFade, bool stopWhenDone)
    {
        float startVolume = musicSource.volume;
        float elapsedTime = 0f;

        while (elapsedTime < timeToFade)
        {
            musicSource.volume = startVolume + (volume - startVolume) * elapsedTime / timeToFade;
            yield return null;
            elapsedTime += Time.deltaTime;
        }

        musicSource.volume = volume;
        if (stopWhenDone)
        {
            musicSource.Stop();
        }
    }
}
