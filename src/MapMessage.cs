using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A one-off map message shown once its condition is met, remembered under its nameMessage key in
/// PlayerPrefs.
/// </summary>
public class MapMessage : MonoBehaviour {

	public string nameMessage;
	public string titreMessage;
	public Sprite imageMessage;
	[TextArea(2,10)]
	public string textMessage;
	public UnlockType unlockType;
	public int scoreToUnlock;
	public bool alreadyUnlocked;
	public bool alwaysShowMessage;

	private MessageWindow messageWindow;

	public enum UnlockType {
		StarsLevel,
		StarsTotal,
		GiftTotal,
		Date
	};

	// Use this for initialization
	void Start () {

		// On appel la fenetre de message
		if (UIManager.Instance != null && UIManager.Instance.messageWindow != null) {
			messageWindow = UIManager.Instance.messageWindow;
		}

		// Si on possède déjà ce message, ne pas le montrer
		if (PlayerPrefs.GetString (nameMessage) == "OK") {
			alreadyUnlocked = true;
		} else {
			alreadyUnlocked = false;
		}

		// alwaysShowMessage ignores the saved flag, so the message can show on every visit.
		if (alwaysShowMessage == true) {
			alreadyUnlocked = false;
		}

		// On lance l'affichage si pas encore obtenu
		if (alreadyUnlocked == false) {
			TryToUnlockMessage ();
		} 
	}


	public void TryToUnlockMessage () {
		StartCoroutine (TryToUnlockMessageRoutine ());
	}

	IEnumerator TryToUnlockMessageRoutine () {
		yield return new WaitForSeconds (0.5f);

		if (messageWindow != null) {
			// Waits while another unlock message is open, so messages show one at a time.
			while (messageWindow.isWaitingForUnlockWindow == true) {
				yield return null;
			}

			// Déblocage du message si le score est suffisant
			if (alreadyUnlocked == false && Map.Instance != null) {
				// Only StarsTotal and Date are checked; for StarsLevel and GiftTotal the score
				// stays 0, so they unlock only when scoreToUnlock is 0 or less.
				int score = 0;

				if (unlockType == UnlockType.StarsTotal) {
					score = Map.Instance.totalStars;
				} 

				// Date is MMdd, so scoreToUnlock 1224 matches from 24 December to 31 December, but
				// not in January.
				if (unlockType == UnlockType.Date) {
					score = Map.Instance.Date;
				}

				if (score >= scoreToUnlock) {
					PlayerPrefs.SetString (nameMessage, "OK");
					// The flag is set before showing the message, which makes other pending
					// messages wait.
					messageWindow.isWaitingForUnlockWindow = true;
					messageWindow.ShowUnlockMessage (titreMessage, imageMessage, textMessage, false);
				}
			}
		}
	}
}
