/*
 * Runs the home screen. On start it may switch the saved "Mode" from "Classique" to "Calendrier"
 * when the "MAJ02" flag is "OK". If a dialogue manager is assigned, it waits for that dialogue to
 * finish. It then shows or hides the character images from PlayerPrefs flags and fades the screen
 * in. GoToMap is the exit path: it plays a sound, fades out, stores -1 or 0 in "SceneToLoad"
 * depending on whether a creature name is saved, and loads "LoadingScreen".
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Accueil : MonoBehaviour
{
    public ScreenFader screenfader;
    public DialogueManagerAccueil dialogueManager;
    public Image[] spriteCacaList;

    void Start()
    {
        if (PlayerPrefs.GetString("Mode") == "Classique" && PlayerPrefs.GetString("MAJ02") == "OK")
        {
            PlayerPrefs.SetString("Mode", "Calendrier");
        }

        if (dialogueManager != null)
        {
            StartCoroutine(Debut());
        }
        else
        {
            // Passing true skips the wait loop, which would otherwise read the missing dialogue
            // manager.
            StartCoroutine(Debut(true));
        }
    }

    IEnumerator Debut(bool finished = false)
    {
        yield return null;

        if (!finished)
        {
            while (!dialogueManager.finished)
            {
                yield return null;
            }
        }

        // Slot 0 is hidden when no creature name has been saved yet.
        if (PlayerPrefs.GetString("CharacterName") == string.Empty)
        {
            spriteCacaList[0].gameObject.SetActive(false);
        }

        // Slots from 1 upward follow their own flag, so for i = 3 the key read is "Character3".
        for (int i = 1; i < spriteCacaList.Length; i++)
        {
            if (PlayerPrefs.GetString("Character" + i) != "OK")
            {
                spriteCacaList[i].gameObject.SetActive(false);
            }
            else
            {
                spriteCacaList[i].gameObject.SetActive(true);
            }
        }

        // Slot 13 is forced on after the loop, overriding whatever "Character13" decided; this
        // needs at least 14 images in the list.
        if (PlayerPrefs.GetString("ChezPapi01") == "OK")
        {
            spriteCacaList[13].gameObject.SetActive(true);
        }

        if (screenfader != null)
        {
            screenfader.gameObject.SetActive(true);
            screenfader.FadeEnter(1.5f);
        }
    }

    public void GoToMap()
    {
        StartCoroutine(GoToMapRoutine());
    }

    IEnumerator GoToMapRoutine()
    {
        if (Singleton<SoundManager>.Instance != null)
        {
            Singleton<SoundManager>.Instance.PlayWinSound(0, false);
        }

        if (screenfader != null) { screenfader.FadeExit(0.6f); }
        // The wait matches the 0.6-second fade, so the scene changes only once the screen is dark.
        yield return new WaitForSeconds(0.6f);

        string name = PlayerPrefs.GetString("CharacterName");

        if (name == string.Empty)
        {
            PlayerPrefs.SetInt("SceneToLoad", -1);
        }
        else
        {
            PlayerPrefs.SetInt("SceneToLoad", 0);
        }
        SceneManager.LoadScene("LoadingScreen");
    }
}
