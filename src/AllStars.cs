/*
 * Shows a one-time unlock message once the map's star total reaches 75. This happens only if the
 * "Gift" flag is not "OK" and this message's key, nameMessage, is not yet set. After half a second
 * it waits until the shared message window is free, marks the key, clears the "Character11" flag
 * and shows the message.
 */
using UnityEngine;
using System.Collections;

public class AllStars : MonoBehaviour {
    public string nameMessage;
    public string titreMessage;
    public Sprite imageMessage;
    [TextArea(2, 10)]
    public string textMessage;
    public bool alreadyUnlocked = false;
    private MessageWindow messageWindow;

    void Start()
    {
        if (Singleton<UIManager>.Instance != null)
        {
            if (Singleton<UIManager>.Instance.messageWindow != null)
            {
                messageWindow = Singleton<UIManager>.Instance.messageWindow;
            }
        }

        if (Singleton<Map>.Instance != null)
        {
            if (Singleton<Map>.Instance.totalStars >= 75)
            {
                if (PlayerPrefs.GetString("Gift") != "OK")
                {
                    if (PlayerPrefs.GetString(nameMessage) != "OK")
                    {
                        TryToUnlockMessage();
                    }
                }
            }
        }
    }

    public void TryToUnlockMessage()
    {
        StartCoroutine(TryToUnlockMessageRoutine());
    }
    IEnumerator TryToUnlockMessageRoutine()
    {
        yield return new WaitForSeconds(0.5f);
        if (messageWindow != null)
        {
            // Waits while another unlock message holds the shared window, then sets the flag
            // itself so the next one waits in turn.
            while (messageWindow.isWaitingForUnlockWindow)
            {
                yield return null;
                yield return null;
            }
            PlayerPrefs.SetString(nameMessage, "OK");
            // Clearing "Character11" makes Accueil hide image slot 11 on its next start.
            PlayerPrefs.SetString("Character11", string.Empty);
            messageWindow.isWaitingForUnlockWindow = true;
            messageWindow.ShowUnlockMessage(titreMessage, imageMessage, textMessage);
        }
    }
}
