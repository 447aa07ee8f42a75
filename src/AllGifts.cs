/*
 * Shows a one-time unlock message once the map's gift total reaches 25. This happens only if the
 * "Trophees" flag is not "OK" and this message's own key, nameMessage, has not been set yet. After
 * half a second it waits for the shared message window to be free, then claims the window, marks
 * the key and shows the message.
 */
using UnityEngine;
using System.Collections;

public class AllGifts : MonoBehaviour {
    public string nameMessage;
    public string titreMessage;
    public Sprite imageMessage;
    [TextArea(2,10)]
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
            if (Singleton<Map>.Instance.totalGift >= 25)
            {
                if (PlayerPrefs.GetString("Trophees") != "OK")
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
            // isWaitingForUnlockWindow acts as a busy flag shared by unlock messages: wait while
            // another one holds the window, then claim it before showing.
            while (messageWindow.isWaitingForUnlockWindow)
            {
                yield return null;
                yield return null;
            }
            // The key is saved before display, so later starts skip this message.
            PlayerPrefs.SetString(nameMessage, "OK");
            messageWindow.isWaitingForUnlockWindow = true;
            messageWindow.ShowUnlockMessage(titreMessage, imageMessage, textMessage);
        }
    }
}
