/*
 * Shows a tutorial as a series of pages through the shared MessageWindow. Start marks it done when
 * the key tutoName is saved as "OK", unless alwaysShowMessage is set. StartTuto raises
 * GameManager.startTuto, shows each page, waits for PageSuivante, then saves the key.
 */
using UnityEngine;
using System.Collections;
using System;

public class Tuto : MonoBehaviour
{
	public string tutoTitre;
	public string tutoName;
	public bool alreadyDone;
	public bool alwaysShowMessage;
	public bool isWaiting;

	[Serializable]
	public class TutoPage
	{
		public Sprite tutoImage;
		public bool levelImage;
		[TextArea(2, 10)]public string tutoTexte;
		public string tutoBouton;
	}
	public TutoPage[] tutoPages;

	MessageWindow messageWindow;

	void Start ()
	{
		if (UIManager.Instance != null && UIManager.Instance.messageWindow != null)
		{
			messageWindow = UIManager.Instance.messageWindow;
		}

		// The placeholder title "CharacterName" becomes the stored name followed by " :".
		if (tutoTitre == "CharacterName")
		{
			tutoTitre = PlayerPrefs.GetString("CharacterName") + " :";
		}
		
		if (PlayerPrefs.GetString(tutoName) == "OK")
		{
			alreadyDone = true;
		}
		else
		{
			alreadyDone = false;
		}

		// Overrides the saved state, so the pages show every time.
		if (alwaysShowMessage == true)
		{
			alreadyDone = false;
		}
	}

    public void StartTuto()
	{
		StartCoroutine(TutoRoutine());
    }

	IEnumerator TutoRoutine ()
	{
		yield return null;

		if (GameManager.Instance != null)
		{
			GameManager.Instance.startTuto = true;
		}

		if (alreadyDone == false)
		{
			yield return new WaitForSeconds(0.2f);
			foreach (TutoPage tutoPage in tutoPages)
			{
				if (tutoPage != null)
				{
					isWaiting = true;
					// Like the unlock windows, the page waits for the window to be free and holds
					// it until its button is pressed.
					while (messageWindow.isWaitingForUnlockWindow == true)
					{
						yield return null;
					}
					messageWindow.isWaitingForUnlockWindow = true;
					messageWindow.ShowTutoPage(tutoTitre, tutoPage.tutoImage, tutoPage.tutoTexte, tutoPage.tutoBouton, tutoPage.levelImage);

					// The page ends when PageSuivante clears isWaiting; the flag is checked every
					// two frames.
					while (isWaiting == true)
					{
						yield return null;
						yield return null;
					}
				}
			}
		}

		if (GameManager.Instance != null)
		{
			GameManager.Instance.startTuto = false;
		}

		// The key is saved even when the pages were skipped. alreadyDone stays false under
		// alwaysShowMessage, so the next call shows the pages again.
		PlayerPrefs.SetString(tutoName, "OK");
		alreadyDone = !alwaysShowMessage;
	}

	public void PageSuivante ()
	{
		isWaiting = false;
	}
}
