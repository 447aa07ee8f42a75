/*
 * Shows a one-time unlock message after the gift flag check. On start it takes the UI manager's
 * message window if there is one, and checks the saved flags: "Gift" must not be "OK",
 * "Character11" must be "OK", and the map's totalGift must be under 25. When all three hold, a
 * coroutine waits half a second and then waits for any pending unlock window to close before
 * showing its own.
 */
using UnityEngine;
using System.Collections;

public class CorrecGontran : MonoBehaviour
{
	public string nameMessage;
	public string titreMessage;
	public Sprite imageMessage;
	[TextArea(2,10)]
	public string textMessage;

	public bool alreadyUnlocked;

	MessageWindow messageWindow;

	// Use this for initialization
	void Start ()
	{
		if (Singleton<UIManager>.Instance != null && Singleton<UIManager>.Instance.messageWindow != null) {
			messageWindow = Singleton<UIManager>.Instance.messageWindow;
		}

		if (PlayerPrefs.GetString ("Gift") != "OK" && PlayerPrefs.GetString ("Character11") == "OK" && Singleton<Map>.Instance.totalGift < 25) {
			TryToUnlockMessage ();
		}
	}

	public void TryToUnlockMessage ()
	{
		StartCoroutine (TryToUnlockMessageRoutine ());
	}

	IEnumerator TryToUnlockMessageRoutine ()
	{
		yield return new WaitForSeconds (0.5f);

		if (messageWindow != null) {
			while (messageWindow.isWaitingForUnlockWindow) {
				yield return null;
				yield return null;
			}

			// Clearing this flag makes the Start check fail on later loads, so the message is not
			// queued again until something sets the flag back to "OK".
			PlayerPrefs.SetString ("Character11", string.Empty);

			messageWindow.isWaitingForUnlockWindow = true;
			messageWindow.ShowUnlockMessage (titreMessage, imageMessage, textMessage, true);
		}
	}
}
